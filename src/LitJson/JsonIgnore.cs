/*
 * Attribute marking a field or property for LitJson to skip when serializing, deserializing or
 * both; by default it skips both.
 */
using System;

namespace LitJson
{
    [AttributeUsage(AttributeTargets.Field |
                    AttributeTargets.Property)]
    public class JsonIgnore : Attribute
    {
        public JsonIgnore(JsonIgnoreWhen usage = JsonIgnoreWhen.Serializing |
                                                 JsonIgnoreWhen.Deserializing)
        {
            Usage = usage;
        }

        public JsonIgnoreWhen Usage { get; private set; }
    }
}
