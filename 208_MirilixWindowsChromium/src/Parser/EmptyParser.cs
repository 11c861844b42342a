namespace Mirilix.Core.Utilities.Parser
{
    /// <summary>
    /// Reads nothing and always succeeds with no output: the last choice of an <see cref="OrParser"/>
    /// whose other choices may be missing.
    /// </summary>
    public class EmptyParser : NullParser
    {
    }
}
