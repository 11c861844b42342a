namespace DradeZa.PDFGraphics
{
	/// <summary>
	/// Pass this to progress objects, and they can call us when commands are being written out, when
	/// cache objects are loading from disk, etc.
	/// </summary>
	public interface IDocumentProgressUpdate
	{
		/// <summary>
		/// Set the maximum before any update, since the progress numbers are measured against it.
		/// </summary>
		void ProgressInitalize(int pMaxProgressSize);
		/// <summary>
		/// pForceUpdate pushes the update through even when it would otherwise be held back.
		/// </summary>
		void ProgressUpdateDraw(int pProgress, bool pForceUpdate);
		void ProgressUpdateLoad(int pProgress, bool pUpdateLoad);
		void ProgressReset();
	}
}
