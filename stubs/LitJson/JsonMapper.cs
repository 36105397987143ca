// Stand-in for LitJson's JsonMapper (LitJson): writes and reads objects through Newtonsoft.Json, with LitJson's
// attributes giving the JSON names (public fields and properties; JsonPropertyNotSerializable members left out).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    public static class JsonMapper
    {
        /// <summary>
        /// Date-like strings stay strings, as LitJson leaves them; Newtonsoft's default would read
        /// them as DateTime.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new LitJsonContractResolver { IgnoreSerializableInterface = true },
            Culture = CultureInfo.InvariantCulture,
            DateParseHandling = DateParseHandling.None,
            Converters = { new DecimalWriter() }
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static T ToObject<T>(string json)
        {
            // Malformed input throws Newtonsoft's exceptions here, not LitJson's JsonException.
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static JsonData ToObject(string json)
        {
            return new JsonData(JsonConvert.DeserializeObject<JToken>(json, Settings));
        }

        // Decimals written as LitJson writes them, the number's own digits (10, not Newtonsoft's 10.0).
        private class DecimalWriter : JsonConverter
        {
            public override bool CanRead => false;

            public override bool CanConvert(Type objectType) => objectType == typeof(decimal) || objectType == typeof(decimal?);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteRawValue(((decimal)value).ToString(CultureInfo.InvariantCulture));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        private class LitJsonContractResolver : DefaultContractResolver
        {
            // Public fields and properties; for exceptions (JsonRpcException) only those the type declares itself.
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
                if (typeof(Exception).IsAssignableFrom(objectType))
                {
                    flags |= BindingFlags.DeclaredOnly;
                }
                return objectType.GetFields(flags).Cast<MemberInfo>()
                    .Concat(objectType.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0))
                    .Where(m => !m.IsDefined(typeof(JsonPropertyNotSerializableAttribute), true))
                    .ToList();
            }

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                Newtonsoft.Json.Serialization.JsonProperty property = base.CreateProperty(member, memberSerialization);
                JsonPropertyAttribute attribute = member.GetCustomAttribute<JsonPropertyAttribute>(true);
                if (attribute != null && attribute.PropertyName != null)
                {
                    property.PropertyName = attribute.PropertyName;
                }
                return property;
            }
        }
    }
}
