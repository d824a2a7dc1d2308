// Stand-in for JsonFx 1.x (JsonFx.Json): JsonWriter, JsonWriterSettings and WriteDelegate<T>, handing on to Newtonsoft.Json.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
    public delegate void WriteDelegate<T>(JsonWriter writer, T value);

    /// <summary>
    /// Holds only DateTimeSerializer, while the JsonFx settings class also carries other options
    /// such as PrettyPrint, which this stub lacks.
    /// </summary>
    public class JsonWriterSettings
    {
        // Called for each DateTime value; it writes the value with writer.Write(string).
        public WriteDelegate<DateTime> DateTimeSerializer { get; set; }
    }

    public class JsonWriter : IDisposable
    {
        private readonly StringBuilder output;
        private Newtonsoft.Json.JsonWriter current;

        public JsonWriter(StringBuilder output)
        {
            this.output = output;
            Settings = new JsonWriterSettings();
        }

        public JsonWriterSettings Settings { get; private set; }

        public static string Serialize(object value)
        {
            var output = new StringBuilder();
            using (var writer = new JsonWriter(output))
            {
                writer.Write(value);
            }
            return output.ToString();
        }

        public void Write(object value)
        {
            if (current != null)
            {
                CreateSerializer().Serialize(current, value);
                return;
            }

            using (var text = new StringWriter(output, CultureInfo.InvariantCulture))
            using (var json = new JsonTextWriter(text))
            {
                current = json;
                try
                {
                    CreateSerializer().Serialize(json, value);
                }
                finally
                {
                    current = null;
                }
            }
        }

        public void Write(string value)
        {
            if (current != null)
            {
                current.WriteValue(value);
            }
            else
            {
                output.Append(JsonConvert.ToString(value));
            }
        }

        public void Dispose()
        {
        }

        private JsonSerializer CreateSerializer()
        {
            var serializer = new JsonSerializer
            {
                ContractResolver = JsonReader.Resolver,
                Culture = CultureInfo.InvariantCulture
            };
            serializer.Converters.Add(new StringEnumConverter());
            serializer.Converters.Add(new DateTimeConverter(this));
            return serializer;
        }

        private class DateTimeConverter : JsonConverter
        {
            private readonly JsonWriter owner;

            public DateTimeConverter(JsonWriter owner)
            {
                this.owner = owner;
            }

            public override bool CanRead
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                var dateTime = (DateTime)value;
                if (owner.Settings.DateTimeSerializer == null)
                {
                    writer.WriteValue(dateTime.ToString("o", CultureInfo.InvariantCulture));
                    return;
                }

                Newtonsoft.Json.JsonWriter outer = owner.current;
                owner.current = writer;
                try
                {
                    owner.Settings.DateTimeSerializer(owner, dateTime);
                }
                finally
                {
                    owner.current = outer;
                }
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
