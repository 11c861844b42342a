/*
 * Internal token kinds with none = 0, followed by one- and two-character angle-bracket delimiters,
 * quotes, whitespace, id, equals, eof and slash.
 */
namespace DradeZa.RDF
{
    internal enum RDFTokenType
    {
        none=0,
        lessThan,
        greaterThan,
        lessThanQuestion,
        greaterThanQuestion,
        lessThanSlash,
        greaterThanSlash,
        quoteDouble,
        quoteSingle,
        whiteSpace,
        id,
        equals,
        eof,
        slash
    }
}
