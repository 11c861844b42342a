/*
 * Represents one open PDF document and drives its whole life cycle. It opens a file, stream or
 * shared-memory source, reads the header, cross-reference list and trailer, rebuilds a damaged
 * file when parsing fails, and then builds the catalog and document info. Edits go through
 * MarkModified, AddObject and DeleteXRef: these take the xref lock, turn the trailer into an
 * update section in PrepareUpdate, record the change in the open DocumentTransaction and raise
 * dirty notifications. Saving either appends an incremental section to the existing file
 * (SaveInternal) or rewrites and reopens the whole file (Publish); both hold the save lock and run
 * between ProcessSave and ProcessSaved. The same object also owns the current and pending security
 * handlers with their undo and redo stacks, the page-layout size cache used by the viewer, and the
 * priority lock for page drawing. It further handles comment import and export as XML or FDF,
 * revision revert, signing and the JavaScript context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Utilities;
using Mirilix.Utilities.Stamp;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Cryptography;

using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.View;
using Redline = Mirilix.Framework.Redline;

using DradeZa.Util;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fixer;
using DradeZa.FDF;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.PDFPrinting;
using DradeZa.Remote;
using DradeZa.Sequences;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.DrawImage;

using Mirilix.JavaScript;
using Mirilix.Properties;
using DradeZa.Annotations.Status;

namespace DradeZa
{

    #region event handlers
    /// <summary>
    /// Every constructor is internal or private, so instances come only from the owning Documents
    /// collection or from this class itself. CompareTo orders documents by display FileName, so
    /// sorted lists read alphabetically.
    /// </summary>
    public class Document : IComparable<Document>
    {
        #region static
        public static int KILL_COUNT = -1;
        /// <summary>
        /// A document counts as loaded only when it exists, still has a catalog (Reset and Close
        /// set the catalog to null) and is not being closed. The &amp;&amp; chain short-circuits,
        /// so a null argument returns false before any member is read.
        /// </summary>
        public static bool IsLoaded(Document pDocument)
        {
            bool lLoaded = true;

            lLoaded = lLoaded && pDocument != null;
            lLoaded = lLoaded && pDocument.DocCatalog != null;
            lLoaded = lLoaded && !pDocument.IsClosing;

            return lLoaded;
        }
        #endregion

        #region vars
        /// <summary>
        /// DeleteTempFile skips any temp file whose path ends with this name, so a document opened
        /// from the copy-buffer file keeps that file on disk after saving or closing.
        /// </summary>
        public const string COPY_BUFFER_FILE_NAME = "CopyBuffer.pdf";
        #region event handlers
        /// <summary>
        /// Backing delegate for OnAnnotationRefresh. DoAnnotationRefresh reads it directly; only
        /// the lock-free accessors below change it.
        /// </summary>
        private HandlerAnnotation mfOnAnnotationRefresh;
        /// <summary>
        /// Explicit add and remove accessors replace the compiler-generated ones, so handlers can
        /// be attached or detached from any thread without taking a lock.
        /// </summary>
        public event HandlerAnnotation OnAnnotationRefresh
        {
            add
            {
                // Compare-and-swap loop. The new handler is combined into a snapshot of the field,
                // and the result is stored only if the field still holds that snapshot. If another
                // thread changed the field in between, CompareExchange returns the newer delegate;
                // that becomes the next snapshot and the combine is retried.
                HandlerAnnotation lTentative = mfOnAnnotationRefresh;
                while (true)
                {
                    HandlerAnnotation lGiven = lTentative;
                    HandlerAnnotation lCombined = ((HandlerAnnotation)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnAnnotationRefresh, lCombined, lGiven);
                    // Equality means the swap happened. A different value means another subscriber
                    // won the race, and the loop runs again with lTentative already holding the
                    // fresh delegate.
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Same retry loop, but with Delegate.Remove. Removing a handler that was never
                // added leaves the delegate unchanged, so the swap still succeeds and the loop
                // ends.
                HandlerAnnotation lTentative = mfOnAnnotationRefresh;
                while (true)
                {
                    HandlerAnnotation lGiven = lTentative;
                    HandlerAnnotation lCombined = ((HandlerAnnotation)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnAnnotationRefresh, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Backing delegate for OnDocDirty. SetDirty invokes it before the owning collection hears
        /// about the change.
        /// </summary>
        private HandlerDocument mfOnDocDirty;
        /// <summary>
        /// Raised by SetDirty. That happens from PrepareUpdate when an edit starts or resumes
        /// unsaved changes, and directly from security changes, CopyTo, CommitRemoteXRef and
        /// SetSuggestedFileName.
        /// </summary>
        public event HandlerDocument OnDocDirty
        {
            // Same lock-free compare-and-swap subscription as OnAnnotationRefresh.
            add
            {
                HandlerDocument lTentative = mfOnDocDirty;
                while (true)
                {
                    HandlerDocument lGiven = lTentative;
                    HandlerDocument lCombined = ((HandlerDocument)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocDirty, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            // Same compare-and-swap removal as the other events.
            remove
            {
                HandlerDocument lTentative = mfOnDocDirty;
                while (true)
                {
                    HandlerDocument lGiven = lTentative;
                    HandlerDocument lCombined = ((HandlerDocument)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocDirty, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Backing delegate for OnDocDirtyUpdate, invoked only by DoDirtyUpdate.
        /// </summary>
        private HandlerDocumentBoolBool mfOnDocDirtyUpdate;
        /// <summary>
        /// Raised by DoDirtyUpdate with three values: the document, its IsDirty value at that
        /// moment (override included) and the force-refresh flag. Setting IsDirty and clearing an
        /// active override both trigger it.
        /// </summary>
        public event HandlerDocumentBoolBool OnDocDirtyUpdate
        {
            // Same lock-free subscription loop as the events above.
            add
            {
                HandlerDocumentBoolBool lTentative = mfOnDocDirtyUpdate;
                while (true)
                {
                    HandlerDocumentBoolBool lGiven = lTentative;
                    HandlerDocumentBoolBool lCombined = ((HandlerDocumentBoolBool)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocDirtyUpdate, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            // Same lock-free removal loop as the events above.
            remove
            {
                HandlerDocumentBoolBool lTentative = mfOnDocDirtyUpdate;
                while (true)
                {
                    HandlerDocumentBoolBool lGiven = lTentative;
                    HandlerDocumentBoolBool lCombined = ((HandlerDocumentBoolBool)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocDirtyUpdate, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Backing delegate for OnDocSave, invoked from ProcessSave.
        /// </summary>
        private HandlerDocument mfOnDocSave;
        /// <summary>
        /// Raised by ProcessSave before any bytes are written. It comes after the will-save
        /// triggers and the AcroForm save and before the owning collection is notified, so handlers
        /// can still change objects that end up in the file.
        /// </summary>
        public event HandlerDocument OnDocSave
        {
            // Same lock-free subscription loop.
            add
            {
                HandlerDocument lTentative = mfOnDocSave;
                while (true)
                {
                    HandlerDocument lGiven = lTentative;
                    HandlerDocument lCombined = ((HandlerDocument)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocSave, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            // Same lock-free removal loop.
            remove
            {
                HandlerDocument lTentative = mfOnDocSave;
                while (true)
                {
                    HandlerDocument lGiven = lTentative;
                    HandlerDocument lCombined = ((HandlerDocument)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocSave, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Backing delegate for OnDocSaved, invoked from ProcessSaved.
        /// </summary>
        private HandlerDocument mfOnDocSaved;
        /// <summary>
        /// Raised by ProcessSaved after a save, publish, revert, copy or dirty reset. mfBusy is
        /// lowered while handlers run and restored afterwards.
        /// </summary>
        public event HandlerDocument OnDocSaved
        {
            // Same lock-free subscription loop.
            add
            {
                HandlerDocument lTentative = mfOnDocSaved;
                while (true)
                {
                    HandlerDocument lGiven = lTentative;
                    HandlerDocument lCombined = ((HandlerDocument)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocSaved, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            // Same lock-free removal loop.
            remove
            {
                HandlerDocument lTentative = mfOnDocSaved;
                while (true)
                {
                    HandlerDocument lGiven = lTentative;
                    HandlerDocument lCombined = ((HandlerDocument)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnDocSaved, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Backing delegate for OnScaleChanged.
        /// </summary>
        private HandlerDocumentFloat mfOnScaleChanged;
        /// <summary>
        /// Raised only by SetScale. The document keeps no scale value of its own; the value exists
        /// only in the event arguments.
        /// </summary>
        public event HandlerDocumentFloat OnScaleChanged
        {
            // Same lock-free subscription loop.
            add
            {
                HandlerDocumentFloat lTentative = mfOnScaleChanged;
                while (true)
                {
                    HandlerDocumentFloat lGiven = lTentative;
                    HandlerDocumentFloat lCombined = ((HandlerDocumentFloat)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnScaleChanged, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            // Same lock-free removal loop.
            remove
            {
                HandlerDocumentFloat lTentative = mfOnScaleChanged;
                while (true)
                {
                    HandlerDocumentFloat lGiven = lTentative;
                    HandlerDocumentFloat lCombined = ((HandlerDocumentFloat)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnScaleChanged, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Backing delegate for OnIsTemplateChanged.
        /// </summary>
        private HandlerBool mfOnIsTemplateChanged;
        /// <summary>
        /// Raised by the IsTemplate setter, and only when the value actually changes.
        /// </summary>
        public event HandlerBool OnIsTemplateChanged
        {
            // Same lock-free subscription loop.
            add
            {
                HandlerBool lTentative = mfOnIsTemplateChanged;
                while (true)
                {
                    HandlerBool lGiven = lTentative;
                    HandlerBool lCombined = ((HandlerBool)(System.Delegate.Combine(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnIsTemplateChanged, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
            // Same lock-free removal loop.
            remove
            {
                HandlerBool lTentative = mfOnIsTemplateChanged;
                while (true)
                {
                    HandlerBool lGiven = lTentative;
                    HandlerBool lCombined = ((HandlerBool)(System.Delegate.Remove(lGiven, value)));
                    lTentative = System.Threading.Interlocked.CompareExchange(ref mfOnIsTemplateChanged, lCombined, lGiven);
                    if ((lTentative == lGiven))
                    {
                        break;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Owning collection. Busy, error, warning, dirty, transaction and save notifications all
        /// go through it. SetDocuments detaches from the old owner before switching.
        /// </summary>
        private Documents mfDocuments;
        /// <summary>
        /// A non-null value makes IsRemote true. SaveInternal then posts to the remote side instead
        /// of writing a file. DetachRemote clears the field before any local full or incremental
        /// write.
        /// </summary>
        private ARemoteDocument mfRemoteDocument;
        /// <summary>
        /// Linked through SetDMSDocument. When present it supplies the display and local file names
        /// and the factory for the component manager.
        /// </summary>
        private ADMSDocument mfDMSDocument;
        /// <summary>
        /// Created lazily by the ComponentManager getter and replaced whenever the DMS link
        /// changes.
        /// </summary>
        private DocComponentManager mfComponentManager;
        /// <summary>
        /// This document's own attachment set. It is created on first access of PackageDocument;
        /// the dirty, save and close paths only touch it when it already exists.
        /// </summary>
        private PackageDocument mfPackageDocument;
        /// <summary>
        /// The package that holds this document as an attachment, if any. Dirty and save
        /// notifications are forwarded to it.
        /// </summary>
        private PackageDocument mfParentPackageDocument;
        /// <summary>
        /// True only when the trailer chain holds more than one revision and the document is
        /// neither a package nor a valid linearized file. It is recomputed after loading, after
        /// each save and by GetRevisions.
        /// </summary>
        private bool mfCanRevert;
        /// <summary>
        /// Re-entry guard for saving. Public save, publish, revert, copy and sign calls return
        /// false while it is set. It is lowered briefly around permission checks, remote markup
        /// commits and post-save notifications.
        /// </summary>
        private bool mfBusy;
        /// <summary>
        /// True only while SaveInternal appends an incremental section to the open file.
        /// </summary>
        private bool mfSavingIncremental;
        /// <summary>
        /// Set after redaction. It forces the next save to be a full Publish and blocks signing a
        /// document that is already signed.
        /// </summary>
        private bool mfHasRedactions;
        /// <summary>
        /// True only while SaveAsPDFA runs. It keeps the archive-format entry, makes WriteFull
        /// prepare the trailer for PDF/A, and writes an empty second header line.
        /// </summary>
        private bool mfSavingPDFA;
        /// <summary>
        /// Scratch document flag. TransactionStart returns null for it, CreateNew skips document
        /// info, and DeleteTempFile leaves its file alone.
        /// </summary>
        private bool mfIsTemp;
        /// <summary>
        /// True for files in the temp or internet-cache folder when saving there is not allowed,
        /// and for package attachments. FileName then shows only the leaf name, and DeleteTempFile
        /// may remove the file after a save or close.
        /// </summary>
        private bool mfIsTempLocation;
        private bool mfRebuilt;
        private bool mfInUndoRedo;
        private bool mfReadDescription;
        /// <summary>
        /// Dirty state forced through the IsDirty setter. Every object edit calls
        /// ClearDirtyOverride, so a real change always wins over it.
        /// </summary>
        private DirtyOverrideEnum mfDirtyOverride;
        /// <summary>
        /// Path that every read, write, publish and reopen uses. Save-as, publish, revert, copy and
        /// signing to another path all move it to the new file.
        /// </summary>
        private string mfFileName;
        /// <summary>
        /// Temp-located file that DeleteTempFile may remove once the document has been saved
        /// elsewhere or closed.
        /// </summary>
        private string mfTempFileName;
        private string mfBaseFileName;
        private string mfPostProcessTargetFile;
        /// <summary>
        /// A non-empty value makes IsSharedMemory true. Every save entry point then refuses. Reset
        /// does not clear it, so it lasts for the life of the instance.
        /// </summary>
        private string mfSharedMemName;
        /// <summary>
        /// Read stream over the current file. It is closed and reopened around every write, because
        /// writes overwrite or append to that same file.
        /// </summary>
        private System.IO.Stream mfStream;
        /// <summary>
        /// Numeric header version. UpdateVersion only raises it; Reset puts it back to 1.4.
        /// </summary>
        private float mfVersionNumber;
        private string mfVersion;
        /// <summary>
        /// Second header line, a comment. ReadHeader fills it from the file, CreateNew sets a fixed
        /// value, and WriteFull writes it back unless saving PDF/A.
        /// </summary>
        private string mfBinaryComment;
        /// <summary>
        /// Leaf name of the per-document scratch folder under the system temp path. GetTempFolder
        /// builds it lazily; DeleteTempFolder removes the folder with its contents.
        /// </summary>
        private string mfTempFolderName;
        private XRefList mfXRefList;
        private DocLinearized mfLinearized;
        private Trailer mfTrailer;
        /// <summary>
        /// Nesting stack of open transactions. mfTransaction always mirrors its top, or is null
        /// when it is empty.
        /// </summary>
        private Stack<DocumentTransaction> mfTransactionStack;
        /// <summary>
        /// Innermost open transaction. Object edits record their xrefs here so the whole user
        /// action can be undone as one.
        /// </summary>
        private DocumentTransaction mfTransaction;
        private DocCatalog mfDocCatalog;
        /// <summary>
        /// Handler the current file is decrypted with. It exists only when the loaded trailer has
        /// an Encrypt entry.
        /// </summary>
        private DocSecurityHandler mfSecurityHandler;
        /// <summary>
        /// Staged security settings that take effect on the next full write. Objects are still read
        /// with mfSecurityHandler until the file is reopened.
        /// </summary>
        private DocSecurityHandler mfSecurityHandlerUpdated;
        private DocSecurityFlags mfDocSecurityFlags;
        /// <summary>
        /// Previous pending handlers, pushed when a security transaction ends and popped by undo.
        /// </summary>
        private Stack<DocSecurityHandler> mfSecurityUndoStack;
        /// <summary>
        /// Pending handlers pushed by undo so redo can restore them.
        /// </summary>
        private Stack<DocSecurityHandler> mfSecurityRedoStack;
        /// <summary>
        /// True from the first security-flagged TransactionStart until the outermost
        /// TransactionEnd, so only one snapshot is taken per user action.
        /// </summary>
        private bool mfSecurityTransactionPending;
        /// <summary>
        /// Clone of the pending handler taken when the security transaction began. It may be null,
        /// and it is pushed onto the undo stack if the transaction records actions.
        /// </summary>
        private DocSecurityHandler mfSecurityTransactionHandler;
        private DradeZa.Fonts.FontCatalog mfFontCatalog;
        /// <summary>
        /// Decoded JBIG2 global segment filters keyed by the pointer's hash code, so each globals
        /// stream is decoded once per document.
        /// </summary>
        private Dictionary<long, DradeZa.PDFTypes.Filters.FilterJBIG2> mfJBIG2Globals;
        private Mirilix.JavaScript.JavaScriptContext mfJavaScriptContext;
        /// <summary>
        /// Cached sum of page heights (or widths when rotated) for the last layout, in unscaled
        /// page units. -1 marks the cache as stale.
        /// </summary>
        private float mfSummedHeight;
        /// <summary>
        /// Cached layout width in unscaled units, for example the widest page or both columns
        /// together. GetPageOffset centres pages with it.
        /// </summary>
        private float mfSummedWidth;
        /// <summary>
        /// Width of the left column or left page of a spread. Two-column and two-page offsets place
        /// the right-hand page after it.
        /// </summary>
        private float mfLeftWidth;
        /// <summary>
        /// Layout the size cache was built for. A change invalidates the cached sums.
        /// </summary>
        private PageLayoutEnum mfLastPageLayout;
        /// <summary>
        /// View rotation the size cache was built for. A change invalidates the cached sums.
        /// </summary>
        private int mfLastViewRotation;
        private float mfUnitScale;
        private DocumentInfo mfDocumentInfo;
        /// <summary>
        /// Priority value of the current lock holder, or -1 when free. A lower value outranks a
        /// higher one.
        /// </summary>
        private float mfPriority;
        /// <summary>
        /// Pages whose drawing is aborted when a higher-priority caller takes over or aborts.
        /// </summary>
        private List<Page> mfPriorityPages;
        /// <summary>
        /// Guards mfPriority and mfPriorityPages for the priority-lock methods.
        /// </summary>
        private object mfPriorityLock;
        /// <summary>
        /// Makes CheckAcroformType update the form type once, before the next edit.
        /// ResetAcroformType sets it again.
        /// </summary>
        private bool mfNeedsAcroformTypeSet;
        private bool mfCalculate;
        /// <summary>
        /// Ensures the scripting-disabled warning appears at most once per document.
        /// </summary>
        private bool mfJavaScriptWarningShown;
        /// <summary>
        /// Colour substitution map exposed to rendering code. The document only stores it.
        /// </summary>
        private Dictionary<Color, Color> mfColorOverride;
        private bool mfColorOverrideImageOnly;
        private StateModels mfStateModels;
        private bool mfIsStamp;
        private bool mfIsTemplate;
        /// <summary>
        /// Stored as a pointer rather than the group object. ActiveOCGroup resolves it again
        /// through the catalog's optional-content properties on each read.
        /// </summary>
        private PDFXRefPtr mfActiveOCGroup;
        /// <summary>
        /// Password saved by StashPassword so that UpdateFileName can retry it on a converted file.
        /// It is cleared after a successful reload.
        /// </summary>
        private string mfStashedPassword;
        private string mfDefaultSavePath;
        /// <summary>
        /// Serializes Publish, SaveInternal, CopyTo and Rebuild. It is internal, so code elsewhere
        /// in the assembly can take the same lock.
        /// </summary>
        internal object mfSaveLock;
        /// <summary>
        /// Serializes every change to the trailer's object table: MarkModified, AddObject,
        /// DeleteXRef and RecoverSetup.
        /// </summary>
        private object mfXRefLock;
        private bool mfIsTempRemote;
        /// <summary>
        /// The remote document this temporary copy stands for. It is read only when IsTempRemote is
        /// set.
        /// </summary>
        private ARemoteDocument mfRealRemoteDocument;
        /// <summary>
        /// Set by the owning collection during shutdown. IsLoaded reports false while it is true.
        /// </summary>
        private bool mfIsClosing;
        private bool mfDrawPageBackgroundsTransparent;
        #endregion

        #region constructors/destructors/reset
        /// <summary>
        /// Path constructor. With pOpen false it only prepares an empty shell, which a later Open,
        /// OpenShared or CreateNew call fills.
        /// </summary>
        internal Document(Documents pDocuments, string pFileName, bool pOpen)
        {
            mfSaveLock = new object();
            mfXRefLock = new object();
            mfDefaultSavePath = null;
            mfStashedPassword = null;
            mfRebuilt = false;
            mfInUndoRedo = false;
            mfReadDescription = false;

            #region temp location check
            // Paths under the collection's temp path or the internet cache are compared
            // case-insensitively. A match records the path in mfTempFileName, so DeleteTempFile
            // can remove the file after it has been saved elsewhere.
            if (pFileName.StartsWith(pDocuments.TempPath, StringComparison.CurrentCultureIgnoreCase)
               || pFileName.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase))
            {
                // With the preference allowing saves to the temp folder, the file is treated as an
                // ordinary location: the full path is shown and DeleteTempFile leaves it alone.
                mfIsTempLocation = !PreferenceKeg.DocumentAllowSaveToTempFolder;
                mfTempFileName = pFileName;
            }
            else
            {
                mfIsTempLocation = false;
            }
            #endregion
            mfIsTemp = false;
            IsTempRemote = false;

            mfCalculate = true;
            mfJavaScriptWarningShown = false;
            mfPriority = -1;
            mfUnitScale = 1;
            mfPriorityPages = null;
            mfPriorityLock = new object();
            mfNeedsAcroformTypeSet = true;
            mfDocuments = pDocuments;
            mfRemoteDocument = null;
            mfDMSDocument = null;
            mfPackageDocument = null;
            mfParentPackageDocument = null;
            mfTempFolderName = null;
            mfColorOverride = null;
            mfColorOverrideImageOnly = false;
            DrawPageBackgroundsTransparent = false;
            mfStateModels = null;
            IsClosing = false;

            // Documents opened from the stamp folder are marked as stamps by a case-insensitive
            // prefix match on the path.
            mfIsStamp = pFileName.StartsWith(StampUtil.GetStampFolder(), StringComparison.CurrentCultureIgnoreCase);
            mfIsTemplate = false;
            // Default permission set. HasSecurity compares against exactly this combination, so
            // any other value counts as security even without an encryption handler. The same set
            // appears in every constructor.
            mfDocSecurityFlags = new DocSecurityFlags(this, PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);
            // Reset runs before the names are assigned because it sets mfFileName to null;
            // assigning first would be wiped out.
            Reset(false);

            // Registers this instance as the active document of the shared report utility before
            // any load work starts.
            DradeZa.Util.PDFUtil.Report.SetActiveDoc(this);

            mfFileName = pFileName;
            mfBaseFileName = pFileName;
            mfActiveOCGroup = null;

            // Open resets again, opens the read stream and parses the structure; catalog content
            // is loaded later by LoadData.
            if (pOpen)
            {
                Open(pFileName);
            }
        }
        /// <summary>
        /// New-or-open constructor. pNewFile builds an empty in-memory document through CreateNew,
        /// otherwise the file is opened. No temp-location test is made here. pIsTemp marks a
        /// scratch document that skips document info and transactions.
        /// </summary>
        internal Document(Documents pDocuments, string pFileName, bool pNewFile, bool pAddBlankPage, bool pIsTemp, bool pIsPackage)
        {
            mfSaveLock = new object();
            mfXRefLock = new object();
            mfDefaultSavePath = null;
            mfStashedPassword = null;
            mfTempFileName = null;
            mfPostProcessTargetFile = null;
            mfIsTemp = pIsTemp;
            IsTempRemote = false;
            mfRebuilt = false;
            mfInUndoRedo = false;
            mfReadDescription = false;
            mfIsTempLocation = false;

            mfCalculate = true;
            mfJavaScriptWarningShown = false;
            mfPriority = -1;
            mfUnitScale = 1;
            mfPriorityPages = null;
            mfPriorityLock = new object();
            mfNeedsAcroformTypeSet = true;
            mfDocuments = pDocuments;
            mfRemoteDocument = null;
            mfDMSDocument = null;
            mfPackageDocument = null;
            mfParentPackageDocument = null;
            mfTempFolderName = null;
            mfColorOverride = null;
            mfColorOverrideImageOnly = false;
            DrawPageBackgroundsTransparent = false;
            mfStateModels = null;
            IsClosing = false;
            mfIsStamp = false;
            mfIsTemplate = false;
            mfDocSecurityFlags = new DocSecurityFlags(this, PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);

            Reset(false);

            DradeZa.Util.PDFUtil.Report.SetActiveDoc(this);

            mfFileName = pFileName;
            mfBaseFileName = pFileName;
            mfActiveOCGroup = null;
            // pAddBlankPage and pIsPackage matter only for new documents. A package starts at
            // version 1.6.
            if (pNewFile)
            {
                CreateNew(pFileName, pAddBlankPage, pIsPackage);
            }
            else
            {
                Open(pFileName);
            }
        }

        /// <summary>
        /// Remote constructor. No file is opened and mfFileName stays null after Reset. Loading
        /// content is left to the caller, and DefaultSavePath is not reset here.
        /// </summary>
        internal Document(Documents pDocuments, ARemoteDocument pRemoteDocument)
        {
            mfSaveLock = new object();
            mfXRefLock = new object();
            mfStashedPassword = null;
            mfTempFileName = null;
            mfPostProcessTargetFile = null;
            mfIsTemp = false;
            IsTempRemote = false;
            mfRebuilt = false;
            mfInUndoRedo = false;
            mfReadDescription = false;
            mfIsTempLocation = false;

            mfCalculate = true;
            mfJavaScriptWarningShown = false;
            mfPriority = -1;
            mfUnitScale = 1;
            mfPriorityPages = null;
            mfPriorityLock = new object();
            mfNeedsAcroformTypeSet = true;
            mfDocuments = pDocuments;
            mfRemoteDocument = pRemoteDocument;
            mfDMSDocument = null;
            mfPackageDocument = null;
            mfParentPackageDocument = null;
            mfTempFolderName = null;
            mfColorOverride = null;
            mfColorOverrideImageOnly = false;
            DrawPageBackgroundsTransparent = false;
            mfStateModels = null;
            IsClosing = false;
            mfIsStamp = false;
            mfIsTemplate = false;
            mfDocSecurityFlags = new DocSecurityFlags(this, PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);
            // Ties the permission flags to the remote document. DetachRemote clears this link
            // before a local write.
            mfDocSecurityFlags.SetRemote(mfRemoteDocument);
            mfActiveOCGroup = null;

            // Reset runs last here, after mfRemoteDocument is set. Because IsRemote is already
            // true, it marks the remote as Closed unless the remote is waiting to download or
            // downloading.
            Reset(false);
        }

        /// <summary>
        /// Bare shell used by SaveAsTempFile for full rewrites. It has no stream, xref list or font
        /// catalog until the caller copies them in.
        /// </summary>
        private Document(Documents pDocuments)
        {
            mfSaveLock = new object();
            mfXRefLock = new object();
            mfDefaultSavePath = null;
            mfStashedPassword = null;
            mfRebuilt = false;
            mfInUndoRedo = false;
            mfReadDescription = false;
            mfIsTempLocation = false;
            mfIsTemp = false;
            IsTempRemote = false;

            mfCalculate = true;
            mfJavaScriptWarningShown = false;
            mfPriority = -1;
            mfUnitScale = 1;
            mfPriorityPages = null;
            mfPriorityLock = new object();
            mfNeedsAcroformTypeSet = true;
            mfDocuments = pDocuments;
            mfRemoteDocument = null;
            mfDMSDocument = null;
            mfPackageDocument = null;
            mfParentPackageDocument = null;
            mfTempFolderName = null;
            IsClosing = false;
            mfIsStamp = false;
            mfIsTemplate = false;
            mfColorOverride = null;
            mfColorOverrideImageOnly = false;
            DrawPageBackgroundsTransparent = false;
            mfStateModels = null;
            mfDocSecurityFlags = new DocSecurityFlags(this, PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);

            Reset(false);

            mfFileName = null;
            mfStream = null;
            mfXRefList = null;
            mfFontCatalog = null;
            mfJBIG2Globals = null;
            mfActiveOCGroup = null;
        }
        #endregion

        #region public interface
        /// <summary>
        /// Sort widgets by the provided sort order.
        /// </summary>
        /// <param name="sortOrder">must be in DradeZa.Forms.TabOrders, otherwise it should be the raw C or R (column/row)</param>
        protected void SortWidgets(string sortOrder)
        {
            // Applies the same sort key to every page in order. DocCatalog must be loaded;
            // SetTabOrder checks that before calling.
            foreach (Page p in DocCatalog.Pages)
            {
                p.SortWidgets(sortOrder);
            }
        }

        /// <summary>
        /// Stores the tab order on every page. Widgets are re-sorted only for the row (R) and
        /// column (C) orders; other values are stored without sorting.
        /// </summary>
        public void SetTabOrder(string tabOrder)
        {
            // A closed document or one without a page list is ignored without error.
            if (DocCatalog == null || DocCatalog.Pages == null)
                return;

            foreach (Page p in DocCatalog.Pages)
            {
                p.TabOrder = tabOrder;
            }

            // Sort all widgets in the doc, if the user selected to sort by either Row or Column only
            if (tabOrder != "R" && tabOrder != "C")
                return;

            SortWidgets(tabOrder);
        }

        /// <summary>
        /// Save the doc as a temporary file.
        /// </summary>
        /// <param name="pTmpFileName"></param>
        /// <param name="pSaveType"></param>
        /// <returns></returns>
        public bool SaveAsTempFile(string pTmpFileName, SaveTypeEnum pSaveType)
        {
            // Scratch collection that owns the helper document. Its CloseAll in finally releases
            // the helper on every exit path, including the early returns.
            Documents lDocuments = new Documents();
            try
            {
                // mfDocCatalog is read directly, so a closed document ends in the catch and
                // returns false after the error is reported.
                AcroForm lAcroform = mfDocCatalog.AcroForm;
                // A form whose SigFlags include SignaturesExist is treated as signed. Signed files
                // keep their original bytes: the file is copied as is and the helper appends an
                // incremental section, so existing signature byte ranges stay valid.
                bool lSigned = lAcroform != null && (lAcroform.SigFlags & AcroForm.SigFlagsEnum.SignaturesExist) > 0;
                bool lNotDirty = !this.IsDirtyNoOverride;
                // Clean and signed local files are copied over the target. Overwrite is on, and
                // the attribute reset removes read-only or other flags inherited from the source.
                if (lNotDirty || lSigned)
                {
                    //Not if it is a remote doc, because it doesn't really exist as a file
                    if (!(mfRemoteDocument is BFXRemoteDocument))
                    {
                        System.IO.File.Copy(mfFileName, pTmpFileName, true);
                        System.IO.File.SetAttributes(pTmpFileName, System.IO.FileAttributes.Normal);
                        if (lSigned)
                        {
                            pSaveType = SaveTypeEnum.IncrimentalUpdate;
                        }
                    }
                }
                //If the doc is not dirty, don't resave to tmp file
                //unless it's a remote doc, in which case we still need to copy it
                //into a real doc
                if (lNotDirty && !(mfRemoteDocument is BFXRemoteDocument))
                {
                    return true;
                }
                //Now create the doc and open the tmp file
                Document lDoc = null;
                // Incremental mode opens the freshly copied temp file to get its trailer chain. It
                // then drops that helper's catalog and closes its stream, because this document's
                // data is swapped in below.
                if (pSaveType == SaveTypeEnum.IncrimentalUpdate)
                {
                    lDoc = new Document(lDocuments, pTmpFileName, true);
                    lDoc.mfDocCatalog = null;
                    lDoc.mfStream.Close();
                }
                else
                {
                    // Full mode starts from the empty private shell. The trailer is then built
                    // over all xrefs, so the whole file is rewritten.
                    lDoc = new Document(lDocuments);
                }
                //Copy trailer items from doc
                lDoc.mfVersion = this.mfVersion;
                lDoc.mfBinaryComment = this.mfBinaryComment;
                lDoc.mfHasRedactions = this.mfHasRedactions;
                lDoc.mfRebuilt = this.mfRebuilt;
                lDoc.mfDocSecurityFlags = this.mfDocSecurityFlags.Clone();
                lDoc.mfFileName = this.mfFileName;
                lDoc.mfBaseFileName = this.mfBaseFileName;
                // Remote BFX documents have no file on disk, so their temporary stream is cloned.
                // Any other stream type for such a document fails with false.
                if (mfRemoteDocument is BFXRemoteDocument)
                {
                    if (mfStream is TempFileStream)
                    {
                        lDoc.mfStream = (mfStream as TempFileStream).Clone();
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (!IsNew)
                {
                    lDoc.mfStream = PDFFileStreamWapper.OpenRead(mfFileName, mfStream is PDFFileStreamWapper, mfSharedMemName);
                }
                // The helper gets its own xref list built by Clone against the helper, and it
                // writes objects from that list.
                lDoc.mfXRefList = mfXRefList.Clone(lDoc);
                // Incremental saves chain a new update-section trailer onto the one read from the
                // temp copy and fill it from this trailer. Full saves build one trailer over every
                // xref and keep the source's compression mode.
                if (pSaveType == SaveTypeEnum.IncrimentalUpdate)
                {
                    lDoc.mfTrailer = new Trailer(this, lDoc.mfTrailer);
                    lDoc.mfTrailer.Update(mfTrailer);
                }
                else
                {
                    lDoc.mfTrailer = new Trailer(lDoc, mfTrailer, lDoc.mfXRefList.GetXRefs(), mfTrailer.IsCompressed);
                }
                //Copy security handler
                if (mfSecurityHandler != null)
                {
                    lDoc.mfSecurityHandler = mfSecurityHandler.Clone(lDoc);
                }
                if (mfSecurityHandlerUpdated != null)
                {
                    lDoc.mfSecurityHandlerUpdated = mfSecurityHandlerUpdated.Clone(lDoc);
                }

                // The helper must belong to a collection before SaveAs, because SaveAs reports and
                // checks permission through its owning collection.
                lDocuments.ActivateNewDocument(lDoc);
                // The helper's mfFileName is the source path, not pTmpFileName, so SaveAs takes
                // the save-as branch. It copies the source over the temp name again, then either
                // appends the update section or publishes a full rewrite.
                return lDoc.SaveAs(pTmpFileName, pSaveType, -1);
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
            finally
            {
                lDocuments.CloseAll(false, false);
            }
        }

        public float UnitScale
        {
            get
            {
                return mfUnitScale;
            }
            set
            {
                mfUnitScale = value;
            }
        }

        /// <summary>
        /// Returns a per-document folder under the system temp path, named from the file name plus
        /// a hash of the full path. Two report.pdf files in different folders therefore get
        /// different folders. Returns null when no file name is set, and the bare temp path if
        /// creation fails.
        /// </summary>
        public string GetTempFolder()
        {
            string lPath;
            try
            {
                if (mfFileName != null)
                {
                    if (mfTempFolderName == null)
                    {
                        // The name is computed once and cached, so a later rename of the document
                        // keeps the same scratch folder until DeleteTempFolder clears it.
                        mfTempFolderName = Path.GetFileNameWithoutExtension(mfFileName) + "." + StringUtil.GetHashCode(mfFileName);
                    }
                    lPath = Path.Combine(Path.GetTempPath(), mfTempFolderName);
                    if (!Directory.Exists(lPath))
                    {
                        Directory.CreateDirectory(lPath);
                    }
                    return lPath;
                }
                return null;
            }
            catch (Exception)
            {
                //failure make note
                mfTempFolderName = null;
                return Path.GetTempPath();
            }
        }
        public string DefaultSavePath
        {
            get
            {
                return mfDefaultSavePath;
            }
            set
            {
                mfDefaultSavePath = value;
            }
        }
        public bool IsTemp
        {
            get
            {
                return mfIsTemp;
            }
        }
        public bool IsTempRemote
        {
            get
            {
                return mfIsTempRemote;
            }
            internal set
            {
                this.mfIsTempRemote = value;
            }
        }
        public DradeZa.Remote.ARemoteDocument RealRemoteDocument
        {
            get
            {
                return mfRealRemoteDocument;
            }
            internal set
            {
                mfRealRemoteDocument = value;
            }
        }
        public bool IsTempLocation
        {
            get
            {
                return mfIsTempLocation;
            }
        }
        /// <summary>
        /// True for documents never written to disk: either the path is not rooted (such as a bare
        /// suggested name like report.pdf) or nothing exists at that path yet.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return !Path.IsPathRooted(mfFileName) || !File.Exists(mfFileName);
            }
        }
        public bool IsRebuilt
        {
            get
            {
                return mfRebuilt;
            }
        }
        public bool IsInUndoRedo
        {
            get
            {
                return mfInUndoRedo;
            }
            set
            {
                mfInUndoRedo = value;
            }
        }
        public bool IsReadDescription
        {
            get
            {
                return mfReadDescription;
            }
            set
            {
                mfReadDescription = value;
            }
        }
        public Documents Documents
        {
            get
            {
                return mfDocuments;
            }
        }
        public DocCatalog DocCatalog
        {
            get
            {
                return mfDocCatalog;
            }
        }
        public DradeZa.Fonts.FontCatalog FontCatalog
        {
            get
            {
                return mfFontCatalog;
            }
        }
        public DocumentInfo DocumentInfo
        {
            get
            {
                return mfDocumentInfo;
            }
        }

        public bool IsRemote
        {
            get
            {
                return mfRemoteDocument != null;
            }
        }
        public ARemoteDocument RemoteDocument
        {
            get
            {
                return mfRemoteDocument;
            }
        }
        public ADMSDocument DMSDocument
        {
            get
            {
                return mfDMSDocument;
            }
        }
        public T GetComponent<T>() where T : class, IDocComponent
        {
            return ComponentManager.GetComponent<T>();
        }
        /// <summary>
        /// Built lazily from the first available factory: the DMS document's, then the application
        /// container's, then a default one. SetDMSDocument rebuilds it in the same order when the
        /// DMS link changes.
        /// </summary>
        public DocComponentManager ComponentManager
        {
            get
            {
                if (mfComponentManager == null)
                {
                    if (mfDMSDocument != null)
                    {
                        mfComponentManager = new DocComponentManager(mfDMSDocument.CreateFactory(), this);
                    }
                    else if (Redline.Core != null && Redline.Core.Container != null)
                    {
                        mfComponentManager = new DocComponentManager(Redline.Core.Container.CreateFactory(), this);
                    }
                    else
                    {
                        mfComponentManager = new DocComponentManager(new DefaultDocComponentFactory(), this);
                    }
                }
                return mfComponentManager;
            }
            set
            {
                mfComponentManager = value;
            }
        }

        public bool Calculate
        {
            get
            {
                return mfCalculate;
            }
            set
            {
                mfCalculate = value;
            }
        }
        /// <summary>
        /// True when an encryption handler exists or the plain flags differ from the constructor's
        /// default set, for example after a permission bit has been removed.
        /// </summary>
        public bool HasSecurity
        {
            get
            {
                return mfSecurityHandler != null || mfDocSecurityFlags.FileFlags != (PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);
            }
        }
        /// <summary>
        /// Permissions that apply to the file as currently read: the handler's flags when the file
        /// is encrypted, otherwise the document's own flags.
        /// </summary>
        public DocSecurityFlags DocSecurityFlags
        {
            get
            {
                if (mfSecurityHandler != null)
                {
                    return mfSecurityHandler.DocSecurityFlags;
                }
                return mfDocSecurityFlags;
            }
        }
        /// <summary>
        /// Permissions as they will be after the next full save: the pending handler first, then
        /// the current handler, then the plain flags.
        /// </summary>
        public DocSecurityFlags DocSecurityFlagsUpdated
        {
            get
            {
                if (mfSecurityHandlerUpdated != null)
                {
                    return mfSecurityHandlerUpdated.DocSecurityFlags;
                }
                if (mfSecurityHandler != null)
                {
                    return mfSecurityHandler.DocSecurityFlags;
                }
                return mfDocSecurityFlags;
            }
        }
        public bool IsDirty
        {
            get
            {
                // JavaScript can force the answer: JSTrue reports dirty, JSFalse reports clean,
                // and None falls through to the real computation. The final return covers JSTrue.
                switch (mfDirtyOverride)
                {
                    case DirtyOverrideEnum.None:
                        return IsDirtyNoOverride;

                    case DirtyOverrideEnum.JSFalse:
                        return false;
                }
                return true;
            }
            set
            {
                // Any assignment, true or false, installs an override and raises OnDocDirtyUpdate.
                // Only a real edit or a full Reset goes back to None.
                mfDirtyOverride = (value ? DirtyOverrideEnum.JSTrue : DirtyOverrideEnum.JSFalse);
                DoDirtyUpdate(false);
            }
        }
        /// <summary>
        /// Called at the start of every object edit so a forced value never hides genuine changes.
        /// It raises an update only when an override was actually active.
        /// </summary>
        private void ClearDirtyOverride()
        {
            switch (mfDirtyOverride)
            {
                case DirtyOverrideEnum.JSTrue:
                case DirtyOverrideEnum.JSFalse:
                    mfDirtyOverride = DirtyOverrideEnum.None;
                    DoDirtyUpdate(false);
                    break;
            }
        }
        public bool IsDirtyNoOverride
        {
            get
            {
                // A package is dirty as soon as one of its attachments is dirty, even when the
                // package's own trailer has no unsaved changes.
                if (mfPackageDocument != null && mfPackageDocument.HasDirtyAttachments())
                {
                    return true;
                }
                // Without a trailer (closed or not yet loaded) the document counts as clean.
                if (mfTrailer == null)
                {
                    return false;
                }
                // Real dirtiness needs all three: the trailer is an update section (PrepareUpdate
                // creates one on the first edit), it holds unsaved changes, and the trailer
                // reports the document as saveable.
                return mfTrailer.IsUpdateSection && mfTrailer.NeedsSaving && IsSaveable;
            }
        }
        public bool IsClosed
        {
            get
            {
                return mfDocCatalog == null;
            }
        }
        public bool IsClosing
        {
            get
            {
                return mfIsClosing;
            }
            internal set
            {
                this.mfIsClosing = value;
            }
        }
        /// <summary>
        /// Reads the trailer directly, so it must not be called after Reset has cleared the
        /// trailer. Revertable and IsDirtyNoOverride rely on it.
        /// </summary>
        public bool IsSaveable
        {
            get
            {
                return mfTrailer.IsSaveable;
            }
        }
        public bool IsBusy
        {
            get
            {
                return mfBusy;
            }
        }
        public bool IsSavingIncremental
        {
            get
            {
                return mfSavingIncremental;
            }
        }
        /// <summary>
        /// Also reads the trailer directly. The save paths use it to keep an already compressed
        /// file compressed when publishing.
        /// </summary>
        public bool IsCompressed
        {
            get
            {
                return mfTrailer.IsCompressed;
            }
        }

        internal bool IsXRefStream
        {
            get
            {
                return mfTrailer.IsXRefStream();
            }
        }

        internal bool HasRedactions
        {
            get
            {
                return mfHasRedactions;
            }
            set
            {
                mfHasRedactions = value;
            }
        }
        internal bool IsSavingPDFA
        {
            get
            {
                return mfSavingPDFA;
            }
        }
        /// <summary>
        /// Non-empty only after OpenShared. Save, SaveAs, PublishAs, RevertAs and Sign all refuse
        /// while it is set.
        /// </summary>
        internal bool IsSharedMemory
        {
            get
            {
                return !String.IsNullOrEmpty(mfSharedMemName);
            }
        }

        public bool IsStamp
        {
            get
            {
                return mfIsStamp;
            }
            set
            {
                mfIsStamp = value;
            }
        }
        public bool IsTemplate
        {
            get
            {
                return mfIsTemplate;
            }
            // The comparison keeps repeated assignments of the same value from raising
            // OnIsTemplateChanged.
            set
            {
                if (mfIsTemplate != value)
                {
                    mfIsTemplate = value;
                    if (mfOnIsTemplateChanged != null)
                    {
                        mfOnIsTemplateChanged(mfIsTemplate);
                    }
                }
            }
        }
        /// <summary>
        /// Needs both a multi-revision file (mfCanRevert) and a saveable trailer.
        /// </summary>
        public bool Revertable
        {
            get
            {
                return mfCanRevert && IsSaveable;
            }
        }
        #endregion

        #region filenames
        /// <summary>
        /// Display name. A remote document shows its remote name, a DMS document its display path,
        /// and package attachments and temp-located files only the leaf name, so the temp folder
        /// stays hidden. All other documents show the full path.
        /// </summary>
        public string FileName
        {
            get
            {
                if (IsRemote)
                {
                    return mfRemoteDocument.RemoteFileName;
                }
                if (mfDMSDocument != null)
                {
                    return mfDMSDocument.RemoteFilePathDisplay;
                }
                if (IsPackageAttachment)
                {
                    return Path.GetFileName(mfFileName);
                }
                if (mfIsTempLocation)
                {
                    return Path.GetFileName(mfFileName);
                }
                return mfFileName;
            }
        }
        public string ToolTip
        {
            get
            {
                // Walks up the chain of parent packages, pushing each package's name, then pops so
                // the outermost comes first. For b.pdf inside inner.pdf inside outer.pdf the
                // result is "outer.pdf > inner.pdf > b.pdf".
                if (IsPackageAttachment)
                {
                    Stack<string> lFileStack = new Stack<string>();
                    Document lParent = this;
                    while (lParent.ParentPackageDocument != null)
                    {
                        lParent = lParent.ParentPackageDocument.PackageDoc;
                        lFileStack.Push(Path.GetFileName(lParent.FileName));
                    }
                    StringBuilder lPath = new StringBuilder();
                    while (lFileStack.Count > 0)
                    {
                        string lFileOnStack = lFileStack.Pop();
                        lPath.Append(lFileOnStack);
                        lPath.Append(" > ");
                    }
                    lPath.Append(Path.GetFileName(mfFileName));
                    return lPath.ToString();
                }
                else
                {
                    // Ordinary documents show the display name, with a read-only marker when that
                    // name is an existing file with the read-only attribute. A name that is not an
                    // existing file gets no marker.
                    string lFileName = FileName;
                    string lReturnString = lFileName;
                    if (File.Exists(lFileName))
                    {
                        FileAttributes lAttr = File.GetAttributes(lFileName);
                        if ((lAttr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            lReturnString += " [" + Mirilix.Properties.Resources.StrReadOnly + "]";
                        }
                    }
                    return lReturnString;
                }
            }
        }
        /// <summary>
        /// Same priority as FileName, but local paths are never shortened, including those of
        /// attachments and temp-located files.
        /// </summary>
        public string FullFileName
        {
            get
            {
                if (IsRemote)
                {
                    return mfRemoteDocument.RemoteFileName;
                }
                if (mfDMSDocument != null)
                {
                    return mfDMSDocument.RemoteFilePathDisplay;
                }
                return mfFileName;
            }
        }
        public string BaseFileName
        {
            get
            {
                return mfBaseFileName;
            }
            internal set
            {
                mfBaseFileName = value;
            }
        }
        public string PostProcessTargetFile
        {
            get
            {
                return mfPostProcessTargetFile;
            }
            set
            {
                mfPostProcessTargetFile = value;
            }
        }

        /// <summary>
        /// A DMS document reports its local working copy; anything else reports FullFileName.
        /// </summary>
        public string LocalFileName
        {
            get
            {
                if (mfDMSDocument != null)
                {
                    return mfDMSDocument.LocalFileName;
                }
                return FullFileName;
            }
        }
        #endregion

        #region version control
        public string Version
        {
            get
            {
                return mfVersion;
            }
        }
        /// <summary>
        /// Only raises the version: a request equal to or below the current one is ignored, so a
        /// 1.6 document asked for 1.4 stays at 1.6. Otherwise the header string is rebuilt (1.7
        /// gives %PDF-1.7) and the catalog is told about the new number.
        /// </summary>
        internal void UpdateVersion(float pVersionNumber)
        {
            if (pVersionNumber > mfVersionNumber)
            {
                mfVersionNumber = pVersionNumber;
                mfVersion = "%PDF-" + pVersionNumber.ToString(Util.PDFUtil.NFI);

                if (mfDocCatalog != null)
                {
                    mfDocCatalog.UpdateVersion(pVersionNumber);
                }
            }
        }
        internal float VersionNumber
        {
            get
            {
                return mfVersionNumber;
            }
        }
        #endregion

        #region misc
        public string Metadata
        {
            get
            {
                // Decompresses the catalog's metadata stream and decodes it as UTF-8. A document
                // without a metadata stream gives an empty string rather than null.
                if (DocCatalog.GetMetadataStream() != null)
                {
                    return Encoding.UTF8.GetString(Util.PDFUtil.StreamToBuffer(DocCatalog.GetMetadataStream().DeCompress(this)));
                }
                return "";
            }
        }

        internal bool IsLinearized
        {
            get
            {
                // A linearization dictionary was recognised at load, whether or not it turned out
                // to be valid.
                return mfLinearized != null;
            }
        }
        public bool IsLinearizedValid
        {
            get
            {
                // Valid linearization also makes LoadFile take the trailer that follows the first
                // object and stops revert from being offered.
                return mfLinearized != null && mfLinearized.IsValid();
            }
        }

        public Dictionary<Color, Color> ColorOverride
        {
            get
            {
                return mfColorOverride;
            }
            set
            {
                mfColorOverride = value;
            }
        }
        public bool ColorOverrideImageOnly
        {
            get
            {
                return mfColorOverrideImageOnly;
            }
            set
            {
                mfColorOverrideImageOnly = value;
            }
        }
        public bool DrawPageBackgroundsTransparent
        {
            get
            {
                return mfDrawPageBackgroundsTransparent;
            }
            set
            {
                mfDrawPageBackgroundsTransparent = value;
            }
        }

        public bool IsPackage
        {
            get
            {
                // A collection catalog makes a package, but a remote document never counts as one,
                // even when its catalog is a collection.
                return mfRemoteDocument == null && mfDocCatalog != null && mfDocCatalog.IsCollection();
            }
        }
        public bool IsPackageAttachment
        {
            get
            {
                // Needs both a parent package and that package's confirmation that it still holds
                // this document.
                return mfParentPackageDocument != null && mfParentPackageDocument.ContainsAttachedDocument(this);
            }
        }
        public PackageDocument PackageDocument
        {
            get
            {
                // Created on first access; the save and close paths check the field so they never
                // create it themselves.
                if (mfPackageDocument == null)
                {
                    mfPackageDocument = new PackageDocument(this);
                }
                return mfPackageDocument;
            }
        }
        public PackageDocument ParentPackageDocument
        {
            get
            {
                return mfParentPackageDocument;
            }
            internal set
            {
                // When an attachment is detached (value null), a file outside the temp path stops
                // being temp-located. One inside the temp path records its path so DeleteTempFile
                // can remove it later.
                if (IsPackageAttachment && value == null)
                {
                    if (!mfFileName.StartsWith(System.IO.Path.GetTempPath(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        mfIsTempLocation = false;
                    }
                    else
                    {
                        mfTempFileName = mfFileName;
                    }
                }
                mfParentPackageDocument = value;
                // After the assignment, every attachment is forced to temp-located so its name
                // displays as a leaf and its full path stays hidden.
                if (IsPackageAttachment)
                {
                    mfIsTempLocation = true;
                }
            }
        }
        public void PackageAttachmentRelease()
        {
            // Lets the parent package drop its hold on this document. The save-as, copy, revert
            // and remote save paths call it after the document has moved to a new file.
            if (mfParentPackageDocument != null)
            {
                mfParentPackageDocument.ReleaseAttachment(this);
            }
        }
        private void UpdateParentPackage(bool pResetID)
        {
            // Tells the parent package that the attachment's file changed; pResetID asks it to
            // reset the attachment's ID.
            if (mfParentPackageDocument != null)
            {
                mfParentPackageDocument.UpdateAttachment(this, pResetID);
            }
        }

        /// <summary>
        /// Saves this package's own attachments before the package file is written, so the written
        /// file includes their latest content.
        /// </summary>
        private void SavePackageAttachments(SaveTypeEnum pSaveType, Int32 pProgressID)
        {
            if (mfPackageDocument != null)
            {
                mfPackageDocument.SaveAttachments(this, pSaveType, pProgressID);
            }
        }
        /// <summary>
        /// Runs first in Close. Attachments of this package are closed (pLoadDocument is passed on
        /// from the delete flag), then this document is released from its own parent.
        /// </summary>
        private void ClosePackage(bool pLoadDocument)
        {
            if (mfPackageDocument != null)
            {
                mfPackageDocument.CloseAttachments(this, pLoadDocument);
            }
            if (mfParentPackageDocument != null)
            {
                mfParentPackageDocument.ReleaseAttachment(this);
            }
        }
        #endregion

        #region helpers
        internal System.IO.Stream DataStream
        {
            get
            {
                return mfStream;
            }
        }
        public string ID
        {
            get
            {
                // The ID is the two trailer ID strings joined by "-". Without a two-element ID,
                // the full path of the display name is used instead.
                PDFArray lArray = mfTrailer.ID;
                if (lArray == null || lArray.Length < 2)
                {
                    return Path.GetFullPath(this.FileName);
                }
                else
                {
                    return ((PDFString)lArray[0]).Value + "-" + ((PDFString)lArray[1]).Value;
                }
            }
        }
        /// <summary>
        /// Produces a trailer ID pair. The hash input is the current time, the path, the file
        /// length (0 when the file is missing) and every built-in info value, hashed with MD5.
        /// Errors are reported and give null.
        /// </summary>
        internal PDFArray CreateNewID()
        {
            try
            {
                PDFArray lNewID = null;
                if (mfTrailer != null)
                {
                    lNewID = mfTrailer.ID;
                }
                StringBuilder lSB = new StringBuilder();
                lSB.Append(System.DateTime.Now.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
                lSB.Append(mfFileName);

                if (File.Exists(mfFileName))
                {
                    System.IO.FileInfo lFileInfo = new System.IO.FileInfo(mfFileName);
                    lSB.Append(lFileInfo.Length);
                }
                else
                {
                    lSB.Append(0);
                }
                if (mfDocumentInfo != null)
                {
                    Dictionary<string, string> lInfos = mfDocumentInfo.GetBuiltAllInInfo();
                    foreach (string lInfoString in lInfos.Values)
                    {
                        lSB.Append(lInfoString);
                    }
                }
                PDFBlock lBlock = new PDFBlock(BBMD5.ComputeHash(DradeZa.Util.PDFUtil.StrToByte(lSB.ToString())));
                PDFString lNew = new PDFString(lBlock.ToString());

                // A document with no ID gets the new value in both slots. An existing ID keeps its
                // first part and only replaces the second, following the PDF rule that the first
                // identifier is permanent and the second changes with each save.
                if (lNewID == null)
                {
                    lNewID = new PDFArray();
                    lNewID.Add(lNew);
                    lNewID.Add(lNew);
                }
                else
                {
                    lNewID[1] = lNew;
                }
                ((PDFString)lNewID[0]).EncodeEnum = PDFStringEncodeEnum.HEX;
                ((PDFString)lNewID[1]).EncodeEnum = PDFStringEncodeEnum.HEX;
                return lNewID;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            return null;
        }
        #endregion

        #region size
        /// <summary>
        /// Returns the full scroll extent of the view for a layout. Unscaled page sizes are summed
        /// once and cached in the mfSummed fields, then multiplied by pScale; gaps of pSpacing are
        /// added unscaled. With a 90 or 270 degree view rotation, page width and height swap roles.
        /// </summary>
        public System.Drawing.SizeF GetSummedSize(Page pActivePage, float pSpacing, float pScale, PageLayoutEnum pPageLayout, Int32 pViewRotation)
        {
            try
            {
                // A closed document has no size.
                if (mfDocCatalog == null)
                {
                    return new SizeF(0, 0);
                }

                float lH = 0;
                float lW = 0;
                int lPageCount = mfDocCatalog.Pages.Count;
                // True for 90 and 270 degrees: 90 % 180 is 90, while 0 and 180 give 0. A negative
                // value such as -90 gives -90 and counts as unrotated.
                bool lRotatesTo90OrMore = (pViewRotation % 180) > 1;
                // The cache is keyed only by layout and rotation. Page edits must call
                // ResetSummedSize, because a change in page sizes alone does not invalidate it.
                if (pPageLayout != mfLastPageLayout || pViewRotation != mfLastViewRotation)
                {
                    //if the page layout or page rotation has changed then invalidate the cache values
                    mfSummedWidth = -1;
                    mfSummedHeight = -1;
                    mfLeftWidth = -1;
                }

                SizeF lSize;
                switch (pPageLayout)
                {
                    case PageLayoutEnum.None:
                    case PageLayoutEnum.OneColumn:
                        // One column: one gap per page vertically and one gap across. With pages
                        // 600 and 800 high and 500 and 700 wide, spacing 10 and scale 1, the
                        // result is 710 wide and 1420 high.
                        lH = lPageCount * pSpacing;
                        lW = pSpacing;

                        if (mfSummedHeight == -1)
                        {
                            mfSummedHeight = 0;
                            mfSummedWidth = 0;

                            // When rotated, page widths stack vertically and the tallest page sets
                            // the column width.
                            if (lRotatesTo90OrMore)
                            {
                                for (int i = 0; i < lPageCount; i++)
                                {
                                    Page lPage = mfDocCatalog.Pages[i];
                                    mfSummedHeight += lPage.Width;
                                    if (lPage.Height > mfSummedWidth)
                                    {
                                        mfSummedWidth = lPage.Height;
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lPageCount; i++)
                                {
                                    Page lPage = mfDocCatalog.Pages[i];
                                    mfSummedHeight += lPage.Height;
                                    if (lPage.Width > mfSummedWidth)
                                    {
                                        mfSummedWidth = lPage.Width;
                                    }
                                }
                            }
                        }
                        break;

                    case PageLayoutEnum.SinglePage:
                        // Single page reserves one more vertical gap than One column: (count + 1)
                        // gaps.
                        lH = (lPageCount + 1) * pSpacing;
                        lW = pSpacing;

                        if (mfSummedHeight == -1)
                        {
                            mfSummedHeight = 0;
                            if (lRotatesTo90OrMore)
                            {
                                for (int i = 0; i < lPageCount; i++)
                                {
                                    mfSummedHeight += mfDocCatalog.Pages[i].Width;
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lPageCount; i++)
                                {
                                    mfSummedHeight += mfDocCatalog.Pages[i].Height;
                                }
                            }
                        }
                        // The width follows only the active page and is refreshed on every call,
                        // so pActivePage must be supplied for this layout.
                        if (lRotatesTo90OrMore)
                        {
                            mfSummedWidth = pActivePage.Height;
                        }
                        else
                        {
                            mfSummedWidth = pActivePage.Width;
                        }
                        break;

                    case PageLayoutEnum.TwoColumnLeft:
                        // Two columns starting on the left: pages pair as (0,1), (2,3) and so on.
                        // Each row adds the taller page of its pair. The left column is as wide as
                        // the widest even-index page and the right column as the widest odd-index
                        // page.
                        lH = (lPageCount / 2 + 2) * pSpacing;
                        lW = pSpacing * 2;

                        if (mfSummedHeight == -1)
                        {
                            mfSummedHeight = 0;
                            Pages lPages = mfDocCatalog.Pages;

                            if (lPageCount > 0)
                            {
                                float lMaxH1 = 0;
                                float lMaxH2 = 0;
                                // The bound count - 1 stops before a last unpaired page; for 5
                                // pages the loop visits pairs (0,1) and (2,3).
                                for (int i = 0; i < lPageCount - 1; i += 2)
                                {
                                    Page lPage1 = lPages[i];
                                    Page lPage2 = lPages[i + 1];
                                    if (lRotatesTo90OrMore)
                                    {
                                        mfSummedHeight += Math.Max(lPage1.Width, lPage2.Width);
                                        if (lPage1.Height > lMaxH1)
                                        {
                                            lMaxH1 = lPage1.Height;
                                        }
                                        if (lPage2.Height > lMaxH2)
                                        {
                                            lMaxH2 = lPage2.Height;
                                        }
                                    }
                                    else
                                    {
                                        mfSummedHeight += Math.Max(lPage1.Height, lPage2.Height);
                                        if (lPage1.Width > lMaxH1)
                                        {
                                            lMaxH1 = lPage1.Width;
                                        }
                                        if (lPage2.Width > lMaxH2)
                                        {
                                            lMaxH2 = lPage2.Width;
                                        }
                                    }
                                }
                                //if there is an odd page out then take it into account
                                if (lPageCount % 2 == 1)
                                {
                                    if (lRotatesTo90OrMore)
                                    {
                                        mfSummedHeight += lPages[lPageCount - 1].Width;
                                        float lHeight = lPages[lPageCount - 1].Height;
                                        if (lHeight > lMaxH1)
                                        {
                                            lMaxH1 = lHeight;
                                        }
                                    }
                                    else
                                    {
                                        mfSummedHeight += lPages[lPageCount - 1].Height;
                                        float lHeight = lPages[lPageCount - 1].Width;
                                        if (lHeight > lMaxH1)
                                        {
                                            lMaxH1 = lHeight;
                                        }
                                    }
                                }
                                mfSummedWidth = lMaxH1 + lMaxH2;
                                mfLeftWidth = lMaxH1;
                            }
                        }
                        break;

                    case PageLayoutEnum.TwoColumnRight:
                        // Two columns starting on the right: page 0 fills the first row alone,
                        // then pairs are (1,2), (3,4) and so on. Page 0 adds height but does not
                        // count toward either column width.
                        lH = (lPageCount / 2 + 2) * pSpacing;
                        lW = pSpacing * 2;

                        if (mfSummedHeight == -1)
                        {
                            mfSummedHeight = 0;
                            Pages lPages = mfDocCatalog.Pages;

                            if (lPageCount > 0)
                            {
                                float lMaxH1 = 0;
                                float lMaxH2 = 0;
                                if (lRotatesTo90OrMore)
                                {
                                    mfSummedHeight += lPages[0].Width;
                                }
                                else
                                {
                                    mfSummedHeight += lPages[0].Height;
                                }

                                // For 6 pages the loop pairs (1,2) and (3,4); page 5 is left for
                                // the check below.
                                for (int i = 1; i < lPageCount - 1; i += 2)
                                {
                                    Page lPage1 = lPages[i];
                                    Page lPage2 = lPages[i + 1];
                                    if (lRotatesTo90OrMore)
                                    {
                                        mfSummedHeight += Math.Max(lPage1.Width, lPage2.Width);
                                        if (lPage1.Height > lMaxH1)
                                        {
                                            lMaxH1 = lPage1.Height;
                                        }
                                        if (lPage2.Height > lMaxH2)
                                        {
                                            lMaxH2 = lPage2.Height;
                                        }
                                    }
                                    else
                                    {
                                        mfSummedHeight += Math.Max(lPage1.Height, lPage2.Height);
                                        if (lPage1.Width > lMaxH1)
                                        {
                                            lMaxH1 = lPage1.Width;
                                        }
                                        if (lPage2.Width > lMaxH2)
                                        {
                                            lMaxH2 = lPage2.Width;
                                        }
                                    }
                                }
                                //if there is an odd page out then take it into account
                                if (lPageCount % 2 == 0)
                                {
                                    if (lRotatesTo90OrMore)
                                    {
                                        mfSummedHeight += lPages[lPageCount - 1].Width;
                                        float lHeight = lPages[lPageCount - 1].Height;
                                        if (lHeight > lMaxH1)
                                        {
                                            lMaxH1 = lHeight;
                                        }
                                    }
                                    else
                                    {
                                        mfSummedHeight += lPages[lPageCount - 1].Height;
                                        float lHeight = lPages[lPageCount - 1].Width;
                                        if (lHeight > lMaxH1)
                                        {
                                            lMaxH1 = lHeight;
                                        }
                                    }
                                }
                                mfSummedWidth = lMaxH1 + lMaxH2;
                                mfLeftWidth = lMaxH1;
                            }
                        }
                        break;

                    case PageLayoutEnum.TwoPageLeft:
                        // Two-page spreads starting on the left. Heights are summed as for two
                        // columns, but the width is only the spread that holds the active page,
                        // recomputed on every call. The even-index page is on the left.
                        lH = (lPageCount / 2 + 2) * pSpacing;
                        lW = pSpacing * 2;

                        Pages lPages2 = mfDocCatalog.Pages;
                        if (lPageCount > 0)
                        {
                            if (mfSummedHeight == -1)
                            {
                                mfSummedHeight = 0;
                                if (lRotatesTo90OrMore)
                                {
                                    for (int i = 0; i < lPageCount - 1; i += 2)
                                    {
                                        mfSummedHeight += Math.Max(lPages2[i].Width, lPages2[i + 1].Width);
                                    }
                                    //if there is an odd page out then take it into account
                                    if (lPageCount % 2 == 1)
                                    {
                                        mfSummedHeight += lPages2[lPageCount - 1].Width;
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < lPageCount - 1; i += 2)
                                    {
                                        mfSummedHeight += Math.Max(lPages2[i].Height, lPages2[i + 1].Height);
                                    }
                                    //if there is an odd page out then take it into account
                                    if (lPageCount % 2 == 1)
                                    {
                                        mfSummedHeight += lPages2[lPageCount - 1].Height;
                                    }
                                }
                            }

                            float lMaxHeight = 0;
                            float lLeftSidePageHeight = 0;

                            if (lRotatesTo90OrMore)
                            {
                                // If the active page has an odd index it is the right page and its
                                // left partner is the page before. Otherwise it is the left page
                                // and its partner is the page after, when one exists.
                                if ((pActivePage.Index % 2) == 1)
                                {
                                    lLeftSidePageHeight = pActivePage.Height;
                                    if (pActivePage.Index > 0)
                                    {
                                        lMaxHeight = lPages2[pActivePage.Index - 1].Height;
                                    }
                                }
                                else
                                {
                                    lMaxHeight = pActivePage.Height;
                                    if (pActivePage.Index < lPageCount - 1)
                                    {
                                        lLeftSidePageHeight = lPages2[pActivePage.Index + 1].Height;
                                    }
                                }
                            }
                            else
                            {
                                if ((pActivePage.Index % 2) == 1)
                                {
                                    lLeftSidePageHeight = pActivePage.Width;
                                    if (pActivePage.Index > 0)
                                    {
                                        lMaxHeight = lPages2[pActivePage.Index - 1].Width;
                                    }
                                }
                                else
                                {
                                    lMaxHeight = pActivePage.Width;
                                    if (pActivePage.Index < lPageCount - 1)
                                    {
                                        lLeftSidePageHeight = lPages2[pActivePage.Index + 1].Width;
                                    }
                                }
                            }
                            // mfLeftWidth is the even-index page of the spread. With active page
                            // 3, widths 600 (page 2) and 500 (page 3) give a width of 1100 and
                            // mfLeftWidth 600.
                            mfSummedWidth = lMaxHeight + lLeftSidePageHeight;
                            mfLeftWidth = lMaxHeight;
                        }
                        break;

                    case PageLayoutEnum.TwoPageRight:
                        // Two-page spreads starting on the right. Page 0 stands alone, then
                        // spreads are (1,2), (3,4) and so on. The odd-index page is on the left.
                        lH = (lPageCount / 2 + 2) * pSpacing;
                        lW = pSpacing * 2;

                        Pages lPages3 = mfDocCatalog.Pages;
                        if (lPageCount > 0)
                        {
                            if (mfSummedHeight == -1)
                            {
                                mfSummedHeight = 0;
                                if (lRotatesTo90OrMore)
                                {
                                    mfSummedHeight += lPages3[0].Width;
                                    for (int i = 1; i < lPageCount - 1; i += 2)
                                    {
                                        mfSummedHeight += Math.Max(lPages3[i].Width, lPages3[i + 1].Width);
                                    }
                                    //if there is an odd page out then take it into account
                                    if (lPageCount % 2 == 0)
                                    {
                                        mfSummedHeight += lPages3[lPageCount - 1].Width;
                                    }
                                }
                                else
                                {
                                    mfSummedHeight += lPages3[0].Height;
                                    for (int i = 1; i < lPageCount - 1; i += 2)
                                    {
                                        mfSummedHeight += Math.Max(lPages3[i].Height, lPages3[i + 1].Height);
                                    }
                                    //if there is an odd page out then take it into account
                                    if (lPageCount % 2 == 0)
                                    {
                                        mfSummedHeight += lPages3[lPageCount - 1].Height;
                                    }
                                }
                            }

                            float lMaxHeight = 0;
                            float lLeftSidePageHeight = 0;

                            if (lRotatesTo90OrMore)
                            {
                                // Active page 0 has no page before it, so its left slot stays 0
                                // and the page is drawn as a lone right-hand page.
                                if ((pActivePage.Index % 2) == 0)
                                {
                                    lLeftSidePageHeight = pActivePage.Height;
                                    if (pActivePage.Index > 0)
                                    {
                                        lMaxHeight = lPages3[pActivePage.Index - 1].Height;
                                    }
                                }
                                else
                                {
                                    lMaxHeight = pActivePage.Height;
                                    if (pActivePage.Index < lPageCount - 1)
                                    {
                                        lLeftSidePageHeight = lPages3[pActivePage.Index + 1].Height;
                                    }
                                }
                            }
                            else
                            {
                                if ((pActivePage.Index % 2) == 0)
                                {
                                    lLeftSidePageHeight = pActivePage.Width;
                                    if (pActivePage.Index > 0)
                                    {
                                        lMaxHeight = lPages3[pActivePage.Index - 1].Width;
                                    }
                                }
                                else
                                {
                                    lMaxHeight = pActivePage.Width;
                                    if (pActivePage.Index < lPageCount - 1)
                                    {
                                        lLeftSidePageHeight = lPages3[pActivePage.Index + 1].Width;
                                    }
                                }
                            }
                            mfSummedWidth = lMaxHeight + lLeftSidePageHeight;
                            mfLeftWidth = lMaxHeight;
                        }
                        break;
                }
                // Records the key for the cached sums, for the next call's comparison.
                mfLastPageLayout = pPageLayout;
                mfLastViewRotation = pViewRotation;

                // Gaps stay unscaled while page extents scale. A summed height of 1400 at scale
                // 0.5 with 20 of gaps gives 720.
                lSize = new SizeF(lW + mfSummedWidth * pScale, lH + mfSummedHeight * pScale);
                return lSize;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            // Any exception, for example a missing active page in a spread layout, is reported and
            // gives an empty size.
            return System.Drawing.SizeF.Empty;
        }
        internal void ResetSummedSize()
        {
            mfSummedWidth = -1;
            mfSummedHeight = -1;
            mfLastPageLayout = PageLayoutEnum.None;
        }
        /// <summary>
        /// Returns the top-left point of a page in the same space as GetSummedSize. The names are
        /// used as they stand: lX accumulates the heights of rows above (the vertical offset), lY
        /// the gaps above, and lHAdjust and lWAdjust give the horizontal position.
        /// </summary>
        public System.Drawing.PointF GetPageOffset(Page pPage, float pSpacing, float pScale, PageLayoutEnum pPageLayout, Int32 pViewRotation)
        {
            try
            {
                //Get page offsets
                int lmfPageIndex = pPage.Index;
                float lY = 0;
                float lX = 0;
                float lWAdjust = 0;
                float lHAdjust = 0;

                // Tests > 0 where GetSummedSize tests > 1; for rotations in multiples of 90 both
                // give the same answer.
                bool lDimRotates90 = (pViewRotation % 180) > 0;

                switch (pPageLayout)
                {
                    case PageLayoutEnum.None:
                    case PageLayoutEnum.OneColumn:
                        // One column: page i sits below i whole pages and i + 0.5 gaps. With index
                        // 2, pages 600 and 800 high above it, spacing 10 and scale 1, the vertical
                        // offset is 25 + 1400 = 1425.
                        lY = (lmfPageIndex + 0.5f) * pSpacing;
                        lWAdjust = pSpacing / 2;

                        Pages lPListOne = mfDocCatalog.Pages;
                        if (lDimRotates90)
                        {
                            for (int i = 0; i < lmfPageIndex; i++)
                            {
                                lX += lPListOne[i].Width;
                            }
                            // Horizontal centring uses the cached summed width, so it only takes
                            // effect after GetSummedSize has filled the cache; before that the
                            // page sits at the left edge.
                            if (mfSummedWidth != -1)
                            {
                                lHAdjust = (mfSummedWidth - pPage.Height) / 2;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lmfPageIndex; i++)
                            {
                                lX += lPListOne[i].Height;
                            }
                            if (mfSummedWidth != -1)
                            {
                                lHAdjust = (mfSummedWidth - pPage.Width) / 2;
                            }
                        }
                        break;
                    // Single page: earlier pages still stack with a full gap each, but there is no
                    // horizontal centring and no dependence on the cache.
                    case PageLayoutEnum.SinglePage:
                        if (lDimRotates90)
                        {
                            lY = (lmfPageIndex + 1) * pSpacing;
                            for (int i = 0; i < lmfPageIndex; i++)
                            {
                                lX += mfDocCatalog.Pages[i].Width;
                            }
                            lWAdjust = pSpacing / 2;
                        }
                        else
                        {
                            lY = (lmfPageIndex + 1) * pSpacing;
                            for (int i = 0; i < lmfPageIndex; i++)
                            {
                                lX += mfDocCatalog.Pages[i].Height;
                            }
                            lWAdjust = pSpacing / 2;
                        }
                        break;
                    case PageLayoutEnum.TwoColumnLeft:
                        // Two columns left: the row is i / 2 using integer division, so pages 4
                        // and 5 share row 2 and sit three gaps down.
                        lY = (lmfPageIndex / 2 + 1) * pSpacing;

                        Pages lPListTwoLeft = mfDocCatalog.Pages;
                        // Page 0 skips this block, so both of its offsets stay 0.
                        if (lmfPageIndex > 0)
                        {
                            if (lDimRotates90)
                            {
                                // For index 5 the loop adds pairs (0,1) and (2,3), the two rows
                                // above row 2.
                                for (int i = 0; i < lmfPageIndex - 1; i += 2)
                                {
                                    lX += Math.Max(lPListTwoLeft[i].Width, lPListTwoLeft[i + 1].Width);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lmfPageIndex - 1; i += 2)
                                {
                                    lX += Math.Max(lPListTwoLeft[i].Height, lPListTwoLeft[i + 1].Height);
                                }
                            }

                            if (mfSummedWidth != -1)
                            {
                                // Odd-index pages start right of the left column, after its width
                                // and 1.5 gaps. Even-index pages are right-aligned against that
                                // column, so narrower pages keep a shared inner edge.
                                if (pPage.Index % 2 == 1)
                                {
                                    lHAdjust = mfLeftWidth;
                                    lWAdjust = pSpacing * 1.5f;
                                }
                                else
                                {
                                    if (lDimRotates90)
                                    {
                                        lHAdjust = mfLeftWidth - pPage.Height;
                                    }
                                    else
                                    {
                                        lHAdjust = mfLeftWidth - pPage.Width;
                                    }
                                    lWAdjust = pSpacing * 0.5f;
                                }
                            }
                        }
                        break;
                    case PageLayoutEnum.TwoColumnRight:
                        // Two columns right: page 0 is its own first row, so page i sits in row (i
                        // + 1) / 2. Page 3 is in row 2, below rows [0] and [1,2].
                        lY = ((lmfPageIndex + 1) / 2 + 1) * pSpacing;

                        Pages lPListTwoRight = mfDocCatalog.Pages;
                        if (lmfPageIndex > 0)
                        {
                            if (lDimRotates90)
                            {
                                // Row 0 is always page 0 alone; the loop then adds the taller page
                                // of each earlier pair (1,2), (3,4) and so on.
                                lX += lPListTwoRight[0].Width;
                                for (int i = 2; i < lmfPageIndex; i += 2)
                                {
                                    lX += Math.Max(lPListTwoRight[i - 1].Width, lPListTwoRight[i].Width);
                                }
                            }
                            else
                            {
                                lX += lPListTwoRight[0].Height;
                                for (int i = 2; i < lmfPageIndex; i += 2)
                                {
                                    lX += Math.Max(lPListTwoRight[i - 1].Height, lPListTwoRight[i].Height);
                                }
                            }

                            if (mfSummedWidth != -1)
                            {
                                // Here the even-index pages after page 0 form the right column, so
                                // the roles are swapped compared with TwoColumnLeft.
                                if (pPage.Index % 2 == 0)
                                {
                                    lHAdjust = mfLeftWidth;
                                    lWAdjust = pSpacing * 1.5f;
                                }
                                else
                                {
                                    if (lDimRotates90)
                                    {
                                        lHAdjust = mfLeftWidth - pPage.Height;
                                    }
                                    else
                                    {
                                        lHAdjust = mfLeftWidth - pPage.Width;
                                    }
                                    lWAdjust = pSpacing * 0.5f;
                                }
                            }
                        }
                        break;
                    case PageLayoutEnum.TwoPageLeft:
                        // Two-page left: rows as in TwoColumnLeft. The left page starts at the
                        // edge without right alignment, and the right page follows mfLeftWidth,
                        // which GetSummedSize took from the active spread.
                        lY = (lmfPageIndex / 2 + 1) * pSpacing;

                        Pages lPListTwoPageLeft = mfDocCatalog.Pages;
                        if (lmfPageIndex > 0)
                        {
                            if (lDimRotates90)
                            {
                                for (int i = 0; i < lmfPageIndex - 1; i += 2)
                                {
                                    lX += Math.Max(lPListTwoPageLeft[i].Width, lPListTwoPageLeft[i + 1].Width);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < lmfPageIndex - 1; i += 2)
                                {
                                    lX += Math.Max(lPListTwoPageLeft[i].Height, lPListTwoPageLeft[i + 1].Height);
                                }
                            }

                            if (mfSummedWidth != -1)
                            {
                                if (pPage.Index % 2 == 1)
                                {
                                    lHAdjust = mfLeftWidth;
                                    lWAdjust = pSpacing * 1.5f;
                                }
                                else
                                {
                                    lHAdjust = 0;
                                    lWAdjust = pSpacing * 0.5f;
                                }
                            }
                        }
                        break;
                    case PageLayoutEnum.TwoPageRight:
                        // Two-page right: rows as in TwoColumnRight. Odd-index pages are on the
                        // left with no shift, and even-index pages follow the left page's width.
                        lY = ((lmfPageIndex + 1) / 2 + 1) * pSpacing;

                        Pages lPListTwoPageRight = mfDocCatalog.Pages;
                        if (lmfPageIndex > 0)
                        {
                            if (lDimRotates90)
                            {
                                lX += lPListTwoPageRight[0].Width;
                                for (int i = 2; i < lmfPageIndex; i += 2)
                                {
                                    lX += Math.Max(lPListTwoPageRight[i - 1].Width, lPListTwoPageRight[i].Width);
                                }
                            }
                            else
                            {
                                lX += lPListTwoPageRight[0].Height;
                                for (int i = 2; i < lmfPageIndex; i += 2)
                                {
                                    lX += Math.Max(lPListTwoPageRight[i - 1].Height, lPListTwoPageRight[i].Height);
                                }
                            }

                            if (mfSummedWidth != -1)
                            {
                                if (pPage.Index % 2 == 0)
                                {
                                    lHAdjust = mfLeftWidth;
                                    lWAdjust = pSpacing * 1.5f;
                                }
                                else
                                {
                                    lHAdjust = 0;
                                    lWAdjust = pSpacing * 0.5f;
                                }
                            }
                        }
                        break;
                }

                // Horizontal position is the fixed gaps plus the scaled column offset; vertical
                // position is the fixed gaps plus the scaled height of the rows above.
                return new PointF(lWAdjust + lHAdjust * pScale, lY + lX * pScale);

            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            // Any exception is reported and gives an empty point.
            return PointF.Empty;
        }
        #endregion

        #region annotations

        internal void DoAnnotationRefresh(Annotation pAnnotation)
        {
            if (IsTempRemote)
            {
                StudioRemoteDocument lSRD = RealRemoteDocument as StudioRemoteDocument;
                if (lSRD != null)
                {
                    lSRD.Document.DoAnnotationRefresh(pAnnotation);
                    return;
                }
            }

            if (mfOnAnnotationRefresh != null)
                mfOnAnnotationRefresh(pAnnotation);
        }
        #endregion

        #region print

        /// <summary>
        /// Prints every page to the named printer, or to the default printer when the name is null
        /// or empty. Pages are auto-rotated by 90 degrees when needed, centred and shrunk if large.
        /// Nothing happens when printing is forbidden, and errors are reported silently.
        /// </summary>
        public void Print(Control pInvokingControl, string pPrintTo)
        {
            try
            {
                if (!DocSecurityFlags.CanPrint)
                {
                    return;
                }
                PDFPrintSetup lPDFPrintSetup = null;
                if (string.IsNullOrEmpty(pPrintTo))
                {
                    lPDFPrintSetup = PDFPrintSetup.FromDefaultPrinter();
                }
                else
                {
                    lPDFPrintSetup = PDFPrintSetup.FromName(pPrintTo);
                }
                int lPageCount = DocCatalog.Pages.Count;
                List<int> lAIList = new List<int>();
                for (int i = 0; i < lPageCount; i++)
                {
                    lAIList.Add(i);
                }
                lPDFPrintSetup.Pages = lAIList;
                lPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotate90;
                lPDFPrintSetup.Center = true;
                lPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
                // The print job is named after the leaf of the display name.
                lPDFPrintSetup.JobName = Path.GetFileName(FileName);
                PDFPrintJob lPrintJob = new PDFPrintJob(UniqueID.Get(), this, lPDFPrintSetup);
                lPrintJob.Print(pInvokingControl);
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.ErrSilent(e1);
            }
        }
        #endregion

        #region import/export
        /// <summary>
        /// Imports each file in turn under one busy indicator. The compound &amp;= always evaluates
        /// the call, so a failing file does not stop later ones, but it makes the overall result
        /// false.
        /// </summary>
        public bool ImportComments(string[] pFiles, bool pCreatePages, bool pSilent)
        {
            bool lReturn = true;
            try
            {
                mfDocuments.DoDocBusyStart(this, Resources.ImportComments);
                foreach (string lFile in pFiles)
                {
                    lReturn &= ImportComments(lFile, pCreatePages, pSilent);
                }
                return lReturn;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
            finally
            {
                mfDocuments.DoDocBusyEnd(this);
            }
        }
        public bool ImportComments(string pFileName, bool pCreatePages, bool pSilent)
        {
            try
            {
                // Chooses the importer by lower-cased extension: a PDF goes through a temporary
                // XML export, FDF through the FDF importer, and XML or BAX directly. Any other
                // extension returns false.
                switch (Path.GetExtension(pFileName).ToLower())
                {
                    case ".pdf":
                        // GetTempFileName creates a file; the export writes to that name with .xml
                        // appended, and only the .xml file is removed below.
                        string lTempFile = System.IO.Path.GetTempFileName() + ".xml";
                        Documents lDocs = new Documents();
                        // A PDF that is already open in this collection is exported from its
                        // loaded instance. Otherwise it is opened in a scratch collection just
                        // long enough to export its comments, then closed.
                        Document lDoc = mfDocuments[pFileName];
                        if (lDoc == null)
                        {
                            Documents.DocumentOpenResultEnu lOpenResults;
                            // If the source cannot be opened no XML is written, so the XML import
                            // below fails to load the file and returns false.
                            lDoc = lDocs.Open(pFileName, false, out lOpenResults);
                            if (lDoc != null)
                            {
                                lDoc.ExportComments(lTempFile, true, false);
                                lDocs.Close(lDoc, false);
                            }
                        }
                        else
                        {
                            lDoc.ExportComments(lTempFile, true, false);
                        }
                        // Comments taken from a PDF go through the same XML path as a saved
                        // comment file, with the same permission check and page handling.
                        bool lReturn = ImportCommentsXml(lTempFile, pCreatePages, pSilent);

                        if (File.Exists(lTempFile))
                        {
                            File.Delete(lTempFile);
                        }
                        return lReturn;
                    case ".fdf":
                        FDFDocument lFDFDoc = new FDFDocument(this, pFileName);
                        return lFDFDoc.Import();

                    case ".xml":
                    case ".bax":
                        return ImportCommentsXml(pFileName, pCreatePages, pSilent);

                    default:
                        break;
                }
            }
            catch (PDFFileFormateException lPE)
            {
                // Format errors are also shown to the user through the owning collection; other
                // exceptions are only reported.
                DradeZa.Util.PDFUtil.Report.Err(lPE);
                mfDocuments.DoDocError(this, lPE.Message);
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            return false;
        }
        /// <summary>
        /// Stream entry point for callers that pass a user name and want the imported global IDs. A
        /// load failure is reported and gives false with rGlobalIDs null.
        /// </summary>
        internal bool ImportCommentsXml(Stream pXmlStream, string pUserName, bool pCreatePages, bool pNoBusy, bool pSilent, out List<string> rGlobalIDs)
        {
            rGlobalIDs = null;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(pXmlStream);
                return ImportCommentsXml(xmldoc, pUserName, pCreatePages, pNoBusy, pSilent, out rGlobalIDs);
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
        }
        private bool ImportCommentsXml(string pFileName, bool pCreatePages, bool pSilent)
        {
            try
            {
                // File imports need comment permission and discard the collected global IDs.
                if (!DocSecurityFlags.CanComment)
                {
                    return false;
                }
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(pFileName);
                List<string> lGlobaIDs;
                return ImportCommentsXml(xmldoc, null, pCreatePages, false, pSilent, out lGlobaIDs);
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
        }
        /// <summary>
        /// Reads the comment XML: a root Document element with a Version attribute, optional
        /// GlobalResources, an optional Catalog holding Sequences and Actions, then Page elements
        /// carrying markups. Pages past the end are created blank when pCreatePages is set;
        /// otherwise they are skipped and a warning is raised.
        /// </summary>
        private bool ImportCommentsXml(XmlDocument pXmlDoc, string pUserName, bool pCreatePages, bool pNoBusy, bool pSilent, out List<string> rGlobalIDs)
        {
            try
            {
                rGlobalIDs = new List<string>();
                if (!pNoBusy)
                {
                    mfDocuments.DoDocBusyStart(this, Resources.ImportComments);
                }
                XmlNode objRoot = pXmlDoc.SelectSingleNode("Document");
                // A missing root element or Version attribute throws here, so the import fails
                // before anything in the document has changed.
                float lVersion = float.Parse(objRoot.Attributes.GetNamedItem("Version").Value, Util.PDFUtil.NFI);

                //Import and Store Global Resources
                XmlNode lGlobalRes = objRoot.SelectSingleNode("GlobalResources");
                if (lGlobalRes != null)
                {
                    // Each resource carries a zipped-hex ID and raw content. They are decoded and
                    // stored in the collection-wide resource table before any markup that may
                    // refer to them is read.
                    foreach (XmlNode rItem in lGlobalRes)
                    {
                        string lKey = Util.PDFUtil.ZippedHexStringToString(rItem.SelectSingleNode("ID").FirstChild.Value);
                        string lValue = Util.PDFUtil.ZippedHexStringToString(rItem.SelectSingleNode("Raw").FirstChild.Value);
                        mfDocuments.GlobalPDFRes.Set(lKey, lValue);
                    }
                }

                HashSet<string> lFoundIDs = new HashSet<string>();
                HashSet<string> lLoadedSequenceIDs = new HashSet<string>();

                XmlNode xmlnodeCatalog = objRoot.SelectSingleNode("Catalog");
                if (xmlnodeCatalog != null)
                {
                    //Import BSI Sequence
                    XmlNode lNodeBSISequence = xmlnodeCatalog.SelectSingleNode("Sequences");
                    // Sequences load first and report the instance IDs they defined, which keeps
                    // those instances out of the cleanup pass below.
                    if (lNodeBSISequence != null)
                    {
                        BSISequences lBSISeqs = mfDocCatalog.CreateBSISequences();
                        lBSISeqs.LoadFromXML(lNodeBSISequence, out lLoadedSequenceIDs);
                    }
                    XmlNode lNodeBSIAction = xmlnodeCatalog.SelectSingleNode("Actions");
                    if (lNodeBSIAction != null)
                    {
                        BSIActions lBSIActions = mfDocCatalog.CreateBSIActions();
                        lBSIActions.LoadFromXml(lNodeBSIAction);
                    }
                }

                XmlNodeList objList = objRoot.SelectNodes("Page");
                bool lFoundAnnotPageMissing = false;
                foreach (XmlNode xmlnode in objList)
                {
                    // The Index attribute is zero-based; a value at or beyond the page count is
                    // handled by the next two branches.
                    int pi = int.Parse(xmlnode.Attributes.GetNamedItem("Index").Value);

                    if (pi < mfDocCatalog.Pages.Count)
                    {
                        Page lPage = mfDocCatalog.Pages[pi];
                        lPage.ImportMarkups(xmlnode, lFoundIDs, pUserName, rGlobalIDs);
                    }
                    else if (pCreatePages)
                    {
                        //The page size is saved with each page node
                        XmlNode pageWNode = xmlnode.SelectSingleNode("Width");
                        // Missing size nodes default to 612 by 792 points, US Letter. PageInsert
                        // receives the values divided by 72, that is inches, so 612 becomes 8.5.
                        float lWidth = pageWNode != null ? float.Parse(pageWNode.FirstChild.Value, Util.PDFUtil.NFI) : 612f;
                        XmlNode pageHNode = xmlnode.SelectSingleNode("Height");
                        float lHeight = pageHNode != null ? float.Parse(pageHNode.FirstChild.Value, Util.PDFUtil.NFI) : 792f;

                        mfDocCatalog.PageInsert(pi, lWidth / 72.0f, lHeight / 72.0f, 1, Page.PageStyleEnum.Blank);
                        Page lPage = mfDocCatalog.Pages[pi];
                        lPage.ImportMarkups(xmlnode, lFoundIDs, pUserName, rGlobalIDs);
                    }
                    else
                    {
                        lFoundAnnotPageMissing = true;
                    }
                }
                // lFoundIDs holds the sequence instance IDs met on imported markups. An instance
                // with such an ID that was not defined by this file's Sequences section is
                // deleted, so the imported data takes its place.
                if (lFoundIDs.Count > 0)
                {
                    BSISequences lBSISeqs = mfDocCatalog.BSISequences;
                    if (lBSISeqs != null)
                    {
                        //Cleanup old markups on page and replace with new if there is a coresponding guid in the file
                        foreach (string lId in lFoundIDs)
                        {
                            if (!lLoadedSequenceIDs.Contains(lId))
                            {
                                BSISequenceItem lSeqItem = lBSISeqs.FindInstance(lId);
                                if (lSeqItem != null)
                                {
                                    lSeqItem.Delete();
                                }
                            }
                        }
                    }
                }

                // The missing-pages warning is suppressed for silent imports, but the import still
                // returns true.
                if (lFoundAnnotPageMissing && !pSilent)
                {
                    mfDocuments.DoDocWarning(this, Resources.ErrMsgSomeAnnotDidNotGetImported);
                }

                // The collection is told about the import even when no page matched.
                mfDocuments.DoDocMarkupImported(this);

                //Need to inform if there were sequence changes
                if (lFoundIDs.Count > 0 || lLoadedSequenceIDs.Count > 0)
                {
                    mfDocuments.DoDocSequenceUserSetChange(this);
                }
                return true;
            }
            catch (Exception e1)
            {
                // A failed import hands back null rather than a partial ID list.
                rGlobalIDs = null;
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
            finally
            {
                // The busy indicator is ended only if this call started it.
                if (!pNoBusy)
                {
                    mfDocuments.DoDocBusyEnd(this);
                }
            }
        }

        /// <summary>
        /// Exports Comments to XML without access to save location
        /// </summary>
        /// <param name="pXmlFileName">Path to save location for xml to be saved</param>
        /// <param name="pSilent">If no comments is found not message will be displayed when set to true</param>
        /// <param name="pExcludeFiltered">By setting this to true filtered comments will be ignored</param>
        /// <returns></returns>
        public bool ExportComments(string pXmlFileName, bool pSilent, bool pExcludeFiltered)
        {
            // Exports all users' comments.
            return ExportComments(pXmlFileName, null, pSilent, pExcludeFiltered);
        }

        /// <summary>
        /// Exports Comments to XML without access to save location
        /// </summary>
        /// <param name="pXmlFileName">Path to save location for xml to be saved</param>
        /// <param name="pByUserName">When set comments only from a particular user will be ignored if no comments is foudn for that user will go silently</param>
        /// <param name="pSilent">If no comments is found not message will be displayed when set to true</param>
        /// <param name="pExcludeFiltered">By setting this to true filtered comments will be ignored</param>
        /// <returns></returns>
        public bool ExportComments(string pXmlFileName, string pByUserName, bool pSilent, bool pExcludeFiltered)
        {
            // Exporting comments needs copy permission, except for remote documents. An .fdf
            // target goes through the FDF exporter; any other name is written as XML.
            try
            {
                if (!IsRemote && !DocSecurityFlags.CanCopy)
                {
                    return false;
                }
                switch (Path.GetExtension(pXmlFileName).ToLower())
                {
                    case ".fdf":
                        FDFDocument lFDFDoc = new FDFDocument(this);
                        return lFDFDoc.Export(pXmlFileName, false, true);

                    default:
                        // FileMode.Create truncates an existing file. FileShare.Read lets others
                        // read the file while it is being written.
                        FileStream lStream = new FileStream(pXmlFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                        bool lReturn = ExportComments(lStream, pByUserName, pExcludeFiltered, pSilent);
                        lStream.Close();
                        return lReturn;
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
        }
        /// <summary>
        /// Writes the XML that ImportCommentsXml reads: a Document root with Version 1.0, an
        /// optional Catalog with sequences and actions, one section per page with markups, then
        /// GlobalResources collected along the way.
        /// </summary>
        public bool ExportComments(Stream pStream, string pByUserName, bool pExcludeFiltered, bool pSilent)
        {
            try
            {
                if (!IsRemote && !DocSecurityFlags.CanCopy)
                {
                    return false;
                }
                XmlTextWriter lWriter = new XmlTextWriter(pStream, Encoding.UTF8);
                lWriter.Formatting = Formatting.Indented;
                lWriter.Indentation = 2;
                lWriter.WriteStartDocument();
                lWriter.WriteStartElement("Document");
                lWriter.WriteAttributeString("Version", (1.0f).ToString(Util.PDFUtil.NFI));

                // Actions and page markups add the IDs of shared resources they use; each ID is
                // written out once in the closing GlobalResources section.
                List<string> lGlobalResList = new List<string>();

                BSISequences lBSISeqs = mfDocCatalog.BSISequences;
                BSIActions lBSIActions = mfDocCatalog.BSIActions;

                if (lBSISeqs != null || lBSIActions != null)
                {
                    lWriter.WriteStartElement("Catalog");
                    if (lBSISeqs != null)
                    {
                        //Save out BSI Sequence
                        lWriter.WriteStartElement("Sequences");
                        lBSISeqs.SaveToXml(lWriter);
                        lWriter.WriteEndElement();
                    }

                    if (lBSIActions != null)
                    {
                        lWriter.WriteStartElement("Actions");
                        lBSIActions.SaveToXml(lWriter, lGlobalResList);
                        lWriter.WriteEndElement();
                    }
                    lWriter.WriteEndElement();
                }

                // When pExcludeFiltered is set, this collects the sequence IDs of markups that are
                // not filtered. Otherwise it holds the sequences no markup uses. Each page's
                // export receives it to decide which sequence data to include.
                HashSet<string> lFilteredOutIDs = new HashSet<string>();
                if (lBSISeqs != null)
                {
                    if (pExcludeFiltered)
                    {
                        foreach (Page lPage in mfDocCatalog.Pages)
                        {
                            // Each page's annotations are loaded before scanning, so pages not yet
                            // shown are included.
                            lPage.LoadAnnotations(false);
                            foreach (Annotation lAnnotation in lPage.Annotations)
                            {
                                AnnotationMarkup lMarkup = lAnnotation as AnnotationMarkup;
                                if (lMarkup != null && !lMarkup.Filtered)
                                {
                                    if (lMarkup.Sequence != null)
                                    {
                                        string lId = lMarkup.Sequence.InstanceID;
                                        if (!lFilteredOutIDs.Contains(lId))
                                        {
                                            lFilteredOutIDs.Add(lId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //Need to save out all non used BSI Sequences
                        lFilteredOutIDs = lBSISeqs.GetUnusedSequenceIdList();
                    }
                }

                bool lMarkupsFound = false;
                foreach (Page lPage in mfDocCatalog.Pages)
                {
                    // Annotations are loaded again for the export pass; pages already loaded by
                    // the scan above are passed the same call.
                    lPage.LoadAnnotations(false);
                    if (lPage.ExportMarkups(lWriter, lGlobalResList, pByUserName, pExcludeFiltered, lFilteredOutIDs))
                    {
                        lMarkupsFound = true;
                    }
                }

                //Save out global res
                if (lGlobalResList.Count > 0)
                {
                    lWriter.WriteStartElement("GlobalResources");
                    foreach (string lId in lGlobalResList)
                    {
                        lWriter.WriteStartElement("Resource");
                        lWriter.WriteElementString("ID", Util.PDFUtil.StringToZippedHexString(lId));
                        string lValue;
                        mfDocuments.GlobalPDFRes.Get(lId, out lValue);
                        lWriter.WriteElementString("Raw", Util.PDFUtil.StringToZippedHexString(lValue));
                        lWriter.WriteEndElement();
                    }
                    lWriter.WriteEndElement();
                }

                lWriter.WriteEndElement();
                lWriter.WriteEndDocument();
                lWriter.Flush();

                // A no-markups warning appears only for local documents on non-silent calls. The
                // method still returns true, and the file still contains the catalog section if
                // one was written.
                if (!IsRemote && (!lMarkupsFound) && (!pSilent))
                {
                    mfDocuments.DoDocWarning(Resources.WarnStrNoMarkupsToExport);
                }
                return true;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                return false;
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Pre-save hook chain in a fixed order: document will-save triggers, AcroForm save,
        /// OnDocSave subscribers, then the owning collection. Every save path calls it before
        /// writing.
        /// </summary>
        private void ProcessSave()
        {
            if (mfDocCatalog != null)
            {
                mfDocCatalog.TriggerDocument.DoWillSave();

                if (mfDocCatalog.AcroForm != null)
                {
                    mfDocCatalog.AcroForm.Save();
                }
            }

            if (mfOnDocSave != null)
                mfOnDocSave(this);

            mfDocuments.DoDocProcessSave(this);
        }
        private void ProcessSaved()
        {
            // Post-save hook chain. It deletes the temp-located source file and recomputes
            // revertability from the new revision count.
            DeleteTempFile();
            // Needs a loaded trailer. A file with three revisions that is not a package becomes
            // revertable.
            mfCanRevert = ((PDFDictionary)mfTrailer).GetRevisionCount() > 1 && !IsPackage;
            // mfBusy is lowered while OnDocSaved, AcroForm validation and the collection run, then
            // restored in finally, even if a handler throws.
            bool lBusy = mfBusy;
            try
            {
                mfBusy = false;
                if (mfOnDocSaved != null)
                    mfOnDocSaved(this);

                if (mfDocCatalog != null && mfDocCatalog.AcroForm != null)
                {
                    mfDocCatalog.AcroForm.Validate();
                }

                mfDocuments.DoDocProcessSaved(this);
            }
            finally
            {
                mfBusy = lBusy;
            }
            // The did-save trigger runs last, outside the busy window, and only when the catalog
            // still has a trigger document.
            if (mfDocCatalog != null && mfDocCatalog.TriggerDocument != null)
            {
                mfDocCatalog.TriggerDocument.DoDidSave();
            }
        }
        /// <summary>
        /// Turns a remote document into a plain local one before it is written to disk. It drops
        /// the remote link, clears the remote restrictions on all three permission sets, then
        /// detaches the remote object.
        /// </summary>
        private void DetachRemote()
        {
            if (IsRemote)
            {
                // The field is cleared before Detach is called, so IsRemote is already false while
                // the remote object detaches.
                ARemoteDocument lREM = mfRemoteDocument;
                mfRemoteDocument = null;
                mfDocSecurityFlags.ClearRemote();

                if (mfSecurityHandler != null)
                {
                    mfSecurityHandler.DocSecurityFlags.ClearRemote();
                }

                if (mfSecurityHandlerUpdated != null)
                {
                    mfSecurityHandlerUpdated.DocSecurityFlags.ClearRemote();
                }
                lREM.Detach();
            }
        }
        /// <summary>
        /// Builds an empty document in memory: a fresh xref list of size 0, a new font catalog,
        /// version 1.6 for packages and 1.4 otherwise, a new trailer and a new catalog.
        /// mfInUndoRedo stays true until finally resets it.
        /// </summary>
        internal void CreateNew(string pFileName, bool pAddBlankPage, bool pIsPackage)
        {
            try
            {
                mfInUndoRedo = true;
                Reset(false);
                mfFileName = pFileName;
                mfBaseFileName = pFileName;
                mfStream = null;
                mfXRefList = new XRefList(this);
                mfXRefList.SetSize(0);
                mfFontCatalog = new DradeZa.Fonts.FontCatalog(this);
                mfJBIG2Globals = null;

                if (pIsPackage)
                {
                    mfVersion = "%PDF-1.6";
                    mfVersionNumber = 1.6f;
                }
                else
                {
                    mfVersion = "%PDF-1.4";
                    mfVersionNumber = 1.4f;
                }

                // Fixed second header line for new documents; WriteFull writes it unless saving
                // PDF/A.
                mfBinaryComment = "%Çì\u008F¢";
                mfCanRevert = false;

                mfTrailer = new Trailer(this, true);
                // -1 is passed as the start position because a new document has no file to read
                // xrefs from.
                mfTrailer.InitXRefList(mfXRefList, -1);

                // Non-temp documents get document info with creation and modification dates, the
                // current user as author, and the product names as creator and producer (the
                // producer includes the collection's version string). Temp documents skip all of
                // this.
                if (!IsTemp)
                {
                    mfXRefList.LoadAll();
                    mfDocumentInfo = new DocumentInfo(this, mfTrailer.Information);
                    string lVersion = "";
                    if (mfDocuments != null)
                    {
                        lVersion = mfDocuments.GetVersion();
                    }
                    mfDocumentInfo.InitCreationDate();
                    mfDocumentInfo.InitModDate();
                    mfDocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, System.Environment.UserName);
                    mfDocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Creator, BrandManager.ProductNameShort);
                    mfDocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Producer, BrandManager.SubProductPDFLibrary + " " + lVersion);
                }

                // A new document starts without encryption; the catalog is then built on the new
                // trailer.
                mfSecurityHandler = null;

                mfDocCatalog = new DocCatalog(this);
                mfDocCatalog.CreateNew(mfTrailer, pAddBlankPage, pIsPackage);
            }
            finally
            {
                mfInUndoRedo = false;
            }
        }
        public void CopyDocDataForExtract(Document pDoc)
        {
            // An extracted document may have no info yet; this uses mfTrailer, so the trailer must
            // already exist.
            if (mfDocumentInfo == null)
            {
                mfDocumentInfo = new DocumentInfo(this, mfTrailer.Information);
            }
            mfDocumentInfo.CopyFrom(pDoc.mfDocumentInfo);

            //you can't use document.statemodels, because we're causing that
            //method to set it. so we'll explicitly check to see if we should
            //even do anything here
            StateModels lSrc = pDoc.StateModels;
            if (lSrc != null && lSrc.HasCustom())
            {
                StateModels lDst = StateModels;
                foreach (AStateModel lState in lSrc)
                {
                    StateModelCustom lCustomState = lState as StateModelCustom;
                    if (lCustomState != null && lDst[lCustomState.Key] == null)
                    {
                        lDst.Add(lCustomState);
                    }
                }
                lDst.Commit();
            }

            // Catalog-level data is copied last, after info and custom state models.
            mfDocCatalog.CopyDocData(pDoc);
        }

        /// <summary>
        /// Opens from a path. Reset clears all previous state, including the file name, which is
        /// why the names are set again afterwards. A fresh read stream, xref list and font catalog
        /// are made, then LoadFile parses header, trailer and catalog. LoadData loads catalog
        /// content later.
        /// </summary>
        internal void Open(string pFileName)
        {
            DradeZa.Util.PDFUtil.Report.TimerStart("Open");
            Reset(false);
            mfFileName = pFileName;
            mfBaseFileName = pFileName;

            mfStream = PDFFileStreamWapper.OpenRead(mfFileName, false, mfSharedMemName);
            mfXRefList = new XRefList(this);
            mfFontCatalog = new DradeZa.Fonts.FontCatalog(this);
            mfJBIG2Globals = null;

            LoadFile();
            DradeZa.Util.PDFUtil.Report.TimerEnd("Open");
        }
        /// <summary>
        /// Same as the path overload, but reads from the given stream; the name is kept only for
        /// display and error messages.
        /// </summary>
        internal void Open(Stream pStream, string pFileName)
        {
            DradeZa.Util.PDFUtil.Report.TimerStart("Open");
            Reset(false);
            mfFileName = pFileName;
            mfBaseFileName = pFileName;

            mfStream = pStream;
            mfXRefList = new XRefList(this);
            mfFontCatalog = new DradeZa.Fonts.FontCatalog(this);
            mfJBIG2Globals = null;

            LoadFile();
            DradeZa.Util.PDFUtil.Report.TimerStart("Open");
        }

        /// <summary>
        /// Same as Open, but the shared-memory name is set first so the stream wrapper reads
        /// through it. From then on IsSharedMemory is true and every save path refuses.
        /// </summary>
        internal void OpenShared(string pSharedMemName, string pFileName)
        {
            DradeZa.Util.PDFUtil.Report.TimerStart("OpenShared");
            Reset(false);
            mfFileName = pFileName;
            mfBaseFileName = pFileName;

            mfSharedMemName = pSharedMemName;
            mfStream = PDFFileStreamWapper.OpenRead(pFileName, false, mfSharedMemName);
            mfXRefList = new XRefList(this);
            mfFontCatalog = new DradeZa.Fonts.FontCatalog(this);
            mfJBIG2Globals = null;

            LoadFile();
            DradeZa.Util.PDFUtil.Report.TimerEnd("OpenShared");
        }
        /// <summary>
        /// Reopens the read stream on mfFileName, keeping the current stream's buffered mode when
        /// one exists. After a failure it retries up to pCount times with growing waits; with the
        /// default 3 the waits are 250, 500 and 750 ms.
        /// </summary>
        internal void ReopenStream(Boolean pBufferedReadAhead, int pCount = 3)
        {
            try
            {
                if (mfStream != null)
                {
                    pBufferedReadAhead = mfStream is PDFFileStreamWapper;
                    mfStream.Close();
                }

                mfStream = PDFFileStreamWapper.OpenRead(mfFileName, pBufferedReadAhead, mfSharedMemName);
            }
            catch (Exception e1)
            {
                if (pCount > 0)
                {
                    pCount--;
                    // Sleep grows with each retry: pCount 2 gives 250 ms, 1 gives 500 ms, 0 gives
                    // 750 ms.
                    Thread.Sleep(250 * (3 - pCount));
                    ReopenStream(pBufferedReadAhead, pCount);
                }
                else
                {
                    //ultimate error reporting
                    String lMSG = string.Format(Resources.ErrMsgAccessingFileNetworkProblem, mfFileName).Replace("\\r", "\r").Replace("\\n", "\n");
                    if (mfDocuments.DoDocErrorRetryClose(this, lMSG, true) == DialogResult.Retry)
                    {
                        ReopenStream(pBufferedReadAhead, pCount);
                    }
                    else
                    {
                        Redline.Core.ParentControl.BeginInvoke(new HandlerDocumentBool(mfDocuments.Close), this, false);
                        lMSG = string.Format(Resources.ErrMsgFileAccessException, mfFileName).Replace("\\r", "\r").Replace("\\n", "\n");
                        throw new Exception(lMSG, e1);
                    }
                }
            }
        }

        public bool PublishAs(string pFileName, int pProgressID)
        {
            return PublishAs(pFileName, IsCompressed, pProgressID);
        }
        /// <summary>
        /// Full rewrite to a file. It refuses while busy, when shared-memory backed, or when the
        /// collection disallows saving, and holds mfBusy for the whole write.
        /// </summary>
        public bool PublishAs(string pFileName, bool pCompress, int pProgressID)
        {
            if (mfBusy || IsSharedMemory || !mfDocuments.CheckSaveAllowed())
            {
                return false;
            }
            try
            {
                mfBusy = true;
                return Publish(pFileName, pCompress, pProgressID);
            }
            finally
            {
                mfBusy = false;
            }
        }

        /// <summary>
        /// Proves the target can be opened exclusively for writing; an open failure propagates as
        /// an exception. If the target is the current file, the read stream is closed first,
        /// because its open handle would block the exclusive open. The flag named lWasCompressed
        /// records that, so the stream is reopened afterwards.
        /// </summary>
        private bool CheckFileWritable(string pFileName)
        {
            bool lWasCompressed = false;
            bool lBufferedReadAhead = false;
            bool lTest = String.Compare(mfFileName, pFileName, true) == 0;
            if (mfStream != null && lTest)
            {
                lBufferedReadAhead = mfStream is PDFFileStreamWapper;
                mfStream.Close();
                mfStream = null;
                lWasCompressed = true;
            }
            FileStream lfs = null;
            try
            {
                // FileMode.OpenOrCreate makes an empty file when the target does not exist yet.
                lfs = new FileStream(pFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                return true;
            }
            finally
            {
                if (lfs != null)
                {
                    lfs.Close();
                }
                if (lWasCompressed)
                {
                    ReopenStream(lBufferedReadAhead, 3);
                }
            }
        }

        /// <summary>
        /// Creates a temp file blanket for the file we are about to write over to avoid locked files by currently loaded version in view
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        private String CreateTempFileBlanket(String pFileName)
        {
            // Acts only when the current file is about to be overwritten while a read stream is
            // open. The file is copied aside and the read stream is switched to the copy, so
            // objects can still be read while the original is rewritten. Returns the copy's path
            // for later deletion, or null when nothing was done.
            String lTempFileName = null;
            if (String.Compare(mfFileName, pFileName, true) == 0 && mfStream != null)
            {
                if (PreferenceKeg.DocumentUseTildaTempFiles)
                {
                    // With the preference on, the copy sits beside the original with a trailing ~.
                    lTempFileName = mfFileName + "~";
                    try
                    {
                        //Incase a previous one is lingering.
                        File.Delete(lTempFileName);
                        File.Copy(pFileName, lTempFileName);
                    }
                    catch
                    {
                        // If the ~ copy cannot be made, a generated temp file is used instead.
                        lTempFileName = Util.PDFUtil.GetTempFile(Path.GetFileName(mfFileName));
                        File.Copy(pFileName, lTempFileName);
                    }
                }
                else
                {
                    lTempFileName = Util.PDFUtil.GetTempFile(Path.GetFileName(mfFileName));
                    File.Copy(pFileName, lTempFileName);
                }
                mfStream.Close();
                // The type test runs on the stream object that was just closed, so the new stream
                // keeps the old buffered mode.
                mfStream = PDFFileStreamWapper.OpenRead(lTempFileName, mfStream is PDFFileStreamWapper, mfSharedMemName);
            }

            return lTempFileName;
        }


        /// <summary>
        /// Full rewrite under the save lock: permission check, writability check, reading from a
        /// side copy when overwriting, dropping the remote link, saving attachments and running
        /// pre-save hooks. It then writes the whole file and reopens it with the effective security
        /// handler. Any failure is reported and gives false.
        /// </summary>
        private bool Publish(string pFileName, bool pCompress, int pProgressID)
        {
            String lTempFileName = null;
            try
            {
                lock (mfSaveLock)
                {
                    try
                    {
                        // mfBusy is lowered only for the permission check. When saving is
                        // forbidden, the save goes ahead only for a remote or DMS document that
                        // may save remotely.
                        mfBusy = false;
                        if (!DocSecurityFlags.CanSave)
                        {
                            if (!IsRemote && mfDMSDocument == null || !DocSecurityFlags.CanSaveAsRemote)
                            {
                                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSavedPermDenied);
                                return false;
                            }
                        }
                    }
                    finally
                    {
                        mfBusy = true;
                    }
                    // Throws if the target cannot be opened exclusively, before any state has
                    // changed.
                    CheckFileWritable(pFileName);

                    lTempFileName = CreateTempFileBlanket(pFileName);

                    DetachRemote();

                    SavePackageAttachments(SaveTypeEnum.Publish, pProgressID);

                    ProcessSave();

                    if (mfDocCatalog != null)
                    {
                        // Pages are unloaded before writing. The archive-format marker is removed
                        // unless this is a PDF/A save, because a plain save does not keep PDF/A
                        // conformance.
                        mfDocCatalog.Pages.UnloadPages();

                        if (!mfSavingPDFA)
                        {
                            if (!String.IsNullOrEmpty(mfDocCatalog.PDFArchiveFormat))
                            {
                                mfDocCatalog.ClearPDFArchiveFormat();
                            }
                        }
                    }

                    // Captured before writing, because WriteFull may replace or clear the pending
                    // handler. After the reopen, LoadData copies its settings into the new file's
                    // handler.
                    DocSecurityHandler lUsedDSecUpdated = mfSecurityHandlerUpdated == null ? mfSecurityHandler : mfSecurityHandlerUpdated;

                    FileStream lFileWriteStream;
                    // An existing file is truncated in place; only a missing file is created.
                    if (!File.Exists(pFileName))
                    {
                        lFileWriteStream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                    }
                    else
                    {
                        lFileWriteStream = new FileStream(pFileName, FileMode.Truncate, FileAccess.ReadWrite, FileShare.None);
                    }
                    WriteFull(lFileWriteStream, pCompress, pProgressID);
                    lFileWriteStream.Close();

                    mfFileName = pFileName;
                    mfBaseFileName = pFileName;

                    // Reopening rebuilds the whole in-memory model from the bytes just written, so
                    // object numbers and offsets match the new file.
                    Open(mfFileName);

                    LoadData(lUsedDSecUpdated);

                    ProcessSaved();

                    // The parent package resets the attachment's ID only when the current file was
                    // overwritten in place, which is the case when a side copy exists.
                    UpdateParentPackage(lTempFileName != null);
                    if (lTempFileName != null)
                    {
                        File.Delete(lTempFileName);
                    }
                }

                return true;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBePublished, e1);
                return false;
            }
        }

        /// <summary>
        /// Walks the revisions reported by the trailer. For each it builds an xref list ending at
        /// that revision's trailer and collects objects reachable from the AcroForm, or from the
        /// root when there is none. Returns the first signature widget with a value that maps to a
        /// field in the current form, or null.
        /// </summary>
        internal AcroFormFieldSignature FindFirstSignedField()
        {
            if (mfDocCatalog.AcroForm == null)
            {
                return null;
            }
            List<RevisionItem> lRevItems = mfTrailer.GetRevisions();
            foreach (RevisionItem lRevItem in lRevItems)
            {
                XRefList lXRefList = new XRefList(this);
                // Each revision gets its own xref list, limited to that revision's trailer end
                // position.
                lRevItem.GetTrailer().InitXRefList(lXRefList, (int)lRevItem.GetTrailer().EndPosision);
                lXRefList.LoadAll();

                foreach (PDFXRef lXRef in lXRefList.GetXRefs())
                {
                    if (lXRef != null)
                    {
                        lXRef.SetDecrypted(false);
                    }
                }
                Dictionary<PDFXRefPtr, PDFObject> lObjs = new Dictionary<PDFXRefPtr, PDFObject>();
                PDFObject lRootObj = lRevItem.GetTrailer().GetRoot();

                PDFDictionary lDictRoot = lXRefList.GetObjItemDataChecked(lRevItem.GetTrailer().GetRoot(), mfStream) as PDFDictionary;
                if (lDictRoot != null)
                {
                    PDFObject lAcroObj = lDictRoot["AcroForm"];
                    if (lAcroObj != null)
                    {
                        lRootObj = lAcroObj;
                    }
                }

                PDFObject.CollectObjects(lXRefList, mfStream, lRootObj, lObjs, true, true, false, null);

                foreach (PDFXRefPtr lKey in lObjs.Keys)
                {
                    PDFDictionary lDict = lObjs[lKey] as PDFDictionary;
                    if (lDict != null)
                    {
                        PDFName lTypeObj = lDict["Type"] as PDFName;
                        PDFName lSubtypeObj = lDict["Subtype"] as PDFName;
                        PDFName lFTObj = lDict["FT"] as PDFName;
                        PDFObject lObjV = lDict["V"];
                        // A signed field is a widget annotation whose field type is Sig and which
                        // has a V entry.
                        if (lTypeObj != null && lTypeObj.Value == "Annot"
                            && lSubtypeObj != null && lSubtypeObj.Value == "Widget"
                            && lFTObj != null && lFTObj.Value == "Sig"
                            && lObjV != null)
                        {
                            AcroFormFieldSignature lSigField = mfDocCatalog.AcroForm.GetField(lKey) as AcroFormFieldSignature;
                            if (lSigField != null)
                            {
                                return lSigField;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Lists revision numbers from the trailer chain when reverting is permitted, and refreshes
        /// mfCanRevert as a side effect. Returns an empty list when reverting is not permitted or
        /// on error.
        /// </summary>
        public List<int> GetRevisions()
        {
            if (DocSecurityFlags.CanRevert)
            {
                try
                {
                    List<RevisionItem> lRevItems = mfTrailer.GetRevisions();
                    List<int> lReturn = new List<int>();
                    foreach (RevisionItem lRevItem in lRevItems)
                    {
                        lReturn.Add(lRevItem.RevNumber);
                    }
                    mfCanRevert = lReturn.Count > 1 && !IsPackage;
                    return lReturn;
                }
                catch (Exception e1)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e1);
                }
            }
            return new List<int>();
        }
        /// <summary>
        /// Writes the file as it stood at the chosen revision to pFileName, then reopens it. It
        /// refuses while busy, shared or when saving is disallowed, and also when reverting is not
        /// permitted.
        /// </summary>
        public bool RevertAs(string pFileName, int pRevisionNumber)
        {
            if (mfBusy || IsSharedMemory || !mfDocuments.CheckSaveAllowed())
            {
                return false;
            }
            try
            {
                if (!DocSecurityFlags.CanRevert)
                {
                    return false;
                }
                mfBusy = true;
                CheckFileWritable(pFileName);
                string lTempFileName = CreateTempFileBlanket(pFileName);
                DetachRemote();

                ProcessSave();
                using (FileStream lFileWriteStream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    // A revision number not found in the chain deletes the partial target and
                    // reports an error.
                    if (!WriteRevision(lFileWriteStream, pRevisionNumber))
                    {
                        lFileWriteStream.Close();
                        File.Delete(pFileName);
                        mfDocuments.DoDocError(this, Resources.ErrMsgErrorRevertingFile);
                        return false;
                    }
                }
                mfFileName = pFileName;
                mfBaseFileName = pFileName;

                Open(mfFileName);

                // No base handler is passed, so the reverted file's own security applies.
                LoadData();
                PackageAttachmentRelease();
                ProcessSaved();

                if (lTempFileName != null)
                {
                    File.Delete(lTempFileName);
                }

                return true;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeReverted, e1);
                return false;
            }
            finally
            {
                mfBusy = false;
            }
        }
        /// <summary>
        /// Extracts text from the selected pages, or all pages when the list is null, into the
        /// stream. Each text line is written as a line and a form feed separates pages; progress is
        /// reported as a fraction.
        /// </summary>
        public bool SaveAsText(List<int> pSelectedPages, Stream pStream, int pProgressID)
        {
            StreamWriter lTextfile = new StreamWriter(pStream);

            int lPageCount = mfDocCatalog.Pages.Count;

            if (pSelectedPages == null)
            {
                pSelectedPages = new List<int>(lPageCount);
                for (int i = 0; i < lPageCount; i++)
                {
                    pSelectedPages.Add(i);
                }
            }
            lPageCount = pSelectedPages.Count;

            // Progress step per page: 4 pages give 0.25, 0.5, 0.75 and 1.0. With no pages the
            // division gives infinity, but the loop then does not run.
            float lPageLoop = 1f / lPageCount;
            float lFullLoop = 0;

            for (int i = 0; i < lPageCount; i++)
            {
                // The document can close during extraction; that stops with false.
                if (mfDocCatalog == null)
                {
                    return false;
                }
                Page lPage = mfDocCatalog.Pages[pSelectedPages[i]];
                if (lPage == null)
                {
                    return false;
                }
                bool lEndPage = (i == lPageCount - 1);
                // Marks the page's text as in use through the collection; the mark is cleared
                // after the loop.
                mfDocuments.DoPageTextProtect(lPage);

                if (lPage.LoadText())
                {
                    PDFTextData lTextData = lPage.TextData;
                    if (lTextData != null)
                    {
                        StringBuilder lLine = new StringBuilder();
                        bool lSkipLine = false;
                        //Go through the text data saving out the unicode text per line
                        for (APDFTextCommand lCommand = lTextData.FirstCommand; lCommand != null; lCommand = lCommand.Next)
                        {
                            bool lEndOfLine = lCommand.EndOfLine;
                            foreach (PDFTextChar lChar in lCommand.Chars)
                            {
                                if (lSkipLine && ((lChar.SpecialType & PDFTextChar.SpecialTypeEnum.LineStart) == PDFTextChar.SpecialTypeEnum.LineStart))
                                {
                                    //Insert a CR on each new line start still skipping the line
                                    lTextfile.WriteLine(lLine.ToString());
                                    lLine.Length = 0;
                                    lSkipLine = false;
                                }
                                else if ((lChar.SpecialType & PDFTextChar.SpecialTypeEnum.VerticalTextFollower) == PDFTextChar.SpecialTypeEnum.VerticalTextFollower && (lChar.SpecialType & PDFTextChar.SpecialTypeEnum.VerticalText) == PDFTextChar.SpecialTypeEnum.VerticalText && lLine.Length > 0)
                                {
                                    //Skip that line if it already has content
                                    lSkipLine = true;
                                }
                                else if (lChar.Unicode != "\0")
                                {
                                    lLine.Append(lChar.Unicode);
                                    // A word-space marker adds a space after the character. If
                                    // that character is the last of a command that ends a line,
                                    // the line break is suppressed, so the next command continues
                                    // on the same output line.
                                    if ((lChar.SpecialType & PDFTextChar.SpecialTypeEnum.WordSpaceStart) == PDFTextChar.SpecialTypeEnum.WordSpaceStart)
                                    {
                                        if (lEndOfLine && lChar == lCommand.Last)
                                        {
                                            lEndOfLine = false;
                                        }
                                        lLine.Append(' ');
                                    }
                                }
                            }
                            if (!lSkipLine)
                            {
                                if (lEndOfLine)
                                {
                                    lTextfile.WriteLine(lLine.ToString());
                                    lLine.Length = 0;
                                }
                            }
                        }
                        // Text left over without an end-of-line is written without a newline
                        // before the page break.
                        if (lLine.Length > 0)
                        {
                            lTextfile.Write(lLine.ToString());
                        }
                    }
                    lTextfile.Flush();
                    if (!lEndPage)
                        lTextfile.Write('\f');//Next page

                    lPage.UnloadText();
                }

                lFullLoop += lPageLoop;
                mfDocuments.DoDocBusy(this, lFullLoop, pProgressID);
            }
            mfDocuments.DoPageTextProtect(null);
            return true;
        }

        /// <summary>
        /// Only .txt targets that include a directory are accepted; other extensions and bare names
        /// return false. The busy indicator for pProgressID is ended in every case.
        /// </summary>
        public bool SaveAsText(List<int> pSelectedPages, string pFileName, int pProgressID)
        {
            try
            {
                switch (Path.GetExtension(pFileName).ToLower())
                {
                    case ".txt":
                        {
                            if (Path.GetDirectoryName(pFileName) == "")
                            {
                                return false;
                            }
                            FileInfo lFi = new FileInfo(pFileName);
                            Stream lStream = lFi.Create();
                            try
                            {
                                SaveAsText(pSelectedPages, lStream, pProgressID);
                            }
                            finally
                            {
                                lStream.Close();
                            }
                            return true;
                        }

                    default:
                        break;
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSavedAsText, e1);
            }
            finally
            {
                mfDocuments.DoDocBusyEnd(this, pProgressID);
            }
            return false;
        }
        /// <summary>
        /// When called off the control's UI thread, SaveAs is marshalled onto it and the caller
        /// blocks until it finishes.
        /// </summary>
        public bool SaveAsInvoke(Control pInvokeFrom, string pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            if (pInvokeFrom.InvokeRequired)
            {
                return (bool)pInvokeFrom.Invoke(new SaveAsHandler(this.SaveAs), pFileName, pSaveType, pProgressID);
            }
            return SaveAs(pFileName, pSaveType, pProgressID);
        }
        public bool SaveAsPDFA(string pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            try
            {
                // The flag stays set only for this call, so only this save keeps the archive
                // format and writes PDF/A output.
                mfSavingPDFA = true;
                return SaveAs(pFileName, null, pSaveType, pProgressID);
            }
            finally
            {
                mfSavingPDFA = false;
            }
        }
        public bool SaveAs(string pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            return SaveAs(pFileName, null, pSaveType, pProgressID);
        }
        /// <summary>
        /// Saving to the same name is a plain SaveInternal. Saving to another name first copies the
        /// current file over the target, then runs SaveInternal on that copy, so an incremental
        /// append can extend it. A document never saved (no directory in its name) is published in
        /// full instead.
        /// </summary>
        public bool SaveAs(string pFileName, HashSet<string> pUserSet, SaveTypeEnum pSaveType, int pProgressID)
        {
            if (mfBusy || IsSharedMemory || !mfDocuments.CheckSaveAllowed())
            {
                return false;
            }
            try
            {
                mfBusy = true;
                bool lReturn = true;

                try
                {
                    // mfBusy is lowered only for the permission check. When saving is forbidden,
                    // the save goes ahead only for a remote or DMS document that may save
                    // remotely.
                    mfBusy = false;
                    if (!DocSecurityFlags.CanSave)
                    {
                        if (!IsRemote && mfDMSDocument == null || !DocSecurityFlags.CanSaveAsRemote)
                        {
                            mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSavedPermDenied);
                            return false;
                        }
                    }
                }
                finally
                {
                    mfBusy = true;
                }

                // Path comparison ignores case, so C:\A.pdf and c:\a.pdf count as the same file.
                if (String.Compare(mfFileName, pFileName, true) == 0)
                {
                    lReturn = SaveInternal(mfFileName, pSaveType, pProgressID);
                }
                else
                {
                    // Studio remote documents commit their markups before the copy, limited to the
                    // users in pUserSet.
                    StudioRemoteDocument lStudioRemote = mfRemoteDocument as StudioRemoteDocument;
                    if (lStudioRemote != null)
                    {
                        try
                        {
                            mfBusy = false;
                            lStudioRemote.CommitMarkups(pUserSet);
                        }
                        finally
                        {
                            mfBusy = true;
                        }
                    }
                    PackageAttachmentRelease();
                    if (Path.GetDirectoryName(mfFileName) == "")
                    {
                        return Publish(pFileName, pSaveType == SaveTypeEnum.PublishCompressed || IsCompressed, pProgressID);
                    }
                    // An existing target is made writable and deleted before the current file is
                    // copied over it.
                    if (File.Exists(pFileName))
                    {
                        System.IO.FileInfo lfi = new System.IO.FileInfo(pFileName);
                        lfi.IsReadOnly = false;
                        File.Delete(pFileName);
                    }
                    if (File.Exists(mfFileName))
                    {
                        File.Copy(mfFileName, pFileName);
                        System.IO.FileInfo lfi = new System.IO.FileInfo(pFileName);
                        lfi.IsReadOnly = false;
                        FileAttributes ltmpatrs = lfi.Attributes;
                        if ((ltmpatrs & FileAttributes.Temporary) == FileAttributes.Temporary)
                        {
                            // The copy can inherit the Temporary attribute from a temp source; the
                            // XOR clears only that bit.
                            ltmpatrs ^= FileAttributes.Temporary;
                            lfi.Attributes = ltmpatrs;
                        }
                    }

                    lReturn = SaveInternal(pFileName, pSaveType, pProgressID);
                }

                return lReturn;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved, e1);
                return false;
            }
            finally
            {
                mfBusy = false;
            }
        }

        /// <summary>
        /// This is not save but simply resets dirty flag forced if needed and
        /// processes save for modify date updates but does not actually save
        /// out the changes, nor will it update the version number.
        /// </summary>
        public void ResetDirty()
        {
            // Runs the complete pre- and post-save hook chains around clearing the trailer's
            // needs-saving state.
            ProcessSave();

            if (mfTrailer != null)
            {
                mfTrailer.ClearNeedsSaving();
            }

            ProcessSaved();
        }

        /// <summary>
        /// Used internally to update and commit XRef when dealign with remote documents,
        /// it does not apply to local files
        /// </summary>
        internal void CommitRemoteXRef()
        {
            // Does nothing for local documents or before a trailer exists.
            if (IsRemote && mfTrailer != null)
            {
                mfTrailer.CommitUpdate();
                SetDirty();
            }
        }

        public bool Save(SaveTypeEnum pSaveType, int pProgressID)
        {
            // Operator precedence reads this as busy OR shared OR (local AND not allowed), so
            // remote documents skip the collection's save-allowed check.
            if (mfBusy || IsSharedMemory || !IsRemote && !mfDocuments.CheckSaveAllowed())
            {
                return false;
            }
            try
            {
                mfBusy = true;
                return SaveInternal(mfFileName, pSaveType, pProgressID);
            }
            finally
            {
                mfBusy = false;
            }
        }

        /// <summary>
        /// Core save under the save lock. A remote document checks registration when required, runs
        /// the pre-save hooks, posts to the remote side and clears needs-saving. A local file is
        /// rejected if read-only; a signed form forces incremental mode; then the section is
        /// appended in place, or the save falls back to a full Publish.
        /// </summary>
        private bool SaveInternal(string pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            try
            {
                lock (mfSaveLock)
                {
                    try
                    {
                        mfBusy = false;
                        // Writing to the current file needs CanSave; writing to a different name
                        // needs CanSaveNoDMS.
                        bool lCanSaveFile = String.Compare(mfFileName, pFileName, true) == 0;
                        if (lCanSaveFile && !DocSecurityFlags.CanSave
                           || (!lCanSaveFile && !DocSecurityFlags.CanSaveNoDMS)
                           )
                        {
                            mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSavedPermDenied);
                            return false;
                        }
                    }
                    finally
                    {
                        mfBusy = true;
                    }

                    if (IsRemote)
                    {
                        if (mfRemoteDocument.Permissions == BFXRemoteDocumentPackage.RemotePermissionsEnum.RegistrationRequired)
                        {
                            if (!mfDocuments.CheckRegistration())
                            {
                                return false;
                            }
                        }
                        ProcessSave();

                        try
                        {
                            // A false result or an exception from Post stops the save without
                            // clearing the dirty state.
                            if (!mfRemoteDocument.Post())
                            {
                                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved);
                                return false;
                            }
                        }
                        catch (Exception e2)
                        {
                            mfDocuments.DoDocErrorMessage(e2.Message);
                            return false;
                        }

                        if (mfTrailer != null)
                        {
                            mfTrailer.ClearNeedsSaving();
                        }
                        PackageAttachmentRelease();
                        ProcessSaved();
                    }
                    else
                    {
                        FileInfo lSaveFile = new FileInfo(pFileName);
                        if (lSaveFile.Exists)
                        {
                            if (lSaveFile.IsReadOnly)
                            {
                                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved + " '" + pFileName + "' " + Resources.MsgIsReadOnly);
                                return false;
                            }
                        }

                        if (mfDocCatalog != null)
                        {
                            AcroForm lAcroForm = mfDocCatalog.AcroForm;
                            if (lAcroForm != null && (lAcroForm.SigFlags & AcroForm.SigFlagsEnum.SignaturesExist) > 0)
                            {
                                pSaveType = SaveTypeEnum.IncrimentalUpdate;
                            }
                            if (!mfSavingPDFA)
                            {
                                if (!String.IsNullOrEmpty(mfDocCatalog.PDFArchiveFormat))
                                {
                                    mfDocCatalog.ClearPDFArchiveFormat();
                                }
                            }
                        }

                        // An in-place append needs a read stream, an existing target, no pending
                        // security change, incremental mode, and no redactions or rebuild.
                        // Otherwise a full Publish runs, after the redaction and rebuild flags are
                        // cleared.
                        if (mfStream == null || !lSaveFile.Exists || mfSecurityHandlerUpdated != null || pSaveType != SaveTypeEnum.IncrimentalUpdate || mfHasRedactions || mfRebuilt)
                        {
                            mfHasRedactions = false;
                            mfRebuilt = false;
                            return Publish(pFileName, pSaveType == SaveTypeEnum.PublishCompressed || IsCompressed, pProgressID);
                        }

                        // The read stream must be closed before the same file is reopened for
                        // read-write.
                        if (mfStream != null)
                        {
                            mfStream.Close();
                        }
                        //Incremental Update	
                        mfFileName = pFileName;
                        mfBaseFileName = pFileName;

                        try
                        {
                            mfSavingIncremental = true;
                            // The type test sees the closed stream object, so the buffered mode
                            // carries over.
                            mfStream = PDFFileStreamWapper.OpenReadWrite(mfFileName, mfStream is PDFFileStreamWapper);

                            DetachRemote();

                            SavePackageAttachments(pSaveType, pProgressID);

                            ProcessSave();

                            //Incremental update
                            mfStream.Position = mfStream.Length;

                            WriteIncremental(mfStream, pProgressID);
                            mfStream.Close();
                        }
                        finally
                        {
                            mfSavingIncremental = false;
                        }

                        // For an encrypted document, pages are unloaded and the file reopened and
                        // reloaded, with the old handler passed to the new one. For an unencrypted
                        // document a fresh read stream is enough.
                        if (mfSecurityHandler != null)
                        {
                            if (mfDocCatalog != null)
                            {
                                mfDocCatalog.Pages.UnloadPages();
                            }
                            DocSecurityHandler lUsedSecHandler = mfSecurityHandler;
                            Open(mfFileName);
                            LoadData(lUsedSecHandler);
                        }
                        else
                        {
                            mfStream = PDFFileStreamWapper.OpenRead(mfFileName, mfStream is PDFFileStreamWapper, mfSharedMemName);
                        }
                        ProcessSaved();
                        // The parent package is told to reset the attachment ID after every
                        // in-place append.
                        UpdateParentPackage(true);
                    }
                }
                return true;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved, e1);
                return false;
            }
        }

        /// <summary>
        /// Copies the unchanged file to a new path and switches this document to it. Returns false
        /// with unsaved changes, and true without copying when the target is the current file.
        /// </summary>
        public bool CopyTo(string pSaveDestFileName)
        {
            if (mfBusy)
            {
                return false;
            }
            try
            {
                lock (mfSaveLock)
                {
                    // mfBusy is set inside the lock and reset in finally, so the early returns
                    // inside the lock still clear it.
                    mfBusy = true;

                    if (IsDirtyNoOverride)
                    {
                        return false;
                    }

                    if (String.Compare(mfFileName, pSaveDestFileName, true) == 0)
                    {
                        return true;
                    }
                    if (File.Exists(pSaveDestFileName))
                    {
                        System.IO.FileInfo lfi = new System.IO.FileInfo(pSaveDestFileName);
                        lfi.IsReadOnly = false;
                        File.Delete(pSaveDestFileName);
                    }

                    ProcessSave();

                    // The copy is made before the names change, so File.Copy still reads from the
                    // old path.
                    File.Copy(mfFileName, pSaveDestFileName);
                    mfFileName = pSaveDestFileName;
                    mfBaseFileName = pSaveDestFileName;
                    System.IO.FileInfo lfi2 = new System.IO.FileInfo(mfFileName);
                    lfi2.IsReadOnly = false;
                    FileAttributes ltmpatrs = lfi2.Attributes;
                    if ((ltmpatrs & FileAttributes.Temporary) == FileAttributes.Temporary)
                    {
                        ltmpatrs ^= FileAttributes.Temporary;
                        lfi2.Attributes = ltmpatrs;
                    }
                    if (mfStream != null)
                    {
                        mfStream.Close();
                    }
                    mfStream = PDFFileStreamWapper.OpenRead(mfFileName, mfStream is PDFFileStreamWapper, mfSharedMemName);
                    PackageAttachmentRelease();

                    // Dirty is signalled before the post-save hooks, so listeners see the move to
                    // the new path.
                    SetDirty();

                    ProcessSaved();
                }

                return true;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved, e1);
                return false;
            }
            finally
            {
                mfBusy = false;
            }
        }

        /// <summary>
        /// Tears down in order: package attachments, remote close, Reset, JavaScript context and
        /// state models, security release, remote clear, then the temp file and folder.
        /// </summary>
        internal void Close(bool pDeleteIfTempFile)
        {
            //Event before closing to dispose of documents
            ClosePackage(pDeleteIfTempFile);

            if (IsRemote)
            {
                mfRemoteDocument.Close();
            }

            // With pDeleteIfTempFile set, Reset unloads the catalog without disposing it and
            // leaves any dirty override in place.
            Reset(pDeleteIfTempFile);

            CloseJavaScriptContext();

            if (mfSecurityHandler != null)
            {
                mfSecurityHandler.Release();
            }

            // IsRemote is checked again because Reset keeps mfRemoteDocument.
            if (IsRemote)
            {
                mfRemoteDocument.ClearDocument();
            }

            DeleteTempFile();

            DeleteTempFolder();
        }
        /// <summary>
        /// Passes activation to the security handler when the file is encrypted; nothing happens
        /// otherwise.
        /// </summary>
        public void Activate()
        {
            if (mfSecurityHandler != null)
            {
                mfSecurityHandler.Activate();
            }
        }

        /// <summary>
        /// Returns the document to an unloaded state. The shared-memory name, the remote link and
        /// the temp-location flags are kept. Errors are reported and do not stop the caller.
        /// </summary>
        private void Reset(bool pDeleteIfTempFile)
        {
            try
            {
                if (IsRemote)
                {
                    // A remote that is waiting to download or downloading keeps its status; any
                    // other status becomes Closed.
                    switch (mfRemoteDocument.Status)
                    {
                        case ARemoteDocument.StatusEnum.DownloadRequired:
                        case ARemoteDocument.StatusEnum.Downloading:
                            break;

                        default:
                            mfRemoteDocument.Status = ARemoteDocument.StatusEnum.Closed;
                            break;
                    }
                }

                if (mfDocCatalog != null)
                {
                    mfDocCatalog.Unload();
                    if (!pDeleteIfTempFile)
                    {
                        mfDocCatalog.Dispose();
                    }
                    mfDocCatalog = null;
                }

                if (mfStream != null)
                {
                    mfStream.Close();
                    mfStream = null;
                }

                // A new, empty stack replaces the old one, so open transactions from before the
                // reset are dropped.
                mfTransactionStack = new Stack<DocumentTransaction>();
                mfTransaction = null;

                mfFileName = null;
                mfVersion = null;
                // The version falls back to 1.4 until a header is read or CreateNew sets one.
                mfVersionNumber = 1.4f;
                mfBinaryComment = null;
                mfXRefList = null;
                mfTrailer = null;
                mfDocumentInfo = null;
                mfPriorityPages = null;
                mfSecurityHandler = null;
                mfSecurityHandlerUpdated = null;
                mfSecurityTransactionPending = false;
                mfSecurityTransactionHandler = null;

                // The security undo and redo stacks are created on first use and cleared in place
                // later.
                if (mfSecurityUndoStack == null)
                {
                    mfSecurityUndoStack = new Stack<DocSecurityHandler>();
                }
                else
                {
                    mfSecurityUndoStack.Clear();
                }

                if (mfSecurityRedoStack == null)
                {
                    mfSecurityRedoStack = new Stack<DocSecurityHandler>();
                }
                else
                {
                    mfSecurityRedoStack.Clear();
                }

                if (mfFontCatalog != null)
                {
                    mfFontCatalog.Clear();
                }
                mfFontCatalog = null;
                mfLinearized = null;

                // Invalidates the layout size cache.
                mfSummedHeight = -1;
                mfLastPageLayout = PageLayoutEnum.None;

                mfCanRevert = false;

                // With pDeleteIfTempFile set, any JavaScript-forced dirty state stays in place.
                if (!pDeleteIfTempFile)
                {
                    ClearDirtyOverride();
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
        }
        /// <summary>
        /// Prints with a caller-built setup; nothing happens when printing is forbidden. Errors are
        /// reported, not silenced.
        /// </summary>
        public void Print(DradeZa.PDFPrinting.PDFPrintSetup pPDFPrintSetup, Control pInvokingControl)
        {
            try
            {
                if (!DocSecurityFlags.CanPrint)
                {
                    return;
                }
                PDFPrintJob lPrintJob = new PDFPrintJob(UniqueID.Get(), this, pPDFPrintSetup);
                lPrintJob.Print(pInvokingControl);
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
        }

        /// <summary>
        /// The parent package is told first, then OnDocDirtyUpdate subscribers with the current
        /// IsDirty value.
        /// </summary>
        public void DoDirtyUpdate(bool pForceRefresh)
        {
            if (mfParentPackageDocument != null)
            {
                mfParentPackageDocument.AttachmentDirtyUpdate(this, pForceRefresh);
            }

            if (mfOnDocDirtyUpdate != null)
                mfOnDocDirtyUpdate(this, this.IsDirty, pForceRefresh);
        }

        /// <summary>
        /// Makes sure edits land in an update section. The first edit after loading wraps the
        /// loaded trailer in a new update-section trailer and signals dirty. Later edits signal
        /// dirty only while the section reports no unsaved changes.
        /// </summary>
        private void PrepareUpdate()
        {
            // AcroForm type detection runs once, before the first edit.
            CheckAcroformType();
            if (!mfTrailer.IsUpdateSection)
            {
                mfTrailer = new Trailer(this, mfTrailer);
                SetDirty();
                return;
            }
            if (!mfTrailer.NeedsSaving)
            {
                SetDirty();
            }
        }
        internal PDFXRef MarkModified(PDFArray pInstance)
        {
            if (pInstance != null)
            {
                return MarkModified(pInstance.PDFXRefPtrRoot);
            }
            return null;
        }
        internal PDFXRef MarkModified(PDFDictionary pInstance)
        {
            if (pInstance != null)
            {
                return MarkModified(pInstance.PDFXRefPtrRoot);
            }
            return null;
        }
        /// <summary>
        /// Marks the object behind the pointer as changed in the update section and records it in
        /// the open transaction. A null pointer still clears the dirty override and then returns
        /// null.
        /// </summary>
        internal PDFXRef MarkModified(PDFXRefPtr pPointer)
        {
            ClearDirtyOverride();
            if (pPointer == null)
            {
                return null;
            }
            lock (mfXRefLock)
            {
                PrepareUpdate();
                PDFXRef lXRef = GetXRef(pPointer.Index);
                mfTrailer.MarkModified(mfTransaction, lXRef, false);
                return lXRef;
            }
        }
        internal PDFXRef MarkModifiedForce(PDFArray pInstance)
        {
            if (pInstance != null)
            {
                return MarkModifiedForce(pInstance.PDFXRefPtrRoot);
            }
            return null;
        }
        internal PDFXRef MarkModifiedForce(PDFDictionary pInstance)
        {
            if (pInstance != null)
            {
                return MarkModifiedForce(pInstance.PDFXRefPtrRoot);
            }
            return null;
        }
        /// <summary>
        /// Like MarkModified but forces the mark. For remote documents it is recorded outside any
        /// transaction.
        /// </summary>
        internal PDFXRef MarkModifiedForce(PDFXRefPtr pPointer)
        {
            ClearDirtyOverride();
            if (pPointer == null)
            {
                return null;
            }
            lock (mfXRefLock)
            {
                PrepareUpdate();
                PDFXRef lXRef = GetXRef(pPointer.Index);
                mfTrailer.MarkModified(IsRemote ? null : mfTransaction, lXRef, true);
                return lXRef;
            }
        }
        /// <summary>
        /// Adds a new object as an indirect entry and returns its xref; remote documents add it
        /// outside any transaction.
        /// </summary>
        internal PDFXRef AddObject(PDFObject pInstance)
        {
            ClearDirtyOverride();
            if (pInstance == null)
            {
                return null;
            }
            lock (mfXRefLock)
            {
                PrepareUpdate();
                return mfTrailer.AddObject(IsRemote ? null : mfTransaction, pInstance, true, true);
            }
        }
        /// <summary>
        /// Stores the object through the trailer's replace path, recorded in the open transaction.
        /// </summary>
        internal PDFXRef AddObjectDirect(PDFObject pInstance)
        {
            ClearDirtyOverride();
            if (pInstance == null)
            {
                return null;
            }
            lock (mfXRefLock)
            {
                PrepareUpdate();
                return mfTrailer.ReplaceObject(mfTransaction, pInstance);
            }
        }
        /// <summary>
        /// Adds an object with the caller's choice of indirect entry; this overload does not reject
        /// null and always records in the open transaction.
        /// </summary>
        internal PDFXRef AddObject(PDFObject pInstance, bool pGetIndirect)
        {
            ClearDirtyOverride();
            lock (mfXRefLock)
            {
                PrepareUpdate();
                return mfTrailer.AddObject(mfTransaction, pInstance, pGetIndirect, false);
            }
        }
        /// <summary>
        /// Replaces the object held by an xref and registers the xref with the open transaction.
        /// Returns false when the xref did not accept the object, and true when there is no
        /// transaction.
        /// </summary>
        internal bool SetXRefObject(PDFXRef pOwningXRef, PDFObject pPDFObject)
        {
            if (pOwningXRef.SetObject(pPDFObject))
            {
                if (mfTransaction != null)
                {
                    return mfTransaction.AddXRef(pOwningXRef);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Deletes an object and what it references. A pointer is resolved, its children deleted,
        /// then its own xref removed; a direct object only loses the xrefs it refers to.
        /// </summary>
        internal void DeleteObject(PDFObject pInstance)
        {
            ClearDirtyOverride();
            if (pInstance is PDFXRefPtr)
            {
                DeleteObjectChildren(ResolveObject(pInstance));
                DeleteXRef(pInstance as PDFXRefPtr);
            }
            else
            {
                DeleteObjectChildren(pInstance);
            }
        }
        /// <summary>
        /// Recursion stops at pointers: a pointer found inside an array or dictionary loses its
        /// xref entry, but the object it points to is not searched further.
        /// </summary>
        internal void DeleteObjectChildren(PDFObject pInstance)
        {
            ClearDirtyOverride();
            if (pInstance is PDFArray)
            {
                foreach (PDFObject obj1 in (PDFArray)pInstance)
                {
                    DeleteObjectChildren(obj1);
                }
            }
            else if (pInstance is PDFDictionary)
            {
                PDFDictionary lDict = pInstance as PDFDictionary;
                foreach (string lName in lDict.GetKeys())
                {
                    DeleteObjectChildren(lDict[lName]);
                }
            }
            else if (pInstance is PDFXRefPtr)
            {
                DeleteXRef(pInstance as PDFXRefPtr);
            }
        }

        internal void DeleteXRef(PDFXRefPtr pPointerPtr)
        {
            ClearDirtyOverride();
            // An index with no xref entry is ignored.
            PDFXRef lXRef = mfXRefList[pPointerPtr.Index];

            if (lXRef != null)
            {
                DeleteXRef(lXRef);
            }
        }
        internal void DeleteXRef(PDFXRef pInstance)
        {
            ClearDirtyOverride();
            lock (mfXRefLock)
            {
                PrepareUpdate();
                mfTrailer.DeleteXRef(mfTransaction, pInstance);
            }
        }

        /// <summary>
        /// True while at least one transaction level is open.
        /// </summary>
        public bool InTransaction
        {
            get
            {
                return mfTransaction != null;
            }
        }
        public DocumentTransaction TransactionStart(string pText)
        {
            return TransactionStart(pText, null, DocTransRebuildEnum.none, null);
        }
        public DocumentTransaction TransactionStart(string pText, DocTransRebuildEnum peTransRebuildType, DocumentContext.PagePosition pPagePos)
        {
            return TransactionStart(pText, null, peTransRebuildType, pPagePos);
        }
        /// <summary>
        /// Opens a transaction level. Temp documents never record one and get null.
        /// </summary>
        public DocumentTransaction TransactionStart(string pText, Image pImage, DocTransRebuildEnum peTransRebuildType, DocumentContext.PagePosition pPagePos)
        {
            if ((IsTemp))
            {
                return null;
            }

            // Debug log indented two spaces per nesting level.
            Util.PDFUtil.Report.DebugExtended(String.Format("{0}Transaction.Start", String.Empty.PadLeft(mfTransactionStack.Count * 2, ' ')), pText ?? String.Empty);

            mfTransaction = DocumentTransaction.Create(this, pText, pImage, peTransRebuildType, pPagePos);

            // The first security-related level snapshots a clone of the pending handler, or null
            // when none is pending, so undo can restore it.
            if (!mfSecurityTransactionPending && (peTransRebuildType & DocTransRebuildEnum.security) == DocTransRebuildEnum.security)
            {
                mfSecurityTransactionPending = true;

                if (mfSecurityHandlerUpdated != null)
                {
                    mfSecurityTransactionHandler = mfSecurityHandlerUpdated.Clone(this);
                }
            }

            // Only the outermost level is announced to the collection.
            if (mfTransactionStack.Count == 0)
            {
                mfDocuments.DoDocTransactionBegin(this, mfTransaction);
            }

            mfTransactionStack.Push(mfTransaction);

            return mfTransaction;
        }

        //Exposed to update text but not what is available in the already
        //created transaction since its conditional on being in a nested structure
        public void TransactionEnd(string pText, Image pImage)
        {
            // Text and image are applied only when the outermost level closes.
            if (mfTransaction != null)
            {
                if (mfTransactionStack.Count == 1)
                {
                    mfTransaction.Text = pText;
                    mfTransaction.Image = pImage;
                }
                TransactionEnd();
            }
        }

        /// <summary>
        /// Closes the innermost level. At the outermost level, a transaction with actions is
        /// finished, announced and, if security was involved, its snapshot is pushed for undo; an
        /// empty transaction is announced as cancelled. An inner level with actions is merged into
        /// its parent so the whole action undoes as one.
        /// </summary>
        public void TransactionEnd()
        {
            if (mfTransaction != null)
            {
                DocumentTransaction lPrev = null;
                if (mfTransactionStack.Count > 0)
                {
                    lPrev = mfTransactionStack.Pop();
                }

                Util.PDFUtil.Report.DebugExtended(String.Format("{0}Transaction.End", String.Empty.PadLeft(mfTransactionStack.Count * 2, ' ')), String.Empty);

                if (mfTransactionStack.Count == 0)
                {
                    if (mfTransaction.ContainsActions())
                    {
                        mfDocuments.DoDocTransactionEnd(this, mfTransaction);
                        mfTransaction.Finish();
                        if (mfSecurityTransactionPending)
                        {
                            // The pushed snapshot may be null; undo then restores a state with no
                            // pending security handler.
                            mfSecurityUndoStack.Push(mfSecurityTransactionHandler);
                        }
                    }
                    else
                    {
                        mfDocuments.DoDocTransactionCancel(this, mfTransaction);
                    }
                    mfSecurityTransactionPending = false;
                    mfSecurityTransactionHandler = null;
                    mfTransaction = null;
                    return;
                }
                mfTransaction = mfTransactionStack.Peek();

                if (lPrev.ContainsActions())
                {
                    mfTransaction.Merge(lPrev);
                }
            }
        }
        public string TransactionText
        {
            get
            {
                if (mfTransaction != null)
                    return mfTransaction.Text;
                return null;
            }
        }
        /// <summary>
        /// Marshals TransactionCancel onto the control's UI thread when needed and returns its
        /// rebuild hint.
        /// </summary>
        public DocTransRebuildEnum TransactionCancelInvoke(Control pInvokeFrom, bool pEndUndo)
        {
            if (pInvokeFrom.InvokeRequired)
            {
                return (DocTransRebuildEnum)pInvokeFrom.Invoke(new TranactionCancelHandler(TransactionCancel), pEndUndo);
            }
            return TransactionCancel(pEndUndo);
        }
        /// <summary>
        /// Abandons the innermost level with mfInUndoRedo held true. The outermost level is
        /// announced as cancelled and, with pEndUndo, finished and undone. An inner level is undone
        /// only if it holds actions. The result says how much to rebuild and defaults to the whole
        /// document.
        /// </summary>
        public DocTransRebuildEnum TransactionCancel(bool pEndUndo)
        {
            DocTransRebuildEnum lReturn = DocTransRebuildEnum.doc;

            try
            {
                mfInUndoRedo = true;

                if (mfTransaction != null)
                {

                    Util.PDFUtil.Report.DebugExtended("Transaction.Cancel", mfTransaction.Text ?? String.Empty);

                    if (mfTransactionStack.Count > 0)
                    {
                        mfTransactionStack.Pop();
                    }

                    if (mfTransactionStack.Count == 0)
                    {
                        mfDocuments.DoDocTransactionCancel(this, mfTransaction);
                        if (pEndUndo)
                        {
                            mfTransaction.Finish();
                            lReturn = mfTransaction.Undo();
                        }
                        mfTransaction = null;
                    }
                    else
                    {
                        if (pEndUndo && mfTransaction.ContainsActions())
                        {
                            mfTransaction.Finish();
                            lReturn = mfTransaction.Undo();
                        }
                        mfTransaction = mfTransactionStack.Peek();
                    }
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            finally
            {
                mfInUndoRedo = false;
            }
            return lReturn;
        }
        /// <summary>
        /// Tells the parent package, OnDocDirty subscribers and the owning collection, in that
        /// order.
        /// </summary>
        internal void SetDirty()
        {
            if (mfParentPackageDocument != null)
            {
                mfParentPackageDocument.AttachmentDirty(this);
            }

            if (mfOnDocDirty != null)
                mfOnDocDirty(this);

            mfDocuments.DoDocDirty(this);
        }
        /// <summary>
        /// Runs once until ResetAcroformType: updates the form type and notifies the collection.
        /// The flag is cleared even when there is no AcroForm.
        /// </summary>
        internal void CheckAcroformType()
        {
            if (mfNeedsAcroformTypeSet && mfDocCatalog != null)
            {
                mfNeedsAcroformTypeSet = false;
                if (mfDocCatalog.AcroForm != null)
                {
                    mfDocCatalog.AcroForm.UpdateFormType();
                    mfDocuments.DoDocAcroformTypeSet(this);
                }
            }
        }
        internal void ResetAcroformType()
        {
            mfNeedsAcroformTypeSet = true;
        }


        /// <summary>
        /// Appends the update section at the stream's current position: stamps the modification
        /// date, writes changed objects and the xref, then the trailer, and rebuilds the info
        /// object from the new trailer. The busy indicator ends even on failure.
        /// </summary>
        private bool WriteIncremental(Stream pFileWriteStream, Int32 pProgressID)
        {
            try
            {
                if (mfDocumentInfo != null)
                {
                    mfDocumentInfo.SetModDate(DateTime.Now);
                }
                mfTrailer.WriteIncremental(pFileWriteStream, mfSecurityHandler, mfXRefList, pProgressID);
                mfTrailer.Save(pFileWriteStream);
                mfDocumentInfo = new DocumentInfo(this, mfTrailer.Information);
            }
            finally
            {
                mfDocuments.DoDocBusyEnd(this, pProgressID);
            }
            return true;
        }

        /// <summary>
        /// Full write without progress reporting, for callers in the assembly.
        /// </summary>
        internal bool WriteFull(Stream pStream, bool pCompressed)
        {
            return WriteFull(pStream, pCompressed, -1);
        }

        /// <summary>
        /// Writes the complete file: a new trailer over all xrefs (optionally compressed), the
        /// header and second line, then every object, read with the current handler and written
        /// with the pending one.
        /// </summary>
        private bool WriteFull(Stream pFileWriteStream, Boolean pCompressed, int pProgressID)
        {
            try
            {
                // mfInUndoRedo is held true during the write and reset in finally.
                mfInUndoRedo = true;
                //Create a update section trailer if needed
                mfTrailer = new Trailer(this, mfTrailer, mfXRefList.GetXRefs(), pCompressed);
                if (mfSavingPDFA)
                {
                    mfTrailer.PrepareForPDFA();
                }
                //Create file header
                if (mfDocumentInfo != null)
                {
                    mfDocumentInfo.SetModDate(DateTime.Now);
                }

                PDFObject.WriteLine(pFileWriteStream, mfVersion);

                if (mfSavingPDFA)
                {
                    PDFObject.WriteLine(pFileWriteStream, "");
                }
                else if (mfBinaryComment != null)
                {
                    PDFObject.WriteLine(pFileWriteStream, mfBinaryComment);
                }

                //Handle Utility Encryption to allow encryption without resetting the user set style security passwords
                if (mfSecurityHandlerUpdated == null)
                {
                    mfSecurityHandlerUpdated = mfSecurityHandler;
                }
                else if (mfSecurityHandlerUpdated.ArePasswordsEmpty)
                {
                    mfSecurityHandlerUpdated = null;
                    mfTrailer.SetEncrypt(null);
                }
                mfTrailer.Write(pFileWriteStream, mfSecurityHandler, mfSecurityHandlerUpdated, mfXRefList, pProgressID);
                mfTrailer.Save(pFileWriteStream);
            }
            finally
            {
                mfInUndoRedo = false;
                mfDocuments.DoDocBusyEnd(this, pProgressID);
            }
            return true;
        }
        /// <summary>
        /// Copies bytes from the start of the current stream up to the end of the chosen revision's
        /// trailer, in 4096-byte chunks. An end of 10000 copies 4096, 4096 and 1808 bytes. Returns
        /// false for an unknown revision and stops early if a read returns 0.
        /// </summary>
        private bool WriteRevision(Stream pFileWriteStream, int pRevisionNumber)
        {
            List<RevisionItem> lRevItems = mfTrailer.GetRevisions();
            RevisionItem lRevItemToRevert = null;
            foreach (RevisionItem lRevItem in lRevItems)
            {
                if (lRevItem.RevNumber == pRevisionNumber)
                {
                    lRevItemToRevert = lRevItem;
                    break;
                }
            }
            if (lRevItemToRevert == null)
            {
                return false;
            }
            long lFullLength = lRevItemToRevert.GetTrailer().EndPosision;

            Byte[] lArrB = new Byte[4096];
            mfStream.Position = 0;
            long lPos = 0;
            for (int lR = -1; lPos < lFullLength && lR != 0; lPos += lR)
            {
                lR = (int)(lFullLength - lPos > 4096 ? 4096 : lFullLength - lPos);
                lR = mfStream.Read(lArrB, 0, lR);
                pFileWriteStream.Write(lArrB, 0, lR);
            }

            return true;
        }

        /// <summary>
        /// Accepts a file whose first line starts with %PDF-, or one the stream wrapper can decode.
        /// Exceptions from opening the file propagate.
        /// </summary>
        internal static bool IsPDFFile(String pFileName)
        {
            FileStream lFileStream = null;
            try
            {
                lFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                string lFileHeader = PDFObject.ReadLine(lFileStream).Trim();
                if (lFileHeader.StartsWith("%PDF-"))
                {
                    return true;
                }
                Stream lDecodedStream = PDFFileStreamWapper.Create(lFileStream);
                if (lDecodedStream != null)
                {
                    return true;
                }

            }
            finally
            {
                if (lFileStream != null)
                {
                    lFileStream.Close();
                }
            }
            return false;
        }
        /// <summary>
        /// Reads the version line. When the raw stream does not start with the PDF marker, it
        /// switches to a decoded stream or gives up with false.
        /// </summary>
        private bool ReadHeader()
        {
            mfVersion = PDFObject.ReadLine(mfStream).Trim();
            if (!mfVersion.StartsWith("%PDF-"))
            {
                Stream lDecodedStream = PDFFileStreamWapper.Create(mfStream);
                if (lDecodedStream == null)
                {
                    return false;
                }

                mfStream = lDecodedStream;
                mfVersion = PDFObject.ReadLine(mfStream).Trim();
            }
            //Try to remove any leading data which might not be a part of the header
            int lFileStart = mfVersion.IndexOf('%');
            if (lFileStart > 0)
            {
                mfVersion = mfVersion.Substring(lFileStart);
            }
            mfBinaryComment = null;
            switch (mfVersion)
            {
                case "%PDF-1.0":
                    mfVersionNumber = 1.0f;
                    break;
                case "%PDF-1.1":
                    mfVersionNumber = 1.1f;
                    break;
                case "%PDF-1.2":
                    mfVersionNumber = 1.2f;
                    break;
                case "%PDF-1.3":
                    mfVersionNumber = 1.3f;
                    break;
                case "%PDF-1.4":
                    mfVersionNumber = 1.4f;
                    break;
                case "%PDF-1.5":
                    mfVersionNumber = 1.5f;
                    break;
                case "%PDF-1.6":
                    mfVersionNumber = 1.6f;
                    break;
                case "%PDF-1.7":
                    mfVersionNumber = 1.7f;
                    break;
                // Any other %PDF- header, such as %PDF-2.0, is accepted but treated as 1.4.
                default:
                    if (!mfVersion.StartsWith("%PDF-"))
                    {
                        return false;
                    }
                    mfVersionNumber = 1.4f;
                    break;
            }

            //Next check to see if next line in a comment which will hold 4 binary chars
            string lNextLine = null;
            long lOffset = 0;
            Boolean lPosistioned = false;
            // Consumes comment and blank lines after the header; the last comment becomes the
            // binary comment. The loop ends at the first other line, or at end of file (null), and
            // rewinds so that line is parsed as data.
            do
            {
                lOffset = mfStream.Position;
                lNextLine = PDFObject.ReadLine(mfStream);
                if (lNextLine != null)
                {
                    if (lNextLine.StartsWith("%"))
                    {
                        mfBinaryComment = lNextLine;
                        continue;
                    }
                    else if (lNextLine.Trim().Length == 0)
                    {
                        continue;
                    }
                }
                //Not a comment, back up and get outta here
                mfStream.Position = lOffset;
                lPosistioned = true;
            }
            while (!lPosistioned);
            return true;
        }

        /// <summary>
        /// Parses the structure after the header. A valid linearized file uses the trailer after
        /// its first object; otherwise the trailer is read normally. If the xref list or catalog
        /// cannot be loaded, the file is rebuilt by scanning and loading restarts. Unrecoverable
        /// cases throw through ThrowOpenError with code 1 (header), 2 (damaged) or 10 (open
        /// failure).
        /// </summary>
        private void LoadFile()
        {
            //Validate and get header and line feed location
            if (!ReadHeader())
            {
                ThrowOpenError(1, mfFileName);
            }
            //First check for Linearized file
            try
            {
                // Only files with this exact second-line comment are probed for linearization. A
                // bad linearization object is reported and loading goes on normally.
                if (mfBinaryComment == "%âãÏÓ")
                {
                    PDFObject lObj = PDFXRef.GetObject(mfStream, (int)mfStream.Position);
                    mfLinearized = DocLinearized.ParseLinearized(this, lObj);
                    if (IsLinearizedValid)
                    {
                        mfTrailer = new Trailer(this, (long)(int)mfStream.Position);
                    }
                }
            }
            catch (ArgumentException ae)
            {
                DradeZa.Util.PDFUtil.Report.Err(ae);
            }
            try
            {
                //Do not parse load trailer and xref if linearized
                //otherwise there will not be a catalog here
                if (mfTrailer == null)
                {
                    mfTrailer = new Trailer(this);
                }
                // Revert is offered when more than one revision was chained, never for valid
                // linearized files.
                mfCanRevert = mfTrailer.InitXRefList(mfXRefList, -1) > 1 && !IsLinearizedValid;
                mfXRefList.LoadAll();
                mfTrailer.Validate();
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.ErrSilent(e1);
                DradeZa.Util.PDFUtil.Report.MsgSilent("Attempting to rebuild PDF!");
                try
                {
                    RebuildPDF lRebuild = RebuildPDF.Rebuild(this);
                    if (lRebuild != null)
                    {
                        //Rebuild Cross Reference List
                        mfTrailer = new Trailer(lRebuild);
                        mfCanRevert = mfTrailer.InitXRefList(mfXRefList, -1) > 1 && !IsLinearizedValid;
                        mfXRefList.LoadAll();
                        mfRebuilt = true;
                        mfTrailer.Repair();
                        if (mfStream is PDFFileStreamWapper)
                        {
                            (mfStream as PDFFileStreamWapper).ResetBuffer();
                        }
                    }
                    else
                    {
                        ThrowOpenError(2, mfFileName);
                    }
                }
                catch (Exception e2)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e2);
                    ThrowOpenError(2, mfFileName);
                }
            }
            //Now Load First Section Items
            try
            {
                // An Encrypt entry in the trailer needs a handler before the catalog is read, so
                // the catalog's objects can be decrypted.
                if (mfTrailer.Encryption != null)
                {
                    mfSecurityHandler = new DocSecurityHandler(this);
                }
                else
                {
                    mfSecurityHandler = null;
                }
                //Default to load entire xreflist for document catalog
                PDFDictionary lDictCat = GetObject(mfTrailer.GetRoot()) as PDFDictionary;
                mfDocCatalog = new DocCatalog(this, lDictCat);
            }
            catch (Exception e1)
            {
                // A rebuild is tried here only when the earlier load was not already rebuilt and
                // the message is not FileOpen.Failure, which maps to code 10.
                if (!mfRebuilt && e1.Message != "FileOpen.Failure")
                {
                    DradeZa.Util.PDFUtil.Report.ErrSilent(e1);
                    DradeZa.Util.PDFUtil.Report.MsgSilent("Attempting to rebuild PDF!");

                    try
                    {
                        RebuildPDF lRebuild = RebuildPDF.Rebuild(this);
                        if (lRebuild != null)
                        {
                            //Rebuild Cross Reference List
                            mfTrailer = new Trailer(lRebuild);
                            mfCanRevert = mfTrailer.InitXRefList(mfXRefList, -1) > 1 && !IsLinearizedValid;
                            mfXRefList.LoadAll();
                            mfRebuilt = true;
                            mfTrailer.Repair();
                            if (mfStream is PDFFileStreamWapper)
                            {
                                (mfStream as PDFFileStreamWapper).ResetBuffer();
                            }
                            if (mfTrailer.Encryption != null)
                            {
                                mfSecurityHandler = new DocSecurityHandler(this);
                            }
                            else
                            {
                                mfSecurityHandler = null;
                            }

                            //Default to load entire xreflist for document catalog
                            PDFDictionary lDictCat = GetObject(mfTrailer.GetRoot()) as PDFDictionary;
                            mfDocCatalog = new DocCatalog(this, lDictCat);
                        }
                        else
                        {
                            ThrowOpenError(2, mfFileName);
                        }
                    }
                    catch (Exception e2)
                    {
                        DradeZa.Util.PDFUtil.Report.Err(e2);
                        ThrowOpenError(2, mfFileName);
                    }
                }
                else
                {
                    int lCode = 2;
                    if (e1.Message == "FileOpen.Failure")
                    {
                        lCode = 10;
                    }
                    DradeZa.Util.PDFUtil.Report.Err(e1);
                    ThrowOpenError(lCode, mfFileName);
                }
            }

            // Packages are never offered revert, whichever path loaded them.
            if (IsPackage)
            {
                mfCanRevert = false;
            }
        }
        /// <summary>
        /// Tells the collection that loading failed, then throws the format exception. Code 10 uses
        /// the plain open-error message; other codes use the contact-support message with the code
        /// and the file's leaf name.
        /// </summary>
        private void ThrowOpenError(int pErrorCode, string pFileName)
        {
            string lFile = Path.GetFileName(pFileName);
            if (mfDocuments != null)
            {
                mfDocuments.DoPDFLoadFailed(this);
            }

            string lInvalidFileFormatErrMessage = string.Empty;

            switch (pErrorCode)
            {
                case 10:
                    lInvalidFileFormatErrMessage = string.Format(Resources.ErrMsgFileOpenError, lFile);
                    break;

                default:
                    lInvalidFileFormatErrMessage = string.Format(Resources.ErrMsgErrorOpeningFileContactSupport.Replace(@"\r\n", "\r\n"), pErrorCode.ToString(), lFile);
                    break;
            }
            throw new PDFFileFormateException(lInvalidFileFormatErrMessage);
        }
        internal void LoadData()
        {
            LoadData(null);
        }
        /// <summary>
        /// Loads catalog content after Open: copies settings from the base handler into the new
        /// one, creates document info, loads the catalog, and treats a document without pages as
        /// damaged. On failure a single rebuild is attempted and the load is repeated.
        /// </summary>
        private void LoadData(DocSecurityHandler pBase)
        {
            try
            {
                if (mfSecurityHandler != null && pBase != null)
                {
                    mfSecurityHandler.CopyFrom(pBase);
                }

                mfDocumentInfo = new DocumentInfo(this, mfTrailer.Information);

                mfDocCatalog.LoadData();

                // A document without pages is closed and reported as damaged; the name is kept
                // first because Close clears it.
                if (mfDocCatalog.Pages.Count == 0)
                {
                    string lFileName = mfFileName;
                    Close(false);
                    ThrowOpenError(2, lFileName);
                }

            }
            catch (Exception e1)
            {
                //detect empty page array, attempt rebuild
                if (mfRebuilt)
                {
                    ThrowOpenError(2, mfFileName);
                }

                DradeZa.Util.PDFUtil.Report.ErrSilent(e1);
                DradeZa.Util.PDFUtil.Report.MsgSilent("Attempting to rebuild PDF!");
                try
                {
                    RebuildPDF lRebuild = RebuildPDF.Rebuild(this);
                    if (lRebuild != null)
                    {
                        //Rebuild Cross Reference List
                        mfTrailer = new Trailer(lRebuild);
                        mfCanRevert = mfTrailer.InitXRefList(mfXRefList, -1) > 1 && !IsLinearizedValid;
                        mfXRefList.LoadAll();

                        mfTrailer.Repair();
                        mfRebuilt = true;
                        if (mfStream is PDFFileStreamWapper)
                        {
                            (mfStream as PDFFileStreamWapper).ResetBuffer();
                        }
                        if (mfTrailer.Encryption != null)
                        {
                            mfSecurityHandler = new DocSecurityHandler(this);
                        }
                        else
                        {
                            mfSecurityHandler = null;
                        }

                        //Default to load entire xreflist for document catalog
                        PDFDictionary lDictCat = GetObject(mfTrailer.GetRoot()) as PDFDictionary;
                        mfDocCatalog = new DocCatalog(this, lDictCat);
                        // The repeated call runs with mfRebuilt set, so a second failure throws
                        // instead of rebuilding again. The base handler is not passed to it.
                        LoadData();
                        if (IsPackage)
                        {
                            mfCanRevert = false;
                        }
                    }
                    else
                    {
                        ThrowOpenError(2, mfFileName);
                    }
                }
                catch (Exception e2)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e2);
                    ThrowOpenError(2, mfFileName);
                }
            }
        }
        /// <summary>
        /// Prepares an update section under the xref lock without marking any object.
        /// </summary>
        public void RecoverSetup()
        {
            lock (mfXRefLock)
            {
                PrepareUpdate();
            }
        }
        /// <summary>
        /// Rebuilds the in-memory model from the current trailer without reopening the file. It
        /// clears the size cache and the font and JBIG2 caches, disposes the catalog, loads a new
        /// one, refreshes revision info, then notifies the collection outside the lock.
        /// </summary>
        public void Rebuild()
        {
            lock (mfSaveLock)
            {
                mfSummedHeight = -1;
                mfLastPageLayout = PageLayoutEnum.None;

                //Reset font items
                mfFontCatalog = new DradeZa.Fonts.FontCatalog(this);
                mfJBIG2Globals = new Dictionary<long, DradeZa.PDFTypes.Filters.FilterJBIG2>();

                if (mfDocCatalog != null)
                {
                    mfDocCatalog.Pages.UnloadPages();
                    mfDocCatalog.Unload();
                    mfDocCatalog.Dispose();
                    mfDocCatalog = null;
                }
                PDFDictionary lDictCat = GetObject(mfTrailer.GetRoot()) as PDFDictionary;
                mfDocCatalog = new DocCatalog(this, lDictCat);
                mfDocCatalog.LoadData();

                //Cache revision history
                GetRevisions();
            }

            mfDocuments.DoDocRebuild(this);
        }

        /// <summary>
        /// Should only be used with Studio documents.
        /// </summary>
        /// <param name="pText">Description for transaction.</param>
        public void RebuildAnnotations(string pText)
        {
            // For studio remote documents, reply links are removed before unloading. Annotations
            // are then reloaded; the second argument is false for remote documents. Saving is
            // blocked with the given text, and replies and appearances are refreshed.
            if (mfDocCatalog != null)
            {
                //Clean Up Any Dangling Replies
                bool lIsRemote = IsRemote;
                StudioRemoteDocument lRemote;
                if (lIsRemote)
                {
                    lRemote = RemoteDocument as StudioRemoteDocument;
                    if (lRemote != null)
                    {
                        foreach (Page lPage in mfDocCatalog.Pages)
                        {
                            foreach (Annotation lAnnot in lPage.AnnotationsWithRemote)
                            {
                                AnnotationMarkup lMarkup = lAnnot as AnnotationMarkup;
                                if (lMarkup != null)
                                {
                                    lMarkup.RemoveInReplyTo();
                                }
                            }
                        }
                    }
                }
                mfDocCatalog.Pages.UnloadAnnotations();
                mfDocCatalog.ResetAnnotations();
                mfDocCatalog.Pages.LoadAnnotations(true, !lIsRemote);
                if (lIsRemote)
                {
                    mfDocuments.DoDocPreventSave(this, pText);
                    foreach (Page lPage in mfDocCatalog.Pages)
                    {
                        foreach (Annotation lAnnot in lPage.AnnotationsWithRemote)
                        {
                            AnnotationMarkup lMarkup = lAnnot as AnnotationMarkup;
                            if (lMarkup != null)
                            {
                                lMarkup.RefreshReplies();
                                lMarkup.RefreshAppearance();
                            }
                        }
                    }
                }
            }
        }

        internal void SetInformation(PDFXRef pPDFXRef)
        {
            // The info entry of the trailer is pointed at the given object.
            mfTrailer.Information = pPDFXRef.GetXRefPtr();
        }
        internal List<PDFXRef> XRefs
        {
            get
            {
                return mfXRefList.GetXRefs();
            }
        }

        internal XRefList XRefTable
        {
            get
            {
                return mfXRefList;
            }
        }

        internal Int32 XRefCount
        {
            get
            {
                return mfXRefList.GetCount();
            }
        }
        /// <summary>
        /// Reads the object through the xref list and decrypts it if the file is encrypted and the
        /// entry is not yet marked decrypted. Errors are shown to the user and give null, as do a
        /// null pointer and an unloaded list.
        /// </summary>
        internal PDFObject GetObject(PDFXRefPtr pXRefPtr)
        {
            try
            {
                //Incase the doc is empty and has not been set up
                if (pXRefPtr != null && mfXRefList != null)
                {
                    PDFObject lObj = mfXRefList.GetObjItemData(pXRefPtr, mfStream);
                    if (mfSecurityHandler != null)
                    {
                        PDFXRef lXRef = mfXRefList.GetXRefs()[pXRefPtr.Index];
                        if (!lXRef.IsDecrypted())
                        {
                            mfSecurityHandler.Transform(lXRef, lObj);
                        }
                    }
                    return lObj;
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1, "Error accessing object!");
                mfDocuments.DoDocError(this, e1.Message);
            }
            return null;
        }
        /// <summary>
        /// Pointers are resolved through GetObject; any other object is returned unchanged.
        /// </summary>
        internal PDFObject ResolveObject(PDFObject pInstance)
        {
            if (pInstance is PDFXRefPtr)
            {
                return GetObject(pInstance as PDFXRefPtr);
            }
            return pInstance;
        }
        /// <summary>
        /// Same as the pointer overload, but looks the object up by the xref's own index.
        /// </summary>
        internal PDFObject GetObject(PDFXRef pXRef)
        {
            try
            {
                if (pXRef != null)
                {
                    PDFObject lObj = mfXRefList.GetObjItemData(pXRef.Index, mfStream);
                    if (mfSecurityHandler != null && !pXRef.IsDecrypted())
                    {
                        mfSecurityHandler.Transform(pXRef, lObj);
                    }
                    return lObj;
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1, "Error accessing object!");
                mfDocuments.DoDocError(this, e1.Message);
            }
            return null;
        }
        /// <summary>
        /// Decrypts an object that did not come through GetObject, using the same rule. Errors are
        /// reported only.
        /// </summary>
        internal void TransformObject(PDFXRef pXRef, PDFObject pInstance)
        {
            try
            {
                if (mfSecurityHandler != null && !pXRef.IsDecrypted())
                {
                    mfSecurityHandler.Transform(pXRef, pInstance);
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1, "Error transforming object!");
            }
        }
        internal void RemoveXRefPointer(PDFObject pInstance)
        {
            // Objects without a pointer are left alone.
            PDFXRefPtr lPointer = pInstance.GetPointer();
            if (lPointer != null)
            {
                mfXRefList.Remove(lPointer);
            }
        }

        internal PDFXRef GetXRef(int pIndex)
        {
            return mfXRefList[pIndex];
        }

        internal PDFXRef GetXRef(PDFXRefPtr pXRefPtr)
        {
            if (pXRefPtr != null)
            {
                return mfXRefList[pXRefPtr.Index];
            }
            return null;
        }

        internal Trailer CurrentTrailer
        {
            get
            {
                return mfTrailer;
            }
        }
        /// <summary>
        /// False for unencrypted documents; otherwise the handler decides.
        /// </summary>
        public bool PromptForPassword
        {
            get
            {
                if (mfSecurityHandler == null)
                {
                    return false;
                }
                return mfSecurityHandler.PromptForPassword;
            }
        }
        /// <summary>
        /// Checks the password against the pending handler if one exists, else the current one.
        /// Documents without security always pass; errors give false.
        /// </summary>
        public bool Authenticate(string pPassword)
        {
            try
            {
                if (mfSecurityHandlerUpdated != null)
                {
                    return mfSecurityHandlerUpdated.Authenticate(pPassword);
                }
                else if (mfSecurityHandler != null)
                {
                    return mfSecurityHandler.Authenticate(pPassword);
                }
                return true;
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            return false;
        }

        /// <summary>
        /// Does not take the lock. If the holder's value is equal to or above pPriority, or the
        /// lock is free, the holder's pages stop drawing and the result is true. With holder 5 and
        /// caller 3 the pages abort; with holder 2 and caller 3 the result is false.
        /// </summary>
        public bool PriorityLockAbort(float pPriority, bool pCancelLoad)
        {
            try
            {
                lock (mfPriorityLock)
                {
                    if (mfPriority >= pPriority || mfPriority == -1)
                    {
                        if (mfPriorityPages != null)
                        {
                            foreach (Page lPage in mfPriorityPages)
                            {
                                if (lPage != null)
                                {
                                    lPage.AbortDrawing(pCancelLoad);
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            return false;
        }
        /// <summary>
        /// Locks every page of the document.
        /// </summary>
        public bool PriorityLockEnter(float pPriority, bool pCancelLoad)
        {
            List<Page> lPageList = new List<Page>();
            Pages lPages = mfDocCatalog.Pages;
            int lPagesCount = lPages.Count;
            for (int i = 0; i < lPagesCount; i++)
            {
                lPageList.Add(lPages[i]);
            }
            return PriorityLockEnter(pPriority, lPageList, pCancelLoad);
        }
        /// <summary>
        /// Locks the pages at the given indexes.
        /// </summary>
        public bool PriorityLockEnter(float pPriority, List<Int32> pPages, bool pCancelLoad)
        {
            List<Page> lPageList = new List<Page>();
            foreach (int lIndex in pPages)
            {
                lPageList.Add(mfDocCatalog.Pages[lIndex]);
            }
            return PriorityLockEnter(pPriority, lPageList, pCancelLoad);
        }
        public bool PriorityLockEnter(float pPriority, Page pPage, bool pCancelLoad)
        {
            List<Page> lPageList = new List<Page>(1);
            lPageList.Add(pPage);
            return PriorityLockEnter(pPriority, lPageList, pCancelLoad);
        }
        /// <summary>
        /// Lower values win. A caller with a smaller value, or any caller when the lock is free,
        /// takes over after aborting the holder's pages. It fails if one of them is still loading
        /// content and pCancelLoad is false. An equal value joins and adds its pages; a larger
        /// value fails. Holder 2: caller 1 takes over, caller 2 joins, caller 3 gets false.
        /// </summary>
        public bool PriorityLockEnter(float pPriority, List<Page> pPageList, bool pCancelLoad)
        {
            try
            {
                lock (mfPriorityLock)
                {
                    if (mfPriority > pPriority || mfPriority == -1)
                    {
                        if (mfPriorityPages != null)
                        {
                            foreach (Page lPage in mfPriorityPages)
                            {
                                if (lPage != null)
                                {
                                    if (lPage.LoadingPageContent && !pCancelLoad)
                                    {
                                        return false;
                                    }
                                    lPage.AbortDrawing(pCancelLoad);
                                }
                            }
                        }
                        mfPriority = pPriority;
                        mfPriorityPages = pPageList;
                        return true;
                    }
                    if (mfPriority == pPriority)
                    {
                        // When joining, pages are added only if the holder has a list; nulls and
                        // duplicates are skipped.
                        if (mfPriorityPages != null)
                        {
                            foreach (Page lPage in pPageList)
                            {
                                if (lPage != null && !mfPriorityPages.Contains(lPage))
                                {
                                    mfPriorityPages.Add(lPage);
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            return false;
        }

        /// <summary>
        /// Only the current holder's value frees the lock; any other value leaves it held and
        /// returns false.
        /// </summary>
        public bool PriorityLockExit(float pPriority)
        {
            try
            {
                lock (mfPriorityLock)
                {
                    if (mfPriority == pPriority)
                    {
                        mfPriority = -1;
                        mfPriorityPages = null;
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
            return false;
        }
        public bool SecurityEnabled
        {
            get
            {
                // True when the file is encrypted or security changes are staged.
                return mfSecurityHandler != null || mfSecurityHandlerUpdated != null;
            }
        }
        public bool SecurityOwnerUnlocked
        {
            get
            {
                if (mfSecurityHandler == null)
                {
                    return false;
                }
                // True when the current handler accepted the owner password.
                return mfSecurityHandler.IsOwner;
            }
        }
        public string SecurityOwnerPasswordEntered
        {
            get
            {
                // Pending handler first, otherwise the current one, else null.
                if (mfSecurityHandlerUpdated == null)
                {
                    if (mfSecurityHandler == null)
                    {
                        return null;
                    }
                    return mfSecurityHandler.OwnerPasswordEntered;
                }
                return mfSecurityHandlerUpdated.OwnerPasswordEntered;
            }
        }
        public string SecurityUserPasswordEntered
        {
            get
            {
                // Pending handler first, otherwise the current one, else null.
                if (mfSecurityHandlerUpdated == null)
                {
                    if (mfSecurityHandler == null)
                    {
                        return null;
                    }
                    return mfSecurityHandler.UserPasswordEntered;
                }
                return mfSecurityHandlerUpdated.UserPasswordEntered;
            }
        }
        public int SecurityLevel
        {
            get
            {
                // -1 for unencrypted documents; otherwise the handler's Version.
                if (mfSecurityHandler == null)
                {
                    return -1;
                }
                return mfSecurityHandler.Version;
            }
        }

        public void ReAuthorizeUser()
        {
            if (mfSecurityHandlerUpdated != null)
            {
                mfSecurityHandlerUpdated.ReAuthenticateUser();
            }
            else if (mfSecurityHandler != null)
            {
                mfSecurityHandler.ReAuthenticateUser();
            }
        }
        /// <summary>
        /// Stages new security for the next full save. A pending handler with the same encryption
        /// level only gets new privileges; otherwise a new pending handler is built, and null
        /// passwords are taken from the current handler. Marks the document dirty.
        /// </summary>
        public void SetSecurityPrivilegeFlags(EncryptionLevelEnum pEncryptionLevel, string pOwnerPassword, String pUserPassword, PrivilegesFlags pFlags)
        {
            try
            {
                if (mfSecurityHandlerUpdated != null && mfSecurityHandlerUpdated.EncryptionLevel == pEncryptionLevel)
                {
                    mfSecurityHandlerUpdated.SetPrivileges(pOwnerPassword, pUserPassword, pFlags);
                }
                else
                {
                    if (mfSecurityHandler != null)
                    {
                        if (pOwnerPassword == null)
                        {
                            pOwnerPassword = mfSecurityHandler.mfOwnerPassword;
                        }
                        if (pUserPassword == null)
                        {
                            pUserPassword = mfSecurityHandler.mfUserPassword;
                        }
                    }
                    mfSecurityHandlerUpdated = new DocSecurityHandler(this, pEncryptionLevel, pOwnerPassword, pUserPassword, pFlags, mfSecurityHandler);
                    mfSecurityHandlerUpdated.SetPrivileges(pOwnerPassword, pUserPassword, pFlags);
                }
                SetDirty();
            }
            catch (Exception e1)
            {
                DradeZa.Util.PDFUtil.Report.Err(e1);
            }
        }

        public EncryptionLevelEnum EncryptionLevel
        {
            get
            {
                if (mfSecurityHandlerUpdated != null)
                {
                    return mfSecurityHandlerUpdated.EncryptionLevel;
                }
                else if (mfSecurityHandler != null)
                {
                    return mfSecurityHandler.EncryptionLevel;
                }
                // Without any security, the user preference decides the level.
                return PreferenceKeg.EncryptionLevel;
            }
        }
        public bool SecurityUserPasswordSet
        {
            get
            {
                if (mfSecurityHandlerUpdated != null)
                {
                    return mfSecurityHandlerUpdated.UserPasswordSet;
                }
                // Falls back to the current handler; false when there is none.
                return (mfSecurityHandler != null && mfSecurityHandler.UserPasswordSet);
            }
        }
        public bool SecurityOwnerPasswordSet
        {
            get
            {
                if (mfSecurityHandlerUpdated != null)
                {
                    return mfSecurityHandlerUpdated.OwnerPasswordSet;
                }
                // Falls back to the current handler; false when there is none.
                return (mfSecurityHandler != null && mfSecurityHandler.OwnerPasswordSet);
            }
        }
        #endregion

        #region jbig2
        /// <summary>
        /// Keyed by the pointer's hash code, so pointers with the same hash share one entry.
        /// </summary>
        internal void SetJBIG2Global(PDFXRefPtr pPointerPtr, FilterJBIG2 pGlobalFilter)
        {
            if (mfJBIG2Globals == null)
            {
                mfJBIG2Globals = new Dictionary<long, FilterJBIG2>();
            }
            long lHashCode = pPointerPtr.HashCode;
            mfJBIG2Globals[lHashCode] = pGlobalFilter;
        }
        /// <summary>
        /// Returns the cached decoder for a globals stream or builds one. The stream is trimmed,
        /// decompressed, copied into memory when it cannot seek, then opened as a JBIG2 filter and
        /// cached.
        /// </summary>
        internal FilterJBIG2 GetJBIG2Global(PDFXRefPtr pPointerPtr)
        {
            if (mfJBIG2Globals == null)
            {
                mfJBIG2Globals = new Dictionary<long, FilterJBIG2>();
            }
            long lHashCode = pPointerPtr.HashCode;
            FilterJBIG2 lFilter = null;
            if (mfJBIG2Globals.TryGetValue(lHashCode, out lFilter))
            {
                return lFilter;
            }
            PDFStream lStream = GetObject(pPointerPtr) as PDFStream;
            lStream.TrimToLength(this, false);
            Stream lOne = lStream.DeCompress(this);
            // The decoded data is drained in 4096-byte blocks into a MemoryStream and rewound, so
            // the filter always gets a seekable stream.
            if (!lOne.CanSeek)
            {
                byte[] lBuff = new byte[4096];
                int lRead = -1;
                MemoryStream lTwo = new MemoryStream();
                while (lRead != 0)
                {
                    lRead = lOne.Read(lBuff, 0, 4096);
                    lTwo.Write(lBuff, 0, lRead);
                }
                lTwo.Position = 0;
                lOne.Close();
                lOne = lTwo;
            }
            lFilter = new FilterJBIG2();
            lFilter.OpenPDFStream(lOne, null);
            SetJBIG2Global(pPointerPtr, lFilter);
            return lFilter;
        }
        #endregion

        #region drawns
        /// <summary>
        /// Converts the bitmap to a draw image and wraps it as an image owned by pOwner, returning
        /// its xref.
        /// </summary>
        internal PDFXRef CreateImage(DocObject pOwner, Bitmap pBitmap, String pAssignedName, ImageTypeEnum pImageType)
        {
            ADrawImage lImage = ADrawImage.FromBitmap(pBitmap, true);
            return CreateImage(pOwner, lImage, pAssignedName, pImageType);
        }
        internal PDFXRef CreateImage(DocObject pOwner, ADrawImage pImage, String pAssignedName, ImageTypeEnum pImageType)
        {
            PDFImage lPDFImage = new PDFImage(null, pOwner, pImage, pAssignedName, pImageType, false);
            return lPDFImage.XRef;
        }
        internal PDFXRef CreateImage(DocObject pOwner, Bitmap pBitmap, String pAssignedName, ImageTypeEnum pImageType, Color pColorMaskColor)
        {
            ADrawImage lImage = ADrawImage.FromBitmap(pBitmap, true);
            return CreateImage(pOwner, lImage, pAssignedName, pImageType, pColorMaskColor);
        }
        internal PDFXRef CreateImage(DocObject pOwner, ADrawImage pImage, String pAssignedName, ImageTypeEnum pImageType, Color pColorMaskColor)
        {
            return CreateImage(pOwner, pImage, pAssignedName, pImageType, pColorMaskColor, 0);
        }
        /// <summary>
        /// Adds a colour-key mask for the given colour; the shorter overloads pass a threshold of
        /// 0.
        /// </summary>
        internal PDFXRef CreateImage(DocObject pOwner, ADrawImage pImage, String pAssignedName, ImageTypeEnum pImageType, Color pColorMaskColor, float pThreshold)
        {
            PDFImage lPDFImage = new PDFImage(null, pOwner, pImage, pAssignedName, pImageType, false);
            lPDFImage.SetColorMask(pColorMaskColor, pThreshold);
            return lPDFImage.XRef;
        }
        #endregion

        #region page label
        /// <summary>
        /// Turns typed page text into a zero-based index. Unless the text is in parentheses or the
        /// document has no labels, labels are matched exactly first. Otherwise the first run of
        /// digits is read as a one-based number: "p12-3" gives 11, "(5)" gives 4, and text without
        /// digits gives -1. "999" gives 998 however many pages exist.
        /// </summary>
        public int FindPageIndex(string pPageLabel)
        {
            bool lEmbedded = false;
            try
            {
                pPageLabel = pPageLabel.Trim();
                lEmbedded = (pPageLabel.StartsWith("(") && pPageLabel.EndsWith(")")) || !DocCatalog.HasPageLabels();

                if (!lEmbedded)
                {
                    //Search forwards from page zero
                    foreach (Page lPage in mfDocCatalog.Pages)
                    {
                        string lLabel = lPage.PageLabel(false);
                        if (lLabel != null)
                        {
                            if (lLabel == pPageLabel)
                                return lPage.Index;
                        }
                    }
                }
                //Try to just get the number entered and go from there
                StringBuilder lStr = new StringBuilder();
                bool lFoundDigitsStart = false;
                foreach (char lChar in pPageLabel)
                {
                    if (Char.IsDigit(lChar))
                    {
                        if (!lFoundDigitsStart)
                        {
                            lFoundDigitsStart = true;
                        }
                        lStr.Append(lChar);
                    }
                    else if (lFoundDigitsStart)
                    {
                        //End of digits sequence
                        break;
                    }
                }
                //Now take that as a doc page index
                int lDocLastIdx = -1;
                // A digit run of "0" becomes -1.
                if (int.TryParse(lStr.ToString(), out lDocLastIdx))
                {
                    lDocLastIdx--;
                }
                else
                {
                    lDocLastIdx = -1;
                }
                return lDocLastIdx;
            }
            catch
            {
            }
            return -1;
        }
        #endregion

        #region common taskS
        public void CleansContent(PDFContentCleanseOptions pCleanseOptions, int pProgressID)
        {
            mfDocCatalog.Cleanse(pCleanseOptions, pProgressID);
        }
        public void RedactContent(RedactionOptions pRedactionOptions, int pProgressID)
        {
            // The public entry always passes false for the tile flag.
            RedactContent(pRedactionOptions, pProgressID, false);
        }
        internal void RedactContent(RedactionOptions pRedactionOptions, int pProgressID, bool pIsTile)
        {
            mfDocCatalog.Redact(pRedactionOptions, pProgressID, pIsTile);
        }
        public void MeltMarkups(MeltMarkupOptions pMeltMarkupOptions, int pProgressID, Boolean pCreateLayer, String pLayerName)
        {
            mfDocCatalog.MeltMarkups(pMeltMarkupOptions, pProgressID, pCreateLayer, pLayerName);
        }
        public void UnMeltMarkups(int pProgressID)
        {
            mfDocCatalog.UnMeltMarkups(pProgressID);
        }

        /// <summary>
        /// Only raises OnScaleChanged; the value is not stored.
        /// </summary>
        public void SetScale(float pScale)
        {
            if (mfOnScaleChanged != null)
            {
                mfOnScaleChanged(this, pScale);
            }
        }
        #endregion

        #region other
        /// <inheritdoc />
        public override string ToString()
        {
            // Returns the raw path, which is null after Reset and for remote documents.
            return mfFileName;
        }
        #endregion

        #region dsigs

        public bool IsSigned
        {
            get
            {
                // False when there is no form at all.
                if (mfDocCatalog.AcroForm == null)
                {
                    return false;
                }
                return mfDocCatalog.AcroForm.IsSigned;
            }
        }

        /// <summary>
        /// Signs in place, saving to the current file.
        /// </summary>
        internal bool Sign(X509Certificate2 pCertificate, AcroFormFieldSignature pAcroFormFieldSignature, DigitalSignatureType pDigitalSignatureType, SignatureAppearance pSignatureAppearance, String pSignReason, string pSignLocation, string pContactInfo, int pProgressID)
        {
            return Sign(pCertificate, pAcroFormFieldSignature, pDigitalSignatureType, pSignatureAppearance, mfFileName, pSignReason, pSignLocation, pContactInfo, pProgressID);
        }

        /// <summary>
        /// Signs a field and saves. It refuses when forms cannot be filled, when the document is
        /// remote, and, for an already signed document, when security changes, redactions or a
        /// rebuild are pending. The form's signature flags are then set and the file written with
        /// the signature.
        /// </summary>
        internal bool Sign(X509Certificate2 pCertificate, AcroFormFieldSignature pAcroFormFieldSignature, DigitalSignatureType pDigitalSignatureType, SignatureAppearance pSignatureAppearance, string pSaveFilePath, String pSignReason, string pSignLocation, string pContactInfo, int pProgressID)
        {
            if (mfBusy || IsSharedMemory)
            {
                return false;
            }
            try
            {
                //Check to make sure the doc can be signed
                bool lReturn = true;
                bool lIsSigned = (mfDocCatalog.AcroForm.SigFlags & AcroForm.SigFlagsEnum.SignaturesExist) > 0;
                if (!DocSecurityFlags.CanFillFormFields)
                {
                    mfDocuments.DoDocError(this, Resources.ErrMsgDocDoesNotAllowDigitalSignatures);
                    return false;
                }
                if (mfSecurityHandlerUpdated != null)
                {
                    if (lIsSigned)
                    {
                        mfDocuments.DoDocError(this, Resources.ErrMsgDocUnsavedSecuritySigningError);
                        return false;
                    }
                }
                if (mfHasRedactions)
                {
                    if (lIsSigned)
                    {
                        mfDocuments.DoDocError(this, Resources.ErrMsgDocUnsavedRedactionsSigningError);
                        return false;
                    }
                }
                if (mfRebuilt)
                {
                    if (lIsSigned)
                    {
                        mfDocuments.DoDocError(this, Resources.ErrMsgDocUnsavedRebuiltChanges);
                        return false;
                    }
                }
                if (IsRemote)
                {
                    mfDocuments.DoDocError(this, Resources.ErrMsgDocRemoteSigningNotSupported);
                    return false;
                }

                mfBusy = true;
                CmsSigner lSigner = new CmsSigner(pCertificate);

                bool lUpdate = true;
                // If Prepare returns false nothing is written and the method returns false.
                if (pAcroFormFieldSignature.Prepare(pCertificate, lSigner, pDigitalSignatureType, pSignatureAppearance, pSignReason, pSignLocation, pContactInfo))
                {
                    bool lUpdateAcroForm = mfDocCatalog.AcroForm.SetNeedAppearancesOff();

                    AcroForm.SigFlagsEnum lSigFlags = mfDocCatalog.AcroForm.SigFlags;
                    // Both bits must be set; if either is missing the flags become exactly those
                    // two, so a form with only SignaturesExist gains AppendOnly.
                    if ((lSigFlags & AcroForm.SigFlagsEnum.AppendOnly) != AcroForm.SigFlagsEnum.AppendOnly ||
                        (lSigFlags & AcroForm.SigFlagsEnum.SignaturesExist) != AcroForm.SigFlagsEnum.SignaturesExist)
                    {
                        lUpdateAcroForm = true;
                        mfDocCatalog.AcroForm.SigFlags = (AcroForm.SigFlagsEnum.SignaturesExist | AcroForm.SigFlagsEnum.AppendOnly);
                    }
                    if (lUpdateAcroForm)
                    {
                        //Only need to update this once 
                        mfDocCatalog.AcroForm.SetModified();
                    }

                    // A different target loses any existing file (read-only cleared first).
                    // Signing over the current file instead requires it not to be read-only, and
                    // cancels the prepared field otherwise.
                    if (String.Compare(mfFileName, pSaveFilePath, true) != 0)
                    {
                        lUpdate = false;
                        if (File.Exists(pSaveFilePath))
                        {
                            System.IO.FileInfo lfi = new System.IO.FileInfo(pSaveFilePath);
                            lfi.IsReadOnly = false;
                            File.Delete(pSaveFilePath);
                        }
                    }
                    else
                    {
                        System.IO.FileInfo lfi = new System.IO.FileInfo(mfFileName);
                        if (lfi.Exists)
                        {
                            if (lfi.IsReadOnly)
                            {
                                pAcroFormFieldSignature.Cancel();
                                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved + " '" + mfFileName + "' " + Resources.MsgIsReadOnly);
                                return false;
                            }
                        }
                    }

                    SavePackageAttachments(SaveTypeEnum.Publish, pProgressID);

                    ProcessSave();

                    // A full write is needed for unsigned documents, pending security, no stream
                    // or no file. An already signed document is appended to, so earlier
                    // signatures' byte ranges stay valid.
                    if (mfStream == null || !File.Exists(mfFileName) || mfSecurityHandlerUpdated != null || !lIsSigned)
                    {
                        //Do full save
                        CheckFileWritable(pSaveFilePath);

                        String lTempFileName = CreateTempFileBlanket(pSaveFilePath);

                        mfDocCatalog.Pages.UnloadPages();

                        DocSecurityHandler lUsedDSecUpdated = mfSecurityHandlerUpdated == null ? mfSecurityHandler : mfSecurityHandlerUpdated;

                        // FileMode.Create overwrites the target, and the signature is written
                        // straight after the full write in the same stream.
                        FileStream lFileWriteStream = new FileStream(pSaveFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

                        WriteFull(lFileWriteStream, IsCompressed, pProgressID);

                        pAcroFormFieldSignature.WriteSignature(lSigner, lFileWriteStream);
                        lFileWriteStream.Close();

                        mfFileName = pSaveFilePath;
                        mfBaseFileName = pSaveFilePath;

                        Open(mfFileName);

                        LoadData(lUsedDSecUpdated);

                        if (lTempFileName != null)
                        {
                            System.IO.File.Delete(lTempFileName);
                        }
                    }
                    else
                    {
                        //starts appendonly
                        if (mfStream != null)
                        {
                            mfStream.Close();
                        }
                        // Copying to the new path first makes the append extend a complete copy of
                        // the signed file. This check compares paths with case.
                        if (mfFileName != pSaveFilePath && File.Exists(mfFileName))
                        {
                            File.Copy(mfFileName, pSaveFilePath);
                            System.IO.FileInfo lfi = new System.IO.FileInfo(pSaveFilePath);
                            lfi.IsReadOnly = false;
                            FileAttributes ltmpatrs = lfi.Attributes;
                            if ((ltmpatrs & FileAttributes.Temporary) == FileAttributes.Temporary)
                            {
                                ltmpatrs ^= FileAttributes.Temporary;
                                lfi.Attributes = ltmpatrs;
                            }
                        }

                        // Opens or creates the target for read-write and appends at its end.
                        mfStream = PDFFileStreamWapper.OpenOrCreateReadWrite(pSaveFilePath, mfStream is PDFFileStreamWapper);
                        //AppendOnly
                        mfStream.Position = mfStream.Length;
                        WriteIncremental(mfStream, pProgressID);
                        pAcroFormFieldSignature.WriteSignature(lSigner, mfStream);
                        mfStream.Close();
                        mfFileName = pSaveFilePath;
                        mfBaseFileName = pSaveFilePath;
                        mfStream = PDFFileStreamWapper.OpenRead(mfFileName, mfStream is PDFFileStreamWapper, mfSharedMemName);
                    }
                    mfHasRedactions = false;

                    // Signing to another path releases the attachment from its package before the
                    // post-save hooks. Signing in place updates the package afterwards.
                    if (!lUpdate)
                    {
                        //This refreshes everything after most of the updates occur
                        PackageAttachmentRelease();
                    }

                    ProcessSaved();

                    if (lUpdate)
                    {
                        //incase the file is dirty with other things besides the signature
                        UpdateParentPackage(true);
                    }
                    return lReturn;
                }
            }
            catch (Exception e1)
            {
                // Any failure cancels the prepared signature field.
                pAcroFormFieldSignature.Cancel();
                DradeZa.Util.PDFUtil.Report.Err(e1);
                mfDocuments.DoDocError(this, Resources.ErrMsgDocCouldNotBeSaved, e1);
                return false;
            }
            finally
            {
                mfBusy = false;
            }
            return false;
        }
        #endregion

        #region temp file handling
        /// <summary>
        /// Deletes the recorded temp file after a save or close. It skips temp documents, the
        /// copy-buffer file, paths containing the excluded folder segment, internet-cache files and
        /// package attachments. Deletion errors are ignored, and the temp state is cleared whenever
        /// the outer checks pass.
        /// </summary>
        private void DeleteTempFile()
        {
            if (!mfIsTemp && mfIsTempLocation && mfTempFileName != null
                && !mfTempFileName.EndsWith(COPY_BUFFER_FILE_NAME, StringComparison.CurrentCultureIgnoreCase)
                && !mfTempFileName.Contains("\\Mirilix Software\\"))
            {
                try
                {
                    if (!mfTempFileName.StartsWith(System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase) && File.Exists(mfTempFileName) && !IsPackageAttachment)
                    {
                        File.Delete(mfTempFileName);
                    }
                }
                catch
                {
                    //Temp file cleanup;  
                }
                mfTempFileName = null;
                mfIsTempLocation = false;
            }
        }

        /// <summary>
        /// Removes the folder made by GetTempFolder with everything inside. After a failure the
        /// name is kept so a later call can try again.
        /// </summary>
        private void DeleteTempFolder()
        {
            if (mfTempFolderName != null)
            {
                try
                {
                    String lTempFolder = Path.Combine(Path.GetTempPath(), mfTempFolderName);
                    if (Directory.Exists(lTempFolder))
                    {
                        Directory.Delete(lTempFolder, true);
                    }
                    mfTempFolderName = null;
                }
                catch (Exception e1)
                {
                    DradeZa.Util.PDFUtil.Report.Err(e1);
                }
            }
        }
        #endregion

        #region JavaScript
        public bool HasJavaScriptContext
        {
            get
            {
                return mfJavaScriptContext != null;
            }
        }
        /// <summary>
        /// Loads the context only when the catalog has a JavaScript name tree, and reports whether
        /// it did.
        /// </summary>
        public bool ProcessDocumentJavaScript()
        {
            if (mfDocCatalog.HasNameTree("JavaScript"))
            {
                LoadJavaScriptContext();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reading this loads the context, which can run document scripts, and still gives null
        /// when scripting is disabled.
        /// </summary>
        public JavaScriptContext JavaScriptContext
        {
            get
            {
                LoadJavaScriptContext();
                return mfJavaScriptContext;
            }
        }
        /// <summary>
        /// Builds the context once. With scripting off, a warning is shown once per document and
        /// nothing loads. Otherwise every page's annotations load first, then each document-level
        /// script runs with a Doc_Open event aimed at the document.
        /// </summary>
        internal void LoadJavaScriptContext()
        {
            if (mfJavaScriptContext == null)
            {
                if (!PreferenceKeg.EnableJavaScript)
                {
                    if (!mfJavaScriptWarningShown)
                    {
                        mfJavaScriptWarningShown = true;
                        mfDocuments.DoDocWarning(this, Resources.WarnStrJavaScriptDisabled);
                    }
                    return;
                }

                mfJavaScriptContext = JavaScriptEngine.CreateContext(this);
                Dictionary<string, ActionJavaScript> lJS = mfDocCatalog.GetDocumentJavaScriptCode();
                if (lJS != null)
                {
                    foreach (Page lPage in mfDocCatalog.Pages)
                    {
                        lPage.LoadAnnotations(false);
                    }
                    foreach (string lJName in lJS.Keys)
                    {
                        JavaScriptEvent lEvent = new JavaScriptEvent(EventTypeEnu.Doc_Open);
                        lEvent.Target = mfJavaScriptContext.JSDoc.Pointer;
                        lEvent.TargetName = LocalFileName;
                        lEvent.RC = true;
                        ActionJavaScript lJSCode = lJS[lJName];
                        lJSCode.Execute(lEvent, false);
                    }
                }
            }
        }
        /// <summary>
        /// Closing the context also drops cached state models.
        /// </summary>
        public void CloseJavaScriptContext()
        {
            if (mfJavaScriptContext != null)
            {
                mfJavaScriptContext.Close();
                mfJavaScriptContext = null;
            }
            ClearStateModels();
        }
        /// <summary>
        /// Removes the name tree only when a context was loaded; a document whose scripts never
        /// loaded keeps its tree.
        /// </summary>
        public void RemoveJavaScriptContext()
        {
            if (HasJavaScriptContext)
            {
                CloseJavaScriptContext();
                mfDocCatalog.RemoveNameTree("JavaScript");
            }
        }
        /// <summary>
        /// Closes an existing context; the next JavaScriptContext access builds a new one.
        /// </summary>
        public void RefreshJavaScript()
        {
            if (mfJavaScriptContext == null)
            {
                return;
            }
            CloseJavaScriptContext();
        }
        /// <summary>
        /// With pLoad set, the context is loaded even when none existed, because finally runs after
        /// the early return.
        /// </summary>
        public void RefreshJavaScript(bool pLoad)
        {
            try
            {
                if (mfJavaScriptContext == null)
                {
                    return;
                }
                CloseJavaScriptContext();
            }
            finally
            {
                if (pLoad)
                {
                    LoadJavaScriptContext();
                }
            }
        }
        #endregion

        #region transaction rebuilders
        public void TransactionSetRebuildDoc()
        {
            // Asks the open transaction to rebuild the whole document when it finishes; no effect
            // outside a transaction.
            if (mfTransaction != null)
            {
                mfTransaction.SetRebuildDoc();
            }
        }
        /// <summary>
        /// Swaps the pending security handler through the stacks. Undo saves the current one for
        /// redo and restores the previous one; redo does the reverse. Stack.Pop throws on an empty
        /// stack, so calls must match recorded security transactions.
        /// </summary>
        public void SecurityTransactionEventRebuild(bool pIsUndo)
        {
            if (pIsUndo)
            {
                if (mfSecurityRedoStack != null)
                {
                    mfSecurityRedoStack.Push(mfSecurityHandlerUpdated);
                }
                if (mfSecurityUndoStack != null)
                {
                    mfSecurityHandlerUpdated = mfSecurityUndoStack.Pop();
                }
            }
            else
            {
                if (mfSecurityUndoStack != null)
                {
                    mfSecurityUndoStack.Push(mfSecurityHandlerUpdated);
                }
                if (mfSecurityRedoStack != null)
                {
                    mfSecurityHandlerUpdated = mfSecurityRedoStack.Pop();
                }
            }
            if (mfSecurityHandlerUpdated != null)
            {
                mfSecurityHandlerUpdated.Refresh();
            }
        }
        /// <summary>
        /// Clears both histories, or only redo when pRedoOnly is set.
        /// </summary>
        public void SecurityTransactionEventClear(bool pRedoOnly)
        {
            if (!pRedoOnly && mfSecurityUndoStack != null)
            {
                mfSecurityUndoStack.Clear();
            }
            if (mfSecurityRedoStack != null)
            {
                mfSecurityRedoStack.Clear();
            }
        }
        #endregion

        #region Suggested name (InitSave)
        /// <summary>
        /// Renames only a never-saved document (no stream and no directory in the name). The name
        /// becomes a leaf with a .pdf extension, so C:\x\Report.docx becomes Report.pdf, and dirty
        /// is signalled.
        /// </summary>
        public void SetSuggestedFileName(string pNewFileName)
        {
            if (mfStream == null && String.IsNullOrEmpty(Path.GetDirectoryName(mfFileName)))
            {
                mfFileName = System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(pNewFileName, ".pdf"));
                SetDirty();
            }
        }
        #endregion

        #region external document file systems
        private delegate void SetDMSDocumentHandler(ADMSDocument pDMSDocument);
        /// <summary>
        /// Marshals to the UI thread when needed. On the UI thread, a different DMS document being
        /// replaced is told it was closed before the new one is linked.
        /// </summary>
        public void SetDMSDocumentInvoke(ADMSDocument pDMSDocument)
        {
            if (Redline.Core.ParentControl.InvokeRequired)
            {
                Redline.Core.ParentControl.Invoke(new SetDMSDocumentHandler(SetDMSDocument), pDMSDocument);
                return;
            }

            if (DMSDocument != null && DMSDocument != pDMSDocument)
            {
                DMSDocument.Closed();
            }

            SetDMSDocument(pDMSDocument);
        }
        /// <summary>
        /// Links a DMS document and rebuilds the component manager from the same factory order as
        /// the lazy getter. An open document then runs the post-save hooks.
        /// </summary>
        public void SetDMSDocument(ADMSDocument pDMSDocument)
        {
            if (pDMSDocument != mfDMSDocument)
            {
                if (pDMSDocument != null)
                {
                    pDMSDocument.SetDocument(this);
                }

                mfDMSDocument = pDMSDocument;

                if (mfDMSDocument != null)
                {
                    IDocComponentFactory factory = mfDMSDocument.CreateFactory();
                    ComponentManager = new DocComponentManager(factory, this);
                }
                else if (Redline.Core != null && Redline.Core.Container != null)
                {
                    ComponentManager = new DocComponentManager(Redline.Core.Container.CreateFactory(), this);
                }
                else
                {
                    ComponentManager = new DocComponentManager(new DefaultDocComponentFactory(), this);
                }

                if (!IsClosed)
                {
                    ProcessSaved();
                }
            }
        }
        #endregion

        #region post save prcessing

        internal void StashPassword()
        {
            //stashes data in case its needed to clear out encryption and restore 
            //the original doc
            if (mfSecurityHandler != null)
            {
                // The owner password is preferred; the user password is taken only when it is null
                // or empty.
                mfStashedPassword = mfSecurityHandler.mfOwnerPassword;
                if (String.IsNullOrEmpty(mfStashedPassword))
                {
                    mfStashedPassword = mfSecurityHandler.mfUserPassword;
                }
            }
        }

        /// <summary>
        /// Switches to a file produced elsewhere: closes, reopens, tries the stashed password, then
        /// validates security through the collection. On success it loads data, announces the
        /// reload, runs open triggers and the post-save hooks.
        /// </summary>
        public bool UpdateFileName(string pFilename)
        {
            mfFileName = pFilename;
            mfBaseFileName = pFilename;

            // Close clears mfFileName, so Open receives pFilename directly.
            Close(false);
            Open(pFilename);

            bool lunlockAtempt = false;
            if (!string.IsNullOrEmpty(mfStashedPassword))
            {
                //try stored password as a possible fix for the doc that already had security and
                //was converted to another format which retained the security handler
                lunlockAtempt = Authenticate(mfStashedPassword);
            }
            // If security cannot be satisfied, a blank placeholder document replaces the content
            // and closing is scheduled on the UI thread; the result is false.
            if (!lunlockAtempt && !(mfDocuments.ValidateSecurity(this)))
            {
                //incriment save was canceld due to security issues, that process will have already
                //loaded a blank document and added a warning to it attributes.  Set the doc un-dirty
                //so that it doesn't throw off the application by pass JS etc. 
                CreateNew("nulldoc.pdf", true, false);
                Redline.Core.ParentControl.BeginInvoke(new Action<Document, bool>(mfDocuments.Close), this, false);
                return false;
            }

            //clearcache
            mfStashedPassword = null;
            LoadData();

            Redline.Core.DocumentReloaded(this, null);

            if (mfDocCatalog.TriggerDocument != null)
            {
                mfDocCatalog.TriggerDocument.DoOpen();
            }
            ProcessSaved();
            return true;
        }
        #endregion

        #region Page Number
        /// <summary>
        /// Two passes over pPages. The first gathers every character that the headers and footers
        /// will use on all pages, so one font character set covers them. The second applies them
        /// page by page, checking for cancel before each page and reporting progress.
        /// </summary>
        public void AddHeaderFooters(PageHeaderFooter[] pPageHeaders,
            PageHeaderFooter[] pPageFooter,
            HeaderFooterDefaults pHeaderFooterDefaults,
            PageRangeDocItem pHeaderFooterDocItem,
            Margins pMargins,
            AFontItem pFontItem,
            float pFontSize,
            Color pFontColor,
            bool pFontUnderline,
            bool pFitContentInMargins,
            int pProcessCount,
            List<int> pPages,
            HandlerRetBool pCheckCancel,
            HandlerInt pProgress)
        {
            if (pPages.Count == 0)
            {
                return;
            }

            // The span runs from the first to the last selected page, not the number of pages
            // selected: pages 2, 5 and 9 give 8.
            int lPageCount = pPages[pPages.Count - 1] - pPages[0] + 1;
            // Numbering during the character pass starts at pProcessCount, the same starting value
            // the second pass uses.
            int lPageNum = pProcessCount;
            HashSet<char> lFontCharset = new HashSet<char>();
            foreach (int lCount in pPages)
            {
                Page lPage = mfDocCatalog.Pages[lCount];
                // Position within that span: page 5 in the example above is 4.
                int lPageCountAdded = lCount - pPages[0] + 1;

                foreach (PageHeaderFooter lPageHeader in pPageHeaders)
                {
                    if (lPageHeader != null)
                    {
                        string lValue = lPageHeader.LoadContentString(this, lPage, lPageCountAdded, lPageCount, lPageNum);
                        foreach (char lChar in lValue)
                        {
                            if (!lFontCharset.Contains(lChar))
                            {
                                lFontCharset.Add(lChar);
                            }
                        }
                    }
                }

                foreach (PageHeaderFooter lPageFooter in pPageFooter)
                {
                    if (lPageFooter != null)
                    {
                        string lValue = lPageFooter.LoadContentString(this, lPage, lPageCountAdded, lPageCount, lPageNum);
                        foreach (char lChar in lValue)
                        {
                            if (!lFontCharset.Contains(lChar))
                            {
                                lFontCharset.Add(lChar);
                            }
                        }
                    }
                }
                lPageNum++;
            }

            foreach (int lCount in pPages)
            {
                if (pCheckCancel != null)
                {
                    if (pCheckCancel())
                    {
                        return;
                    }
                }

                Page lPage = mfDocCatalog.Pages[lCount];
                //Label with total pages
                lPage.AddHeaderFooter(pPageHeaders, pPageFooter, pHeaderFooterDefaults, pHeaderFooterDocItem, pMargins, pFontItem, lFontCharset, pFontSize, pFontColor, pFontUnderline, pFitContentInMargins, lCount - pPages[0] + 1, lPageCount, pPages, mfDocCatalog.Pages.Count,
                    pProcessCount);

                if (pProgress != null)
                {
                    pProgress(pProcessCount);
                }
                // pProcessCount is passed to each page and then raised, so progress grows by one
                // per page.
                pProcessCount++;
            }
        }
        #endregion

        #region state models
        /// <summary>
        /// Gives access to the document's available StateModels
        /// </summary>
        public StateModels StateModels
        {
            get
            {
                // Created on first use; ClearStateModels drops it when the JavaScript context
                // closes.
                if (mfStateModels == null)
                {
                    mfStateModels = new StateModels(this);
                }

                return mfStateModels;
            }
        }

        /// <summary>
        /// Clears any cached StateModels.
        /// </summary>
        internal void ClearStateModels()
        {
            mfStateModels = null;
        }
        #endregion

        #region pdfa unlock
        /// <summary>
        /// When pShowMessage is set the user can cancel. Otherwise the security flags are reset and
        /// the archive-format lock is lifted.
        /// </summary>
        public bool PDFAUnlock(bool pShowMessage)
        {
            bool lUnlocked = true;
            if (pShowMessage && Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.MsgStrPDFAUnlockMessage, "PDFAUnlockIndicator") == DialogResult.Cancel)
            {
                lUnlocked = false;
            }
            if (lUnlocked)
            {
                DocSecurityFlags.ResetFlags();
                mfDocCatalog.PDFArchiveFormatIsLocked = false;
            }
            return lUnlocked;
        }
        #endregion

        /// <summary>
        /// Orders by display FileName with the culture-sensitive string comparison; a null other is
        /// placed after this document.
        /// </summary>
        public int CompareTo(Document pOther)
        {
            if (pOther == null)
            {
                return -1;
            }
            return FileName.CompareTo(pOther.FileName);
        }

        #region OC Props
        public DradeZa.OptionalContent.OCGroup ActiveOCGroup
        {
            get
            {
                // Resolved on each read, so a group no longer present gives null.
                if (mfActiveOCGroup != null &&
                    DocCatalog.OCProperties != null)
                {
                    return DocCatalog.OCProperties.GetObject(mfActiveOCGroup) as OCGroup;
                }
                return null;
            }
            set
            {
                // Only groups belonging to this document are stored; anything else, including
                // null, clears the selection.
                if (value != null &&
                    value.OCProperties != null &&
                    value.OCProperties.Document == this)
                {
                    mfActiveOCGroup = value.GetDictionary().GetPointer();
                }
                else
                {
                    mfActiveOCGroup = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Moves the document to another collection, detaching it from the previous one first.
        /// </summary>
        internal void SetDocuments(Documents pDocuments)
        {
            if (mfDocuments != pDocuments)
            {
                if (mfDocuments != null)
                {
                    mfDocuments.Detach(this);
                }
                mfDocuments = pDocuments;
            }
        }

        #region nested types
        /// <summary>
        /// State forced through the IsDirty setter.
        /// </summary>
        private enum DirtyOverrideEnum : int
        {
            None = 0,
            JSTrue = 1,
            JSFalse = 2,
        }
        private delegate bool SaveAsHandler(string pFileName, SaveTypeEnum pSaveType, int pProgressID);
        /// <summary>
        /// IncrimentalUpdate appends to the existing file, Publish rewrites it, and
        /// PublishCompressed rewrites it compressed. A document that is already compressed is
        /// published compressed either way.
        /// </summary>
        public enum SaveTypeEnum : int
        {
            IncrimentalUpdate = 0,
            Publish = 1,
            PublishCompressed = 2,
        }
        private delegate DocTransRebuildEnum TranactionCancelHandler(bool pEndUndo);
        #endregion
    }
    #endregion
}
