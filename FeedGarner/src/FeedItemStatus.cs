/*
 * Bit flags for a feed item's status, combinable: unread, protected, deleted.
 */
namespace FeedGarner.src
{
	using System;

	[Flags]
	public enum FeedItemStatus
	{
			Unread			=	0x0001,
			Protected		=	0x0002,
			Deleted			=	0x0004
	}
}
