using System.Collections.Generic;

namespace SelviDex
{
    /// <summary>
    /// Service interface for modifying the page scale
    /// </summary>
    public interface IScaleConverter
    {
        /// <summary>
        /// List of the available page scales
        /// </summary>
        List<string> AvailablePageScales { get; }

        /// <summary>
        /// Gets the index based on the passed in scale
        /// </summary>
        int GetScaleIndex(string pScale);

        /// <summary>
        /// Gets the scale based on the passed in index
        /// </summary>
        string GetScale(int pIndex);
    }
}
