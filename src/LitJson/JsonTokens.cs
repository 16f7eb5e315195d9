/*
 * Token sets for reading JSON: JsonToken is what a reader reports to callers, while the internal
 * ParserToken and Condition serve the parser's grammar.
 */
namespace LitJson
{
    public enum JsonToken
    {
        None,
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }

    internal enum ParserToken
    {
        /// <summary>
        /// Starting at 65536 keeps these values clear of every 16-bit char value, so one int can
        /// hold either a character or a grammar symbol.
        /// </summary>
        None = 65536,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,
        End,
        Epsilon
    }

    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
