/*
 * SerializeDataContract and DeserializeDataContract wrap a MemoryStream and pass the declared type
 * T to WriteValue or ReadValue, which handle the marker and hand the rest to WritePayload or
 * ReadPayload. Those two test types in the same order and recurse through dictionary entries, list
 * elements and object members, so a read lines up only when it walks the same types as the write.
 * WriteType and ReadType encode the runtime type after marker 2. The per-type member cache is the
 * only shared state, and both sides need the same contract types with the same members.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Games.BattleForNiria.Common.Serialization
{
    /// <summary>
    /// Compact binary serializer of data contract graphs, used as Photon's custom type methods.
    /// Each value is written for its declared type. A reference or nullable value starts with a
    /// marker: 0 = null, 1 = of the declared type, 2 = of another type, which follows as a type
    /// descriptor (so object-typed and derived members keep their runtime type). Objects are
    /// written as their settable properties and public fields, ordered by name. DateTime keeps its
    /// ticks but not its kind; lists and enumerables come back as List&lt;T&gt;.
    /// </summary>
    public static class DataContractsSerializer
    {
        private const byte NullMarker = 0;
        private const byte DeclaredTypeMarker = 1;
        private const byte OtherTypeMarker = 2;

        /// <summary>
        /// Descriptor codes outside the knownTypes indexes: 255 is followed by an array's element
        /// type, 254 by the full name of a type from contractsAssembly. Any other code is an index
        /// into knownTypes.
        /// </summary>
        private const byte ArrayTypeCode = 255;
        private const byte NamedTypeCode = 254;

        /// <summary>
        /// A type's code is its index in this table, so the order is part of the format and both
        /// sides need the same one. List&lt;&gt; and Dictionary&lt;,&gt; are open definitions whose
        /// arguments follow as further descriptors.
        /// </summary>
        private static readonly Type[] knownTypes =
        {
            typeof(object), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long),
            typeof(float), typeof(double), typeof(string), typeof(DateTime), typeof(List<>), typeof(Dictionary<,>)
        };

        private static readonly Assembly contractsAssembly = typeof(DataContractsSerializer).Assembly;

        /// <summary>
        /// Members per type, built on first use by GetMembers and reused for every later write and
        /// read on any thread.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, MemberInfo[]> members = new ConcurrentDictionary<Type, MemberInfo[]>();

        /// <summary>
        /// T is the declared type of the root. For T = object and a List&lt;int&gt; of 3 items, the
        /// bytes are 2, 10, 4, then the count 3 and three 4-byte ints.
        /// </summary>
        public static byte[] SerializeDataContract<T>(object customObject)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    WriteValue(writer, typeof(T), customObject);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Needs the same T used for writing: T decides whether a marker byte comes first and how
        /// the payload is decoded.
        /// </summary>
        public static object DeserializeDataContract<T>(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                return ReadValue(reader, typeof(T));
            }
        }

        private static void WriteValue(BinaryWriter writer, Type declared, object value)
        {
            Type nullableOf = Nullable.GetUnderlyingType(declared);
            // Only reference types and Nullable<T> carry a marker byte; a plain value type is
            // written bare, so an int member costs exactly 4 bytes and can't be null.
            if (!declared.IsValueType || nullableOf != null)
            {
                if (value == null)
                {
                    writer.Write(NullMarker);
                    return;
                }

                Type actual = value.GetType();
                Type element;
                // Marker 1 covers an exact match, a boxed nullable (GetType gives the underlying
                // type, so int? 5 writes 1, then 4 bytes) and any enumerable under a list-shaped
                // declared type, which reads back as List<T>. Arrays are left out, so a string[]
                // in an object[] member keeps its type through marker 2.
                if (actual == declared || actual == nullableOf || (IsList(declared, out element) && !declared.IsArray && value is IEnumerable))
                {
                    writer.Write(DeclaredTypeMarker);
                    declared = nullableOf ?? declared;
                }
                else
                {
                    writer.Write(OtherTypeMarker);
                    WriteType(writer, actual);
                    declared = actual;
                }
            }
            WritePayload(writer, declared, value);
        }

        private static void WritePayload(BinaryWriter writer, Type type, object value)
        {
            Type element;
            Type keyType;
            Type valueType;
            if (type.IsEnum)
            {
                // Enums travel as their underlying integer, so an int-backed ProductType takes 4
                // bytes and a byte-backed EventType takes 1. Enums over sbyte, ushort, uint or
                // ulong reach the primitive check below and throw.
                Type underlying = Enum.GetUnderlyingType(type);
                WritePayload(writer, underlying, Convert.ChangeType(value, underlying));
            }
            else if (type == typeof(bool)) writer.Write((bool)value);
            else if (type == typeof(byte)) writer.Write((byte)value);
            else if (type == typeof(short)) writer.Write((short)value);
            else if (type == typeof(int)) writer.Write((int)value);
            else if (type == typeof(long)) writer.Write((long)value);
            else if (type == typeof(float)) writer.Write((float)value);
            else if (type == typeof(double)) writer.Write((double)value);
            else if (type == typeof(string)) writer.Write((string)value);
            else if (type == typeof(DateTime)) writer.Write(((DateTime)value).Ticks);
            else if (type == typeof(byte[]))
            {
                // The same bytes the list branch would write, an int count then one byte each, but
                // in a single call; ReadPayload mirrors this with ReadBytes.
                var bytes = (byte[])value;
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            else if (IsDictionary(type, out keyType, out valueType))
            {
                // The value must also implement non-generic IDictionary, as Dictionary<,> does.
                // Entries go in the dictionary's enumeration order as a count, then key and value
                // each through WriteValue, so string keys and values carry markers.
                var dictionary = (IDictionary)value;
                writer.Write(dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    WriteValue(writer, keyType, entry.Key);
                    WriteValue(writer, valueType, entry.Value);
                }
            }
            else if (IsList(type, out element))
            {
                List<object> items = ((IEnumerable)value).Cast<object>().ToList();
                writer.Write(items.Count);
                foreach (object item in items)
                {
                    WriteValue(writer, element, item);
                }
            }
            else if (type.IsPrimitive || type == typeof(object) || type.IsInterface || type.IsAbstract)
            {
                throw new NotSupportedException("Can't serialize a value of type " + type);
            }
            else
            {
                // Members go in GetMembers' name order, each under its declared member type.
                // References are not tracked: an object met twice is written twice and read back
                // as two copies, and the graph must have no cycles.
                foreach (MemberInfo member in GetMembers(type))
                {
                    WriteValue(writer, MemberType(member), GetValue(member, value));
                }
            }
        }

        private static object ReadValue(BinaryReader reader, Type declared)
        {
            Type nullableOf = Nullable.GetUnderlyingType(declared);
            if (!declared.IsValueType || nullableOf != null)
            {
                byte marker = reader.ReadByte();
                if (marker == NullMarker)
                {
                    return null;
                }
                // Any marker other than 0 and 2 is taken as the declared type; with 1, a nullable
                // is read as its underlying type and boxed.
                declared = marker == OtherTypeMarker ? ReadType(reader) : nullableOf ?? declared;
            }
            return ReadPayload(reader, declared);
        }

        private static object ReadPayload(BinaryReader reader, Type type)
        {
            Type element;
            Type keyType;
            Type valueType;
            if (type.IsEnum) return Enum.ToObject(type, ReadPayload(reader, Enum.GetUnderlyingType(type)));
            if (type == typeof(bool)) return reader.ReadBoolean();
            if (type == typeof(byte)) return reader.ReadByte();
            if (type == typeof(short)) return reader.ReadInt16();
            if (type == typeof(int)) return reader.ReadInt32();
            if (type == typeof(long)) return reader.ReadInt64();
            if (type == typeof(float)) return reader.ReadSingle();
            if (type == typeof(double)) return reader.ReadDouble();
            if (type == typeof(string)) return reader.ReadString();
            if (type == typeof(DateTime)) return new DateTime(reader.ReadInt64());
            if (type == typeof(byte[])) return reader.ReadBytes(reader.ReadInt32());

            if (IsDictionary(type, out keyType, out valueType))
            {
                // Always builds a Dictionary<,>, which also fits an IDictionary<,> member; Add
                // throws on a key repeated in the data.
                var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    object key = ReadValue(reader, keyType);
                    dictionary.Add(key, ReadValue(reader, valueType));
                }
                return dictionary;
            }

            if (IsList(type, out element))
            {
                int count = reader.ReadInt32();
                // Arrays come back as arrays of the element type; every other list shape becomes
                // List<T>, which implements IList<T>, ICollection<T>, IEnumerable<T>,
                // IReadOnlyList<T> and IReadOnlyCollection<T> and so fits any of them.
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, count);
                    for (int i = 0; i < count; i++)
                    {
                        array.SetValue(ReadValue(reader, element), i);
                    }
                    return array;
                }

                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                for (int i = 0; i < count; i++)
                {
                    list.Add(ReadValue(reader, element));
                }
                return list;
            }

            if (type.IsPrimitive || type == typeof(object) || type.IsInterface || type.IsAbstract)
            {
                throw new NotSupportedException("Can't deserialize a value of type " + type);
            }

            // Non-public parameterless constructors are allowed; a class without one throws
            // MissingMethodException. Members are then filled in the order they were written.
            object result = Activator.CreateInstance(type, true);
            foreach (MemberInfo member in GetMembers(type))
            {
                SetValue(member, result, ReadValue(reader, MemberType(member)));
            }
            return result;
        }

        private static void WriteType(BinaryWriter writer, Type type)
        {
            // An array is 255 followed by its element's descriptor, so int[][] is 255, 255, 4.
            if (type.IsArray)
            {
                writer.Write(ArrayTypeCode);
                WriteType(writer, type.GetElementType());
                return;
            }

            // A generic type is described by its definition and then each argument:
            // Dictionary<string, int> is 11, 8, 4.
            Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            int code = Array.IndexOf(knownTypes, definition);
            if (code >= 0)
            {
                writer.Write((byte)code);
            }
            else if (definition.Assembly == contractsAssembly)
            {
                writer.Write(NamedTypeCode);
                writer.Write(definition.FullName);
            }
            else
            {
                throw new NotSupportedException("Can't serialize a value of type " + type);
            }

            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    WriteType(writer, argument);
                }
            }
        }

        private static Type ReadType(BinaryReader reader)
        {
            byte code = reader.ReadByte();
            if (code == ArrayTypeCode)
            {
                return ReadType(reader).MakeArrayType();
            }

            // Codes from 12 to 253 fall outside knownTypes and throw IndexOutOfRangeException; a
            // name not found in contractsAssembly throws TypeLoadException.
            Type definition = code == NamedTypeCode ? contractsAssembly.GetType(reader.ReadString(), true) : knownTypes[code];
            if (!definition.IsGenericTypeDefinition)
            {
                return definition;
            }

            Type[] arguments = definition.GetGenericArguments().Select(argument => ReadType(reader)).ToArray();
            return definition.MakeGenericType(arguments);
        }

        private static bool IsList(Type type, out Type element)
        {
            element = null;
            if (type.IsArray)
            {
                element = type.GetElementType();
            }
            else if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                // Only these shapes count as lists; other collection types, such as HashSet<T>
                // declared directly, take the member path.
                if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>) ||
                    definition == typeof(IEnumerable<>) || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>))
                {
                    element = type.GetGenericArguments()[0];
                }
            }
            return element != null;
        }

        private static bool IsDictionary(Type type, out Type keyType, out Type valueType)
        {
            keyType = null;
            valueType = null;
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
            {
                keyType = type.GetGenericArguments()[0];
                valueType = type.GetGenericArguments()[1];
            }
            return keyType != null;
        }

        private static MemberInfo[] GetMembers(Type type)
        {
            // Public instance properties with a getter and no index, kept only if they have a
            // setter, public or not, plus public non-readonly fields. Ordinal sorting by name
            // gives both sides the same order whatever reflection returns, so PetDTO writes
            // RealMoney, Recipes, Rigging in that order. Get-only properties are not sent.
            return members.GetOrAdd(type, t =>
                t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead)
                    .Select(p => p.DeclaringType.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    .Where(p => p.GetSetMethod(true) != null)
                    .Cast<MemberInfo>()
                    .Concat(t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly))
                    .OrderBy(m => m.Name, StringComparer.Ordinal)
                    .ToArray());
        }

        private static Type MemberType(MemberInfo member)
        {
            var property = member as PropertyInfo;
            return property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
        }

        private static object GetValue(MemberInfo member, object target)
        {
            var property = member as PropertyInfo;
            return property != null ? property.GetValue(target, null) : ((FieldInfo)member).GetValue(target);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            var property = member as PropertyInfo;
            if (property != null)
            {
                property.GetSetMethod(true).Invoke(target, new[] { value });
            }
            else
            {
                ((FieldInfo)member).SetValue(target, value);
            }
        }
    }
}
