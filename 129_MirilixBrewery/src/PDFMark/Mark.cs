/*
 * Builds pdfmark sections of a PostScript document. Mark is a Hashtable of PDF keys to
 * already-formatted values. PutPDFMark writes the comment header, then "[", the entries through
 * WriteDict with nested Hashtables as indented << >> dictionaries, then the terminator, a blank
 * line and any raw text appended with Write or WriteLine. MarkDict stores its data dictionary
 * under its own {name} key and writes a paired declaration mark first. MarkStream adds a buffered
 * stream body written as an open/close pair, and Pattern and Shading fill MarkDict data with
 * pattern and shading keys. Numbered names come from one static counter shared by every mark.
 */
using System.Text;
using DradeZa.Util;
using System.Drawing;

#pragma warning disable IDE1006 // Naming Styles

namespace Mirilix.Brewery.PDFMark
{

    public class Mark : System.Collections.Hashtable
    {
        /// <summary>
        /// Text written verbatim after the terminator line; it is not part of the dictionary.
        /// </summary>
        private StringBuilder m_oPsRawData;

        /// <summary>
        /// Together with VALUE_PDFMARK, these form terminators such as "/PUT pdfmark".
        /// </summary>
        public const string KEY_PUT = "/PUT";
        public const string VALUE_PDFMARK = "pdfmark";


        /// <summary>
        /// Handed to child marks, such as declarations, stream begin and end marks, and shadings,
        /// so they belong to the same document.
        /// </summary>
        protected PsDoc m_oPsDoc;

        // Settings
        private int m_iIndex;

        /// <summary>
        /// Object reference of the form "{" + base name + index + "}", used as a key and as a value
        /// in pdfmark output.
        /// </summary>
        private string m_sName;

        private string m_sNameKey;

        private string m_sCommentHeader;

        private string m_sTerminator;

        /// <summary>
        /// Shared by all marks, in every document. It is incremented before use, so the first
        /// counted mark gets index 2.
        /// </summary>
        private static int IndexCounter = 1;

        // Formatating
        private static int Indent = 0;

        internal Mark(PsDoc pPsDoc, string pBaseName)
        {
            // For example, with a base name of "XSTRM" and the counter at 4, this mark gets index
            // 5, the name "{XSTRM5}" and the key "/XSTRM".
            m_iIndex = Mark.IndexCounter = Mark.IndexCounter + 1;
            m_sName = "{" + pBaseName + m_iIndex.ToString() + "}";
            m_sNameKey = "/" + pBaseName;
            m_oPsDoc = pPsDoc;
            Clear();
        }

        internal Mark(PsDoc pPsDoc, string pBaseName, int pIndex)
        {
            // Uses the given index without touching the counter, which lets a companion mark share
            // another mark's name.
            m_iIndex = pIndex;
            m_sName = "{" + pBaseName + m_iIndex.ToString() + "}";
            m_sNameKey = "/" + pBaseName;
            m_oPsDoc = pPsDoc;
            Clear();
        }

        internal Mark(PsDoc pPsDoc, string pBaseName, bool UseIndex)
        {
            // Without an index, the name is just "{" + base + "}", so it stays unique only while
            // that base name is used once.
            if (UseIndex == false)
            {
                m_iIndex = 0;
                m_sName = "{" + pBaseName + "}";
            }
            else
            {
                m_iIndex = Mark.IndexCounter = Mark.IndexCounter + 1;
                m_sName = "{" + pBaseName + m_iIndex.ToString() + "}";
            }
            m_sNameKey = "/" + pBaseName;
            m_oPsDoc = pPsDoc;
            Clear();
        }

        /// <summary>
        /// Constructors call this virtually, so derived overrides such as MarkDict.Clear and
        /// MarkStream.Clear run before the derived constructor bodies. It also guarantees that the
        /// raw-data buffer is never null.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            m_sCommentHeader = "";
            m_oPsRawData = new StringBuilder();
            m_sTerminator = "";
        }

        public int Index
        {
            get { return m_iIndex; }
        }

        /// <summary>
        /// Returns referrence to this object to used in PDFMarks. This name is unique to this object.
        /// </summary>
        public string MarkName
        {
            get { return m_sName; }
        }

        /// <summary>
        /// Key used to store this mark
        /// </summary>
        public string MarkKey
        {
            get { return m_sNameKey; }
        }

        /// <summary>
        /// The header is written on its own line before "["; the empty default produces a blank
        /// line.
        /// </summary>
        public virtual string CommentHearder
        {
            get { return m_sCommentHeader; }
            set { m_sCommentHeader = value; }
        }

        /// <summary>
        /// Allows you to add a string to the end of the set. For example, "/DOCINFO", "/OBJ", etc...
        /// </summary>
        public void SetTerminator(string key, string val)
        {
            // For example, ("/PUT", "pdfmark") gives "/PUT pdfmark", while a null or empty val
            // leaves only the key.
            m_sTerminator = key;
            if ((val != null) && (val.Length > 0))
            {
                m_sTerminator = m_sTerminator + " " + val;
            }
        }

        public virtual void Write(string line)
        {
            m_oPsRawData.Append(line);
        }

        /// <summary>
        /// Lines end with CRLF to match the rest of the output.
        /// </summary>
        public virtual void WriteLine(string line)
        {
            m_oPsRawData.Append(line);
            m_oPsRawData.Append("\r\n");
        }

        /// <summary>
        /// Raises the shared indent by 2 for each nesting level, and the finally block restores it
        /// even after an error. Hashtable order is undefined, so keys need not appear in insertion
        /// order. For example, a nested table prints as "  /Shading", "  &lt;&lt;", "    /Type
        /// /Shading", "  &gt;&gt;".
        /// </summary>
        private void WriteDict(StringBuilder pSB, System.Collections.Hashtable pTlb)
        {
            try
            {
                Indent = Indent + 2;
                string tabstr = new string(' ', Indent);

                // A non-string key throws InvalidCastException. The error is logged and the
                // remaining entries at that level are skipped.
                foreach (string key in pTlb.Keys)
                {
                    pSB.Append(tabstr);
                    pSB.Append(key);

                    object val = pTlb[key];
                    // The exact type test means only plain Hashtables nest. A subclass value is
                    // written through ToString, and a null value throws, which is logged and stops
                    // that level.
                    if (val.GetType() == typeof(System.Collections.Hashtable))
                    {
                        pSB.Append("\r\n");
                        pSB.Append(tabstr);
                        pSB.Append("<<\r\n");

                        WriteDict(pSB, val as System.Collections.Hashtable);

                        pSB.Append(tabstr);
                        pSB.Append(">>\r\n");
                    }
                    else
                    {
                        pSB.Append(' ');
                        // Values are appended through ToString and must already be PDF syntax, for
                        // example "/dict" or "(text)".
                        pSB.Append(val);
                        pSB.Append("\r\n");
                    }
                }
            }
            catch (System.Exception x)
            {
                PsDoc.Log.Err("PDFMark.WriteDict", null, x);
            }
            finally
            {
                Indent = Indent - 2;
            }
        }

        public virtual void PutPDFMark(System.IO.StreamWriter sw)
        {
            try
            {
                // Everything is assembled in memory and written with one call, so an exception
                // before the write leaves the stream untouched. Exceptions are logged and not
                // rethrown.
                StringBuilder m_StrB = new StringBuilder();

                m_StrB.Append(m_sCommentHeader);
                m_StrB.Append("\r\n");
                m_StrB.Append("[\r\n");

                WriteDict(m_StrB, this);

                m_StrB.Append(m_sTerminator + "\r\n");
                m_StrB.Append("\r\n");

                // This is part of the PS Document
                m_StrB.Append(m_oPsRawData.ToString());
                sw.Write(m_StrB.ToString());
            }
            catch (System.Exception x)
            {
                PsDoc.Log.Err("PDFMark.PutPDFMark", null, x);
            }
        }

        /// <summary>
        /// This generates a PDF name string when using pdfmarks
        /// </summary>
        public static string PDFName(string pStr)
        {
            // Note this is the specific for Post Script
            StringBuilder m_StrB = new StringBuilder();

            // It is a good habit to always start names with a slash (/).
            m_StrB.Append('/');

            char thechar;
            // Each character at or below space, at or above 127, or a PostScript delimiter is
            // written as '#' plus lowercase hex padded to two digits. For example, "A B" becomes
            // "/A#20B". A character above 0xFF gives more than two hex digits. A null pStr throws.
            for (int i = 0; i < pStr.Length; i++)
            {
                thechar = pStr[i];

                // These two signs '#' and '%' must always be encoded.
                // All other signs that fall with this following range can be displayed as they are.
                //
                // >32 &&  <127  Human-readable ranges of character codes
                //
                if ((thechar > ' ') &&
                    (thechar < 127) &&
                    (thechar != '#') &&
                    (thechar != '%') &&
                    (thechar != '<') &&
                    (thechar != '>') &&
                    (thechar != '(') &&
                    (thechar != ')') &&
                    (thechar != '{') &&
                    (thechar != '}') &&
                    (thechar != '[') &&
                    (thechar != ']') &&
                    (thechar != '/'))
                {
                    m_StrB.Append(thechar);
                }
                else
                {
                    string hex = System.Convert.ToString((int)thechar, 16);
                    m_StrB.Append('#');
                    m_StrB.Append(hex.PadLeft(2, '0'));
                }
            }

            return m_StrB.ToString();
        }

        public static string ToPDFString(string pVal)
        {
            return PDFUtil.ToPDFString(pVal);
        }

        public static string ToPDFStringHex(string pVal)
        {
            return PDFUtil.ToPDFStringHex(pVal);
        }

        public static string ToPDFTextString(string pVal)
        {
            return PDFUtil.ToPDFTextString(pVal);
        }

        public static string ToPDFTextStringHex(string pVal)
        {
            return PDFUtil.ToPDFTextStringHex(pVal);
        }

        /// <summary>
        /// Converts to WinAnsi before building a literal string.
        /// </summary>
        public static string ToPDFStringWinAnsiEncoding(string pVal)
        {
            return Mark.ToPDFString(PDFUtil.ToWinAnsiEncoding(pVal));
        }

    }
    public class MarkDict : Mark
    {
        /// <summary>
        /// Declaration keys: "/_objdef {name} /type /dict" followed by "/OBJ pdfmark".
        /// </summary>
        private const string KEY_DEF = "/_objdef";
        private const string KEY_TYPE = "/type";
        private const string KEY_OBJ = "/OBJ";

        // object declaration
        private Mark m_objDef;

        // object data (dictionary)
        private System.Collections.Hashtable m_oData;

        /// <summary>
        /// The declaration reuses this mark's counter index, so its /_objdef value equals this
        /// mark's own name.
        /// </summary>
        internal MarkDict(PsDoc pPsDoc, string pBaseName)
            : base(pPsDoc, pBaseName)
        {
            // Setup object definition
            m_objDef = new Mark(m_oPsDoc, pBaseName, this.Index);
            m_objDef[KEY_DEF] = MarkName;         // Sets the def name
            m_objDef[KEY_TYPE] = "/dict";       // Default type is dicts

            // Object terminator done correctly
            m_objDef.SetTerminator(KEY_OBJ, VALUE_PDFMARK);

            Clear();
        }

        internal MarkDict(PsDoc pPsDoc, string pBaseName, bool pUseIndex)
            : base(pPsDoc, pBaseName, pUseIndex)
        {
            // Setup object definition
            if (pUseIndex)
            {
                m_objDef = new Mark(m_oPsDoc, pBaseName, this.Index);
            }
            else
            {
                // Without an index, both the declaration and this mark use the unnumbered name, so
                // they still match.
                m_objDef = new Mark(m_oPsDoc, pBaseName, false);
            }

            m_objDef[KEY_DEF] = MarkName; // Sets the def name
            m_objDef[KEY_TYPE] = "/dict"; // Default type is dicts

            // Object terminator done correctly
            m_objDef.SetTerminator(KEY_OBJ, VALUE_PDFMARK);

            Clear();
        }

        /// <summary>
        /// Changes only the declared type, for example to "/stream" for MarkStream.
        /// </summary>
        protected void SetDeclarationType(string pType)
        {
            m_objDef[KEY_TYPE] = pType;
        }

        /// <summary>
        /// The setter stores the new table under MarkName so it is the one written. The getter
        /// returns the stored table, so changes made to it appear in the output.
        /// </summary>
        public System.Collections.Hashtable Data
        {
            get { return m_oData; }
            set { m_oData = value; this[MarkName] = m_oData; }
        }

        /// <summary>
        /// Only the setter is overridden; the getter is inherited. The declaration's header gets
        /// the suffix " Declaration".
        /// </summary>
        public override string CommentHearder
        {
            set
            {
                m_objDef.CommentHearder = value + " Declaration";
                base.CommentHearder = value;
            }
        }

        public override void Clear()
        {
            base.Clear();
            m_oData = new System.Collections.Hashtable();
            this[MarkName] = m_oData;   //Pref this way otherwise the object must be created AFTER every clear call.

            // Clearing resets the terminator to "/PUT pdfmark", so the put section always ends
            // this way.
            this.SetTerminator(MarkDict.KEY_PUT, MarkDict.VALUE_PDFMARK);
        }

        /// <summary>
        /// The declaration is written before the put section, so the object is defined before data
        /// is put into it.
        /// </summary>
        public override void PutPDFMark(System.IO.StreamWriter sw)
        {
            m_objDef.PutPDFMark(sw);
            base.PutPDFMark(sw);
        }
    }

    public class MarkStream : MarkDict
    {
        private const string PDFSTREAM_BASE_NAME = "XSTRM";
        private static int MARK_STREAM_INDEX = 0;

        private Mark m_oStreamBegin;
        private Mark m_oStreamEnd;
        private StringBuilder m_oStreamBuffer;
        private PDFStreamEncodeEnu m_eStreamEncode;

        // AnnFileAttachment calls new MarkStream(doc)): declared as a /stream object, opened with "{name} (data)
        // /PUT" and closed with "{name} /CLOSE" (the pdfmark stream sequence), both marks sharing this stream's
        // name.
        internal MarkStream(PsDoc pPsDoc)
            : base(pPsDoc, PDFSTREAM_BASE_NAME)
        {
            // Declared as a stream object instead of the default dict.
            SetDeclarationType("/stream");
            // Both companion marks use this mark's index, so each one's MarkName entry refers to
            // this stream.
            m_oStreamBegin = new Mark(m_oPsDoc, PDFSTREAM_BASE_NAME, this.Index);
            m_oStreamBegin.SetTerminator(KEY_PUT, VALUE_PDFMARK);
            m_oStreamEnd = new Mark(m_oPsDoc, PDFSTREAM_BASE_NAME, this.Index);
            // The close mark's only entry is the name with an empty value, written as "{name} "
            // before "/CLOSE pdfmark".
            m_oStreamEnd[MarkName] = "";
            m_oStreamEnd.SetTerminator("/CLOSE", VALUE_PDFMARK);
        }

        // Appends the text to the stream buffer
        public override void Write(string line)
        {
            // Stream text goes to the stream buffer instead of the raw-data buffer, so it appears
            // only in the open-stream mark.
            m_oStreamBuffer.Append(line);
        }

        /// <summary>
        /// Joins lines with a space, not a line break. For example, WriteLine("a") and then
        /// WriteLine("b") gives "a b ".
        /// </summary>
        public override void WriteLine(string line)
        {
            m_oStreamBuffer.Append(line);
            m_oStreamBuffer.Append(" ");
        }

        public PDFStreamEncodeEnu StreamEncode
        {
            get { return m_eStreamEncode; }
            set { m_eStreamEncode = value; }
        }

        public override string CommentHearder
        {
            set
            {
                m_oStreamBegin.CommentHearder = value + " Open Stream";
                m_oStreamEnd.CommentHearder = value + " Close";
                base.CommentHearder = value;
            }
        }

        public override void Clear()
        {
            // Because Clear runs inside the Mark constructor, the buffer exists before this
            // constructor's body, so Write works immediately after construction.
            base.Clear();
            m_oStreamBuffer = new StringBuilder();
        }

        /// <summary>
        /// Order: the declaration and the data put come first, then the open mark with the encoded
        /// body, then the close mark. With Str encoding and a buffer of "abc", the open entry reads
        /// "{XSTRM5} (abc)"; parentheses inside the buffer are not escaped.
        /// </summary>
        public override void PutPDFMark(System.IO.StreamWriter sw)
        {
            // Before rending the mark the string must be formated acording to choosen mark type
            base.PutPDFMark(sw);

            // Set stream out based on encoding type
            switch (m_eStreamEncode)
            {
                case PDFStreamEncodeEnu.None:
                    m_oStreamBegin[MarkName] = m_oStreamBuffer.ToString();
                    break;
                case PDFStreamEncodeEnu.Str:
                    m_oStreamBegin[MarkName] = "(" + m_oStreamBuffer.ToString() + ")";
                    break;
                case PDFStreamEncodeEnu.Ascii:
                    m_oStreamBegin[MarkName] = Mark.ToPDFString(m_oStreamBuffer.ToString());
                    break;
                case PDFStreamEncodeEnu.Hex:
                    m_oStreamBegin[MarkName] = Mark.ToPDFStringHex(m_oStreamBuffer.ToString());
                    break;
            }


            m_oStreamBegin.PutPDFMark(sw);
            m_oStreamEnd.PutPDFMark(sw);
        }
    }

    public class Pattern : MarkDict
    {
        private const string BASENAME = "BBPTRN";

        private static int PATTERN_INDEX = 0;

        private const string KEY_TYPE = "/Type";
        private const string KEY_PATTERN_TYPE = "/PatternType";
        private const string KEY_SHADING = "/Shading";
        public const string AP_PATTERN_TYPE = "/Pattern";

        private ApPatternTypeEnum m_ePatternType;
        private System.Collections.Hashtable m_oShading;

        // The pattern dictionary's /Type /Pattern and its /PatternType, as Shading's constructor sets its own.
        internal Pattern(PsDoc pPsDoc, ApPatternTypeEnum pPatternType)
            : base(pPsDoc, BASENAME)
        {
            // The pattern dictionary gets /Type /Pattern, and /PatternType is written as the
            // enum's integer value in text.
            this.Data[KEY_TYPE] = AP_PATTERN_TYPE;
            this.PatternType = pPatternType;
        }

        public ApPatternTypeEnum PatternType
        {
            set
            {
                m_ePatternType = value;
                this.Data[KEY_PATTERN_TYPE] = ((int)m_ePatternType).ToString();
            }
            get { return m_ePatternType; }
        }

        /// <summary>
        /// Only the new Shading's data table is linked, so the shading dictionary prints inline
        /// under /Shading as a nested &lt;&lt; &gt;&gt; block. Creating the Shading also consumes a
        /// counter index.
        /// </summary>
        public Shading SetShading(ApShadingTypeEnum pShadingType, PointF p1, PointF p2)
        {
            Shading s = new Shading(m_oPsDoc, pShadingType, p1, p2);
            m_oShading = s.Data;
            this.Data[KEY_SHADING] = m_oShading;
            return s;
        }
    }

    public class Shading : MarkDict
    {
        private const string BASENAME = "BBSHDNG";
        public const string AP_SHADING_TYPE = "/Shading";
        private const string KEY_TYPE = "/Type";
        private const string KEY_SHADING_TYPE = "/ShadingType";
        private const string KEY_COLOR_SPACE = "/ColorSpace";
        private const string KEY_COORDS = "/Coords";
        private const string KEY_EXTEND = "/Extend";
        private const string KEY_FUNCTION = "/Function";

        private ApShadingTypeEnum m_eShadingType;
        private System.Collections.Hashtable m_oFunction;

        public Shading(PsDoc pPsDoc, ApShadingTypeEnum pShadingType, PointF p1, PointF p2)
            : base(pPsDoc, BASENAME)
        {
            // Starts as an empty table, so /Function prints as an empty << >> block until
            // SetExponentialFunction replaces it.
            m_oFunction = new System.Collections.Hashtable();

            this.ShadingType = pShadingType;
            this.Data[KEY_TYPE] = AP_SHADING_TYPE;
            this.Data[KEY_COLOR_SPACE] = "/DeviceRGB";
            this.Data[KEY_FUNCTION] = m_oFunction;
            this.Data[KEY_EXTEND] = "[ true true ]";
            // Coords is the four-number array x1 y1 x2 y2 taken from the two points.
            this.Data[KEY_COORDS] = Utilities.PdfArrayStr(new object[] { (double)p1.X, (double)p1.Y, (double)p2.X, (double)p2.Y });
        }

        public ApShadingTypeEnum ShadingType
        {
            set
            {
                m_eShadingType = value;
                this.Data[KEY_SHADING_TYPE] = ((int)m_eShadingType).ToString();
            }
            get { return m_eShadingType; }
        }

        /// <summary>
        /// Replaces the function table with the ExponentialFunction's data, which then prints
        /// inline under /Function.
        /// </summary>
        public ExponentialFunction SetExponentialFunction(double[] pDomain, double[] pC0, double[] pC1, double pN)
        {
            ExponentialFunction f = new ExponentialFunction(m_oPsDoc, pDomain, pC0, pC1, pN);
            m_oFunction = f.Data;
            this.Data[KEY_FUNCTION] = m_oFunction;
            return f;
        }
    }

}
