/*
 * Models the results of custom script commands and provides a text format for string dictionaries,
 * plus a JSON helper. EncodeDictionary writes each pair as a quoted key and value inside braces,
 * escaping quotes and pipes with a leading '|' and line breaks as "|r". DecodeDictionary reverses
 * this one character at a time, using an in-quote flag and a one-shot escape flag. The nested
 * variants stack the two: inner dictionaries are encoded to strings that become the quoted values
 * of an outer dictionary. Decoding must therefore run on the outer text first and then on each
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.IO;

namespace Mirilix.Q.API.DataModel.Operations.Results.Base
{
    /// <summary>
    /// The result of a single script command
    /// </summary>
    public class ScriptCommandResult
    {
        private string _commandName;
        /// <summary>
        /// The Name of the command run
        /// </summary>
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }

        /// <summary>
        /// ScriptCommandResult has no constructor, so this list stays null until something assigns
        /// it.
        /// </summary>
        private List<string> _returnValues;
        /// <summary>
        /// The list of Results returned by the command.  
        /// The order of the collection is equal to the return order of the command.
        /// </summary>
        public List<string> ReturnValues
        {
            get { return _returnValues; }
            set { _returnValues = value; }
        }
    }

    /// <summary>
    /// A Scripting Execution series result.  This result is used when you a custom script to do a non-standard query of the document.
    /// </summary>
    public class ScriptResult
    {
        private string _resultType;

        public string ResultType
        {
            get { return _resultType; }
            set { _resultType = value; }
        }

        private List<ScriptCommandResult> _commandResults;

        public List<ScriptCommandResult> CommandResults
        {
            get { return _commandResults; }
            set { _commandResults = value; }
        }

        /// <summary>
        /// Starts with an empty command list so results can be appended directly, and tags the
        /// object with the fixed ResultType "ScriptResult".
        /// </summary>
        public ScriptResult()
        {
            CommandResults = new List<ScriptCommandResult>();
            ResultType = "ScriptResult";
        }
    }

    /// <summary>
    /// Static helpers for the quoted, pipe-escaped dictionary text; the encoder and decoder must
    /// agree on every escape, so a change to one needs the matching change in the other.
    /// </summary>
    public class ScriptUtilities
    {
        /// <summary>
        /// Encodes a nested dictionary down to a single string
        /// </summary>
        /// <param name="pDictionary"></param>
        /// <returns></returns>
        public static string EncodeNestedDictionary(Dictionary<string, Dictionary<string, string>> pDictionary)
        {
            // Each inner dictionary is first flattened to its own braced string, and the outer
            // encode then escapes that string's quotes and pipes again; for example, inner {x:
            // "a|b"} becomes {'x':'a||b'}, which as an outer value is written
            // '{|'x|':|'a||||b|'}'.
            Dictionary<string, string> encodedDictionary = new Dictionary<string, string>();

            Dictionary<string, string> d;

            foreach (string key in pDictionary.Keys)
            {
                d = pDictionary[key];

                encodedDictionary[key] = EncodeDictionary(d);
            }

            // This second escaping pass is why each pipe in an inner value ends up as four pipes
            // in the final string.
            return EncodeDictionary(encodedDictionary);
        }

        /// <summary>
        /// Decodes a string into a nested dictionary
        /// </summary>
        /// <param name="pString"></param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<string, string>> DecodeNestedDictionary(string pString)
        {
            Dictionary<string, Dictionary<string, string>> nestedDictionary = new Dictionary<string, Dictionary<string, string>>();

            // The outer decode yields each inner dictionary still in encoded text form, with one
            // level of escaping removed.
            Dictionary<string, string> d = DecodeDictionary(pString);

            foreach (string s in d.Keys)
            {
                // An empty inner value decodes to an empty dictionary instead of throwing, because
                // DecodeDictionary returns early on null or empty input.
                nestedDictionary[s] = DecodeDictionary(d[s]);
            }

            return nestedDictionary;
        }

        /// <summary>
        /// Takes a Dictionary<string, string> and encodes it into a single string
        /// usable in the QWrapper Demeanor Scripting service.
        /// Supports all ASCII characters.
        /// </summary>
        /// <param name="pDictionary"></param>
        /// <returns></returns>
        public static string EncodeDictionary(Dictionary<string, string> pDictionary)
        {
            StringBuilder sb = new StringBuilder();

            // The opening brace makes the builder length 1, so the length check inserts a comma
            // only before the second and later pairs.
            sb.Append('{'); //jump into the dictionary

            foreach (string key in pDictionary.Keys)
            {
                //if there are multiple key/value pairs
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }

                // Values must be non-null because Replace is called on them; an empty value is
                // written as ''.
                string s = pDictionary[key];
                // A CRLF pair is collapsed first so it becomes one "|r" rather than two.
                s = s.Replace("\r\n", "\r");

                // Line breaks in keys get no "|r" escape and are written as raw characters, unlike
                // line breaks in values.
                sb.Append('\'');
                // In keys quotes and pipes get the '|' escape.
                foreach (char c in key)
                {
                    if (c == '\'' || c == '"' || c == '|')
                    {
                        sb.Append('|');
                    }
                    sb.Append(c);
                }
                sb.Append('\'');


                sb.Append(':');


                // Example: the value "it's\r\nok" is collapsed to "it's\rok" and then written as
                // 'it|'s|rok'.
                sb.Append('\'');
                foreach (char c in s)
                {
                    switch (c)
                    {
                        case '\'':
                        case '"':
                        case '|':
                            sb.Append('|');
                            break;
                        // Every CR or LF becomes "|r", so a lone LF, a lone CR and a collapsed
                        // CRLF all decode back as a single '\r'.
                        case '\r':
                        case '\n':
                            sb.Append('|');
                            sb.Append('r');
                            // continue skips the append after the switch, so the raw line-break
                            // character is not written after its escape.
                            continue;
                    }
                    sb.Append(c);
                }
                sb.Append('\'');
            }
            // An empty dictionary yields just "{}".
            sb.Append('}');
            //jump out of the dictionary
            return sb.ToString();
        }
        
        /// <summary>
        /// Takes a string data packet from a QWrapper Demeanor response and 
        /// converts it to a Dictionary<string,string>
        /// 
        /// pData must be valid UTF8
        /// </summary>
        /// <param name="pData"></param>
        /// <returns></returns>
        public static Dictionary<string, string> DecodeDictionary(string pData)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();

            // Null or empty input returns an empty dictionary; any other input must contain an
            // unquoted closing brace or the method throws.
            if (String.IsNullOrEmpty(pData) == true)
            {
                return d;
            }

            StringBuilder sb = new StringBuilder();
            // True between an opening and a closing quote; only inside quotes are ordinary
            // characters accepted as text.
            bool inQuote = false;
            // Set by a '|' inside quotes and cleared at the end of the next character's iteration,
            // so an escape applies to exactly one following character.
            bool checkEscape = false;
            // Holds the text read before the last unquoted ':'; it is stored with the next
            // unquoted ',' or '}' and then reset to null.
            string key = null;

            for (int i = 0; i < pData.Length; ++i)
            {
                char c = pData[i];
               
                switch (c)
                {
                    // Spaces outside quotes are dropped, so whitespace between tokens is allowed.
                    case ' ':
                        {
                            if (inQuote)
                            {
                                sb.Append(c);
                            }
                        }
                        break;
                    // A pipe outside quotes is a parse error; inside quotes, "||" yields one
                    // literal pipe.
                    case '|':
                        {
                            if (inQuote)
                            {
                                if (checkEscape)
                                {
                                    sb.Append(c);
                                    checkEscape = false;
                                }
                                else
                                {
                                    // continue bypasses the reset at the bottom of the loop, which
                                    // keeps the escape flag set for the next character.
                                    checkEscape = true;
                                    continue;
                                }
                            }
                            else
                            {
                                throw new Exception("Error parsing string: " + c);
                            }
                        }
                        break;
                    // Either quote character opens or closes a quoted run, so a run opened with '
                    // may be closed by "; an escaped quote is kept as text.
                    case '\'':
                    case '\"':
                        {
                            if (inQuote)
                            {
                                if (checkEscape)
                                {
                                    sb.Append(c);
                                    checkEscape = false;
                                }
                                else
                                {
                                    inQuote = false;
                                }
                            }
                            else //!inQuote
                            {
                                // Reopening quotes without a separator keeps appending to the same
                                // buffer, so 'ab''cd' reads as abcd.
                                inQuote = true;
                            }
                        }
                        break;
                    // An unquoted colon ends the key, and clearing the buffer lets the value be
                    // collected fresh.
                    case ':':
                        {
                            if (inQuote)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                key = sb.ToString();

                                // An empty key such as '':'x' is rejected here.
                                if (string.IsNullOrEmpty(key))
                                {
                                    throw new Exception("key can not be empty");
                                }

                                sb.Length = 0;
                            }
                        }
                        break;
                    case ',':
                        {
                            if (inQuote)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                // The indexer overwrites any earlier value for the same key, so
                                // with duplicate keys the last one wins; the key is cleared for
                                // the next pair.
                                string value = sb.ToString();
                                d[key] = value;
                                key = null;
                                sb.Length = 0;
                            }
                        }
                        break;
                    // Inside quotes, an escaped r becomes a carriage return and a plain r is kept;
                    // outside quotes an r is an error like any other letter.
                    case 'r':
                        {
                            if (inQuote && checkEscape)
                            {
                                sb.Append('\r');
                            }
                            else if (inQuote)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                throw new Exception("Error parsing string: " + c);
                            }
                        }
                        break;
                    // An unquoted opening brace is skipped only while the buffer is empty; after a
                    // pending token it is an error.
                    case '{':
                        {
                            if (inQuote)
                            {
                                sb.Append(c);
                            }
                            else if (sb.Length > 0)
                            {
                                throw new Exception("Error parsing string: " + c);
                            }
                        }
                        break;
                    case '}':
                        {
                            if (inQuote)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                // The first unquoted closing brace ends parsing and any later
                                // characters are ignored; after a trailing comma the key is null,
                                // so "{'a':'1',}" still yields just a=1.
                                string value = sb.ToString();
                                if (key != null)
                                {
                                    d[key] = value;
                                }
                                key = null;
                                sb.Length = 0;

                                return d;
                            }
                        }
                        break;

                    // Any other unquoted character, including letters and digits, is an error, so
                    // every key and value must be quoted.
                    default:
                        {
                            if (inQuote)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                throw new Exception("Error parsing string: " + c);
                            }
                        }
                        break;
                }
                // Clears the escape after any character, so a '|' before a character with no
                // escape meaning is dropped: 'a|b' decodes to ab.
                checkEscape = false;
            }

            // Reached only when the input ends without an unquoted '}', for example "{'a':'1'".
            throw new Exception("End of dictionary encountered before parse could return");
        }
    }

    public class Utilities
    {
        /// <summary>
        /// Deserializes a JSON string into an object of the given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="s"></param>
        /// <returns></returns>
        public static T DeserializeFromJson<T>(string s) where T : class
        {
            using (new StringReader(s))
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // JavaScriptSerializer fills T's public properties from the JSON members with
                // matching names; the class constraint limits T to reference types.
                return serializer.Deserialize<T>(s);
            }
        }
    }
}
