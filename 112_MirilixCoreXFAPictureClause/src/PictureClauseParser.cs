/*
 * Parses picture clause text into a syntax tree with the parser that matches a category, and
 * renders a tree as text. The ParsePictureClause getter reads pictureClauseText and
 * defaultCategory on every access, so both must be set before it is read.
 */
using System;
using System.Collections.Generic;
using FParsec;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mirilix.Core.XFA.PictureClause.AST;
using Mirilix.Core.XFA.FormcalcInterpreter;
using Mirilix.Interpreter;

namespace Mirilix.Core.XFA.PictureClause
{
    /// <summary>
    /// Parse a Picture Clause and generate a syntax tree
    /// </summary>
    [Serializable]
    public class PictureClauseParser
    {
        internal string pictureClauseText;
        internal string defaultLocale;
        internal string defaultCategory;
        internal Dictionary<string, Dictionary<string, string>> useLocaleMap;
        [Microsoft.FSharp.Core.DefaultValue]
        public string timeZoneID;
        /// <summary>
        /// Each access parses again rather than caching, so changing pictureClauseText or
        /// defaultCategory changes the next result.
        /// </summary>
        public AST.pictureClause ParsePictureClause {
            get {
                // If user provided using default category
                if (string.Equals(defaultCategory, "text")) {
                    return Parser.test(Parser.textPictureClause, pictureClauseText);
                } else if (string.Equals(defaultCategory, "num")) {
                    return Parser.test(Parser.numPictureClause, pictureClauseText);
                } else if (string.Equals(defaultCategory, "date")) {
                    return Parser.test(Parser.datePictureClause, pictureClauseText);
                } else if (string.Equals(defaultCategory, "time")) {
                    return Parser.test(Parser.timePictureClause, pictureClauseText);
                }
                // Auto generated default category
                else {
                    // A null, empty or unrecognised category, such as "Text", falls through to the
                    // general pictureClause parser.
                    return Parser.test(Parser.pictureClause, pictureClauseText);
                }
            }
        }

        /// <summary>
        /// The tree is passed unchanged to SyntaxTreeHelper.outputSyntaxTree.
        /// </summary>
        public string ReturnParseTreeInText<a>(a syntaxTree) => SyntaxTreeHelper.outputSyntaxTree(syntaxTree);
    }
}
