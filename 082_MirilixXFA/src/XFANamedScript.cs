using System;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA
{
    /// <summary>
    /// A class that holds the contents of a named script in an XFA form.
    /// </summary>
    internal class XFANamedScript : IXFANamedScript
    {

        public XFANamedScript(SOMExpression variableAddress, bool isJavaScript, string scriptText)
        {
            // The address is required, but the script text may be null.
            if (variableAddress == null)
            {
                throw new ArgumentNullException("variableAddress");
            }

            VariableAddress = variableAddress;
            IsJavaScript = isJavaScript;
            ScriptText = scriptText;
        }

        #region Public Properties

        /// <summary>
        /// The SOMExpression representing the full address of the node that received this script.
        /// </summary>
        public SOMExpression VariableAddress { get; private set; }

        /// <summary>
        /// Whether or not the script is a JavaScript (or is otherwise compiled) or an XFA Language.
        /// </summary>
        public bool IsJavaScript { get; private set; }
        
        /// <summary>
        /// The actual script itself.
        /// </summary>
        public string ScriptText { get; private set; }
        #endregion

    }
}
