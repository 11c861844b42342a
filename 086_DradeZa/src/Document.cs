using Mirilix.Utilities.Cryptography;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Localization;
using Mirilix.Fonts;
using Mirilix.JavaScript;
using Mirilix.Types.Core.Enums;

using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters.JBig2;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Security;
using DradeZa.Remote;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.Fixer;
using DradeZa.Dependencies;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DradeZa.Dependencies.DocComponents;
using DradeZa.JavaScript;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Legend;
using DradeZa.OptionalContent;

using StringUtil = Mirilix.Core.SharedUtilities.StringUtil;
using RegexUtil = DradeZa.Util.RegexUtil;
using DigitalSignatureType = DradeZa.Forms.Signature.DigitalSignatureType;

namespace DradeZa
{
    public class Document : IComparable<Document>, Dependencies.IDocumentPaths, IXRefPtrResolver, IDocumentEditor, IDMSSaveable
    {
        #region class members

        private const string HEADER_PDF_1_0 = "%PDF-1.0";
        private const string HEADER_PDF_1_1 = "%PDF-1.1";
        private const string HEADER_PDF_1_2 = "%PDF-1.2";
        private const string HEADER_PDF_1_3 = "%PDF-1.3";
        private const string HEADER_PDF_1_4 = "%PDF-1.4";
        private const string HEADER_PDF_1_5 = "%PDF-1.5";
        private const string HEADER_PDF_1_6 = "%PDF-1.6";
        private const string HEADER_PDF_1_7 = "%PDF-1.7";
        internal const string HEADER_PDF_STAR = "%PDF-";

        private const string NOT_LINEARIZED = "%Çì\x008F¢";   // Not Linearized
        private const string LINEARIZED = "%âãÏÓ";            // Linearized

        private const string KEY_LINEARIZED = "Linearized";

        public static readonly int BLOCK_SIZE = 4096;
        public static int KILL_COUNT = -1;

        public const string COPY_BUFFER_FILE_NAME = "CopyBuffer.pdf";

        public readonly string Key;

        private Documents m_oDocuments = null;

        protected ARemoteDocument m_oRemoteDocument;
        private IDocumentSource m_oDocumentSource = null;
        private PackageDocument m_oPackageDocument = null;
        private PackageDocument m_oParentPackageDocument = null;

        private bool m_bRevertable;
        private bool m_bIsBusy;
        private bool m_bIsSavingIncremental;

        private bool m_bRedacted = false;
        private bool m_bSavingPDFA = false;
        private bool m_bIsTemp = false;
        private bool m_bTempLocation = false;
        private string m_sTmpFileName = null;
        private string m_sPostProcessTargetFile = null;
        private string m_sBaseFileName = null;

        private bool m_bRebuilt;
        private string m_sOpenSharedID;
        private bool m_bIsInUndoRedo;
        private bool m_bReadDescription;

        private IFileSource m_oFileSource = null;
        private Stream m_oFileReadOnlyStream = null;

        private float m_fVersion = 1.4f;
        private string m_sHeaderVersionTag;
        private string m_sHeaderBinaryTag;

        private string m_sTempFolder = null;

        private XRefList m_oXRefList = null;
        private DocLinearized m_oLinearized = null;
        private Trailer m_oTrailer = null;

        private Stack<DocumentTransaction> m_oDocTransStack = null;
        private DocumentTransaction m_oDocTrans = null;
        private Recovered3DTransactions m_oRecovered3DTransactions;

        private DocCatalog m_oDocCatalog = null;
        private DocumentAnnotations m_oAnnotations = null;

        private DocSecurityManager m_oDocSecurityHandler = null;
        private DocSecurityFlags m_oDocSecurityFlagsBase = null;
        private DocSecurityManager m_oDocSecurityHandlerNew = null;
        private Stack<DocSecurityManager> m_oUndoDocSecurityStack = null;
        private Stack<DocSecurityManager> m_oRedoDocSecurityStack = null;
        private bool m_bStackItemSet = false;
        private DocSecurityManager m_oStackItemDocSecurityHandler = null;

        private FontCatalog m_oFontCatalog = null;
        private Dictionary<long, GlobalContext> m_oJBIG2Catalog = null;
        private float m_fUnitScale = 1.0f;
        private AJavaScriptContext m_oJavaScriptContext = null;
        private LegendCollection m_oLegendCollection = null;
        private DocumentInfo m_oDocumentInfo = null;
        private AcroformValidationState m_eAcroFormValidated = AcroformValidationState.Validated;

        private bool m_bCalculate = true;

        private enum DirtyOverrideEnum
        {
            None = 0,  // No override
            JSTrue = 1,  // Force dirty
            JSFalse = 2   // Force Clean
        }
        private DirtyOverrideEnum m_eDirtyOverride;

        private bool m_bJavaScriptDisabledWarningDisplayed = false;
        private Dictionary<BBColor, BBColor> m_oColorOverride = null;
        private StateModels m_oStateModels = null;

        private bool m_bIsStamp = false;

        private Document m_bCaptureDocHost;
        private bool m_bIsCaptureImagePdf = false;
        private bool m_bIsCaptureDocHost = false;
        private bool m_bCaptureSaveAllEventActivated = false;
        private List<Task> m_bCaptureSaveTasks;
        private int m_bCaptureSaveRunningCount;
        private bool m_bCaptureWaitForClose;

        private bool m_bIsTemplate = false;
        private bool m_bIsSummaryTemplate = false;

        private PDFXRefPtr m_oActiveOCGroupPtr = null;
        private string m_sDMSCachePW = null;

        #region Manually added code
        public static bool IsLoaded(Document pDocument)
        {
            return pDocument != null && pDocument.DocCatalog != null && !pDocument.IsClosing;
        }

        public event HandlerAnnotation OnAnnotationRefresh;

        public event HandlerDocument OnDocDirty;
        public event HandlerDocumentBoolBool OnDocDirtyUpdate;
        public event HandlerDocumentBoolBool OnDocCheckoutStateSet;
        public event HandlerAnnotation OnDocXFARelayout;

        public event HandlerDocument OnDocSave;
        public event HandlerDocument OnDocSaved;
        public event HandlerDocumentFloat OnScaleChanged;
        public event HandlerBool OnIsTemplateChanged;

        private string m_sDefaultSavePath = null;

        public bool IsMIProtected
        {
            get
            {

                Dictionary<string, PDFObject> namedEmbeddedFiles = DocCatalog.GetNamedSubDictionary("EmbeddedFiles");
                return namedEmbeddedFiles != null && namedEmbeddedFiles.ContainsKey("MicrosoftIRMServices Protected PDF.pdf");
            }

        }

        public MIProtectionDetails MIProtectionDetails { get; set; }

        public bool IsMipDocument
        {
            get
            {
                return (MIProtectionDetails != null);
            }
        }




        // DMS confinement
        internal Document(Documents pDocuments, string pFileName, bool pOpen, IDocumentSource pDMSDocument)
            : this(pDocuments, pFileName, pOpen)
        {
            if (pDMSDocument != null)
            {
                pDMSDocument.SetDocument(this);
            }
            m_oDocumentSource = pDMSDocument;
        }


        internal Document(Documents pDocuments, IFileSource pFileSource, bool pOpen, IDocumentSource pDMSDocument, bool pIsCaptureImagePdf = false)
            : this(pDocuments, pFileSource, pOpen, pIsCaptureImagePdf)
        {
            if (pDMSDocument != null)
            {
                pDMSDocument.SetDocument(this);
            }
            m_oDocumentSource = pDMSDocument;
        }

        // internal constructor will all File Access information
        internal Document(Documents pDocuments, string pFileName, bool pOpen)
            : this(pDocuments, UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName), pOpen, false){ }
        #endregion
        internal Document(Documents pDocuments, IFileSource pFileSource, bool pOpen, bool pIsCaptureImagePdf = false)
        {
            if (pDocuments == null)
            {
                throw new InvalidOperationException("Documents cannot be null.");
            }

            Key = UniqueID.Get() + ":";

            m_oEditSyncRoot = new object();

            m_sDefaultSavePath = null;
            m_sDMSCachePW = null;

            m_bRebuilt = false;
            m_bIsInUndoRedo = false;
            m_bReadDescription = false;
            m_bIsTemp = false;

            m_bCalculate = true;
            m_bJavaScriptDisabledWarningDisplayed = false;

            m_fUnitScale = 1.0f;
            m_eAcroFormValidated = AcroformValidationState.Validated;

            m_oDocuments = pDocuments;
            m_oRemoteDocument = null;
            m_oDocumentSource = null;
            m_oPackageDocument = null;
            m_oParentPackageDocument = null;
            m_sTempFolder = null;
            m_oColorOverride = null;
            m_oStateModels = null;
            this.IsClosing = false;

            m_bIsStamp = PDFFactory.Worker.GetPDFPathResolver().IsStampPath(pFileSource.FilePath);
            m_bIsSummaryTemplate = PDFFactory.Worker.GetPDFPathResolver().IsSummaryTemplatePath(pFileSource.FilePath);
            m_bIsTemplate = false;
            m_oLegendCollection = new LegendCollection();
            m_oDocSecurityFlagsBase = new DocSecurityFlags(this, PrivilegesFlags.Bit3 |
                                                                 PrivilegesFlags.Bit4 |
                                                                 PrivilegesFlags.Bit5 |
                                                                 PrivilegesFlags.Bit6 |
                                                                 PrivilegesFlags._Reserved7 |
                                                                 PrivilegesFlags._Reserved8 |
                                                                 PrivilegesFlags.Bit9 |
                                                                 PrivilegesFlags.Bit10 |
                                                                 PrivilegesFlags.Bit11 |
                                                                 PrivilegesFlags.Bit12 |
                                                                 PrivilegesFlags._Reserved13to32);

            Reset(false);

            m_oFileSource = pFileSource;

            PDFUtil.Report.SetActiveDoc(this);
            bool bIsInTempFolder = m_oFileSource.StartWith(pDocuments.TempPath);
            bool bIsInCache = m_oFileSource.IsInInternetCache();
            bool bIsReadOnly = false;
            if (m_oFileSource.FileExists())
            {
                bIsReadOnly = m_oFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly);
            }

            if (bIsInTempFolder || (bIsInCache && bIsReadOnly))
            {
                m_bTempLocation = true;
                m_sTmpFileName = pFileSource.FilePath;
                m_bIsCaptureImagePdf = pIsCaptureImagePdf;
                
            }
            else
            {
                m_bTempLocation = false;
            }

            m_sBaseFileName = pFileSource.FilePath;

            m_oActiveOCGroupPtr = null;

            PageIndexInProcess = -1;

            AllowPhantomXFAForm = true;

            if (pOpen)
            {
                Open(pFileSource);
            }

        }

        public bool EnableEventTracking = true;
        internal Document(Documents pDocuments, string pFileName, bool pNewFile, bool pAddBlankPage, bool pIsTemp, bool pIsPackage)
        {
            if (pDocuments == null)
            {
                throw new InvalidOperationException("Documents cannot be null.");
            }

            Key = UniqueID.Get() + ":";

            m_oEditSyncRoot = new object();

            m_sDefaultSavePath = null;
            m_sDMSCachePW = null;
            m_sTmpFileName = null;
            m_sPostProcessTargetFile = null;
            m_bIsTemp = pIsTemp;
            m_bRebuilt = false;
            m_bIsInUndoRedo = false;
            m_bReadDescription = false;
            m_bTempLocation = false;
            m_bCalculate = true;
            m_bJavaScriptDisabledWarningDisplayed = false;
            m_fUnitScale = 1.0f;
            m_eAcroFormValidated = AcroformValidationState.Validated;

            m_oDocuments = pDocuments;
            m_oRemoteDocument = null;
            m_oDocumentSource = null;
            m_oPackageDocument = null;
            m_oParentPackageDocument = null;
            m_sTempFolder = null;
            m_oColorOverride = null;
            m_oStateModels = null;

            this.IsClosing = false;

            m_bIsStamp = false;
            m_bIsCaptureImagePdf = false;
            m_bIsTemplate = false;
            m_bIsSummaryTemplate = false;
            m_oLegendCollection = new LegendCollection();

            m_oDocSecurityFlagsBase = new DocSecurityFlags(this, PrivilegesFlags.Bit3 |
                                                                 PrivilegesFlags.Bit4 |
                                                                 PrivilegesFlags.Bit5 |
                                                                 PrivilegesFlags.Bit6 |
                                                                 PrivilegesFlags._Reserved7 |
                                                                 PrivilegesFlags._Reserved8 |
                                                                 PrivilegesFlags.Bit9 |
                                                                 PrivilegesFlags.Bit10 |
                                                                 PrivilegesFlags.Bit11 |
                                                                 PrivilegesFlags.Bit12 |
                                                                 PrivilegesFlags._Reserved13to32);

            Reset(false);

            PDFUtil.Report.SetActiveDoc(this);
            m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
            m_sBaseFileName = pFileName;
            m_oActiveOCGroupPtr = null;

            PageIndexInProcess = -1;

            AllowPhantomXFAForm = true;

            if (pNewFile)
            {
                Create(pFileName, pAddBlankPage, pIsPackage);
            }
            else
            {
                Open(pFileName);
            }

        } 

        public Document(Documents pDocuments, ARemoteDocument pRemoteDocument)
        {
            if (pDocuments == null)
            {
                throw new InvalidOperationException("Documents cannot be null.");
            }

            Key = UniqueID.Get() + ":";
            m_oEditSyncRoot = new object();

            m_sDMSCachePW = null;
            m_sTmpFileName = null;
            m_sPostProcessTargetFile = null;
            m_bIsTemp = false;

            m_bRebuilt = false;
            m_bIsInUndoRedo = false;
            m_bReadDescription = false;
            m_bTempLocation = false;
            m_bCalculate = true;
            m_bJavaScriptDisabledWarningDisplayed = false;
            m_fUnitScale = 1.0f;
            m_eAcroFormValidated = AcroformValidationState.Validated;

            m_oDocuments = pDocuments;
            m_oRemoteDocument = pRemoteDocument;
            m_oDocumentSource = null;
            m_oPackageDocument = null;
            m_oParentPackageDocument = null;
            m_sTempFolder = null;
            m_oColorOverride = null;
            m_oStateModels = null;

            this.IsClosing = false;

            m_bIsStamp = false;
            m_bIsTemplate = false;
            m_bIsSummaryTemplate = false;
            m_oLegendCollection = new LegendCollection();

            m_oDocSecurityFlagsBase = new DocSecurityFlags(this, PrivilegesFlags.Bit3 |
                                                                 PrivilegesFlags.Bit4 |
                                                                 PrivilegesFlags.Bit5 |
                                                                 PrivilegesFlags.Bit6 |
                                                                 PrivilegesFlags._Reserved7 |
                                                                 PrivilegesFlags._Reserved8 |
                                                                 PrivilegesFlags.Bit9 |
                                                                 PrivilegesFlags.Bit10 |
                                                                 PrivilegesFlags.Bit11 |
                                                                 PrivilegesFlags.Bit12 |
                                                                 PrivilegesFlags._Reserved13to32);
            m_oDocSecurityFlagsBase.SetRemoteDocument(m_oRemoteDocument);

            m_oActiveOCGroupPtr = null;

            PageIndexInProcess = -1;

            AllowPhantomXFAForm = true;

            _isStudio = m_oRemoteDocument != null;
            Reset(false);
        }

        private Document(Documents pDocuments)
        {
            if (pDocuments == null)
            {
                throw new InvalidOperationException("Documents cannot be null.");
            }

            Key = UniqueID.Get() + ":";
            m_oEditSyncRoot = new object();

            m_sDefaultSavePath = null;
            m_sDMSCachePW = null;

            m_bRebuilt = false;
            m_bIsInUndoRedo = false;
            m_bReadDescription = false;
            m_bTempLocation = false;
            m_bIsTemp = false;
            m_bCalculate = true;
            m_bJavaScriptDisabledWarningDisplayed = false;
            m_fUnitScale = 1.0f;
            m_eAcroFormValidated = AcroformValidationState.Validated;

            m_oDocuments = pDocuments;
            m_oRemoteDocument = null;
            m_oDocumentSource = null;
            m_oPackageDocument = null;
            m_oParentPackageDocument = null;
            m_sTempFolder = null;
            this.IsClosing = false;

            m_bIsStamp = false;
            m_bIsTemplate = false;
            m_bIsSummaryTemplate = false;

            m_oColorOverride = null;
            m_oStateModels = null;

            m_oLegendCollection = new LegendCollection();

            m_oDocSecurityFlagsBase = new DocSecurityFlags(this, PrivilegesFlags.Bit3 |
                                                                 PrivilegesFlags.Bit4 |
                                                                 PrivilegesFlags.Bit5 |
                                                                 PrivilegesFlags.Bit6 |
                                                                 PrivilegesFlags._Reserved7 |
                                                                 PrivilegesFlags._Reserved8 |
                                                                 PrivilegesFlags.Bit9 |
                                                                 PrivilegesFlags.Bit10 |
                                                                 PrivilegesFlags.Bit11 |
                                                                 PrivilegesFlags.Bit12 |
                                                                 PrivilegesFlags._Reserved13to32);

            Reset(false);

            m_oFileSource = null;
            m_oFileReadOnlyStream = null;
            m_oXRefList = null;
            m_oFontCatalog = null;
            m_oJBIG2Catalog = null;
            m_oActiveOCGroupPtr = null;

            PageIndexInProcess = -1;

            AllowPhantomXFAForm = true;
        } 


        public Document(Documents pDocuments, string pFileName, bool pOpen, bool pAllowPhantomXFA) : this(pDocuments, pFileName, pOpen)
        {
            this.AllowPhantomXFAForm = pAllowPhantomXFA;
        }

        private delegate bool SaveAsHandler(string pFileName, Document.SaveTypeEnum pSaveType, int pProgressID);

        public bool SaveAsTempFile(String pTmpFileName, SaveTypeEnum pSaveType)
        {
            Documents pRevuDocuments;
            Document pNewDoc = null;

            pRevuDocuments = new Documents(null);

            try
            {
                AcroForm pAcroForm = m_oDocCatalog.AcroForm;
                bool isXFAWithSigDenotesFormChanges = (pAcroForm != null && pAcroForm.IsSignedAppendOnly );
                bool isNotDirty = !IsDirtyNoOverride;
                bool isBFXRemote = m_oRemoteDocument is BFXRemoteDocument;

                if ((isNotDirty || isXFAWithSigDenotesFormChanges) && !isBFXRemote)
                {
                    IFileSource pTempIFS = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pTmpFileName);
                    m_oFileSource.CopyFile(pTempIFS, true);
                    pTempIFS.SetAttributes(BBFileAttributes.Normal);

                    if(isXFAWithSigDenotesFormChanges)
                    {
                        pSaveType = Document.SaveTypeEnum.IncrimentalUpdate;
                    }
                }

                if (isNotDirty && !isBFXRemote)
                {
                    return true;
                }
                //                   
                // close the file ... reopen + modify 
                //                  
                pNewDoc = null;

                if (pSaveType == SaveTypeEnum.IncrimentalUpdate && (pAcroForm == null || !pAcroForm.IsXFAForm))
                {
                    pNewDoc = new Document(pRevuDocuments, pTmpFileName, true);
                    pNewDoc.m_oDocCatalog = null;   // speedy change 
                    pNewDoc.m_oFileReadOnlyStream.Dispose();
                }
                else
                {
                    pNewDoc = new Document(pRevuDocuments);
                }

                pNewDoc.m_sHeaderVersionTag = this.m_sHeaderVersionTag;
                pNewDoc.m_sHeaderBinaryTag = this.m_sHeaderBinaryTag;
                pNewDoc.m_bRedacted = this.m_bRedacted;
                pNewDoc.m_bRebuilt = this.m_bRebuilt;
                pNewDoc.m_oDocSecurityFlagsBase = this.m_oDocSecurityFlagsBase.Clone();
                pNewDoc.m_oFileSource = m_oFileSource.Clone();
                pNewDoc.m_sBaseFileName = m_sBaseFileName;



                if (m_oRemoteDocument is BFXRemoteDocument)
                {
                    if (m_oFileReadOnlyStream is TempFileStream) // defensive coding
                    {
                        pNewDoc.m_oFileReadOnlyStream = (m_oFileReadOnlyStream as TempFileStream).Clone();
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (!this.IsNew)
                {
                    pNewDoc.m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
                }

                pNewDoc.m_oXRefList = this.m_oXRefList.Clone(pNewDoc);

                if (pSaveType == SaveTypeEnum.IncrimentalUpdate && (pAcroForm == null || !pAcroForm.IsXFAForm))
                {
                    pNewDoc.m_oTrailer = new Trailer(this, pNewDoc.m_oTrailer);
                    pNewDoc.m_oTrailer.CopySubXRefList(this.m_oTrailer);
                }
                else
                {
                    pNewDoc.m_oTrailer = new Trailer(pNewDoc, this.m_oTrailer, pNewDoc.XRefList.XRefData, m_oTrailer.IsCompressed);
                }

                if (m_oDocSecurityHandler != null)
                {
                    pNewDoc.m_oDocSecurityHandler = m_oDocSecurityHandler.Clone(pNewDoc);
                }

                if (m_oDocSecurityHandlerNew != null)
                {
                    pNewDoc.m_oDocSecurityHandlerNew = m_oDocSecurityHandlerNew.Clone(pNewDoc);
                }

                //                                                                                                                 
                // Takeover this this document's identity. 
                // Place the this document in the list Repalce in the list where this document is
                // Close this document 
                pRevuDocuments.ActivateNewDocument(pNewDoc); // this causes a copy 

                return pNewDoc.SaveAs(pTmpFileName, pSaveType, -1);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
            finally
            {
                pRevuDocuments.CloseAll(false, false);
            }
        }

        public float UnitScale
        {
            get
            {
                return m_fUnitScale;
            }
            set
            {
                m_fUnitScale = value;
            }
        }


        public string GetTempFolder(bool pCreateFolder)
        {
            try
            {
                if (m_oFileSource != null && m_oFileSource.FilePath != null)
                {
                    if (m_sTempFolder == null)
                    {
                        m_sTempFolder = m_oFileSource.GetFileNameWithoutExtension() + "." +
                                        StringUtil.GetHashCode(m_oFileSource.FilePath);
                    }

                    string sPath = Path.Combine(m_oDocuments.TempPath, m_sTempFolder);

                    if (pCreateFolder && !Directory.Exists(sPath))
                    {
                        Directory.CreateDirectory(sPath);
                    }

                    return sPath;
                }
                return null;
            }
            catch (Exception)
            {
                m_sTempFolder = null;
                return m_oDocuments.TempPath;
            }
        }

        public string DefaultSavePath
        {
            get
            {
                return m_sDefaultSavePath;
            }
            set
            {
                m_sDefaultSavePath = value;
            }
        }

        public bool IsTemp
        {
            get
            {
                return m_bIsTemp;
            }
        }

        /// <inheritdoc cref="ARemoteDocument.IsTempRemote"/>
        public virtual bool IsTempRemote
        {
            get
            {
                return false;
            }
        }

        public ARemoteDocument RemoteDocument
        {
            get
            {
                return m_oRemoteDocument;
            }
        }

        public Recovered3DTransactions SceneTransactionItems
        {
            get
            {
                return m_oRecovered3DTransactions;
            }
        }

        public bool IsTempLocation
        {
            get
            {
                return m_bTempLocation;
            }
            set
            {
                m_bTempLocation = value;
            }
        }

        public bool IsNew
        {
            get
            {
                return !(m_oFileSource.IsPathRooted() && m_oFileSource.FileExists());
            }
        }

        public bool IsRebuilt
        {
            get
            {
                return m_bRebuilt;
            }
        }

        public bool IsInUndoRedo
        {
            get
            {
                return m_bIsInUndoRedo;
            }
            set
            {
                m_bIsInUndoRedo = value;
            }
        }

        public bool IsReadDescription
        {
            get
            {
                return m_bReadDescription;
            }
            set
            {
                m_bReadDescription = value;
            }
        }



        public Documents Documents
        {
            get
            {
                return m_oDocuments;
            }
        }

        /// <summary>
        /// The document's draw lock: one view at a time renders the document's pages for the
        /// first time.
        /// </summary>
        public SemaphoreSlim DrawSync { get; } = new SemaphoreSlim(1, 1);

        public DocCatalog DocCatalog
        {
            get
            {
                return m_oDocCatalog;
            }
        }

        public Pages Pages
        {
            get
            {
                return m_oDocCatalog?.Pages;
            }
        }

        public DocumentAnnotations Annotations
        {
            get
            {
                return m_oAnnotations;
            }
        }

        public bool PromptForPassword
        {
            get
            {
                if (m_oDocSecurityHandler == null)
                {
                    return false;
                }
                else
                {
                    return m_oDocSecurityHandler.SecurityHandler.PromptForPassword;
                }
            }
        }

        public FontCatalog FontCatalog
        {
            get
            {
                return m_oFontCatalog;
            }
        }

        public DocumentInfo DocumentInfo
        {
            get
            {
                return m_oDocumentInfo;
            }
        }

        public bool IsRemote
        {
            get
            {
                return m_oRemoteDocument != null;
            }
        }

        public IDocumentSource DMSDocument
        {
            get
            {
                return m_oDocumentSource;
            }
        }

        public LegendCollection LegendCollection
        {
            get
            {
                return m_oLegendCollection;
            }
        }

        public bool Calculate
        {
            get
            {
                return m_bCalculate;
            }
            set
            {
                m_bCalculate = value;
            }
        }

        public bool HasSecurity
        {
            get
            {
                return m_oDocSecurityHandler != null || m_oDocSecurityFlagsBase.FileFlags != (PrivilegesFlags.Bit3 |
                                                                                             PrivilegesFlags.Bit4 |
                                                                                             PrivilegesFlags.Bit5 |
                                                                                             PrivilegesFlags.Bit6 |
                                                                                             PrivilegesFlags._Reserved7 |
                                                                                             PrivilegesFlags._Reserved8 |
                                                                                             PrivilegesFlags.Bit9 |
                                                                                             PrivilegesFlags.Bit10 |
                                                                                             PrivilegesFlags.Bit11 |
                                                                                             PrivilegesFlags.Bit12 |
                                                                                             PrivilegesFlags._Reserved13to32);
            }
        }

        public bool Authenticate(string pPassword)
        {
            try
            {
                if (m_oDocSecurityHandlerNew != null)
                {
                    return m_oDocSecurityHandlerNew.SecurityHandler.Authenticate(pPassword);
                }
                else if (m_oDocSecurityHandler != null)
                {
                    return m_oDocSecurityHandler.SecurityHandler.Authenticate(pPassword);
                }
                else // no handler so no security
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return false;
        }

        public bool SecurityEnabled
        {
            get
            {
                return (m_oDocSecurityHandler != null || m_oDocSecurityHandlerNew != null);
            }
        }

        public bool IsSecurity3rdParty
        {
            get
            {
                if (this.m_oDocSecurityHandler == null)
                {
                    return false;
                }

                if (!(m_oDocSecurityHandler.SecurityHandler is SecurityHandlerStandard))
                {
                    return true;
                }

                return false;
            }
        }

        public bool SecurityOwnerUnlocked
        {
            get
            {
                if (m_oDocSecurityHandler == null)
                {
                    return false;
                }

                SecurityHandlerStandard pHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                if (pHandler == null)
                {
                    return false;
                }

                return pHandler.IsOwner;
            }
        }

        public string SecurityOwnerPasswordEntered
        {
            get
            {
                if (m_oDocSecurityHandlerNew != null)
                {
                    SecurityHandlerStandard pHandlerNew = m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard;
                    if (pHandlerNew == null)
                    {
                        return null;
                    }
                    return pHandlerNew.OwnerPasswordEntered;
                }
                else
                {
                    if (m_oDocSecurityHandler == null)
                    {
                        return null;
                    }

                    SecurityHandlerStandard pHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                    if (pHandler == null)
                    {
                        return null;
                    }

                    return pHandler.OwnerPasswordEntered;
                }
            }
        }

        public string SecurityUserPasswordEntered
        {
            get
            {

                if (m_oDocSecurityHandlerNew != null)
                {
                    SecurityHandlerStandard pHandlerNew = m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard;
                    if (pHandlerNew == null)
                    {
                        return null;
                    }
                    return pHandlerNew.UserPasswordEntered;
                }
                else
                {
                    if (m_oDocSecurityHandler == null)
                    {
                        return null;
                    }

                    SecurityHandlerStandard pHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                    if (pHandler == null)
                    {
                        return null;
                    }

                    return pHandler.UserPasswordEntered;
                }

            }
        }

        public DocSecurityFlags DocSecurityFlags
        {
            get
            {
                if (m_oDocSecurityHandler != null && !IsMipDocument)
                {
                    return m_oDocSecurityHandler.DocSecurityFlags;
                }
                else
                {
                    return m_oDocSecurityFlagsBase;
                }
            }
        }

        public DocSecurityFlags DocSecurityFlagsUpdated
        {
            get
            {
                if (m_oDocSecurityHandlerNew != null)
                {
                    return m_oDocSecurityHandlerNew.DocSecurityFlags;
                }
                else if (m_oDocSecurityHandler != null)
                {
                    return m_oDocSecurityHandler.DocSecurityFlags;
                }
                else
                {
                    return m_oDocSecurityFlagsBase;
                }
            }
        }

        public int SecurityLevel
        {
            get
            {
                if (m_oDocSecurityHandler == null)
                {
                    return -1;
                }
                else
                {
                    return m_oDocSecurityHandler.Version;
                }
            }
        }

        public void ReAuthorizeUser()
        {
            if (m_oDocSecurityHandlerNew != null)
            {
                SecurityHandlerStandard pHandler = m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard;
                if (pHandler != null)
                {
                    pHandler.ReAuthenticateUser();
                }
            }
            else if (m_oDocSecurityHandler != null)
            {
                SecurityHandlerStandard pHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                if (pHandler != null)
                {
                    pHandler.ReAuthenticateUser();
                }
            }
        }

        public void SetSecurityPrivilegeFlags(EncryptionLevelEnum pEncryptionLevel, string pOwnerPassword,
            string pUserPassword, PrivilegesFlags pFlags)
        {
            try
            {
                if ( m_oDocSecurityHandlerNew != null 
                  && m_oDocSecurityHandlerNew.SecurityHandler is SecurityHandlerStandard 
                  && m_oDocSecurityHandlerNew.EncryptionLevel == pEncryptionLevel
                   )
                {

                    (m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard).SetPrivileges(pOwnerPassword, pUserPassword, pFlags);
                }
                else
                {
                    SecurityHandlerStandard pHandler = null;
                    if (m_oDocSecurityHandler != null)
                    {
                        pHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                    }
                    if (pHandler != null)
                    {
                        if (pOwnerPassword == null)
                        {
                            pOwnerPassword = pHandler.m_sOwnerPassword;
                        }
                        if (pUserPassword == null)
                        {
                            pUserPassword = pHandler.m_sUserPassword;
                        }
                    }

                    if (!string.IsNullOrEmpty(pUserPassword) && string.IsNullOrEmpty(pOwnerPassword))
                    {
                        pOwnerPassword = pUserPassword;
                    }

                    ISecurityOptions pOptions = new SecurityOptionsStandard
                                                  {
                                                      EncryptionLevel = pEncryptionLevel,
                                                      OwnerPassword = pOwnerPassword,
                                                      UserPassword = pUserPassword,
                                                      Flags = pFlags
                                                  };

                    m_oDocSecurityHandlerNew = new DocSecurityManager(this, pOptions);
                }

                Password = pUserPassword;

                DoDocDirty();
                this.Documents.DoDocumentSecurityUpdated(this);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        public EncryptionLevelEnum EncryptionLevel
        {
            get
            {
                if (m_oDocSecurityHandlerNew != null)
                {
                    return m_oDocSecurityHandlerNew.EncryptionLevel;
                }
                else if (m_oDocSecurityHandler != null)
                {
                    return m_oDocSecurityHandler.EncryptionLevel;
                }
                else
                {
                    return APreferences.Keg.EncryptionLevel;
                }
            }
        }


        public bool SecurityUserPasswordSet
        {
            get
            {
                if (m_oDocSecurityHandlerNew != null)
                {
                    return m_oDocSecurityHandlerNew.SecurityHandler is SecurityHandlerStandard && (m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard).UserPasswordSet;
                }
                else
                {
                    return m_oDocSecurityHandler != null && m_oDocSecurityHandler.SecurityHandler is SecurityHandlerStandard && (m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard).UserPasswordSet;
                }
            }
        }

        public bool SecurityOwnerPasswordSet
        {
            get
            {
                if (m_oDocSecurityHandlerNew != null)
                {
                    return m_oDocSecurityHandlerNew.SecurityHandler is SecurityHandlerStandard && (m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard).OwnerPasswordSet;
                }
                else
                {
                    return m_oDocSecurityHandler != null && m_oDocSecurityHandler.SecurityHandler is SecurityHandlerStandard && (m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard).OwnerPasswordSet;
                }
            }
        }

        public DateTime ModifyDate
        {
            get
            {
                if (this.DocumentInfo.ModifyDate != null)
                {
                    return this.DocumentInfo.ModifyDate.DateTime;                    
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                switch (m_eDirtyOverride)
                {
                    case DirtyOverrideEnum.None:
                        return IsDirtyNoOverride;
                    case DirtyOverrideEnum.JSTrue:
                        return true;
                    case DirtyOverrideEnum.JSFalse:
                        return false;
                }
                return false;
            }

            set
            {
                m_eDirtyOverride = value ? DirtyOverrideEnum.JSTrue : DirtyOverrideEnum.JSFalse;
                DoDirtyUpdate(false);
            }
        }

        private void IsDirtyClearOverride()
        {
            switch(m_eDirtyOverride)
            {
                case DirtyOverrideEnum.JSTrue :
                case DirtyOverrideEnum.JSFalse:
                    m_eDirtyOverride = DirtyOverrideEnum.None;
                    DoDirtyUpdate(false);
                    break;
            }
        }

        public bool IsDirtyNoOverride
        {
            get
            {
                if (m_oPackageDocument != null && m_oPackageDocument.IsDirty)
                {
                    return true;
                }
                if (m_oTrailer == null)
                {
                    return false;
                }

                return (m_oTrailer.IsUpdateSection && m_oTrailer.NeedsSaving && this.IsSaveable);
            }
        }


        public bool IsClosed
		{
            get
            {
                return m_oDocCatalog == null;
            }
        }
        public bool IsClosing { get; internal set; } = false;

        public bool IsSaveable
        {
            get
            {
                return m_oTrailer != null ? m_oTrailer.IsSaveable : false;
            }
        }

        public bool IsBusy
        {
            get
            {
                return m_bIsBusy;
            }
        }

        public bool IsSavingIncremental
        {
            get
            {
                return m_bIsSavingIncremental;
            }
        }

        internal bool IsCompressed
        {
            get
            {
                return m_oTrailer.IsCompressed;
            }
        }

        internal bool HasSomeCompression
        {
            get
            {
                return m_oTrailer.HasSomeCompression;
            }
        }

        internal bool Redacted
        {
            get
            {
                return m_bRedacted;
            }
            set
            {
                m_bRedacted = value;
            }
        }

        internal bool SavingPDFA
        {
            get
            {
                return m_bSavingPDFA;
            }
        }

        internal bool IsOpenShared
        {
            get
            {
                return !string.IsNullOrEmpty(m_sOpenSharedID);
            }
        }

        public bool IsStamp
        {
            get
            {
                return m_bIsStamp;
            }
            set
            {
                m_bIsStamp = value;
            }
        }

        public Document CaptureDocumentHost
        {
            get => m_bCaptureDocHost;
            set => m_bCaptureDocHost = value;
        }
        public bool IsCaptureImagePdf
        {
            get => m_bIsCaptureImagePdf;
            set => m_bIsCaptureImagePdf = value;
        }
        public bool IsCaptureDocHost
        {
            get => m_bIsCaptureDocHost;
            set => m_bIsCaptureDocHost = value;
        }
        public bool CaptureSaveAllEventActivated
        {
            get => m_bCaptureSaveAllEventActivated;
            set => m_bCaptureSaveAllEventActivated = value;
        }
        public List<Task> CaptureSaveTasks
        {
            get => m_bCaptureSaveTasks;
            set => m_bCaptureSaveTasks = value;
        }
        public int CaptureSaveRunningCount
        {
            get => m_bCaptureSaveRunningCount;
            set => m_bCaptureSaveRunningCount = value;
        }
        public bool CaptureWaitForClose
        {
            get => m_bCaptureWaitForClose;
            set => m_bCaptureWaitForClose = value;
        }




        public bool IsSummaryTemplate
        {
            get
            {
                return m_bIsSummaryTemplate;
            }
            set
            {
                m_bIsSummaryTemplate = value;
            }
        }

        public bool IsTemplate
        {
            get
            {
                return m_bIsTemplate;
            }
            set
            {
                if (m_bIsTemplate != value)
                {
                    m_bIsTemplate = value;
                    if (OnIsTemplateChanged != null)
                    {
                        OnIsTemplateChanged(m_bIsTemplate);
                    }
                }
            }
        }

        public bool Revertable
        {
            get
            {
                return m_bRevertable && this.IsSaveable;
            }
        }

        public string LastKnownFilePath { get; set; } = null;

        public string FileName
        {
            get
            {
                if (IsRemote)
                {
                    return m_oRemoteDocument.RemoteFileName;
                }
                else if (m_oDocumentSource != null)
                {
                    return m_oDocumentSource.RemoteFilePathDisplay;
                }
                else if (m_oFileSource == null)
                {
                    return null;
                }
                else if (IsPackageAttachment)
                {
                    return m_oFileSource.GetFileName();
                }
                else if (m_bTempLocation)
                {
                    return m_oFileSource.GetFileName();
                }
                else
                {
                    return m_oFileSource.FilePath;
                }
            }
        }
        public IFileSource FileSource
        {
            get
            {
                return m_oFileSource;
            }
        }

        public string ToolTip
        {
            get
            {
                if (IsPackageAttachment)
                {
                    Stack<string> aStack = new Stack<string>();
                    Document pDoc = this;
                    while (pDoc.ParentPackageDocument != null)
                    {
                        pDoc = pDoc.ParentPackageDocument.PackageDoc;
                        aStack.Push(Path.GetFileName(pDoc.FileName));
                    }

                    StringBuilder aStr = new StringBuilder();
                    while (aStack.Count > 0)
                    {
                        string sPath = aStack.Pop();
                        aStr.Append(sPath);
                        aStr.Append(" > ");
                    }
                    aStr.Append(m_oFileSource.GetFileName());

                    if (m_oFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly))
                    {
                        aStr.AppendFormat("[{0}]", Properties.Resources.StrReadOnly);
                    }

                    return aStr.ToString();
                }
                else
                {
                    string toolTip = FileName;

                    if (m_oDocumentSource == null && m_oFileSource != null && 
                        m_oFileSource.FileExists() && m_oFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly))
                    {
                        toolTip += " [" + Properties.Resources.StrReadOnly + "]";
                    }

                    return toolTip;
                }
            }
        }

        public string FullFileName
        {
            get
            {
                if (IsRemote)
                {
                    return m_oRemoteDocument.RemoteFileName;
                }
                else if (m_oDocumentSource != null)
                {
                    return m_oDocumentSource.RemoteFilePathDisplay;
                }
                else if (m_oFileSource != null)
                {
                    return m_oFileSource.FilePath;
                }
                else
                {
                    return m_sBaseFileName;
                }
            }
        }

        public string BaseFileName
        {
            get
            {
                return m_sBaseFileName;
            }
            internal set
            {
                m_sBaseFileName = value;
            }
        }

        public IFileSource BaseFileSource
        {
            get
            {
                return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_sBaseFileName);
            }
        }

        private string m_sEventualFileName = null;
        public string EventualFileName
        {
            get
            {
                return m_sEventualFileName ??BaseFileName;
            }
            set
            {
                m_sEventualFileName = value;
            }
        }


        public string PostProcessTargetFile
        {
            get
            {
                return m_sPostProcessTargetFile;
            }
            set
            {
                m_sPostProcessTargetFile = value;
            }
        }

        #region IDocumentPaths Members

        Document IDocumentPaths.Document
        {
            get { return this; }
        }

        IDMSDocumentPaths IDocumentPaths.DMSDocumentPaths
        {
            get { return this.DMSDocument; }
        }

        public string LocalFileName
        {
            get
            {
                if (m_oDocumentSource != null)
                {
                    return m_oDocumentSource.LocalFileName;
                }
                else
                {
                    return this.FullFileName;
                }
            }
        }

        #endregion


        public string Version
        {
            get
            {
                return m_sHeaderVersionTag;
            }
        }

        internal void SetVersion(float pVersion)
        {
            if (pVersion > m_fVersion)
            {
                m_fVersion = pVersion;
                m_sHeaderVersionTag = HEADER_PDF_STAR + pVersion.ToString(PDFUtil.NFI);
                if (m_oDocCatalog != null)
                {
                    m_oDocCatalog.SetVersion(pVersion);
                }
                }
        }

        public float VersionNumber
        {
            get
            {
                return m_fVersion;
            }
        }

        public string Metadata
        {
            get
            {
                if (this.DocCatalog.MetaData != null)
                {
                    return Encoding.UTF8.GetString(PDFUtil.StreamToBuffer(this.DocCatalog.MetaData.DeCompress(this)));
                }

                return "";
            }
        }

        internal bool HasLinearized
        {
            get
            {
                return m_oLinearized != null;
            }
        }

        public bool IsLinearizedValid
        {
            get
            {
                return m_oLinearized != null && m_oLinearized.IsValid();
            }
        }

        public Dictionary<BBColor, BBColor> ColorOverride
        {
            get
            {
                return m_oColorOverride;
            }
            set
            {
                m_oColorOverride = value;
            }
        }

        public bool IsPackage
        {
            get
            {
                return m_oRemoteDocument == null && m_oDocCatalog != null && m_oDocCatalog.IsPackage;
            }
        }


        public bool IsPackageAttachment
        {
            get
            {
                return m_oParentPackageDocument != null && m_oParentPackageDocument.ContainsAttachedDocument(this);
            }
        }


        public PackageDocument PackageDocument
        {
            get
            {
                if (m_oPackageDocument == null)
                {
                    m_oPackageDocument = new PackageDocument(this);
                }

                return m_oPackageDocument;
            }
        }

        public PackageDocument ParentPackageDocument
        {
            get
            {
                return m_oParentPackageDocument;
            }
            internal set
            {
                if (m_oFileSource != null && IsPackageAttachment && value == null) // about to not be an attachment
                {
                    if (!m_oFileSource.FilePath.StartsWith(System.IO.Path.GetTempPath(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        m_bTempLocation = false;
                    }
                    else
                    {
                        m_sTmpFileName = m_oFileSource.FilePath;
                    }
                }

                m_oParentPackageDocument = value;

                if (IsPackageAttachment)
                {
                    m_bTempLocation = true;
                    // dont put close temp file path in m_sTmpFileName right here, this may change notice the order of events is not determinant for this particular change
                }
            }
        }

        public void PackageAttachmentRelease()
        {
            if (m_oParentPackageDocument != null)
            {
                m_oParentPackageDocument.ReleaseAttachedDocument(this);
            }
        }

        private void PackageAttachmentUpdate(bool pKeepAttached)
        {
            if (m_oParentPackageDocument != null)
            {
                m_oParentPackageDocument.UpdateAttachedDocument(this, pKeepAttached);
            }
        }

        private void PackageAttachmentSave(Document.SaveTypeEnum pSaveType, int pProgressID)
        {
            if (m_oPackageDocument != null)
            {
                m_oPackageDocument.SaveAttachedDocuments(this, pSaveType, pProgressID);
            }
        }


        private void PackageAttachmentClose(bool pExiting)
        {
            if (m_oPackageDocument != null)
            {
                m_oPackageDocument.CloseAttachedDocuments(this, pExiting);
            }

            if (m_oParentPackageDocument != null)
            {
                m_oParentPackageDocument.ReleaseAttachedDocument(this);
            }
        }

        private void Scene3DSave(int pProgressID)
        {
            if (Annotations != null)
            {
                foreach (Annotation3D annot in Annotations.OfType<Annotation3D>())
                {
                    annot.Scene.SaveChanges();
                }
            }
        }

        internal Stream Stream
        {
            get
            {
                return m_oFileReadOnlyStream;
            }
        }


        public string ID
        {
            get
            {
                PDFArray pArray = m_oTrailer.ID;
                if (pArray == null || pArray.Length < 2)
                {
                    return this.FileSource.GetFullPath();
                }
                else
                {
                    return (pArray[0] as PDFString).Value + "-" + (pArray[1] as PDFString).Value;
                }
            }
        }

        internal PDFArray GetNewID()
        {
            try
            {
                PDFArray pArray = m_oTrailer != null ? m_oTrailer.ID : null;

                StringBuilder sStr = new StringBuilder();
                sStr.Append(DateTime.Now.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
                sStr.Append(m_oFileSource.FilePath);

                if (m_oFileSource.FileExists())
                {
                    sStr.Append(m_oFileSource.GetFileSize());
                }
                else
                {
                    sStr.Append(0);
                }

                if (m_oDocumentInfo != null)
                {
                    foreach (string sValue in m_oDocumentInfo.GetBuiltAllInInfo().Values)
                        sStr.Append(sValue);
                }

                PDFString pString = new PDFString(new PDFBlockStream(BBMD5.ComputeHash(PDFUtil.StrToByte(sStr.ToString()))).ToString(), PDFStringEncodeEnum.NONE);

                if (pArray == null)
                {
                    pArray = new PDFArray();
                    pArray.Add(pString);
                    pArray.Add(pString);
                }
                else
                {
                    pArray[1] = pString;
                }

                (pArray[0] as PDFString).EncodeEnum = PDFStringEncodeEnum.HEX;
                (pArray[1] as PDFString).EncodeEnum = PDFStringEncodeEnum.HEX;

                return pArray;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return null;
            }
        }

        internal virtual void DoAnnotationRefresh(Annotation pAnnotation)
        {
            if (OnAnnotationRefresh != null)
            {
                OnAnnotationRefresh(pAnnotation);
            }
        }

        private void CheckFileAccess(IFileSource pFileSource)
        {
            Boolean bReset = ((m_oFileSource.CompareTo(pFileSource) == 0) && (m_oFileReadOnlyStream != null));
            if (bReset)
            {
                m_oFileReadOnlyStream.Dispose();
                m_oFileReadOnlyStream = null;
            }

            Stream pStream = null;

            try
            {
                pStream = pFileSource.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Write, BBFileShare.None);
            }
            finally
            {
                if (pStream != null)
                {
                    pStream.Dispose();
                }
                if (bReset)
                {
                    ReOpenStream();
                }
            }
        }

        private void DoDocSave()
        {
            if (m_oDocCatalog != null)
            {
                m_oDocCatalog.TriggerDocument.ProcessBeforeSave();
                if (m_oDocCatalog.AcroForm != null)
                {
                    m_oDocCatalog.AcroForm.Save();
                }
            }
            if (OnDocSave != null)
            {
                OnDocSave(this);
            }
            m_oDocuments.DoDocSave(this);
        }

        private void DoDocSaved()
        {
            CleanupTempFiles();
            m_bRevertable = m_oTrailer.Count > 1 && !IsPackage;

            // to allow close and pick up signature on save
            bool bIsBusy = m_bIsBusy;
            try
            {
                m_bIsBusy = false;
                if (OnDocSaved != null)
                {
                    OnDocSaved(this);
                }
                if (m_oDocCatalog != null)
                {
                    if (m_oDocCatalog.AcroForm != null)
                    {
                        //Validate Acroform after saving is complete.
                        m_oDocCatalog.AcroForm.ValidateAsync();
                    }
                }

                m_oDocuments.DoDocSaved(this);
            }
            finally
            {
                m_bIsBusy = bIsBusy;
            }

            if (m_oDocCatalog != null && m_oDocCatalog.TriggerDocument != null)
            {
                m_oDocCatalog.TriggerDocument.ProcessAfterSave();
            }
        }

        public void RemoteDetachSave()
        {
            if (IsRemote && m_oRemoteDocument.InterceptSaving)
            {
                ARemoteDocument pRemoteDocument = m_oRemoteDocument;
                m_oRemoteDocument = null;
                m_oDocSecurityFlagsBase.ClearRemoteDocument();
                if (m_oDocSecurityHandler != null)
                {
                    m_oDocSecurityHandler.DocSecurityFlags.ClearRemoteDocument();
                }
                if (m_oDocSecurityHandlerNew != null)
                {
                    m_oDocSecurityHandlerNew.DocSecurityFlags.ClearRemoteDocument();
                }
                pRemoteDocument.Detach();
            }
        }

        internal void Create(string pNewFile, bool pAddBlankPage, bool pIsPackage)
        {
            // Disable Dirty Recalc
            m_bIsInUndoRedo = true;
            try
            {
                Reset(false);

                m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pNewFile);
                m_sBaseFileName = pNewFile;
                m_oFileReadOnlyStream = null;
                m_oXRefList = new XRefList(this);
                m_oXRefList.SetSize(0);
                m_oFontCatalog = new FontCatalog(this);
                m_oJBIG2Catalog = null;

                if (pIsPackage)
                {
                    m_sHeaderVersionTag = Document.HEADER_PDF_1_6;
                    m_fVersion = 1.6f;
                }
                else
                {
                    m_sHeaderVersionTag = Document.HEADER_PDF_1_4;
                    m_fVersion = 1.4f;
                }
                m_sHeaderBinaryTag = NOT_LINEARIZED;
                m_bRevertable = false;
                m_oTrailer = new Trailer(this, true);
                m_oTrailer.InitXRefList(m_oXRefList, -1, true);
                {
                    if (!IsTemp)
                    {

                        m_oXRefList.Normalize();
                        m_oDocumentInfo = new DocumentInfo(this, m_oTrailer.Information);
                        Documents.DoPropertyChanged(this, this, "DocumentInfo");
                        string sMajorVersion = "";
                        if (m_oDocuments != null)
                        {
                            sMajorVersion = UtilitiesFactory.Worker.GetBrand().MajorVersion.ToString();
                        }

                        m_oDocumentInfo.SetCreateDate();
                        m_oDocumentInfo.SetModDate();
                        m_oDocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, Environment.UserName);
                        m_oDocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Creator, UtilitiesFactory.Worker.GetBrand().ProductNameShort);
                        m_oDocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Producer, UtilitiesFactory.Worker.GetBrand().SubProductPDFLibrary + " " + sMajorVersion);
                    }
                    m_oDocSecurityHandler = null;
                    m_oDocCatalog = new DocCatalog(this);
                    m_oAnnotations = new DocumentAnnotations(this);
                    m_oDocCatalog.CreateNew(m_oTrailer, pAddBlankPage, pIsPackage);
                }
            }
            finally
            {
                m_bIsInUndoRedo = false;
            }
        }

        public void CopyDocDataForExtract(Document pDoc, bool pExcludeLayersWithoutMarkup = false)
        {
            if (m_oDocumentInfo == null)
            {
                m_oDocumentInfo = new DocumentInfo(this, m_oTrailer.Information);
                Documents.DoPropertyChanged(this, this, "DocumentInfo");
            }

            m_oDocumentInfo.SetInfo(pDoc.m_oDocumentInfo);

            StateModels pModels = pDoc.StateModels;
            if (pModels != null && pModels.HasCustom())
            {
                StateModels pNewModels = this.StateModels;
                foreach (AStateModel pModel in pModels)
                {
                    StateModelCustom pCustom = pModel as StateModelCustom;
                    if (pCustom != null && pNewModels[pCustom.Key] == null)
                    {
                        pNewModels.Add(pCustom);
                    }
                }
                pNewModels.Commit();
            }

            m_oDocCatalog.CopyDocDataForExtract(pDoc,pExcludeLayersWithoutMarkup);
        }

        internal void Open(string pFileName)
        {
            IFileSource pFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
            Open(pFileSource);
        }

        internal void Open(IFileSource pFileSource)
        {
            PDFUtil.Report.TimerStart("Open");
            Reset(false);

            m_oFileSource = pFileSource;
            m_sBaseFileName = pFileSource.FilePath;
            m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
            ParseData();

            PDFUtil.Report.TimerEnd("Open");
        }

        public void Open(Stream pStream, string pFileName)
        {
            PDFUtil.Report.TimerStart("Open");
            Reset(false);

            m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
            m_sBaseFileName = pFileName;
            m_oFileReadOnlyStream = pStream;
            ParseData();

            PDFUtil.Report.TimerEnd("Open");
        }

        internal void OpenShared(string pID, string pFileName)
        {
            PDFUtil.Report.TimerStart("OpenShared");
            Reset(false);

            m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
            m_sBaseFileName = pFileName;
            m_sOpenSharedID = pID;

            m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
            ParseData();

            PDFUtil.Report.TimerEnd("OpenShared");
        }

        internal void ReOpenStream(int pRetryCount = 3)
        {
            ReOpenStream(pRetryCount, m_oFileReadOnlyStream?.CanWrite == true);

        }

        private void ReOpenStream(int pRetryCount, bool openReadWrite)
        {
            try
            {
                if (m_oFileReadOnlyStream != null)
                {
                    m_oFileReadOnlyStream.Dispose();
                    m_oFileReadOnlyStream = null;
                }

                if (openReadWrite)
                {
                    m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenReadWrite(m_oFileSource);
                }
                else
                {
                    m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
                }
            }
            catch (Exception exception)
            {
                if (pRetryCount > 0)
                {
                    pRetryCount--;
                    Thread.Sleep(250 * (3 - pRetryCount));
                    ReOpenStream(pRetryCount, openReadWrite);
                }
                else
                {
                    string sMsg = string.Format(Properties.Resources.ErrMsgAccessingFileNetworkProblem, m_oFileSource.FilePath);
                    sMsg = sMsg.Replace("\\r", "\r");
                    sMsg = sMsg.Replace("\\n", "\n");
                    if (m_oDocuments.DoDocErrorRetryClose(this, sMsg, true) == BBDialogResult.Retry)
                    {
                        ReOpenStream(pRetryCount, openReadWrite);
                    }
                    else
                    {
                        sMsg = string.Format(Properties.Resources.ErrMsgFileAccessException, m_oFileSource.FilePath);
                        sMsg = sMsg.Replace("\\r", "\r");
                        sMsg = sMsg.Replace("\\n", "\n");

                        m_oDocuments.Close(this, false, true);
                        throw new UnauthorizedAccessException(sMsg, exception);
                    }
                }
            }
        }

        public bool PublishAs(string pFileName, int pProgressID)
        {
            return PublishAs(pFileName, SaveTypeEnum.Publish, pProgressID);
        }

        public bool PublishAs(string pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            if (m_bIsBusy || IsOpenShared)
            {
                return false;
            }

            try
            {
                IFileSource pFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
                m_bIsBusy = true;
                return PublishAsPrivate(pFileSource, pSaveType, pProgressID);
            }
            finally
            {
                m_bIsBusy = false;
            }
        }

        #region Priority lock
        // The draw priority that holds the document's pages: a smaller value is more urgent, -1 when
        // nobody holds it. Page drawing itself is cancelled through the token its caller passes.
        private readonly object _priorityLockSyncRoot = new object();
        private float _priority = -1;
        private List<Page> _priorityPages;

        /// <summary>
        /// True when a caller of priority pPriority may take the lock over from the holder (the lock is
        /// free, or held at an equal or less urgent priority).
        /// </summary>
        public bool PriorityLockAbort(float pPriority, bool pCancelLoad)
        {
            lock (_priorityLockSyncRoot)
            {
                return _priority == -1 || _priority >= pPriority;
            }
        }

        public bool PriorityLockEnter(float pPriority, bool pCancelLoad)
        {
            List<Page> pageList = new List<Page>();
            for (int i = 0; i < Pages.Count; i++)
            {
                pageList.Add(Pages[i]);
            }
            return PriorityLockEnter(pPriority, pageList, pCancelLoad);
        }

        public bool PriorityLockEnter(float pPriority, List<int> pPages, bool pCancelLoad)
        {
            List<Page> pageList = new List<Page>();
            foreach (int index in pPages)
            {
                pageList.Add(Pages[index]);
            }
            return PriorityLockEnter(pPriority, pageList, pCancelLoad);
        }

        public bool PriorityLockEnter(float pPriority, Page pPage, bool pCancelLoad)
        {
            return PriorityLockEnter(pPriority, new List<Page> { pPage }, pCancelLoad);
        }

        /// <summary>
        /// Takes the lock for pPageList when it is free or held at a less urgent priority; at the same
        /// priority the pages are added to the holder's. Returns false when a more urgent caller holds it.
        /// </summary>
        public bool PriorityLockEnter(float pPriority, List<Page> pPageList, bool pCancelLoad)
        {
            lock (_priorityLockSyncRoot)
            {
                if (_priority == -1 || _priority > pPriority)
                {
                    _priority = pPriority;
                    _priorityPages = new List<Page>(pPageList);
                    return true;
                }
                if (_priority == pPriority)
                {
                    foreach (Page page in pPageList)
                    {
                        if (page != null && !_priorityPages.Contains(page))
                        {
                            _priorityPages.Add(page);
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Frees the lock when pPriority holds it.
        /// </summary>
        public bool PriorityLockExit(float pPriority)
        {
            lock (_priorityLockSyncRoot)
            {
                if (_priority != pPriority)
                {
                    return false;
                }
                _priority = -1;
                _priorityPages = null;
                return true;
            }
        }
        #endregion Priority lock

        private ReaderWriterLockSlim _readWriteLockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        // A thread that wants to write is Monitored
        public void EnterWriteLock()
        {
            _readWriteLockSlim.EnterWriteLock();
        }
        // Remove a thread that wants to write
        public void ExitWriteLock()
        {
            _readWriteLockSlim.ExitWriteLock();
        }
        // A thread that wants to write is Monitored with a timeout
        public bool TryEnterWriteLock(int millisecondsTimeout = 0)
        {
            return _readWriteLockSlim.TryEnterWriteLock(millisecondsTimeout);
        }
        // Is the Write Lock Held
        public bool IsWriteLockHeld
        {
            get
            {
                return _readWriteLockSlim.IsWriteLockHeld;
            }
        }
        // A thread that wants to use Upgradable Read code is monitored
        public void EnterUpgradeableReadLock()
        {
            _readWriteLockSlim.EnterUpgradeableReadLock();
        }
        // Remove a thread that wants to use Upgradeable Read code
        public void ExitUpgradeableReadLock()
        {
            _readWriteLockSlim.ExitUpgradeableReadLock();
        }
        // A thread that wants to use Upgradable Read code is monitored with a timeout
        public bool TryEnterUpgradeableReadLock(int millisecondsTimeout = 0)
        {
            if (_readWriteLockSlim.IsReadLockHeld)
                return false;

            return _readWriteLockSlim.TryEnterUpgradeableReadLock(millisecondsTimeout);
        }
        // Is the Upgradable Read Lock Held
        public bool IsUpgradeableReadLockHeld
        {
            get
            {
                return _readWriteLockSlim.IsUpgradeableReadLockHeld;
            }
        }
        // A thread that wants to read is Monitored
        public void EnterReadLock()
        {
            _readWriteLockSlim.EnterReadLock();
        }
        // Remove a thread that wants to read
        public void ExitReadLock()
        {
            _readWriteLockSlim.ExitReadLock();
        }
        // A thread that wants to read is Monitored with a timeout
        public bool TryEnterReadLock(int millisecondsTimeout = 0)
        {
            return _readWriteLockSlim.TryEnterReadLock(millisecondsTimeout);
        }
        // Is the Read Lock Held
        public bool IsReadLockHeld
        {
            get
            {
                return _readWriteLockSlim.IsReadLockHeld;
            }
        }



        private bool PublishAsPrivate(IFileSource pFileSource, SaveTypeEnum pSaveType, int pProgressID)
        {
            try
            {
                EnterWriteLock();
                try
                {
                    m_bIsBusy = false;
                    if (!DocSecurityFlags.CanSave)
                    {
                        //We are trying to save a file that isn't from somewhere else so must be local
                        if ((!IsRemote && m_oDocumentSource == null) || !DocSecurityFlags.CanSaveAsRemote)
                        {
                            m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSavedPermDenied);
                            return false;
                        }
                    }
                }
                finally
                {
                    m_bIsBusy = true;
                }
                    
                Boolean isCompressed = IsCompressed;
                switch (pSaveType)
                {
                    case SaveTypeEnum.PublishCompressed_1_5:
                        {
                            TransactionStart(CoreLoc.Translated.StrPublishCompressed15);
                            SetVersion(1.5f);
                            TransactionEnd();
                            isCompressed = true;
                        } break;
                    case SaveTypeEnum.PublishCompressed_1_6:
                        {
                            TransactionStart(CoreLoc.Translated.StrPublishCompressed16);
                            SetVersion(1.6f);
                            TransactionEnd();
                            isCompressed = true;
                        } break;
                    case SaveTypeEnum.PublishCompressed_1_7:
                        {
                            TransactionStart(CoreLoc.Translated.StrPublishCompressed17);
                            SetVersion(1.7f);
                            TransactionEnd();
                            isCompressed = true;
                        } break;
                }


                DocSecurityManager pOld = null;
                IFileSource pTmp = DocumentSaveService.CreateUniqueTempFile();
                IFileSource pXFATmp = null;
                Document docXfa = null;
                bool bTransStarted = false;
                try
                {
                    if (this.DocCatalog != null && this.DocCatalog.NeedsRendering && this.DocCatalog.AcroForm != null)
                    {
                        pXFATmp = DocumentSaveService.CreateUniqueTempFile();
                        m_oFileSource.CopyFile(pXFATmp, true);
                    }

                    if ((m_oFileSource.Equals(pFileSource)) && (m_oFileReadOnlyStream != null))
                    {
                        if (File.Exists(pFileSource.FilePath))
                        {
                            m_oFileReadOnlyStream.Dispose();
                            m_oFileReadOnlyStream = null;
                            m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenReadWrite(m_oFileSource);
                        }
                        else
                        {
                            ReOpenStream(0, true);
                        }
                        bTransStarted = true;
                    }

                    RemoteDetachSave();
                    PackageAttachmentSave(SaveTypeEnum.Publish, pProgressID); // possible transaction commits before save
                    Scene3DSave(pProgressID);
                    if (m_oDocumentSource != null)
                    {
                        m_oDocumentSource.UpdateForSave(pFileSource.FilePath);
                    }
                    DoDocSave();

                    if (m_oDocCatalog != null)
                    {
                        m_oDocCatalog.Pages.Unload();

                        if (!m_bSavingPDFA && !string.IsNullOrEmpty(m_oDocCatalog.PDFArchiveFormat))
                        {
                            // this is not a PDFA conversion save, delete PDFA metadata if any
                            m_oDocCatalog.DeleteMetadata();
                        }
                    }

                    pOld = (m_oDocSecurityHandlerNew ?? m_oDocSecurityHandler);

                    using (Stream pStreamWrite = pTmp.OpenFile(BBFileMode.Create, BBFileAccess.ReadWrite))
                    {
                        if ((pXFATmp != null) && (pXFATmp.FileExists()))
                        {
                            docXfa = new Document(this.Documents, pXFATmp.FilePath, true, false);
                            docXfa.Initialize();
                            docXfa.DocCatalog.AcroForm.CopyDict(this);
                            docXfa.PublishToStream(pStreamWrite, isCompressed);
                        }
                        else
                        {
                            PublishData(pStreamWrite, isCompressed, pProgressID);
                        }
                        pStreamWrite.Flush();
                        m_oDocuments.DoDocPublishedBeforeCopy(this);

                        this.Documents.DoProgressDocSave(this, 0.1f, pProgressID);

                        DocumentSaveService.CacheTempToXml(pTmp, m_oFileSource);

                        //If we just published to the same file that we had already opened, then we need to copy it
                        if (bTransStarted)
                        {
                            m_oFileReadOnlyStream.SetLength(0);
                            m_oFileReadOnlyStream.Position = 0;
                            pStreamWrite.Position = 0;
                            pStreamWrite.CopyTo(m_oFileReadOnlyStream);
                            m_oFileReadOnlyStream.Flush();
                        }
                    }

                    if (!bTransStarted)
                    {
                        if ((pFileSource.FileExists())
                            && ((pFileSource.GetAttributes() & BBFileAttributes.Readonly) != 0))
                        {
                            pFileSource.SetAttributes(BBFileAttributes.Readonly, false);
                        }

                        pTmp.CopyFile(pFileSource, true);
                    }
                    this.Documents.DoProgressDocSave(this, 0.9f, pProgressID);

                    DocumentSaveService.DeleteTempFromXml(pTmp);
                }
                finally
                {
                    (docXfa)?.Close(false, true);
                    if ((pXFATmp != null) && (pXFATmp.FileExists()))
                    {
                        pXFATmp.DeleteFile();
                    }
                    m_oFileReadOnlyStream?.Dispose();
                    m_oFileReadOnlyStream = null;
                }
                //                     
                // delete temp file 
                //                     
                try
                {
                    pTmp.DeleteFile();
                }
                catch (UnauthorizedAccessException)
                {
                    int iTry = 0;
                    bool bExcep;
                    do
                    {
                        bExcep = false;
                        Thread.Sleep(333);
                        iTry += 333;
                        try
                        {
                            pTmp.DeleteFile();
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            bExcep = true;
                            if (iTry == 999)
                            {
                                PDFUtil.Report.Err(e);
                                return false;
                            }
                        }
                    } while ((iTry < 999) & bExcep);
                }

                //                     
                // close the file ... reopen + modify 
                //                     
                Open(pFileSource);
                Initialize(pOld);
                DoDocSaved();
                PackageAttachmentUpdate(true);
            }
            catch (UnauthorizedAccessException uex)
            {
                PDFUtil.Report.Err(uex);
                return false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBePublished, e);
                if ((m_oFileReadOnlyStream == null) && (m_oFileSource.FileExists()))
                {
                    ReOpenStream();
                }
                return false;
            }
            finally
            {
                this.Documents.DoProgressReset(this, pProgressID);

                ExitWriteLock();
            }
            return true;
        }

        internal DigitalSignature FindOldestSignature()
        {
            try
            {
                EnterReadLock();
                if (m_oDocCatalog.AcroForm == null)
                {
                    return null;
                }

                DigitalSignature oldestDigSignature = null;
                int oldestSignatureOffset = int.MaxValue;

                // Recursive search for signature fields;
                foreach (var sigField in (this.m_oDocCatalog.AcroForm.Fields.SelectMany((f) => f.EnumerateThisAndKids)).OfType<AcroFormFieldSignature>())
                {
                    int curSignatureOffset = sigField.SignatureXRef?.Index ?? int.MaxValue;
                    if (curSignatureOffset < oldestSignatureOffset)
                    {
                        oldestDigSignature = sigField.Signature;
                        oldestSignatureOffset = curSignatureOffset;
                    }
                }

                return oldestDigSignature;
            }
            finally
            {
                ExitReadLock();
            }
        }

        public List<int> GetRevisions()
        {
            if (DocSecurityFlags.CanRevert)
            {
                try
                {
                    List<RevisionItem> revisions = m_oTrailer.GetRevertList();
                    List<int> revNumbers = new List<int>();
                    foreach (RevisionItem revItem in revisions)
                    {
                        revNumbers.Add(revItem.RevNumber);
                    }

                    m_bRevertable = revNumbers.Count > 1 && !IsPackage;

                    return revNumbers;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }
            return new List<int>();
        }

        public bool RevertAsCopy(IFileSource fileSource, int pRevisionNumber)
        {
            if (m_bIsBusy || IsOpenShared)
            {
                return false;
            }

            try
            {
                m_bIsBusy = true;

                Stream pFileStream = fileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write);

                if (RevertData(pFileStream, pRevisionNumber) == false)
                {
                    pFileStream.Dispose();
                    fileSource.DeleteFile();
                    m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgErrorRevertingFile);
                    return false;
                }
                else
                {
                    pFileStream.Dispose();
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeReverted, e);
                return false;
            }
            finally
            {
                m_bIsBusy = false;
            }
            return true;
        }

        public bool RevertAs(string pFileName, int pRevisionNumber)
        {
            if (m_bIsBusy || this.IsOpenShared)
            {
                return false;
            }
            try
            {
                if (!DocSecurityFlags.CanRevert)
                {
                    return false;
                }
                m_bIsBusy = true;

                IFileSource pFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
                CheckFileAccess(pFileSource);

                using (Stream pStream = pFileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write))
                {
                    RemoteDetachSave();
                    DoDocSave();

                    if (RevertData(pStream, pRevisionNumber) == false)
                    {
                        pStream.Dispose();
                        pFileSource.DeleteFile();
                        m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgErrorRevertingFile);
                        return false;
                    }
                    else
                    {
                        m_oDocuments.DoDocPublishedBeforeCopy(this);
                    }
                }

                //
                // close the file ... reopen + modify 
                //
                Open(pFileSource.FilePath);
                Initialize();
                PackageAttachmentRelease();
                DoDocSaved();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                this.Documents.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeReverted, e);
                return false;
            }
            finally
            {
                m_bIsBusy = false;
            }
            return true;
        }

        public bool SaveAsText(List<int> pSelectedPages, Stream pStream, int pProgressID)
        {
            StreamWriter pStreamWriter = new StreamWriter(pStream);
            int iTotalPages = m_oDocCatalog.Pages.Count;

            if (pSelectedPages == null)
            {
                pSelectedPages = new List<int>(iTotalPages);
                for (int i = 0; i < iTotalPages; i++)
                {
                    pSelectedPages.Add(i);
                }
            }

            iTotalPages = pSelectedPages.Count;
            float fPer = (1.0f / iTotalPages);
            float progress = 0;
            for (int i = 0; i < iTotalPages; i++)
            {
                if (m_oDocCatalog == null)
                {
                    return false;
                }

                Page pPage = m_oDocCatalog.Pages[pSelectedPages[i]];

                if (pPage == null)
                {
                    return false;
                }

                bool bLast = i == (iTotalPages - 1);
                m_oDocuments.DoPageTextProtect(pPage);

                if (pPage.LoadText())
                {
                    DradeZa.Fonts.TextData.PDFTextData pTextData = pPage.TextData;
                    if (pTextData != null)
                    {
                        StringBuilder pStr = new StringBuilder();
                        bool bHyphenSoft = false;
                        for (APDFTextCommand pText = pTextData.FirstCommand; pText != null; pText = pText.Next)
                        {
                            bool bEOL = pText.EndOfLine;

                            foreach (DradeZa.Fonts.TextData.PDFTextChar pChar in pText.Chars)
                            {
                                if (bHyphenSoft && pChar.IsSpace)
                                {
                                    pStreamWriter.WriteLine(pStr.ToString());
                                    pStr.Length = 0;
                                    bHyphenSoft = false;
                                    continue;
                                }

                                if (pChar.IsEOL && pChar.IsHyphen && pStr.Length > 0)
                                {
                                    bHyphenSoft = true;
                                    continue;
                                }
                                else
                                {
                                    if (pChar.Unicode != "\0")
                                    {
                                        pStr.Append(pChar.Unicode);
                                        if (pChar.IsPhantomSpace)
                                        {
                                            if (bEOL && pChar == pText.Last)
                                            {
                                                bEOL = false;
                                            }
                                            pStr.Append(' ');
                                        }
                                    }
                                }
                            }

                            if (!bHyphenSoft && bEOL)
                            {
                                pStreamWriter.WriteLine(pStr.ToString());
                                pStr.Length = 0;
                            }
                        }

                        if (pStr.Length > 0)
                        {
                            pStreamWriter.Write(pStr.ToString());
                        }
                    }
                    pStreamWriter.Flush();
                    if (!bLast)
                    {
                        pStreamWriter.Write('\f');
                    }
                    pPage.UnloadText();
                }
                progress += fPer;
                m_oDocuments.DoProgressDocSave(this, progress, pProgressID);
            }

            m_oDocuments.DoPageTextProtect(null);

            return true;
        }

        public bool SaveAsText(List<int> pSelectedPages, String pFileName, int pProgressID)
        {
            try
            {
                string sExt = Path.GetExtension(pFileName).ToLower();
                if (sExt.Equals(".txt"))
                {
                    if (Path.GetDirectoryName(pFileName) == "")
                    {
                        return false;
                    }
                    IFileSource pFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
                    using (Stream pFileStream = pFileSource.CreateFile())
                    {
                        SaveAsText(pSelectedPages, pFileStream, pProgressID);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSavedAsText, e);
            }
            finally
            {
                m_oDocuments.DoProgressReset(this, pProgressID);
            }
            return false;
        }

        /// <summary>
        /// DONOT call this unless you want pdfa metadata created at current save (versus done when publishing ie exported).
        /// </summary>
        public bool SaveAsPDFA(String pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            try
            {
                m_bSavingPDFA = true;

                return SaveAs(pFileName, null, pSaveType, pProgressID);
            }
            finally
            {
                m_bSavingPDFA = false;
            }
        }

        /// <summary>
        /// Saves to a new path without reporting progress.
        /// </summary>
        public bool SaveAs(string pFileName, SaveTypeEnum pSaveType)
        {
            return SaveAs(pFileName, pSaveType, -1);
        }

        public bool SaveAs(string pFileName, SaveTypeEnum pSaveType, int pProgressID)
        {
            return SaveAs(pFileName, null, pSaveType, pProgressID);
        }

        public bool SaveAs(string pFileName, HashSet<string> pUserSet, SaveTypeEnum pSaveType, int pProgressID)
        {
            IFileSource pFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
            return SaveAs(pFileSource, pUserSet, pSaveType, pProgressID);
        }

        /// <summary>
        /// Save this document to a new path.
        /// </summary>
        public bool SaveAs(IFileSource pFileSource, HashSet<string> pUserSet, SaveTypeEnum pSaveType, int pProgressID)
        {
            if (m_bIsBusy || IsOpenShared || IsMipDocument)
            {
                return false;
            }

            try
            {
                m_bIsBusy = true;

                Boolean bRet = true;
                try
                {
                    m_bIsBusy = false;
                    if (!DocSecurityFlags.CanSave)
                    {
                        //We are trying to save a file that isn't from somewhere else so must be local
                        if ((!IsRemote && m_oDocumentSource == null) || !DocSecurityFlags.CanSaveAsRemote)
                        {
                            m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSavedPermDenied);
                            return false;
                        }
                    }
                }
                finally
                {
                    m_bIsBusy = true;
                }

                if (m_oFileSource.CompareTo(pFileSource) == 0)
                {
                    bRet = SavePrivate(m_oFileSource, pSaveType, pProgressID);
                }
                else
                {
                    IFileSource pTempFile = null;

                    //If we are currently remote, and the file that we are saving
                    //is under the currently opened one, then we will need to copy
                    //to temp file and swap the file source
                    if (m_oRemoteDocument != null)
                    {
                        try
                        {
                            m_bIsBusy = false;
                            m_oRemoteDocument.CommitMarkups(m_oRemoteDocument.Document, null);
                            RemoteDetachSave();
                            pTempFile = UtilitiesFactory.Worker.CreateFileSourceFactory().CreateTempFile();
                            m_oFileSource = pTempFile.Clone();

                            using (Stream pStreamWrite = pTempFile.OpenFile(BBFileMode.Create, BBFileAccess.Write))
                            {
                                m_oFileReadOnlyStream.Position = 0;
                                m_oFileReadOnlyStream.CopyTo(pStreamWrite);
                            }
                        }
                        finally
                        {
                            m_bIsBusy = true;
                        }
                    }

                    PackageAttachmentRelease();
                    //
                    // This includes local files that are not rooted
                    //
                    if ((m_oFileSource.GetDirectoryName() == "") && (!IsSigned))
                    {
                        return PublishAsPrivate(pFileSource, pSaveType, pProgressID);
                    }
                    else
                    {
                        bRet = SavePrivate(pFileSource, pSaveType, pProgressID);

                        if (pTempFile != null && pTempFile.FileExists())
                        {
                            pTempFile.DeleteFile();
                        }
                    }
                }

                return bRet;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                this.Documents.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved, e);
                return false;
            }
            finally
            {
                m_bIsBusy = false;
            }
        }

        public void ResetDirty()
        {
            DoDocSave();
            IsDirty = false;
            DoDocSaved();
        }

        internal void ReDirty()
        {
            if (IsRemote && m_oTrailer != null)
            {
                IsDirtyClearOverride();
                DoDocDirty();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return (m_oFileSource != null && m_oFileSource.FileExists()
                    && m_oFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly));
            }
        }

        private bool _isStudio;
        public bool IsStudio
        {
            get => _isStudio;
            set => _isStudio = value;
        }

        /// <summary>
        /// Saves without reporting progress.
        /// </summary>
        public bool Save(SaveTypeEnum pSaveType)
        {
            return Save(pSaveType, -1);
        }

        public bool Save(SaveTypeEnum pSaveType, int pProgressID)
        {
            if (m_bIsBusy || this.IsOpenShared)
            {
                return false;
            }

            try
            {
                m_bIsBusy = true;
                return (SavePrivate(m_oFileSource, pSaveType, pProgressID));
            }
            finally
            {
                m_bIsBusy = false;
            }
        }

        private bool SavePrivate(IFileSource pFileSource, SaveTypeEnum pSaveType, int pProgressID)
        {
            //track event if saved with incremental form.
            if (pSaveType == SaveTypeEnum.IncrimentalUpdate && EnableEventTracking)
            {
                UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.File, "MaintainRevisionsDocument");
            }

            try
            {
                EnterWriteLock();

                try
                {
                    m_bIsBusy = false;
                    bool isSameFileSrc = (m_oFileSource.CompareTo(pFileSource) == 0);
                    if ((isSameFileSrc && !DocSecurityFlags.CanSave) || (!isSameFileSrc && !DocSecurityFlags.CanSaveNoDMS))
                    {
                        m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSavedPermDenied);
                        return false;
                    }
                }
                finally
                {
                    m_bIsBusy = true;
                }

                if (IsRemote && m_oRemoteDocument.InterceptSaving)
                {
                    DoDocSave();

                    try
                    {
                        if (!m_oRemoteDocument.Post())
                        {
                            m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved);
                            return false;
                        }
                    }
                    catch (Exception exc)
                    {
                        m_oDocuments.DoError(exc.Message);
                        return false;
                    }

                    //                         
                    // clean the trailer (everything is written) 
                    //                         
                    if (m_oTrailer != null)
                        m_oTrailer.ResetDirty();

                    m_oDocuments.DoDocPublishedBeforeCopy(this);
                    PackageAttachmentRelease();

                    if (m_oDocumentSource != null)
                    {
                        m_oDocumentSource.UpdateForSave(m_oFileSource.FilePath);
                    }

                    DoDocSaved();
                }
                else
                {
                    if (pFileSource.FileExists() && pFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly))
                    {
                        m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved + " '" + pFileSource.FilePath + "' " + Properties.Resources.MsgIsReadOnly);
                        return false;
                    }

                    if (m_oDocCatalog != null)
                    {
                        AcroForm pAcroForm = m_oDocCatalog.AcroForm;
                        if (pAcroForm != null)
                        {
                            if (pAcroForm.IsXFAForm)
                            {
                                UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.File, pAcroForm.IsDynamicXFA ? "XFADynamicSaved" : "XFAStaticSaved");
                            }

                            if (pAcroForm.IsSignedAppendOnly)
                            {
                                pSaveType = SaveTypeEnum.IncrimentalUpdate;
                                UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.File, "MaintainRevisionsAcroForm");
                            }
                            //Cancel any validation routines while publishing
                            pAcroForm.CancelValidation();
                        }

                        if ((!m_bSavingPDFA) && (!string.IsNullOrEmpty(m_oDocCatalog.PDFArchiveFormat)))
                        {
                            // this is not a PDFA conversion save, delete PDFA metadata if any
                            m_oDocCatalog.DeleteMetadata();
                        }
                    }

                    //Only do the incremental stuff if we are opened to the same place we're saving or if we are saving over
                    if (m_oFileReadOnlyStream == null || !m_oFileSource.FileExists() || m_oDocSecurityHandlerNew != null || pSaveType != SaveTypeEnum.IncrimentalUpdate || m_bRedacted || m_bRebuilt)
                    {
                        m_bRedacted = false;
                        m_bRebuilt = false;
                        return PublishAsPrivate(pFileSource, pSaveType, pProgressID);
                    }

                    if (!m_oFileSource.Equals(pFileSource))
                    {
                        if (pFileSource.FileExists())
                        {
                            if ((pFileSource.GetAttributes() & BBFileAttributes.Readonly) != 0)
                            {
                                pFileSource.SetAttributes(BBFileAttributes.Readonly, false);
                            }

                            pFileSource.DeleteFile();
                        }

                        if (m_oFileSource.FileExists())
                        {
                            m_oFileSource.CopyFile(pFileSource, true);
                            pFileSource.SetAttributes(BBFileAttributes.Readonly | BBFileAttributes.Temporary, false);
                        }
                    }

                    IFileSource pXFATmp = null;
                    if (this.DocCatalog != null && this.DocCatalog.NeedsRendering)
                    {
                        pXFATmp = DocumentSaveService.CreateUniqueTempFile();
                        m_oFileSource.CopyFile(pXFATmp, true);
                    }

                    //These are things that will be copied into the file at save, so there is no
                    //reason to unlock/unsplice in case
                    if (m_oFileReadOnlyStream != null)
                    {
                        m_oFileReadOnlyStream.Dispose();  // if we are not saving to the same file source done with old stream?
                    }
                    m_oFileSource = pFileSource.Clone();
                    m_sBaseFileName = pFileSource.FilePath;

                    try
                    {
                        m_bIsSavingIncremental = true;

                        using (Stream pStreamReadWrite = PDFFileStreamWrapper.OpenReadWrite(m_oFileSource))
                        {
                            RemoteDetachSave();
                            PackageAttachmentSave(pSaveType, pProgressID); // in case of rename, create a new versions, to avoid overwritting original revision
                            Scene3DSave(pProgressID);
                            if (m_oDocumentSource != null)
                            {
                                m_oDocumentSource.UpdateForSave(pFileSource.FilePath);
                            }
                            DoDocSave();

                            pStreamReadWrite.Position = pStreamReadWrite.Length;

                            if (this.DocCatalog != null && this.DocCatalog.NeedsRendering)
                            {
                                SaveDataDynamicXFA(pStreamReadWrite, pXFATmp.FilePath, false, pProgressID);
                            }
                            else
                            {
                                SaveData(pStreamReadWrite, pProgressID);
                            }
                        }
                    }
                    finally
                    {
                        if (pXFATmp != null)
                        {
                            pXFATmp.DeleteFile();
                        }
                        m_bIsSavingIncremental = false;
                    }
                    
                    m_oDocuments.DoDocPublishedBeforeCopy(this);

                    if (m_oDocSecurityHandler != null)
                    {
                        if (m_oDocCatalog != null)
                        {
                            m_oDocCatalog.Pages.Unload();
                        }
                        DocSecurityManager pOld = m_oDocSecurityHandler;
                        Open(m_oFileSource.FilePath);
                        Initialize(pOld);
                    }
                    else
                    {
                        m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
                    }
                    DoDocSaved();
                    PackageAttachmentUpdate(true);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved, e);
                return false;
            }
            finally
            {
                ExitWriteLock();
            }
            return true;
        }

        public bool CopyTo(string pSaveDestFileName)
        {
            if (m_bIsBusy)
            {
                return false;
            }

            try
            {
                EnterWriteLock();

                m_bIsBusy = true;

                // incremental save not possible
                if (IsDirtyNoOverride)
                {
                    return false;
                }

                IFileSource pDestFileSrc = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pSaveDestFileName);

                // if they match, its a one file publish so do save
                if (m_oFileSource.CompareTo(pDestFileSrc) == 0)
                {
                    return true;
                }

                if (pDestFileSrc.FileExists())
                {
                    pDestFileSrc.SetAttributes(BBFileAttributes.Readonly, false);
                    pDestFileSrc.DeleteFile();
                }

                m_oFileSource.CopyFile(pDestFileSrc, true);
                DoDocSave();
                m_oFileSource = pDestFileSrc.Clone();
                m_sBaseFileName = pDestFileSrc.FilePath;
                pDestFileSrc.SetAttributes(BBFileAttributes.Readonly | BBFileAttributes.Temporary, false);

                if (m_oFileReadOnlyStream != null)
                {
                    m_oFileReadOnlyStream.Dispose();
                }
                m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);

                if (this.IsMipDocument)
                {
                    var decryptedStream = Documents.DoDecryptIfMipEncrypted(this, m_oFileReadOnlyStream);
                    m_oFileReadOnlyStream = new FileStreamThreadSafe(decryptedStream);
                }


                PackageAttachmentRelease();
                DoDocDirty();
                DoDocSaved();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved, e);
                return false;
            }
            finally
            {
                m_bIsBusy = false;

                ExitWriteLock();
            }

            return true;
        }

        public void ReleaseDocument()
        {
            Close(false);
        }

        internal void Close(bool pExiting, bool pClearTempFiles = true)
        {
            PackageAttachmentClose(pExiting);
            if (this.IsRemote)
            {
                this.m_oRemoteDocument.Close();
            }
            this.Reset(pExiting);
            this.CloseJavaScriptContext();
            if (m_oDocSecurityHandler != null)
            {
                m_oDocSecurityHandler.Close();
            }

            if (this.IsRemote)
            {
                m_oRemoteDocument.ClearDocument();
            }
            if (pClearTempFiles)
            {
                CleanupTempFiles();
                CleanupTempFolder();
            }
        }

        public void Activate()
        {
            if (m_oDocSecurityHandler != null)
            {
                m_oDocSecurityHandler.Activate();
            }
        }

        protected void Reset(bool pExiting)
        {
            // DO NOT empty the TMP since it may already be opened by other documents.
            try
            {
                if (IsRemote)
                {
                    // Close saves the data, as does LogOff, so its called before both.
                    switch (m_oRemoteDocument.Status)
                    {
                        case ARemoteDocument.StatusEnum.Closing:
                        case ARemoteDocument.StatusEnum.Closed:
                            break;
                        default:
                            m_oRemoteDocument.Status = ARemoteDocument.StatusEnum.Closed;
                            break;
                    }
                }

                MIProtectionDetails = null;


                if (m_oDocCatalog != null)
                {
                    m_oDocCatalog.Close();       // write the data?
                    if (!pExiting)
                    {
                        m_oDocCatalog.Dispose();
                    }

                    m_oDocCatalog = null;
                }

                if (m_oFileReadOnlyStream != null)
                {
                    m_oFileReadOnlyStream.Dispose();
                    m_oFileReadOnlyStream = null;
                }

                if (m_oJBIG2Catalog != null && m_oJBIG2Catalog.Any() && !pExiting)
                {
                    foreach (GlobalContext pGlobal in m_oJBIG2Catalog.Values)
                    {
                        pGlobal.Dispose();
                    }
                }

                ResetTransactions();

                m_oFileSource = null;
                m_sHeaderVersionTag = null;
                m_fVersion = 1.4f;
                m_sHeaderBinaryTag = null;

                m_oXRefList = null;
                m_oTrailer = null;

                m_oDocumentInfo = null;

                m_oDocSecurityHandler = null;
                m_oDocSecurityHandlerNew = null;
                m_bStackItemSet = false;
                m_oStackItemDocSecurityHandler = null;
                if (m_oUndoDocSecurityStack == null)
                {
                    m_oUndoDocSecurityStack = new Stack<DocSecurityManager>();
                }
                else
                {
                    m_oUndoDocSecurityStack.Clear();
                }
                if (m_oRedoDocSecurityStack == null)
                {
                    m_oRedoDocSecurityStack = new Stack<DocSecurityManager>();
                }
                else
                {
                    m_oRedoDocSecurityStack.Clear();
                }

                if (m_oFontCatalog != null)
                {
                    m_oFontCatalog.Dispose();
                }
                m_oFontCatalog = null;

                m_oLinearized = null;
                m_bRevertable = false;

                if (!pExiting)
                {
                    IsDirtyClearOverride();
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                //Opps failed to delete
                //completly behind us so we don't care
            }
        }

        private void ResetTransactions()
        {
            m_oDocTransStack = new Stack<DocumentTransaction>();
            m_oDocTrans = null;
            m_oRecovered3DTransactions = new Recovered3DTransactions();
        }

        public void DoDirtyUpdate(bool pForceRefresh)
        {
            if (m_oParentPackageDocument != null)
            {
                m_oParentPackageDocument.DoDirtyUpdate(this, pForceRefresh);
            }

            if (OnDocDirtyUpdate != null)
            {
                OnDocDirtyUpdate(this, IsDirty, pForceRefresh);
            }
        }

        public void DoCheckoutStateSet(bool pIsCheckoutStateChanged, bool pForceRefresh = false)
        {
            if (OnDocCheckoutStateSet != null)
            {
                OnDocCheckoutStateSet(this, pIsCheckoutStateChanged, pForceRefresh);
            }
        }

        public void DoXFARelayout(AnnotationWidget pAnnot)
        {
            if (OnDocXFARelayout != null)
            {
                OnDocXFARelayout(pAnnot);
            }
        }

        private void CheckUpdateSection()
        {
            CheckAcroFormInvalidate();

            if (!m_oTrailer.IsUpdateSection)
            {
                m_oTrailer = new Trailer(this, m_oTrailer);
                this.DoDocDirty();
            }
            else
            {
                if (!m_oTrailer.NeedsSaving)
                {
                    this.DoDocDirty();
                }
            }
        }

        #region IDocumentEditor Members

        PDFXRef IDocumentEditor.Edit(PDFArray pArray)
        {
            return this.Edit(pArray);
        }

        PDFXRef IDocumentEditor.Edit(PDFDictionary pDict)
        {
            return this.Edit(pDict);
        }

        PDFXRef IDocumentEditor.Edit(PDFXRefPtr pPtr)
        {
            return this.Edit(pPtr);
        }

        #endregion

        private readonly object m_oEditSyncRoot;
        internal PDFXRef Edit(PDFArray pArray)
        {
            if (pArray != null)
            {
                return Edit(pArray.PDFXRefPtrRoot);
            }
            return null;
        }

        internal PDFXRef Edit(PDFDictionary pDict)
        {
            if (pDict != null)
            {
                return Edit(pDict.PDFXRefPtrRoot);
            }
            return null;
        }

        internal PDFXRef Edit(PDFXRefPtr pPtr)
        {
            if (pPtr == null)
            {
                return null;
            }
            IsDirtyClearOverride();
            PDFXRef pXRef;
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
                pXRef = this.GetXRef(pPtr.Index);
                m_oTrailer.Edit(m_oDocTrans, pXRef, false);
            }
            return pXRef;
        }

        internal U3DDocumentTransactionItem Edit3D(Annotation3D annot3D, AU3DEditAction editAction)
        {
            IsDirtyClearOverride();

            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();

                if (m_oDocTrans != null)
                {
                    return m_oDocTrans.Add3DEditAction(editAction, annot3D.Scene);
                }
            }
            return null;
        }

        // edit doc marked as remote
        internal PDFXRef EditRemote(PDFArray pArray)
        {
            if (pArray != null)
            {
                return EditRemote(pArray.PDFXRefPtrRoot);
            }
            return null;
        }

        // edit doc marked as remote
        internal PDFXRef EditRemote(PDFDictionary pDict)
        {
            if (pDict != null)
            {
                return EditRemote(pDict.PDFXRefPtrRoot);
            }
            return null;
        }

        // edit doc marked as remote
        internal PDFXRef EditRemote(PDFXRefPtr pPtr)
        {
            IsDirtyClearOverride();

            if (pPtr == null)
            {
                return null;
            }
            PDFXRef pXRef;
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
                pXRef = this.GetXRef(pPtr.Index);
                m_oTrailer.Edit(IsRemote ? null : m_oDocTrans, pXRef, true);
            }
            return pXRef;
        }

        //add doc marked as remote
        internal PDFXRef AddRemote(PDFObject pObj)
        {
            IsDirtyClearOverride();

            if (pObj == null)
            {
                return null;
            }
            PDFXRef pXRef;
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
                pXRef = m_oTrailer.Add(IsRemote ? null : m_oDocTrans, pObj, true, true);
            }
            return pXRef;
        }

        internal PDFXRef Add(PDFObject pObj)
        {
            IsDirtyClearOverride();

            if (pObj == null)
            {
                return null;
            }
            PDFXRef pXRef;
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
                pXRef = m_oTrailer.Add(m_oDocTrans, pObj);
            }
            return pXRef;
        }

        internal PDFXRef Add(PDFObject pObj, bool pAllowCompression)
        {
            IsDirtyClearOverride();

            PDFXRef pXRef;
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
                pXRef = m_oTrailer.Add(m_oDocTrans, pObj, pAllowCompression, false);
            }
            return pXRef;
        }

        internal Boolean AddReplaceData(PDFXRef pXRef, PDFObject pObj)
        {
            if (pXRef.ReplaceData(pObj))
            {
                if (m_oDocTrans != null)
                {
                    return m_oDocTrans.TransItemAddReplaceData(pXRef);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is a per level look up that recursively deletes all the objects in the tree
        /// deleting ounly the things that are pointers
        /// </summary>
        internal void DeleteTreeLookup(PDFObject pObj)
        {
            IsDirtyClearOverride();

            if (pObj is PDFXRefPtr)
            {
                this.DeleteTree(this.GetXRefItem(pObj));
                this.Delete(pObj as PDFXRefPtr);
            }
            else
            {
                this.DeleteTree(pObj);
            }
        }

        internal void DeleteTree(PDFObject pObj)
        {
            IsDirtyClearOverride();

            if (pObj is PDFArray)
            {
                foreach (PDFObject pValue in pObj as PDFArray)
                {
                    this.DeleteTree(pValue);
                }
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary pDict = pObj as PDFDictionary;
                foreach (string pKey in pDict.GetKeys())
                {
                    this.DeleteTree(pDict[pKey]);
                }
            }
            else if ((pObj is PDFXRefPtr))
            {
                this.Delete(pObj as PDFXRefPtr);
            }
        }

        internal void Delete(PDFXRefPtr pXRefPtr)
        {
            IsDirtyClearOverride();

            PDFXRef pXRef = m_oXRefList[pXRefPtr.Index];
            if (pXRef != null)
            {
                this.Delete(pXRef);
            }
        }

        internal void Delete(PDFXRef pXRef)
        {
            IsDirtyClearOverride();
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
                m_oTrailer.Delete(m_oDocTrans, pXRef);
            }
        }

        public Boolean InTransaction
        {
            get
            {
                return (m_oDocTrans != null);
            }
        }

        public DocumentTransaction TransactionStartRepair()
        {
            return TransactionStart("*", null, DocTransRebuildEnum.none, null, true);
        }

        public DocumentTransaction TransactionStart(string pText)
        {
            return TransactionStart(pText, null, DocTransRebuildEnum.none, null, false);
        }

        public DocumentTransaction TransactionStart(string pText, DocTransRebuildEnum peTransRebuildType, object pPagePos = null)
        {
            return TransactionStart(pText, null, peTransRebuildType, pPagePos, false);
        }

        public DocumentTransaction TransactionStart(string pText, string imageName, DocTransRebuildEnum peTransRebuildType, object pPagePos, bool pRepairTransaction = false)
        {
            if (this.IsTemp)
            {
                return null;
            }
            Boolean isTransStarting = false;
            lock (m_oEditSyncRoot)
            {
                string sStr = pText;
                if (!string.IsNullOrEmpty(pText))
                {
                    StringBuilder pMask = new StringBuilder();
                    StringBuilder pNonMask = new StringBuilder();

                    //mask out any revu style formatted strings.
                    bool bInSubstitution = false;
                    int iPercentCount = 0;
                    foreach (Char sChar in pText)
                    {
                        if (sChar == '%')
                        {
                            iPercentCount++;
                            if (iPercentCount == 2)
                            {
                                bInSubstitution = !bInSubstitution;
                                if (bInSubstitution)
                                {
                                    pMask.Append("xxx");
                                }
                            }
                        }
                        else
                        {
                            if (iPercentCount == 1)
                            {
                                pMask.Append("%");
                                pNonMask.Append("%");
                            }
                            iPercentCount = 0;

                            if (bInSubstitution == false)
                            {
                                pMask.Append(sChar);
                            }
                            pNonMask.Append(sChar);
                        }
                    }
                    sStr = pMask.ToString();
                    pText = pNonMask.ToString();
                }

                PDFUtil.Report.DebugExtended(string.Format("{0}Transaction.Start", string.Empty.PadLeft(m_oDocTransStack.Count * 2, ' ')), (sStr ?? string.Empty));
                DocumentTransaction pNewTrans = DocumentTransaction.StartTransaction(this, pText, imageName, peTransRebuildType, pPagePos, pRepairTransaction);
                if (!m_bStackItemSet && (peTransRebuildType & DocTransRebuildEnum.security) == DocTransRebuildEnum.security)
                {
                    m_bStackItemSet = true;
                    if (m_oDocSecurityHandlerNew != null)
                    {
                        m_oStackItemDocSecurityHandler = m_oDocSecurityHandlerNew.Clone(this);
                    }
                }
                m_oDocTrans = pNewTrans;
                isTransStarting = m_oDocTransStack.Count == 0;
                m_oDocTransStack.Push(m_oDocTrans);
            }
            if (isTransStarting)
            {
                m_oDocuments.DoDocTransStart(this, m_oDocTrans);
            }

            return m_oDocTrans;
        }

        public void TransactionEnd(string pText, string imageName)
        {
            lock (m_oEditSyncRoot)
            {
                if (m_oDocTrans != null)
                {
                    if (m_oDocTransStack.Count == 1)
                    {
                        m_oDocTrans.Text = pText;
                        m_oDocTrans.TransactionImageName = imageName;
                    }
                    TransactionEnd();
                }
            }
        }

        public void TransactionEnd()
        {
            lock (m_oEditSyncRoot)
            {
                if (m_oDocTrans == null)
                {
                    return;
                }

                DocumentTransaction pChildTrans = null;
                if (m_oDocTransStack.Count > 0)
                {
                    pChildTrans = m_oDocTransStack.Pop();
                }

                PDFUtil.Report.DebugExtended(string.Format("{0}Transaction.End", string.Empty.PadLeft(m_oDocTransStack.Count * 2, ' ')), string.Empty);

                if (m_oDocTransStack.Count == 0)
                {
                    if (m_oDocTrans.ContainsActions())
                    {
                        m_oDocuments.DoDocTransEnd(this, m_oDocTrans);
                        m_oDocTrans.EndTransaction();

                        if (m_bStackItemSet)
                        {
                            m_oUndoDocSecurityStack.Push(m_oStackItemDocSecurityHandler);
                        }
                    }
                    else
                    {
                        m_oDocuments.DoDocTransCancel(this, m_oDocTrans);
                    }

                    m_bStackItemSet = false;
                    m_oStackItemDocSecurityHandler = null;
                  
                    m_oDocTrans = null;
                }
                else
                {
                    m_oDocTrans = m_oDocTransStack.Peek();
                    if (pChildTrans != null && pChildTrans.ContainsActions())
                    {
                        m_oDocTrans.EndChild(pChildTrans);
                    }

                }
            }
        }


        public string TransactionText
        {
            get
            {
                if (m_oDocTrans != null)
                {
                    return m_oDocTrans.Text;
                }
                return null;
            }
        }

        private delegate DocTransRebuildEnum TranactionCancelHandler(Boolean pEndUndo);

        public DocTransRebuildEnum TransactionCancelInvoke(Mirilix.Core.Utilities.IMainThreadInvoker pInvokeFrom, bool pEndUndo = true)
        {
            if (pInvokeFrom.InvokeRequired)
            {
                return (DocTransRebuildEnum)pInvokeFrom.Invoke(new TranactionCancelHandler(this.TransactionCancel), new object[] { pEndUndo });
            }
            return this.TransactionCancel(pEndUndo);
        }

        public DocTransRebuildEnum TransactionCancel(bool pEndUndo)
        {
            DocTransRebuildEnum ret = DocTransRebuildEnum.doc;
            try
            {        
                m_bIsInUndoRedo = true;
                if (m_oDocTrans != null)
                {
                    bool isDirty = this.IsDirty;
                    lock (m_oEditSyncRoot)
                    {
                        PDFUtil.Report.DebugExtended("Transaction.Cancel", (m_oDocTrans.Text ?? string.Empty));
                        if (m_oDocTransStack.Count > 0)
                        {
                            m_oDocTransStack.Pop();
                        }
                        
                        if (m_oDocTransStack.Count == 0)
                        {
                            m_oDocuments.DoDocTransCancel(this, m_oDocTrans);
                            if (pEndUndo)
                            {
                                m_oDocTrans.EndTransaction();
                                ret = m_oDocTrans.Undo();
                            }
                            m_oDocTrans = null;
                        }
                        else 
                        {
                            if (pEndUndo && m_oDocTrans.ContainsActions())
                            {
                                m_oDocTrans.EndTransaction();
                                ret = m_oDocTrans.Undo();
                            }
                            m_oDocTrans = m_oDocTransStack.Peek();
                        }
                    }
                    if (this.IsDirty != isDirty)
                    {
                        DoDirtyUpdate(true);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                m_bIsInUndoRedo = false;
            }
            return ret;
        }


        internal void DoDocDirty()
        {
            if (m_oParentPackageDocument != null)
            {
                m_oParentPackageDocument.DoDocDirty(this);
            }
            if (OnDocDirty != null)
            {
                OnDocDirty(this);
            }
            m_oDocuments.DoDocDirty(this);
        }



        internal bool SkipSignatureValidation
        {
            get { return m_eAcroFormValidated == AcroformValidationState.Skip; }
        }

        internal void CheckAcroFormInvalidate()
        {
            if (m_eAcroFormValidated == AcroformValidationState.Validated && m_oDocCatalog != null)
            {
                m_eAcroFormValidated = AcroformValidationState.NotValidated;
                if (m_oDocCatalog.AcroForm != null)
                {
                    m_oDocCatalog.AcroForm.OnInvalidate();
                    m_oDocuments.DoAcroFormInvalidate(this);
                }
            }
        }

        internal void SetAcroFormValid()
        {
            m_eAcroFormValidated = AcroformValidationState.Validated;
        }

        private Boolean SaveData(Stream pStream, int pProgressID)
        {
            return SaveData(pStream, false, pProgressID);
        }

        private Boolean SaveDataDynamicXFA(Stream pStream, String tempFileName, Boolean pCheckUpdateMetadata, int pProgressID)
        {
            Document docXfa = null;
            try
            {
                docXfa = new Document(this.Documents, tempFileName, true, false);
                docXfa.Initialize();
                
                if (docXfa.m_oDocumentInfo != null)
                {
                    docXfa.m_oDocumentInfo.SetModDate(DateTime.Now);
                }

                if (pCheckUpdateMetadata)
                {
                    docXfa.m_oDocCatalog.UpdatePDFAMetadata();
                }
                docXfa.DocCatalog.AcroForm.CopyDict(this);

                docXfa.m_oTrailer.SaveData(pStream, docXfa.m_oDocSecurityHandler, docXfa.m_oXRefList, pProgressID);
                docXfa.m_oTrailer.Save(pStream);
                docXfa.m_oDocumentInfo = new DocumentInfo(this, m_oTrailer.Information);
                Documents.DoPropertyChanged(this, this, "DocumentInfo");
            }
            finally
            {
                docXfa?.Close(false, true);
                m_oDocuments.DoProgressReset(this, pProgressID);
                m_oTrailer.ResetDirty();
            }

            return true;
        }

        private Boolean SaveData(Stream pStream, Boolean pCheckUpdateMetadata, int pProgressID)
        {
            try
            {
                if (m_oDocumentInfo != null)
                {
                    m_oDocumentInfo.SetModDate(DateTime.Now);
                    //don't overwite locale if its already there, otherwise save it, if not already there.
                    if (APreferences.Keg.SaveLocale && !m_oDocumentInfo.ContainsKey("Locale"))
                    {
                        m_oDocumentInfo.SetInfo("Locale", LocalizationUtil.CurrentLanguage.ShortCode);
                    }

                }

                if (pCheckUpdateMetadata)
                {
                    m_oDocCatalog.UpdatePDFAMetadata();
                }

                m_oTrailer.SaveData(pStream, m_oDocSecurityHandler, m_oXRefList, pProgressID);
                m_oTrailer.Save(pStream);
                m_oDocumentInfo = new DocumentInfo(this, m_oTrailer.Information);
                Documents.DoPropertyChanged(this, this, "DocumentInfo");

            }
            finally
            {
                m_oDocuments.DoProgressReset(this, pProgressID);
            }

            return true;
        }

        internal bool PublishToStream(Stream pStream, bool pCompress)
        {
            return PublishData(pStream, pCompress, -1);
        }

        private Boolean PublishData(Stream pStream, Boolean pCompress, int pProgressID)
        {
            return PublishData(pStream, pCompress, false, pProgressID);
        }

        private Boolean PublishData(Stream pStream, Boolean pCompress, Boolean pCheckUpdateMetadata, int pProgressID)
        {
            try
            {
                m_bIsInUndoRedo = true;

                m_oTrailer = new Trailer(this, m_oTrailer, m_oXRefList.XRefData, pCompress);

                if (m_bSavingPDFA)
                {
                    m_oTrailer.ClearXRefStream();
                }

                if (m_oDocumentInfo != null)
                {
                    m_oDocumentInfo.SetModDate(DateTime.Now);
                    //don't overwite locale if its already there, otherwise save it, if not already there.
                    if (APreferences.Keg.SaveLocale && !m_oDocumentInfo.ContainsKey("Locale"))
                    {
                        m_oDocumentInfo.SetInfo("Locale", LocalizationUtil.CurrentLanguage.ShortCode);
                    }

                }

                if (pCheckUpdateMetadata)
                {
                    m_oDocCatalog.UpdatePDFAMetadata();
                }

                PDFObject.WriteLine(pStream, m_sHeaderVersionTag);

                if (m_bSavingPDFA)
                {
                    PDFObject.WriteLine(pStream, Document.NOT_LINEARIZED);
                }
                else if (m_sHeaderBinaryTag != null)
                {
                    PDFObject.WriteLine(pStream, m_sHeaderBinaryTag);
                }

                if (m_oDocSecurityHandlerNew == null)
                {
                    m_oDocSecurityHandlerNew = m_oDocSecurityHandler;
                }
                else if (m_oDocSecurityHandlerNew.SecurityHandler is SecurityHandlerStandard && (m_oDocSecurityHandlerNew.SecurityHandler as SecurityHandlerStandard).ArePasswordsEmpty)
                {
                    m_oDocSecurityHandlerNew = null;
                    m_oTrailer.SetEncryption(null);
                }

                m_oTrailer.SaveData(pStream, m_oDocSecurityHandler, m_oDocSecurityHandlerNew, m_oXRefList, pProgressID);

                m_oTrailer.Save(pStream);
            }
            finally
            {
                m_bIsInUndoRedo = false;
                m_oDocuments.DoProgressReset(this, pProgressID);
            }

            return true;
        }

        private Boolean RevertData(Stream pStream, int pRevNumber)
        {
            List<RevisionItem> revisions = this.m_oTrailer.GetRevertList();

            RevisionItem pRevItem = null;
            foreach (RevisionItem revItem in revisions)
            {
                if (revItem.RevNumber == pRevNumber)
                {
                    pRevItem = revItem;
                    break;
                }
            }
            if (pRevItem == null)
            {
                return false;
            }

            //Grab the end position of the revision
            long lEnd = pRevItem.CurrentTrailer.EndPosision;

            //Copy up to end position to new file
            byte[] buffer = new byte[BLOCK_SIZE];

            m_oFileReadOnlyStream.Position = 0;
            for (int pos = 0, iRead = -1; pos < lEnd && iRead != 0; pos += iRead)
            {
                iRead = (int)(lEnd - pos > BLOCK_SIZE ? BLOCK_SIZE : (lEnd - pos));
                iRead = m_oFileReadOnlyStream.Read(buffer, 0, iRead);
                pStream.Write(buffer, 0, iRead);
            }
            return true;
        }

        internal static Boolean IsPDF(String pFileName)
        {
            using (Stream stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName)
                .OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.ReadWrite))
            {
                String s = PDFObject.ReadLine(stream);
                s = s.Trim();
                if (s.StartsWith(HEADER_PDF_STAR))
                {
                    return true;
                }
                if (PDFFileStreamWrapper.Create(stream, false) != null)
                {
                    return true;
                }
            }
            return false;
        }

        private Boolean ReadHeader()
        {
            try
            {
                m_sHeaderVersionTag = PDFObject.ReadLine(m_oFileReadOnlyStream);
                m_sHeaderVersionTag = m_sHeaderVersionTag.Trim();
                if (!m_sHeaderVersionTag.StartsWith(HEADER_PDF_STAR))
                {
                    // see if we are base64 encoded? "%PDF-"
                    Stream pStream = PDFFileStreamWrapper.Create(m_oFileReadOnlyStream, false);
                    if (pStream == null)
                    {
                        return false;
                    }
                    m_oFileReadOnlyStream = pStream;

                    m_sHeaderVersionTag = PDFObject.ReadLine(m_oFileReadOnlyStream);
                    m_sHeaderVersionTag = m_sHeaderVersionTag.Trim();
                }

                int iHead = m_sHeaderVersionTag.IndexOf('%');
                if (iHead > 0)
                {
                    m_sHeaderVersionTag = m_sHeaderVersionTag.Substring(iHead);
                }
                m_sHeaderBinaryTag = null;

                switch (m_sHeaderVersionTag)
                {
                    case Document.HEADER_PDF_1_0:
                        m_fVersion = 1;
                        break;
                    case Document.HEADER_PDF_1_1:
                        m_fVersion = 1.1f;
                        break;
                    case Document.HEADER_PDF_1_2:
                        m_fVersion = 1.2f;
                        break;
                    case Document.HEADER_PDF_1_3:
                        m_fVersion = 1.3f;
                        break;
                    case Document.HEADER_PDF_1_4:
                        m_fVersion = 1.4f;
                        break;
                    case Document.HEADER_PDF_1_5:
                        m_fVersion = 1.5f;
                        break;
                    case Document.HEADER_PDF_1_6:
                        m_fVersion = 1.6f;
                        break;
                    case Document.HEADER_PDF_1_7:
                        m_fVersion = 1.7f;
                        break;
                    default:
                        if (!m_sHeaderVersionTag.StartsWith(HEADER_PDF_STAR))
                        {
                            return false;
                        }
                        else
                        {
                            m_fVersion = 1.4f;
                        }
                        break;
                }

                Boolean isDonePreProcess = false;
                long lPos = 0;
                do
                {
                    lPos = m_oFileReadOnlyStream.Position;
                    String str = PDFObject.ReadLine(m_oFileReadOnlyStream);
                    if (str != null && str.StartsWith("%"))
                    {
                        m_sHeaderBinaryTag = str;
                    }
                    else if (str != null && str.Trim().Length == 0)
                    {
                        continue;
                    }
                    else
                    {
                        m_oFileReadOnlyStream.Position = lPos;
                        isDonePreProcess = true;
                    }
                } while (!isDonePreProcess);

                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        private void ParseData()
        {
            m_oXRefList = new XRefList(this);
            m_oFontCatalog = new FontCatalog(this);
            m_oJBIG2Catalog = null;
            m_oLinearized = null;

            if (!ReadHeader())
            {
                ThrowInvalidPDF(1);
            }

            try
            {
                if (m_sHeaderBinaryTag == Document.LINEARIZED)
                {
                    PDFObject pValue = PDFXRef.GetObject(m_oFileReadOnlyStream, (int)m_oFileReadOnlyStream.Position);
                    m_oLinearized = DocLinearized.ParseLinearized(this, pValue);
                    if (IsLinearizedValid)
                    {
                        m_oTrailer = new Trailer(this, (int)m_oFileReadOnlyStream.Position);
                    }
                }
            }
            catch (ArgumentException e)
            {
                PDFUtil.Report.Err(e);
            }

            try
            {
                if (m_oTrailer == null)
                {
                    m_oTrailer = new Trailer(this);
                }
                m_bRevertable = m_oTrailer.InitXRefList(m_oXRefList, -1, true) > 1 && !this.IsLinearizedValid;
                m_oXRefList.Normalize();
                m_oTrailer.PostInitialize(true);
                
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                PDFUtil.Report.Msg("Attempting to rebuild PDF!");
                try
                {
                    RebuildPDF pRebuild = RebuildPDF.Rebuild(this);
                    if (pRebuild != null)
                    {
                        m_oTrailer = new Trailer(pRebuild);
                        m_bRevertable = m_oTrailer.InitXRefList(m_oXRefList, -1, true) > 1 && !this.IsLinearizedValid;
                        m_oXRefList.Normalize();
                        m_bRebuilt = true;
                        m_oTrailer.CheckRoot();
                        if (m_oFileReadOnlyStream is PDFFileStreamWrapper)
                        {
                            (m_oFileReadOnlyStream as PDFFileStreamWrapper).ResetOffset();
                        }
                    }
                    else
                    {
                        ThrowInvalidPDF(2);
                    }
                }
                catch (Exception exception)
                {
                    PDFUtil.Report.Err(exception);
                    ThrowInvalidPDF(2);
                }
            }

            try
            {
                if (m_oTrailer.Encryption != null)
                {
                    m_oDocSecurityHandler = new DocSecurityManager(this);
                    m_oDocSecurityHandler.Initialize();
                }
                else
                {
                    m_oDocSecurityHandler = null;
                }

                PDFDictionary pRoot = GetXRefItem(m_oTrailer.Root) as PDFDictionary;
                m_oDocCatalog = new DocCatalog(this, pRoot);
                m_oAnnotations = new DocumentAnnotations(this);                
            }
            catch (Exception exc)
            {
                string unsupportedHandler = null;
                if (m_oDocSecurityHandler != null && m_oDocSecurityHandler.SecurityHandler != null)
                {
                    unsupportedHandler = m_oDocSecurityHandler.SecurityHandler.ExceptionKey;
                }

                var unsupportedException = exc as PDFUnsupportedEncryptionException;
                if (unsupportedException != null)
                {
                    // We won't be able to rebuild because of encryption
                    ThrowInvalidPDF(20, pMessage:unsupportedException.Message);          // Unsupported filter / security handler.
                }


                if (!m_bRebuilt)
                {
                    if (unsupportedHandler == null || exc.Message != unsupportedHandler)
                    {
                        PDFUtil.Report.ErrSilent(exc);
                        PDFUtil.Report.Msg("Attempting to rebuild PDF!");
                        try
                        {
                            RebuildPDF pRebuild = RebuildPDF.Rebuild(this);
                            if (pRebuild != null)
                            {
                                m_oTrailer = new Trailer(pRebuild);
                                m_oXRefList.ClearObjPosList();
                                m_bRevertable = m_oTrailer.InitXRefList(m_oXRefList, -1, true) > 1 && !this.IsLinearizedValid;
                                m_oXRefList.Normalize();
                                m_bRebuilt = true;
                                m_oTrailer.CheckRoot();
                                if (m_oFileReadOnlyStream is PDFFileStreamWrapper)
                                {
                                    (m_oFileReadOnlyStream as PDFFileStreamWrapper).ResetOffset();
                                }

                                if (m_oTrailer.Encryption != null)
                                {
                                    m_oDocSecurityHandler = new DocSecurityManager(this);
                                    m_oDocSecurityHandler.Initialize();
                                }
                                else
                                {
                                    m_oDocSecurityHandler = null;
                                }
                                PDFDictionary pRoot = GetXRefItem(m_oTrailer.Root) as PDFDictionary;
                                m_oDocCatalog = new DocCatalog(this, pRoot);
                                m_oAnnotations = new DocumentAnnotations(this);
                            }
                            else
                            {
                                ThrowInvalidPDF(2);
                            }
                        }
                        catch (Exception e)
                        {
                            PDFUtil.Report.Err(e);
                            ThrowInvalidPDF(2);
                        }
                        return;
                    }
                }
                int errorCode = 2;
                if ((exc.Message==unsupportedHandler))
                {
                    errorCode = 10;
                }
                PDFUtil.Report.Err(exc);
                ThrowInvalidPDF(errorCode);
            }

            if (this.IsPackage)
            {
                m_bRevertable = false;//you cannot revert back to previous versions of packages (can't find embedded doc XREF pointers in earlier revisions)
            }

            DecryptDocStreamIfMipEncrypted();
        }

        private void DecryptDocStreamIfMipEncrypted()
        {
            if (IsMipDocument)
            {
                return;
            }
            try
            {
                var resultStream = Documents.DoDecryptIfMipEncrypted(this, m_oFileReadOnlyStream);
                if (!IsMipDocument)
                {
                    return; // nothing to decrypt
                }

                m_oFileReadOnlyStream = new FileStreamThreadSafe(resultStream);
                m_oTrailer = null;
                ParseData(); // reparse using decrypted stream

                //Clear MIP and security flags
                m_oDocSecurityFlagsBase = new DocSecurityFlags(this, PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32);

            }
            catch (Exception decryptException)
            {
                this.Close(false, true);
                throw;
            }
        }

        private void ThrowInvalidPDF(int errnum, IFileSource pFileSource = null, string pMessage=null)
        {
            string filter = m_oDocSecurityHandler?.Filter;

            if (pFileSource == null)
            {
                pFileSource = m_oFileSource;
            }

            string fileName = m_oFileSource?.GetFileName() ?? Path.GetFileName(m_sBaseFileName);
            if (m_oDocuments != null)
            {
                m_oDocuments.CloseOnError(this);
            }

            string errMsg = string.Empty;
            if (errnum == 10)
            {
                errMsg = string.IsNullOrWhiteSpace(pMessage) ? string.Format(Properties.Resources.ErrMsgFileOpenError, fileName) : pMessage;
            }
            else if (errnum == 20)
            {
                errMsg = string.IsNullOrWhiteSpace(pMessage) ? string.Format("{0} {1} [{2}]", Properties.Resources.ErrMsgFileIncompatible, Properties.Resources.ErrMsgEncryptedWithAnUnsupportedFilter, filter) : pMessage;
            }
            else
            {
                errMsg = string.IsNullOrWhiteSpace(pMessage) ? string.Format(Properties.Resources.ErrMsgErrorOpeningFileContactSupport.Replace("\\r\\n", "\r\n"), errnum.ToString(), fileName) : pMessage;
            }

            throw new PDFFileFormateException(errMsg, errnum);
        }


        #region Post XRef ReBuild Initialization

        internal void Initialize(CancellationToken pCancellationToken = default)
        {
            Initialize(null, pCancellationToken);
        }

        public bool HasSignatures()
        {
            var dict = GetXRefItem(m_oDocCatalog.PDFXRefPtr) as PDFDictionary;
            if (dict != null)
            {
                var form = dict["AcroForm"];
                if (form != null)
                {
                    var formDict = GetXRefItem(form) as PDFDictionary;
                    if (formDict != null)
                    {
                        return FormFactory.CreateForm(this, formDict).Fields.SelectMany(f => f.EnumerateThisAndKids).Any(f => f is AcroFormFieldSignature);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Initializes the document for after it has been read/parse
        /// </summary>
        private void Initialize(DocSecurityManager pOldSecurityHandler, CancellationToken pCancellationToken = default)
        {
            try
            {
                if (m_oDocSecurityHandler != null && pOldSecurityHandler != null && m_oDocSecurityHandler.SecurityHandler is SecurityHandlerStandard && pOldSecurityHandler.SecurityHandler is SecurityHandlerStandard)
                {
                    SecurityHandlerStandard pNewHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                    SecurityHandlerStandard pOldHandler = pOldSecurityHandler.SecurityHandler as SecurityHandlerStandard;

                    pNewHandler.Authenticate(pOldHandler);
                }

                m_oDocumentInfo = new DocumentInfo(this, m_oTrailer.Information);
                Documents.DoPropertyChanged(this, this, "DocumentInfo");
                m_oDocCatalog.LoadData(pCancellationToken);

                //Some files open a XFA doc and immediately set document dirty
                //so we'll reset the dirty flag after the file is opened.
                if (m_oDocCatalog.AcroForm != null && m_oDocCatalog.AcroForm.IsXFAForm)
                {
                    IsDirty = false;
                }

                if(m_oDocCatalog.Pages.Count == 0)
                {
                    IFileSource fileSource = m_oFileSource.Clone();
                    Close(false);
                    ThrowInvalidPDF(2, fileSource);
                }
            }
            catch (Exception e)
            {
                if (this.m_bRebuilt)
                {
                    if (m_oDocCatalog?.AcroForm?.IsDynamicXFA == true)
                    {
                        UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.File,  DocCatalog.NeedsRendering ? "XFADynamicOpenFailed" : "XFAStaticOpenFailed");    
                    }

                    ThrowInvalidPDF(2);
                }

                PDFUtil.Report.ErrSilent(e);
                PDFUtil.Report.Msg("Attempting to rebuild PDF!");
                try
                {
                    RebuildPDF pRebuild = RebuildPDF.Rebuild(this);

                    if (pRebuild != null)
                    {
                        m_oTrailer = new Trailer(pRebuild);

                        m_bRevertable = m_oTrailer.InitXRefList(m_oXRefList, -1, true) > 1 && !this.IsLinearizedValid;
                        m_oXRefList.Normalize();
                        m_oTrailer.CheckRoot();

                        m_bRebuilt = true;

                        if (m_oFileReadOnlyStream is PDFFileStreamWrapper)
                        {
                            (m_oFileReadOnlyStream as PDFFileStreamWrapper).ResetOffset();
                        }

                        if (m_oTrailer.Encryption != null)
                        {
                            m_oDocSecurityHandler = new DocSecurityManager(this);
                            m_oDocSecurityHandler.Initialize();
                        }
                        else
                        {
                            m_oDocSecurityHandler = null;
                        }

                        PDFDictionary pRoot = GetXRefItem(m_oTrailer.Root) as PDFDictionary;
                        m_oDocCatalog = new DocCatalog(this, pRoot);
                        m_oAnnotations = new DocumentAnnotations(this);
                        Initialize(pCancellationToken);
                        if (this.IsPackage)
                        {
                            m_bRevertable = false; //you cannot revert back to previous versions of packages (can't find embedded doc XREF pointers in earlier revisions)
                        }
                    }
                    else
                    {
                        ThrowInvalidPDF(2);
                    }
                }
                catch (Exception exception)
                {
                    PDFUtil.Report.Err(exception);
                    ThrowInvalidPDF(2);
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets up for recovery, such that any fauls are detected more quickly
        /// </summary>
        public void RecoverSetup()
        {
            lock (m_oEditSyncRoot)
            {
                CheckUpdateSection();
            }
        }

        /// <summary>
        /// Unloads all fonts ad reloads current catalog
        /// </summary>
        public void Rebuild()
        {
            try
            {
                EnterWriteLock();
                FontCatalog pOldFontCatalog = m_oFontCatalog;
                Dictionary<long, GlobalContext> pOldJBIG2Catalog = m_oJBIG2Catalog;
                m_oFontCatalog = new FontCatalog(this);
                m_oJBIG2Catalog = new Dictionary<long, GlobalContext>();
                if (m_oDocCatalog != null)
                {
                    if (m_oDocCatalog.Pages != null)
                    {
                        m_oDocCatalog.Pages.Unload();
                    }
                    m_oDocCatalog.Close();
                    m_oDocCatalog.Dispose();
                }
                m_oDocCatalog = null;
                pOldFontCatalog?.Dispose();
                if (pOldJBIG2Catalog != null)
                {
                    foreach (GlobalContext pGlobal in pOldJBIG2Catalog.Values)
                    {
                        pGlobal.Dispose();
                    }
                }
                PDFDictionary pRoot = GetXRefItem(m_oTrailer.Root) as PDFDictionary;
                m_oDocCatalog = new DocCatalog(this, pRoot);
                m_oAnnotations = new DocumentAnnotations(this);
                m_oDocCatalog.LoadData();
                GetRevisions();
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
            finally
            {
                ExitWriteLock();
            }
            m_oDocuments.DoDocRebuild(this);
        }

        /// <summary>
        /// Updates the document to point to the new document information dictionary
        /// </summary>
        internal void UpdateDocInfo(PDFXRef pXRef)
        {
            m_oTrailer.Information = pXRef.GetXRefPtr();
        }

        /// <summary>
        /// Returns the xrefdata object
        /// </summary>
        internal List<PDFXRef> XRefData
        {
            get
            {
                return m_oXRefList.XRefData;
            }
        }

        /// <summary>
        /// Return the XRefList object
        /// </summary>
        internal XRefList XRefList
        {
            get
            {
                return m_oXRefList;
            }
        }

        /// <summary>
        /// Returns the number of xrefs stored
        /// </summary>
        internal int XRefCount
        {
            get
            {
                return m_oXRefList.Count;
            }
        }

        /// <summary>
        /// Returns the PDFObject at the specified index point
        /// </summary>
        internal PDFObject GetXRefItem(PDFXRefPtr pXRefPtr)
        {
            try
            {
                if (pXRefPtr != null && m_oXRefList != null)
                {
                    PDFObject item = m_oXRefList.GetObjItemData(pXRefPtr, this.m_oFileReadOnlyStream);
                    //Decrypt if needed
                    if (m_oDocSecurityHandler != null)
                    {
                        PDFXRef pXRef = m_oXRefList.XRefData[pXRefPtr.Index];
                        // this if statement was added due to a bad decryption cycle issue, where
                        // we were decrypting the same object twice, though I dont think it will
                        // hurt for a run-away situation anyway
                        if (pXRef != null && !pXRef.Decrypted)
                        {
                            m_oDocSecurityHandler.TransformDecrypt(pXRef, item);
                        }
                    }
                    return item;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error accessing object!");
                m_oDocuments.DoDocError(this, e.Message);
            }
            return null;
        }

        PDFObject IXRefPtrResolver.GetXRefItem(PDFObject pObj)
        {
            return GetXRefItem(pObj);
        }

        PDFXRef IXRefPtrResolver.GetXRef(PDFXRefPtr pPtr)
        {
            return GetXRef(pPtr);
        }

        internal PDFObject GetXRefItem(PDFObject pObj)
        {
            if (pObj is PDFXRefPtr)
            {
                return GetXRefItem(pObj as PDFXRefPtr);
            }
            return pObj;
        }

        /// <summary>
        /// Returns the PDFObject at the specified index point
        /// </summary>
        internal PDFObject GetXRefItem(PDFXRef pXref)
        {
            try
            {
                if (pXref != null)
                {
                    PDFObject item = m_oXRefList.GetObjItemData(pXref.Index, this.m_oFileReadOnlyStream);
                    //Decrypt if needed
                    if (m_oDocSecurityHandler != null && !pXref.Decrypted)
                    {
                        m_oDocSecurityHandler.TransformDecrypt(pXref, item);
                    }
                    return item;
                }
            }
            catch (UnauthorizedAccessException ue)
            {
                PDFUtil.Report.Err(ue, "Unable to access object!");
                throw;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error accessing object!");
                m_oDocuments.DoDocError(this, e.Message);
            }
            return null;
        }

        internal void DocSecurityTransform(PDFXRef pXRef, PDFObject pObject)
        {
            try
            {
                if (m_oDocSecurityHandler != null && !pXRef.Decrypted)
                {
                    m_oDocSecurityHandler.TransformDecrypt(pXRef, pObject);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error transforming object!");
            }
        }

        /// <summary>
        /// Releases the object item data from memory, if its can be recovered
        /// </summary>
        /// <param name="pPDFObject"></param>
        internal void ReleaseXRefItem(PDFObject pPDFObject)
        {
            PDFXRefPtr pXRefPtr = pPDFObject.PDFXRefPtr;
            if (pXRefPtr != null)
            {
                m_oXRefList?.ReleaseObjItemData(pXRefPtr);
            }
        }

        internal PDFXRef GetXRef(int index)
        {
            return m_oXRefList[index];
        }

        internal PDFXRef GetXRef(PDFXRefPtr pXRefPtr)
        {
            if (pXRefPtr != null)
            {
                return m_oXRefList[pXRefPtr.Index];
            }
            return null;
        }

        internal string PDFHeader
        {
            get
            {
                return m_sHeaderVersionTag + "\n" + m_sHeaderBinaryTag;
            }
        }

        internal Trailer Trailer
        {
            get
            {
                return m_oTrailer;
            }
        }

        #region JBIG2
        internal void SetJBIG2Global(PDFXRefPtr pXrefPtr, GlobalContext pGlobal)
        {
            if (m_oJBIG2Catalog == null)
            {
                m_oJBIG2Catalog = new Dictionary<long, GlobalContext>();
            }

            long pHashCode = pXrefPtr.HashCode;
            m_oJBIG2Catalog[pHashCode] = pGlobal;
        }

        GlobalContext IXRefPtrResolver.GetJBIG2Global(PDFXRefPtr pXrefPtr)
        {
            return GetJBIG2Global(pXrefPtr);
        }

        /// <summary>
        /// Returns the JBIG2 Global Data Structure for the file
        /// </summary>
        internal GlobalContext GetJBIG2Global(PDFXRefPtr pXrefPtr)
        {
            if (m_oJBIG2Catalog == null)
            {
                m_oJBIG2Catalog = new Dictionary<long, GlobalContext>();
            }
            long pHashCode = pXrefPtr.HashCode;

            GlobalContext pGlobal = null;
            if (m_oJBIG2Catalog.TryGetValue(pHashCode, out pGlobal))
            {
                return pGlobal;
            }

            PDFStream pStream = GetXRefItem(pXrefPtr) as PDFStream;
            pStream.TrimToLength(this);
            //Catalog them so we don't load it twice
            pGlobal = new GlobalContext(pStream.DeCompress(this));
            SetJBIG2Global(pXrefPtr, pGlobal);

            return pGlobal;
        }
        #endregion

        #region Image Processor Stuff
        internal PDFXRef AddImage(DocObject pDocObject, PDFBitmap pPDFBmp, String pName, ImageTypeEnum pImageType)
        {
            PDFImage pImage = new PDFImage(pDocObject, pPDFBmp, pName, pImageType, false);
            return pImage.XRef;
        }

        internal PDFXRef AddImage(DocObject pDocObject, PDFBitmap pPDFBitmap, String pName, ImageTypeEnum pImageType, BBColor pMask)
        {
            return AddImage(pDocObject, pPDFBitmap, pName, pImageType, pMask, 0f);
        }

        internal PDFXRef AddImage(DocObject pDocObject, PDFBitmap pPDFBitmap, String pName, ImageTypeEnum pImageType, BBColor pMask, float pMaskTolerance)
        {
            PDFImage pImage = new PDFImage(pDocObject, pPDFBitmap, pName, pImageType, false);
            pImage.BuildColorMask(pMask, pMaskTolerance);
            return pImage.XRef;
        }

        internal PDFXRef AddImageMask(DocObject pDocObject, PDFBitmap pPDFBitmap, String pName, ImageTypeEnum pImageType)
        {
            PDFImage pImage = new PDFImage(pDocObject, pPDFBitmap, pName, pImageType, true);
            return pImage.XRef;
        }

        internal PDFXRef AddMaskedImage(DocObject pDocObject, PDFBitmap pPDFBitmap, String pName, ImageTypeEnum pImageType, PDFBitmap pMask)
        {
            PDFImage pImage = new PDFImage(pDocObject, pPDFBitmap, pName, pImageType, false);
            PDFImage pImageMask = new PDFImage(pDocObject, pMask, pName + "mask", ImageTypeEnum.BitmapMono, true);
            pImage.SetExplicitMask(pImageMask);
            return pImage.XRef;
        }

        internal PDFXRef AddSMaskedImage(DocObject pDocObject, PDFBitmap pPDFBitmap, String pName, ImageTypeEnum pImageType, PDFXRefPtr pMask)
        {
            PDFImage pImage = new PDFImage(pDocObject, pPDFBitmap, pName, pImageType, false);
            pImage.SetSoftMaskXRefPtr(pMask);
            return pImage.XRef;
        }
        #endregion

        public void SetScale(float pScale)
        {
            if (OnScaleChanged != null)
            {
                OnScaleChanged(this, pScale);
            }
        }

        public override string ToString()
        {
            return m_oFileSource.FilePath;
        }

        /// <summary>
        /// Is the document a signed, appendonly PDF, recall that check the cross reference table there
        /// </summary>
        public bool IsSigned
        {
            get
            {
                if (m_oDocCatalog == null || m_oDocCatalog.AcroForm == null)
                {
                    return false;
                }

                return m_oDocCatalog.AcroForm.IsSignedAppendOnly;
            }
        }

        internal bool Sign(ISigner pSigner, AcroFormFieldSignature pSignature, DigitalSignatureType pSignatureType,
                            SignatureAppearance pAppearance, String pLocation,
                            String pReason, String pContactInfo, int pProgressID, bool pValidateAfterSigning, int signatureSize = 0)
        {
            return Sign(pSigner, pSignature, pSignatureType, pAppearance, this.m_oFileSource.FilePath, pLocation, pReason, pContactInfo, pProgressID, pValidateAfterSigning, signatureSize);
        }

        internal bool Sign(ISigner pSigner, AcroFormFieldSignature pSignature, DigitalSignatureType pSignatureType, 
                            SignatureAppearance pAppearance, String pFileName, String pLocation,
                            String pReason, String pContactInfo, int pProgressID, bool pValidateAfterSigning, int signatureSize = 0)
        {
            if (m_bIsBusy || this.IsOpenShared)
            {
                return false;
            }
            AcroformValidationState prevAcroformState = m_eAcroFormValidated;
            try
            {
                Boolean bRet = true;

                bool isSigned = this.m_oDocCatalog.AcroForm.IsSignedAppendOnly;

                if (!pValidateAfterSigning)
                {
                    m_eAcroFormValidated = AcroformValidationState.Skip;
                }

                if (!DocSecurityFlags.CanFillFormFields)
                {
                    m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocDoesNotAllowDigitalSignatures);
                    return false;
                }

                if (m_oDocSecurityHandlerNew != null && this.IsSigned)
                {
                    m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocUnsavedSecuritySigningError);
                    return false;
                }
                if (m_bRedacted && this.IsSigned && m_oDocCatalog?.AcroForm?.IsXFAForm == false)
                {
                    m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocUnsavedRedactionsSigningError);
                    return false;
                }
                if (m_bRebuilt && this.IsSigned)
                {
                    m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocUnsavedRebuiltChanges);
                    return false;
                }
                if (IsRemote)
                {
                    m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocRemoteSigningNotSupported);
                    return false;
                }
                m_bIsBusy = true;

                m_bSavingPDFA = (m_oDocCatalog.PDFArchiveFormat != null); // if signing a PDFA doc, publish it as PDFA always

                bool isSignatureCreated = true;
                
                if (pSignature.BeginSign(pSigner, (Mirilix.Types.Core.Enums.DigitalSignatureType)pSignatureType, pAppearance, pLocation, pReason, pContactInfo, signatureSize))
                {
                    Boolean bNeedRebuild = this.m_oDocCatalog.AcroForm.SetNeedAppearancesOff();
                    if (!this.m_oDocCatalog.AcroForm.IsSignedAppendOnly || !this.m_oDocCatalog.AcroForm.IsSignedForm)
                    {
                        bNeedRebuild = true;
                        this.m_oDocCatalog.AcroForm.SigFlags = AcroForm.SigFlagsEnum.SignaturesExist | AcroForm.SigFlagsEnum.AppendOnly;
                    }

                    m_oDocCatalog.AcroForm.CancelValidation();

                    if (bNeedRebuild)
                    {
                        m_oDocCatalog.AcroForm.Rebuild();
                    }

                    IFileSource pFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);

                    if (m_oFileSource.CompareTo(pFileSource) != 0)
                    {
                        isSignatureCreated = false;

                        if (pFileSource.FileExists())
                        {
                            pFileSource.SetAttributes(BBFileAttributes.Readonly, false);
                            pFileSource.DeleteFile();
                        }
                    }
                    else if (m_oFileSource.FileExists())
                    {
                        if (m_oFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly))
                        {
                            pSignature.AbortSign();
                            m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved + " '" + m_oFileSource.FilePath + "' " + Properties.Resources.MsgIsReadOnly);
                            return false;
                        }
                    }

                    PackageAttachmentSave(SaveTypeEnum.Publish, pProgressID); // in case of rename, create a new versions, to avoid overwritting original revision
                    Scene3DSave(pProgressID);
                    DoDocSave();
                    
                    if (m_oFileReadOnlyStream == null || !m_oFileSource.FileExists() || m_oDocSecurityHandlerNew != null || !isSigned)
                    {
                        CheckFileAccess(pFileSource);

                        IFileSource pTmp = DocumentSaveService.CreateUniqueTempFile();
                        Stream pStreamWrite = pTmp.OpenFile(BBFileMode.Create, BBFileAccess.Write);
                        m_oDocCatalog.Pages.Unload();

                        DocSecurityManager pOld = (m_oDocSecurityHandlerNew ?? m_oDocSecurityHandler);

                        try
                        {
                            PublishData(pStreamWrite, IsCompressed, m_bSavingPDFA, pProgressID);
                            pSignature.EndSign(pSigner, pStreamWrite);
                            pStreamWrite.Flush();
                        }
                        catch
                        {
                            pStreamWrite.Dispose();
                            pTmp.DeleteFile();
                            throw;
                        }

                        m_oDocuments.DoDocPublishedBeforeCopy(this);
                        DocumentSaveService.CacheTempToXml(pTmp, m_oFileSource);
                        m_oFileReadOnlyStream?.Dispose();

                        using (Stream pStreamClient = pFileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write))
                        {
                            pStreamClient.SetLength(0);
                            pStreamWrite.Position = 0;
                            pStreamWrite.CopyTo(pStreamClient);
                            pStreamClient.Flush();
                        }

                        DocumentSaveService.DeleteTempFromXml(pTmp);
                        pStreamWrite.Dispose();
                        pTmp.DeleteFile();
                        Open(pFileSource.FilePath);
                        Initialize(pOld);
                    }
                    else
                    {
                        m_oFileReadOnlyStream?.Dispose();

                        if (m_oFileSource.CompareTo(pFileSource) != 0 && m_oFileSource.FileExists())
                        {
                            m_oFileSource.CopyFile(pFileSource, true);
                            pFileSource.SetAttributes(BBFileAttributes.Readonly | BBFileAttributes.Temporary, false);
                        }

                        using (Stream pStreamClient = PDFFileStreamWrapper.OpenOrCreateReadWrite(pFileSource))
                        {
                            pStreamClient.Position = pStreamClient.Length;
                            SaveData(pStreamClient, m_bSavingPDFA, pProgressID);
                            pSignature.EndSign(pSigner, pStreamClient);
                        }

                        m_oDocuments.DoDocPublishedBeforeCopy(this);
                        ResetTransactions();

                        m_oFileSource = pFileSource.Clone();
                        m_sBaseFileName = pFileSource.FilePath;
                        m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
                    }

                    m_bRedacted = false;

                    if (!isSignatureCreated)
                    {
                        PackageAttachmentRelease();
                    }
                    DoDocSaved();
                    if (isSignatureCreated)
                    {
                        PackageAttachmentUpdate(true);
                    }
                    return bRet;
                }
            }
            catch (Exception e)
            {
                pSignature.AbortSign();
                m_oFileReadOnlyStream?.Dispose();
                if (!IsNew)
                {
                    m_oFileReadOnlyStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
                }

                PDFUtil.Report.Err(e);
                m_oDocuments.DoDocError(this, Properties.Resources.ErrMsgDocCouldNotBeSaved, e);
            }
            finally
            {
                m_eAcroFormValidated = prevAcroformState;
                m_bIsBusy = false;
                m_bSavingPDFA = false;
            }
            return false;
        }

        #region Cleanup Temp Files

        private void CleanupTempFiles()
        {
            if (!m_bIsTemp && m_bTempLocation && m_sTmpFileName != null)
            {
                if ((!m_sTmpFileName.EndsWith(Document.COPY_BUFFER_FILE_NAME, StringComparison.CurrentCultureIgnoreCase))
                    && (!m_sTmpFileName.Contains(Path.DirectorySeparatorChar + "Mirilix Software" + Path.DirectorySeparatorChar)))
                {
                    try
                    {
                        IFileSource pFileSrc = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(m_sTmpFileName);
                        bool isInternetFile = (pFileSrc.IsInInternetCache());

                        if (pFileSrc.FileExists() && (!IsPackageAttachment))
                        {
                            pFileSrc.ForceDeleteFile();

                            //Delete the internet cache directory if its empty
                            if (isInternetFile)
                            {
                                string dirPath = Path.GetDirectoryName(m_sTmpFileName);
                                Regex rexDir = new Regex(@"BBBrowserPluginTmpDir_\d*");
                                Match match = rexDir.Match(dirPath);
                                if (match.Success)
                                {
                                    Directory.Delete(dirPath, false);
                                }
                            }
                        }
                    }
                    catch
                    {

#if DEBUG
                        PDFUtil.Report.Msg("Error deleting temp file");
#endif
                    }

                    m_sTmpFileName = null;
                    m_bTempLocation = false;
                }
            }
        }

        private void CleanupTempFolder()
        {
            if (m_sTempFolder != null)
            {
                try
                {
                    string tempFolder = Path.Combine(m_oDocuments.TempPath, m_sTempFolder);
                    if (!string.IsNullOrEmpty(tempFolder) && System.IO.Directory.Exists(tempFolder))
                    {
                        System.IO.Directory.Delete(tempFolder, true);
                    }
                    m_sTempFolder = null;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }

            }
        }
        #endregion

        //
        // JavaScript 
        //

        public bool HasJavaScriptContext
        {
            get
            {
                return m_oJavaScriptContext != null;
            }
        }

        public Boolean ProcessDocumentJavaScript()
        {
            try
            {
                if (m_oDocCatalog.NameDictionaryContainsKey("JavaScript"))
                {
                    LoadJavaScriptContext();
                    return true;
                }
            }
            catch (Exception e)
            {
                UtilitiesFactory.Worker.GetLogger()?.Log(e.Message);
            }
            return false;
        }

        public AJavaScriptContext JavaScriptContext
        {

            get
            {
                LoadJavaScriptContext();
                return m_oJavaScriptContext;
            }
        }

        public void LoadJavaScriptContext()
        {
            //if we already have a context, its already loaded
            if (m_oJavaScriptContext == null)
            {
                if (!APreferences.Keg.EnableJavaScript)
                {
                    if (!m_bJavaScriptDisabledWarningDisplayed)
                    {
                        m_bJavaScriptDisabledWarningDisplayed = true;
                        m_oDocuments.DoDocWarning(this, Properties.Resources.WarnStrJavaScriptDisabled);
                    }
                    return;
                }
                //if the document has js build a context and load js
                m_oJavaScriptContext = new JavaScriptContext(this);

                Dictionary<string, ActionJavaScript> oDocJS = m_oDocCatalog.GetDocumentJavaScriptCode();
                if (oDocJS != null)
                {
                    // load all pages to force js things to be loaded and execute document level js
                    foreach (Page pPage in m_oDocCatalog.Pages)
                    {
                        pPage.Annotations.Load(false, true);
                    }

                    //
                    // execute all the js
                    //
                    foreach (string sJSName in oDocJS.Keys)
                    {
                        JavaScriptEvent jEvent = new JavaScriptEvent(m_oJavaScriptContext, EventTypeEnu.Doc_Open);
                        jEvent.Target = m_oJavaScriptContext.JSDoc.Proxy;
                        jEvent.TargetName = this.LocalFileName;
                        jEvent.RC = true;
                        oDocJS[sJSName].Execute(jEvent, false);
                    }
                }
            }
        }

        public void CloseJavaScriptContext()
        {
            if (m_oJavaScriptContext != null)
            {
                m_oJavaScriptContext.Close();
                m_oJavaScriptContext = null;
            }

            ResetStateModels();
        }

        public void RemoveJavaScriptContext()
        {
            if (HasJavaScriptContext)
            {
                CloseJavaScriptContext();
                m_oDocCatalog.DeleteNameDictionary("JavaScript");
            }
        }

        public void RefreshJavaScript()
        {
            if (m_oJavaScriptContext == null)
            {
                return;
            }
            //
            // close and reopen the js ...
            //
            CloseJavaScriptContext();
        }

        public void RefreshJavaScript(bool pLoad)
        {
            try
            {
                if (m_oJavaScriptContext == null)
                {
                    return;
                }
                //
                // close and reopen the js ...
                //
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

        #region Transaction State Lookup

        public void TransactionSetRebuildDoc()
        {
            if (m_oDocTrans != null)
            {
                m_oDocTrans.SetRebuildDoc();
            }
        }

        #endregion

        #region Security Updated Transaction Lookup

        public void SecurityTransactionEventRebuild(bool pIsUndo)
        {
            if (pIsUndo)
            {
                if (m_oRedoDocSecurityStack != null)
                {
                    m_oRedoDocSecurityStack.Push(m_oDocSecurityHandlerNew);
                }
                if (m_oUndoDocSecurityStack != null && m_oUndoDocSecurityStack.Any())
                {
                    m_oDocSecurityHandlerNew = m_oUndoDocSecurityStack.Pop();
                }
            }
            else
            {
                if (m_oUndoDocSecurityStack != null)
                {
                    m_oUndoDocSecurityStack.Push(m_oDocSecurityHandlerNew);
                }
                if (m_oRedoDocSecurityStack != null && m_oRedoDocSecurityStack.Any())
                {
                    m_oDocSecurityHandlerNew = m_oRedoDocSecurityStack.Pop();
                }
            }
            if (m_oDocSecurityHandlerNew != null)
            {
                m_oDocSecurityHandlerNew.UndoRedoUpdate();
            }
        }

        public void SecurityTransactionEventClear(bool pRedoOnly)
        {
            if (!pRedoOnly && m_oUndoDocSecurityStack != null)
            {
                m_oUndoDocSecurityStack.Clear();
            }
            if (m_oRedoDocSecurityStack != null)
            {
                m_oRedoDocSecurityStack.Clear();
            }
        }
        #endregion

        public void SetSuggestedFileName(string pNewFileName)
        {
            if ((m_oFileReadOnlyStream == null)
                && (String.IsNullOrEmpty(m_oFileSource.GetDirectoryName())))
            {
                m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(
                    Path.GetFileName(Path.ChangeExtension(pNewFileName, ".pdf")));
                DoDocDirty();
            }
        }

        public void SetDMSDocument(IDocumentSource pDMSDocument)
        {
            if (pDMSDocument != m_oDocumentSource)
            {
                if (pDMSDocument != null)
                {
                    pDMSDocument.SetDocument(this);
                }
                m_oDocumentSource = pDMSDocument;
                if (!IsClosed)
                {
                    DoDocSaved();
                }
            }
        }

        public void SilentlyUpdateFileName(string pFileName)
        {
            if (!IsMipDocument)
            {
                DateTime lastWrite = File.GetLastWriteTime(m_oFileSource.FilePath);

                if (APreferences.Keg.DocumentPromptLockedFiles)
                {
                    Stream testLock = null;
                    Boolean openSucceeded = false;
                    do
                    {
                        try
                        {
                            if (!m_oFileSource.GetAttributes().HasFlag(BBFileAttributes.Readonly) && !m_oFileSource.IsPathLocal() && !m_oFileSource.IsInInternetCache())
                            {
                                testLock = m_oFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Write, BBFileShare.None);
                            }
                            m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
                            openSucceeded = true;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            //We were able to find the file, so is probably a permissions issue; continue without the lock check.
                            m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
                            openSucceeded = true;
                        }
                        catch (IOException)
                        {
                            BBDialogResult? result = Documents.DoFileLockedContinue(m_oFileSource.FilePath);
                            if (result == null)
                            {
                                break;
                            }

                            switch (result)
                            {
                                case BBDialogResult.Cancel:
                                case BBDialogResult.Abort:
                                case BBDialogResult.Finish:
                                    throw new OperationCanceledException();
                                case BBDialogResult.Ignore:
                                    openSucceeded = true;
                                    m_oFileSource = Documents.CreateTempFilePath(m_oFileSource);
                                    break;
                                default:
                                    break;
                            }

                        }
                        finally
                        {

                            if (testLock != null)
                            {
                                testLock.Dispose();
                            }

                        }
                    } while (!openSucceeded);
                }
                else
                {
                    m_oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName);
                }

                //Management set base filename when it gets the event
                m_sBaseFileName = m_oFileSource.FilePath;

                //Close the old filesource and update..
                DocumentInfo pOldDocInfo = m_oDocumentInfo;

                FileStreamThreadSafe pFileStream = m_oFileReadOnlyStream as FileStreamThreadSafe;
                if (pFileStream != null)
                {
                    Stream pStream = PDFFileStreamWrapper.OpenRead(m_oFileSource, m_sOpenSharedID);
                    pFileStream.ReplaceStream(pStream);
                }

                foreach (PDFXRef pXRef in m_oXRefList.XRefData)
                {
                    pXRef.ReleaseObjectData();
                }
                m_oDocumentInfo = new DocumentInfo(this, m_oTrailer.Information);

                DateTime newLastWrite = File.GetLastWriteTime(pFileName);

                if (!pOldDocInfo.Dict.CompareData(m_oDocumentInfo.Dict) || newLastWrite > lastWrite)
                {
                    string warning = string.Format(CoreLoc.Translated.StrDocHasBeenModifiedSinceSearch, Path.GetFileName(this.FileName));
                    this.Documents.DoDocWarning(this, warning);
                }

            }
        }

        /// <summary>
        /// Swaps we current document to the new filename.  This shouldn't be called when the management system has the document open.
        /// </summary>
        public bool UpdateFileName(String pFilename)
        {
            Close(false);
            Open(pFilename);

            bool bAuth = false;
            if (!string.IsNullOrEmpty(m_sDMSCachePW))
            {
                bAuth = Authenticate(m_sDMSCachePW);
            }

            if (!bAuth && !this.Documents.DoPromptForpassword(this))
            {
                m_oDocuments.Close(this, false, false);
                return false;
            }

            m_sDMSCachePW = null;

            Initialize();
            DoDMSRebuild();
            if (m_oDocCatalog.TriggerDocument != null)
            {
                m_oDocCatalog.TriggerDocument.ProcessOpen(true);
            }
            DoDocSaved();
            return true;
        }        

        /// <summary>
        /// Triggers a DMS document rebuild for documents managed by the owning PDF application.  This will
        /// update the name in all of the open tabs if the document has changed filenames.
        /// </summary>
        public void DoDMSRebuild()
        {
            if (m_oDocuments != null)
            {
                m_oDocuments.DoDMSRebuild(this);
            }
        }

        public StateModels StateModels
        {
            get
            {
                if (m_oStateModels == null)
                {
                    m_oStateModels = new StateModels(this);
                }

                return m_oStateModels;
            }
        }

        public void ResetStateModels()
        {
            m_oStateModels = null;
        }

        public bool PDFAUnlock()
        {
            // unlock any effects of the PDFArchiveFormat
            DocSecurityFlags.ResetFlags();
            this.DocCatalog.PDFArchiveFormatIsLocked = false;
            return true;
        }
        #region IComparable<Document> Members

        public int CompareTo(Document pOther)
        {
            if (pOther == null)
            {
                return -1;
            }
            return this.FileName.CompareTo(pOther.FileName);
        }

        #endregion

        public OCGroup ActiveOCGroup
        {
            get
            {
                if (m_oActiveOCGroupPtr != null && DocCatalog.OCProperties != null)
                {
                    return DocCatalog.OCProperties.LookupOCGroup(m_oActiveOCGroupPtr) as OCGroup;
                }
                return null;
            }
            set
            {
                if (value != null && value.OCProperties != null && value.OCProperties.Document == this)
                {
                    m_oActiveOCGroupPtr = value.Dict.PDFXRefPtr;
                }
                else
                {
                    m_oActiveOCGroupPtr = null;
                }
            }
        }

        internal void UpdateDocuments(Documents pDocuments)
        {
            if (m_oDocuments != pDocuments)
            {
                if (m_oDocuments != null)
                {
                    m_oDocuments.Release(this);
                }
                m_oDocuments = pDocuments;
            }
        }

        public void DMSCachePW()
        {
            if (m_oDocSecurityHandler != null && (m_oDocSecurityHandler.SecurityHandler is SecurityHandlerStandard))
            {
                SecurityHandlerStandard pHandler = m_oDocSecurityHandler.SecurityHandler as SecurityHandlerStandard;
                m_sDMSCachePW = pHandler.m_sOwnerPassword;
                if (string.IsNullOrEmpty(m_sDMSCachePW))
                {
                    m_sDMSCachePW = pHandler.m_sUserPassword;
                }
            }
        }

        public int PageIndexInProcess { get; private set; }

        public void ProcessPageList(List<int> pPages, HandlerPage pPageHandler)
        {
            try
            {
                for (int idx = 0; idx < pPages.Count; idx++)
                {
                    int ndxPage = pPages[idx];
                    Page pPage = this.m_oDocCatalog.Pages[ndxPage];
                    PageIndexInProcess = ndxPage;
                    pPageHandler(pPage);
                }
            }
            finally
            {
                PageIndexInProcess = -1;
            }
        }

        IOCGroup IXRefPtrResolver.OCPropertiesLookup(PDFXRefPtr pXRefPtr)
        {
            return DocCatalog?.OCPropertiesLookup(pXRefPtr);
        }

        public Boolean TryLockDocumentAndPage(int pPageIndex, int pTimeOutMilliseconds, Handler pAction)
        {
            Boolean bSecurePageUsed = false;
            Boolean isLocked = false;
            try
            {
                // this is here for timedout UI involved code that needs to make sure thread-unsafe 
                // operations dont "crash"
                if (pAction != null && pPageIndex >= 0 && pPageIndex < this.DocCatalog.Pages.Count)
                {
                    if (isLocked = TryEnterWriteLock(pTimeOutMilliseconds))
                    {
                        bSecurePageUsed = this.DocCatalog.Pages[pPageIndex].TryLock(pTimeOutMilliseconds, pAction);
                    }
                }
            }
            finally
            {
                if (isLocked)
                {
                    ExitWriteLock();
                }
            }

            return bSecurePageUsed;
        }

        /// <summary>
        /// This is to control XFA creation.
        /// </summary>
        public bool AllowPhantomXFAForm { get; private set; }

        public Document CloneXFADocument(bool phantomXFA)
        {
            IFileSource fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(AFileSource.GetTempFile(this.m_oFileSource.GetFileName(), ".pdf"));
            this.m_oFileSource.CopyFile(fileSource, false);
            return new Document(this.m_oDocuments, fileSource.FilePath, true, phantomXFA);
        }

        public bool Unloaded { get; private set; } = false;

        public bool Unloading { get; set; } = false;

        public string Password { get; set; } = null;

        public void Unload()
        {
            this.m_oDocuments.DoBeforeDocUnload(this);
            this.Unloading = true;

            IFileSource pFileSource = m_oFileSource;
            Reset(false);
            m_oFileSource = pFileSource;
            Unloaded = true;

            this.m_oDocuments.DoDocumentUnloaded(this);
            this.Unloading = false;

            CloseJavaScriptContext();
        }

        public void Reload()
        {
            if (Unloaded && !this.IsRemote)
            {
                this.Open(this.m_oFileSource.FilePath);
                if (this.PromptForPassword)
                {
                    this.Authenticate(this.Password);
                }

                this.Initialize();
                this.ProcessDocumentJavaScript();
            }

            Unloaded = false;
            this.m_oDocuments.DoDocumentReloaded(this);
        }

        // this unloads all fonts and pages, and not much else, currently used to figure out if the pages/fonts are really unloaded...
        public void UnloadFontsAndPages()
        {
            if (m_oFontCatalog != null)
            {
                m_oFontCatalog.UnloadFonts(true);
            }

            foreach (Page page in this.Pages)
            {
                page.Annotations.Unload(false);
                page.UnloadPage(true);       // new page param to not use cached references
            }
        }

        //
        // Full functions to actually find and repair CJK font issues
        // 
        public List<FontResourceItem> FindBrokenCJKFonts(HashSet<int> pPageNums)
        {
            return FindBrokenCJKFonts(pPageNums.Cast<int>().Select(pageNum => Pages[pageNum]));
        }

        public List<FontResourceItem> FindBrokenCJKFonts(IEnumerable<Page> pPages)
        {
            PDFUtil.Report.DebugExtended("Document", "Analyzing " + this.FileName + " for broken fonts");
            foreach (Page page in pPages)
            {
                page.LoadFonts(false, true);
                page.Annotations.Load(false, true);
            }
            List<FontResourceItem> badFonts = FontCatalog.GetBrokenCJKFonts();
            PDFUtil.Report.DebugExtended("Document", "Found " + badFonts?.Count + " broken fonts");
            return badFonts;
        }

        public void RepairCJKFontIssues(HashSet<int> pPageNums, DocumentProcessReport pDocProcessReport)
        {
            List<FontResourceItem> badFonts =
                FindBrokenCJKFonts(pPageNums).Where(x => x.IsUsedOnPages(pPageNums)).ToList();
            RepairCJKFontIssues(badFonts, pDocProcessReport);
            UnloadFontsAndPages();
        }

        public void RepairCJKFontIssues(IEnumerable<FontResourceItem> pFRIs, DocumentProcessReport pDocProcessReport)
        {
            List<FontResourceItem> fixedFonts = new List<FontResourceItem>();
            foreach (FontResourceItem fri in pFRIs)
            {
                PDFDictionary pFontDict = GetXRefItem(fri.PDFFont.PDFXRefPtr) as PDFDictionary;
                if (pFontDict == null)
                    continue;
                PDFArray pDescendantFonts = GetXRefItem(pFontDict["DescendantFonts"]) as PDFArray;
                if (pDescendantFonts?.Length != 1)
                    continue;
                PDFDictionary pCIDDict = GetXRefItem(pDescendantFonts[0]) as PDFDictionary;
                if (pCIDDict == null)
                    continue;
                PDFDictionary pCIDSystemInfo = GetXRefItem(pCIDDict["CIDSystemInfo"]) as PDFDictionary;
                FontLanguageEnu lang;
                fri.PDFFont.GuessCJKFontLanguage(out lang);
                if (pCIDSystemInfo == null ||
                    (lang != FontLanguageEnu.Japanese &&
                    lang != FontLanguageEnu.Korean &&
                    lang != FontLanguageEnu.ChineseSimplified &&
                    lang != FontLanguageEnu.ChineseTraditional))
                {
                    // Unknown language or not CID font
                    continue;
                }

                PDFUtil.Report.DebugExtended("Document",
                    "Repairing font: " + fri.FontInfoItem?.ActualName + " in " + fri.PDFFont.PDFXRefPtr);
                fixedFonts.Add(fri);

                // When we get here we can be sure we're going to edit font dict and CIDSysInfo so lets grab those
                Edit(pFontDict);
                CMapFile pNewEnc = null;

                PDFArray pWidthArray = GetXRefItem(pCIDDict["W"]) as PDFArray;

                pFontDict.Remove("ToUnicode");

                // Tweak the subset font name if we need to to be /EmbeddedSubsetInfix+BaseFont
                PDFName pBaseFont = GetXRefItem(pFontDict["BaseFont"]) as PDFName;
                if (pBaseFont != null && RegexUtil.FontSubsetName.IsMatch(pBaseFont.Value))
                {
                    pFontDict.Remove("BaseFont");
                    pFontDict["BaseFont"] = new PDFName(pBaseFont.Value.Substring(7));
                }

                switch (lang)
                {
                    #region Japanese
                    case FontLanguageEnu.Japanese:
                        pFontDict["Encoding"] = new PDFName("UniJIS-UTF16-H");
                        pNewEnc = FontCache.CMapJapan;
                        Edit(pCIDSystemInfo);
                        pCIDSystemInfo["Ordering"] = new PDFString("Japan1");
                        pCIDSystemInfo["Registry"] = new PDFString("Adobe");
                        pCIDSystemInfo["Supplement"] = new PDFNumberInt(5);
                        break;
                    #endregion

                    #region Korean
                    case FontLanguageEnu.Korean:
                        pFontDict["Encoding"] = new PDFName("UniKS-UTF16-H");
                        pNewEnc = FontCache.CMapKorea;
                        Edit(pCIDSystemInfo);
                        pCIDSystemInfo["Ordering"] = new PDFString("Korea1");
                        pCIDSystemInfo["Registry"] = new PDFString("Adobe");
                        pCIDSystemInfo["Supplement"] = new PDFNumberInt(2);
                        break;
                    #endregion

                    #region Chinese Simplified
                    case FontLanguageEnu.ChineseSimplified:
                        pFontDict["Encoding"] = new PDFName("UniGB-UTF16-H");
                        pNewEnc = FontCache.CMapChina;
                        Edit(pCIDSystemInfo);
                        pCIDSystemInfo["Ordering"] = new PDFString("GB1");
                        pCIDSystemInfo["Registry"] = new PDFString("Adobe");
                        pCIDSystemInfo["Supplement"] = new PDFNumberInt(4);

                        break;
                    #endregion

                    #region Chinese Traditional
                    case FontLanguageEnu.ChineseTraditional:
                        pFontDict["Encoding"] = new PDFName("UniCNS-UTF16-H");
                        pNewEnc = FontCache.CMapChinaTraditional;
                        Edit(pCIDSystemInfo);
                        pCIDSystemInfo["Ordering"] = new PDFString("CNS1");
                        pCIDSystemInfo["Registry"] = new PDFString("Adobe");
                        pCIDSystemInfo["Supplement"] = new PDFNumberInt(4);
                        break;
                    #endregion

                }

                if (pWidthArray != null)
                {
                    Edit(pCIDDict);

                    PDFUtil.Report.DebugExtended("Document", "Repairing font widths");
                    pCIDDict["W"] = RepairCJKFontWidths(pWidthArray, pNewEnc);
                }

                if (pCIDDict["CIDToGIDMap"] != null)
                {
                    Edit(pCIDDict);
                    pCIDDict.Remove("CIDToGIDMap");
                }

                // Tweak the subset font name if we need to to be /EmbeddedSubsetInfix+BaseFont
                PDFName pName = GetXRefItem(pCIDDict["BaseFont"]) as PDFName;
                if (pName != null && RegexUtil.FontSubsetName.IsMatch(pName.Value))
                {
                    Edit(pCIDDict);
                    pCIDDict.Remove("CIDToGIDMap");
                    pCIDDict["BaseFont"] = new PDFName(pName.Value.Substring(7));
                }

                // Fix the PDFFont object
                PDFDictionary pFontDesc = GetXRefItem(pCIDDict["FontDescriptor"]) as PDFDictionary;
                if (pFontDesc != null)
                {
                    Edit(pFontDesc);

                    // Attempt to remove CIDSet
                    pFontDesc.Remove("CIDSet");

                    // Tweak the subset font name if we need to to be /EmbeddedSubsetInfix+BaseFont
                    PDFName pDescName = GetXRefItem(pFontDesc["FontName"]) as PDFName;
                    if (pDescName != null && RegexUtil.FontSubsetName.IsMatch(pDescName.Value))
                    {
                        pFontDesc.Remove("FontName");
                        pFontDesc["FontName"] = new PDFName(pDescName.Value.Substring(7));
                    }
                }

            }


            if (pDocProcessReport != null && fixedFonts.Count() > 0)
            {
                foreach (FontResourceItem fri in fixedFonts)
                {
                    foreach (Page page in fri.UsedOnPages())
                    {
                        pDocProcessReport.WriteLn(this, page, "Fixed font: " + fri.PDFFont.PostScriptName);
                    }
                }
            } 

        }

        private PDFArray RepairCJKFontWidths(PDFArray pWidthArray, CMapFile pNewEnc)
        {
            SortedDictionary<int, int> oldWidths = new SortedDictionary<int, int>();
            SortedDictionary<int, int> newWidths = new SortedDictionary<int, int>();

            int k = 0;
            while (k < pWidthArray.Length)
            {
                int iFirst = (GetXRefItem(pWidthArray[k++]) as PDFNumber).ValueInt;
                PDFObject pNext = GetXRefItem(pWidthArray[k++]);
                if (pNext is PDFArray)
                {
                    PDFArray pCWArr = pNext as PDFArray;
                    for (int l = 0; l < pCWArr.Length; l++)
                    {
                        oldWidths[iFirst++] = (pCWArr[l] as PDFNumber).ValueInt;
                    }
                }
                else
                {
                    int iLast = (pNext as PDFNumber).ValueInt;
                    int iWidth = (GetXRefItem(pWidthArray[k++]) as PDFNumber).ValueInt;
                    for (int l = iFirst; l <= iLast; l++)
                    {
                        oldWidths[l] = iWidth;
                    }
                }
            }

            // Now that we have the old widths we will remap them
            foreach (KeyValuePair<int, int> pWidth in oldWidths)
            {
                if (!pNewEnc.IsMapped(pWidth.Key))
                {
                    return pWidthArray; // not our font...
                }

                int iCID = pNewEnc.LookupCID(pWidth.Key);
                newWidths[iCID] = pWidth.Value;
            }

            // Now just make new W array with consistant width array form
            PDFArray pNewWidthArray = new PDFArray();
            foreach (KeyValuePair<int, int> pWidth in newWidths)
            {
                pNewWidthArray.Add(pWidth.Key);
                PDFArray pArr = new PDFArray();
                pArr.Add(pWidth.Value);
                pNewWidthArray.Add(pArr);
            }

            return pNewWidthArray;
        }

        /// <summary>
        /// Goes through the supplied pages and tries to find invalid content streams and fixes them or removes them
        /// and reports issues to the pDocProcessReport
        /// </summary>
        public void RepairContentStreams(Documents pRevuDocuments, HashSet<int> pPageNums, DocumentProcessReport pDocProcessReport, int pProgressID, CancellationToken cancelToken)
        {
            int pageCount = 0;
            foreach (int pageNum in pPageNums)
            {
                pRevuDocuments.DoProgressDoc(this, pageCount++, pProgressID);
                Page page = this.Pages[pageNum];
                List<PDFXRefPtr> badPages = new List<PDFXRefPtr>();
                foreach (PDFStream cs in page.ContentStreamList)
                {
                    if (cancelToken.IsCancellationRequested)
                        return;
                    PDFContentCleanseBase checker = new PDFContentCleanseBase(
                        page,
                        new List<PDFStream>() { cs },
                        BBRectangleF.NotActuallyInfinite,
                        -1,
                        null);
                    bool good = false;
                    try
                    {
                        switch (checker.ParseErrorCheck())
                        {
                            case PDFContentCleanseBase.ParseResult.OK:
                                good = true;
                                break;

                            case PDFContentCleanseBase.ParseResult.Cancel:
                                pDocProcessReport.WriteLn(this, page, "Parsing content stream failed: " + cs.PDFXRefPtr);
                                break;

                            case PDFContentCleanseBase.ParseResult.UnhandledException:
                                pDocProcessReport.WriteLn(this, page, "Exception parsing content stream: " + cs.PDFXRefPtr);
                                break;

                            case PDFContentCleanseBase.ParseResult.NoCommandList:
                                pDocProcessReport.WriteLn(this, page, "No command list found in content stream: " + cs.PDFXRefPtr);
                                break;
                            default:
                                // shouldnt happen
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        pDocProcessReport.WriteLn(this, page, "Unhandled exception parsing content stream: " + cs.PDFXRefPtr);
                    }
                    if (!good)
                    {
                        badPages.Add(cs.PDFXRefPtr);
                    }
                }

                if (cancelToken.IsCancellationRequested)
                    return;

                if (badPages.Any())
                {
                    PDFArray pArr = (page.Dict["Contents"]) as PDFArray;
                    if (pArr == null)
                    {
                        pDocProcessReport.WriteLn(this, page, "Page contents is not an array");
                        continue;
                    }

                    Edit(page.PDFXRefPtr);
                    foreach (PDFObject item in pArr.ToList())
                    {
                        PDFXRefPtr ptr = item as PDFXRefPtr;
                        if (ptr != null && badPages.Contains(ptr))
                        {
                            pArr.Remove(item);
                            pDocProcessReport.WriteLn(this, page, "Removed " + ptr + " from page Contents");
                        }
                    }
                }
            }
        }

        #region Document Directory layout

        public IDocOpenInterceptor OpenInterceptor => DMSDocument?.GetOpenInterceptor(this) ?? (_defaultInterceptor = _defaultInterceptor ?? new DefaultDocOpenInterceptor(this));

        private IDocOpenInterceptor _defaultInterceptor = null;

        public ITitleBuilder TitleBuilder
        {
            get => (DMSDocument?.GetTitleBuilder(this) ?? _defaultTitleBuilder) ?? (_defaultTitleBuilder = new DefaultDocumentTitleBuilder(this));
            set => _defaultTitleBuilder = value;
        }
        private ITitleBuilder _defaultTitleBuilder = null;

        public IDocumentContextMenuBuilder ContextMenuBuilder => DMSDocument?.GetContextMenuBuilder(this);
        #endregion

        internal enum AcroformValidationState
        {
            Validated = 0,
            NotValidated = 1,
            Skip = 2
        }

        public enum SaveTypeEnum
        {
            IncrimentalUpdate = 0,
            Publish = 1,
            PublishCompressed_1_5 = 2,
            PublishCompressed_1_6 = 3,
            PublishCompressed_1_7 = 4,
            // The save types of the dialogs and script commands; each is saved as a full (published) file
            AlwaysAskUser = 5,
            Auto = 6,
            FinalizedCopy = 7,
            Flattened = 8,
            Full = 9,
            Regular = 10,
            SaveFileCopyAs = 11,
            AsCopy = 12,
            // The collaboration view models' names: a full file, and a save into the file the document was opened from
            SAVE_FULL = Full,
            ExistingFile = IncrimentalUpdate
        }

        #endregion
    }
}
