/*
 * Exposes one static Hashtable to code in this assembly; starts null.
 */
using System.Collections;

internal class SharedState
{
	internal static Hashtable entries;
}
