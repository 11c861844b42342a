/*
 * Parses a brace-delimited JSON object out of a larger text into a dictionary from key to parsed
 * value, and exposes it for lookup and key enumeration. ParseJSON starts the shared value parser
 * at index 0 and keeps the result only if it is an object. ParseData walks the text one character
 * at a time. Keys come from JSONString, and the value after each ':' comes from
 * JSONBase.ParseValue. The object and key parsers report through pEnd the index of the last
 * character they consumed, so the caller resumes just after it. The object ends at its closing
 * '}', and running out of text first throws.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.JSON
{
    public class JSONObject : JSONBase, IEnumerable<string>
    {
        /// <summary>
        /// A key repeated in the text keeps its last value, because entries are stored by indexer
        /// assignment rather than Add.
        /// </summary>
        Dictionary<string, JSONBase> mObjects;

        public static JSONObject ParseJSON(string pData)
        {
            int bNextIndex;
            // 'as' yields null instead of throwing when the top-level value is not an object. The
            // end index is discarded, so text after the value is not checked.
            return JSONBase.ParseValue( pData, 0, out bNextIndex ) as JSONObject;
        }

        /// <summary>
        /// Internal, so objects are created only inside this assembly; the text, start index and
        /// pEnd go straight to the JSONBase constructor.
        /// </summary>
        internal JSONObject( string pData, int pStart, out int pEnd ) : base( pData, pStart, out pEnd ) { }

        protected override void ParseData(string pData, int pStart, out int pEnd)
        {
            mObjects = new Dictionary<string, JSONBase>();
            bool bBraceOpen = false;

            // Holds the key read but not yet matched with its ':'; null means no key is pending.
            JSONString bKey = null;

            for( int bIndex = pStart; bIndex < pData.Length; bIndex++ )
            {
                char c = pData[bIndex];

                switch( c )
                {
                    case '{':
                        if( bBraceOpen == true )
                        {
                            int bEnd2;
                            new JSONObject( pData, bIndex, out bEnd2 );
                            bIndex = bEnd2;
                        }
                        else
                        {
                            bBraceOpen = true;

                            int bPeek = bIndex + 1;
                            // Only spaces and carriage returns are skipped here. For "{ }" the
                            // peek lands on '}', and the object ends with no entries and pEnd at
                            // that brace.
                            while( bPeek < pData.Length && ( pData[bPeek] == ' ' || pData[bPeek] == '\r' ) )
                            {
                                bPeek++;
                            }
                            if( bPeek < pData.Length && pData[bPeek] == '}' )
                            {
                                pEnd = bPeek;
                                return;
                            }

                            int bParseIndex;
                            // The text after the opening brace is read as the first key; the
                            // string parser skips leading spaces, so "{ \"a\"" works, and an empty
                            // object "{}" ends at its closing brace above.
                            bKey = new JSONString( pData, bIndex + 1, out bParseIndex );
                            bIndex = bParseIndex;
                        }
                        break;
                    case '}':
                        // pEnd is the closing brace's own index, so the caller's loop increment
                        // steps past it.
                        pEnd = bIndex;
                        return;
                    case '\r':
                    case ' ':
                        break;
                    case ',':
                        {
                            int bEnd2;
                            // A comma is always followed by a key, so the key is read at once; the
                            // string parser skips spaces before its quote.
                            bKey = new JSONString( pData, bIndex + 1, out bEnd2 );
                            bIndex = bEnd2;
                        }
                        break;
                    case ':':
                        {
                            int bEnd2;
                            // For {"a":1} the key a is pending when ':' is reached. The value is
                            // parsed from the next character and stored under a, and the key is
                            // then cleared, so a second ':' without a new key throws.
                            JSONBase bParsedValue = JSONBase.ParseValue( pData, bIndex + 1, out bEnd2 );
                            bIndex = bEnd2;
                            
                            if( bKey == null )
                            {
                                throw new Exception( "Error: ':' without 'key'" );
                            }

                            string bRealKey = ( bKey as JSONString ).Value;
                            mObjects[bRealKey] = bParsedValue;
                            
                            bKey = null;
                        }
                        break;
                    case '"':
                        {
                            // A quote while a key is already pending means two keys in a row, as
                            // in {"a" "b":1}, and that throws.
                            if( bKey != null )
                            {
                                throw new Exception( "Error: '\"' without ','" );
                            }

                            int bParseIndex;
                            bKey = new JSONString( pData, bIndex, out bParseIndex );
                            bIndex = bParseIndex;
                        }
                        break;
                    default:
                        throw new Exception( string.Format( "Error: Unexpected Object '{0}' when parsing object.", c ) );
                }
            }

            // Reached only when the text ends before the object's closing brace.
            throw new Exception( "Error: Reached locale unexpectedly." );
        }

        public JSONBase this[string pKey]
        {
            // Throws KeyNotFoundException for an absent key; ContainsKey or TryGetObject avoid
            // that.
            get { return mObjects[pKey]; }
        }

        public bool ContainsKey( string pKey )
        {
            return mObjects.ContainsKey( pKey );
        }

        public bool TryGetObject( string pKey, out JSONBase pObj )
        {
            return mObjects.TryGetValue( pKey, out pObj );
        }

        public IEnumerator<string> GetEnumerator()
        {
            // Yields keys only, in the dictionary's enumeration order; values are fetched through
            // the indexer.
            foreach( string bKey in mObjects.Keys )
            {
                yield return bKey;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach( string bKey in mObjects.Keys )
            {
                yield return bKey;
            }
        }
    }
}
