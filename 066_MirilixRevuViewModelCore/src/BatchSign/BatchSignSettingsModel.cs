using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.BatchSign
{
    /// <summary>
    /// Batch sign settings model for xml saving
    /// </summary>
    public class BatchSignSettingsModel : IBatchSignSettingsModel
    {
        /// <summary>
        /// Batch sign settings object being edited
        /// </summary>
        private readonly IBatchSignSettings _settings;

        #region Properties

        /// <summary>
        /// Gets or sets the size of the signature field
        /// </summary>
        public BBSize SignatureSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to place a signature field in the document
        /// </summary>
        public bool AddSignature { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the type of digital ID the signature field will use
        /// </summary>
        public DigitalSignatureDigitalIDType DigitalIDType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the ID of the digital signature
        /// </summary>
        public string DigitalID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the signature type to be applied
        /// </summary>
        public DigitalSignatureType DigitalSignatureType { get; set; }

        /// <summary>
        /// Gets or sets the reason for applying the digital signature
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the location of the signer when applying the digital signature
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the signature contact info.
        /// </summary>
        public string ContactInfo { get; set; }

        /// <summary>
        /// Gets or sets the apperances used for a digital signature. Options defined in Core.Constants.Annotations.SignatureAppearance
        /// </summary>
        public string Appearance { get; set; }

        /// <summary>
        /// Gets or sets the placement of the signature field
        /// </summary>
        public DigitalSignaturePlacement SignaturePlacement { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the folder the seal images are stored in
        /// </summary>
        public string SealLocation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the path of the image to be used for the seal
        /// </summary>
        public string SealPath { get; set; }

        /// <summary>
        /// Gets or sets the size of the seal to be added to the page
        /// </summary>
        public BBSize SealSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the signed pages should store the settings used to recover the seal
        /// </summary>
        public bool AllowSealRecovery { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the seal should be flattened and locked in the document using markups
        /// </summary>
        public bool FlattenSeal { get; set; }

        /// <summary>
        /// Gets or sets a value for whether a date should be applied
        /// </summary>
        public bool AddDate { get; set; }

        /// <summary>
        /// Gets or sets a value for the size of the date stamp
        /// </summary>
        public BBSize DateSize { get; set; }

        /// <summary>
        /// Gets or sets a value for the format of the date
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the font for the date that will be written using markups (not used for document form fields)
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// Gets or sets size of the font of the date
        /// </summary>
        public float FontSize { get; set; }

        /// <summary>
        /// Gets or sets the the color of the font of the date
        /// </summary>
        public BBColor DateColor { get; set; }

        /// <summary>
        /// Gets or sets a value for the placement of the date stamp
        /// </summary>
        public DigitalSignaturePlacement DatePlacement { get; set; }

        /// <summary>
        /// Gets or sets a collection of Existing Date Form Fields that are a part of the document
        /// </summary>
        public List<string> ExistingDateFields { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to flatten the date markup into the content of the file
        /// </summary>
        public bool FlattenDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the signed pages should store the settings used to recover the date markup
        /// </summary>
        public bool AllowMarkupRecoveryDate { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchSignSettingsModel"/> class.
        /// </summary>
        /// <param name="pSettings">Clean settings object to be edited</param>
        /// <param name="pDefaultStampFolder">The default folder that stamps are stored in</param>
        public BatchSignSettingsModel(IBatchSignSettings pSettings, string pDefaultStampFolder)
        {
            // The settings object is kept so SaveSettings can write back into the same instance
            // later.
            _settings = pSettings;
            AddSignature = _settings.SignSealAddSignature;
            SignatureSize = _settings.SignSealSignatureSize;
            DigitalID = _settings.SignSealDigitalID;
            // Stored ints are cast straight to enums. A stored number with no named member still
            // becomes an enum value without an error.
            DigitalIDType = (DigitalSignatureDigitalIDType)_settings.SignSealDigitalIDType;
            DigitalSignatureType = (DigitalSignatureType)_settings.SignSealDigitalSignatureType;
            Reason = _settings.SignSealReason;
            Location = _settings.SignSealLocation;
            ContactInfo = _settings.SignSealContactInfo;
            Appearance = _settings.SignSealAppearance;
            FontFamily = _settings.SignSealFontFamily;
            SignaturePlacement = (DigitalSignaturePlacement)_settings.SignSealSignaturePlacement;
            // A null or empty stored folder falls back to the default stamp folder. After
            // SaveSettings the fallback folder is persisted as if the user had chosen it.
            SealLocation = string.IsNullOrEmpty(_settings.SignSealSealLocation) ? pDefaultStampFolder : _settings.SignSealSealLocation;
            SealPath = _settings.SignSealSealPath;
            AllowSealRecovery = _settings.SignSealAllowSealRecovery;
            FlattenSeal = _settings.SignSealFlattenSeal;
            AddDate = _settings.SignSealAddDate;
            DateFormat = _settings.SignSealDateFormat;
            FontSize = _settings.SignSealFontSize;
            DateColor = _settings.SignSealDateColor;
            DatePlacement = (DigitalSignaturePlacement)_settings.SignSealDatePlacement;
            // The list is shared by reference with the settings object. Edits to it change the
            // stored list even before SaveSettings.
            ExistingDateFields = _settings.SignSealExistingDateFields;
            AllowMarkupRecoveryDate = _settings.SignSealAllowMarkupRecoveryDate;
            FlattenDate = _settings.SignSealFlattenDate;
        }

        /// <summary>
        /// Saves the settings that are stored in the batch sign model to the batch sign client settings object
        /// </summary>
        public void SaveSettings()
        {
            // Every property read in the constructor must be written here too, or edits to it are
            // lost on save.
            _settings.SignSealAddSignature = AddSignature;
            _settings.SignSealSignatureSize = SignatureSize;
            _settings.SignSealDigitalID = DigitalID;
            // Enums are stored as ints, matching the casts made when loading.
            _settings.SignSealDigitalIDType = (int) DigitalIDType;
            _settings.SignSealDigitalSignatureType = (int) DigitalSignatureType;
            _settings.SignSealReason = Reason;
            _settings.SignSealLocation = Location;
            _settings.SignSealContactInfo = ContactInfo;
            _settings.SignSealAppearance = Appearance;
            _settings.SignSealSignaturePlacement = (int) SignaturePlacement;
            _settings.SignSealSealLocation = SealLocation;
            _settings.SignSealSealPath = SealPath;
            _settings.SignSealAllowSealRecovery = AllowSealRecovery;
            _settings.SignSealFlattenSeal = FlattenSeal;
            _settings.SignSealAddDate = AddDate;
            _settings.SignSealDateFormat = DateFormat;
            _settings.SignSealFontSize = FontSize;
            _settings.SignSealFontFamily = FontFamily;
            _settings.SignSealDateColor = DateColor;
            _settings.SignSealDatePlacement = (int) DatePlacement;
            _settings.SignSealExistingDateFields = ExistingDateFields;
            _settings.SignSealAllowMarkupRecoveryDate = AllowMarkupRecoveryDate;
            _settings.SignSealFlattenDate = FlattenDate;
        }
    }
}
