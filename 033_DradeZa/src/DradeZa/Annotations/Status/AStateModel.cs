using System;
using System.Xml.Serialization;
using DradeZa.PDFTypes;
using Mirilix.Properties;

namespace DradeZa.Annotations.Status
{
    /// <summary>
    /// Defines the available states of a pdf annotation
    /// </summary>
    public abstract class AStateModel
    {
        /// <summary>
        /// Gets the key value of this <see cref="AStateModel"/>
        /// </summary>
        /// <remarks>
        /// Custom StateModels must not use the same key as any built-in StateModels.
        /// </remarks> 
        public abstract String Key { get; }

        /// <summary>
        /// Gets the UIText of this <see cref="AStateModel"/>
        /// </summary>
        public abstract String UIText { get; }

        /// <summary>
        /// Looks up the UIText value to associate with the given state within this <see cref="AStateModel"/>
        /// </summary>
        /// <param name="pState">The key string associated with this state model</param>
        /// <returns>The UIText value, or the input string if none can be found</returns>
        public abstract String LookupUIText(String pState);

        /// <summary>
        /// Gets the default state for this <see cref="AStateModel"/>
        /// </summary>
        public abstract String DefaultState { get; }

        /// <summary>
        /// Gets the allowed states for this <see cref="AStateModel"/>
        /// </summary>
        public abstract String[] States { get; }
    }
}
