using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Fonts.TextData;
using DradeZa.JavaScript;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Remote;
using DradeZa.Sequences;
using DradeZa.Spaces;
using DradeZa.Tags;

namespace DradeZa
{
    /// <summary>
    /// The event hub of the open documents: each DoX method raises the event OnX to its subscribers
    /// (the application's panels and views), with the arguments the engine passes.
    /// </summary>
    public partial class Documents
    {
        public event HandlerDocument OnAcroFormInvalidate;
        public event HandlerDocument OnAcroFormValidate;
        public event HandlerAction OnAction;
        public event HandlerDocument OnActionsUpdated;
        public event HandlerAnnotation3DView3D OnAnnotation3DAddView;
        public event HandlerAnnotation3DView3D OnAnnotation3DBeforeAddView;
        public event HandlerAnnotation3D OnAnnotation3DAnimationEnd;
        public event HandlerAnnotation3D OnAnnotation3DEditView;
        public event HandlerAnnotation3DAnnotation OnAnnotation3DMarkupChanged;
        public event HandlerAnnotation3D OnAnnotation3DModelBuildError;
        public event HandlerAnnotation3D OnAnnotation3DModelBuilt;
        public event HandlerAnnotation3DRenderer OnAnnotation3DModelLoaded;
        public event HandlerAnnotation3D OnAnnotation3DModelUnLoaded;
        public event HandlerAnnotation3DBool OnAnnotation3DUpdate2DMarkupMode;
        public event HandlerAnnotation3DBool OnAnnotation3DUpdateView;
        public event HandlerAnnotation OnAnnotationAdd;
        public event HandlerAnnotation OnAnnotationAddCancel;
        public event HandlerAnnotation OnAnnotationAddTransactionEnd;
        public event HandlerPage OnAnnotationBeforeAdd;
        public event HandlerAnnotation OnAnnotationBeforeDelete;
        public event HandlerAnnotation OnAnnotationBeforeUpdate;
        public event HandlerAnnotation OnAnnotationDeactivate;
        public event HandlerAnnotation OnAnnotationDelete;
        public event HandlerAnnotation OnAnnotationDeleteTransactionEnd;
        public event HandlerAnnotation OnAnnotationGroup;
        public event HandlerAnnotation OnAnnotationInputSelection;
        public event HandlerAnnotation OnAnnotationIntentionChanged;
        public event HandlerAnnotationList OnAnnotationPaste;
        public event HandlerAnnotation OnAnnotationParentUpdate;
        public event HandlerAnnotationList OnAnnotationUngroup;
        public event HandlerAnnotation OnAnnotationUpdate;
        public event Action<int, Annotation> OnAnnotationUpdateOrder;
        public event HandlerAnnotation OnAnnotationUpdateTransactionEnd;
        public event HandlerDocumentStringBool OnBatchAnnotationBegin;
        public event HandlerDocument OnBatchAnnotationEnd;
        public event HandlerDocumentListInt OnBeforeDeletePages;
        public event HandlerDocument OnBeforeDocUnload;
        public event HandlerDocumentString OnDMSRebuild;
        public event HandlerString OnDebug;
        public event HandlerStringString OnDebugKeyValue;
        public event HandlerDestination OnDestination;
        public event HandlerDocument OnDocDirty;
        public event HandlerDocument OnDocReactivate;
        public event HandlerDocumentString OnDocMessage;
        public event HandlerDocument OnDocModDateUpdate;
        public event HandlerDocument OnDocPublishedBeforeCopy;
        public event HandlerDocument OnDocRebuild;
        public event HandlerDocument OnDocSave;
        public event HandlerDocument OnDocSaved;
        public event HandlerDocumentTransaction OnDocTransCancel;
        public event HandlerDocumentTransaction OnDocTransEnd;
        public event HandlerDocument OnDocTransErrorDetected;
        public event HandlerDocumentTransaction OnDocTransStart;
        public event HandlerDocumentString OnDocWarning;
        public event HandlerDocumentCollectionChanged OnDocumentCollectionChanged;
        public event HandlerDocument OnDocumentExpired;
        public event HandlerDocument OnDocumentReloaded;
        public event HandlerDocument OnDocumentSecurityUpdated;
        public event HandlerDocument OnDocumentUnloaded;
        public event HandlerString OnError;
        public event HandlerFileAttachmentLaunch OnFileAttachmentLaunch;
        public event HandlerDocumentStringBool OnFormFieldBeforeUpdate;
        public event HandlerFormField OnFormFieldDoFocus;
        public event HandlerDocumentString OnFormFieldUpdate;
        public event HandlerDocument OnImportComments;
        public event HandlerNamedDestination OnNamedDestinationAdded;
        public event HandlerNamedDestinationDeleted OnNamedDestinationDeleted;
        public event HandlerNamedDestinationEdited OnNamedDestinationEdited;
        public event HandlerDocument OnOptionalContentAdded;
        public event HandlerDocument OnOptionalContentBeforeChanged;
        public event HandlerDocumentOCGChangeMode OnOptionalContentChanged;
        public event HandlerPDFContentCleanse OnPDFContentCleanseCreate;
        public event HandlerPageCollectionChanged OnPageCollectionChanged;
        public event HandlerPage OnPageDraw;
        public event HandlerPrintDocument OnPrintDocument;
        public event HandlerPage OnPageLoading;
        public event HandlerPage OnPageLoaded;
        public event HandlerDocument OnPageLabelsUpdated;
        public event HandlerPage OnPageRotate;
        public event HandlerPage OnPageVisible;
        public event HandlerPage OnPageNotVisible;
        public event HandlerPageTextData OnPageTextDataLoaded;
        public event HandlerPage OnPageTextDataUnloaded;
        public event HandlerPage OnPageTextProtect;
        public event HandlerPageBool OnPageUnloaded;
        public event HandlerDocumentListInt OnPagesDeleted;
        public event Action<Document, List<Page>> OnPagesInserted;
        public event Handler OnProcessEventQueue;
        public event HandlerDocumentProgress OnProgressDoc;
        public event HandlerDocumentProgress OnProgressDocSave;
        public event HandlerRemoteDocumentProgress OnProgressDownload;
        public event HandlerRemoteDocumentProgress OnProgressDownloadReset;
        public event HandlerPageProgress OnProgressDraw;
        public event HandlerPageProgress OnProgressFlatten;
        public event HandlerPageProgress OnProgressLoad;
        public event HandlerRemoteDocumentProgress OnProgressPost;
        public event HandlerRemoteDocumentProgress OnProgressPostReset;
        public event HandlerDocumentProgressSubMessage OnProgressSubMessageDoc;
        public event HandlerPropertyChanged OnPropertyChanged;
        public event HandlerDocument OnRemoteDocumentDetach;
        public event HandlerRemoteDocument OnRemoteDocumentDownloadFinish;
        public event HandlerRemoteDocument OnRemoteDocumentMarkupLoadComplete;
        public event HandlerSequence OnSequenceUpdated;
        public event HandlerDocumentBool OnSequencesUpdated;
        public event HandlerShouldClearDigitalSignatures OnShouldClearSignatures;
        public event HandlerRetBool OnShowRegistration;
        public event Handler OnSignatureCertificationFoundError;
        public event HandlerSpace OnSpaceAdded;
        public event HandlerSpace OnSpaceDeleted;
        public event HandlerSpace OnSpaceEdited;
        public event HandlerSpace OnSpaceParentUpdated;
        public event HandlerPage OnSpacesBatchTransactionBegin;
        public event HandlerPage OnSpacesBatchTransactionEnd;
        public event HandlerSubmitEmailPost OnSubmitEmailPost;
        public event HandlerSubmitHTMLPost OnSubmitHTMLPost;
        public event Action<string, Document, string, string, string> OnSubmitResponse;
        public event HandlerTag OnTagAdded;
        public event HandlerString OnWarning;
        public event HandlerStringString OnWarningDoNotShowAgain;
        public event HandlerStringString OnWarningHelp;
        public event EventHandler<Mirilix.Core.XFA.XfaPromptEventArgs> OnXfaPrompt;

        public void DoAcroFormInvalidate(Document pDocument)
        {
            var oHandler = OnAcroFormInvalidate;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoAcroFormValidate(Document pDocument)
        {
            var oHandler = OnAcroFormValidate;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction = false)
        {
            var oHandler = OnAction;
            if (oHandler != null)
            {
                oHandler(pAction, pEvent, pIsOpenAction);
            }
        }

        public void DoActionsUpdated(Document pDocument)
        {
            var oHandler = OnActionsUpdated;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoAnnotation3DAddView(Annotation3D pAnnotation3D, View3D pView3D)
        {
            var oHandler = OnAnnotation3DAddView;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D, pView3D);
            }
        }

        public void DoAnnotation3DBeforeAddView(Annotation3D pAnnotation3D, View3D pView3D)
        {
            var oHandler = OnAnnotation3DBeforeAddView;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D, pView3D);
            }
        }

        public void DoAnnotation3DAnimationEnd(Annotation3D pAnnotation3D)
        {
            var oHandler = OnAnnotation3DAnimationEnd;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D);
            }
        }

        public void DoAnnotation3DEditView(Annotation3D pAnnotation3D)
        {
            var oHandler = OnAnnotation3DEditView;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D);
            }
        }

        public void DoAnnotation3DMarkupChanged(Annotation3D pAnnotation3D, Annotation pAnnotation)
        {
            var oHandler = OnAnnotation3DMarkupChanged;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D, pAnnotation);
            }
        }

        public void DoAnnotation3DModelBuildError(Annotation3D pAnnotation3D)
        {
            var oHandler = OnAnnotation3DModelBuildError;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D);
            }
        }

        public void DoAnnotation3DModelBuilt(Annotation3D pAnnotation3D)
        {
            var oHandler = OnAnnotation3DModelBuilt;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D);
            }
        }

        public void DoAnnotation3DModelLoaded(Annotation3D pAnnotation3D, A3DRenderer pRenderer)
        {
            var oHandler = OnAnnotation3DModelLoaded;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D, pRenderer);
            }
        }

        public void DoAnnotation3DModelUnLoaded(Annotation3D pAnnotation3D)
        {
            var oHandler = OnAnnotation3DModelUnLoaded;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D);
            }
        }

        /// <summary>
        /// Tells listeners that the 3D annotation's markups are now shown (true) or hidden (false) in its 2D view.
        /// </summary>
        public void DoAnnotation3DUpdate2DMarkupMode(Annotation3D pAnnotation3D, bool pShowMarkups)
        {
            var oHandler = OnAnnotation3DUpdate2DMarkupMode;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D, pShowMarkups);
            }
        }

        public void DoAnnotation3DUpdateView(Annotation3D pAnnotation3D, bool pAnimate)
        {
            var oHandler = OnAnnotation3DUpdateView;
            if (oHandler != null)
            {
                oHandler(pAnnotation3D, pAnimate);
            }
        }

        public void DoAnnotationAdd(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationAdd;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationAddCancel(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationAddCancel;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationAddTransactionEnd(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationAddTransactionEnd;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationBeforeAdd(Page pPage)
        {
            var oHandler = OnAnnotationBeforeAdd;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoAnnotationSelectForInput(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationInputSelection;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationBeforeDelete(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationBeforeDelete;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationBeforeUpdate(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationBeforeUpdate;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationDeactivate(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationDeactivate;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationDelete(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationDelete;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationDeleteTransactionEnd(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationDeleteTransactionEnd;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationGroup(Annotation pPrimary)
        {
            var oHandler = OnAnnotationGroup;
            if (oHandler != null)
            {
                oHandler(pPrimary);
            }
        }

        public void DoAnnotationIntentionChanged(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationIntentionChanged;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationPaste(List<Annotation> pAnnotations)
        {
            var oHandler = OnAnnotationPaste;
            if (oHandler != null)
            {
                oHandler(pAnnotations);
            }
        }

        public void DoAnnotationParentUpdate(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationParentUpdate;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationUngroup(List<Annotation> pAnnotations)
        {
            var oHandler = OnAnnotationUngroup;
            if (oHandler != null)
            {
                oHandler(pAnnotations);
            }
        }

        public void DoAnnotationUpdate(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationUpdate;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoAnnotationUpdateOrder(int pTargetPos, Annotation pAnnotation)
        {
            var oHandler = OnAnnotationUpdateOrder;
            if (oHandler != null)
            {
                oHandler(pTargetPos, pAnnotation);
            }
        }

        public void DoAnnotationUpdateTransactionEnd(Annotation pAnnotation)
        {
            var oHandler = OnAnnotationUpdateTransactionEnd;
            if (oHandler != null)
            {
                oHandler(pAnnotation);
            }
        }

        public void DoBatchAnnotationBegin(Document pDocument, string pTransaction, bool pRemoteLoading = false)
        {
            var oHandler = OnBatchAnnotationBegin;
            if (oHandler != null)
            {
                oHandler(pDocument, pTransaction, pRemoteLoading);
            }
        }

        public void DoBatchAnnotationEnd(Document pDocument)
        {
            var oHandler = OnBatchAnnotationEnd;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoBeforeDeletePages(Document pDocument, List<int> pPages)
        {
            var oHandler = OnBeforeDeletePages;
            if (oHandler != null)
            {
                oHandler(pDocument, pPages);
            }
        }

        public void DoBeforeDocUnload(Document pDocument)
        {
            var oHandler = OnBeforeDocUnload;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDMSRebuild(Document pDocument)
        {
            var oHandler = OnDMSRebuild;
            if (oHandler != null)
            {
                // The rebuild follows a DMS reload, not an undo or redo, so it carries no operation text.
                oHandler(pDocument, string.Empty);
            }
        }

        public void DoDebug(string pMessage)
        {
            var oHandler = OnDebug;
            if (oHandler != null)
            {
                oHandler(pMessage);
            }
        }

        public void DoDebug(string pKey, string pValue)
        {
            var oHandler = OnDebugKeyValue;
            if (oHandler != null)
            {
                oHandler(pKey, pValue);
            }
        }

        public void DoDestination(Destination pDestination)
        {
            var oHandler = OnDestination;
            if (oHandler != null)
            {
                oHandler(pDestination);
            }
        }

        public void DoDocDirty(Document pDocument)
        {
            var oHandler = OnDocDirty;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocMessage(Document pDocument, string pMessage)
        {
            var oHandler = OnDocMessage;
            if (oHandler != null)
            {
                oHandler(pDocument, pMessage);
            }
        }

        public void DoDocModDateUpdated(Document pDocument)
        {
            var oHandler = OnDocModDateUpdate;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocPublishedBeforeCopy(Document pDocument)
        {
            var oHandler = OnDocPublishedBeforeCopy;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocRebuild(Document pDocument)
        {
            var oHandler = OnDocRebuild;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocSave(Document pDocument)
        {
            var oHandler = OnDocSave;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocSaved(Document pDocument)
        {
            var oHandler = OnDocSaved;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocTransCancel(Document pDocument, DocumentTransaction pDocTrans)
        {
            var oHandler = OnDocTransCancel;
            if (oHandler != null)
            {
                oHandler(pDocument, pDocTrans);
            }
        }

        public void DoDocTransEnd(Document pDocument, DocumentTransaction pDocTrans)
        {
            var oHandler = OnDocTransEnd;
            if (oHandler != null)
            {
                oHandler(pDocument, pDocTrans);
            }
        }

        public void DoDocTransErrorDetected(Document pDocument)
        {
            var oHandler = OnDocTransErrorDetected;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocTransStart(Document pDocument, DocumentTransaction pDocTrans)
        {
            var oHandler = OnDocTransStart;
            if (oHandler != null)
            {
                oHandler(pDocument, pDocTrans);
            }
        }

        public void DoDocWarning(Document pDocument, string pMessage)
        {
            var oHandler = OnDocWarning;
            if (oHandler != null)
            {
                oHandler(pDocument, pMessage);
            }
        }

        public void DoDocumentCollectionChanged(Document pDocument, object pSourceObject, NotifyCollectionChangedEventArgs pArgs)
        {
            var oHandler = OnDocumentCollectionChanged;
            if (oHandler != null)
            {
                oHandler(pDocument, pSourceObject, pArgs);
            }
        }

        public void DoDocumentExpired(Document pDocument)
        {
            var oHandler = OnDocumentExpired;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocumentReloaded(Document pDocument)
        {
            var oHandler = OnDocumentReloaded;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocumentSecurityUpdated(Document pDocument)
        {
            var oHandler = OnDocumentSecurityUpdated;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoDocumentUnloaded(Document pDocument)
        {
            var oHandler = OnDocumentUnloaded;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoError(string pMessage)
        {
            var oHandler = OnError;
            if (oHandler != null)
            {
                oHandler(pMessage);
            }
        }

        public void DoFileAttachmentLaunch(FileAttachment pFileAttachment, FileAttachment.FileAttachmentLaunchMode pLaunchMode)
        {
            var oHandler = OnFileAttachmentLaunch;
            if (oHandler != null)
            {
                oHandler(pFileAttachment, pLaunchMode);
            }
        }

        public void DoFormFieldBeforeUpdate(Document pDocument, string pText, bool pCalculate)
        {
            var oHandler = OnFormFieldBeforeUpdate;
            if (oHandler != null)
            {
                oHandler(pDocument, pText, pCalculate);
            }
        }

        public void DoFormFieldDoFocus(AcroFormField pField)
        {
            var oHandler = OnFormFieldDoFocus;
            if (oHandler != null)
            {
                oHandler(pField);
            }
        }

        public void DoFormFieldUpdate(Document pDocument, string pText = null)
        {
            var oHandler = OnFormFieldUpdate;
            if (oHandler != null)
            {
                oHandler(pDocument, pText);
            }
        }

        public void DoImportComments(Document pDocument)
        {
            var oHandler = OnImportComments;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoNamedDestinationAdded(Document pDocument, string pName, Destination pDestination)
        {
            var oHandler = OnNamedDestinationAdded;
            if (oHandler != null)
            {
                oHandler(pDocument, pName, pDestination);
            }
        }

        public void DoNamedDestinationDeleted(Document pDocument, HashSet<string> pNames)
        {
            var oHandler = OnNamedDestinationDeleted;
            if (oHandler != null)
            {
                oHandler(pDocument, pNames);
            }
        }

        public void DoNamedDestinationEdited(Document pDocument, string pOldName, string pNewName, Destination pDestination)
        {
            var oHandler = OnNamedDestinationEdited;
            if (oHandler != null)
            {
                oHandler(pDocument, pOldName, pNewName, pDestination);
            }
        }

        public void DoOptionalContentAdded(Document pDocument)
        {
            var oHandler = OnOptionalContentAdded;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoOptionalContentBeforeChanged(Document pDocument)
        {
            var oHandler = OnOptionalContentBeforeChanged;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoOptionalContentChanged(Document pDocument, OCChangedModeEnum pChangeMode)
        {
            var oHandler = OnOptionalContentChanged;
            if (oHandler != null)
            {
                oHandler(pDocument, pChangeMode);
            }
        }

        public void DoPDFContentCleanseCreate(PDFContentCleanseWrapper pContentCleanser, int pProgressID)
        {
            var oHandler = OnPDFContentCleanseCreate;
            if (oHandler != null)
            {
                oHandler(pContentCleanser, pProgressID);
            }
        }

        public void DoPageCollectionChanged(Page pPage, object pSourceObject, NotifyCollectionChangedEventArgs pArgs)
        {
            var oHandler = OnPageCollectionChanged;
            if (oHandler != null)
            {
                oHandler(pPage, pSourceObject, pArgs);
            }
        }

        public void DoPageDraw(Page pPage)
        {
            var oHandler = OnPageDraw;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageLoading(Page pPage)
        {
            var oHandler = OnPageLoading;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageLoaded(Page pPage)
        {
            var oHandler = OnPageLoaded;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageLabelsUpdated(Document pDocument)
        {
            var oHandler = OnPageLabelsUpdated;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoPageRotate(Page pPage)
        {
            var oHandler = OnPageRotate;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageVisible(Page pPage)
        {
            var oHandler = OnPageVisible;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageNotVisible(Page pPage)
        {
            var oHandler = OnPageNotVisible;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageTextDataLoaded(Page pPage, PDFTextData pTextData)
        {
            var oHandler = OnPageTextDataLoaded;
            if (oHandler != null)
            {
                oHandler(pPage, pTextData);
            }
        }

        public void DoPageTextDataUnloaded(Page pPage)
        {
            var oHandler = OnPageTextDataUnloaded;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageTextProtect(Page pPage)
        {
            var oHandler = OnPageTextProtect;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoPageUnloaded(Page pPage, bool pUnloadThumbnail)
        {
            var oHandler = OnPageUnloaded;
            if (oHandler != null)
            {
                oHandler(pPage, pUnloadThumbnail);
            }
        }

        public void DoPagesDeleted(Document pDocument, List<int> pPages)
        {
            var oHandler = OnPagesDeleted;
            if (oHandler != null)
            {
                oHandler(pDocument, pPages);
            }
        }

        public void DoPagesInserted(Document pDocument, List<Page> pPages)
        {
            var oHandler = OnPagesInserted;
            if (oHandler != null)
            {
                oHandler(pDocument, pPages);
            }
        }

        public void DoProcessEventQueue()
        {
            var oHandler = OnProcessEventQueue;
            if (oHandler != null)
            {
                oHandler();
            }
        }

        public void DoProgressDoc(Document pDocument, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressDoc;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pProgressID);
            }
        }

        public void DoProgressDocSave(Document pDocument, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressDocSave;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pProgressID);
            }
        }

        public void DoProgressDownload(BFXRemoteDocument pDocument, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressDownload;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pProgressID);
            }
        }

        public void DoProgressDownloadReset(BFXRemoteDocument pDocument, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressDownloadReset;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pProgressID);
            }
        }

        public void DoProgressDraw(Page pPage, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressDraw;
            if (oHandler != null)
            {
                oHandler(pPage, pProgress, pProgressID);
            }
        }

        public void DoProgressFlatten(Page pPage, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressFlatten;
            if (oHandler != null)
            {
                oHandler(pPage, pProgress, pProgressID);
            }
        }

        public void DoProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressLoad;
            if (oHandler != null)
            {
                oHandler(pPage, pProgress, pProgressID);
            }
        }

        public void DoProgressPost(BFXRemoteDocument pDocument, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressPost;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pProgressID);
            }
        }

        public void DoProgressPostReset(BFXRemoteDocument pDocument, float pProgress, int pProgressID)
        {
            var oHandler = OnProgressPostReset;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pProgressID);
            }
        }

        public void DoProgressSubMessageDoc(Document pDocument, float pProgress, string pSubMessage, int pProgressID)
        {
            var oHandler = OnProgressSubMessageDoc;
            if (oHandler != null)
            {
                oHandler(pDocument, pProgress, pSubMessage, pProgressID);
            }
        }

        public void DoPropertyChanged(Document pDocument, object pSourceObject, string pPropertyName)
        {
            var oHandler = OnPropertyChanged;
            if (oHandler != null)
            {
                oHandler(pDocument, pSourceObject, pPropertyName);
            }
        }

        public void DoRemoteDocumentDetach(Document pDocument)
        {
            var oHandler = OnRemoteDocumentDetach;
            if (oHandler != null)
            {
                oHandler(pDocument);
            }
        }

        public void DoRemoteDocumentDownloadFinish(ARemoteDocument pRemoteDocument)
        {
            var oHandler = OnRemoteDocumentDownloadFinish;
            if (oHandler != null)
            {
                oHandler(pRemoteDocument);
            }
        }

        public void DoRemoteDocumentMarkupLoadComplete(ARemoteDocument pRemoteDocument)
        {
            var oHandler = OnRemoteDocumentMarkupLoadComplete;
            if (oHandler != null)
            {
                oHandler(pRemoteDocument);
            }
        }

        public void DoSequenceUpdated(BSISequenceItem pSequenceItem)
        {
            var oHandler = OnSequenceUpdated;
            if (oHandler != null)
            {
                oHandler(pSequenceItem);
            }
        }

        public void DoSequencesUpdated(Document pDocument, bool loading = false)
        {
            var oHandler = OnSequencesUpdated;
            if (oHandler != null)
            {
                oHandler(pDocument, loading);
            }
        }

        public void DoShouldClearDigitalSignatures(ShouldClearDigitalSignaturesEventArgs pArgs)
        {
            var oHandler = OnShouldClearSignatures;
            if (oHandler != null)
            {
                oHandler(pArgs);
            }
        }

        public void DoSignatureCertificationFoundError()
        {
            var oHandler = OnSignatureCertificationFoundError;
            if (oHandler != null)
            {
                oHandler();
            }
        }

        public void DoSpaceAdded(Space pSpace)
        {
            var oHandler = OnSpaceAdded;
            if (oHandler != null)
            {
                oHandler(pSpace);
            }
        }

        public void DoSpaceDeleted(Space pSpace)
        {
            var oHandler = OnSpaceDeleted;
            if (oHandler != null)
            {
                oHandler(pSpace);
            }
        }

        public void DoSpaceEdited(Space pSpace)
        {
            var oHandler = OnSpaceEdited;
            if (oHandler != null)
            {
                oHandler(pSpace);
            }
        }

        public void DoSpaceParentUpdated(Space pSpace)
        {
            var oHandler = OnSpaceParentUpdated;
            if (oHandler != null)
            {
                oHandler(pSpace);
            }
        }

        public void DoSpacesBatchTransactionBegin(Page pPage)
        {
            var oHandler = OnSpacesBatchTransactionBegin;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoSpacesBatchTransactionEnd(Page pPage)
        {
            var oHandler = OnSpacesBatchTransactionEnd;
            if (oHandler != null)
            {
                oHandler(pPage);
            }
        }

        public void DoSubmitEmailPost(string pEmailAddress, string pCCs, string pBCCs, string pSubject, string pContents, string pFileName)
        {
            var oHandler = OnSubmitEmailPost;
            if (oHandler != null)
            {
                oHandler(pEmailAddress, pCCs, pBCCs, pSubject, pContents, pFileName);
            }
        }

        public void DoSubmitHTMLPost(string pURL, byte[] pPostData, string pContentType)
        {
            var oHandler = OnSubmitHTMLPost;
            if (oHandler != null)
            {
                oHandler(pURL, pPostData, pContentType);
            }
        }

        public void DoSubmitResponse(string pURL, Document pDocument, string pResponse, string pFileName, string pContentType)
        {
            var oHandler = OnSubmitResponse;
            if (oHandler != null)
            {
                oHandler(pURL, pDocument, pResponse, pFileName, pContentType);
            }
        }

        public void DoTagAdded(Tag pTag)
        {
            var oHandler = OnTagAdded;
            if (oHandler != null)
            {
                oHandler(pTag);
            }
        }

        public void DoWarning(string pMessage)
        {
            var oHandler = OnWarning;
            if (oHandler != null)
            {
                oHandler(pMessage);
            }
        }

        public void DoWarningDoNotShowAgain(string pKey, string pMessage)
        {
            var oHandler = OnWarningDoNotShowAgain;
            if (oHandler != null)
            {
                oHandler(pKey, pMessage);
            }
        }

    }
}
