/*
 * Immutable event payload whose seven values are set once in the constructor and exposed through
 * getters. They identify the user, session, document, page, annotation and view of an updated 3D
 * view, plus a size value.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public class ThreeDViewUpdatedEventArgs : EventArgs
	{
		private readonly int mUserID;
		private readonly string mSessionID;
		private readonly int mDocumentID;
		private readonly int mPageIndex;
		private readonly int mAnnotationID;
		private readonly int mViewID;
		private readonly int mSize;

		/// <summary>
		/// Arguments are assigned by position, and the six int parameters can be swapped without a
		/// compile error, so callers must keep this order.
		/// </summary>
		public ThreeDViewUpdatedEventArgs(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewID, int pSize)
		{
			mUserID = pUserID;
			mSessionID = pSessionID;
			mDocumentID = pDocumentID;
			mPageIndex = pPageIndex;
			mAnnotationID = pAnnotationID;
			mViewID = pViewID;
			mSize = pSize;
		}

		public int UserID
		{
			get { return mUserID; }
		}

		public string SessionID
		{
			get { return mSessionID; }
		}

		public int DocumentID
		{
			get { return mDocumentID; }
		}

		public int PageIndex
		{
			get { return mPageIndex; }
		}

		public int AnnotationID
		{
			get { return mAnnotationID; }
		}

		public int ViewID
		{
			get { return mViewID; }
		}

		public int Size
		{
			get { return mSize; }
		}
	}
}
