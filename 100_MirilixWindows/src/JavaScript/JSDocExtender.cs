/*
 * Adapts JSDoc script objects by wrapping each one, together with the input manager supplied at
 * construction, in a new JSDocExtension.
 */
extern alias v8;
using System;
using IJSExtender = v8::Mirilix.JavaScript.IJSExtender;
using DradeZa.JavaScript;
using Mirilix.Windows.View.Input;
using Microsoft.ClearScript;

namespace Mirilix.Windows.JavaScript
{
    public class JSDocExtender : IJSExtender
    {
        private readonly InputManager _inputManager;

        public JSDocExtender(InputManager inputManager)
        {
            _inputManager = inputManager;
        }

        /// <summary>
        /// Hidden from script by ScriptAccess.None; any argument that is not a JSDoc, including
        /// null, gets an ArgumentException.
        /// </summary>
        [ScriptMember(ScriptAccess.None)]
        public object Extend(object baseObject)
        {
            if (!(baseObject is JSDoc))
            {
                throw new ArgumentException("baseObject");
            }

            return new JSDocExtension(_inputManager, baseObject as JSDoc);
        }
    }
}
