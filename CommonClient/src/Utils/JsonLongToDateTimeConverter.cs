/*
 * Json.NET converter that writes a DateTime as whole milliseconds since the Unix epoch in UTC and
 * reads such numbers back as UTC DateTime values.
 */
using Newtonsoft.Json;
using System;

namespace CommonClient.Utils
{
    public class JsonLongToDateTimeConverter : JsonConverter
    {

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            DateTime s = (DateTime)value;
            // The cast drops fractional milliseconds, so one second after the epoch is written as
            // 1000.
            long n = (long)(s - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            writer.WriteValue(n);
        }


        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            long value;
            // Accepts any token whose text parses as a long, including a quoted "1000"; any other
            // text throws NotSupportedException.
            if (Int64.TryParse(reader.Value.ToString(), out value))
            {
                return new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(value);
            }
            throw new NotSupportedException(string.Format("Can not convert {0} to DateTime", reader.Value));
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime);
        }

        public override bool CanWrite
        {
            get { return true; }
        }
    }
}
