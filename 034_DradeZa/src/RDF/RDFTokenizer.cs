/*
 * Splits a string of XML-style markup into a stream of typed spans, one per GetNextToken call,
 * without copying any text. The tokenizer holds the whole input and one cursor. Each call starts a
 * token at the cursor, moves the cursor past it and returns an RDFToken holding the source string
 * and start and end offsets, so ToString slices the text only when asked. Callers pull tokens in
 * order until an eof token appears.
 */
namespace DradeZa.RDF
{
   using System;

   internal class RDFTokenizer
   {
      /// <summary>
      /// The whole input; every token's SourceString refers to this same string.
      /// </summary>
      string m_sData;
      /// <summary>
      /// Index of the next unread character, from 0 up to the input length, which it equals once
      /// the input is used up.
      /// </summary>
      int    m_iCurrPosition;
      /// <summary>
      /// A token is the half-open span [StartIndex, EndIndex) of SourceString.
      /// </summary>
      internal struct RDFToken
      {
         public RDFTokenType type;
         public string SourceString;
         public int StartIndex;
         public int EndIndex;
         public int Length { get { return this.EndIndex - this.StartIndex; } }
         public override string ToString()
         {
            return this.SourceString.Substring(this.StartIndex, this.Length );
         }
      }

      /// <summary>
      /// Private, so other classes must supply input through the other constructor.
      /// </summary>
      RDFTokenizer() {}
      /// <summary>
      /// The input must not be null, because GetNextToken reads its Length on every call.
      /// </summary>
      internal RDFTokenizer(string input)
      {
         this.m_sData = input;
         this.m_iCurrPosition = 0;
      }

      /// <summary>
      /// Returns eof with an empty span at the end of input. Repeated calls at the end keep
      /// returning eof.
      /// </summary>
      internal RDFToken GetNextToken()
      {
         RDFToken token = new RDFToken();
         token.StartIndex = this.m_iCurrPosition;
         token.SourceString = this.m_sData;
         int len = this.m_sData.Length;
         // Any remaining character yields a token of at least one character, so each call before
         // eof moves the cursor forward.
         if (len != this.m_iCurrPosition)
         {
            char currentChar = this.m_sData[this.m_iCurrPosition];
            switch (currentChar)
            {
               case '"':
                     // Scans to the matching double quote; the token includes both quote
                     // characters, so "ab" gives a token of length 4.
                     while (++this.m_iCurrPosition < len && this.m_sData[this.m_iCurrPosition] != '"') {}
                     if (this.m_iCurrPosition < len && this.m_sData[this.m_iCurrPosition] == '"')
                     {
                        this.m_iCurrPosition++;
                        token.EndIndex = this.m_iCurrPosition;
                        token.type = RDFTokenType.quoteDouble;
                        return token;
                     }
                     // With no closing quote the cursor goes back to the quote and the text is
                     // read as an id instead, so the input "abc def gives the id "abc.
                     this.m_iCurrPosition = token.StartIndex;
                     break;
               case '\'':
                     while (++this.m_iCurrPosition < len && this.m_sData[this.m_iCurrPosition] != '\'') {}
                     if (this.m_iCurrPosition < len && this.m_sData[this.m_iCurrPosition] == '\'')
                     {
                        this.m_iCurrPosition++;
                        token.EndIndex = this.m_iCurrPosition;
                        token.type = RDFTokenType.quoteSingle;
                        return token;
                     }
                     // Same fallback as the unterminated double quote.
                     this.m_iCurrPosition = token.StartIndex;
                     break;
               case '\t':
               case '\n':
               case '\r':
               case ' ':
               case '\uFEFF':
                     // The run is extended with Char.IsWhiteSpace, which accepts more characters
                     // than the case labels above.
                     while (++this.m_iCurrPosition < len && Char.IsWhiteSpace(this.m_sData[this.m_iCurrPosition])) {}
                     token.EndIndex   = this.m_iCurrPosition;
                     token.type = RDFTokenType.whiteSpace;
                     return token; 
               case '<':
                     // The two-character forms "</" and "<?" are checked first; a lone "<", or one
                     // at the very end, is a single lessThan.
                     if ((this.m_iCurrPosition + 1) < len)
                     {
                        char next = this.m_sData[this.m_iCurrPosition + 1];
                        if (next == '/') 
                        {
                           this.m_iCurrPosition = this.m_iCurrPosition + 2;
                           token.EndIndex       = this.m_iCurrPosition;
                           token.type           = RDFTokenType.lessThanSlash;
                           return token;
                        }
                        else if (next == '?') 
                        {
                           this.m_iCurrPosition = this.m_iCurrPosition + 2;
                           token.EndIndex       = this.m_iCurrPosition;
                           token.type           = RDFTokenType.lessThanQuestion;
                           return token;
                        }
                     }
                     this.m_iCurrPosition++;
                     token.EndIndex = this.m_iCurrPosition;
                     token.type     = RDFTokenType.lessThan;
                     return token;
               case '>':
                     token.type     = RDFTokenType.greaterThan;
                     token.EndIndex = this.m_iCurrPosition + 1;
                     this.m_iCurrPosition++;
                     return token;
               case '?':
                     // Only a "?>" that starts a token is matched; a lone "?" drops to the id
                     // scan, where "?" is no delimiter, so "x?>" yields the id "x?" and then
                     // greaterThan.
                     if ((this.m_iCurrPosition + 1) < len && this.m_sData[this.m_iCurrPosition + 1] == '>') 
                     {
                        this.m_iCurrPosition = this.m_iCurrPosition + 2;
                        token.EndIndex       = this.m_iCurrPosition;
                        token.type           = RDFTokenType.greaterThanQuestion;
                        return token;
                     }
                     break;
               case '=':
                     token.type     = RDFTokenType.equals;
                     token.EndIndex = this.m_iCurrPosition + 1;
                     this.m_iCurrPosition++;
                     return token;
               case '/':
                     // "/>" gives greaterThanSlash; any other "/" is a one-character slash.
                     if ((this.m_iCurrPosition + 1) < len && this.m_sData[this.m_iCurrPosition + 1] == '>')
                     {
                        this.m_iCurrPosition = this.m_iCurrPosition + 2;
                        token.EndIndex       = this.m_iCurrPosition;
                        token.type           = RDFTokenType.greaterThanSlash;
                        return token;
                     }
                     this.m_iCurrPosition++;
                     token.EndIndex = this.m_iCurrPosition;
                     token.type     = RDFTokenType.slash;
                     return token;
               default:
                     break;
            }
            bool done = true;
            while (done)
            {
               currentChar = this.m_sData[this.m_iCurrPosition];
               switch (currentChar)
               {
                  case '\t':
                  case ' ':
                  case '\n':
                  case '\r':
                  case '/':
                  case '>':
                  case '<':
                  case '=':
                     done = false;
                     break;
                  default:
                     break;
               }
               if (done && (++this.m_iCurrPosition >= len)) done = false;
            }
            token.EndIndex = this.m_iCurrPosition;
            token.type     = RDFTokenType.id;
            return token;
         }

         token.type = RDFTokenType.eof;
         token.EndIndex = this.m_iCurrPosition;
         return token;
      }

      /// <summary>
      /// Exposes the full input, against which token offsets are measured.
      /// </summary>
      public string Data { get { return this.m_sData; } }
   }
}
