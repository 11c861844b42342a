/*
 * Exposes a named script's SOM variable address, its language flag and its source text.
 */
using Mirilix.XFA.SOM;

namespace Mirilix.XFA
{
    public interface IXFANamedScript
    {
        SOMExpression VariableAddress { get; }
        bool IsJavaScript { get; }
        string ScriptText { get; }
    }
}
