// Stand-in for LitJson's JsonPropertyNotSerializable attribute (LitJson): a member neither written nor read.
using System;

namespace LitJson
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonPropertyNotSerializableAttribute : Attribute
    {
    }
}
