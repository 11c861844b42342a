/*
 * Renders a text value against a picture clause, walking the tokens in order and consuming the
 * input one character per character token. outputText folds over the tokens with a state of
 * remaining input, output so far, remaining length and a flag. TextFolderFactory and
 * TextTokenFolder unpack that state and call outputFormatTextToken, which returns the new
 * remaining input, the emitted text and the new flag. Literal and comment tokens emit their own
 * text without consuming input, and global tokens emit nothing. After the fold, leftover input
 * raises FormatException whenever any character token was used.
 */
namespace Mirilix.XFA.PictureClause
{
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    

    public static class TextFormatter
    {
        /// <summary>
        /// Each case, plus and asterisk included, yields the empty string, so global tokens add
        /// nothing to the output.
        /// </summary>
        public static string outputFormatGlobalToken(AST.globalToken tpc)
        {
            AST.globalToken globalToken = tpc;
            if (globalToken.IsGLOBAL_PLUS)
            {
                return string.Empty;
            }
            if (globalToken.IsGLOBAL_ASTERISC)
            {
                return string.Empty;
            }
            return string.Empty;
        }
        
        public static string outputFormatCommonToken<a>(AST.commonToken ct, a input)
        {
            AST.commonToken commonToken = ct;
            if (commonToken is AST.commonToken.COMMENT)
            {
                return ((AST.commonToken.COMMENT) commonToken).Item;
            }
            if (commonToken is AST.commonToken.LITERAL)
            {
                return ((AST.commonToken.LITERAL) commonToken).Item;
            }
            // Any token that is neither a comment nor a literal is assumed to be a GlobalToken;
            // another case would fail this cast.
            return TextFormatter.outputFormatGlobalToken(((AST.commonToken.GlobalToken) commonToken).Item);
        }
        
        /// <summary>
        /// Returns (remaining input, emitted text, flag). Character tokens consume exactly one
        /// leading character and set the flag to false; for example an X token on input "AB" leaves
        /// "B" as the remaining input.
        /// </summary>
        public static Tuple<string, string, bool> outputFormatTextToken(AST.textToken tpc, string input, bool comment)
        {
            AST.textToken textToken = tpc;
            if (textToken.IsTEXT_X)
            {
                // A character token with no input left means the value is shorter than the
                // picture.
                if (input.Length == 0)
                {
                    throw new System.FormatException();
                }
                else
                {
                    return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getAlphaNumericChar(input), false);
                }
            }
            if (textToken.IsTEXT_A)
            {
                if (input.Length == 0)
                {
                    throw new System.FormatException();
                }
                else
                {
                    return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getChar(input), false);
                }
            }
            if (textToken.IsTEXT_0)
            {
                if (input.Length == 0)
                {
                    throw new System.FormatException();
                }
                else
                {
                    return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getAlphaNumericChar(input), false);
                }
            }
            if (textToken.IsTEXT_O)
            {
                if (input.Length == 0)
                {
                    throw new System.FormatException();
                }
                else
                {
                    return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getAlphaNumericChar(input), false);
                }
            }
            if (textToken.IsTEXT_9)
            {
                if (input.Length == 0)
                {
                    throw new System.FormatException();
                }
                else
                {
                    return new Tuple<string, string, bool>(input.Substring(1), HelperOperations.getDigit(input), false);
                }
            }
            // Common tokens consume nothing and pass the incoming flag through unchanged, so once
            // a character token has set it to false it stays false.
            AST.commonToken commonToken_1 = ((AST.textToken.TEXT_COMMON_TOKEN) tpc).Item;
            return new Tuple<string, string, bool>(input, TextFormatter.outputFormatCommonToken<string>(commonToken_1, input), comment);
        }
        
        public static string outputText(FSharpList<AST.textToken> tpc, string input)
        {
            bool comment = true;
            // The fold starts with the whole input, no output, the input length and the flag set
            // to true.
            Tuple<string, string, int, bool> tupledArg = ListModule.Fold<AST.textToken, Tuple<string, string, int, bool>>(new TextFolderFactory(), new Tuple<string, string, int, bool>(input, string.Empty, input.Length, true), tpc);
            int newLength = tupledArg.Item3;
            bool newComment = tupledArg.Item4;
            string output = tupledArg.Item2;
            // The flag is still true only if no character token ran, because nothing sets it back
            // to true. So picture 999 with input 12345 ends with length 2 and flag false and
            // throws, while a picture of literals only returns its literals whatever the input.
            if ((newLength != 0) && (newComment != comment))
            {
                throw new System.FormatException();
            }
            return output;
        }

        /// <summary>
        /// Holds one fold state in unpacked form; the remaining length is not stored because Invoke
        /// recomputes it from the new remaining input.
        /// </summary>
        internal class TextTokenFolder : FSharpFunc<AST.textToken, Tuple<string, string, int, bool>>
        {
            public string RemainingInput;
            public string Output;
            public bool IsComment;

            internal TextTokenFolder(string stateInput, string stateOutput, bool comment)
            {
                RemainingInput = stateInput;
                Output = stateOutput;
                IsComment = comment;
            }

            public override Tuple<string, string, int, bool> Invoke(AST.textToken item)
            {
                Tuple<string, string, bool> tupledArg2 = TextFormatter.outputFormatTextToken(item, RemainingInput, IsComment);
                string newOutput = tupledArg2.Item2;
                string newInput = tupledArg2.Item1;
                bool comment2 = tupledArg2.Item3;
                // The output grows by appending, so the tokens' texts appear in picture order.
                return new Tuple<string, string, int, bool>(newInput, Output + newOutput, newInput.Length, comment2);
            }
        }

        /// <summary>
        /// A curried folder: Fold applies it to the state first, getting a TextTokenFolder, and
        /// then applies that folder to the next token.
        /// </summary>
        internal class TextFolderFactory : FSharpFunc<Tuple<string, string, int, bool>, FSharpFunc<AST.textToken, Tuple<string, string, int, bool>>>
        {
            internal TextFolderFactory()
            {
            }

            public override FSharpFunc<AST.textToken, Tuple<string, string, int, bool>> Invoke(Tuple<string, string, int, bool> tupledArg1)
            {
                string stateInput = tupledArg1.Item1;
                string stateOutput = tupledArg1.Item2;
                bool comment1 = tupledArg1.Item4;
                return new TextTokenFolder(stateInput, stateOutput, comment1);
            }
        }
    }
}
