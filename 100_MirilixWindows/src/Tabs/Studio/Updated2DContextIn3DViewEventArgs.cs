/*
 * Immutable payload of eleven values, set once by the constructor, that tie a 2D context to a 3D
 * view. It holds the user, session, document, page and annotation, two view IDs, three positions
 * stored as strings, and a flag for 2D mode.
 */
using Mirilix.Windows.Tabs.Studio;
using System;

namespace Mirilix.Windows.Tabs.Studio
{
	public class Updated2DContextIn3DViewEventArgs : EventArgs
	{
		private readonly int mUserID;
		private readonly string mSessionID;
		private readonly int mDocumentID;
		private readonly int mPageIndex;
		private readonly int mAnnotationID;
		private readonly int mViewXRefID;
		private readonly int mViewRemoteID;
		private readonly string mPagePosition;
		private readonly string mThreeDPosition;
		private readonly string mCursorPosition;
		private readonly bool mShow2DMode;

		/// <summary>
		/// Arguments are assigned by position. The six int and four string parameters can be
		/// swapped without a compile error, so callers must keep this exact order.
		/// </summary>
		public Updated2DContextIn3DViewEventArgs(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewXRefID, int pViewRemoteID, string pPagePosition, string pThreeDPosition, string pCursorPosition, bool pShow2DMode)
		{
			mUserID = pUserID;
			mSessionID = pSessionID;
			mDocumentID = pDocumentID;
			mPageIndex = pPageIndex;
			mAnnotationID = pAnnotationID;
			mViewXRefID = pViewXRefID;
			mViewRemoteID = pViewRemoteID;
			mPagePosition = pPagePosition;
			mThreeDPosition = pThreeDPosition;
			mCursorPosition = pCursorPosition;
			mShow2DMode = pShow2DMode;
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

		public int ViewXRefID
		{
			get { return mViewXRefID; }
		}

		public int ViewRemoteID
		{
			get { return mViewRemoteID; }
		}

		/// <summary>
		/// Positions are stored as plain strings; the class does no parsing or validation of them.
		/// </summary>
		public string PagePosition
		{
			get { return mPagePosition; }
		}

		public string ThreeDPosition
		{
			get { return mThreeDPosition; }
		}

		public string CursorPosition
		{
			get { return mCursorPosition; }
		}

		public bool Show2DMode
		{
			get { return mShow2DMode; }
		}
	}
}
