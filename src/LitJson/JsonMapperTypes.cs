/*
 * Shared mapping types: per-member metadata with its ignore rule, and delegate shapes for custom
 * exporters, importers and wrapper factories.
 */
using System;
using System.Reflection;

namespace LitJson
{
    /// <summary>
    /// A flags enum, so Serializing | Deserializing (3) ignores a member both ways, while Never is
    /// 0 and matches no flag.
    /// </summary>
    [Flags]
    public enum JsonIgnoreWhen
    {
        Never = 0,
        Serializing = 1,
        Deserializing = 2
    }

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
        public JsonIgnoreWhen Ignore;
    }

    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();
}
