/*
 * Reads one double-quoted JSON string starting at a given index and keeps its unescaped text in
 * Value. ParseData is a small state machine. Before the opening quote only spaces and carriage
 * returns are allowed. Inside the quotes, characters are copied into a builder, and a backslash
 * marks the next character as escaped. The parse stops at the first unescaped closing quote, whose
 * index is returned through pEnd; text that ends first throws.
 */
using System;
using System.Linq;
using System.Text;

namespace Mirilix.Utilities.JSON
{
    public class JSONString : JSONBase
    {
        string mValue;
        public string Value
        {
            get{ return mValue; }
            private set{ mValue = value; }
        }
        
        public override string ToString()
        {
            return Value;
        }

        internal JSONString( string pData, int pStart, out int pEnd ) : base( pData, pStart, out pEnd ) { }

        protected override void ParseData(string pData, int pStart, out int pEnd)
        {
            // bQuoteOpen flips once, at the opening quote; bEscape applies to exactly one
            // following character.
            bool bQuoteOpen = false;
            bool bEscape = false;
            var bBuilder = new StringBuilder();

            for( int i = pStart; i < pData.Length; i++ )
            {
                char c = pData[i];

                switch( c )
                {
                    case '\"':
                        if( bQuoteOpen == false )
                        {
                            bQuoteOpen = true;
                        }
                        else if( bEscape == true )
                        {
                            // An escaped quote is kept as a literal quote and does not end the
                            // string.
                            bBuilder.Append( c );
                        }
                        else
                        {
                            // pEnd is the closing quote's own index, so callers move past it with
                            // their own loop increment.
                            pEnd = i;
                            Value = bBuilder.ToString();
                            return;
                        }
                        break;
                    case '\\':
                        if( bQuoteOpen == true )
                        {
                            if( bEscape == true )
                            {
                                // A doubled backslash yields a single backslash and ends the
                                // escape.
                                bBuilder.Append( c );
                                bEscape = false;
                            }
                            else
                            {
                                bEscape = true;
                                // continue skips the reset at the bottom of the loop, so the flag
                                // survives to the next character.
                                continue;
                            }
                        }
                        else
                        {
                            throw new Exception( string.Format( "Error: Unexpected Object '{0}' when parsing string.", c ) );
                        }
                        break;
                    case '\r':
                    case ' ':
                        // Outside the quotes spaces and carriage returns are skipped; inside they
                        // are part of the text.
                        if( bQuoteOpen == true )
                        {
                            bBuilder.Append( c );
                        }
                        break;
                    case 'u':
                        if( bEscape == true )
                        {
                            // Needs four more characters after the u; with fewer left, the escape
                            // appends nothing.
                            if( i < pData.Length - 4 )
                            {
                                string szChar = pData.Substring( i + 1, 4 );
                                i += 4;

                                int number = Convert.ToInt32(szChar, 16);
                                var ch = (char)number;
                                bBuilder.Append(ch);
                            }
                        }
                        else if( bQuoteOpen == true )
                        {
                            bBuilder.Append( c );
                        }
                        else
                        {
                            throw new Exception( string.Format( "Error: Unexpected Object '{0}' when parsing string.", c ) );
                        }
                        break;
                    default:
                        if( bQuoteOpen == true )
                        {
                            bBuilder.Append( c );
                        }
                        else
                        {
                            throw new Exception( string.Format( "Error: Unexpected Object '{0}' when parsing string.", c ) );
                        }
                        break;
                }

                // Every path except the backslash's continue clears the flag here.
                bEscape = false;
            }

            // Reached only when the text ends before the closing quote.
            throw new Exception( "Error: Reached locale unexpectedly." );
        }
    }
}
