using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IBatchSignSettings settings
    /// </summary>
    public interface IBatchSignSettings
    {
        /// <summary>
        /// Gets a value indicating whether [sign seal add signature].
        /// </summary>
        /// <value><c>true</c> if [sign seal add signature]; otherwise, <c>false</c>.</value>
        bool SignSealAddSignature { get; set; }

        /// <summary>
        /// Gets the size of the sign seal signature.
        /// </summary>
        /// <value>The size of the sign seal signature.</value>
        BBSize SignSealSignatureSize { get; set; }

        /// <summary>
        /// Gets the sign seal digital identifier.
        /// </summary>
        /// <value>The sign seal digital identifier.</value>
        string SignSealDigitalID { get; set; }

        /// <summary>
        /// Gets the type of the sign seal digital identifier.
        /// </summary>
        /// <value>The type of the sign seal digital identifier.</value>
        int SignSealDigitalIDType { get; set; }

        /// <summary>
        /// Gets the type of the sign seal digital signature.
        /// </summary>
        /// <value>The type of the sign seal digital signature.</value>
        int SignSealDigitalSignatureType { get; set; }

        /// <summary>
        /// Gets the sign seal reason.
        /// </summary>
        /// <value>The sign seal reason.</value>
        string SignSealReason { get; set; }

        /// <summary>
        /// Gets the sign seal location.
        /// </summary>
        /// <value>The sign seal location.</value>
        string SignSealLocation { get; set; }

        /// <summary>
        /// Gets the sign seal contact information.
        /// </summary>
        /// <value>The sign seal contact information.</value>
        string SignSealContactInfo { get; set; }

        /// <summary>
        /// Gets the sign seal appearance.
        /// </summary>
        /// <value>The sign seal appearance.</value>
        string SignSealAppearance { get; set; }

        /// <summary>
        /// Gets the sign seal seal location.
        /// </summary>
        /// <value>The sign seal seal location.</value>
        string SignSealSealLocation { get; set; }

        /// <summary>
        /// Gets the sign seal seal path.
        /// </summary>
        /// <value>The sign seal seal path.</value>
        string SignSealSealPath { get; set; }

        /// <summary>
        /// Gets a value indicating whether [sign seal allow seal recovery].
        /// </summary>
        /// <value><c>true</c> if [sign seal allow seal recovery]; otherwise, <c>false</c>.</value>
        bool SignSealAllowSealRecovery { get; set; }

        /// <summary>
        /// Gets a value indicating whether [sign seal flatten seal].
        /// </summary>
        /// <value><c>true</c> if [sign seal flatten seal]; otherwise, <c>false</c>.</value>
        bool SignSealFlattenSeal { get; set; }

        /// <summary>
        /// Gets a value indicating whether [sign seal allow markup recovery date].
        /// </summary>
        /// <value><c>true</c> if [sign seal allow markup recovery date]; otherwise, <c>false</c>.</value>
        bool SignSealAllowMarkupRecoveryDate { get; set; }

        /// <summary>
        /// Gets a value indicating whether [sign seal flatten date].
        /// </summary>
        /// <value><c>true</c> if [sign seal flatten date]; otherwise, <c>false</c>.</value>
        bool SignSealFlattenDate { get; set; }

        /// <summary>
        /// Gets a value indicating whether [sign seal add date].
        /// </summary>
        /// <value><c>true</c> if [sign seal add date]; otherwise, <c>false</c>.</value>
        bool SignSealAddDate { get; set; }

        /// <summary>
        /// Gets the sign seal date format.
        /// </summary>
        /// <value>The sign seal date format.</value>
        string SignSealDateFormat { get; set; }

        /// <summary>
        /// Gets the sign seal font family.
        /// </summary>
        /// <value>The sign seal font family.</value>
        string SignSealFontFamily { get; set; }

        /// <summary>
        /// Gets the sign seal signature placement.
        /// </summary>
        /// <value>The sign seal signature placement.</value>
        int SignSealSignaturePlacement { get; set; }

        /// <summary>
        /// Gets the sign seal size of the font.
        /// </summary>
        /// <value>The sign seal size of the font.</value>
        float SignSealFontSize { get; set; }

        /// <summary>
        /// Gets the sign seal date text color.
        /// </summary>
        /// <value>The sign seal date text color.</value>
        BBColor SignSealDateColor { get; set; }

        /// <summary>
        /// Gets the sign seal date placement.
        /// </summary>
        /// <value>The sign seal date placement.</value>
        int SignSealDatePlacement { get; set; }

        /// <summary>
        /// Gets the sign seal date fields.
        /// </summary>
        /// <value>The sign seal data fields.</value>
        List<string> SignSealExistingDateFields { get; set; }
    }
}
