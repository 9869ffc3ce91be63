// Stand-in for the save serializer (replacement of the game's own): its own binary format, reads what it writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Serialization
{
    /// <summary>
    /// Writes an object's public fields and those marked SerializeThis (only the marked ones when
    /// its type has DoNotSerializePublic), each as name, length and value, so a reader skips
    /// fields its type lacks. A reference is a tag: 0 null, 1 the declared type, 2 a type name
    /// follows. A Transform is its local position, rotation and scale.
    /// </summary>
    public static class UnitySerializer
    {
        public static byte[] SerializeForDeserializeInto(object obj)
        {
            MemoryStream stream = new MemoryStream();
            WriteValue(new BinaryWriter(stream), typeof(object), obj);
            return stream.ToArray();
        }

        public static object Deserialize(byte[] data)
        {
            return ReadValue(new BinaryReader(new MemoryStream(data)), typeof(object), null);
        }

        public static void DeserializeInto(byte[] data, object target)
        {
            ReadValue(new BinaryReader(new MemoryStream(data)), typeof(object), target);
        }

        static void WriteValue(BinaryWriter w, Type type, object value)
        {
            if (!type.IsValueType)
            {
                if (value == null)
                {
                    w.Write((byte)0);
                    return;
                }
                if (value.GetType() == type)
                {
                    w.Write((byte)1);
                }
                else
                {
                    type = value.GetType();
                    w.Write((byte)2);
                    w.Write(type.AssemblyQualifiedName);
                }
            }
            if (type.IsEnum)
            {
                w.Write(Convert.ToInt64(value));
            }
            else if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
            {
                typeof(BinaryWriter).GetMethod("Write", new Type[] { type }).Invoke(w, new object[] { value });
            }
            else if (type == typeof(byte[]))
            {
                w.Write(((byte[])value).Length);
                w.Write((byte[])value);
            }
            else if (value is Transform)
            {
                Transform t = (Transform)value;
                WriteValue(w, typeof(Vector3), t.localPosition);
                WriteValue(w, typeof(Quaternion), t.localRotation);
                WriteValue(w, typeof(Vector3), t.localScale);
            }
            else if (type.IsArray || value is IList)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.Write(((ICollection)value).Count);
                foreach (object item in (IEnumerable)value)
                {
                    WriteValue(w, element, item);
                }
            }
            else if (value is IDictionary)
            {
                Type[] args = type.GetGenericArguments();
                w.Write(((IDictionary)value).Count);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    WriteValue(w, args[0], entry.Key);
                    WriteValue(w, args[1], entry.Value);
                }
            }
            else
            {
                List<FieldInfo> fields = Fields(type);
                w.Write(fields.Count);
                foreach (FieldInfo field in fields)
                {
                    MemoryStream stream = new MemoryStream();
                    WriteValue(new BinaryWriter(stream), field.FieldType, field.GetValue(value));
                    w.Write(field.Name);
                    w.Write((int)stream.Length);
                    w.Write(stream.ToArray());
                }
            }
        }

        static object ReadValue(BinaryReader r, Type type, object target)
        {
            if (!type.IsValueType)
            {
                byte tag = r.ReadByte();
                if (tag == 0)
                {
                    return null;
                }
                if (tag == 2)
                {
                    string name = r.ReadString();
                    type = target != null ? target.GetType() : FindType(name);
                }
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, r.ReadInt64());
            }
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
            {
                return typeof(BinaryReader).GetMethod("Read" + type.Name).Invoke(r, null);
            }
            if (type == typeof(byte[]))
            {
                return r.ReadBytes(r.ReadInt32());
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform t = target != null ? (Transform)target : new GameObject("Transform").transform;
                t.localPosition = (Vector3)ReadValue(r, typeof(Vector3), null);
                t.localRotation = (Quaternion)ReadValue(r, typeof(Quaternion), null);
                t.localScale = (Vector3)ReadValue(r, typeof(Vector3), null);
                return t;
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), r.ReadInt32());
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(ReadValue(r, type.GetElementType(), null), i);
                }
                return array;
            }
            object obj = target != null ? target : Activator.CreateInstance(type, true);
            if (obj is IList)
            {
                IList list = (IList)obj;
                list.Clear();
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    list.Add(ReadValue(r, type.GetGenericArguments()[0], null));
                }
            }
            else if (obj is IDictionary)
            {
                IDictionary dictionary = (IDictionary)obj;
                Type[] args = type.GetGenericArguments();
                dictionary.Clear();
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    object key = ReadValue(r, args[0], null);
                    dictionary[key] = ReadValue(r, args[1], null);
                }
            }
            else
            {
                List<FieldInfo> fields = Fields(type);
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    string name = r.ReadString();
                    byte[] bytes = r.ReadBytes(r.ReadInt32());
                    FieldInfo field = fields.Find(f => f.Name == name);
                    if (field != null)
                    {
                        field.SetValue(obj, ReadValue(new BinaryReader(new MemoryStream(bytes)), field.FieldType, null));
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// The instance fields written for a type, its own first, then those of its base types.
        /// </summary>
        static List<FieldInfo> Fields(Type type)
        {
            bool onlyMarked = type.IsDefined(typeof(DoNotSerializePublic), true);
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsDefined(typeof(SerializeThis), true) || (field.IsPublic && !onlyMarked)) && !fields.Exists(f => f.Name == field.Name))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// Resolves a type by assembly-qualified name, else by full name in any loaded assembly.
        /// </summary>
        static Type FindType(string name)
        {
            Type type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }
            string fullName = name.Split(',')[0];
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }
            throw new TypeLoadException("Unknown type " + name);
        }
    }
}
