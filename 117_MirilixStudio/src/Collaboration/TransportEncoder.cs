/*
 * Converts between command dictionaries and a flat JSON-like UTF-8 format, and supplies helpers
 * for building a dictionary from alternating key/value strings and for parsing "address:port"
 * endpoints. Encode writes one object whose keys and values are all quoted strings, with the
 * command stored under "command". Decode reads that shape back into a Transport holding the
 * command and the full dictionary. Only quotes and backslashes are escaped, and Decode rejects
 * unquoted values and whitespace other than spaces.
 */
namespace Mirilix.Studio.Collaboration
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;

    public class TransportEncoder
    {
        public byte[] Encode(string pCommand, Dictionary<string, string> pData)
        {
            // The caller's dictionary is changed: its "command" entry is added or overwritten
            // before encoding.
            pData["command"] = pCommand;
            StringBuilder builder = new StringBuilder();
            builder.Append('{');
            foreach (string key in pData.Keys)
            {
                // A length above 1 means a pair already follows the opening brace, so a comma
                // separator is needed.
                if (builder.Length > 1)
                {
                    builder.Append(',');
                }
                string value = pData[key];
                builder.Append('"');
                // Quotes and backslashes get a leading backslash; e.g. a"b is written as "a\"b".
                foreach (char keyChar in key)
                {
                    if (keyChar == '"' || keyChar == '\\')
                    {
                        builder.Append('\\');
                    }
                    builder.Append(keyChar);
                }
                builder.Append('"');
                builder.Append(':');
                builder.Append('"');
                foreach (char valueChar in value)
                {
                    if (valueChar == '"' || valueChar == '\\')
                    {
                        builder.Append('\\');
                    }
                    builder.Append(valueChar);
                }
                builder.Append('"');
            }
            builder.Append('}');
            return Encoding.UTF8.GetBytes(builder.ToString());
        }

        /// <summary>
        /// Parses only the first pBytes bytes as UTF-8 with a character state machine: text inside
        /// quotes collects in builder, a ':' outside quotes turns it into the pending key, and a
        /// ',' or '}' stores it as that key's value. For {"command":"chat","a":"b"} this yields
        /// command "chat" and the entries command=chat and a=b.
        /// </summary>
        public Transport Decode(byte[] pBuffer, int pBytes)
        {
            bool inQuotes = false;
            StringBuilder builder = new StringBuilder();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string key = null;
            // escaped is set by a backslash inside quotes and cleared after the next character;
            // the continue skips that reset so the flag lasts for exactly one character.
            bool escaped = false;
            string pCommand = string.Empty;
            foreach (char ch in Encoding.UTF8.GetString(pBuffer, 0, pBytes))
            {
                switch (ch)
                {
                    case ' ':
                        if (inQuotes)
                        {
                            builder.Append(ch);
                        }
                        break;

                    case '"':
                        if (inQuotes)
                        {
                            // An escaped quote is kept as text instead of closing the string.
                            if (escaped)
                            {
                                builder.Append(ch);
                                break;
                            }
                            inQuotes = false;
                        }
                        else
                        {
                            inQuotes = true;
                        }
                        break;

                    case '{':
                        if (inQuotes)
                        {
                            builder.Append(ch);
                        }
                        else if (builder.Length > 0)
                        {
                            throw new Exception("Invalid transport JSON");
                        }
                        break;

                    case '}':
                        if (inQuotes)
                        {
                            builder.Append(ch);
                        }
                        else
                        {
                            string value = builder.ToString();
                            dictionary[key] = value;
                            key = null;
                            builder.Length = 0;
                            // pCommand is taken from the decoded dictionary, so input lacking a
                            // "command" entry fails at the closing brace.
                            if (!dictionary.TryGetValue("command", out pCommand))
                            {
                                throw new Exception("Invalid transport JSON");
                            }
                        }
                        break;

                    case ',':
                        if (inQuotes)
                        {
                            builder.Append(ch);
                        }
                        else
                        {
                            string value = builder.ToString();
                            dictionary[key] = value;
                            key = null;
                            builder.Length = 0;
                        }
                        break;

                    case ':':
                        if (inQuotes)
                        {
                            builder.Append(ch);
                        }
                        else
                        {
                            key = builder.ToString();
                            if (string.IsNullOrEmpty(key))
                            {
                                throw new Exception("Invalid transport JSON key");
                            }
                            builder.Length = 0;
                        }
                        break;

                    case '\\':
                        if (!inQuotes)
                        {
                            throw new Exception("Invalid transport JSON");
                        }
                        if (!escaped)
                        {
                            escaped = true;
                            continue;
                        }
                        // A doubled backslash yields one backslash; a backslash before any other
                        // character except a quote is dropped, and that character is kept as is.
                        builder.Append(ch);
                        break;

                    default:
                        if (inQuotes)
                        {
                            builder.Append(ch);
                        }
                        else
                        {
                            // Any other character outside quotes, such as a tab, newline or
                            // unquoted digit, makes the input invalid.
                            throw new Exception("Invalid transport JSON");
                        }
                        break;
                }
                escaped = false;
            }
            return new Transport(pCommand, dictionary);
        }

        /// <summary>
        /// Pairs up alternating key/value strings; e.g. ("a","1","b",null) gives {a=1}, because
        /// null values are skipped. A null array gives an empty dictionary, an odd count throws,
        /// and a repeated key keeps its last value.
        /// </summary>
        public Dictionary<string, string> GetDataFromParams(params string[] pData)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (pData != null)
            {
                if ((pData.Length % 2) != 0)
                {
                    throw new Exception("a key is missing a value or a value doesnt have a key");
                }
                for (int i = 0; i < pData.Length; i += 2)
                {
                    string key = pData[i];
                    string value = pData[i + 1];
                    if (value != null)
                    {
                        dictionary[key] = value;
                    }
                }
            }
            return dictionary;
        }

        public EndPoint ParseEndPoint(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("s");
            }
            if (value == string.Empty)
            {
                throw new ArgumentException("s");
            }
            string[] parts = value.Split(new char[] { ':' });
            if (parts.Length != 2)
            {
                throw new FormatException("s");
            }
            IPAddress address = IPAddress.Parse(parts[0]);
            int port = int.Parse(parts[1]);
            return new IPEndPoint(address, port);
        }
    }
}
