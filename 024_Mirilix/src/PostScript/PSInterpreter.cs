/*
 * Turns PostScript source text into objects and runs them against an operand stack and a
 * dictionary stack. Run wraps the input in a fresh ExecutionStack and repeatedly calls NextObject,
 * which tokenizes byte by byte with a one-byte pushback in m_iLastChar. Executable objects are run
 * and all others are pushed. Type 4 function code can instead be tokenized once with
 * ParseFunction4Commands and replayed later with RunFunction4Commands, which keeps the operand
 * stack between calls. LoadCmap first follows IncludeResource header comments to load dependent
 * CMaps recursively, guarded against cycles, then runs the CMap body and picks its dictionary from
 * CMapDictionary.
 */
using System.Collections.Generic;
using System.Text;

using Mirilix.Fonts;
using Mirilix.PostScript.Streams;
using Mirilix.PostScript.Stacks;
using Mirilix.PostScript.PSTypes;
using System.IO;
using System;

namespace Mirilix.PostScript
{
    public class PSInterpreter
    {
        #region Static Variables

        /// <summary>
        /// Shared number format whose decimal separators are all '.', set in the static
        /// constructor, so number text uses the same separator whatever the thread culture is.
        /// </summary>
        private static readonly System.Globalization.NumberFormatInfo _NFI = new System.Globalization.CultureInfo("en-US").NumberFormat;

        #endregion Static Variables

        #region Static Variables Properties

        internal static System.Globalization.NumberFormatInfo NFI
        {
            get
            {
                return _NFI;
            }
        }

        #endregion Static Variables Properties

        #region Constructor

        static PSInterpreter()
        {

            _NFI.CurrencyDecimalSeparator = ".";
            _NFI.NumberDecimalSeparator = ".";
            _NFI.PercentDecimalSeparator = ".";
        }

        public PSInterpreter()
        {
            m_oDictionaryStack = new DictionaryStack(this);
            m_oOperandStack = new OperandStack();

            // There is no input yet. Run or ParseFunction4Commands creates the execution stack, so
            // NextObject must not be called before one of them.
            m_oExecutionStack = null;
            m_oFontDictionary = new PSDictionary();

            m_oLastDecodedFont = null;

            m_oCIDInit = null;

            m_oCMapDictionary = new PSDictionary();

            m_bUses6ByteHeader = false;
            m_bCMap = false;

            m_iLastChar = -1;
        }

        #endregion Constructor

        #region Public Methods

        public void Run(string pString, bool pReset)
        {
            // Each char becomes one byte by keeping its low 8 bits, with no text encoding applied;
            // for example 'A' (65) becomes byte 65.
            var byteArray = new byte[pString.Length];
            for (int i = 0; i < pString.Length; i++)
            {
                byteArray[i] = (byte)pString[i];
            }

            var ms = new MemoryStream(byteArray);
            ms.Position = 0;

            var stream = new PSReadStream(ms);
            Run(stream, pReset);
        }

        /// <summary>
        /// Consumes the whole stream, looping until NextObject reports end of input.
        /// </summary>
        public void Run(PSReadStream pReadStream, bool pReset)
        {
            // A new ExecutionStack replaces any earlier one, so each call reads only from the
            // given stream.
            m_oExecutionStack = new ExecutionStack(this, pReadStream);

            if (pReset)
            {
                // Only the dictionary stack is reset; the operand stack keeps whatever earlier
                // runs left on it.
                m_oDictionaryStack.Reset();
            }

            for (PSObject obj; ; )
            {
                obj = NextObject();

                if (obj == PSObject.EOF_OBJ)
                {
                    break;
                }

                if (obj.Executable)
                {
                    // Executable objects run at once with true passed to Execute, whereas
                    // RunFunction4Commands and CallOtherSubr pass false.
                    obj.Execute(this, true);
                }
                else
                {
                    m_oOperandStack.Push(obj);
                }
            }
        }

        internal void SetLastChar(int pLastChar)
        {
            m_iLastChar = pLastChar;
        }

        /// <summary>
        /// Returns the next token as an object, or EOF_OBJ at end of input. Plain characters
        /// collect in the builder until whitespace, a delimiter or end of input ends them, and
        /// FromString then types the text. Example: for "12 add" the space ends "12", giving a
        /// number, and end of input flushes "add" as a name.
        /// </summary>
        internal PSObject NextObject()
        {
            StringBuilder sb = new StringBuilder();

            int b = -1;

            for (; ; )
            {
                // Takes the byte pushed back by the previous call before reading a new one.
                if (m_iLastChar == -1)
                    b = m_oExecutionStack.ReadByte();
                else
                {
                    b = m_iLastChar;
                    m_iLastChar = -1;
                }

                // At end of input a pending token is still returned; EOF_OBJ comes only on the
                // following call.
                if (b == -1)
                    return CheckToken(sb) ?? PSObject.EOF_OBJ;

                if (PSObject.IsDelimeter((char)b))
                {
                    PSObject obj = CheckToken(sb);
                    if (obj != null)
                    {
                        // A delimiter that ends a token is pushed back so it is handled at the
                        // start of the next call; for "x[" the call returns x first and [ next.
                        // With no pending token the delimiter falls through to the switch.
                        m_iLastChar = b;
                        return obj;
                    }
                }

                switch (b)
                {
                    case (int)'(': // Could be a string
                    case (int)'<':
                        // The string object reads on from the input itself and reports whether it
                        // really was a string.
                        var pString = new PSString(this, (char)b);

                        if (pString.IsString)
                            return pString;

                        // When it was not a string, the opening char and the char the reader
                        // stopped on become the start of an ordinary token, or end it at once if
                        // that char is whitespace.
                        sb.Append((char)b);

                        char c = (char)pString.LastChar;
                        if (PSObject.IsWhiteSpace(c))
                        {
                            string tk = sb.ToString();
                            return FromString(tk);
                        }
                        sb.Append(c);

                        break;
                    case (int)'>':
                        // Reads one more byte to tell the dictionary end ">>" from a lone '>',
                        // which is kept as token text.
                        char ch = (char)m_oExecutionStack.ReadByte();
                        if (ch == '>')
                        {
                            return new PSName(">>");
                        }

                        sb.Append('>');
                        if (PSObject.IsWhiteSpace(ch))
                        {
                            string tk = sb.ToString();
                            return FromString(tk);
                        }

                        sb.Append(ch);
                        break;
                    case (int)'[':
                        return new PSName("[");
                    case (int)']':
                        return new PSName("]");
                    case (int)'{':
                        // The procedure is built from the input by its own constructor, while '}'
                        // yields a dedicated marker object rather than a name.
                        return new PSProcedure(this);
                    case (int)'}':
                        return PSObject.END_PROCEDURE_DELIMETER;
                    case (int)'/':
                        // The literal name reads its own characters after the '/'.
                        return new PSName(this, false);
                    case (int)'%':
                        // The rest of the line is skipped as a comment.
                        m_oExecutionStack.ReadLine();
                        break;
                    default:
                        if (PSObject.IsWhiteSpace((char)b))
                        {
                            // Whitespace between tokens is skipped, and whitespace after collected
                            // text ends the token.
                            if (sb.Length == 0)
                                break;

                            string token = sb.ToString();
                            return FromString(token);
                        }
                        else
                            sb.Append((char)b);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null when nothing has been collected, which lets callers tell "no token" from a
        /// real one.
        /// </summary>
        private PSObject CheckToken(StringBuilder pSb)
        {
            if (pSb.Length > 0)
            {
                var obj = FromString(pSb.ToString());
                return obj;
            }

            return null;
        }

        /// <summary>
        /// Numbers are tried first, so "1.5" becomes a float number. The exact word null becomes a
        /// null object, and any other text becomes a name.
        /// </summary>
        private PSObject FromString(string pToken)
        {
            double n;
            bool isFloat;

            if (PSNumber.TryParse(pToken, out n, out isFloat))
            {
                return new PSNumber(n, isFloat);
            }
            else
            {
                if (pToken == "null")
                {
                    return new PSNull();
                }

                return new PSName(pToken);
            }
        }

        // Functions need to be ran consecutively on the same stack
        public void RunFunction4Commands(List<PSObject> pObjs)
        {
            // Only the dictionary stack is reset, so operands left by earlier command lists stay
            // available to later ones. False is passed to Execute.
            m_oDictionaryStack.Reset();
            foreach (var obj in pObjs)
            {
                if (obj.Executable)
                {
                    obj.Execute(this, false);
                }
                else
                {
                    m_oOperandStack.Push(obj);
                }
            }
        }

        // This separates the parsing of PSObjects from it's execution
        // The intention is be able to parse multiple Function type 4
        // commands that require to be on the same stack in order to
        // function in regards to looping and if-else clauses
        public List<PSObject> ParseFunction4Commands(PSReadStream pReadStream)
        {
            // Objects are only collected, not executed, so neither the operand stack nor the
            // dictionary stack changes here.
            m_oExecutionStack = new ExecutionStack(this, pReadStream);
            var list = new List<PSObject>();

            for (;;)
            {
                PSObject obj = NextObject();

                if (obj == PSObject.EOF_OBJ)
                {
                    break;
                }

                list.Add(obj);
            }

            return list;
        }

        internal PSDictionary LookupResource(string pResource)
        {
            // Returns null when no dependent CMap has been loaded yet or when the name is unknown.
            if (m_oResources == null) return null;

            PSDictionary pDict;
            if (m_oResources.TryGetValue(pResource, out pDict))
                return pDict;

            return null;
        }

        /// <summary>
        /// Opens the named CMap from the provider and parses it. A null name skips the cycle guard.
        /// </summary>
        public PSDictionary LoadCmap(IFontServiceProvider pProvider, string pName)
        {
            // A CMap that is already being loaded further up the chain is not loaded again
            if (pName != null && !m_oCMapsInProgress.Add(pName))
            {
                return null;
            }

            Stream stream = null;
            try
            {
                stream = pProvider.LoadCMap(pName);
                return LoadCmap(pProvider, stream, pName);
            }
            finally
            {
                // A CMap the provider does not have comes as null.
                if (stream != null) pProvider.CloseStream(stream);
                // The name is released even when loading throws, so a later, separate load of the
                // same CMap is allowed again.
                if (pName != null)
                {
                    m_oCMapsInProgress.Remove(pName);
                }
            }
        }

        /// <summary>
        /// Parses a CMap from a stream the caller keeps ownership of, and returns null for a null
        /// stream.
        /// </summary>
        public PSDictionary LoadCmap(IFontServiceProvider pProvider, Stream pStream, string pName)
        {
            if (pStream != null)
            {
                // Load any dependent CMaps
                var reader = new PSReadStream(pStream);

                // Leading lines that start with '%' are header comments; the loop reads them until
                // the first byte that is not '%'.
                var b = reader.ReadByte();
                while (b > -1 && (ushort)b == '%')
                {
                    // ReadByte already consumed one '%' and TrimStart drops any more, so
                    // "%%IncludeResource: CMap (Base)" splits into exactly three words.
                    var sLine = reader.ReadLine().TrimStart('%');
                    var sSplit = sLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (sSplit != null && sSplit.Length == 3)
                    {
                        if (sSplit[0] == "IncludeResource:")
                        {
                            if (sSplit[1] == "CMap")
                            {
                                // The third word is "(Base)", and stripping its first and last
                                // chars gives "Base". Names of two chars or fewer are ignored.
                                string s = sSplit[2];
                                if (s != null && s.Length > 2)
                                {
                                    // Remove the '(' and ')'
                                    s = s.Substring(1, s.Length - 2);

                                    // Each dependency is loaded recursively and kept in
                                    // m_oResources for LookupResource. A null result, as from a
                                    // cycle or a missing CMap, is not stored.
                                    var pDict = LoadCmap(pProvider, s);
                                    if (pDict != null)
                                    {
                                        if (m_oResources == null)
                                        {
                                            m_oResources = new Dictionary<string, PSDictionary>();
                                        }

                                        m_oResources[s] = pDict;
                                    }
                                }
                            }
                        }
                    }

                    b = reader.ReadByte();
                }

                // Steps the underlying stream back one byte so that Run reads again the first
                // non-comment byte that the loop consumed.
                pStream.Position = pStream.Position - 1;
                // The body runs with a reset dictionary stack.
                Run(reader, true);

                // Prefers the entry stored under the requested name and otherwise falls back to
                // the entry at Keys[0]. CMapDictionary is never cleared here, so that entry can
                // come from an earlier or nested load.
                if (pName != null && m_oCMapDictionary.ContainsKey(pName))
                    return m_oCMapDictionary[pName] as PSDictionary;

                if (m_oCMapDictionary.Count > 0)
                    return m_oCMapDictionary[m_oCMapDictionary.Keys[0]] as PSDictionary;
            }

            return null;
        }

        // pSubr should be a PSProcedure, however not all Subrs are procedures
        public void CallOtherSubr(PSObject pSubr, PSDictionary pFontDict, bool pRun, params PSObject[] pArgs)
        {
            // Arguments are pushed in order, so the last one ends up on top of the stack.
            foreach (var obj in pArgs)
            {
                m_oOperandStack.Push(obj);
            }

            if (pRun) {
                // The font dictionary is pushed last so its names are found before systemdict's,
                // and both are popped afterwards. With pRun false only the arguments are pushed.
                m_oDictionaryStack.Push(m_oDictionaryStack.SystemDict);
                m_oDictionaryStack.Push(pFontDict);
                pSubr.Execute(this, false);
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

        #endregion Public Methods

        #region Public Properties

        internal OperandStack OperandStack
        {
            get
            {
                return m_oOperandStack;
            }
        }
        internal DictionaryStack DictionaryStack
        {
            get
            {
                return m_oDictionaryStack;
            }
        }
        internal ExecutionStack ExecutionStack
        {
            get
            {
                return m_oExecutionStack;
            }
        }
        public bool CMap
        {
            get
            {
                return m_bCMap;
            }
            set
            {
                m_bCMap = value;
            }
        }
        public PSDictionary CMapDictionary
        {
            get
            {
                return m_oCMapDictionary;
            }
        }
        public PSDictionary FontDictionary
        {
            get
            {
                return m_oFontDictionary;
            }
        }
        public PSDictionary LastDecodedFont
        {
            get
            {
                return m_oLastDecodedFont;
            }
            set
            {
                m_oLastDecodedFont = value;
            }
        }
        public PSDictionary CIDInit
        {
            get
            {
                // Built lazily on first access and reused after that.
                if (m_oCIDInit == null)
                {
                    m_oCIDInit = new Resources.ProcSet.CIDInit();
                }

                return m_oCIDInit;
            }
        }
        public bool Uses6ByteHeader
        {
            get
            {
                return m_bUses6ByteHeader;
            }
            set
            {
                m_bUses6ByteHeader = value;
            }
        }

        #endregion Public Properties

        #region Public, Internal Methods

        /// <summary>
        /// Clears the operand stack and resets the dictionary stack. The execution stack is reset
        /// only when a run has created one.
        /// </summary>
        public void Reset()
        {
            m_oOperandStack.Clear();
            m_oDictionaryStack.Reset();

            if (m_oExecutionStack != null)
            {
                m_oExecutionStack.Reset();
            }
        }

        #endregion Public, Internal Methods

        #region Private Variables

        private OperandStack m_oOperandStack;

        private DictionaryStack m_oDictionaryStack;

        private ExecutionStack m_oExecutionStack;

        #endregion Private Variables

        #region Other

        private PSDictionary m_oFontDictionary;
        private PSDictionary m_oLastDecodedFont;
        private PSDictionary m_oCIDInit;

        private PSDictionary m_oCMapDictionary;
        /// <summary>
        /// Dependent CMaps by name, created on the first include that loads successfully.
        /// </summary>
        private Dictionary<string, PSDictionary> m_oResources;
        /// <summary>
        /// Names of CMaps whose loading is in progress. LoadCmap adds a name before loading and
        /// removes it in its finally block.
        /// </summary>
        private readonly HashSet<string> m_oCMapsInProgress = new HashSet<string>();
        
        private bool m_bUses6ByteHeader;
        private bool m_bCMap;

        /// <summary>
        /// One-byte pushback for NextObject; -1 means it is empty, and SetLastChar sets it from
        /// outside.
        /// </summary>
        private int m_iLastChar;
        #endregion
    }
}
