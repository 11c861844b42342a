/*
 * Gives the script engine access to documents through a stack whose top is the document scripts
 * act on. The constructor seeds the stack with the document the script was started against. New
 * and both Open overloads push the document they produce, so the most recently created or opened
 * one becomes active. Stamp places a stamp file onto chosen pages, first moving itself onto the
 * invoker's thread when called from another one.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Script;
using DradeZa;
using DradeZa.Handling;
using DradeZa.Stamp;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;
using System.IO;
using Mirilix.Windows.Utilities.Stamp;

namespace Mirilix.Windows.Script
{
   public class ScriptDocumentsProviderRevuModule : AScriptDocumentsProvider
   {
      #region Members
      private Documents m_oDocuments;
      /// <summary>
      /// The top entry is the active document; the constructor always pushes one entry.
      /// </summary>
      private Stack<Document> m_oDocumentStack;
      #endregion

      internal ScriptDocumentsProviderRevuModule(Documents pDocuments, Document pActiveDocument)
      {
         m_oDocuments = pDocuments;
         m_oDocumentStack = new Stack<Document>();
         m_oDocumentStack.Push(pActiveDocument);
      }

      #region Properties
      public override Documents Documents
      {
         get { return m_oDocuments; }
      }

      public override Document ActiveDocument
      {
         get
         {
            // Guards Peek, which throws on an empty Stack.
            if (m_oDocumentStack.Count == 0)
               return null;

            return m_oDocumentStack.Peek();
         }
      }
      #endregion

      #region Actions
      public override Document New(float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle)
      {
         Document oNewDocument = m_oDocuments.CreateNewDocument();
         // Inserts pPageCount pages of the given size and style at index 0 of the new document.
         oNewDocument.DocCatalog.Pages.Insert(0, pWidth, pHeight, pPageCount, pPageStyle, null);

         m_oDocuments.ActivateNewDocument(oNewDocument);

         m_oDocumentStack.Push(oNewDocument);
         return oNewDocument;
      }

      public override Document Open(string pFileName)
      {
         Documents.DocumentOpenResultEnu result;

         Document oDoc = m_oDocuments.Open(pFileName, out result);

         // Only these two results become exceptions; any other result falls through, and the
         // returned document is pushed as active.
         switch (result)
         {
            case Documents.DocumentOpenResultEnu.InvalidPassword:
               throw new Exception("Invalid Password");
            case Documents.DocumentOpenResultEnu.FileNotFound:
               throw new Exception("File Not Found");
         }

         m_oDocumentStack.Push(oDoc);
         return oDoc;
      }

      /// <summary>
      /// Same result handling as the single-argument overload, with the password passed on to
      /// Documents.Open.
      /// </summary>
      public override Document Open(string pFileName, string pPassword)
      {
         Documents.DocumentOpenResultEnu result;
         Document oDoc = m_oDocuments.Open(pFileName, pPassword, out result);
         switch (result)
         {
            case Documents.DocumentOpenResultEnu.InvalidPassword:
               throw new Exception("Invalid Password");
            case Documents.DocumentOpenResultEnu.FileNotFound:
               throw new Exception("File Not Found");
         }

         m_oDocumentStack.Push(oDoc);
         return oDoc;
      }

      public override bool Save(string pFileName, Document.SaveTypeEnum pSaveType)
      {
         return false;
      }

      public override bool Save(Document.SaveTypeEnum pSaveType)
      {
         return false;
      }

      public override bool SaveAsPDFA()
      {
         return false;
      }

      public override bool SaveAsPDFA(string pFileName)
      {
         return false;
      }

      public override bool UnlockPDFA(Document pDocument)
      {
         return false;
      }

      public override void Close()
      {
      }

      public override void CloseAll()
      {
      }

      public override void Stamp(Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, BlendModeEnum pBlendMode, List<int> pPages, bool pLocked)
      {
         // Off the invoker's thread, the call is re-sent through the invoker with identical
         // arguments and this call returns, so the stamp is applied only once, on that thread.
         if (Redline.Core.GetInvoker().InvokeRequired)
         {
            Redline.Core.GetInvoker().Invoke(new StampCommandHandler(Stamp), pDocument, pFileName, pOrigin, pX, pY, pRotation, pScale, pOpacity, pBlendMode, pPages, pLocked);
            return;
         }
         // Relative names resolve against the stamp folder, so Approved.brx becomes that folder
         // combined with Approved.brx; rooted paths are used unchanged.
         if (!Path.IsPathRooted(pFileName))
         {
            string stampFolder = StampUtil.GetStampFolder();
            pFileName = Path.Combine(stampFolder, pFileName);
         }

         StampWrapper stampToAdd = new StampWrapper(pFileName, new HandlerDocumentPassword(Revu.Application.DocumentsOnPromptPassword));
         Documents.DocumentOpenResultEnu result;
         // The stamp is opened only to read its width and height, and it is closed before anything
         // is applied. If it fails to open, no page is stamped and no error is raised.
         if (stampToAdd.Open(out result))
         {
            BBSizeF sizeBase = new BBSizeF(stampToAdd.StampWidth, stampToAdd.StampHeight);
            stampToAdd.Close();
            for (int i = 0; i < pPages.Count; i++)
            {
               // Entries in pPages are indexes into the document's page collection. Each page's
               // annotations are loaded before the stamp is applied, and each page gets its own
               // appearance built from the same base size.
               Page oPage = pDocument.DocCatalog.Pages[pPages[i]];
               oPage.Annotations.Load();
               AnnotationBRXStamp.StampAppearance stampAppearance =
                  new AnnotationBRXStamp.StampAppearance(sizeBase, pX, pY, pRotation, pScale, pOpacity, pOrigin, pBlendMode);
               AnnotationBRXStamp.ApplyStamp(oPage, pFileName, stampAppearance, pLocked, null);
            }
         }
      }
      #endregion

      #region MainThreadInvoking

      /// <summary>
      /// Matches Stamp's signature so Invoke can call back into it with the same arguments.
      /// </summary>
      private delegate void StampCommandHandler(Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, BlendModeEnum pBlendMode, List<int> pPages, bool pLocked);

      #endregion
   }
}
