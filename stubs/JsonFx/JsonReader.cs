// Stand-in for JsonFx 1.x (JsonFx.Json): JsonReader, handing on to Newtonsoft.Json with JsonFx's rules for untyped values, enums and private setters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonReader
    {
        internal static readonly IContractResolver Resolver = new SetterContractResolver();

        private readonly string input;

        public JsonReader(string input)
        {
            this.input = input;
        }

        public static T Deserialize<T>(string value)
        {
            return (T)new JsonReader(value).Deserialize(typeof(T));
        }

        // Malformed input or a value that does not fit the type throws ArgumentException.
        public object Deserialize(Type type)
        {
            var serializer = new JsonSerializer
            {
                ContractResolver = Resolver,
                Culture = CultureInfo.InvariantCulture,
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
            serializer.Converters.Add(new StringEnumConverter());
            serializer.Converters.Add(new DateTimeReader());
            serializer.Converters.Add(new UntypedReader());

            try
            {
                using (var json = new JsonTextReader(new StringReader(input)))
                {
                    json.DateParseHandling = DateParseHandling.None;
                    json.FloatParseHandling = FloatParseHandling.Double;
                    return serializer.Deserialize(json, type);
                }
            }
            catch (JsonException e)
            {
                // This stub wraps a parse error in ArgumentException, unlike JsonFx, which throws
                // its own JsonDeserializationException.
                throw new ArgumentException("Could not read JSON as " + type + ": " + e.Message, e);
            }
            catch (FormatException e)
            {
                throw new ArgumentException("Could not read JSON as " + type + ": " + e.Message, e);
            }
        }

        // Public fields and properties with getters are written; properties with any setter, private ones too, are read.
        private class SetterContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                var info = member as PropertyInfo;
                if (!property.Writable && info != null && info.GetIndexParameters().Length == 0
                    && info.DeclaringType.GetProperty(info.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).GetSetMethod(true) != null)
                {
                    property.Writable = true;
                }
                return property;
            }
        }

        private class DateTimeReader : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Null:
                        return objectType == typeof(DateTime) ? (object)default(DateTime) : null;
                    case JsonToken.Date:
                        return (DateTime)reader.Value;
                    case JsonToken.String:
                        return DateTime.Parse((string)reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    default:
                        throw new JsonSerializationException("Expected a date string, got " + reader.TokenType);
                }
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        // Values read into object: objects become Dictionary<string, object>, arrays whose items share one type become
        // arrays of that type (else object[]), whole numbers int when they fit, else long, else double.
        private class UntypedReader : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(object);
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return ToValue(JToken.ReadFrom(reader));
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            private static object ToValue(JToken token)
            {
                switch (token.Type)
                {
                    case JTokenType.Object:
                        var dictionary = new Dictionary<string, object>();
                        foreach (JProperty property in ((JObject)token).Properties())
                        {
                            dictionary[property.Name] = ToValue(property.Value);
                        }
                        return dictionary;
                    case JTokenType.Array:
                        return ToArray((JArray)token);
                    case JTokenType.Integer:
                        object number = ((JValue)token).Value;
                        if (number is BigInteger)
                        {
                            return (double)(BigInteger)number;
                        }
                        long whole = Convert.ToInt64(number, CultureInfo.InvariantCulture);
                        if (whole >= int.MinValue && whole <= int.MaxValue)
                        {
                            return (int)whole;
                        }
                        return whole;
                    case JTokenType.Float:
                        return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                    case JTokenType.Null:
                    case JTokenType.Undefined:
                        return null;
                    default:
                        return ((JValue)token).Value;
                }
            }

            private static Array ToArray(JArray token)
            {
                var items = new object[token.Count];
                Type itemType = null;
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = ToValue(token[i]);
                    Type type = items[i] == null ? typeof(object) : items[i].GetType();
                    itemType = itemType == null || itemType == type ? type : typeof(object);
                }

                if (itemType == null || itemType == typeof(object))
                {
                    return items;
                }

                Array typed = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, typed, items.Length);
                return typed;
            }
        }
    }
}
