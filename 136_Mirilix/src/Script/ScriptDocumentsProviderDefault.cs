/*
 * Provides the script-facing document operations over one DradeZa.Documents collection: creating,
 * opening, saving and closing documents, and applying stamp annotations. Operations that take no
 * document act on the active document, which is the last entry in the collection. PDF/A saving
 * runs a formatter first. If the formatter reports errors, it closes the document, deletes the
 * target file and reopens the document from its previous path. Stamping is passed to one shared
 * STA command processor, which is created lazily under a static lock.
 */
using System;
using Mirilix.Core.Utilities.GraphicsUtil;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.Stamp;
using DradeZa.Dependencies;
using DradeZa.ArchiveFormats;
using Mirilix.Utilities.Server;
using Mirilix.Utilities.Stamp;
using DradeZa.Annotations;
using Mirilix.Utilities;

namespace Mirilix.Script
{
    internal class ScriptDocumentsProviderDefault : AScriptDocumentsProvider
    {
        #region Member Variables

        /// <summary>
        /// Shared by every instance. It is created on the first Stamp call and never reset, so all
        /// stamps run through the same worker.
        /// </summary>
        private static ThreadCommandProcessor m_Processor = null;
        /// <summary>
        /// Guards both the lazy creation of m_Processor and each Execute call, so stamp commands
        /// issued from different threads run one at a time.
        /// </summary>
        private static Object m_ProcessorLock = new Object();
        private DradeZa.Documents m_Documents;

        #endregion Member Variables

        #region Constructors/Destructors

        public ScriptDocumentsProviderDefault()
        {
            m_Documents = new DradeZa.Documents();
        }

        #endregion Constructors/Destructors

        #region Properties

        public override DradeZa.Documents Documents
        {
            get { return m_Documents; }
        }

        public override DradeZa.Document ActiveDocument
        {
            get
            {
                // An empty collection gives null. Save and SaveAsPDFA call members on the result
                // directly, so they need at least one open document.
                if (m_Documents.Count == 0)
                    return null;

                // The last document in the documents collection is the active document.
                return m_Documents[m_Documents.Count - 1];
            }
        }

        #endregion Properties

        #region Functions

        public override DradeZa.Document New(float pWidth, float pHeight, int pPageCount, DradeZa.Page.PageStyleEnum pPageStyle)
        {
            DradeZa.Document document = m_Documents.CreateNewDocument();
            // Inserts pPageCount pages of the given size and style at index 0 before the document
            // is activated.
            document.DocCatalog.Pages.Insert(0, pWidth, pHeight, pPageCount, pPageStyle);
            m_Documents.ActivateNewDocument(document);

            return document;
        }

        public override DradeZa.Document Open(string pFileName)
        {
            DradeZa.Documents.DocumentOpenResultEnu result = default(DradeZa.Documents.DocumentOpenResultEnu);
            DradeZa.Document document = m_Documents.Open(pFileName, out result);
            // Only FileNotFound and PasswordFailure become exceptions; any other result returns
            // the document from Open as is.
            switch (result)
            {
                case DradeZa.Documents.DocumentOpenResultEnu.FileNotFound:
                    throw new Exception("File Not Found");
                case DradeZa.Documents.DocumentOpenResultEnu.PasswordFailure:
                    throw new Exception("Invalid Password");
                default:
                    return document;
            }
        }

        public override DradeZa.Document Open(string pFileName, string pPassword)
        {
            DradeZa.Documents.DocumentOpenResultEnu result;
            // Besides the file name, the password is the only value the caller supplies; the
            // remaining arguments are fixed literals.
            DradeZa.Document document = m_Documents.Open(pFileName, false, out result, pPassword, default, false, false);
            switch (result)
            {
                case DradeZa.Documents.DocumentOpenResultEnu.PasswordFailure:
                    throw new Exception("Invalid Password");
                case DradeZa.Documents.DocumentOpenResultEnu.FileNotFound:
                    throw new Exception("File Not Found");
                default:
                    return document;
            }
        }

        public override Boolean Save(string pFileName, DradeZa.Document.SaveTypeEnum pSaveType)
        {
            DradeZa.Document document = this.ActiveDocument;

            // ToLower makes the match case-insensitive, so "Notes.TXT" goes to SaveAsText. A name
            // with no extension gives an empty string and falls through to SaveAs.
            string extension = System.IO.Path.GetExtension(pFileName).ToLower();
            switch (extension)
            {
                case ".txt":
                    return document.SaveAsText(null, pFileName, -1);
                default:
                    return document.SaveAs(pFileName, pSaveType, -1);
            }
        }

        public override Boolean Save(DradeZa.Document.SaveTypeEnum pSaveType)
        {
            DradeZa.Document document = this.ActiveDocument;

            // A document with no unsaved changes reports success without writing anything.
            if (document.IsDirtyNoOverride == false)
                return true;

            return document.Save(pSaveType, -1);
        }

        public override Boolean SaveAsPDFA(string pFileName)
        {
            DradeZa.Document document = this.ActiveDocument;

            // The document's ToString() is used as its file path, both here and when reopening
            // after a failed format.
            string oldPath = document.ToString();
            bool hasFormattingErrors = false;
            AFormatter formatter = new FormatterPDFA1b(document);
            List<IMessageItem> messageItems = formatter.Format();
            if (messageItems != null)
            {
                foreach (IMessageItem item in messageItems)
                {
                    // OR-accumulating means one erroring item marks the whole format as failed; a
                    // null list counts as no errors.
                    hasFormattingErrors |= item.CheckForErrors();
                }
            }

            if (hasFormattingErrors)
            {
                // Closes without saving and reloads from oldPath, so the changes the formatter
                // made in memory are dropped. Any file already at pFileName is removed.
                Documents.Close(document, false);

                System.IO.File.Delete(pFileName);

                DradeZa.Documents.DocumentOpenResultEnu result = default(DradeZa.Documents.DocumentOpenResultEnu);
                Documents.Open(oldPath, out result);

                // Any result other than Success throws here, which is stricter than Open(string),
                // where only two results throw.
                if(result != DradeZa.Documents.DocumentOpenResultEnu.Success)
                    throw new InvalidOperationException(String.Format("Failed to re-open the document {0} after checking for formatting errors", oldPath));

                return false;
            }

            // Only reached when the formatter reported no errors.
            return document.SaveAsPDFA(pFileName, DradeZa.Document.SaveTypeEnum.NoXrefStm, -1);
        }

        public override Boolean SaveAsPDFA()
        {
            DradeZa.Document document = this.ActiveDocument;

            string oldPath = document.ToString();
            // Save with a different name first.  
            string tempfilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(oldPath), Guid.NewGuid().ToString() + ".pdf");

            // On failure, oldPath is left untouched, and the failure branch of SaveAsPDFA(string)
            // has already deleted the temporary file.
            if (this.SaveAsPDFA(tempfilePath))
            {
                // Close the file
                this.Close();

                // Overwrite the original
                System.IO.File.Delete(oldPath);
                // The original file is deleted first because File.Move does not overwrite an
                // existing target.
                System.IO.File.Move(tempfilePath, oldPath);

                // Reopens through Open(string), which throws for a password-protected or missing
                // file.
                this.Open(oldPath);

                return true;
            }
            else
                return false;
        }
        public override void Close()
        {
            DradeZa.Document document = this.ActiveDocument;
            // Closes whichever document is currently last in the collection.
            m_Documents.Close(document, false);
        }

        public override void CloseAll()
        {
            m_Documents.CloseAll(false, true);
        }

        /// <summary>
        /// The arguments are boxed into an array in a fixed order, and StampCommandHandler unpacks
        /// them by index. Reordering one side requires changing the other.
        /// </summary>
        public override void Stamp(DradeZa.Document pDocument, string pFileName, AnnotationBRXStamp.StampOriginEnum pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, BlendModeEnum pBlendMode, List<int> pPages, bool pLocked)
        {
            lock (m_ProcessorLock)
            {
                if (m_Processor == null)
                {
                    m_Processor = new ThreadCommandProcessor();
                    m_Processor.RegisterCommand("stamp", new ThreadCommandProcessor.TCPCommandHandler(StampCommandHandler));
                    // The worker thread is initialized as a single-threaded apartment, and every
                    // stamp command runs on it.
                    m_Processor.Initialize(System.Threading.ApartmentState.STA);
                }

                m_Processor.Execute("stamp", new object[] { 
                    pDocument, 
                    pFileName,
                    pOrigin,
                    pX,
                    pY,
                    pRotation,
                    pScale,
                    pOpacity,
                    pBlendMode,
                    pPages,
                    pLocked
                });
            }
        }

        /// <summary>
        /// Runs on the processor's thread. Value types are unboxed with exact casts, so each slot
        /// must hold the exact type Stamp put there. It always returns null.
        /// </summary>
        private static object StampCommandHandler(object[] parameters)
        {
            DradeZa.Document pDocument = parameters[0] as DradeZa.Document;
            string pFileName = parameters[1] as string;
            AnnotationBRXStamp.StampOriginEnum pOrigin = (AnnotationBRXStamp.StampOriginEnum)parameters[2];
            float pX = (float)parameters[3];
            float pY = (float)parameters[4];
            float pRotation = (float)parameters[5];
            float pScale = (float)parameters[6];
            float pOpacity = (float)parameters[7];
            BlendModeEnum pBlendMode = (BlendModeEnum)parameters[8];
            List<int> pPages = parameters[9] as List<int>;
            bool pLocked = (bool)parameters[10];


            // Relative names are resolved against the stamp folder, so "Approved.pdf" becomes
            // "<stamp folder>\Approved.pdf".
            if (!System.IO.Path.IsPathRooted(pFileName))
            {
                string stampFolder = StampUtil.GetStampFolder();
                pFileName = System.IO.Path.Combine(stampFolder, pFileName);
            }

            StampWrapper stampWrapper = new StampWrapper(pFileName);
            // If the stamp file cannot be opened, nothing is applied and no error is reported.
            if (stampWrapper.Open())
            {
                // The size is read once and the wrapper is closed before the loop, so every page
                // receives the same stamp size.
                BBSizeF stampSize = new BBSizeF(stampWrapper.StampWidth, stampWrapper.StampHeight);
                stampWrapper.Close();
                
                for (int i = 0; i < pPages.Count; i++)
                {
                    // pPages holds indexes into the document's page collection. The page's
                    // annotations are loaded before the stamp is added to them.
                    DradeZa.Page page = pDocument.DocCatalog.Pages[pPages[i]];
                    page.Annotations.Load(false);
                    AnnotationBRXStamp.ApplyStamp(page, pFileName, stampSize, pOrigin, pX, pY, pRotation, pScale, pOpacity, pBlendMode, pLocked);
                }
            }

            return null;
        }
        
        #endregion Functions
    }
}
