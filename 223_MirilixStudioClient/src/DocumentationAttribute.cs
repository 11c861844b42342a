using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Base of the markers that note work still owed on the code they are applied to; the markers
    /// carry no behaviour and are read by people, not by the program.
    /// </summary>
    public abstract class DocumentationAttribute : Attribute
    {
        /// <summary>
        /// What is owed, in the words of whoever applied the marker.
        /// </summary>
        public string Note { get; set; }
    }
}
