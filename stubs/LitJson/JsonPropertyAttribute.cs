// Stand-in for LitJson's JsonProperty attribute (LitJson): the JSON name of a field or property.
using System;

namespace LitJson
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonPropertyAttribute : Attribute
    {
        public string PropertyName { get; set; }
    }
}
