namespace SelviDex
{
    /// <summary>
    /// The pbColorDepthEnu define the color of the output printed PDF
    /// </summary>
    public enum PbColorDepthEnu
    {
        /// <summary>CMonochrome</summary>
        CMonochrome = 0,

        /// <summary>CGrayScale</summary>
        CGrayScale = 1,

        /// <summary>C16Color</summary>
        C16Color = 2,

        /// <summary>C256Color</summary>
        C256Color = 3,

        /// <summary>C24BitColor</summary>
        C24BitColor = 4
    }
}
