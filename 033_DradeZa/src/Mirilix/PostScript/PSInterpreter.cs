/*
 * Reads PostScript from a byte stream one object at a time and runs it against an operand stack, a
 * dictionary stack and an execution stack that wraps the current input. Run and
 * ParseFunction4Commands each replace the execution stack with one over their own stream, then
 * call ParseObject repeatedly. ParseObject also serves nested parsers such as PSProcedure and
 * PSName, which read through the same execution stack and can hand one character back through
 * nObj. LoadCmap first scans leading comment lines for included CMaps, loads and stores those by
 * name, then runs the rest. CallOtherSubr and RunFunction4Commands execute objects that are
 * already built, without parsing.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Resources.ProcSet;
using Mirilix.PostScript.Stacks;
using Mirilix.PostScript.Streams;
using Mirilix.PostScript.Dictionaries;

namespace Mirilix.PostScript
{
	internal class PSInterpreter
    {

        public delegate void DebugTextHandler(string pText);

        /// <summary>
        /// Raised through DebugTextOut; ParseObject uses it to report each comment line it skips.
        /// </summary>
        public event DebugTextHandler DebugText;

		private OperandStack m_oOperandStack;
		private DictionaryStack m_oDictionaryStack;
		/// <summary>
		/// Null until Run or ParseFunction4Commands creates one over its input stream, and each of
		/// those calls replaces it.
		/// </summary>
		private ExecutionStack m_oExecutionStack;

        // _Private_Dict helps bind operators to the PS runtime.
        private PSDictionary m_oPrivateDict;

		// User dictionary to define our addendums
		private PSDictionary m_oUserDict;

        // Font Private dict, this dictionary contains the subrs to build the type 1 glyph.
        private PSDictionary m_oFontPrivateDict;

        // This dictionary contains all of the cmap tables for CID fonts.
        private Dictionary<string, PSDictionary> m_oCMaps;

        /// <summary>
        /// Created on the first read of CIDInitProfDictionary.
        /// </summary>
        private PSDictionary m_oCIDInitProfDict;

        /// <summary>
        /// Read by PSEncryptedFile: when set, six bytes of the outer stream are read away before
        /// the decrypting stream is used.
        /// </summary>
        private bool m_bCharstringEexecEncryptionActivatedDuringFontParsing;
        private bool bExit;

		public PSInterpreter() 
		{
			// The dictionary stack keeps a reference back to this interpreter.
			m_oDictionaryStack = new DictionaryStack(this);
			m_oOperandStack = new OperandStack();
			m_oExecutionStack = null;

            m_oPrivateDict = new PSDictionary();
            m_oFontPrivateDict = null;
            m_oCIDInitProfDict = null;
            m_oUserDict = new PSDictionary();
            m_bCharstringEexecEncryptionActivatedDuringFontParsing = false;
            bExit = false;
            // -1 means no character is waiting to be read again by ParseObject.
            nObj = -1;
        }

		public void Run(string pString, bool pReset) 
		{
			byte[] aByteBuff = new byte[pString.Length];
			int i;
            for (i = 0; i < pString.Length; i++)
            {
                // The cast keeps only the low eight bits of each char, so the string is fed to the
                // parser as one byte per character.
                aByteBuff[i] = (byte)pString[i];
             }
            MemoryStream oMS = new MemoryStream(aByteBuff);
            oMS.Position = 0;
            PSReadStream oStream = new PSReadStream(oMS);
            Run(oStream, pReset);
        }

        public void Run(PSReadStream pReadStream, bool pReset)
        {
            // Each call starts a fresh execution stack over the given stream, but the operand
            // stack is not cleared, so values left by an earlier run stay on it.
            m_oExecutionStack = new ExecutionStack(this, pReadStream);
            if (pReset)
            {
                // Without pReset the dictionary stack is left exactly as the previous run left it.
                m_oDictionaryStack.MakeReady();
            }

            PSObject oObj = null;
            while (oObj != PSObject.EndOfStream)
            {
                oObj = ParseObject();
                if (oObj == PSObject.EndOfStream)
                    return;
                // Executable objects run with pDirect true, which makes a procedure push itself
                // instead of running, so a { } body lands on the operand stack for the operator
                // that consumes it; literal objects are pushed directly.
                if (oObj.Executable)
                    oObj.Execute(this, true);
                else
                    m_oOperandStack.Push(oObj);
            }
        }

        /// <summary>
        /// One-character pushback shared by ParseObject and PSName: any value other than -1 is used
        /// before the execution stack on the next read.
        /// </summary>
        private int nObj;

        /// <summary>
        /// Called by PSName when a stand-alone delimiter ends a name, so ParseObject sees that
        /// delimiter next.
        /// </summary>
        internal void SetObjValue(int a) { nObj = a; }

		/// <summary>
		/// Gathers plain characters in oSB until a delimiter ends a number or name token, and
		/// returns whole objects for strings, names, brackets and procedures. PSProcedure and
		/// PSArray call it recursively while building their contents.
		/// </summary>
		internal PSObject ParseObject()
		{
            StringBuilder oSB = new StringBuilder();
            int n = -1;
            PSObject obj;

            while (true)
            {
                // Read next character.
                if (nObj == -1)
                    n = m_oExecutionStack.ReadByte();
                else
                {
                    // A pushed-back character is used once, and the slot is then cleared.
                    n = nObj;
                    nObj = -1;
                }

                // End of stream first returns any name or number still being built in oSB.
                if (n == -1)
                    return ConvertToNumberOrName(oSB) ?? PSObject.EndOfStream;

                // Check to see if old string was not empty name, number, and if character is delimited.
                if (PSObject.IsStandAloneDelimeter((char)n))
                {
                    // With input abc followed by a stand-alone delimiter, the name abc is returned
                    // here and the delimiter is parked in nObj, so the next call starts with it.
                    // With nothing pending, the delimiter is handled by the switch below.
                    obj = ConvertToNumberOrName(oSB);
                    if (obj != null)
                    {
                        nObj = n;
                        return obj;
                    }
                }

                // Process new character.
                switch (n)
                {
                    // String beginning
                    case (int) '(':
                    case (int) '<':
                        {
                            // PSString reads the rest of the string from the execution stack. When
                            // it reports the string is not complete, the opening character and its
                            // LastChar start an ordinary token instead, and that token ends at
                            // once if LastChar is a delimiter.
                            PSString pstring = new PSString(this, (char)n);
                            if (pstring.Complete())
                                return pstring;
                            else
                            {
                                oSB.Append((char)n);
                                char ch = (char)pstring.LastChar;
                                if (PSObject.IsDelimeter(ch))
                                    return ConvertToNumberOrName(oSB.ToString());
                                oSB.Append(ch);
                            }
                            break;
                        }

                    case (int) '>':

                        // One extra character is read to tell >> from a lone >. That lookahead
                        // comes straight from the execution stack, not from nObj.
                        char chNext = (char)m_oExecutionStack.ReadByte();

                        if (chNext == '>')
                            return new PSName(">>");
                        else
                        {
                            oSB.Append('>');
                            if (PSObject.IsDelimeter(chNext))
                                return ConvertToNumberOrName(oSB.ToString());
                            oSB.Append(chNext);
                        }
                        break;

                    case  (int) '[':
                        // Brackets come back as executable names, so what a bracket does comes
                        // from a dictionary lookup when Run executes it, not from the parser.
                        return new PSName(@"[");

                    case (int) ']':
                            return new PSName(@"]");

                    case (int) '{':
                        // The procedure constructor keeps calling ParseObject until it gets
                        // EndProcedure, so nested braces build nested procedures.
                        return new PSProcedure(this);

                    case (int) '}':
                        // Sentinel that ends the PSProcedure currently being parsed.
                        return PSObject.EndProcedure;

                    // Name Beginning
                    case (int) '/':
                        // Literal name; PSName reads the characters after the slash itself.
                        return new PSName(this, false);

                    // Comment beginning
                    case (int) '%':
                        {
                            // The rest of the line is skipped and reported through DebugText, and
                            // scanning then continues.
                            string sComment = m_oExecutionStack.ReadLine();
                            DebugTextOut("Comment: " + sComment);
                            break;
                        }

                    default:
                        if (PSObject.IsDelimeter((char)n))
                        {
                            // Delimiters met before any token character are skipped.
                            if (oSB.Length == 0)
                                continue;
                            string sLast = oSB.ToString();
                            return ConvertToNumberOrName(sLast);
                        }
                        else
                            oSB.Append((char)n);
                        break;
                }
            }
		}

        /// <summary>
        /// Returns null for an empty builder, which callers read as no token pending.
        /// </summary>
        private PSObject ConvertToNumberOrName(StringBuilder a)
        {
            if (a.Length > 0)
            {
                PSObject obj = ConvertToNumberOrName(a.ToString());
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Number syntax is tried first, so 12 becomes an integer PSNumber. Only the word null gets
        /// its own type here; every other token, including true, becomes an executable name that is
        /// resolved later by lookup.
        /// </summary>
        private PSObject ConvertToNumberOrName(string a)
        {
            double x;
            bool b;
            if (PSNumber.ValidNumber(a, out x, out b))
                return new PSNumber(x, b);
            switch (a)
            {
                case "null":
                    return new PSNull();
                default:
                    return new PSName(a);
            }
        }

        /// <summary>
        /// Runs objects already parsed by ParseFunction4Commands. Unlike Run, items execute with
        /// pDirect false, so a top-level procedure runs its contents instead of being pushed.
        /// </summary>
        public void RunFunction4Commands(List<PSObject> pObjs)
		{
            // Reset dictionary stack
            m_oDictionaryStack.MakeReady();

            foreach (PSObject oObj in pObjs)
            {
                if (oObj.Executable)
                    oObj.Execute(this, false);
                else
                    m_oOperandStack.Push(oObj);
            }
		}

        /// <summary>
        /// Parses a whole stream into a list without executing anything; the execution stack is
        /// replaced as in Run.
        /// </summary>
        public List<PSObject> ParseFunction4Commands(PSReadStream pReadStream)
        {
            m_oExecutionStack = new ExecutionStack(this, pReadStream);
            List<PSObject> aObjs = new List<PSObject>();
            while (true)
            {
                PSObject oObj = ParseObject();
                if (oObj == PSObject.EndOfStream)
                    break;
                aObjs.Add(oObj);
            }
            return aObjs;
        }


        /// <summary>
        /// Null both when no CMap has been loaded yet and when the name is unknown.
        /// </summary>
        internal PSDictionary GetCMap(string pName)
		{
            if (m_oCMaps == null)
                return null;
            PSDictionary dict;
            if (m_oCMaps.TryGetValue(pName, out dict))
                return dict;
            return null;

		}

        /// <summary>
        /// Leading lines that start with % are read one by one. An IncludeResource line naming a
        /// CMap loads that CMap first, through the file-name overload, and stores it under its name
        /// for GetCMap. The first byte that is not %, or the end of the stream, ends the scan.
        /// </summary>
        public PSDictionary LoadCmap(Stream pStream, string pName)
        {
            if (pStream != null)
            {
                PSReadStream stream = new PSReadStream(pStream);

                while (true)
                {
                    int nTest = stream.ReadByte();
                    if (nTest > -1)
                    {
                        if ((char)nTest == '%')
                        {
                            // The line after the first % is trimmed of further % signs, so
                            // %%IncludeResource: CMap (Base-H) splits into three tokens.
                            string sLine = stream.ReadLine().TrimStart(new char[] { '%' });
                            string[] sTokens = sLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (sTokens != null)
                            {
                                if (sTokens.Length == 3)
                                {
                                    if (sTokens[0] == "IncludeResource:")
                                    {
                                        if (sTokens[1] == "CMap")
                                        {
                                            string sCMap = sTokens[2];
                                            if (sCMap != null)
                                            {
                                                if (sCMap.Length > 2)
                                                {
                                                    // Drops the first and last characters, so (Base-H)
                                                    // becomes Base-H; a token of two characters or fewer
                                                    // is ignored.
                                                    sCMap = sCMap.Substring(1, sCMap.Length - 2);
                                                    // This recursive load runs the included CMap on this
                                                    // same interpreter, with a reset, before the outer
                                                    // stream runs.
                                                    PSDictionary dict = LoadCmap(sCMap);
                                                    if (dict != null)
                                                    {
                                                        if (m_oCMaps == null)
                                                        {
                                                            m_oCMaps = new Dictionary<string, PSDictionary>();
                                                        }
                                                        m_oCMaps[sCMap] = dict;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    
                }

                // Steps the underlying stream back one byte, to the byte that ended the header
                // scan.
                pStream.Position = pStream.Position - 1;
                try
                {
                    // Run is called with pReset true, and the read stream is closed even if
                    // running throws.
                    Run(stream, true);
                }
                finally
                {
                    stream.Close();
                }

                // The result is the user-dictionary entry named pName, or else the entry under the
                // first key. It is null when the dictionary is empty or the entry is not a
                // PSDictionary.
                if (pName != null && m_oUserDict.ContainsKey(pName))
                    return m_oUserDict[pName] as PSDictionary;
                if (m_oUserDict.Count > 0)
                    return m_oUserDict[m_oUserDict.Keys[0]] as PSDictionary;
            }
            return null;
        }

        public PSDictionary LoadCmap(string pFileName)
        {
            // The CMap stream comes from the font cache, and the file name doubles as the lookup
            // name in the user dictionary.
            Stream stream = DradeZa.Fonts.Cache.FontCache.LoadCMap(pFileName);
            return LoadCmap(stream, pFileName);
        }

        /// <summary>
        /// Arguments are pushed in order, so the last one ends up on top. With pRun, the system
        /// dictionary and then pFontDict are pushed, pSubr runs with pDirect false so a procedure
        /// executes its body, and both dictionaries are popped afterwards. Without pRun, only the
        /// arguments are pushed.
        /// </summary>
        public void CallOtherSubr(PSObject pSubr, PSDictionary pFontDict, bool pRun, params PSObject[] pArgs)
        {
            foreach (PSObject pObj in pArgs)
                m_oOperandStack.Push(pObj);

            if (pRun)
            {
                m_oDictionaryStack.Push(m_oDictionaryStack.SystemDict);
                m_oDictionaryStack.Push(pFontDict);
                pSubr.Execute(this, false);

                // Pop off temp dictionaries
                m_oDictionaryStack.Pop();
                m_oDictionaryStack.Pop();
            }
        }

		public void Push(PSObject pObj)
		{
			m_oOperandStack.Push(pObj);
		}


		public PSObject Pop()
		{
			return m_oOperandStack.Pop();
		}

		internal void DebugTextOut(string pText)
		{
            // Every message gets a CRLF ending; nothing happens when no handler is attached.
            pText += "\r\n";
			if (this.DebugText != null)
				this.DebugText.Invoke(pText);
		}

        internal bool Exit
        {
            get { return bExit; }
            set { bExit = value; }
        }

        internal OperandStack OperandStack { get { return m_oOperandStack; } }
		
		internal DictionaryStack DictionaryStack { get { return m_oDictionaryStack; } }
		
		internal ExecutionStack ExecutionStack { get { return m_oExecutionStack; } }

        internal PSDictionary PrivateDictionary { get { return m_oPrivateDict; } }


        internal PSDictionary UserDictionary { get { return m_oUserDict; } }

        internal PSDictionary FontPrivateDictionary { get { return m_oFontPrivateDict; } set { m_oFontPrivateDict = value; } }

        internal PSDictionary CIDInitProfDictionary
        {
            get
            {
                // Built on first use as a CIDInit instance and reused afterwards.
                if (m_oCIDInitProfDict == null)
                    m_oCIDInitProfDict = new CIDInit();
                return m_oCIDInitProfDict;
            }
        }

        internal bool CharstringEexecEncryptionActivatedDuringFontParsing
        {
            get { return m_bCharstringEexecEncryptionActivatedDuringFontParsing; }
            set { m_bCharstringEexecEncryptionActivatedDuringFontParsing = value; }
        }
		
		
		/// <summary>
		/// Clears the operands and prepares the dictionaries again; the execution stack is reset
		/// only if a run has already created one.
		/// </summary>
		public void Reset()
		{
			//Clear stacks
			m_oOperandStack.Clear();
			m_oDictionaryStack.MakeReady();
			if (m_oExecutionStack != null)
				m_oExecutionStack.Reset();
		}
	}
}
