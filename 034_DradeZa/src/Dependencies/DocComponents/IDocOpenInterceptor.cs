namespace DradeZa.Dependencies.DocComponents
{
	/// <summary>
	/// Lets a document source claim a document before it is read. A false answer must never stop
	/// the normal open.
	/// </summary>
	public interface IDocOpenInterceptor
	{
		/// <summary>
		/// To be called before a document is opened [e.g. in ALoadable.Read()].
		///
		/// If the event interceptor has marked the document as its own [likely using an internal dictionary as it is created],
		/// the implementation should return true and leave the document alone.
		///
		/// If the event interceptor does NOT think the document is its own
		/// (it has no record of the file, e.g. it has not been saved to the DMS/cache yet), this should return
		/// false and leave the file like normal.
		///
		/// If the implementation withholds ownership from the document, the document reader who asked
		/// about this interception MUST still open the document and proceed with normal behavior or
		/// the user experience will be broken.
		/// </summary>
		bool OfferOpenEventInterception(string pFilenameKey);

		/// <summary>
		/// To be called before a document is opened [e.g. in AFormLoadable.Read()].
		/// DradeZa.Documents.Document is an AFormLoadable, and has a reference to
		/// pOpeningDMSDoc; Please use that overload when you can.
		///
		/// If the event interceptor has marked the document as its own [likely using an internal dictionary as it is created],
		/// the implementation should return true and leave the document alone.
		///
		/// If the event interceptor does NOT think the document is its own
		/// (it has no record of the file, e.g. it has not been saved to the DMS/cache yet), this should return
		/// false and leave the file like normal.
		///
		/// If the implementation withholds ownership from the document, the document reader who asked
		/// about this interception MUST still open the document and proceed with normal behavior or
		/// the user experience will be broken.
		/// </summary>
		bool OfferOpenEventInterception(string pFilenameKey, IDocumentSource pOpeningDMSDoc);
	}
}
