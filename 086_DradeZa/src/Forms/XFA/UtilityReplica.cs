/*
 * Passes XFA message-box requests to the form utility from Factory.Worker and turns its dialog
 * result into an XFADialogResult. Both MessageBox overloads call the same form utility and send
 * its result through ConvertReturnValue.
 */
using DradeZa.Dependencies;
using Mirilix.Core.XFA.DOMLayout.Interfaces;


namespace DradeZa.Forms.XFA
{
    internal class UtilityReplica : IXFAFormUtility
    {
        public UtilityReplica() { }

        public XFADialogResult MessageBox(string pText)
        {
            var retVal = Factory.Worker.GetFormUtility().MessageBox(pText);
            return ConvertReturnValue((Mirilix.Core.Utilities.GUI.BBDialogResult)retVal);            
        }

        /// <summary>
        /// Maps result values to XFA ones by name, one case per value.
        /// </summary>
        private XFADialogResult ConvertReturnValue(Mirilix.Core.Utilities.GUI.BBDialogResult retVal)
        {
            switch (retVal)
            {
                case Mirilix.Core.Utilities.GUI.BBDialogResult.OK:
                    return XFADialogResult.OK;
                case Mirilix.Core.Utilities.GUI.BBDialogResult.Cancel:
                    return XFADialogResult.Cancel;
                case Mirilix.Core.Utilities.GUI.BBDialogResult.No:
                    return XFADialogResult.No;
                case Mirilix.Core.Utilities.GUI.BBDialogResult.Yes:
                    return XFADialogResult.Yes;
                // Any result other than OK, Cancel, No or Yes becomes OK, so callers cannot tell
                // such results apart from OK.
                default:
                    return XFADialogResult.OK;
            }
        }

        public XFADialogResult MessageBox(string pText, string pMessage, XFAMessageBoxButtons pButtons, XFAMessageBoxIcon pIcon)
        {
            // These enum casts convert by underlying numeric value, not by name, so each XFA
            // button and icon value must have the same number as its BB counterpart.
            var retVal = Factory.Worker.GetFormUtility().MessageBox(pText, pMessage, (BBMessageBoxButtons)pButtons, (BBMessageBoxIcon)pIcon);
            return ConvertReturnValue((Mirilix.Core.Utilities.GUI.BBDialogResult)retVal);            
        }
    }
}
