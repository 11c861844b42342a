/*
 * Defines the wire format shared by pipe peers: Encode writes a flat object of quoted string keys
 * and values, including CMD and ID entries, as UTF-8, and PipeReadObj parses that text
 * incrementally from successive read buffers. Parser state (decoder, partial token, current key,
 * collected pairs) lives on the PipeReadObj between Process calls, so a message may arrive split
 * over several reads. When a closing brace completes a message, Process returns End or
 * ClientConnect for those two commands and otherwise calls the matching handler, posted through
 * the control or run inline.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities
{
    public class PipeUtil
    {
        /// <summary>
        /// A message without this key is rejected with an exception at its closing brace.
        /// </summary>
        public const string KEY_CMD = "CMD";
        /// <summary>
        /// Process copies this field's value into PipeReadObj.ID and passes it to handlers as the
        /// sender ID.
        /// </summary>
        public const string KEY_ID = "ID";

        /// <summary>
        /// One instance per accepted connection, created by PipeServer.OnConnect and reused for
        /// every read on that pipe.
        /// </summary>
        public class PipeReadObj
        {
            /// <summary>
            /// Success means the chunk was used up and reading should continue; End and
            /// ClientConnect report the command just parsed.
            /// </summary>
            public enum PipeReadStatus { Success, End, ClientConnect }

            public PipeReadObj(PipeStream pPipe)
            {
                // Messages longer than these 4096 bytes simply span several Process calls.
                this.Buffer = new byte[4096];
                this.Pipe = pPipe;
                this.ID = string.Empty;
                this.m_oData = new Dictionary<string, string>();
                this.m_oStringBuilder = new StringBuilder();
                this.m_bInsideString = false;
                this.m_bEscaped = false;
                this.m_sCurrentKey = null;
                this.m_oDecoder = Encoding.UTF8.GetDecoder();
            }

            public byte[] Buffer { get; private set; }
            public PipeStream Pipe { get; private set; }
            public string ID { get; set; }

            /// <summary>
            /// Pairs of the message being parsed; replaced after each dispatched message, so a
            /// handler posted through BeginInvoke still has its own dictionary when it runs later.
            /// </summary>
            private Dictionary<string, string> m_oData;
            private StringBuilder m_oStringBuilder;
            /// <summary>
            /// True between an opening quote and the next unescaped quote.
            /// </summary>
            private bool m_bInsideString;
            /// <summary>
            /// True only for the character right after a backslash inside a string; the reset at
            /// the loop's end clears it after every other character.
            /// </summary>
            private bool m_bEscaped;
            /// <summary>
            /// Key read before the latest colon; null until one is read and again after each pair
            /// is stored.
            /// </summary>
            private string m_sCurrentKey;
            private Decoder m_oDecoder;

            /// <summary>
            /// Example: {"CMD":"PING","ID":"7"} toggles string mode at each quote, makes CMD the
            /// key at the first colon, stores CMD=PING at the comma, stores ID=7 at the closing
            /// brace, sets ID to 7 and calls the PING handler with that sender ID; a comma or
            /// closing brace before any colon, as in {}, indexes the dictionary with a null key and
            /// throws ArgumentNullException.
            /// </summary>
            public PipeReadStatus Process(Control pInvokeControl, bool pInvoke, int pBytes, Dictionary<string, PipeCommand> pCommands)
            {
                // The decoder keeps state between reads, so a multi-byte UTF-8 character split
                // across two reads is joined correctly.
                char[] aChars = new char[this.m_oDecoder.GetCharCount(this.Buffer, 0, pBytes)];
                this.m_oDecoder.GetChars(this.Buffer, 0, pBytes, aChars, 0);
                string sData = new string(aChars);

                for (int i = 0; i < sData.Length; i++)
                {
                    char chCurr = sData[i];

                    switch (chCurr)
                    {
                        case '{':
                            {
                                // Outside strings an opening brace is accepted only while the
                                // builder is empty, i.e. at message start; the builder still holds
                                // the last value until a comma or closing brace stores it.
                                if (this.m_bInsideString)
                                {
                                    this.m_oStringBuilder.Append(chCurr);
                                }
                                else if (this.m_oStringBuilder.Length > 0)
                                {
                                    throw new Exception("Invalid Data");
                                }
                                break;
                            }

                        case '}':
                            {
                                if (this.m_bInsideString)
                                {
                                    this.m_oStringBuilder.Append(chCurr);
                                }
                                else
                                {
                                    // Stores the last pair of the message before it is checked and
                                    // dispatched.
                                    string sValue = this.m_oStringBuilder.ToString();
                                    this.m_oData[this.m_sCurrentKey] = sValue;

                                    this.m_sCurrentKey = null;
									this.m_oStringBuilder.Length = 0;

                                    string sCommand;
                                    if (this.m_oData.TryGetValue(KEY_CMD, out sCommand))
                                    {
                                        string id = string.Empty;
                                        string sID;
                                        if (this.m_oData.TryGetValue(KEY_ID, out sID))
                                        {
                                            id = sID;
                                            this.ID = sID;
                                        }

                                        switch (sCommand)
                                        {
                                            // Both return at once without calling a handler,
                                            // leaving any later characters of this chunk unparsed.
                                            case "END":     return PipeReadStatus.End;
                                            case "CONNECT": return PipeReadStatus.ClientConnect;

                                            default:
                                            {
                                                PipeCommand oHandler;
                                                // A command with no registered handler is ignored.
                                                if (pCommands.TryGetValue(sCommand, out oHandler))
                                                {
                                                    // BeginInvoke runs the handler later on the
                                                    // control's thread; with pInvoke false or no control
                                                    // it runs now on the read thread.
                                                    if (pInvoke && pInvokeControl != null)
                                                    {
                                                        pInvokeControl.BeginInvoke(oHandler, id, this.m_oData);
                                                    }
                                                    else
                                                    {
                                                        oHandler(id, this.m_oData);
                                                    }
                                                }
                                                break;
                                            }
                                        }

                                        this.m_oData = new Dictionary<string, string>();
                                    }
                                    else
                                    {
                                        throw new Exception("Invalid Data");
                                    }
                                }

                                break;
                            }

                        case '\\':
                            {
                                // Example: inside a string, \" appends a quote, \\ appends one
                                // backslash, and \n appends just n; the continue skips the reset
                                // at the loop's end so the flag still applies to the next
                                // character.
                                if (this.m_bInsideString)
                                {
                                    if (this.m_bEscaped)
                                    {
                                        this.m_oStringBuilder.Append(chCurr);
                                    }
                                    else
                                    {
                                        this.m_bEscaped = true;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Backslashes are valid only inside quoted strings.
                                    throw new Exception("Invalid Data");
                                }

                                break;
                            }

                        case '"':
                            {
                                // An unescaped quote ends the string; the token stays in the
                                // builder until a colon, comma or closing brace consumes it.
                                if (this.m_bInsideString)
                                {
                                    if (this.m_bEscaped)
                                    {
                                        this.m_oStringBuilder.Append(chCurr);
                                    }
                                    else
                                    {
                                        this.m_bInsideString = false;
                                    }
                                }
                                else
                                {
                                    this.m_bInsideString = true;
                                }
                                break;
                            }

                        case ',':
                            {
                                if (this.m_bInsideString)
                                {
                                    this.m_oStringBuilder.Append(chCurr);
                                }
                                else
                                {
                                    // Ends one pair; the key must already have been set by a
                                    // colon.
                                    string sValue = this.m_oStringBuilder.ToString();
                                    this.m_oData[this.m_sCurrentKey] = sValue;

                                    this.m_sCurrentKey = null;
									this.m_oStringBuilder.Length = 0;
                                }
                                break;
                            }

                        case ':':
                            {
                                if (this.m_bInsideString)
                                {
                                    this.m_oStringBuilder.Append(chCurr);
                                }
                                else
                                {
                                    // The text before the colon becomes the key; an empty key such
                                    // as "" is rejected.
                                    this.m_sCurrentKey = this.m_oStringBuilder.ToString();

                                    if (string.IsNullOrEmpty(this.m_sCurrentKey))
                                    {
                                        throw new Exception("Invalid Key");
                                    }

                                    this.m_oStringBuilder.Length = 0;
                                }
                                break;
                            }

                        case ' ':
                            {
                                // Spaces outside strings are skipped, but other whitespace such as
                                // tabs or newlines reaches the default case and throws.
                                if (this.m_bInsideString)
                                {
                                    this.m_oStringBuilder.Append(chCurr);
                                }
                                break;
                            }

                        default:
                            {
                                if (this.m_bInsideString)
                                {
                                    this.m_oStringBuilder.Append(chCurr);
                                }
                                else
                                {
                                    // Any other character outside quotes, e.g. a digit, is
                                    // rejected, so every key and value must be a quoted string.
                                    throw new Exception("Invalid Data");
                                }
                                break;
                            }
                    }

                    this.m_bEscaped = false;
                }

                // The chunk ended mid-message or between messages; partial state is kept for the
                // next call.
                return PipeReadStatus.Success;
            }
        }

        public delegate void PipeCommand(string pID, Dictionary<string, string> pData);

        /// <summary>
        /// Example: Encode("7", "PING", new dictionary) adds CMD=PING and ID=7 to that dictionary
        /// and returns the UTF-8 bytes of {"CMD":"PING","ID":"7"}, with pairs in the dictionary's
        /// enumeration order, which the parser does not depend on.
        /// </summary>
        public static byte[] Encode(string pID, string pCommand, Dictionary<string, string> pData)
        {
            pData[KEY_CMD] = pCommand;
            pData[KEY_ID] = pID;

            StringBuilder oJson = new StringBuilder();
            oJson.Append('{');
            foreach (string sKey in pData.Keys)
            {
                // After the opening brace, a length above 1 means a pair is already written and
                // needs a separating comma.
                if (oJson.Length > 1) oJson.Append(',');

                string sVal = pData[sKey];

                oJson.Append('"');

                foreach (char c in sKey)
                {
                    // Escapes quotes and backslashes exactly as Process unescapes them.
                    if (c == '"' || c == '\\') oJson.Append('\\');
                    oJson.Append(c);
                }

                oJson.Append('"');
                oJson.Append(':');
                oJson.Append('"');

                foreach (char c in sVal)
                {
                    if (c == '"' || c == '\\') oJson.Append('\\');
                    oJson.Append(c);
                }

                oJson.Append('"');
            }
            oJson.Append('}');

            // UTF-8 matches the decoder used by PipeReadObj.
            return Encoding.UTF8.GetBytes(oJson.ToString());
        }
    }
}
