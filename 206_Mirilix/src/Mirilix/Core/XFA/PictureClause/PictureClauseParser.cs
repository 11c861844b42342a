/*
 * Turns a picture-clause pattern into a syntax tree and uses that tree to format canonical values,
 * validate text or parse input text back. Each public member picks a grammar from defaultCategory,
 * parses pictureClauseText afresh on every call, then hands the tree, the caller's string,
 * defaultLocale and useLocaleMap to OutputFormatter or InputParser. The fields are shared state
 * and should be set before any member is called. A FormatException during the work is turned into
 * a fallback result instead of being rethrown.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.XFA.PictureClause
{
    public partial class PictureClauseParser
    {
        /// <summary>
        /// The pattern text that every member below parses again on each call; changing it takes
        /// effect on the next call.
        /// </summary>
        internal string pictureClauseText;
        internal string defaultLocale;
        /// <summary>
        /// Compared case-sensitively against "text", "num", "date" and "time"; any other value,
        /// including null, selects the general pictureClause grammar.
        /// </summary>
        internal string defaultCategory;
        /// <summary>
        /// Passed unchanged, together with defaultLocale, to the formatter and input parser.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> useLocaleMap;
        [DefaultValue]
        public string timeZoneID;

        /// <summary>
        /// Re-parses on every read without caching, and unlike the methods below it catches
        /// nothing, so any parse exception reaches the caller.
        /// </summary>
        public AST.pictureClause ParsePictureClause
        {
            get
            {
                if (string.Equals(defaultCategory, "text")) return Parser.test(Parser.textPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "num")) return Parser.test(Parser.numPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "date")) return Parser.test(Parser.datePictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "time")) return Parser.test(Parser.timePictureClause, pictureClauseText);
                else return Parser.test(Parser.pictureClause, pictureClauseText);
            }
        }

        /// <summary>
        /// Formats a canonical value through the picture clause; if a FormatException occurs, the
        /// original canonicalInput is returned unchanged, so the caller cannot tell a failed format
        /// from a value that formats to itself.
        /// </summary>
        public string OutputFormat(string canonicalInput)
        {
            try
            {
                AST.pictureClause syntaxTree;
                if (string.Equals(defaultCategory, "text"))
                    syntaxTree = Parser.test(Parser.textPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "num"))
                    syntaxTree = Parser.test(Parser.numPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "date"))
                    syntaxTree = Parser.test(Parser.datePictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "time"))
                    syntaxTree = Parser.test(Parser.timePictureClause, pictureClauseText);
                else
                    syntaxTree = Parser.test(Parser.pictureClause, pictureClauseText);
                // The same tree, locale and locale map feed the formatter, so the grammar chosen
                // above decides which kinds of values can be formatted.
                return OutputFormatter.outputFormat(syntaxTree, canonicalInput, defaultLocale, useLocaleMap);
            }
            catch (FormatException ex)
            {
                // this can occur when numbers in canonicalInput are too big or too small to be parsed
                return canonicalInput;
            }
        }

        /// <summary>
        /// Reports whether formattedInput matches the picture clause; a FormatException yields
        /// false rather than an exception.
        /// </summary>
        public bool Validate(string formattedInput)
        {
            try
            {
                AST.pictureClause syntaxTree;
                if (string.Equals(defaultCategory, "text"))
                    syntaxTree = Parser.test(Parser.textPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "num"))
                    syntaxTree = Parser.test(Parser.numPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "date"))
                    syntaxTree = Parser.test(Parser.datePictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "time"))
                    syntaxTree = Parser.test(Parser.timePictureClause, pictureClauseText);
                else
                    syntaxTree = Parser.test(Parser.pictureClause, pictureClauseText);
                // Validation goes through InputParser, the same component InputParse uses, so text
                // that validates here is checked by that side's rules.
                return InputParser.validate(syntaxTree, formattedInput, defaultLocale, useLocaleMap);
            }
            catch (FormatException ex)
            {
                // most likely because the formattedInput gave numbers out of range
                return false;
            }
        }

        /// <summary>
        /// Unlike Validate, this check goes through OutputFormatter, so it tests the input against
        /// the output side of the picture clause; a FormatException yields false.
        /// </summary>
        public bool ValidateOut(string input)
        {
            try
            {
                AST.pictureClause syntaxTree;
                if (string.Equals(defaultCategory, "text"))
                    syntaxTree = Parser.test(Parser.textPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "num"))
                    syntaxTree = Parser.test(Parser.numPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "date"))
                    syntaxTree = Parser.test(Parser.datePictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "time"))
                    syntaxTree = Parser.test(Parser.timePictureClause, pictureClauseText);
                else
                    syntaxTree = Parser.test(Parser.pictureClause, pictureClauseText);
                return OutputFormatter.validateOut(syntaxTree, input, defaultLocale, useLocaleMap);
            }
            catch (FormatException ex)
            {
                // this can occur when numbers in input are too big or too small to be parsed
                return false;
            }
        }

        /// <summary>
        /// Converts formatted text back through the picture clause; on a FormatException it returns
        /// formattedInput unchanged, which looks the same as a successful parse that produced
        /// identical text.
        /// </summary>
        public string InputParse(string formattedInput)
        {
            try
            {
                AST.pictureClause syntaxTree;
                if (string.Equals(defaultCategory, "text"))
                    syntaxTree = Parser.test(Parser.textPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "num"))
                    syntaxTree = Parser.test(Parser.numPictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "date"))
                    syntaxTree = Parser.test(Parser.datePictureClause, pictureClauseText);
                else if (string.Equals(defaultCategory, "time"))
                    syntaxTree = Parser.test(Parser.timePictureClause, pictureClauseText);
                else
                    syntaxTree = Parser.test(Parser.pictureClause, pictureClauseText);
                return InputParser.inputParse(syntaxTree, formattedInput, defaultLocale, useLocaleMap);
            }
            catch (FormatException ex)
            {
                // this can occur when formattedInput is too big to be a number
                return formattedInput;
            }
        }

        /// <summary>
        /// Renders any value as text with the F# "%A" structured format; the generic parameter lets
        /// it take a syntax tree of any type, such as the result of ParsePictureClause.
        /// </summary>
        public string ReturnParseTreeInText<A>(A syntaxTree)
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<A, string>, Unit, string, string, A>("%A")).Invoke(syntaxTree);
        }
    }

}
