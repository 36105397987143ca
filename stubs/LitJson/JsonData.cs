// Stand-in for LitJson's JsonData (LitJson): a parsed JSON value, read by key; wraps a Newtonsoft.Json token.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        private readonly JToken token;

        internal JsonData(JToken token)
        {
            this.token = token;
        }

        public JsonData this[string key]
        {
            get { return new JsonData(token[key]); }
        }

        public bool FindStringKey(string key)
        {
            JObject jsonObject = token as JObject;
            return jsonObject != null && jsonObject.ContainsKey(key);
        }

        // The plain value of a string, number or bool; JSON text for an object or array.
        public override string ToString()
        {
            JValue value = token as JValue;
            return Convert.ToString(value != null ? value.Value : token, CultureInfo.InvariantCulture);
        }
    }
}
