using System;

namespace DradeZa.OptionalContent
{
    /// <summary>
    /// The enum flags representing the possible intents for Optional Content
    /// </summary>
    [Flags]
    public enum OCIntentEnum
    {
        /// <summary>
        /// Used to inform that no intent should apply
        /// </summary>
        None = 0,
        /// <summary>
        /// The display intent in use
        /// </summary>
        View = 1,
        /// <summary>
        /// The design intent in use
        /// </summary>
        Design = 2,
        /// <summary>
        /// Used implicity during Optional Content group enumeration
        /// </summary>
        All = 4
    }
}
