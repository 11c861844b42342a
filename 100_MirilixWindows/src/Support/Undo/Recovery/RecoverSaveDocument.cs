/*
 * Presents documents held by the temp-save service as entries in the recovery list, alongside the
 * regular document records. ReadAll wraps every mapping returned by
 * DocumentSaveService.ReadTempFromXml, and each entry starts as Found. RecoverManager later calls
 * ExecuteRecoverStatusAction. Depending on the status then set, that reopens a copy of the saved
 * file, deletes the saved file, or does nothing.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Mirilix.Windows.Support.Undo.Recovery
{
    using Redline = Mirilix.Framework.Redline;

    internal class RecoverSaveDocument : WeakPropertyChangedNotifier, IRecoverable
    {
        private RecoverDocumentStatus _status;

        /// <summary>
        /// The setter raises the change under StatusString so the displayed text follows the
        /// status.
        /// </summary>
        public RecoverDocumentStatus Status
        {
            get => _status;
            set { _status = value; RaisePropertyChanged("StatusString"); }
        }

        /// <summary>
        /// Same mapping as in RecoverDocument; None and any unlisted value share one text.
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (Status)
                {
                    case RecoverDocumentStatus.Closed: return CoreLoc.Translated.StrClosed;
                    case RecoverDocumentStatus.Invalid: return CoreLoc.Translated.StrRecoverStatusInvalid;
                    case RecoverDocumentStatus.New: return CoreLoc.Translated.strNew;
                    case RecoverDocumentStatus.Found: return CoreLoc.Translated.StrRecoverStatusFound;
                    case RecoverDocumentStatus.NotFound: return CoreLoc.Translated.StrRecoverStatusNotFound;
                    case RecoverDocumentStatus.Remove: return CoreLoc.Translated.StrRecoverStatusRemove;
                    case RecoverDocumentStatus.Later: return CoreLoc.Translated.StrLater;
                    case RecoverDocumentStatus.None:
                    default: return CoreLoc.Translated.StrBlendModeNone;
                }
            }
        }

        public bool IsSaveDoc;

        public DocumentSaveTempMapping TempMap { get; }

        public RecoverSaveDocument(DocumentSaveTempMapping pTempMap)
        {
            TempMap = pTempMap;
            Status = RecoverDocumentStatus.Found;
        }

        public static List<IRecoverable> ReadAll()
        {
            List<IRecoverable> recoverables = new List<IRecoverable>();
            foreach (var tempMap in DocumentSaveService.ReadTempFromXml())
            {
                recoverables.Add(new RecoverSaveDocument(tempMap));
            }

            return recoverables;
        }

        /// <summary>
        /// Unlike RecoverDocument, nothing is re-read here; the entry simply returns to Found.
        /// </summary>
        public void ResetStatus()
        {
            Status = RecoverDocumentStatus.Found;
            RaisePropertyChanged("StatusString");
        }

        /// <summary>
        /// Only Found and Remove act. Under any other status, the mapping and its temp file are
        /// kept in place.
        /// </summary>
        public void ExecuteRecoverStatusAction()
        {
            switch (Status)
            {
                case RecoverDocumentStatus.Found:
                    IFileSource fileSourceFromPath = DocumentSaveService.GetFileSourceToTemp(TempMap.GuidName);
                    // The copy goes into the system temp folder under the original file's name.
                    // The fallback name is used only when GetFileName returns null, which happens
                    // for a null path.
                    IFileSource newFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory()
                        .Create(Path.Combine(Path.GetTempPath(), Path.GetFileName(TempMap.FilePath) ?? "Document1.pdf"), //should never be null, so providing alternative
                        false);
                    fileSourceFromPath.CopyFile(newFileSource, true);
                    Documents.DocumentOpenResultEnu result;
                    // CancellationToken.None is fine here because the function is called sycnhronously soon after creating the CancellationTokenSource.
                    Document document = Redline.Core.Documents.Open(newFileSource.FilePath, out result, CancellationToken.None);

                    // The original path is set whatever the open result was. Only a successful
                    // open marks the document as in a temp location and dirty.
                    document.LastKnownFilePath = TempMap.FilePath;
                    if (result == Documents.DocumentOpenResultEnu.Success)
                    {
                        document.IsTempLocation = true;
                        document.IsDirty = true;
                    }

                    // The mapping and the temp source are deleted after the open attempt whatever
                    // its result; the copy in the system temp folder remains.
                    DocumentSaveService.DeleteTempFromXml(TempMap.GuidName);
                    fileSourceFromPath.DeleteFile();

                    break;
                case RecoverDocumentStatus.Remove:
                    // Removal deletes both the mapping entry and the temp file it points to, so
                    // the entry is not offered again.
                    DocumentSaveService.DeleteTempFromXml(TempMap.GuidName);
                    DocumentSaveService.GetFileSourceToTemp(TempMap.GuidName).DeleteFile();
                    break;
            }   
        }
    }
}
