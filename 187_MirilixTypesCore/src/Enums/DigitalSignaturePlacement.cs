namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Digital Signature Placement - Types of placements
    /// </summary>
    public enum DigitalSignaturePlacement
    {
        /// <summary>
        /// Manual
        /// </summary>
        Manual,

        /// <summary>
        /// Existing
        /// </summary>
        Existing,

        /// <summary>
        /// After the seal's date
        /// </summary>
        AfterSealDate,

        /// <summary>
        /// Before the seal's date
        /// </summary>
        BeforeSealDate
    }
}
