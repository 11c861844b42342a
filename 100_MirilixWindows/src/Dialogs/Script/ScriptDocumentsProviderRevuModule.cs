/*
 * Supplies documents to a ScriptEngine running inside the viewer. A stack starts with the document
 * the script was launched on, and New and both Open overloads push the document they produce.
 * ActiveDocument returns the top of the stack, so later commands act on the most recent document.
 * Creating and opening go through the shared Documents collection. Stamp places stamp annotations
 * on the given pages, and it first moves itself onto the invoker's thread when the invoker says
 * that is needed.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Script;
using Mirilix.Windows.View;
using Mirilix.Windows.Tabs;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework;
using DradeZa.PDFGraphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using Mirilix.Types.Core.Enums;
using Revu = Mirilix.Windows.Revu;
using Mirilix.Framework.Tabs;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.Script
{
    using Redline = Mirilix.Framework.Redline;

    public class ScriptDocumentsProviderRevuModule : AScriptDocumentsProvider
    {
        private readonly Documents  m_oDocuments;

    	/// <summary>
    	/// The top of this stack is the script's current document, and each New or Open call pushes
    	/// onto it.
    	/// </summary>
    	private readonly System.Collections.Generic.Stack<Document> m_oDocumentStack;

    	internal ScriptDocumentsProviderRevuModule(Documents pDocuments, Document pActiveDocument)
    	{
    	    m_oDocuments = pDocuments;
    		m_oDocumentStack = new Stack<Document>();
    		m_oDocumentStack.Push(pActiveDocument);
    	}

        public override Documents Documents => m_oDocuments;

        // This is the document associated with the current highest active context in the script.
    	public override Document ActiveDocument => (m_oDocumentStack.Count == 0) ? null : m_oDocumentStack.Peek();

    	/// <summary>
    	/// Dimension info comes from the application's active document context, not from the
    	/// document at the top of the stack.
    	/// </summary>
    	public override IAnnotationDimInfo GetActiveContextDimInfo()
    	{
            return AnnotationContextDimInfo.CreateFromContext(Redline.Core.ActiveDocumentContext);
    	}

        public override Document New(float pWidth, float pHeight, int pPageCount, DradeZa.Page.PageStyleEnum pPageStyle)
        {
            var document = m_oDocuments.CreateNewDocument();

            // Inserts pPageCount pages of the given size and style at index 0 of the new document,
            // before the document is activated and pushed.
            document.DocCatalog.Pages.Insert(0, pWidth, pHeight, pPageCount, pPageStyle);
            m_oDocuments.ActivateNewDocument(document);
            
            m_oDocumentStack.Push(document);
            return document;
        }

        public override Document Open(string pFileName)
        {
            var pi_document = m_oDocuments.Open(pFileName, out var result);
            // FileNotFound and PasswordFailure become exceptions with a short message. Every other
            // result falls through, and the returned document is pushed as active.
            switch (result)
            {
                case Documents.DocumentOpenResultEnu.FileNotFound:
                    throw new Exception("File Not Found"); 
                case Documents.DocumentOpenResultEnu.PasswordFailure:
                    throw new Exception("Invalid Password");
            }
            m_oDocumentStack.Push(pi_document);
            return pi_document;
        }

        public override Document Open(string pFileName, string pPassword)
        {
            // This overload works like the single-argument one but passes the supplied password
            // and the remaining arguments to Documents.Open. Its results are handled the same way.
            var pi_document = m_oDocuments.Open(pFileName, false, out var result, pPassword, default, false);
            switch (result)
            {
                case Documents.DocumentOpenResultEnu.FileNotFound:
                    throw new Exception("File Not Found");
                case Documents.DocumentOpenResultEnu.PasswordFailure:
                    throw new Exception("Invalid Password");
            }
            m_oDocumentStack.Push(pi_document);
            return pi_document;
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

        /// <summary>
        /// This delegate matches Stamp's signature, so the invoker can call Stamp again on its own
        /// thread with the same arguments.
        /// </summary>
        private delegate void StampCommandHandler(Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY,
            float pRotation, float pScale, float pOpacity, GraphicsUtil.BlendModeEnum pBlendMode, List<int> pPages,
            bool pLocked);
        
        public override void Stamp(Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, GraphicsUtil.BlendModeEnum pBlendMode, List<int> pPages, bool pLocked)
        {
            var invoker = Redline.Core.GetInvoker();
            // By default the invoker will be null when this is called from the Logger's Dry Run
            // It's important that this happens on the UI thread since it returns a stamp wrapper
            // That references the docrender control and breaks coordination which causes stamps to be placed on the wrong page
            if (invoker != null && invoker.InvokeRequired)
            {
                // Calls Stamp again through the invoker, where InvokeRequired is false and the
                // body below runs. It then returns, so the stamp is not applied a second time on
                // this thread.
                invoker.Invoke(new StampCommandHandler(this.Stamp), pDocument, pFileName, pOrigin, pX, pY, pRotation, pScale, pOpacity, pBlendMode, pPages, pLocked);
                return;
            }

            // A relative name is resolved against the stamp folder, so "MyStamp" becomes that
            // folder joined with "MyStamp". A rooted path is used unchanged.
            if (!System.IO.Path.IsPathRooted(pFileName))
            {
                pFileName = System.IO.Path.Combine(DradeZa.Util.StampUtil.GetStampFolder(), pFileName);
            }

            var stampwrapper = new DradeZa.Stamp.StampWrapper(pFileName, Revu.Application.DocumentsOnPromptPassword);
            Documents.DocumentOpenResultEnu stampResult;
            // The stamp file is opened only to read its width and height, then closed straight
            // away. If it cannot be opened, the method returns and no page is stamped.
            if (!stampwrapper.Open(out stampResult))
            {
                return;
            }
            var stampSize = new Mirilix.Core.Graphics.BBSizeF(stampwrapper.StampWidth, stampwrapper.StampHeight);
            stampwrapper.Close();

            foreach (var pagenumber in pPages)
            {
                // Each entry in pPages is used directly as an index into the page collection. The
                // page's annotations are loaded before the stamp is applied, and every page gets
                // the same appearance values.
                var page = pDocument.DocCatalog.Pages[pagenumber];
                page.Annotations.Load();

                var appearance = new AnnotationBRXStamp.StampAppearance(stampSize, pX, pY, pRotation, pScale, pOpacity, pOrigin, pBlendMode);
                AnnotationBRXStamp.ApplyStamp(page, pFileName, appearance, pLocked);
            }
        }
    }
}
