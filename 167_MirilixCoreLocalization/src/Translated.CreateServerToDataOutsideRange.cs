namespace Mirilix.Core.Localization
{
  /// <summary>
  /// Localizable strings. 
  /// </summary>
  public sealed partial class Translated
  {
    /// <summary>
    /// Cannot create a &quot;{0}&quot; server without an address.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot create a &quot;{0}&quot; server without an address.
    /// </remarks>
    public string StrCannotCreateAServerWithoutAnAddress
    {
      // The summary shows a {0} placeholder. Fill it with String.Format before display, or the
      // braces will appear literally.
      get
      {
        // The text is read from the resource class on every access and nothing is stored here.
        // Callers that keep the returned string will not see a later change of language until they
        // read the property again.
        return Properties.Translated.Resources.StrCannotCreateAServerWithoutAnAddress;
      }
    }

    /// <summary>
    /// Can&apos;t delete all pages.  e.g. &quot;can&apos;t import pictures&quot;, &quot;can&apos;t insert word document&quot;, &quot;can&apos;t insert excel document&quot;
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t delete all pages.  e.g. &quot;can&#39;t import pictures&quot;, &quot;can&#39;t insert word document&quot;, &quot;can&#39;t insert excel document&quot;
    /// </remarks>
    public string StrCanNotDeleteAllPages
    {
      get
      {
        return Properties.Translated.Resources.StrCanNotDeleteAllPages;
      }
    }

    /// <summary>
    /// Can&apos;t export to source location
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t export to source location
    /// </remarks>
    public string StrCanNotExportToSourceLocation
    {
      get
      {
        return Properties.Translated.Resources.StrCanNotExportToSourceLocation;
      }
    }

    /// <summary>
    /// Can&apos;t Find Session
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t Find Session
    /// </remarks>
    public string StrCannotFindSession
    {
      get
      {
        return Properties.Translated.Resources.StrCannotFindSession;
      }
    }

    /// <summary>
    /// Can&apos;t find the document.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t find the document.
    /// </remarks>
    public string StrCannotFindTheDocument
    {
      get
      {
        return Properties.Translated.Resources.StrCannotFindTheDocument;
      }
    }

    /// <summary>
    /// Can&apos;t find the markup.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t find the markup.
    /// </remarks>
    public string StrCannotFindTheMarkup
    {
      get
      {
        return Properties.Translated.Resources.StrCannotFindTheMarkup;
      }
    }

    /// <summary>
    /// Cannot Finish Session While Uploading
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot Finish Session While Uploading
    /// </remarks>
    public string StrCannotFinishSessionWhileUploading
    {
      get
      {
        return Properties.Translated.Resources.StrCannotFinishSessionWhileUploading;
      }
    }

    /// <summary>
    /// Couldn&apos;t follow followee because it wasn&apos;t found.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Couldn&#39;t follow followee because it wasn&#39;t found.
    /// </remarks>
    public string StrCannotFollowFollowee
    {
      get
      {
        return Properties.Translated.Resources.StrCannotFollowFollowee;
      }
    }

    /// <summary>
    /// Cannot Add Hyperlink for documents in Sessions
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot Add Hyperlink for documents in Sessions
    /// </remarks>
    public string StrCannotHyperlinkSessionDoc
    {
      get
      {
        return Properties.Translated.Resources.StrCannotHyperlinkSessionDoc;
      }
    }

    /// <summary>
    /// Cannot import because it already is the active profile.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot import because it already is the active profile.
    /// </remarks>
    public string StrCannotImportBecauseItAlreadyIsTheActiveProfile
    {
      get
      {
        return Properties.Translated.Resources.StrCannotImportBecauseItAlreadyIsTheActiveProfile;
      }
    }

    /// <summary>
    /// Cannot join a project or session in offline mode.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot join a project or session in offline mode.
    /// </remarks>
    public string StrCannotJoinProjectOrSessionOfflineErrorTitle
    {
      // This returns a separate resource key from StrCannotJoinProjectOrSessionOfflineErrorBody,
      // even though the English text is the same, so the two can be translated differently.
      get
      {
        return Properties.Translated.Resources.StrCannotJoinProjectOrSessionOfflineErrorTitle;
      }
    }

    /// <summary>
    /// Cannot join a project or session in offline mode.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot join a project or session in offline mode.
    /// </remarks>
    public string StrCannotJoinProjectOrSessionOfflineErrorBody
    {
      // This key is separate from the title key; keep it so even while the English text matches.
      get
      {
        return Properties.Translated.Resources.StrCannotJoinProjectOrSessionOfflineErrorBody;
      }
    }

    /// <summary>
    /// Can&apos;t load destination file.  The file %s doesn&apos;t have any region or viewport to be changed.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t load destination file.  The file %s doesn&#39;t have any region or viewport to be changed.
    /// </remarks>
    public string StrCannotLoadDestination
    {
      // The summary shows a printf-style %s placeholder. String.Format leaves %s untouched, so the
      // caller has to substitute it some other way.
      get
      {
        return Properties.Translated.Resources.StrCannotLoadDestination;
      }
    }

    /// <summary>
    /// Can&apos;t Lock.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t Lock.
    /// </remarks>
    public string StrCannotLock
    {
      get
      {
        return Properties.Translated.Resources.StrCannotLock;
      }
    }

    /// <summary>
    /// Can&apos;t process a batch with a new file.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t process a batch with a new file.
    /// </remarks>
    public string StrCannotProcessBatchWithNewFile
    {
      get
      {
        return Properties.Translated.Resources.StrCannotProcessBatchWithNewFile;
      }
    }

    /// <summary>
    /// Can&apos;t process a new unsaved file.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t process a new unsaved file.
    /// </remarks>
    public string StrCannotProcessNewUnsavedFile
    {
      get
      {
        return Properties.Translated.Resources.StrCannotProcessNewUnsavedFile;
      }
    }

    /// <summary>
    /// The file %s could not be marked up.
    /// </summary>
    /// <remarks>
    /// English Equivalent: The file %s could not be marked up.
    /// </remarks>
    public string StrCanNotMarkupFile
    {
      // The summary shows a %s placeholder, which String.Format does not replace.
      get
      {
        return Properties.Translated.Resources.StrCanNotMarkupFile;
      }
    }

    /// <summary>
    /// Can&apos;t Overlay Pages from file because of security settings
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t Overlay Pages from file because of security settings
    /// </remarks>
    public string StrCannotOverlayPagesFromFileBecauseOfSecuritySettings
    {
      get
      {
        return Properties.Translated.Resources.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings;
      }
    }

    /// <summary>
    /// Cannot overwrite a file that has a pending change queued in the batch processor.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cannot overwrite a file that has a pending change queued in the batch processor.
    /// </remarks>
    public string StrCannotOverwriteAFileThatHasAPendingChange
    {
      get
      {
        return Properties.Translated.Resources.StrCannotOverwriteAFileThatHasAPendingChange;
      }
    }

    /// <summary>
    /// Can&apos;t Save
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t Save
    /// </remarks>
    public string StrCannotSave
    {
      get
      {
        return Properties.Translated.Resources.StrCannotSave;
      }
    }

    /// <summary>
    /// Can&apos;t Save. You don&apos;t have a lock on the tool set.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can&#39;t Save. You don&#39;t have a lock on the tool set.
    /// </remarks>
    public string StrCannotSaveYouDoNotHaveALockOnTheToolSet
    {
      get
      {
        return Properties.Translated.Resources.StrCannotSaveYouDoNotHaveALockOnTheToolSet;
      }
    }

    /// <summary>
    /// Can Print:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can Print:
    /// </remarks>
    public string StrCanPrintColon
    {
      get
      {
        return Properties.Translated.Resources.StrCanPrintColon;
      }
    }

    /// <summary>
    /// Can Save:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Can Save:
    /// </remarks>
    public string StrCanSaveColon
    {
      get
      {
        return Properties.Translated.Resources.StrCanSaveColon;
      }
    }

    /// <summary>
    /// Read-Only - Can&apos;t upload documents to Studio - Permissions denied
    /// </summary>
    /// <remarks>
    /// English Equivalent: Read-Only - Can&#39;t upload documents to Studio - Permissions denied
    /// </remarks>
    public string StrCantUploadDocumentsPermissionDenied
    {
      get
      {
        return Properties.Translated.Resources.StrCantUploadDocumentsPermissionDenied;
      }
    }

    /// <summary>
    /// Caps Lock
    /// </summary>
    /// <remarks>
    /// English Equivalent: Caps Lock
    /// </remarks>
    public string StrCapsLock
    {
      get
      {
        return Properties.Translated.Resources.StrCapsLock;
      }
    }

    /// <summary>
    /// Caps Sensitive
    /// </summary>
    /// <remarks>
    /// English Equivalent: Caps Sensitive
    /// </remarks>
    public string StrCapsSensitive
    {
      get
      {
        return Properties.Translated.Resources.StrCapsSensitive;
      }
    }

    /// <summary>
    /// Capture
    /// </summary>
    /// <remarks>
    /// English Equivalent: Capture
    /// </remarks>
    public string StrCapture
    {
      get
      {
        return Properties.Translated.Resources.StrCapture;
      }
    }

    /// <summary>
    /// Capture {0} of {1}
    /// </summary>
    /// <remarks>
    /// English Equivalent: Capture {0} of {1}
    /// </remarks>
    public string StrCaptureIndexOfTotal
    {
      // The summary shows two placeholders, {0} and {1}, so String.Format needs two arguments.
      // With only one argument it throws a FormatException.
      get
      {
        return Properties.Translated.Resources.StrCaptureIndexOfTotal;
      }
    }

    /// <summary>
    /// Capture Media Report
    /// </summary>
    /// <remarks>
    /// English Equivalent: Capture Media Report
    /// </remarks>
    public string StrCaptureMediaReportMsg
    {
      get
      {
        return Properties.Translated.Resources.StrCaptureMediaReportMsg;
      }
    }

    /// <summary>
    /// 2A&#9;Capture Media Summary
    /// </summary>
    /// <remarks>
    /// English Equivalent: 2A&#9;Capture Media Summary
    /// </remarks>
    public string StrCaptureMediaSummary
    {
      // The summary starts with a leading field and a tab character. Trimming or splitting the
      // string on whitespace changes its layout.
      get
      {
        return Properties.Translated.Resources.StrCaptureMediaSummary;
      }
    }

    /// <summary>
    /// 2A&#9;Capture Summary
    /// </summary>
    /// <remarks>
    /// English Equivalent: 2A&#9;Capture Summary
    /// </remarks>
    public string StrCaptureSummary
    {
      // The summary starts with a leading field and a tab character, as with
      // StrCaptureMediaSummary.
      get
      {
        return Properties.Translated.Resources.StrCaptureSummary;
      }
    }

    /// <summary>
    /// Case Number:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Case Number:
    /// </remarks>
    public string StrCaseNumberColon
    {
      get
      {
        return Properties.Translated.Resources.StrCaseNumberColon;
      }
    }

    /// <summary>
    /// Case Sensitive
    /// </summary>
    /// <remarks>
    /// English Equivalent: Case Sensitive
    /// </remarks>
    public string StrCaseSensitive
    {
      get
      {
        return Properties.Translated.Resources.StrCaseSensitive;
      }
    }

    /// <summary>
    /// Categories
    /// </summary>
    /// <remarks>
    /// English Equivalent: Categories
    /// </remarks>
    public string StrCategories
    {
      get
      {
        return Properties.Translated.Resources.StrCategories;
      }
    }

    /// <summary>
    /// Categories:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Categories:
    /// </remarks>
    public string StrCategoriesColon
    {
      get
      {
        return Properties.Translated.Resources.StrCategoriesColon;
      }
    }

    /// <summary>
    /// /Categories/(Context) - (\&quot;Context\&quot; is some action you are still in the middle of doing)
    /// </summary>
    /// <remarks>
    /// English Equivalent: /Categories/(Context) - (\&quot;Context\&quot; is some action you are still in the middle of doing)
    /// </remarks>
    public string StrCategoriesTemplate
    {
      get
      {
        return Properties.Translated.Resources.StrCategoriesTemplate;
      }
    }

    /// <summary>
    /// Categorize by:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Categorize by:
    /// </remarks>
    public string StrCategorizeByColon
    {
      get
      {
        return Properties.Translated.Resources.StrCategorizeByColon;
      }
    }

    /// <summary>
    /// Category
    /// </summary>
    /// <remarks>
    /// English Equivalent: Category
    /// </remarks>
    public string StrCategory
    {
      get
      {
        return Properties.Translated.Resources.StrCategory;
      }
    }

    /// <summary>
    /// Category:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Category:
    /// </remarks>
    public string StrCategoryColon
    {
      get
      {
        return Properties.Translated.Resources.StrCategoryColon;
      }
    }

    /// <summary>
    /// Cc:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cc:
    /// </remarks>
    public string StrCcColon
    {
      get
      {
        return Properties.Translated.Resources.StrCcColon;
      }
    }

    /// <summary>
    /// CCITT G4,1 bit
    /// </summary>
    /// <remarks>
    /// English Equivalent: CCITT G4,1 bit
    /// </remarks>
    public string StrCCITTG41bit
    {
      get
      {
        return Properties.Translated.Resources.StrCCITTG41bit;
      }
    }

    /// <summary>
    /// CD-Rom
    /// </summary>
    /// <remarks>
    /// English Equivalent: CD-Rom
    /// </remarks>
    public string StrCDRom
    {
      get
      {
        return Properties.Translated.Resources.StrCDRom;
      }
    }

    /// <summary>
    /// Cell
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cell
    /// </remarks>
    public string StrCell
    {
      get
      {
        return Properties.Translated.Resources.StrCell;
      }
    }

    /// <summary>
    /// Cell Errors As:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cell Errors As:
    /// </remarks>
    public string StrCellErrorsAsColon
    {
      get
      {
        return Properties.Translated.Resources.StrCellErrorsAsColon;
      }
    }

    /// <summary>
    /// Cell name
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cell name
    /// </remarks>
    public string StrCellName
    {
      get
      {
        return Properties.Translated.Resources.StrCellName;
      }
    }

    /// <summary>
    /// Cell name:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cell name:
    /// </remarks>
    public string StrCellNameColon
    {
      get
      {
        return Properties.Translated.Resources.StrCellNameColon;
      }
    }

    /// <summary>
    /// Center
    /// </summary>
    /// <remarks>
    /// English Equivalent: Center
    /// </remarks>
    public string StrCenter
    {
      get
      {
        return Properties.Translated.Resources.StrCenter;
      }
    }

    /// <summary>
    /// Center alignment
    /// </summary>
    /// <remarks>
    /// English Equivalent: Center alignment
    /// </remarks>
    public string StrCenterAlignment
    {
      get
      {
        return Properties.Translated.Resources.StrCenterAlignment;
      }
    }

    /// <summary>
    /// Center Part
    /// </summary>
    /// <remarks>
    /// English Equivalent: Center Part
    /// </remarks>
    public string StrCenterPart
    {
      get
      {
        return Properties.Translated.Resources.StrCenterPart;
      }
    }

    /// <summary>
    /// Center point:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Center point:
    /// </remarks>
    public string StrCenterPoint
    {
      get
      {
        return Properties.Translated.Resources.StrCenterPoint;
      }
    }

    /// <summary>
    /// Center the plot
    /// </summary>
    /// <remarks>
    /// English Equivalent: Center the plot
    /// </remarks>
    public string StrCenterThePlot
    {
      get
      {
        return Properties.Translated.Resources.StrCenterThePlot;
      }
    }

    /// <summary>
    /// Center window on Screen
    /// </summary>
    /// <remarks>
    /// English Equivalent: Center window on Screen
    /// </remarks>
    public string StrCenterWindowOnScreen
    {
      get
      {
        return Properties.Translated.Resources.StrCenterWindowOnScreen;
      }
    }

    /// <summary>
    /// Centimeters
    /// </summary>
    /// <remarks>
    /// English Equivalent: Centimeters
    /// </remarks>
    public string StrCentimeters
    {
      get
      {
        return Properties.Translated.Resources.StrCentimeters;
      }
    }

    /// <summary>
    /// Centimeters .:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Centimeters .:
    /// </remarks>
    public string StrCentimeters1
    {
      get
      {
        // The English text differs from StrCentimeters by a trailing ".:", so do not swap the two.
        return Properties.Translated.Resources.StrCentimeters1;
      }
    }

    /// <summary>
    /// The certifier&lt;br&gt;has a certificate&lt;br&gt;that has expired or is&lt;br&gt;not yet valid.
    /// </summary>
    /// <remarks>
    /// English Equivalent: The certifier&lt;br&gt;has a certificate&lt;br&gt;that has expired or is&lt;br&gt;not yet valid.
    /// </remarks>
    public string StrCertificateHasExpiredOrNotYetValid
    {
      // The summary contains <br> tags, so this text is meant for a control that renders that
      // markup. In a plain label the tags show as literal text.
      get
      {
        return Properties.Translated.Resources.StrCertificateHasExpiredOrNotYetValid;
      }
    }

    /// <summary>
    /// Certificates are exported. Users who wish to validate the certifier&apos;s identity&lt;br&gt;must add the certifier&apos;s certificate to their list of trusted identities.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Certificates are exported. Users who wish to validate the certifier&#39;s identity&lt;br&gt;must add the certifier&#39;s certificate to their list of trusted identities.
    /// </remarks>
    public string StrCertificatesAreExportedAllowTheRecipientsValidate
    {
      // The summary contains a <br> tag, so it shows literally unless the target control renders
      // markup.
      get
      {
        return Properties.Translated.Resources.StrCertificatesAreExportedAllowTheRecipientsValidate;
      }
    }

    /// <summary>
    /// Certification
    /// </summary>
    /// <remarks>
    /// English Equivalent: Certification
    /// </remarks>
    public string StrCertification
    {
      get
      {
        return Properties.Translated.Resources.StrCertification;
      }
    }

    /// <summary>
    /// Certification invalid: Certificate has been revoked
    /// </summary>
    /// <remarks>
    /// English Equivalent: Certification invalid: Certificate has been revoked
    /// </remarks>
    public string StrCertificationInvalidCertificateRevoked
    {
      get
      {
        return Properties.Translated.Resources.StrCertificationInvalidCertificateRevoked;
      }
    }

    /// <summary>
    /// Certification invalid: Document has been altered
    /// </summary>
    /// <remarks>
    /// English Equivalent: Certification invalid: Document has been altered
    /// </remarks>
    public string StrCertificationInvalidDocumentAltered
    {
      get
      {
        return Properties.Translated.Resources.StrCertificationInvalidDocumentAltered;
      }
    }

    /// <summary>
    /// Certify document invisible
    /// </summary>
    /// <remarks>
    /// English Equivalent: Certify document invisible
    /// </remarks>
    public string StrCertifyDocumentInvisible
    {
      get
      {
        return Properties.Translated.Resources.StrCertifyDocumentInvisible;
      }
    }

    /// <summary>
    /// Certify Document visible
    /// </summary>
    /// <remarks>
    /// English Equivalent: Certify Document visible
    /// </remarks>
    public string StrCertifyDocumentVisible
    {
      get
      {
        return Properties.Translated.Resources.StrCertifyDocumentVisible;
      }
    }

    /// <summary>
    /// Change
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change
    /// </remarks>
    public string StrChange
    {
      get
      {
        return Properties.Translated.Resources.StrChange;
      }
    }

    /// <summary>
    /// Change All
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change All
    /// </remarks>
    public string StrChangeAll
    {
      get
      {
        return Properties.Translated.Resources.StrChangeAll;
      }
    }

    /// <summary>
    /// Change Colors
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Colors
    /// </remarks>
    public string StrChangeColors
    {
      get
      {
        return Properties.Translated.Resources.StrChangeColors;
      }
    }

    /// <summary>
    /// Change colors...
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change colors...
    /// </remarks>
    public string StrChangeColorsEllipsis
    {
      get
      {
        return Properties.Translated.Resources.StrChangeColorsEllipsis;
      }
    }

    /// <summary>
    /// Changed custom column definitions
    /// </summary>
    /// <remarks>
    /// English Equivalent: Changed custom column definitions
    /// </remarks>
    public string StrChangedCustomColumns
    {
      get
      {
        return Properties.Translated.Resources.StrChangedCustomColumns;
      }
    }

    /// <summary>
    /// Change...
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change...
    /// </remarks>
    public string StrChangeEllipsis
    {
      get
      {
        return Properties.Translated.Resources.StrChangeEllipsis;
      }
    }

    /// <summary>
    /// Change file name or type
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change file name or type
    /// </remarks>
    public string StrChangeFileNameOrType
    {
      get
      {
        return Properties.Translated.Resources.StrChangeFileNameOrType;
      }
    }

    /// <summary>
    /// Change file name or type...
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change file name or type...
    /// </remarks>
    public string StrChangeFileNameOrTypeEllipsis
    {
      get
      {
        return Properties.Translated.Resources.StrChangeFileNameOrTypeEllipsis;
      }
    }

    /// <summary>
    /// Change folder
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change folder
    /// </remarks>
    public string StrChangeFolder
    {
      get
      {
        return Properties.Translated.Resources.StrChangeFolder;
      }
    }

    /// <summary>
    /// Change Media Size
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Media Size
    /// </remarks>
    public string StrChangeMediaSize
    {
      get
      {
        return Properties.Translated.Resources.StrChangeMediaSize;
      }
    }

    /// <summary>
    /// Change Multiple Colors
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Multiple Colors
    /// </remarks>
    public string StrChangeMultipleColors
    {
      get
      {
        return Properties.Translated.Resources.StrChangeMultipleColors;
      }
    }

    /// <summary>
    /// Change Name Of Profile
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Name Of Profile
    /// </remarks>
    public string StrChangeNameOfProfile
    {
      get
      {
        return Properties.Translated.Resources.StrChangeNameOfProfile;
      }
    }

    /// <summary>
    /// Change Password
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Password
    /// </remarks>
    public string StrChangePassword
    {
      get
      {
        return Properties.Translated.Resources.StrChangePassword;
      }
    }

    /// <summary>
    /// Change Password...
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Password...
    /// </remarks>
    public string StrChangePasswordEllipsis
    {
      get
      {
        return Properties.Translated.Resources.StrChangePasswordEllipsis;
      }
    }

    /// <summary>
    /// Change Permissions
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Permissions
    /// </remarks>
    public string StrChangePermissions
    {
      get
      {
        return Properties.Translated.Resources.StrChangePermissions;
      }
    }

    /// <summary>
    /// Change Permissions...
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change Permissions...
    /// </remarks>
    public string StrChangePermissionsEllipsis
    {
      get
      {
        return Properties.Translated.Resources.StrChangePermissionsEllipsis;
      }
    }

    /// <summary>
    /// Change sequence number
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change sequence number
    /// </remarks>
    public string StrChangeSequenceNumber
    {
      get
      {
        return Properties.Translated.Resources.StrChangeSequenceNumber;
      }
    }

    /// <summary>
    /// Change stamp folder
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change stamp folder
    /// </remarks>
    public string StrChangeStampFolder
    {
      get
      {
        return Properties.Translated.Resources.StrChangeStampFolder;
      }
    }

    /// <summary>
    /// Change the source page and press &apos;Scan Next&apos; to continue scanning
    /// </summary>
    /// <remarks>
    /// English Equivalent: Change the source page and press &#39;Scan Next&#39; to continue scanning
    /// </remarks>
    public string StrChangeTheSourcePageAndPressScanNextContinueScanning
    {
      get
      {
        return Properties.Translated.Resources.StrChangeTheSourcePageAndPressScanNextContinueScanning;
      }
    }

    /// <summary>
    /// Changing the document to the right of a collaborator in the group will allow both of you to share markup
    /// </summary>
    /// <remarks>
    /// English Equivalent: Changing the document to the right of a collaborator in the group will allow both of you to share markup
    /// </remarks>
    public string StrChangingTheDocumentColon
    {
      get
      {
        return Properties.Translated.Resources.StrChangingTheDocumentColon;
      }
    }

    /// <summary>
    /// Character(s):
    /// </summary>
    /// <remarks>
    /// English Equivalent: Character(s):
    /// </remarks>
    public string StrCharacters
    {
      get
      {
        return Properties.Translated.Resources.StrCharacters;
      }
    }

    /// <summary>
    /// Character spacing:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Character spacing:
    /// </remarks>
    public string StrCharacterSpacingColon
    {
      get
      {
        return Properties.Translated.Resources.StrCharacterSpacingColon;
      }
    }

    /// <summary>
    /// Chat
    /// </summary>
    /// <remarks>
    /// English Equivalent: Chat
    /// </remarks>
    public string StrChat
    {
      get
      {
        return Properties.Translated.Resources.StrChat;
      }
    }

    /// <summary>
    /// Check
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check
    /// </remarks>
    public string StrCheck
    {
      get
      {
        return Properties.Translated.Resources.StrCheck;
      }
    }

    /// <summary>
    /// Check all
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check all
    /// </remarks>
    public string StrCheckAll
    {
      get
      {
        return Properties.Translated.Resources.StrCheckAll;
      }
    }

    /// <summary>
    /// Check All
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check All
    /// </remarks>
    public string StrCheckAll1
    {
      // This key is distinct from StrCheckAll; the two differ only in capitalisation in English.
      get
      {
        return Properties.Translated.Resources.StrCheckAll1;
      }
    }

    /// <summary>
    /// Check blank
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check blank
    /// </remarks>
    public string StrCheckBlank
    {
      get
      {
        return Properties.Translated.Resources.StrCheckBlank;
      }
    }

    /// <summary>
    /// Checkbox (uncheck symbol)|This checkbox displays an &quot;X&quot; when you click it
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkbox (uncheck symbol)|This checkbox displays an &quot;X&quot; when you click it
    /// </remarks>
    public string StrCheckbox
    {
      // The summary contains a "|" separator between two parts. Callers that split on it depend on
      // that character staying in every translation.
      get
      {
        return Properties.Translated.Resources.StrCheckbox;
      }
    }

    /// <summary>
    /// Check dependencies
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check dependencies
    /// </remarks>
    public string StrCheckDependencies
    {
      get
      {
        return Properties.Translated.Resources.StrCheckDependencies;
      }
    }

    /// <summary>
    /// Checked by default
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checked by default
    /// </remarks>
    public string StrCheckedByDefault
    {
      get
      {
        return Properties.Translated.Resources.StrCheckedByDefault;
      }
    }

    /// <summary>
    /// Checked in
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checked in
    /// </remarks>
    public string StrCheckedIn
    {
      get
      {
        return Properties.Translated.Resources.StrCheckedIn;
      }
    }

    /// <summary>
    /// Checked out
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checked out
    /// </remarks>
    public string StrCheckedOut
    {
      get
      {
        return Properties.Translated.Resources.StrCheckedOut;
      }
    }

    /// <summary>
    /// Checked Out By
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checked Out By
    /// </remarks>
    public string StrCheckedOutBy
    {
      get
      {
        return Properties.Translated.Resources.StrCheckedOutBy;
      }
    }

    /// <summary>
    /// Check form calculation order (CalculationOrder.js)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check form calculation order (CalculationOrder.js)
    /// </remarks>
    public string StrCheckFormCalculationOrder
    {
      get
      {
        return Properties.Translated.Resources.StrCheckFormCalculationOrder;
      }
    }

    /// <summary>
    /// Check-in
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check-in
    /// </remarks>
    public string StrCheckin
    {
      get
      {
        return Properties.Translated.Resources.StrCheckin;
      }
    }

    /// <summary>
    /// Check in
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check in
    /// </remarks>
    public string StrCheckin1
    {
      // This is one of several check-in keys (StrCheckin, StrCheckin1, StrCheckIn3). Each returns
      // its own resource, so they are not interchangeable.
      get
      {
        return Properties.Translated.Resources.StrCheckin1;
      }
    }

    /// <summary>
    /// Check In
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check In
    /// </remarks>
    public string StrCheckIn3
    {
      get
      {
        return Properties.Translated.Resources.StrCheckIn3;
      }
    }

    /// <summary>
    /// Check in(&amp;A)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check in(&amp;A)
    /// </remarks>
    public string StrCheckInAmp
    {
      // The summary shows an ampersand before A. Menu and button controls may treat this as an
      // access-key marker and not display it.
      get
      {
        return Properties.Translated.Resources.StrCheckInAmp;
      }
    }

    /// <summary>
    /// Check-in comments (optional):
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check-in comments (optional):
    /// </remarks>
    public string StrCheckinCommentsoptionalColon
    {
      get
      {
        return Properties.Translated.Resources.StrCheckinCommentsoptionalColon;
      }
    }

    /// <summary>
    /// Checking in {0} Files
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checking in {0} Files
    /// </remarks>
    public string StrCheckingInXFiles
    {
      // The summary shows a {0} placeholder, so format it before display.
      get
      {
        return Properties.Translated.Resources.StrCheckingInXFiles;
      }
    }

    /// <summary>
    /// Checking markup data
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checking markup data
    /// </remarks>
    public string StrCheckingMarkupData
    {
      get
      {
        return Properties.Translated.Resources.StrCheckingMarkupData;
      }
    }

    /// <summary>
    /// Checking out...
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checking out...
    /// </remarks>
    public string StrCheckingOut
    {
      get
      {
        return Properties.Translated.Resources.StrCheckingOut;
      }
    }

    /// <summary>
    /// Checking Out {0}
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checking Out {0}
    /// </remarks>
    public string StrCheckingOutX
    {
      // The summary shows a {0} placeholder, so format it before display.
      get
      {
        return Properties.Translated.Resources.StrCheckingOutX;
      }
    }

    /// <summary>
    /// Checking Out {0} Files
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checking Out {0} Files
    /// </remarks>
    public string StrCheckingOutXFiles
    {
      // The summary shows a {0} placeholder, so format it before display.
      get
      {
        return Properties.Translated.Resources.StrCheckingOutXFiles;
      }
    }

    /// <summary>
    /// Checkmark
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkmark
    /// </remarks>
    public string StrCheckmark
    {
      get
      {
        return Properties.Translated.Resources.StrCheckmark;
      }
    }

    /// <summary>
    /// Check None
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check None
    /// </remarks>
    public string StrCheckNone
    {
      get
      {
        return Properties.Translated.Resources.StrCheckNone;
      }
    }

    /// <summary>
    /// Check Options
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check Options
    /// </remarks>
    public string StrCheckOptions
    {
      get
      {
        return Properties.Translated.Resources.StrCheckOptions;
      }
    }

    /// <summary>
    /// Checkout
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkout
    /// </remarks>
    public string StrCheckout
    {
      get
      {
        return Properties.Translated.Resources.StrCheckout;
      }
    }

    /// <summary>
    /// Checkout Conflict
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkout Conflict
    /// </remarks>
    public string StrCheckoutConflict
    {
      get
      {
        return Properties.Translated.Resources.StrCheckoutConflict;
      }
    }

    /// <summary>
    /// Checkout on open
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkout on open
    /// </remarks>
    public string StrCheckoutOnOpen
    {
      get
      {
        return Properties.Translated.Resources.StrCheckoutOnOpen;
      }
    }

    /// <summary>
    /// Checkout on open from hyperlinks
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkout on open from hyperlinks
    /// </remarks>
    public string StrCheckoutOnOpenFromHyperlinks
    {
      get
      {
        return Properties.Translated.Resources.StrCheckoutOnOpenFromHyperlinks;
      }
    }

    /// <summary>
    /// Check out/Open
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check out/Open
    /// </remarks>
    public string StrCheckOutOpen
    {
      get
      {
        return Properties.Translated.Resources.StrCheckOutOpen;
      }
    }

    /// <summary>
    /// Checkout Review
    /// </summary>
    /// <remarks>
    /// English Equivalent: Checkout Review
    /// </remarks>
    public string StrCheckoutReview
    {
      get
      {
        return Properties.Translated.Resources.StrCheckoutReview;
      }
    }

    /// <summary>
    /// Check server name
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check server name
    /// </remarks>
    public string StrCheckServerName
    {
      get
      {
        return Properties.Translated.Resources.StrCheckServerName;
      }
    }

    /// <summary>
    /// Check spelling
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check spelling
    /// </remarks>
    public string StrCheckSpelling
    {
      get
      {
        return Properties.Translated.Resources.StrCheckSpelling;
      }
    }

    /// <summary>
    /// Check Spelling
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check Spelling
    /// </remarks>
    public string StrCheckSpelling1
    {
      get
      {
        // This key is separate from StrCheckSpelling; only the capitalisation differs in English.
        return Properties.Translated.Resources.StrCheckSpelling1;
      }
    }

    /// <summary>
    /// Check spelling of uppercase words
    /// </summary>
    /// <remarks>
    /// English Equivalent: Check spelling of uppercase words
    /// </remarks>
    public string StrCheckSpellingOfUppercaseWords
    {
      get
      {
        return Properties.Translated.Resources.StrCheckSpellingOfUppercaseWords;
      }
    }

    /// <summary>
    /// Choice:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choice:
    /// </remarks>
    public string StrChoiceColon
    {
      get
      {
        return Properties.Translated.Resources.StrChoiceColon;
      }
    }

    /// <summary>
    /// Choice format:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choice format:
    /// </remarks>
    public string StrChoiceFormat
    {
      get
      {
        return Properties.Translated.Resources.StrChoiceFormat;
      }
    }

    /// <summary>
    /// Choices
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choices
    /// </remarks>
    public string StrChoices
    {
      get
      {
        return Properties.Translated.Resources.StrChoices;
      }
    }

    /// <summary>
    /// Choose a date range.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose a date range.
    /// </remarks>
    public string StrChooseADateRange
    {
      get
      {
        return Properties.Translated.Resources.StrChooseADateRange;
      }
    }

    /// <summary>
    /// Choose a filtering rule.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose a filtering rule.
    /// </remarks>
    public string StrChooseAFilteringRule
    {
      get
      {
        return Properties.Translated.Resources.StrChooseAFilteringRule;
      }
    }

    /// <summary>
    /// Choose a filtering value.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose a filtering value.
    /// </remarks>
    public string StrChooseAFilteringValue
    {
      get
      {
        return Properties.Translated.Resources.StrChooseAFilteringValue;
      }
    }

    /// <summary>
    /// Choose a location to save Standard Favorites
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose a location to save Standard Favorites
    /// </remarks>
    public string StrChooseALocationSaveStandardFavorites
    {
      get
      {
        return Properties.Translated.Resources.StrChooseALocationSaveStandardFavorites;
      }
    }

    /// <summary>
    /// Choose component type:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose component type:
    /// </remarks>
    public string StrChooseComponentType
    {
      get
      {
        return Properties.Translated.Resources.StrChooseComponentType;
      }
    }

    /// <summary>
    /// Choose.X
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose.X
    /// </remarks>
    public string StrChooseDot3X
    {
      get
      {
        return Properties.Translated.Resources.StrChooseDot3X;
      }
    }

    /// <summary>
    /// Choose how to Check-In each currently unopened file:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose how to Check-In each currently unopened file:
    /// </remarks>
    public string StrChooseHowCheckInEachCurrentlyUnopenedFile
    {
      get
      {
        return Properties.Translated.Resources.StrChooseHowCheckInEachCurrentlyUnopenedFile;
      }
    }

    /// <summary>
    /// Choose name
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose name
    /// </remarks>
    public string StrChooseName
    {
      get
      {
        return Properties.Translated.Resources.StrChooseName;
      }
    }

    /// <summary>
    /// Choose SharePoint Site
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose SharePoint Site
    /// </remarks>
    public string StrChooseSharePointSite
    {
      get
      {
        return Properties.Translated.Resources.StrChooseSharePointSite;
      }
    }

    /// <summary>
    /// Choose the text for the choice item in the item field. You can add more choices by clicking the &quot;Add&quot; button. You can reorder the choices using the Move &quot;Up&quot; or Move &quot;Down&quot; buttons.
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose the text for the choice item in the item field. You can add more choices by clicking the &quot;Add&quot; button. You can reorder the choices using the Move &quot;Up&quot; or Move &quot;Down&quot; buttons.
    /// </remarks>
    public string StrChooseTheTextForTheChoiceItemInTheItemFieldYou
    {
      get
      {
        return Properties.Translated.Resources.StrChooseTheTextForTheChoiceItemInTheItemFieldYou;
      }
    }

    /// <summary>
    /// Choose your Look:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose your Look:
    /// </remarks>
    public string StrChooseYourLook
    {
      get
      {
        return Properties.Translated.Resources.StrChooseYourLook;
      }
    }

    /// <summary>
    /// Choose your Profile
    /// </summary>
    /// <remarks>
    /// English Equivalent: Choose your Profile
    /// </remarks>
    public string StrChooseYourProfile
    {
      get
      {
        return Properties.Translated.Resources.StrChooseYourProfile;
      }
    }

    /// <summary>
    /// Circle
    /// </summary>
    /// <remarks>
    /// English Equivalent: Circle
    /// </remarks>
    public string StrCircle
    {
      get
      {
        return Properties.Translated.Resources.StrCircle;
      }
    }

    /// <summary>
    /// Circumference
    /// </summary>
    /// <remarks>
    /// English Equivalent: Circumference
    /// </remarks>
    public string StrCircumference
    {
      get
      {
        return Properties.Translated.Resources.StrCircumference;
      }
    }

    /// <summary>
    /// Classic Menu
    /// </summary>
    /// <remarks>
    /// English Equivalent: Classic Menu
    /// </remarks>
    public string StrClassicMenu
    {
      get
      {
        return Properties.Translated.Resources.StrClassicMenu;
      }
    }

    /// <summary>
    /// Classic Mode
    /// </summary>
    /// <remarks>
    /// English Equivalent: Classic Mode
    /// </remarks>
    public string StrClassicMode
    {
      get
      {
        return Properties.Translated.Resources.StrClassicMode;
      }
    }

    /// <summary>
    /// Clean %s (Converter Copy)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clean %s (Converter Copy)
    /// </remarks>
    public string StrCleanConverterCopy
    {
      // The summary shows a %s placeholder, which String.Format does not replace.
      get
      {
        return Properties.Translated.Resources.StrCleanConverterCopy;
      }
    }

    /// <summary>
    /// Clean %s (Converter Image)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clean %s (Converter Image)
    /// </remarks>
    public string StrCleanConverterImage
    {
      // The summary shows a %s placeholder, which String.Format does not replace.
      get
      {
        return Properties.Translated.Resources.StrCleanConverterImage;
      }
    }

    /// <summary>
    /// Cleanse Page Contents
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cleanse Page Contents
    /// </remarks>
    public string StrCleansePageContents
    {
      get
      {
        return Properties.Translated.Resources.StrCleansePageContents;
      }
    }

    /// <summary>
    /// Cleanse Pages
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cleanse Pages
    /// </remarks>
    public string StrCleansePages
    {
      get
      {
        return Properties.Translated.Resources.StrCleansePages;
      }
    }

    /// <summary>
    /// Clean Temp
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clean Temp
    /// </remarks>
    public string StrCleanTemp
    {
      get
      {
        return Properties.Translated.Resources.StrCleanTemp;
      }
    }

    /// <summary>
    /// Clear
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear
    /// </remarks>
    public string StrClear
    {
      get
      {
        return Properties.Translated.Resources.StrClear;
      }
    }

    /// <summary>
    /// Clear
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear
    /// </remarks>
    public string StrClear3
    {
      get
      {
        // This key is separate from StrClear, although the English text is identical.
        return Properties.Translated.Resources.StrClear3;
      }
    }

    /// <summary>
    /// Clear Account
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Account
    /// </remarks>
    public string StrClearAccount
    {
      get
      {
        return Properties.Translated.Resources.StrClearAccount;
      }
    }

    /// <summary>
    /// Clear Alignment
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Alignment
    /// </remarks>
    public string StrClearAlignment
    {
      get
      {
        return Properties.Translated.Resources.StrClearAlignment;
      }
    }

    /// <summary>
    /// Clear all
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear all
    /// </remarks>
    public string StrClearAll
    {
      get
      {
        return Properties.Translated.Resources.StrClearAll;
      }
    }

    /// <summary>
    /// Clear all boxes
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear all boxes
    /// </remarks>
    public string StrClearAllBoxes
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllBoxes;
      }
    }

    /// <summary>
    /// Clear All Categories
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear All Categories
    /// </remarks>
    public string StrClearAllCategories
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllCategories;
      }
    }

    /// <summary>
    /// Clear all checkmarks
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear all checkmarks
    /// </remarks>
    public string StrClearAllCheckmarks
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllCheckmarks;
      }
    }

    /// <summary>
    /// Clear All Pinned Files
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear All Pinned Files
    /// </remarks>
    public string StrClearAllPinnedFiles
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllPinnedFiles;
      }
    }

    /// <summary>
    /// Clear All Recents
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear All Recents
    /// </remarks>
    public string StrClearAllRecents
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllRecents;
      }
    }

    /// <summary>
    /// Clear all signatures?
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear all signatures?
    /// </remarks>
    public string StrClearAllSignatures
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllSignatures;
      }
    }

    /// <summary>
    /// Clear All Viewports
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear All Viewports
    /// </remarks>
    public string StrClearAllViewports
    {
      get
      {
        return Properties.Translated.Resources.StrClearAllViewports;
      }
    }

    /// <summary>
    /// Clear Batch Process
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Batch Process
    /// </remarks>
    public string StrClearBatchProcess
    {
      get
      {
        return Properties.Translated.Resources.StrClearBatchProcess;
      }
    }

    /// <summary>
    /// Clear Column Template
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Column Template
    /// </remarks>
    public string StrClearColumnTemplate
    {
      get
      {
        return Properties.Translated.Resources.StrClearColumnTemplate;
      }
    }

    /// <summary>
    /// Clear Date
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Date
    /// </remarks>
    public string StrClearDate
    {
      get
      {
        return Properties.Translated.Resources.StrClearDate;
      }
    }

    /// <summary>
    /// Clear Filters
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Filters
    /// </remarks>
    public string StrClearFilters
    {
      get
      {
        return Properties.Translated.Resources.StrClearFilters;
      }
    }

    /// <summary>
    /// Clear Global Stamps
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Global Stamps
    /// </remarks>
    public string StrClearGlobalStamps
    {
      get
      {
        return Properties.Translated.Resources.StrClearGlobalStamps;
      }
    }

    /// <summary>
    /// Clear History
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear History
    /// </remarks>
    public string StrClearHistory
    {
      get
      {
        return Properties.Translated.Resources.StrClearHistory;
      }
    }

    /// <summary>
    /// Clear Logs
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Logs
    /// </remarks>
    public string StrClearLogs
    {
      get
      {
        return Properties.Translated.Resources.StrClearLogs;
      }
    }

    /// <summary>
    /// Clear Page Numbering
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Page Numbering
    /// </remarks>
    public string StrClearPageNumbering
    {
      get
      {
        return Properties.Translated.Resources.StrClearPageNumbering;
      }
    }

    /// <summary>
    /// Clear Recent History
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Recent History
    /// </remarks>
    public string StrClearRecentHistory
    {
      get
      {
        return Properties.Translated.Resources.StrClearRecentHistory;
      }
    }

    /// <summary>
    /// Clear Recents
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Recents
    /// </remarks>
    public string StrClearRecents
    {
      get
      {
        return Properties.Translated.Resources.StrClearRecents;
      }
    }

    /// <summary>
    /// Clear Region
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Region
    /// </remarks>
    public string StrClearRegion
    {
      get
      {
        return Properties.Translated.Resources.StrClearRegion;
      }
    }

    /// <summary>
    /// Clear Rex
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Rex
    /// </remarks>
    public string StrClearRex
    {
      get
      {
        return Properties.Translated.Resources.StrClearRex;
      }
    }

    /// <summary>
    /// Clear Rooms
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Rooms
    /// </remarks>
    public string StrClearRooms
    {
      get
      {
        return Properties.Translated.Resources.StrClearRooms;
      }
    }

    /// <summary>
    /// Clear Search
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Search
    /// </remarks>
    public string StrClearSearch
    {
      get
      {
        return Properties.Translated.Resources.StrClearSearch;
      }
    }

    /// <summary>
    /// Clear Search Results
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Search Results
    /// </remarks>
    public string StrClearSearchResults
    {
      get
      {
        return Properties.Translated.Resources.StrClearSearchResults;
      }
    }

    /// <summary>
    /// Clear Selected Stamps
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Selected Stamps
    /// </remarks>
    public string StrClearSelectedStamps
    {
      get
      {
        return Properties.Translated.Resources.StrClearSelectedStamps;
      }
    }

    /// <summary>
    /// Clear Signature
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Signature
    /// </remarks>
    public string StrClearSignature
    {
      get
      {
        return Properties.Translated.Resources.StrClearSignature;
      }
    }

    /// <summary>
    /// Clear Status
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Status
    /// </remarks>
    public string StrClearStatus
    {
      get
      {
        return Properties.Translated.Resources.StrClearStatus;
      }
    }

    /// <summary>
    /// Clear ToolSet
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear ToolSet
    /// </remarks>
    public string StrClearToolSet
    {
      get
      {
        return Properties.Translated.Resources.StrClearToolSet;
      }
    }

    /// <summary>
    /// Clear Walls
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clear Walls
    /// </remarks>
    public string StrClearWalls
    {
      get
      {
        return Properties.Translated.Resources.StrClearWalls;
      }
    }

    /// <summary>
    /// Click for Wizard
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click for Wizard
    /// </remarks>
    public string StrClickForWizard
    {
      get
      {
        return Properties.Translated.Resources.StrClickForWizard;
      }
    }

    /// <summary>
    /// Click OK to apply the definitions to the Revu columns
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click OK to apply the definitions to the Revu columns
    /// </remarks>
    public string StrClickOKToApplyTheUserDefinedColumns
    {
      get
      {
        return Properties.Translated.Resources.StrClickOKToApplyTheUserDefinedColumns;
      }
    }

    /// <summary>
    /// Click OK to revert back to using only the standard columns
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click OK to revert back to using only the standard columns
    /// </remarks>
    public string StrClickOkToRevertBackToUsingOnlyTheStandardColumns
    {
      get
      {
        return Properties.Translated.Resources.StrClickOkToRevertBackToUsingOnlyTheStandardColumns;
      }
    }

    /// <summary>
    /// Click to add more hatch patterns (01.csh)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click to add more hatch patterns (01.csh)
    /// </remarks>
    public string StrClickToAddMoreHatchPatterns
    {
      get
      {
        return Properties.Translated.Resources.StrClickToAddMoreHatchPatterns;
      }
    }

    /// <summary>
    /// Click to add more line styles (acad.lin)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click to add more line styles (acad.lin)
    /// </remarks>
    public string StrClickToAddMoreLineStyles
    {
      get
      {
        return Properties.Translated.Resources.StrClickToAddMoreLineStyles;
      }
    }

    /// <summary>
    /// Click to Sign
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click to Sign
    /// </remarks>
    public string StrClickToSign
    {
      get
      {
        return Properties.Translated.Resources.StrClickToSign;
      }
    }

    /// <summary>
    /// Click to view this version
    /// </summary>
    /// <remarks>
    /// English Equivalent: Click to view this version
    /// </remarks>
    public string StrClickToViewThisVersion
    {
      get
      {
        return Properties.Translated.Resources.StrClickToViewThisVersion;
      }
    }

    /// <summary>
    /// Clockwise 90 degrees
    /// </summary>
    /// <remarks>
    /// English Equivalent: Clockwise 90 degrees
    /// </remarks>
    public string StrClockwise90Degrees
    {
      get
      {
        return Properties.Translated.Resources.StrClockwise90Degrees;
      }
    }

    /// <summary>
    /// Close
    /// </summary>
    /// <remarks>
    /// English Equivalent: Close
    /// </remarks>
    public string StrClose
    {
      get
      {
        return Properties.Translated.Resources.StrClose;
      }
    }

    /// <summary>
    /// Close all documents
    /// </summary>
    /// <remarks>
    /// English Equivalent: Close all documents
    /// </remarks>
    public string StrCloseAllDocumentsDMS
    {
      get
      {
        return Properties.Translated.Resources.StrCloseAllDocumentsDMS;
      }
    }

    /// <summary>
    /// Closed
    /// </summary>
    /// <remarks>
    /// English Equivalent: Closed
    /// </remarks>
    public string StrClosed
    {
      get
      {
        return Properties.Translated.Resources.StrClosed;
      }
    }

    /// <summary>
    /// Closed (reversed)
    /// </summary>
    /// <remarks>
    /// English Equivalent: Closed (reversed)
    /// </remarks>
    public string StrClosedReversed
    {
      get
      {
        return Properties.Translated.Resources.StrClosedReversed;
      }
    }

    /// <summary>
    /// Close files after finishing Session
    /// </summary>
    /// <remarks>
    /// English Equivalent: Close files after finishing Session
    /// </remarks>
    public string StrCloseFilesAfterFinishing
    {
      get
      {
        return Properties.Translated.Resources.StrCloseFilesAfterFinishing;
      }
    }

    /// <summary>
    /// Close Popup Note
    /// </summary>
    /// <remarks>
    /// English Equivalent: Close Popup Note
    /// </remarks>
    public string StrClosePopupNote
    {
      get
      {
        return Properties.Translated.Resources.StrClosePopupNote;
      }
    }

    /// <summary>
    /// Close SharePoint Document
    /// </summary>
    /// <remarks>
    /// English Equivalent: Close SharePoint Document
    /// </remarks>
    public string StrCloseSharePointDocument
    {
      get
      {
        return Properties.Translated.Resources.StrCloseSharePointDocument;
      }
    }

    /// <summary>
    /// Cloud
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cloud
    /// </remarks>
    public string StrCloud
    {
      get
      {
        return Properties.Translated.Resources.StrCloud;
      }
    }

    /// <summary>
    /// Cloud+ Properties
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cloud+ Properties
    /// </remarks>
    public string StrCloud9Properties
    {
      get
      {
        // The name contains 9 while the English text shows "Cloud+". The resource key is used
        // exactly as written.
        return Properties.Translated.Resources.StrCloud9Properties;
      }
    }

    /// <summary>
    /// Cloud Properties
    /// </summary>
    /// <remarks>
    /// English Equivalent: Cloud Properties
    /// </remarks>
    public string StrCloudProperties
    {
      get
      {
        return Properties.Translated.Resources.StrCloudProperties;
      }
    }

    /// <summary>
    /// cm
    /// </summary>
    /// <remarks>
    /// English Equivalent: cm
    /// </remarks>
    public string strCM
    {
      get
      {
        // This property name starts with a lowercase s, unlike its neighbours. Callers bind to it
        // as spelled, so renaming it breaks them.
        return Properties.Translated.Resources.strCM;
      }
    }

    /// <summary>
    /// C:\My Documents\...
    /// </summary>
    /// <remarks>
    /// English Equivalent: C:\My Documents\...
    /// </remarks>
    public string StrCMyDocumentsEllipsis
    {
      get
      {
        return Properties.Translated.Resources.StrCMyDocumentsEllipsis;
      }
    }

    /// <summary>
    /// C:\My Documents\...
    /// </summary>
    /// <remarks>
    /// English Equivalent: C:\My Documents\...
    /// </remarks>
    public string StrCMyDocumentsEllipsis1
    {
      get
      {
        // This key is separate from StrCMyDocumentsEllipsis, although the English text is
        // identical.
        return Properties.Translated.Resources.StrCMyDocumentsEllipsis1;
      }
    }

    /// <summary>
    /// CMYK Color Calibration
    /// </summary>
    /// <remarks>
    /// English Equivalent: CMYK Color Calibration
    /// </remarks>
    public string StrCMYKColorCalibration
    {
      get
      {
        return Properties.Translated.Resources.StrCMYKColorCalibration;
      }
    }

    /// <summary>
    /// Code:
    /// </summary>
    /// <remarks>
    /// English Equivalent: Code:
    /// </remarks>
    public string StrCode
    {
      get
      {
        return Properties.Translated.Resources.StrCode;
      }
    }

    /// <summary>
    /// Column data outside min-max range!
    /// </summary>
    /// <remarks>
    /// English Equivalent: Column data outside min-max range!
    /// </remarks>
    public string StrColDataOutsideMinMaxRange
    {
      get
      {
        return Properties.Translated.Resources.StrColDataOutsideMinMaxRange;
      }
    }

    public string StrColExistingDataOutsideRange
    {
      // This is the only property without a doc comment. Like the others, it returns the resource
      // value unchanged on each read.
      get { return Properties.Translated.Resources.StrColExistingDataOutsideRange; }
    }
  }
}
