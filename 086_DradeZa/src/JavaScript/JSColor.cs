using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// A script colour array such as ["RGB", 1, 0.5, 0] or ["T"], as AJavaScriptContext.CreateColor
    /// builds it.
    /// </summary>
    public class JSColor
    {
        public JSColor(ScriptObject pScriptObject)
        {
            ScriptObject = pScriptObject;
        }

        public ScriptObject ScriptObject { get; }
    }
}
