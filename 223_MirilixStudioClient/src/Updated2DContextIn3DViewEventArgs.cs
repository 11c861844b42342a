/*
 * Immutable event data describing a user's 2D context update shown in a 3D view. It carries eleven
 * values: user and session IDs, document, page and annotation numbers, two view IDs, three
 * position strings and a mode flag. All are passed to the constructor and exposed read-only. No
 * value is checked or parsed.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class Updated2DContextIn3DViewEventArgs : EventArgs
   {
      /// <summary>
      /// Arguments are stored in order, one field per parameter. Callers must pass them in exactly
      /// this order, because several adjacent ones share the type int or string and would be
      /// swapped without a compiler error.
      /// </summary>
      public Updated2DContextIn3DViewEventArgs(int pUserID,
                                               string pSessionID,
                                               int pDocumentID,
                                               int pPageIndex,
                                               int pAnnotationID,
                                               int pViewXRefID,
                                               int pViewRemoteID,
                                               string pPagePosition,
                                               string pThreeDPosition,
                                               string pCursorPosition,
                                               bool pShow2DMode)
      {
         m_oUserID = pUserID;
         m_oSessionID = pSessionID;
         m_oDocumentID = pDocumentID;
         m_oPageIndex = pPageIndex;
         m_oAnnotationID = pAnnotationID;
         m_oViewXRefID = pViewXRefID;
         m_oViewRemoteID = pViewRemoteID;
         // The page, 3D and cursor positions stay as strings; any parsing of their format happens
         // in whatever handles the event.
         m_oPagePosition = pPagePosition;
         m_oThreeDPosition = pThreeDPosition;
         m_oCursorPosition = pCursorPosition;
         m_oShow2DMode = pShow2DMode;
      }

      private readonly int m_oUserID;
      public int UserID
      {
         get { return m_oUserID; }
      }

      private readonly string m_oSessionID;
      public string SessionID
      {
         get { return m_oSessionID; }
      }

      private readonly int m_oDocumentID;
      public int DocumentID
      {
         get { return m_oDocumentID; }
      }

      private readonly int m_oPageIndex;
      public int PageIndex
      {
         get { return m_oPageIndex; }
      }

      private readonly int m_oAnnotationID;
      public int AnnotationID
      {
         get { return m_oAnnotationID; }
      }

      private readonly int m_oViewXRefID;
      public int ViewXRefID
      {
         get { return m_oViewXRefID; }
      }

      private readonly int m_oViewRemoteID;
      public int ViewRemoteID
      {
         get { return m_oViewRemoteID; }
      }

      private readonly string m_oPagePosition;
      public string PagePosition
      {
         get { return m_oPagePosition; }
      }

      private readonly string m_oThreeDPosition;
      public string ThreeDPosition
      {
         get { return m_oThreeDPosition; }
      }

      private readonly string m_oCursorPosition;
      public string CursorPosition
      {
         get { return m_oCursorPosition; }
      }

      /// <summary>
      /// Show2DMode is passed through unchanged together with the other values.
      /// </summary>
      private readonly bool m_oShow2DMode;
      public bool Show2DMode
      {
         get { return m_oShow2DMode; }
      }
   }
}
