using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    ///     A class to represent a pseudomodel "signature". There is no official name for this pseudomodel but the closest one is "xfa.signatureInfo" 
    ///     according to https://www.adobe.com/content/dam/acom/en/devnet/acrobat/pdfs/XFA_2_8.pdf pg. 163.
    ///     This name is not at all sensible but as we have no real information regarding this pseudomodel just rolling with this is fine as it is only a psudomodel.
    ///     Nothing in the standard actually accesses signature like it accesses things like "$datasets" therefore works fine.
    /// </summary>
    internal class SignaturePseudoModel : XFAModel
    {
        #region Private Properties
        /// <summary>
        /// All four methods are listed for scripts, but every handler below only returns void.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
        {
            Tuple.Create("clear", 1),
            Tuple.Create("enumerate", 1),
            Tuple.Create("sign", 1),
            Tuple.Create("verify", 1)
        };
        #endregion

        #region Public Overrides
        public override string  className
                                {
                                    get
                                    {
                                        return "signature";
                                    }
                                }
        #endregion

        #region Constructors
        public SignaturePseudoModel()
        {
        }
        #endregion

        #region Public Overriding Properties
        public override SOMExpression SOMExpression
        {
            get { return SOMExpression.SignatureRootNodeName; }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.SignatureRootNodeName; }
        }
        #endregion
        
        #region Public Overriding Methods
        public override List<Tuple<string, int>> GetMethods()
        {
            List<Tuple<string, int>> methods = new List<Tuple<string, int>>();
            methods.AddRange(_methods);
            methods.AddRange( base.GetMethods() );
            return methods;
        }

        /// <summary>
        /// Each listed method logs that it is not implemented and returns void; other names go to
        /// the base model, and exceptions are logged and turned into void.
        /// </summary>
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            try
            {
                switch (pMethodName)
                {
                    case "clear":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _clear(pArgs);
                    case "enumerate":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _enumerate(pArgs);
                    case "sign":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _sign(pArgs);
                    case "verify":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return _verify(pArgs);
                    default:
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid);
            }
        }
        #endregion
        #region Private Methods
        /*
         *  clear
         *  argCount is 1
        */
        private JSXFAVal _clear(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        /*
         *  enumerate
         *  argCount is 1
        */
        private JSXFAVal _enumerate(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        
        /*
         *  sign
         *  argCount is 1
        */
        private JSXFAVal _sign(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }

        /*
         *  verify
         *  argCount is 1
        */
        private JSXFAVal _verify(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid);
        }
        #endregion
    }
}
