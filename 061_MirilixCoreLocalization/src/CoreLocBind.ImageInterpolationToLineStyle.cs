using System;

namespace Mirilix.Core.Localization
{
	/// <summary>
	/// Binding class for CoreLoc.
	/// </summary>
	public partial class CoreLocBind
	{
		/// <summary>
		/// String Looks like
		/// Inline Image interpolation may produce incorrect results.
		/// </summary>
		public string StrInlineImageInterpolationIssues
		{
			// Each getter reads the generated resource accessor on every call and caches nothing
			// here, so a value looked up after the UI culture changes comes from that culture's
			// table.
			get { return Properties.Resources.StrInlineImageInterpolationIssues; }
		}

		/// <summary>
		/// String Looks like
		/// In progress
		/// </summary>
		public string StrInProgress
		{
			// Screens bind to these properties by name, so renaming one breaks those bindings
			// without a build error. Bindings that fail to resolve usually show an empty value.
			get { return Properties.Resources.StrInProgress; }
		}

		/// <summary>
		/// String Looks like
		/// Input folder location
		/// </summary>
		public string StrInputFolderLocation
		{
			// There is no change notification in this class. A binding that has already read a
			// value keeps the old text after a culture switch until it is refreshed.
			get { return Properties.Resources.StrInputFolderLocation; }
		}

		/// <summary>
		/// String Looks like
		/// Input folder location...
		/// </summary>
		public string StrInputFolderLocationEllipsis
		{
			// This key is separate from StrInputFolderLocation and carries a trailing ellipsis.
			// Keep the two apart so the ellipsis form stays on the entries that use it.
			get { return Properties.Resources.StrInputFolderLocationEllipsis; }
		}

		/// <summary>
		/// String Looks like
		/// Input Form
		/// </summary>
		public string StrInputForm
		{
			get { return Properties.Resources.StrInputForm; }
		}

		/// <summary>
		/// String Looks like
		/// Input text:
		/// </summary>
		public string StrInputTextColon
		{
			get { return Properties.Resources.StrInputTextColon; }
		}

		/// <summary>
		/// String Looks like
		/// Insert
		/// </summary>
		public string StrInsert
		{
			get { return Properties.Resources.StrInsert; }
		}

		/// <summary>
		/// String Looks like
		/// Insert 3D PDF Page
		/// </summary>
		public string StrInsert3DPDFPage
		{
			get { return Properties.Resources.StrInsert3DPDFPage; }
		}

		/// <summary>
		/// String Looks like
		/// Insert blank page
		/// </summary>
		public string StrInsertBlankPage
		{
			get { return Properties.Resources.StrInsertBlankPage; }
		}

		/// <summary>
		/// String Looks like
		/// Insert:
		/// </summary>
		public string StrInsertColon
		{
			// The trailing colon is part of the resource text. Callers that add their own colon to
			// this key would show two.
			get { return Properties.Resources.StrInsertColon; }
		}

		/// <summary>
		/// String Looks like
		/// Inserted Text Properties
		/// </summary>
		public string StrInsertedTextProperties
		{
			get { return Properties.Resources.StrInsertedTextProperties; }
		}

		/// <summary>
		/// String Looks like
		/// Insert Files
		/// </summary>
		public string StrInsertFiles
		{
			get { return Properties.Resources.StrInsertFiles; }
		}

		/// <summary>
		/// String Looks like
		/// Inserting pages...
		/// </summary>
		public string StrInsertingPages
		{
			get { return Properties.Resources.StrInsertingPages; }
		}

		/// <summary>
		/// String Looks like
		/// Inserting Pages from {0}
		/// </summary>
		public string StrInsertingPagesFromX
		{
			// The text holds a "{0}" placeholder. Callers fill it with string.Format. A
			// translation without "{0}" drops the argument, and one with "{1}" or more throws
			// FormatException when given a single argument.
			get { return Properties.Resources.StrInsertingPagesFromX; }
		}

		/// <summary>
		/// String Looks like
		/// Insert as layered page
		/// </summary>
		public string StrInsertLayeredPage
		{
			get { return Properties.Resources.StrInsertLayeredPage; }
		}

		/// <summary>
		/// String Looks like
		/// Insert New
		/// </summary>
		public string StrInsertNew
		{
			get { return Properties.Resources.StrInsertNew; }
		}

		/// <summary>
		/// String Looks like
		/// Insert a page break per file
		/// </summary>
		public string StrInsertPageBreakPer
		{
			get { return Properties.Resources.StrInsertPageBreakPer; }
		}

		/// <summary>
		/// String Looks like
		/// Insert Pages
		/// </summary>
		public string StrInsertPages
		{
			get { return Properties.Resources.StrInsertPages; }
		}

		/// <summary>
		/// String Looks like
		/// Insert Pages from Scanner...
		/// </summary>
		public string StrInsertPagesFromScanner
		{
			get { return Properties.Resources.StrInsertPagesFromScanner; }
		}

		/// <summary>
		/// String Looks like
		/// Insert, Reorder or Delete Pages...
		/// </summary>
		public string StrInsertReorderDeletePages
		{
			get { return Properties.Resources.StrInsertReorderDeletePages; }
		}

		/// <summary>
		/// String Looks like
		/// Insert, Reorder or Delete Pages
		/// </summary>
		public string StrInsertReorderDeletePages1
		{
			// This key is separate from StrInsertReorderDeletePages, and its sample text has no
			// ellipsis. Each has its own entry in the resource table and its own translations.
			get { return Properties.Resources.StrInsertReorderDeletePages1; }
		}

		/// <summary>
		/// String Looks like
		/// Insert revised pages after current pages
		/// </summary>
		public string StrInsertRevisedPagesAfterCurrentPages
		{
			// This text is one of a before/after pair with
			// StrInsertRevisedPagesBeforeCurrentPages. Keep the two translations parallel so the
			// choice stays clear.
			get { return Properties.Resources.StrInsertRevisedPagesAfterCurrentPages; }
		}

		/// <summary>
		/// String Looks like
		/// Insert revised pages before current pages
		/// </summary>
		public string StrInsertRevisedPagesBeforeCurrentPages
		{
			get { return Properties.Resources.StrInsertRevisedPagesBeforeCurrentPages; }
		}

		/// <summary>
		/// String Looks like
		/// in session
		/// </summary>
		public string StrInSession
		{
			get { return Properties.Resources.StrInSession; }
		}

		/// <summary>
		/// String Looks like
		/// Inset
		/// </summary>
		public string StrInset
		{
			get { return Properties.Resources.StrInset; }
		}

		/// <summary>
		/// String Looks like
		/// Install Printer
		/// </summary>
		public string StrInstallPrinter
		{
			get { return Properties.Resources.StrInstallPrinter; }
		}

		/// <summary>
		/// String Looks like
		/// Instruction Label:
		/// </summary>
		public string StrInstructionLabel
		{
			get { return Properties.Resources.StrInstructionLabel; }
		}

		/// <summary>
		/// String Looks like
		/// Instructions
		/// </summary>
		public string StrInstructions
		{
			get { return Properties.Resources.StrInstructions; }
		}

		/// <summary>
		/// String Looks like
		/// Insufficient memory to load selected printer
		/// </summary>
		public string StrInsufficientMemoryToLoadSelectedPrinter
		{
			get { return Properties.Resources.StrInsufficientMemoryToLoadSelectedPrinter; }
		}

		/// <summary>
		/// String Looks like
		/// Interleave Pages
		/// </summary>
		public string StrInterleavePages
		{
			get { return Properties.Resources.StrInterleavePages; }
		}

		/// <summary>
		/// String Looks like
		/// Intersection:
		/// </summary>
		public string StrIntersectionColon
		{
			get { return Properties.Resources.StrIntersectionColon; }
		}

		/// <summary>
		/// String Looks like
		/// Into
		/// </summary>
		public string StrInto
		{
			get { return Properties.Resources.StrInto; }
		}

		/// <summary>
		/// String Looks like
		/// Into File...
		/// </summary>
		public string StrIntoFile
		{
			get { return Properties.Resources.StrIntoFile; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid actions scheduled
		/// </summary>
		public string StrInvalidActionsScheduled
		{
			get { return Properties.Resources.StrInvalidActionsScheduled; }
		}

		/// <summary>
		/// String Looks like
		/// Invalidate & Remove Digital Signatures
		/// </summary>
		public string StrInvalidateRemoveDigitalSignatures
		{
			get { return Properties.Resources.StrInvalidateRemoveDigitalSignatures; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid text arrangement will cause errors when saving.Continue?
		/// </summary>
		public string StrInvalidCharacterSave
		{
			// The resource key name differs from the wording of the text it returns. Bindings
			// depend on the property name, not on the text.
			get { return Properties.Resources.StrInvalidCharacterSave; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid Destination
		/// </summary>
		public string StrInvalidDestination
		{
			get { return Properties.Resources.StrInvalidDestination; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid Name
		/// </summary>
		public string StrInvalidName
		{
			get { return Properties.Resources.StrInvalidName; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid &Open Action
		/// </summary>
		public string StrInvalidOpenAction
		{
			// The "&" marks the next letter as an access key where the control honours mnemonics.
			// Elsewhere it may show as a literal ampersand.
			get { return Properties.Resources.StrInvalidOpenAction; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid Page Range
		/// </summary>
		public string StrInvalidPageRange
		{
			get { return Properties.Resources.StrInvalidPageRange; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid searches
		/// </summary>
		public string StrInvalidSearches
		{
			get { return Properties.Resources.StrInvalidSearches; }
		}

		/// <summary>
		/// String Looks like
		/// The search locations: '{0}' cannot be found.
		/// </summary>
		public string StrInvalidSearchLocations
		{
			// The placeholder '{0}' is wrapped in single quotes inside the text. Callers pass the
			// location list as the single format argument.
			get { return Properties.Resources.StrInvalidSearchLocations; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid Server Name
		/// </summary>
		public string StrInvalidServerName
		{
			get { return Properties.Resources.StrInvalidServerName; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid Server Path
		/// </summary>
		public string StrInvalidServerPath
		{
			get { return Properties.Resources.StrInvalidServerPath; }
		}

		/// <summary>
		/// String Looks like
		/// Invalid session or project name
		/// </summary>
		public string StrInvalidSessionOrProjectName
		{
			get { return Properties.Resources.StrInvalidSessionOrProjectName; }
		}

		/// <summary>
		/// String Looks like
		/// SyntaxError
		/// </summary>
		public string StrInvalidSyntax
		{
			// The resource key name differs from the wording of the text it returns. Bindings use
			// the property name, so the key stays as it is.
			get { return Properties.Resources.StrInvalidSyntax; }
		}

		/// <summary>
		/// String Looks like
		/// Inver&t
		/// </summary>
		public string StrInvert
		{
			// The "&" before the "t" marks an access key in menus that honour mnemonics.
			// Translations usually keep exactly one "&".
			get { return Properties.Resources.StrInvert; }
		}

		/// <summary>
		/// String Looks like
		/// Invitation
		/// </summary>
		public string StrInvitation
		{
			get { return Properties.Resources.StrInvitation; }
		}

		/// <summary>
		/// String Looks like
		/// Invitations have been sent.
		/// </summary>
		public string StrInvitationsHaveBeenSent
		{
			get { return Properties.Resources.StrInvitationsHaveBeenSent; }
		}

		/// <summary>
		/// String Looks like
		/// Invite People
		/// </summary>
		public string StrInvite
		{
			get { return Properties.Resources.StrInvite; }
		}

		/// <summary>
		/// String Looks like
		/// Invited
		/// </summary>
		public string StrInvited
		{
			get { return Properties.Resources.StrInvited; }
		}

		/// <summary>
		/// String Looks like
		/// Invitees
		/// </summary>
		public string StrInvitees
		{
			get { return Properties.Resources.StrInvitees; }
		}

		/// <summary>
		/// String Looks like
		/// I/O Active
		/// </summary>
		public string StrIOActive
		{
			get { return Properties.Resources.StrIOActive; }
		}

		/// <summary>
		/// String Looks like
		/// is currently locked by:
		/// </summary>
		public string StrIsCurrentlyLockedBy
		{
			// The text starts in lower case with no subject, which fits a caller that puts a name
			// in front of it. It has no placeholder, so the joining happens in calling code.
			get { return Properties.Resources.StrIsCurrentlyLockedBy; }
		}

		/// <summary>
		/// String Looks like
		/// is locked by another program. Unable to save the file.
		/// </summary>
		public string StrIsLockedByAnotherProgramUnableToSave
		{
			// The text starts in lower case and expects a file name to be joined in front of it by
			// the caller.
			get { return Properties.Resources.StrIsLockedByAnotherProgramUnableToSave; }
		}

		/// <summary>
		/// String Looks like
		/// Is not a valid email address
		/// </summary>
		public string StrIsNotAValidEmail
		{
			get { return Properties.Resources.StrIsNotAValidEmail; }
		}

		/// <summary>
		/// String Looks like
		/// Is not a valid redaction code set.
		/// </summary>
		public string StrIsNotAValidRedactionCodeSet
		{
			get { return Properties.Resources.StrIsNotAValidRedactionCodeSet; }
		}

		/// <summary>
		/// String Looks like
		/// ISO
		/// </summary>
		public string StrISO
		{
			get { return Properties.Resources.StrISO; }
		}

		/// <summary>
		/// String Looks like
		/// ISO 14289-1 (PDF/UA-1)
		/// </summary>
		public string StrIso_1
		{
			// The "_1" suffix keeps this key apart from StrISO. Both are separate entries in the
			// resource table.
			get { return Properties.Resources.StrIso_1; }
		}

		/// <summary>
		/// String Looks like
		/// is offline
		/// </summary>
		public string StrIsOffline
		{
			get { return Properties.Resources.StrIsOffline; }
		}

		/// <summary>
		/// String Looks like
		/// Isolate
		/// </summary>
		public string StrIsolate
		{
			get { return Properties.Resources.StrIsolate; }
		}

		/// <summary>
		/// String Looks like
		/// Isolate Part
		/// </summary>
		public string StrIsolatePart
		{
			get { return Properties.Resources.StrIsolatePart; }
		}

		/// <summary>
		/// String Looks like
		/// Isometric Grid (Light Blue, 1/2\")
		/// </summary>
		public string StrIsometricGridLightBlue12
		{
			// The text contains an escaped double quote for the inch mark. Resource editors must
			// keep it escaped, or the entry will not parse.
			get { return Properties.Resources.StrIsometricGridLightBlue12; }
		}

		/// <summary>
		/// String Looks like
		/// Isometric Grid (Light Blue, 1 cm)
		/// </summary>
		public string StrIsometricGridLightBlue1Cm
		{
			get { return Properties.Resources.StrIsometricGridLightBlue1Cm; }
		}

		/// <summary>
		/// String Looks like
		/// is protected. Please enter a password
		/// </summary>
		public string StrIsProtectedPleaseEnterAPassword
		{
			get { return Properties.Resources.StrIsProtectedPleaseEnterAPassword; }
		}

		/// <summary>
		/// String Looks like
		/// is read-only
		/// </summary>
		public string StrIsReadOnly
		{
			get { return Properties.Resources.StrIsReadOnly; }
		}

		/// <summary>
		/// String Looks like
		/// is read-only. You will not be able to lock, edit, or save markup on the 
		/// </summary>
		public string StrIsReadonlyYouWillNotBeAbleToLock
		{
			// The text ends with a trailing space and no object. The caller appends the rest of
			// the sentence.
			get { return Properties.Resources.StrIsReadonlyYouWillNotBeAbleToLock; }
		}

		/// <summary>
		/// String Looks like
		/// Issue Date
		/// </summary>
		public string StrIssueDate
		{
			get { return Properties.Resources.StrIssueDate; }
		}

		/// <summary>
		/// String Looks like
		/// Issued Date
		/// </summary>
		public string StrIssuedDate
		{
			get { return Properties.Resources.StrIssuedDate; }
		}

		/// <summary>
		/// String Looks like
		/// Issued Date:
		/// </summary>
		public string StrIssuedDateColon
		{
			get { return Properties.Resources.StrIssuedDateColon; }
		}

		/// <summary>
		/// String Looks like
		/// Issued By
		/// </summary>
		public string StrIssuedBy
		{
			get { return Properties.Resources.StrIssuedBy; }
		}

		/// <summary>
		/// String Looks like
		/// Issued By:
		/// </summary>
		public string StrIssuedByColon
		{
			get { return Properties.Resources.StrIssuedByColon; }
		}

		/// <summary>
		/// String Looks like
		/// Issue Description
		/// </summary>
		public string StrIssueDescription
		{
			get { return Properties.Resources.StrIssueDescription; }
		}

		/// <summary>
		/// String Looks like
		/// ID
		/// </summary>
		public string StrIssueId
		{
			// The returned text is just "ID", which is shorter than the property name suggests.
			// Screens that bind here get that short label.
			get { return Properties.Resources.StrIssueId; }
		}

		/// <summary>
		/// String Looks like
		/// Issuer
		/// </summary>
		public string StrIssuer
		{
			get { return Properties.Resources.StrIssuer; }
		}

		/// <summary>
		/// String Looks like
		/// Issues
		/// </summary>
		public string StrIssues
		{
			get { return Properties.Resources.StrIssues; }
		}

		/// <summary>
		/// String Looks like
		/// I had issues verifying that the PDF was PDF/A compliant.
		/// </summary>
		public string StrIssuesVerifingPDFA
		{
			get { return Properties.Resources.StrIssuesVerifingPDFA; }
		}

		/// <summary>
		/// String Looks like
		/// Italic
		/// </summary>
		public string StrItalic
		{
			get { return Properties.Resources.StrItalic; }
		}

		/// <summary>
		/// String Looks like
		/// Italics
		/// </summary>
		public string StrItalics
		{
			get { return Properties.Resources.StrItalics; }
		}

		/// <summary>
		/// String Looks like
		/// Item
		/// </summary>
		public string StrItem
		{
			get { return Properties.Resources.StrItem; }
		}

		/// <summary>
		/// String Looks like
		/// Item:
		/// </summary>
		public string StrItemColon
		{
			get { return Properties.Resources.StrItemColon; }
		}

		/// <summary>
		/// String Looks like
		/// Item List:
		/// </summary>
		public string StrItemListColon
		{
			get { return Properties.Resources.StrItemListColon; }
		}

		/// <summary>
		/// String Looks like
		/// Items:
		/// </summary>
		public string StrItemsColon
		{
			get { return Properties.Resources.StrItemsColon; }
		}

		/// <summary>
		/// String Looks like
		/// Items in Recent:
		/// </summary>
		public string StrItemsInRecentColon
		{
			get { return Properties.Resources.StrItemsInRecentColon; }
		}

		/// <summary>
		/// String Looks like
		/// Items in Recent Files:
		/// </summary>
		public string StrItemsInRecentFilesColon
		{
			get { return Properties.Resources.StrItemsInRecentFilesColon; }
		}

		/// <summary>
		/// String Looks like
		/// Item to Insert:
		/// </summary>
		public string StrItemToInsertColon
		{
			get { return Properties.Resources.StrItemToInsertColon; }
		}

		/// <summary>
		/// String Looks like
		/// Item Value:
		/// </summary>
		public string StrItemValueColon
		{
			get { return Properties.Resources.StrItemValueColon; }
		}

		/// <summary>
		/// String Looks like
		/// Iterative Draw - Default
		/// </summary>
		public string StrIterativeDrawDefault
		{
			get { return Properties.Resources.StrIterativeDrawDefault; }
		}

		/// <summary>
		/// String Looks like
		/// Iterative Draw - With Sweetener
		/// </summary>
		public string StrIterativeDrawWithSweetener
		{
			get { return Properties.Resources.StrIterativeDrawWithSweetener; }
		}

		/// <summary>
		/// String Looks like
		/// JavaScript
		/// </summary>
		public string StrJavaScript
		{
			get { return Properties.Resources.StrJavaScript; }
		}

		/// <summary>
		/// String Looks like
		/// JavaScript Console...
		/// </summary>
		public string StrJavaScriptConsole
		{
			get { return Properties.Resources.StrJavaScriptConsole; }
		}

		/// <summary>
		/// String Looks like
		/// JavaScript is disabled
		/// </summary>
		public string StrJavaScriptDisabled
		{
			get { return Properties.Resources.StrJavaScriptDisabled; }
		}

		/// <summary>
		/// String Looks like
		/// JavaScript Editor...
		/// </summary>
		public string StrJavaScriptEditor
		{
			get { return Properties.Resources.StrJavaScriptEditor; }
		}

		/// <summary>
		/// String Looks like
		/// JavaScript is required for Custom status. Would you like to enable it now?
		/// </summary>
		public string StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable
		{
			get { return Properties.Resources.StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable; }
		}

		/// <summary>
		/// String Looks like
		/// JBIG2
		/// </summary>
		public string StrJBIG2
		{
			get { return Properties.Resources.StrJBIG2; }
		}

		/// <summary>
		/// String Looks like
		/// Join
		/// </summary>
		public string StrJoin
		{
			get { return Properties.Resources.StrJoin; }
		}

		/// <summary>
		/// String Looks like
		/// Join &&
		/// </summary>
		public string StrJoinAmp
		{
			// The "&&" shows as one literal ampersand where mnemonics are processed. A single "&"
			// would instead underline the next letter.
			get { return Properties.Resources.StrJoinAmp; }
		}

		/// <summary>
		/// String Looks like
		/// Joined
		/// </summary>
		public string StrJoined
		{
			get { return Properties.Resources.StrJoined; }
		}

		/// <summary>
		/// String Looks like
		/// Joined session
		/// </summary>
		public string StrJoinedSession
		{
			get { return Properties.Resources.StrJoinedSession; }
		}

		/// <summary>
		/// String Looks like
		/// Joining session
		/// </summary>
		public string StrJoiningSession
		{
			get { return Properties.Resources.StrJoiningSession; }
		}

		/// <summary>
		/// String Looks like
		/// Joining Session {0}
		/// </summary>
		public string StrJoiningSessionX
		{
			// The "{0}" placeholder needs exactly one format argument from the caller, as in
			// StrJoiningX and StrJoinX below.
			get { return Properties.Resources.StrJoiningSessionX; }
		}

		/// <summary>
		/// String Looks like
		/// Joining {0}...
		/// </summary>
		public string StrJoiningX
		{
			get { return Properties.Resources.StrJoiningX; }
		}

		/// <summary>
		/// String Looks like
		/// JoinPending...
		/// </summary>
		public string StrJoinPending
		{
			get { return Properties.Resources.StrJoinPending; }
		}

		/// <summary>
		/// String Looks like
		/// Join URL
		/// </summary>
		public string StrJoinUrl
		{
			get { return Properties.Resources.StrJoinUrl; }
		}

		/// <summary>
		/// String Looks like
		/// Join {0}
		/// </summary>
		public string StrJoinX
		{
			get { return Properties.Resources.StrJoinX; }
		}

		/// <summary>
		/// String Looks like
		/// JPEG
		/// </summary>
		public string StrJpeg
		{
			get { return Properties.Resources.StrJpeg; }
		}

		/// <summary>
		/// String Looks like
		/// JPEG 2000
		/// </summary>
		public string StrJpeg2000
		{
			get { return Properties.Resources.StrJpeg2000; }
		}

		/// <summary>
		/// String Looks like
		/// JPEG2000
		/// </summary>
		public string StrJPEG2000_1
		{
			// The "_1" suffix keeps this key apart from StrJpeg2000. The two texts differ only in
			// the space before "2000".
			get { return Properties.Resources.StrJPEG2000_1; }
		}

		/// <summary>
		/// String Looks like
		/// JPEG Quality:
		/// </summary>
		public string StrJPEGQualityColon
		{
			get { return Properties.Resources.StrJPEGQualityColon; }
		}

		/// <summary>
		/// String Looks like
		/// Jump to
		/// </summary>
		public string StrJumpTo
		{
			get { return Properties.Resources.StrJumpTo; }
		}

		/// <summary>
		/// String Looks like
		/// Jump to Page
		/// </summary>
		public string StrJumpToPage
		{
			get { return Properties.Resources.StrJumpToPage; }
		}

		/// <summary>
		/// String Looks like
		/// Jump to Page:
		/// </summary>
		public string StrJumpToPageColon
		{
			get { return Properties.Resources.StrJumpToPageColon; }
		}

		/// <summary>
		/// String Looks like
		/// K
		/// </summary>
		public string StrK
		{
			get { return Properties.Resources.StrK; }
		}

		/// <summary>
		/// String Looks like
		/// KB
		/// </summary>
		public string StrKB
		{
			get { return Properties.Resources.StrKB; }
		}

		/// <summary>
		/// String Looks like
		/// Keep document checked out after checking in this version
		/// </summary>
		public string StrKeepDocumentCheckedOutAfterCheckingInThisVersion
		{
			get { return Properties.Resources.StrKeepDocumentCheckedOutAfterCheckingInThisVersion; }
		}

		/// <summary>
		/// String Looks like
		/// Key
		/// </summary>
		public string StrKey
		{
			get { return Properties.Resources.StrKey; }
		}

		/// <summary>
		/// String Looks like
		/// Key Algorithm:
		/// </summary>
		public string StrKeyAlgorithmColon
		{
			get { return Properties.Resources.StrKeyAlgorithmColon; }
		}

		/// <summary>
		/// String Looks like
		/// Keywords:
		/// </summary>
		public string StrKeywordsColon
		{
			get { return Properties.Resources.StrKeywordsColon; }
		}

		/// <summary>
		/// String Looks like
		/// Kn
		/// </summary>
		public string StrKn
		{
			// These short abbreviations are returned as they stand. No expansion happens here.
			get { return Properties.Resources.StrKn; }
		}

		/// <summary>
		/// String Looks like
		/// Kr
		/// </summary>
		public string StrKr
		{
			get { return Properties.Resources.StrKr; }
		}

		/// <summary>
		/// String Looks like
		/// Label 1
		/// </summary>
		public string StrLabel1
		{
			get { return Properties.Resources.StrLabel1; }
		}

		/// <summary>
		/// String Looks like
		/// Label 2
		/// </summary>
		public string StrLabel2
		{
			get { return Properties.Resources.StrLabel2; }
		}

		/// <summary>
		/// String Looks like
		/// Label 3
		/// </summary>
		public string StrLabel3
		{
			get { return Properties.Resources.StrLabel3; }
		}

		/// <summary>
		/// String Looks like
		/// Label Base Scale
		/// </summary>
		public string StrLabelBaseScale
		{
			get { return Properties.Resources.StrLabelBaseScale; }
		}

		/// <summary>
		/// String Looks like
		/// Label (caption:):
		/// </summary>
		public string StrLabelCaption
		{
			get { return Properties.Resources.StrLabelCaption; }
		}

		/// <summary>
		/// String Looks like
		/// Label:
		/// </summary>
		public string StrLabelColon
		{
			get { return Properties.Resources.StrLabelColon; }
		}

		/// <summary>
		/// String Looks like
		/// Label (compver):
		/// </summary>
		public string StrLabelCompver
		{
			get { return Properties.Resources.StrLabelCompver; }
		}

		/// <summary>
		/// String Looks like
		/// Label Name:
		/// </summary>
		public string StrLabelName
		{
			get { return Properties.Resources.StrLabelName; }
		}

		/// <summary>
		/// String Looks like
		/// Labels
		/// </summary>
		public string StrLabels
		{
			get { return Properties.Resources.StrLabels; }
		}

		/// <summary>
		/// String Looks like
		/// Label (serialnumber):
		/// </summary>
		public string StrLabelSerialNumber
		{
			get { return Properties.Resources.StrLabelSerialNumber; }
		}

		/// <summary>
		/// String Looks like
		/// Label (version):
		/// </summary>
		public string StrLabelVersion
		{
			get { return Properties.Resources.StrLabelVersion; }
		}

		/// <summary>
		/// String Looks like
		/// Landscape
		/// </summary>
		public string StrLandscape
		{
			get { return Properties.Resources.StrLandscape; }
		}

		/// <summary>
		/// String Looks like
		/// Landscape and Portrait Pages
		/// </summary>
		public string StrLandscapeAndPortraitPages
		{
			get { return Properties.Resources.StrLandscapeAndPortraitPages; }
		}

		/// <summary>
		/// String Looks like
		/// Landscape Pages
		/// </summary>
		public string StrLandscapePages
		{
			get { return Properties.Resources.StrLandscapePages; }
		}

		/// <summary>
		/// String Looks like
		/// Language
		/// </summary>
		public string StrLanguage
		{
			get { return Properties.Resources.StrLanguage; }
		}

		/// <summary>
		/// String Looks like
		/// Languages
		/// </summary>
		public string StrLanguages
		{
			get { return Properties.Resources.StrLanguages; }
		}

		/// <summary>
		/// String Looks like
		/// Language:
		/// </summary>
		public string StrLanguageColon
		{
			get { return Properties.Resources.StrLanguageColon; }
		}

		/// <summary>
		/// String Looks like
		/// Large
		/// </summary>
		public string StrLarge
		{
			get { return Properties.Resources.StrLarge; }
		}

		/// <summary>
		/// String Looks like
		/// Large+.
		/// </summary>
		public string StrLargeDot
		{
			get { return Properties.Resources.StrLargeDot; }
		}

		/// <summary>
		/// String Looks like
		/// Zoom to 
		/// </summary>
		public string StrLargerPreview
		{
			// The text ends with a trailing space, and the caller appends the zoom target.
			// Translators must keep that space, or the joined words run together.
			get { return Properties.Resources.StrLargerPreview; }
		}

		/// <summary>
		/// String Looks like
		/// Last Checked: 
		/// </summary>
		public string StrLastChecked
		{
			// The text ends with a trailing space, and the caller appends the value after the
			// colon.
			get { return Properties.Resources.StrLastChecked; }
		}

		/// <summary>
		/// String Looks like
		/// Last Modified
		/// </summary>
		public string StrLastModified
		{
			get { return Properties.Resources.StrLastModified; }
		}

		/// <summary>
		/// String Looks like
		/// Last Modified:
		/// </summary>
		public string StrLastModifiedColon
		{
			get { return Properties.Resources.StrLastModifiedColon; }
		}

		/// <summary>
		/// String Looks like
		/// Last Month
		/// </summary>
		public string StrLastMonth
		{
			get { return Properties.Resources.StrLastMonth; }
		}

		/// <summary>
		/// String Looks like
		/// Last saved folder
		/// </summary>
		public string StrLastSavedFolder
		{
			get { return Properties.Resources.StrLastSavedFolder; }
		}

		/// <summary>
		/// String Looks like
		/// Last Updated:
		/// </summary>
		public string StrLastUpdatedColon
		{
			get { return Properties.Resources.StrLastUpdatedColon; }
		}

		/// <summary>
		/// String Looks like
		/// Later
		/// </summary>
		public string StrLater
		{
			get { return Properties.Resources.StrLater; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 1:
		/// </summary>
		public string StrLayer1Colon
		{
			get { return Properties.Resources.StrLayer1Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 2:
		/// </summary>
		public string StrLayer2Colon
		{
			get { return Properties.Resources.StrLayer2Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 3:
		/// </summary>
		public string StrLayer3Colon
		{
			get { return Properties.Resources.StrLayer3Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 4:
		/// </summary>
		public string StrLayer4Colon
		{
			get { return Properties.Resources.StrLayer4Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 5:
		/// </summary>
		public string StrLayer5Colon
		{
			get { return Properties.Resources.StrLayer5Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 6:
		/// </summary>
		public string StrLayer6Colon
		{
			get { return Properties.Resources.StrLayer6Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer 7:
		/// </summary>
		public string StrLayer7Colon
		{
			get { return Properties.Resources.StrLayer7Colon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer:
		/// </summary>
		public string StrLayerColon
		{
			get { return Properties.Resources.StrLayerColon; }
		}

		/// <summary>
		/// String Looks like
		/// Layer Pages
		/// </summary>
		public string StrLayerPages
		{
			get { return Properties.Resources.StrLayerPages; }
		}

		/// <summary>
		/// String Looks like
		/// Layer Properties
		/// </summary>
		public string StrLayerProperties
		{
			get { return Properties.Resources.StrLayerProperties; }
		}

		/// <summary>
		/// String Looks like
		/// Layers
		/// </summary>
		public string StrLayers
		{
			get { return Properties.Resources.StrLayers; }
		}

		/// <summary>
		/// String Looks like
		/// Layers &&
		/// </summary>
		public string StrLayersBookmarks
		{
			// The "&&" shows as a literal ampersand, and the rest of the label is appended by the
			// caller.
			get { return Properties.Resources.StrLayersBookmarks; }
		}

		/// <summary>
		/// String Looks like
		/// Layers:
		/// </summary>
		public string StrLayersColon
		{
			get { return Properties.Resources.StrLayersColon; }
		}

		/// <summary>
		/// String Looks like
		/// Layers Flattened
		/// </summary>
		public string StrLayersFlattened
		{
			get { return Properties.Resources.StrLayersFlattened; }
		}

		/// <summary>
		/// String Looks like
		/// Layer + Page
		/// </summary>
		public string StrLayersPlusPage
		{
			get { return Properties.Resources.StrLayersPlusPage; }
		}

		/// <summary>
		/// String Looks like
		/// Layers Used
		/// </summary>
		public string StrLayersUsed
		{
			get { return Properties.Resources.StrLayersUsed; }
		}

		/// <summary>
		/// String Looks like
		/// Layout
		/// </summary>
		public string StrLayout
		{
			get { return Properties.Resources.StrLayout; }
		}

		/// <summary>
		/// String Looks like
		/// Layout:
		/// </summary>
		public string StrLayoutColon
		{
			get { return Properties.Resources.StrLayoutColon; }
		}

		/// <summary>
		/// String Looks like
		/// Layout Name (for current/selected tabs)
		/// </summary>
		public string StrLayoutNameForCurrentTabsSelectedTabs
		{
			get { return Properties.Resources.StrLayoutNameForCurrentTabsSelectedTabs; }
		}

		/// <summary>
		/// String Looks like
		/// Layout Name Only
		/// </summary>
		public string StrLayoutNameOnly
		{
			get { return Properties.Resources.StrLayoutNameOnly; }
		}

		/// <summary>
		/// String Looks like
		/// Layout&s
		/// </summary>
		public string StrLayouts
		{
			// The "&" before the "s" marks an access key. StrLayouts1 holds the same word without
			// a mnemonic.
			get { return Properties.Resources.StrLayouts; }
		}

		/// <summary>
		/// String Looks like
		/// Layouts
		/// </summary>
		public string StrLayouts1
		{
			get { return Properties.Resources.StrLayouts1; }
		}

		/// <summary>
		/// String Looks like
		/// Layouts...
		/// </summary>
		public string StrLayoutsEllipsis
		{
			get { return Properties.Resources.StrLayoutsEllipsis; }
		}

		/// <summary>
		/// String Looks like
		/// Layout Tab
		/// </summary>
		public string StrLayoutTab
		{
			get { return Properties.Resources.StrLayoutTab; }
		}

		/// <summary>
		/// String Looks like
		/// Leaf Color:
		/// </summary>
		public string StrLeafColorColon
		{
			get { return Properties.Resources.StrLeafColorColon; }
		}

		/// <summary>
		/// String Looks like
		/// Learn more
		/// </summary>
		public string StrLearnMore
		{
			get { return Properties.Resources.StrLearnMore; }
		}

		/// <summary>
		/// String Looks like
		/// Leave
		/// </summary>
		public string StrLeave
		{
			get { return Properties.Resources.StrLeave; }
		}

		/// <summary>
		/// String Looks like
		/// Leave Markups on Existing Layer
		/// </summary>
		public string StrLeaveMarkupsOnExistingLayer
		{
			get { return Properties.Resources.StrLeaveMarkupsOnExistingLayer; }
		}

		/// <summary>
		/// String Looks like
		/// Leave session
		/// </summary>
		public string StrLeaveSession
		{
			get { return Properties.Resources.StrLeaveSession; }
		}

		/// <summary>
		/// String Looks like
		/// You are uploading documents to this session. Leaving the session will cancel the upload.
		/// </summary>
		public string StrLeaveSessionWhileUploading
		{
			get { return Properties.Resources.StrLeaveSessionWhileUploading; }
		}

		/// <summary>
		/// String Looks like
		/// Left Alignment
		/// </summary>
		public string StrLeftAlignment
		{
			get { return Properties.Resources.StrLeftAlignment; }
		}

		/// <summary>
		/// String Looks like
		/// Left:
		/// </summary>
		public string StrLeftColon
		{
			get { return Properties.Resources.StrLeftColon; }
		}

		/// <summary>
		/// String Looks like
		/// Left:
		/// </summary>
		public string StrLeftColon2
		{
			// This entry has the same sample text as StrLeftColon but is a separate key, so each
			// can be translated differently.
			get { return Properties.Resources.StrLeftColon2; }
		}

		/// <summary>
		/// String Looks like
		/// Left Session
		/// </summary>
		public string StrLeftSession
		{
			get { return Properties.Resources.StrLeftSession; }
		}

		/// <summary>
		/// String Looks like
		/// Legal
		/// </summary>
		public string StrLegal
		{
			get { return Properties.Resources.StrLegal; }
		}

		/// <summary>
		/// String Looks like
		/// Legend Column
		/// </summary>
		public string StrLegendColumn
		{
			get { return Properties.Resources.StrLegendColumn; }
		}

		/// <summary>
		/// String Looks like
		/// lei
		/// </summary>
		public string StrLei
		{
			get { return Properties.Resources.StrLei; }
		}

		/// <summary>
		/// String Looks like
		/// Length is formatted incorrectly
		/// </summary>
		public string StrLengthFormatedIncorrectly
		{
			get { return Properties.Resources.StrLengthFormatedIncorrectly; }
		}

		/// <summary>
		/// String Looks like
		/// Length Measurement Properties
		/// </summary>
		public string StrLengthMeasurementProperties
		{
			get { return Properties.Resources.StrLengthMeasurementProperties; }
		}

		/// <summary>
		/// String Looks like
		/// Letter
		/// </summary>
		public string StrLetter
		{
			get { return Properties.Resources.StrLetter; }
		}

		/// <summary>
		/// String Looks like
		/// Library Folder:
		/// </summary>
		public string StrLibraryFolderColon
		{
			get { return Properties.Resources.StrLibraryFolderColon; }
		}

		/// <summary>
		/// String Looks like
		/// Library Site:
		/// </summary>
		public string StrLibrarySiteColon
		{
			get { return Properties.Resources.StrLibrarySiteColon; }
		}

		/// <summary>
		/// String Looks like
		/// I have a licensing and registration support inquiry.
		/// </summary>
		public string StrLicensingAndRegistrationSupportInquiry
		{
			get { return Properties.Resources.StrLicensingAndRegistrationSupportInquiry; }
		}

		/// <summary>
		/// String Looks like
		/// Lifetime of project
		/// </summary>
		public string StrLifetimeOfProject
		{
			get { return Properties.Resources.StrLifetimeOfProject; }
		}

		/// <summary>
		/// String Looks like
		/// Light
		/// </summary>
		public string StrLight
		{
			get { return Properties.Resources.StrLight; }
		}

		/// <summary>
		/// String Looks like
		/// Lighting
		/// </summary>
		public string StrLighting
		{
			get { return Properties.Resources.StrLighting; }
		}

		/// <summary>
		/// String Looks like
		/// Lighting:
		/// </summary>
		public string StrLightingColon
		{
			get { return Properties.Resources.StrLightingColon; }
		}

		/// <summary>
		/// String Looks like
		/// Load Lighting From File...
		/// </summary>
		public string StrLightingFromFile
		{
			get { return Properties.Resources.StrLightingFromFile; }
		}

		/// <summary>
		/// String Looks like
		/// Lighting Scheme:
		/// </summary>
		public string StrLightingSchemeColon
		{
			get { return Properties.Resources.StrLightingSchemeColon; }
		}

		/// <summary>
		/// String Looks like
		/// Limit By Selection
		/// </summary>
		public string StrLimitBySelection
		{
			get { return Properties.Resources.StrLimitBySelection; }
		}

		/// <summary>
		/// String Looks like
		/// Limit of
		/// </summary>
		public string StrLimitOf
		{
			get { return Properties.Resources.StrLimitOf; }
		}

		/// <summary>
		/// String Looks like
		/// Line
		/// </summary>
		public string StrLine
		{
			get { return Properties.Resources.StrLine; }
		}

		/// <summary>
		/// String Looks like
		/// Line:
		/// </summary>
		public string StrLineColon
		{
			get { return Properties.Resources.StrLineColon; }
		}

		/// <summary>
		/// String Looks like
		/// Line Color
		/// </summary>
		public string StrLineColor
		{
			get { return Properties.Resources.StrLineColor; }
		}

		/// <summary>
		/// String Looks like
		/// Line Color:
		/// </summary>
		public string StrLineColorColon
		{
			get { return Properties.Resources.StrLineColorColon; }
		}

		/// <summary>
		/// String Looks like
		/// Line composition - dash
		/// </summary>
		public string StrLineCompDash
		{
			get { return Properties.Resources.StrLineCompDash; }
		}

		/// <summary>
		/// String Looks like
		/// Line composition - dot
		/// </summary>
		public string StrLineCompDot
		{
			get { return Properties.Resources.StrLineCompDot; }
		}

		/// <summary>
		/// String Looks like
		/// Line composition - space
		/// </summary>
		public string StrLineCompSpace
		{
			get { return Properties.Resources.StrLineCompSpace; }
		}

		/// <summary>
		/// String Looks like
		/// Line composition - vector
		/// </summary>
		public string StrLineCompVector
		{
			get { return Properties.Resources.StrLineCompVector; }
		}

		/// <summary>
		/// String Looks like
		/// Line End
		/// </summary>
		public string StrLineEnd
		{
			get { return Properties.Resources.StrLineEnd; }
		}

		/// <summary>
		/// String Looks like
		/// Line Merge
		/// </summary>
		public string StrLineMerge
		{
			get { return Properties.Resources.StrLineMerge; }
		}

		/// <summary>
		/// String Looks like
		/// Line Number
		/// </summary>
		public string StrLineNumber
		{
			get { return Properties.Resources.StrLineNumber; }
		}

		/// <summary>
		/// String Looks like
		/// Line Number 1 : n:
		/// </summary>
		public string StrLineNumber1nColon
		{
			get { return Properties.Resources.StrLineNumber1nColon; }
		}

		/// <summary>
		/// String Looks like
		/// Line Preview
		/// </summary>
		public string StrLinePreview
		{
			get { return Properties.Resources.StrLinePreview; }
		}

		/// <summary>
		/// String Looks like
		/// Line Properties
		/// </summary>
		public string StrLineProperties
		{
			get { return Properties.Resources.StrLineProperties; }
		}

		/// <summary>
		/// String Looks like
		/// Lines
		/// </summary>
		public string StrLines
		{
			get { return Properties.Resources.StrLines; }
		}

		/// <summary>
		/// String Looks like
		/// Line set already exists.  Would you like to overwrite the current Line set?
		/// </summary>
		public string StrLineSetAlreadyExistsWouldYouLikeToOverwrite
		{
			get { return Properties.Resources.StrLineSetAlreadyExistsWouldYouLikeToOverwrite; }
		}

		/// <summary>
		/// String Looks like
		/// Line set already loaded
		/// </summary>
		public string StrLineSetAlreadyLoaded
		{
			get { return Properties.Resources.StrLineSetAlreadyLoaded; }
		}

		/// <summary>
		/// String Looks like
		/// Line Space:
		/// </summary>
		public string StrLineSpaceColon
		{
			get { return Properties.Resources.StrLineSpaceColon; }
		}

		/// <summary>
		/// String Looks like
		/// Line Start
		/// </summary>
		public string StrLineStart
		{
			get { return Properties.Resources.StrLineStart; }
		}

		/// <summary>
		/// String Looks like
		/// Line Style
		/// </summary>
		public string StrLineStyle
		{
			get { return Properties.Resources.StrLineStyle; }
		}

		/// <summary>
		/// String Looks like
		/// Line Style - Dashed 1
		/// </summary>
		public string StrLineStyleDashed1
		{
			get { return Properties.Resources.StrLineStyleDashed1; }
		}

		/// <summary>
		/// String Looks like
		/// Line Style - Dashed 2
		/// </summary>
		public string StrLineStyleDashed2
		{
			get { return Properties.Resources.StrLineStyleDashed2; }
		}

		/// <summary>
		/// String Looks like
		/// Line Style - Dashed 3
		/// </summary>
		public string StrLineStyleDashed3
		{
			get { return Properties.Resources.StrLineStyleDashed3; }
		}

		/// <summary>
		/// String Looks like
		/// Line Style - DK Red
		/// </summary>
		public string StrLineStyleDashed4
		{
			// This value comes from its own resource key. The numbering of the dashed-style
			// properties does not tie it to the texts of the entries before it.
			get { return Properties.Resources.StrLineStyleDashed4; }
		}

	}
}
