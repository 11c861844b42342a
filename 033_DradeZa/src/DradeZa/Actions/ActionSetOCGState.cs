/*
 * Runs a Set-OCG-State action by walking its State array in order: each ON, OFF or Toggle name
 * sets a current mode, and each following reference to an optional content group is switched by
 * that mode. The changes are bracketed by the document collection's SaveLayerState and
 * UnsaveLayerState calls.
 */
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.JavaScript;
using DradeZa.Util;
using Mirilix.Properties;
using DradeZa.Documents;

namespace DradeZa.Actions
{
    public class ActionSetOCGState : AAction
    {
        #region Constructors

        internal ActionSetOCGState(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        #endregion

        #region Public Enumerations

        /// <summary>
        /// None is the starting mode, so group references that appear before any state name are
        /// left as they are.
        /// </summary>
        private enum StateEnum
        {
            None,
            On,
            Off,
            Toggle
        }

        #endregion

        #region Methods

        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            // get the state array
            PDFArray oArray = m_oPDFDictionary[PDFKey.State] as PDFArray;

            // Without a State array the action does nothing, yet Execute still reports success.
            if (oArray is PDFArray)
            {
                
                m_oDoc.Documents.SaveLayerState(m_oDoc);
                // default state is none
                StateEnum oState = StateEnum.None;

                // For example [/OFF g1 g2 /Toggle g3] turns g1 and g2 off and flips g3; the mode
                // persists until the next state name.
                foreach (PDFObject oObj in oArray)
                {
                    // state change
                    if (oObj is PDFName)
                    {
                        // Names other than these three, including differently cased ones, keep the
                        // current mode.
                        switch ((oObj as PDFName).Value)
                        {
                            case @"ON":
                                oState = StateEnum.On;
                                break;
                            case @"OFF":
                                oState = StateEnum.Off;
                                break;
                            case @"Toggle":
                                oState = StateEnum.Toggle;
                                break;
                        }
                    }
                    // group object
                    else if (oObj is PDFXRefPtr)
                    {
                        // References that do not resolve to an OCGroup in the catalog are skipped
                        // without affecting the mode.
                        OCGroup oOCG = m_oDoc.DocCatalog.GetObject(oObj as PDFXRefPtr) as OCGroup;

                        if (oOCG != null)
                        {
                            switch (oState)
                            {
                                case StateEnum.On:
                                    oOCG.On = true;
                                    break;
                                case StateEnum.Off:
                                    oOCG.On = false;
                                    break;
                                case StateEnum.Toggle:
                                    oOCG.On = !oOCG.On;
                                    break;
                            }
                        }
                    }
                }
                m_oDoc.Documents.UnsaveLayerState(m_oDoc);
            }

            // Always true, whether or not any group changed.
            return true;
        }

        #endregion

        #region Public members

        public override string TextType
        {
            get
            {
                return Resources.MsgLayers;
            }
        }

        public override string TextDescription
        {
            get
            {
                return Resources.MsgChangeLayerState;
            }
        }

        #endregion
    }
}
