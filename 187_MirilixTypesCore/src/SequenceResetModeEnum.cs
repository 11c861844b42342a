namespace Mirilix.Types.Core
{
    /// <summary><para>Describes how to reset the sequence</para></summary>
    public enum SequenceResetModeEnum
    {
        /// <summary>Reset on each document</summary>
        Document = 0,
        /// <summary>Reset on each page</summary>
        Page = 1
    }
}
