// Stand-in for the Photon client library (ExitGames.Client.Photon): type-tagged codec and TCP framing shared by PhotonPeer and the server side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon.Server;

namespace ExitGames.Client.Photon
{
    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public static class Protocol
    {
        private const byte NullTag = 0, BoolTag = 1, ByteTag = 2, ShortTag = 3, IntTag = 4, LongTag = 5, FloatTag = 6, DoubleTag = 7,
            StringTag = 8, ByteArrayTag = 9, ArrayTag = 10, ArrayListTag = 11, HashtableTag = 12, ByteDictionaryTag = 13,
            StringDictionaryTag = 14, DateTimeTag = 15, CustomTag = 16;

        private const byte RequestMessage = 1, ResponseMessage = 2, EventMessage = 3;

        private class CustomType
        {
            public Type Type;
            public byte Code;
            public SerializeMethod Serialize;
            public DeserializeMethod Deserialize;
        }

        private static readonly object registryLock = new object();
        private static readonly Dictionary<Type, CustomType> typesByType = new Dictionary<Type, CustomType>();
        private static readonly Dictionary<byte, CustomType> typesByCode = new Dictionary<byte, CustomType>();

        public static bool RegisterType(Type type, byte code, SerializeMethod serializeMethod, DeserializeMethod deserializeMethod)
        {
            if (type == null || serializeMethod == null || deserializeMethod == null)
            {
                return false;
            }
            lock (registryLock)
            {
                CustomType byType, byCode;
                typesByType.TryGetValue(type, out byType);
                typesByCode.TryGetValue(code, out byCode);
                if (byType != byCode)
                {
                    return false;
                }
                var customType = new CustomType { Type = type, Code = code, Serialize = serializeMethod, Deserialize = deserializeMethod };
                typesByType[type] = customType;
                typesByCode[code] = customType;
                return true;
            }
        }

        /// <summary>
        /// Uses this stub's own type tags and little-endian length prefixes, so the bytes differ
        /// from Photon's serialization format and only this class's Deserialize can read them back.
        /// </summary>
        public static byte[] Serialize(object value)
        {
            var stream = new MemoryStream();
            WriteValue(new BinaryWriter(stream, Encoding.UTF8), value);
            return stream.ToArray();
        }

        public static object Deserialize(byte[] data)
        {
            return ReadValue(new BinaryReader(new MemoryStream(data), Encoding.UTF8));
        }

        public static byte[] SerializeOperationRequest(OperationRequest request)
        {
            return WriteMessage(RequestMessage, w =>
            {
                w.Write(request.OperationCode);
                w.Write(request.Encrypt);
                WriteParameters(w, request.Parameters);
            });
        }

        public static byte[] SerializeOperationResponse(OperationResponse response)
        {
            return WriteMessage(ResponseMessage, w =>
            {
                w.Write(response.OperationCode);
                w.Write(response.ReturnCode);
                WriteValue(w, response.DebugMessage);
                WriteParameters(w, response.Parameters);
            });
        }

        public static byte[] SerializeEventData(EventData eventData)
        {
            return WriteMessage(EventMessage, w =>
            {
                w.Write(eventData.Code);
                WriteParameters(w, eventData.Parameters);
            });
        }

        // Returns an OperationRequest, OperationResponse or EventData.
        public static object DeserializeMessage(byte[] message)
        {
            var r = new BinaryReader(new MemoryStream(message), Encoding.UTF8);
            switch (r.ReadByte())
            {
                case RequestMessage:
                    return new OperationRequest { OperationCode = r.ReadByte(), Encrypt = r.ReadBoolean(), Parameters = ReadParameters(r) };
                case ResponseMessage:
                    return new OperationResponse { OperationCode = r.ReadByte(), ReturnCode = r.ReadInt16(), DebugMessage = (string)ReadValue(r), Parameters = ReadParameters(r) };
                case EventMessage:
                    return new EventData { Code = r.ReadByte(), Parameters = ReadParameters(r) };
                default:
                    throw new InvalidDataException("Unknown message kind " + message[0]);
            }
        }

        public static void WriteFrame(Stream stream, byte[] message)
        {
            var frame = new byte[message.Length + 4];
            BitConverter.GetBytes(message.Length).CopyTo(frame, 0);
            message.CopyTo(frame, 4);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        // Returns null when the stream ends cleanly before a frame.
        public static byte[] ReadFrame(Stream stream)
        {
            var header = new byte[4];
            if (!ReadExactly(stream, header, true))
            {
                return null;
            }
            int length = BitConverter.ToInt32(header, 0);
            if (length < 0)
            {
                throw new InvalidDataException("Bad frame length " + length);
            }
            var message = new byte[length];
            ReadExactly(stream, message, false);
            return message;
        }

        public static void WriteValue(BinaryWriter w, object value)
        {
            if (value == null)
            {
                w.Write(NullTag);
                return;
            }
            Type type = value.GetType();
            CustomType custom;
            lock (registryLock)
            {
                typesByType.TryGetValue(type, out custom);
            }
            if (custom != null)
            {
                byte[] payload = custom.Serialize(value) ?? new byte[0];
                w.Write(CustomTag);
                w.Write(custom.Code);
                w.Write(payload.Length);
                w.Write(payload);
                return;
            }
            if (type.IsEnum)
            {
                WriteValue(w, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                return;
            }
            switch (value)
            {
                case bool v: w.Write(BoolTag); w.Write(v); return;
                case byte v: w.Write(ByteTag); w.Write(v); return;
                case short v: w.Write(ShortTag); w.Write(v); return;
                case int v: w.Write(IntTag); w.Write(v); return;
                case long v: w.Write(LongTag); w.Write(v); return;
                case float v: w.Write(FloatTag); w.Write(v); return;
                case double v: w.Write(DoubleTag); w.Write(v); return;
                case string v: w.Write(StringTag); w.Write(v); return;
                case DateTime v: w.Write(DateTimeTag); w.Write(v.ToBinary()); return;
                case byte[] v: w.Write(ByteArrayTag); w.Write(v.Length); w.Write(v); return;
                case ArrayList v:
                    w.Write(ArrayListTag);
                    w.Write(v.Count);
                    foreach (object item in v)
                    {
                        WriteValue(w, item);
                    }
                    return;
                case Hashtable v:
                    w.Write(HashtableTag);
                    WritePairs(w, v.Count, v.Keys.Cast<object>().Select(k => new KeyValuePair<object, object>(k, v[k])));
                    return;
                case Dictionary<byte, object> v:
                    w.Write(ByteDictionaryTag);
                    WritePairs(w, v.Count, v.Select(p => new KeyValuePair<object, object>(p.Key, p.Value)));
                    return;
                case Dictionary<string, object> v:
                    w.Write(StringDictionaryTag);
                    WritePairs(w, v.Count, v.Select(p => new KeyValuePair<object, object>(p.Key, p.Value)));
                    return;
                case Array v when v.Rank == 1:
                    Type elementType = type.GetElementType();
                    w.Write(ArrayTag);
                    w.Write(elementType.Assembly == typeof(object).Assembly ? elementType.FullName : elementType.FullName + ", " + elementType.Assembly.GetName().Name);
                    w.Write(v.Length);
                    foreach (object item in v)
                    {
                        WriteValue(w, item);
                    }
                    return;
            }
            throw new NotSupportedException("Photon protocol cannot serialize values of type " + type.FullName + " (register it with PhotonPeer.RegisterType).");
        }

        public static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch (tag)
            {
                case NullTag: return null;
                case BoolTag: return r.ReadBoolean();
                case ByteTag: return r.ReadByte();
                case ShortTag: return r.ReadInt16();
                case IntTag: return r.ReadInt32();
                case LongTag: return r.ReadInt64();
                case FloatTag: return r.ReadSingle();
                case DoubleTag: return r.ReadDouble();
                case StringTag: return r.ReadString();
                case DateTimeTag: return DateTime.FromBinary(r.ReadInt64());
                case ByteArrayTag: return r.ReadBytes(r.ReadInt32());
                case ArrayListTag:
                {
                    int count = r.ReadInt32();
                    var list = new ArrayList(count);
                    for (int i = 0; i < count; i++)
                    {
                        list.Add(ReadValue(r));
                    }
                    return list;
                }
                case HashtableTag:
                {
                    var table = new Hashtable();
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        object key = ReadValue(r);
                        table[key] = ReadValue(r);
                    }
                    return table;
                }
                case ByteDictionaryTag:
                {
                    var dictionary = new Dictionary<byte, object>();
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        byte key = (byte)ReadValue(r);
                        dictionary[key] = ReadValue(r);
                    }
                    return dictionary;
                }
                case StringDictionaryTag:
                {
                    var dictionary = new Dictionary<string, object>();
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string key = (string)ReadValue(r);
                        dictionary[key] = ReadValue(r);
                    }
                    return dictionary;
                }
                case ArrayTag:
                    return ReadArray(r);
                case CustomTag:
                {
                    byte code = r.ReadByte();
                    byte[] payload = r.ReadBytes(r.ReadInt32());
                    CustomType custom;
                    lock (registryLock)
                    {
                        typesByCode.TryGetValue(code, out custom);
                    }
                    if (custom == null)
                    {
                        throw new InvalidDataException("Photon protocol: no type registered for custom type code " + code);
                    }
                    return custom.Deserialize(payload);
                }
                default:
                    throw new InvalidDataException("Photon protocol: unknown value tag " + tag);
            }
        }

        private static object ReadArray(BinaryReader r)
        {
            Type elementType = ResolveType(r.ReadString());
            int count = r.ReadInt32();
            var items = new object[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = ReadValue(r);
            }
            if (elementType == null)
            {
                // Unknown element type: fall back to the type the elements arrived as (an enum's underlying type).
                object first = items.FirstOrDefault(item => item != null);
                elementType = first != null ? first.GetType() : typeof(object);
            }
            Array array = Array.CreateInstance(elementType, count);
            for (int i = 0; i < count; i++)
            {
                if (items[i] != null)
                {
                    array.SetValue(elementType.IsEnum ? Enum.ToObject(elementType, items[i]) : items[i], i);
                }
            }
            return array;
        }

        private static Type ResolveType(string name)
        {
            lock (registryLock)
            {
                foreach (CustomType custom in typesByType.Values)
                {
                    if (custom.Type.FullName + ", " + custom.Type.Assembly.GetName().Name == name)
                    {
                        return custom.Type;
                    }
                }
            }
            Type type = Type.GetType(name);
            int comma = name.LastIndexOf(',');
            if (type == null && comma > 0)
            {
                string assemblyName = name.Substring(comma + 1).Trim();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.GetName().Name == assemblyName)
                    {
                        type = assembly.GetType(name.Substring(0, comma));
                    }
                }
            }
            return type;
        }

        private static void WritePairs(BinaryWriter w, int count, IEnumerable<KeyValuePair<object, object>> pairs)
        {
            w.Write(count);
            foreach (var pair in pairs)
            {
                WriteValue(w, pair.Key);
                WriteValue(w, pair.Value);
            }
        }

        private static void WriteParameters(BinaryWriter w, Dictionary<byte, object> parameters)
        {
            WriteValue(w, parameters ?? new Dictionary<byte, object>());
        }

        private static Dictionary<byte, object> ReadParameters(BinaryReader r)
        {
            return (Dictionary<byte, object>)ReadValue(r);
        }

        private static byte[] WriteMessage(byte kind, Action<BinaryWriter> body)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream, Encoding.UTF8);
            w.Write(kind);
            body(w);
            w.Flush();
            return stream.ToArray();
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, bool endAllowed)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    if (read == 0 && endAllowed)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("Connection closed in the middle of a frame");
                }
                read += n;
            }
            return true;
        }
    }
}
