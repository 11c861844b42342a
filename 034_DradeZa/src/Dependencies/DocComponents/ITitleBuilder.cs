namespace DradeZa.Dependencies.DocComponents
{
	/// <summary>
	/// The document source (e.g. a DMS document) shall direct the behavior for document titles when
	/// building titles relevant to itself.
	///
	/// I.e. for a DMS, the behavior below should instruct the windowing system to show the DMS's version of
	/// the file name when displaying it, so the end-user can avoid confusion even though the underlying
	/// file might be a temp file being managed by the DMS.
	///
	/// Note the difference here between friendly and displayed names:
	///
	/// Friendy name is the documents true representation[presumably defined by its path as a Uri or local file indicator],
	/// and the DISPLAYED name might be from the file system or the DMS, and could differ from the true friendly name.
	///
	/// Note that this file path should probably be more generic, e.g. the DMSSource path can be used for any
	/// documents that are of the appropriate type
	///
	/// Also note that there are some windowing-system elements that do not work well with the current open document. Usually we will either
	/// be acting on documents indirectly (e.g. DocumentManager.SaveDocument(pFileName) rather than Document.Save() when the user is interacting via a
	/// layout item.
	///
	/// Examples in the current system are SaveCopyAs which is done indirectly/asynchronously; Comments panel, which takes a Document instance to create it's view; and Panel View, which takes a plugin creation parameter that is only given a path.
	/// Those also are generic access points into the system, these should be acceptable to use
	///
	///
	/// Note that on MacOS, titles conventionally are never to include the file extension. This is an overload that allows this.
	/// </summary>
	public interface ITitleBuilder
	{
		/// <summary>
		/// The short name as the document source wants it shown, which may differ from the file
		/// name on disk.
		/// </summary>
		string BuildShortFileName();

		/// <summary>
		/// Note that on MacOS, titles conventionally are never to include the file extension. This is the overload that reflects relatively platform conventions.
		/// </summary>
		string BuildShortFileNameWithoutExtension();
		/// <summary>
		/// pDirty lets the title mark unsaved changes.
		/// </summary>
		string BuildDocumentDisplayTitle(bool pDirty);
		string BuildFullyQualifiedFriendlyTitle();
		/// <summary>
		/// Must give different documents different identifiers even when their displayed titles
		/// match.
		/// </summary>
		string BuildUniqueDocumentIdentifier();
	}
}
