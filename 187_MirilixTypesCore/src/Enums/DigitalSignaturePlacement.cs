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
        Existing
    }
}
