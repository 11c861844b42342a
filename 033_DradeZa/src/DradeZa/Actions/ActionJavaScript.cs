/*
 * Handles a JavaScript action whose JS entry holds the script either as a text string or as a
 * flate-compressed stream. m_cCode is rebuilt from that entry after each edit, so Code and Execute
 * see the current script.
 */
using Mirilix.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Actions
{
    public class ActionJavaScript : AAction
    {
        JavaScriptCode m_cCode;

        #region Properties

        public JavaScriptCode Code
        {
            get { return m_cCode; }
        }

        #endregion

        //Constructors
        internal ActionJavaScript(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict)
        {
            initClass();
        }

        /// <summary>
        /// For a new action m_cCode is set only by EditJavaScriptCode, so that method must be
        /// called before Code or Execute are used.
        /// </summary>
        internal ActionJavaScript(Document pDoc) : base(pDoc, "JavaScript")
        {
        }

        /// <param name="javaScriptCode">the new JavaScript code</param>
        public void EditJavaScriptCode(string javaScriptCode)
        {
            EditJavaScriptCode(javaScriptCode, false);
        }

        /// <param name="pJavaScriptCode">the new JavaScript code</param>
        /// <param name="pForceString">force the javascript to not be compressed</param>
        public void EditJavaScriptCode(string pJavaScriptCode, bool pForceString) 
        {
            // When already added, m_oDoc.ᐁ is called with m_pDict.ᐂ() before anything changes;
            // m_oDoc.ᐂ receives the dictionary only on the first edit.
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            var code = new PDFTextString(pJavaScriptCode);
            var oCode = code.Encode();
            PDFObject oldCode = m_oDoc.ovo(m_pDict["JS"]);
            if (oldCode == null)
            {
                // A new script longer than 32 characters goes into a compressed stream unless
                // pForceString is set. For example a 40-character script becomes a stream and a
                // 20-character one stays an inline string.
                if (pJavaScriptCode.Length > 32 && !pForceString)
                {
                    //Code Block
                    byte[] data = PDFUtil.StrToByte(oCode.Value);
                    var pb = new PDFBlock(data);
                    var pStm = new PDFStream();
                    pStm.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                    pStm.Compress(m_oDoc, pb);
                    PDFXRef pXref = m_oDoc.ᐂ(pStm);
                    m_pDict["JS"] = pXref.ᐂ();
                }
                else
                {
                    m_pDict["JS"] = oCode;
                }
            }
            else
            {
                // An existing JS entry keeps its form. A stream is recompressed in place whatever
                // the new length, so its object is reused, and a string entry is simply replaced.
                var oStrm = oldCode as PDFStream;
                if (oStrm != null)
                {
                    //overwrite the JS stream
                    m_oDoc.ᐁ(oStrm.ᐂ());
                    byte[] data = PDFUtil.StrToByte(oCode.Value);
                    var pb = new PDFBlock(data);
                    oStrm.Compress(m_oDoc, pb);
                }
                else
                {
                    m_pDict["JS"] = oCode;
                }
            }            
            initClass();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }        

        void initClass()
        {
            //valid javascript action
            m_cCode = new JavaScriptCode(m_oDoc, m_pDict["JS"]);
        }

        /// <summary>
        /// Execute this JavaScript action
        /// </summary>
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            return m_cCode.Run(pEvent);
        }

        #region Overrides

        public override string TextDescription
        {
            get
            {
                return Properties.Resources.StrJavaScript;
            }
        }
        #endregion
    }
}
