/*
 * Turns a parsed picture-clause tree into one format string by walking down from
 * translatePictureClause. Each layer tests the node's union case with is, casts to that case to
 * read its fields, and hands the child to the next translator. Lists of numeric tokens and of
 * compound parts are left-folded into one string by appending each piece in order. Comments and
 * literals are copied as text, numeric tokens map to fixed fragments, and only a few predefined
 * time pictures have mappings. Cases without a mapping throw NotImplementedException, so callers
 * must expect it.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mirilix.XFA.PictureClause.AST;

namespace Mirilix.XFA.PictureClause
{
    public static class TranslateToFormatString
    {
        /// <summary>
        /// Comment and literal tokens contribute their text verbatim, so a comment in the picture
        /// ends up in the output. Any other case yields an empty string.
        /// </summary>
        public static String commonToken(commonToken ct)
        {
            if (ct is commonToken.COMMENT)
                return ((commonToken.COMMENT)ct).Item;
            if (ct is commonToken.LITERAL)
                return ((commonToken.LITERAL)ct).Item;
            return "";
        }

        /// <summary>
        /// Each token maps to a fixed fragment regardless of its neighbours, so two
        /// NUM_FORMAT_TOKEN_9 tokens produce two copies of the backslash-a pair. The type tests are
        /// on distinct union cases, so at most one matches. NUM_FORMAT_TOKEN_V throws
        /// NotImplementedException, and an unmatched case returns an empty string.
        /// </summary>
        public static String translateNumToken(numToken nt)
        {
            if (nt is numToken.NUM_FORMAT_TOKEN_NONE)
                return string.Empty;
            // The C# literal "\\a" is two characters, a backslash followed by a. It is shared by
            // every digit-position token and by the N, X, Z and 9 tokens.
            if (nt is numToken.NUM_FORMAT_TOKEN_ONE)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_TEN)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_HUND)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_THOU)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_TEN_THOU)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_HUN_THOU)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_MILL)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_HASH)
                return "0";
            else if (nt is numToken.NUM_FORMAT_TOKEN_DOT)
                return "#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_SPACE)
                return "#,##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_K)
                return "#,###";
            else if (nt is numToken.NUM_FORMAT_TOKEN_PLUS)
                return "#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_MINUS)
                return "#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_LESS)
                return "\\-";
            else if (nt is numToken.NUM_FORMAT_TOKEN_GREATER)
                return "\\-";
            else if (nt is numToken.NUM_FORMAT_TOKEN_N)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_X)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_Z)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_9)
                return "\\a";
            else if (nt is numToken.NUM_FORMAT_TOKEN_V)
                throw new NotImplementedException();
            else if (nt is numToken.NUM_FORMAT_TOKEN_DASH)
                return "\\(-#,##\\)";
            else if (nt is numToken.NUM_FORMAT_TOKEN_CR)
                return "\\-#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_DB)
                return "\\-#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_STAR)
                return "\\-#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_DOLLAR)
                return "\\$#.##";
            else if (nt is numToken.NUM_FORMAT_TOKEN_SLASH)
                return "\\-#.##";
            else if (nt is numToken.NUM_COMMON_TOKEN)
            {
                // A common token wraps a commonToken, which is translated by the commonToken
                // method above.
                var comT = (numToken.NUM_COMMON_TOKEN)nt;
                return commonToken(comT.Item);
            }
            return "";
        }

        public static String translateNumericPictureClause(FSharpList<numToken> npc)
        {
            // Left fold from an empty string, appending each token's fragment in list order; for
            // example [NUM_FORMAT_TOKEN_HASH; NUM_FORMAT_TOKEN_DOT] gives "0" and then "0#.##". An
            // empty list yields an empty string. The nested FromConverter calls build the curried
            // F# function that ListModule.Fold takes.
            return ListModule.Fold(FSharpFunc<String, FSharpFunc<numToken, String>>.FromConverter(state => FSharpFunc<numToken, String>.FromConverter(token => state + translateNumToken(token))), string.Empty, npc);
        }

        /// <summary>
        /// Only the numeric case is translated. Every other case, including one not tested here,
        /// throws NotImplementedException.
        /// </summary>
        public static String translateSimplePictureClause(simplePictureClause pc)
        {
            if (pc is simplePictureClause.AlphaPictureClause)
                throw new NotImplementedException();
            if (pc is simplePictureClause.NumericPictureClause)
            {
                var numPC = (simplePictureClause.NumericPictureClause)pc;
                return translateNumericPictureClause(numPC.Item);
            }
            if (pc is simplePictureClause.AlphaNumericPictureClause)
                throw new NotImplementedException();
            if (pc is simplePictureClause.EditedAlphaPictuceClause)
                throw new NotImplementedException();
            if (pc is simplePictureClause.EditedNumericPictureClause)
                throw new NotImplementedException();

            throw new NotImplementedException();
        }

        /// <summary>
        /// Every input, whatever its case, ends in NotImplementedException, so no value of type a
        /// is ever returned.
        /// </summary>
        public static a translateSimpleCompoundPart<a>(simpleCompoundPictureClausePart pc)
        {
            if (pc is simpleCompoundPictureClausePart.TimeCompoundPictureClause)
                throw new NotImplementedException();

            throw new NotImplementedException();
        }

        /// <summary>
        /// Every path throws NotImplementedException, whether the clause is a comment, a literal or
        /// anything else.
        /// </summary>
        public static b translateSimpleCompoundPictureClause<b>(simpleCompoundPictureClause scpc)
        {
            if (scpc is simpleCompoundPictureClause.SimpleCompoundPictureClauseComment)
                throw new NotImplementedException();
            if (scpc is simpleCompoundPictureClause.SimpleCompoundPictureClauseLiteral)
                throw new NotImplementedException();

            throw new NotImplementedException();
        }

        /// <summary>
        /// Only six time pictures have a mapping. Every boolean and date picture, TimePicture_HHMM,
        /// TimePicture_HHMMSS, the generic PredefinedPictureClause case and any unmatched case
        /// throw NotImplementedException.
        /// </summary>
        public static String translatePredefinedPictureClause(predefinedPictureClause ppc)
        {
            if (ppc is predefinedPictureClause.BooleanPicture_X)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.BooleanPicture_x)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.BooleanPicture_YES_NO)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.BooleanPicture_yes_no)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_DDMMMYY)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_DDMMMYYYY)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_ISO_YYMMDD)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_ISO_YYYYMMDD)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_MMDDYY)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_MMDDYYYY)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_MMMDDYY)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.DatePicture_MMMDDYYYY)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.PredefinedPictureClause)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.TimePicture_HHMM)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.TimePicture_HHMMSS)
                throw new NotImplementedException();
            if (ppc is predefinedPictureClause.TimePicture_HHMMSSTHOU)
                return "hh:mm:ss.SSS";
            if (ppc is predefinedPictureClause.TimePicture_HHMMSSTHOUTZD)
                return "hh:mm:ss.SSSZ";
            if (ppc is predefinedPictureClause.TimePicture_HHMMTZD)
                return "hh:mmZ";
            if (ppc is predefinedPictureClause.TimePicture_IHHMM)
                return "h:mm t";
            if (ppc is predefinedPictureClause.TimePicture_IHHMMSS)
                return "h:mm:ss t";
            if (ppc is predefinedPictureClause.TimePicture_IHHMMSSTHOU)
                return "h:mm:ss.SSS t";

            throw new NotImplementedException();
        }

        public static String translateLocaleSpecificPictureClause(localeSpecificPictureClause lspc)
        {
            // The predefined case throws NotImplementedException. Anything else is cast directly
            // to LocaleSpecificSimplePictureClause, so any other case would raise
            // InvalidCastException.
            if (lspc is localeSpecificPictureClause.LocaleSpecificPredefinedPictureClause)
                throw new NotImplementedException();
            var lssPC = (localeSpecificPictureClause.LocaleSpecificSimplePictureClause)lspc;
            // Only Item2, the simple clause, is translated, so the case's other field has no
            // effect on the output.
            return translateSimplePictureClause(lssPC.Item2);
        }

        public static String translateLocaleSpecificCompoundPictureClause(simpleLocaleSpecificCompoundPictureClause lscpc)
        {
            // Comment and literal parts return their text verbatim. Any other part is cast to the
            // simple case and translated through its localeSpecificClause, and a failed cast
            // throws InvalidCastException.
            if (lscpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)
                return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseComment)lscpc).commentText;
            if (lscpc is simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)
                return ((simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClauseLiteral)lscpc).Item;
            var simpleLSCPC = (simpleLocaleSpecificCompoundPictureClause.SimpleLocaleSpecificCompoundPictureClause)lscpc;
            return translateLocaleSpecificPictureClause(simpleLSCPC.localeSpecificClause);
        }
        
        /// <summary>
        /// Entry point of the translation. Simple and predefined clauses go straight to their
        /// translators, and a locale-specific compound clause is left-folded over its parts. A
        /// simple compound clause or any unmatched case throws NotImplementedException.
        /// </summary>
        public static String translatePictureClause(pictureClause pc)
        {
            if (pc is pictureClause.SimplePictureClause)
            {
                var simpPC = (pictureClause.SimplePictureClause)pc;
                return translateSimplePictureClause(simpPC.Item);
            }
            if (pc is pictureClause.PredefinedPictureClause)
            {
                var preDefPC = (pictureClause.PredefinedPictureClause)pc;
                return translatePredefinedPictureClause(preDefPC.Item);
            }
            if (pc is pictureClause.LocaleSpecificCompoundPictureClause)
            {
                var locSpecCompPC = (pictureClause.LocaleSpecificCompoundPictureClause)pc;
                var scpcs = locSpecCompPC.Item;
                // Parts are appended in order starting from an empty string. For example, [literal
                // "$"; simple numeric clause of NUM_FORMAT_TOKEN_HASH] yields "$" and then "$0".
                // An empty part list yields an empty string.
                return ListModule.Fold(FSharpFunc<String, FSharpFunc<simpleLocaleSpecificCompoundPictureClause, String>>.FromConverter(state => FSharpFunc<simpleLocaleSpecificCompoundPictureClause, String>.FromConverter(slscpc => state + translateLocaleSpecificCompoundPictureClause(slscpc))), string.Empty, scpcs);
            }
            if (pc is pictureClause.SimpleCompoundPictureClause)
                throw new NotImplementedException();

            throw new NotImplementedException();
        }
    }
}
