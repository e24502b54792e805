// A stand-in for the db4o object database, written from the program's callers: it offers only
// the members they use. Objects live in memory; the container file is a JSON list of records.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace j4o.io
{
    /// <summary>Marker interface.</summary>
    public interface Serializable
    {
    }
}

namespace com.db4o.config
{
    /// <summary>Tuning settings: accepted and ignored.</summary>
    public class Configuration
    {
        public void activationDepth(int depth) { }

        public ObjectClass objectClass(Type type) { return new ObjectClass(); }
    }

    public class ObjectClass
    {
        public ObjectField objectField(string name) { return new ObjectField(); }
    }

    public class ObjectField
    {
        public void indexed(bool flag) { }
    }
}

namespace com.db4o
{
    public class Db4o
    {
        private static readonly config.Configuration configuration = new config.Configuration();

        public static config.Configuration configure() { return configuration; }

        /// <summary>Opens a container on the file, reading it back if it exists.</summary>
        public static ObjectContainer openFile(string path) { return new ObjectContainer(path); }
    }

    /// <summary>A snapshot of query results, read once from the start.</summary>
    public class ObjectSet
    {
        private readonly List<object> items;
        private int position;

        internal ObjectSet(List<object> items) { this.items = items; }

        public bool hasNext() { return position < items.Count; }

        /// <summary>The next object, or null once nothing is left.</summary>
        public object next() { return hasNext() ? items[position++] : null; }

        public int size() { return items.Count; }
    }

    /// <summary>Reflection helpers shared by the container and queries.</summary>
    internal static class Fields
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Instance fields of the type and its base types; a derived field hides a base one of the same name.</summary>
        public static FieldInfo[] Of(Type type)
        {
            lock (cache)
            {
                FieldInfo[] fields;
                if (!cache.TryGetValue(type, out fields))
                {
                    List<FieldInfo> list = new List<FieldInfo>();
                    for (Type t = type; t != null; t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!list.Exists(x => x.Name == f.Name))
                                list.Add(f);
                    fields = cache[type] = list.ToArray();
                }
                return fields;
            }
        }

        public static FieldInfo Find(Type type, string name)
        {
            return Array.Find(Of(type), f => f.Name == name);
        }

        /// <summary>True for fields stored as values rather than as references to stored objects.</summary>
        public static bool IsValue(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
        }

        /// <summary>True for fields that point to other stored objects.</summary>
        public static bool IsReference(Type type)
        {
            return !type.IsValueType && type != typeof(string);
        }
    }

    /// <summary>Compares objects by reference, whatever their Equals says.</summary>
    internal class ReferenceComparer : IEqualityComparer<object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();

        public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }

        public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
    }
}
