/*
 * Event payload that carries only the ID of the document whose sequences were updated.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public class SequencesUpdatedEventArgs : EventArgs
	{
		private readonly int mDocumentID;

		public SequencesUpdatedEventArgs( int pDocumentID )
		{
			mDocumentID = pDocumentID;
		}

		public int DocumentID
		{
			get { return mDocumentID; }
		}
	}
}
