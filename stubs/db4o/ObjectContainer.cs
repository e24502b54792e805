// Part of the stand-in for the db4o object database (see Db4o.cs): the object container.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.db4o
{
    /// <summary>
    /// Keeps the stored objects in memory, in insertion order, and writes them all to its file
    /// on commit and close. One stored object is always the same instance.
    /// </summary>
    public class ObjectContainer
    {
        private readonly string path;
        private readonly List<object> objects = new List<object>();
        private readonly HashSet<object> stored = new HashSet<object>(ReferenceComparer.Instance);
        private readonly object sync = new object();

        internal ObjectContainer(string path)
        {
            this.path = path;
            // Opening a file here takes no lock on it. Real db4o locks an open database file, so a
            // second open of the same file fails while the first is still open.
            if (File.Exists(path))
                Load();
        }

        /// <summary>Stores a new object, or updates a stored one, with any new objects it references.</summary>
        public void set(object obj)
        {
            if (obj == null)
                return;
            lock (sync)
                Store(obj);
        }

        /// <summary>Removes this object alone; objects it references stay stored.</summary>
        public void delete(object obj)
        {
            lock (sync)
            {
                if (obj != null && stored.Remove(obj))
                    objects.Remove(obj);
            }
        }

        /// <summary>Every stored object of the type.</summary>
        public ObjectSet get(Type type)
        {
            lock (sync)
                return new ObjectSet(objects.Where(type.IsInstanceOfType).ToList());
        }

        public com.db4o.query.Query query()
        {
            return new com.db4o.query.Query(this);
        }

        public void commit()
        {
            lock (sync)
                Save();
        }

        /// <summary>Writes the file; nothing is held open afterwards.</summary>
        public void close()
        {
            // Here close only writes the file, and the container stays usable afterwards. In real
            // db4o, close shuts the database, and later calls on the container throw.
            commit();
        }

        /// <summary>Runs the filter over the stored objects while they cannot change.</summary>
        internal List<object> Select(Func<object, bool> filter)
        {
            lock (sync)
                return objects.Where(filter).ToList();
        }

        private void Store(object obj)
        {
            bool isNew = stored.Add(obj);
            if (isNew)
                objects.Add(obj);
            foreach (FieldInfo f in Fields.Of(obj.GetType()))
            {
                if (!Fields.IsReference(f.FieldType))
                    continue;
                object target = f.GetValue(obj);
                if (target != null && !stored.Contains(target))
                    Store(target);
            }
        }

        private void Save()
        {
            Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceComparer.Instance);
            for (int i = 0; i < objects.Count; i++)
                ids[objects[i]] = i;

            JArray records = new JArray();
            foreach (object obj in objects)
            {
                Type type = obj.GetType();
                JObject fields = new JObject();
                foreach (FieldInfo f in Fields.Of(type))
                {
                    object value = f.GetValue(obj);
                    int id;
                    if (Fields.IsValue(f.FieldType))
                        fields[f.Name] = ToJson(value);
                    else if (Fields.IsReference(f.FieldType))
                        fields[f.Name] = value != null && ids.TryGetValue(value, out id) ? new JValue(id) : JValue.CreateNull();
                }
                records.Add(new JObject { ["type"] = type.FullName + ", " + type.Assembly.GetName().Name, ["fields"] = fields });
            }
            File.WriteAllText(path, records.ToString(Formatting.None));
        }

        private void Load()
        {
            JArray records;
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(path)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                records = (JArray)JToken.ReadFrom(reader);
            }

            // First create every instance, so references can be joined in the second pass.
            object[] loaded = new object[records.Count];
            for (int i = 0; i < records.Count; i++)
            {
                Type type = ResolveType((string)records[i]["type"]);
                if (type != null)
                    loaded[i] = FormatterServices.GetUninitializedObject(type);
            }

            for (int i = 0; i < records.Count; i++)
            {
                object obj = loaded[i];
                if (obj == null)
                    continue;
                JObject fields = (JObject)records[i]["fields"];
                foreach (FieldInfo f in Fields.Of(obj.GetType()))
                {
                    JToken token = fields[f.Name];
                    if (token == null || token.Type == JTokenType.Null)
                        continue;
                    if (Fields.IsValue(f.FieldType))
                        f.SetValue(obj, FromJson(token, f.FieldType));
                    else if (Fields.IsReference(f.FieldType))
                        f.SetValue(obj, loaded[(int)token]);
                }
                stored.Add(obj);
                objects.Add(obj);
            }
        }

        private static Type ResolveType(string name)
        {
            Type type = Type.GetType(name);
            if (type != null)
                return type;
            string[] parts = name.Split(new[] { ", " }, 2, StringSplitOptions.None);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetName().Name == parts[1] && (type = a.GetType(parts[0])) != null)
                    return type;
            return null;
        }

        private static JToken ToJson(object value)
        {
            if (value == null)
                return JValue.CreateNull();
            if (value is DateTime)
                return new JValue(((DateTime)value).ToBinary());
            if (value is Enum)
                return new JValue(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())));
            return new JValue(value);
        }

        private static object FromJson(JToken token, Type type)
        {
            if (type == typeof(DateTime))
                return DateTime.FromBinary((long)token);
            if (type.IsEnum)
                return Enum.ToObject(type, token.ToObject(Enum.GetUnderlyingType(type)));
            return token.ToObject(type);
        }
    }
}
