namespace Mirilix.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO.Pipes;
    using System.Text;
    using System.Windows.Forms;

    using Mirilix.Core.Utilities;

    public class PipeUtil
    {
        public const string KEY_CMD = "CMD";

        public const string KEY_ID = "ID";

        /// <summary>
        /// Incremental parser for one connection; state fields carry across reads so tokens may
        /// span buffers.
        /// </summary>
        public class PipeReadObj
        {
            private Dictionary<string, string> pFields;

            private StringBuilder pBuff;

            private bool pQuote;

            private bool pEscape;

            private string pKey;

            private Decoder pDecoder;

            public enum PipeReadStatus
            {
                Success,
                End,
                ClientConnect
            }

            public PipeReadObj(PipeStream pPipe)
            {
                this.Buffer = new byte[4096];
                this.Pipe = pPipe;
                this.ID = string.Empty;
                this.pFields = new Dictionary<string, string>();
                this.pBuff = new StringBuilder();
                this.pQuote = false;
                this.pEscape = false;
                this.pKey = null;
                this.pDecoder = Encoding.UTF8.GetDecoder();
            }

            public byte[] Buffer
            {
				get;
				private set;
            }

            public PipeStream Pipe
            {
				get;
				private set;
            }

            public string ID
            {
				get;
				set;
            }

            public PipeReadStatus Process(Control pInvokeControl, bool pInvoke, int pBytes, Dictionary<string, PipeCommand> pCommands)
            {
                // The decoder keeps state between reads, so a multi-byte UTF-8 character split
                // across reads is rebuilt.
                char[] pChars = new char[this.pDecoder.GetCharCount(this.Buffer, 0, pBytes)];
                this.pDecoder.GetChars(this.Buffer, 0, pBytes, pChars, 0);
                string pAll = new string(pChars);

                for (int i = 0; i < pAll.Length; ++i)
                {
                    char d = pAll[i];

                    switch (d)
                    {
                        // An opening brace outside quotes must start an empty buffer, so stray
                        // text before a message is rejected.
                        case '{':
                            if (this.pQuote)
                            {
                                this.pBuff.Append(d);
                            }
                            else if (this.pBuff.Length > 0)
                            {
                                throw new Exception(LookupStrings.DecodeString("ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ"));
                            }
                            break;

                        case '"':
                            if (this.pQuote)
                            {
                                if (this.pEscape)
                                {
                                    this.pBuff.Append(d);
                                    this.pEscape = false;
                                }
                                else
                                {
                                    this.pQuote = false;
                                }
                            }
                            else
                            {
                                this.pQuote = true;
                            }
                            break;

                        // Outside quotes a comma ends a value; the key must have been set by a
                        // colon first.
                        case ',':
                            if (this.pQuote)
                            {
                                this.pBuff.Append(d);
                            }
                            else
                            {
                                string pData = this.pBuff.ToString();
                                this.pFields[this.pKey] = pData;
                                this.pKey = null;
                                this.pBuff.Length = 0;
                            }
                            break;

                        // Spaces outside quotes are skipped, so whitespace between tokens is
                        // allowed.
                        case ' ':
                            if (this.pQuote)
                            {
                                this.pBuff.Append(d);
                            }
                            break;

                        case ':':
                            if (this.pQuote)
                            {
                                this.pBuff.Append(d);
                            }
                            else
                            {
                                this.pKey = this.pBuff.ToString();

                                if (string.IsNullOrEmpty(this.pKey))
                                {
                                    throw new Exception(LookupStrings.DecodeString("ᒲᓗᓟᓊᓕᓒᓍᒉᒴᓎᓢ"));
                                }

                                this.pBuff.Length = 0;
                            }
                            break;

                        // A closing brace stores the last field and dispatches; every message must
                        // carry the CMD field or parsing fails.
                        case '}':
                            if (this.pQuote)
                            {
                                this.pBuff.Append(d);
                                break;
                            }
                            else
                            {
                                string pData = this.pBuff.ToString();
                                this.pFields[this.pKey] = pData;
                                this.pKey = null;
                                this.pBuff.Length = 0;

                                string pCmd;

                                if (this.pFields.TryGetValue(PipeUtil.KEY_CMD, out pCmd))
                                {
                                    string pClientID = string.Empty;
                                    string pValue;

                                    if (this.pFields.TryGetValue(PipeUtil.KEY_ID, out pValue))
                                    {
                                        pClientID = pValue;
                                        // The sender's ID is remembered on the reader so
                                        // PipeServer can link the connection to that peer.
                                        this.ID = pValue;
                                    }
                                    
                                    switch (pCmd)
                                    {
                                        // close and client-connect are handled by the server and
                                        // never reach registered handlers.
                                        case "close":
                                            return PipeReadStatus.End;

                                        case "client-connect":
                                            return PipeReadStatus.ClientConnect;
                                    }
                                    
                                    PipeCommand pHandler;

                                    if (pCommands.TryGetValue(pCmd, out pHandler))
                                    {
                                        // Must run within UI thread to access winform controls
                                        if (pInvoke && pInvokeControl != null)
                                        {
                                            // The same dictionary goes to the handler, so a fresh
                                            // one is created below instead of clearing it.
                                            pInvokeControl.BeginInvoke(pHandler, new object[] { pClientID, this.pFields });
                                        }
                                        else
                                        {
                                            pHandler(pClientID, this.pFields);
                                        }
                                    }

                                    this.pFields = new Dictionary<string, string>();

                                    break;
                                }
                                else
                                {
                                    throw new Exception(LookupStrings.DecodeString("ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ"));
                                }
                            }

                        case '\\':
                            if (this.pQuote)
                            {
                                if (this.pEscape)
                                {
                                    this.pBuff.Append(d);
                                    this.pEscape = false;
                                    break;
                                }
                                else
                                {
                                    this.pEscape = true;
                                    // Skips the reset below so the escape flag survives to the
                                    // next character.
                                    continue;
                                }
                            }
                            else
                            {
                                throw new Exception(LookupStrings.DecodeString("ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ"));
                            }

                        default:
                            if (this.pQuote)
                            {
                                this.pBuff.Append(d);
                            }
                            else
                            {
                                throw new Exception(LookupStrings.DecodeString("ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ"));
                            }
                            break;
                    }

                    // An escape applies only to the character right after the backslash.
                    this.pEscape = false;
                }

                return PipeReadStatus.Success;
            }
        }

        /// <summary>
        /// Adds CMD and ID to the caller's dictionary, overwriting any same-named keys. For ID "7",
        /// command "ping": {"CMD":"ping","ID":"7"}, in dictionary order.
        /// </summary>
        public static byte[] Encode(string pID, string pCommand, Dictionary<string, string> pData)
        {
            pData[PipeUtil.KEY_CMD] = pCommand;
            pData[PipeUtil.KEY_ID] = pID;

            StringBuilder pBuff = new StringBuilder();
            pBuff.Append('{');

            foreach (string pKey in pData.Keys)
            {
                // Length above one means at least one pair follows the opening brace.
                if (pBuff.Length > 1)
                {
                    pBuff.Append(',');
                }

                string pValue = pData[pKey];

                pBuff.Append('"');

                foreach (char ch in pKey)
                {
                    // Quotes and backslashes get a backslash first, matching the escape handling
                    // in Process.
                    if (ch == '"' || ch == '\\')
                    {
                        pBuff.Append('\\');
                    }

                    pBuff.Append(ch);
                }

                pBuff.Append('"');

                pBuff.Append(':');

                pBuff.Append('"');

                foreach (char ch in pValue)
                {
                    if (ch == '"' || ch == '\\')
                    {
                        pBuff.Append('\\');
                    }

                    pBuff.Append(ch);
                }

                pBuff.Append('"');
            }

            pBuff.Append('}');

            return Encoding.UTF8.GetBytes(pBuff.ToString());
        }

        /// <summary>
        /// Receives the sender's ID and all fields of the message, including CMD and ID.
        /// </summary>
        public delegate void PipeCommand(string pID, Dictionary<string, string> pData);
    }
}
