/*
 * Describes the settings for batch signing in three groups: signature options, seal options and
 * date-stamp options. Each setting is a read-write property, and SaveSettings is the only method.
 */
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;


namespace Mirilix.Revu.ViewModel.Core.BatchSign
{
  public interface IBatchSignSettingsModel
  {
    #region Signature

    BBSize SignatureSize { get; set; }
    bool AddSignature { get; set; }
    DigitalSignatureDigitalIDType DigitalIDType { get; set; }
    string DigitalID { get; set; }
    DigitalSignatureType DigitalSignatureType { get; set; }
    string Reason { get; set; }
    string Location { get; set; }
    string ContactInfo { get; set; }
    string Appearance { get; set; }
    /// <summary>
    /// Signature and date placement share the DigitalSignaturePlacement type, so both are chosen
    /// from the same set of placements.
    /// </summary>
    DigitalSignaturePlacement SignaturePlacement { get; set; }

    #endregion

    #region Seal

    string SealLocation { get; set; }
    string SealPath { get; set; }
    BBSize SealSize { get; set; }
    bool AllowSealRecovery { get; set; }
    bool FlattenSeal { get; set; }

    #endregion

    #region Date

    bool AddDate { get; set; }
    BBSize DateSize { get; set; }
    string DateFormat { get; set; }
    string FontFamily { get; set; }
    float FontSize { get; set; }
    BBColor DateColor { get; set; }
    DigitalSignaturePlacement DatePlacement { get; set; }
    /// <summary>
    /// A mutable list, so callers can change it in place as well as replace it through the setter.
    /// </summary>
    List<string> ExistingDateFields { get; set; }
    bool FlattenDate { get; set; }
    bool AllowMarkupRecoveryDate { get; set; }

    #endregion

    /// <summary>
    /// The interface sets no order between the property setters and this call.
    /// </summary>
    void SaveSettings();
  }
}
