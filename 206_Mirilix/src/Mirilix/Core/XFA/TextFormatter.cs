/*
 * Renders a text picture clause by walking its tokens over an input string. outputText folds the
 * token list. For each token, outputFormatTextToken either consumes one leading input character
 * and emits text for it, or emits a common token without consuming anything. Common tokens go
 * through outputFormatCommonToken, which returns comment and literal text as written and turns
 * every separator into a space. The fold carries the remaining input and a flag, and a
 * FormatException is raised when the input runs out too early or is left over.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using AST;

namespace Mirilix.Core.XFA{
namespace PictureClause{

[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class TextFormatter {
  
  /// <summary>
  /// Every tag, including the default, yields a single space, so a separator never appears as its
  /// own character.
  /// </summary>
  public static string outputFormatGlobalToken(AST.globalToken tpc) {
    switch (tpc.Tag) {
      case globalToken_Tags.GLOBAL_COLON: {
        return " ";
        break;
      }
      case globalToken_Tags.GLOBAL_COMMA: {
        return " ";
        break;
      }
      case globalToken_Tags.GLOBAL_PERIOD: {
        return " ";
        break;
      }
      default: {
        return " ";
        break;
      }
    }
  }


  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1})]
  public static string outputFormatCommonToken<a>(AST.commonToken ct, a input) {
    // Comment and literal tokens return their stored text, and the input argument does not affect
    // the result.
    AST.commonToken token = ct;
    if ((token is AST.commonToken.COMMENT)) {
      return ((AST.commonToken.COMMENT)ct).item;
    } else if ((token is AST.commonToken.LITERAL)) {
      return ((AST.commonToken.LITERAL)ct).item;
    } else {
      // Any other token must be a GlobalToken, or this cast throws InvalidCastException.
      AST.commonToken.GlobalToken _GlobalToken = (AST.commonToken.GlobalToken)ct;
      switch (_GlobalToken.item.Tag) {
        case inner_globalToken_Tags.GLOBAL_COLON: {
          return " ";
          break;
        }
        case inner_globalToken_Tags.GLOBAL_COMMA: {
          return " ";
          break;
        }
        case inner_globalToken_Tags.GLOBAL_PERIOD: {
          return " ";
          break;
        }
        default: {
          return " ";
          break;
        }
      }
    }
  }


  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1, 1})]
  public static Tuple<string, string, bool> outputFormatTextToken(AST.textToken tpc, string input, 
    bool comment) {
    // Returns the remaining input, the text produced and the flag that outputText uses to decide
    // whether leftover input is an error.
    switch (tpc.Tag) {
      case textToken_Tags.TEXT_ALPHA: {
        // Each character token needs one input character, so empty input means the picture is
        // longer than the value, and this is reported as a FormatException.
        if ( input.Length == 0) {
    
          throw new System.FormatException();
        }
        // Substring(1) drops exactly one leading character, and the flag is cleared so that any
        // input still left at the end counts as an error.
        return new Tuple<string, string, bool>((input.Substring(1)), 
          HelperOperations.getAlphaNumericChar(input), false);
        break;
      }
      case textToken_Tags.TEXT_ASCII_CHARACTER: {
        if ( input.Length == 0) {
    
          throw new System.FormatException();
        }
        return new Tuple<string, string, bool>((input.Substring(1)), 
          (HelperOperations.getChar(input)), false);
        break;
      }
      case textToken_Tags.TEXT_ASCII_NUMERIC: {
        if ( input.Length == 0) {
    
          throw new System.FormatException();
        }
        return new Tuple<string, string, bool>((input.Substring(1)), 
          HelperOperations.getAlphaNumericChar(input), false);
        break;
      }
      case textToken_Tags.TEXT_NUMERIC: {
        if ( input.Length == 0) {
    
          throw new System.FormatException();
        }
        return new Tuple<string, string, bool>((input.Substring(1)), 
          HelperOperations.getAlphaNumericChar(input), false);
        break;
      }
      case textToken_Tags.TEXT_PLAIN: {
        if ( input.Length == 0) {
    
          throw new System.FormatException();
        }
        // TEXT_PLAIN is the only case that builds its text with getDigit.
        return new Tuple<string, string, bool>((input.Substring(1)), (HelperOperations.getDigit(input)), false);
        break;
      }
      default: {
        AST.textToken.TEXT_COMMON_TOKEN _TEXT_COMMON_TOKEN = (AST.textToken.TEXT_COMMON_TOKEN)tpc;
        AST.commonToken item = _TEXT_COMMON_TOKEN.item;
        // Common tokens consume no input and pass the incoming flag through unchanged.
        return new Tuple<string, string, bool>(input, XFA.PictureClause.TextFormatter.outputFormatCommonToken<string>(item, input), comment);
        break;
      }
    }
  }


  [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] {1, 1})]
  public static string outputText(FSharpList<AST.textToken> tpc, string input) {
  {
    // The state holds the remaining input, the accumulated output, the remaining length and the
    // flag. It starts as the full input, an empty string, the input's length and true.
    System.Tuple<string, string, int, bool> tmp = Microsoft.FSharp.Collections.ListModule.Fold<AST.textToken, System.Tuple<string, string, int, bool>>(FSharpFunc<System.Tuple<string, string, int, bool>, FSharpFunc<AST.textToken, System.Tuple<string, string, int, bool>>>.FromConverter(delegate(Tuple<string, string, int, bool> tupledArg) {
                                                                                                                                                       string stateInput = (tupledArg.Item1);
                                                                                                                                                       string stateOutput = (tupledArg.Item2);
                                                                                                                                                       int stateBlank = (tupledArg.Item3);
                                                                                                                                                       bool comment = (tupledArg.Item4);
                                                                                                                                                       return FSharpFunc<AST.textToken, System.Tuple<string, string, int, bool>>.FromConverter(delegate(AST.textToken item) {
                                                                                                                                                                Tuple<string, string, bool> match = outputFormatTextToken(item, stateInput, comment);
                                                                                                                                                                string mappedValue = match.Item2;
                                                                                                                                                                string ret = match.Item1;
                                                                                                                                                                // The length is recomputed from the remaining input
                                                                                                                                                                // after every token, so Item3 is zero exactly when
                                                                                                                                                                // all input was consumed.
                                                                                                                                                                return new Tuple<string, string, int, bool>(ret, String.Format("{0}{1}", stateOutput, mappedValue), ret.Length, match.Item3);});}), new Tuple<string, string, int, bool>(input, String.Empty, input.Length, true), tpc);
    // The flag starts true and only character tokens clear it, so leftover input is accepted when
    // the picture has only common tokens. For example, with input AB, two alpha tokens go from
    // (AB, 2) to (B, 1) to (empty, 0) and succeed. A single alpha token stops at (B, 1, false) and
    // throws.
    if ((tmp.Item3 != 0) && (tmp.Item4 == false)) {
      throw new System.FormatException();
    }

    // An empty token list returns an empty string without throwing.
    return tmp.Item2;
  }
  }
}
}// end of namespace PictureClause
}
