// Plain stand-in for the conversion engine's document (the Brewery's PostScript-to-PDF engine,
// outside code), not the engine. Only the members that the core's callers use (151's
// PubDoc, BatchOverwriteForm, BatchCommandManagerRedux, AConversionSettings; 129's Bookmarks), with the
// signatures 148's IPSDoc gives them. It keeps the document's state plainly, so what a caller writes
// (input files, page offset, doc info, custom info, bookmarks, destinations, hyperlink infos, doc view,
// raw PostScript, password, stamp page) is what it reads back. What needs the engine (converting,
// saving the PDF, the save-as dialog, the PDFMark annotations, the converter's conversion) answers with the failure value its
// callers check, or throws NotSupportedException where they check none.
// Compiled into the core (035_MirilixCoreUtilities.csproj) beside 129's PsDoc.cs (its Log).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Brewery.GUI;
using Mirilix.Brewery.PDFMark;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Brewery
{
    public partial class PsDoc
    {
        internal const string NO_ENGINE = "the Brewery conversion engine is not part of this build";

        private readonly IBBSaveAsDialogFactory _saveAsDialogFactory;
        private readonly IFileSourceFactory _fileSourceFactory;
        private readonly List<ABrewFile> _inputFiles = new List<ABrewFile>();
        private readonly Bookmarks _bookmarks;
        private readonly List<Destination> _destinations = new List<Destination>();
        private readonly List<AnnotationHyperlinkInfo> _hyperlinkInfos = new List<AnnotationHyperlinkInfo>();
        private readonly List<KeyValuePair<string, string>> _customInfo = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> _docView = new Dictionary<string, string>();
        private readonly StringBuilder _rawPostscript = new StringBuilder();
        private int _stampPage;
        private string _userEnteredPassword;
        private readonly AConverter _converter = new EngineConverter();

        public PsDoc(IBBSaveAsDialogFactory pSaveAsDialogFactory, IFileSourceFactory pFileSourceFactory)
        {
            _saveAsDialogFactory = pSaveAsDialogFactory;
            _fileSourceFactory = pFileSourceFactory ?? new FileSourceFactory();
            _bookmarks = new Bookmarks(this);
            InitializeDocInfo();
        }

        // ---- doc info ----
        public string Title { get; private set; }
        public string Author { get; private set; }
        public string Subject { get; private set; }
        public string Keywords { get; private set; }
        public DateTime ModDate { get; private set; }
        public DateTime CreateDate { get; private set; }

        public void SetDocInfo(string pTitle, string pAuthor, string pSubject, string pKeywords, DateTime pModDate, DateTime pCreateDate)
        {
            Title = pTitle; Author = pAuthor; Subject = pSubject; Keywords = pKeywords;
            ModDate = pModDate; CreateDate = pCreateDate;
        }

        public void InitializeDocInfo()
        {
            SetDocInfo("", "", "", "", DateTime.MinValue, DateTime.MinValue);
        }

        public void AddCustomInfo(string pKey, string pValue)
        {
            _customInfo.Add(new KeyValuePair<string, string>(pKey, pValue));
        }

        public string[] GetCustomInfoKeys() => _customInfo.Select(p => p.Key).ToArray();

        public string[] GetCustomInfoValues() => _customInfo.Select(p => p.Value).ToArray();

        public void SetDocView(string pKey, string pValue) => _docView[pKey] = pValue;

        // ---- input files and pages ----
        public int DoAddPsFileEx(string pFileName, int pPageCount, JobOptions pJobOptions, int pSpecialType, string pPageLabel)
        {
            if (string.IsNullOrEmpty(pFileName) || !System.IO.File.Exists(pFileName))
                return (int)pbAddPsFileResultEnu.PsFileMissing;
            if (!Enum.IsDefined(typeof(PbPsFileTypeEnu), pSpecialType))
                return (int)pbAddPsFileResultEnu.SpecialTypeUnknown;
            _inputFiles.Add(new BrewPS(_inputFiles.Count, pPageCount, _fileSourceFactory.Create(pFileName), pJobOptions,
                (PbPsFileTypeEnu)pSpecialType, pPageLabel));
            return (int)pbAddPsFileResultEnu.Success;
        }

        public int InputFileCount() => _inputFiles.Count;

        public ABrewFile DoGetInputFile(int pIndex) => pIndex >= 0 && pIndex < _inputFiles.Count ? _inputFiles[pIndex] : null;

        public ABrewFile DoGetInputFile(string pFileName) =>
            _inputFiles.FirstOrDefault(f => string.Equals(f.GetFileName(), pFileName, StringComparison.OrdinalIgnoreCase));

        /// <summary>The pages of the input files added so far (the bookmarks count pages from here).</summary>
        public int InputFilePageSummation() => _inputFiles.Sum(f => f.PageCount);

        /// <summary>Reverses the order of the input files from reverseIndex on, renumbering them.</summary>
        public void ReverseInputFiles(int reverseIndex)
        {
            if (reverseIndex < 0 || reverseIndex >= _inputFiles.Count)
                return;
            _inputFiles.Reverse(reverseIndex, _inputFiles.Count - reverseIndex);
            for (int i = 0; i < _inputFiles.Count; i++)
                _inputFiles[i].Index = i;
        }

        public int PageOffset { get; set; }
        public int GetPageOffset() => PageOffset;
        public void SetPageOffset(int pPageOffset) => PageOffset = pPageOffset;

        public void SetStampPage(int pStampPage) => _stampPage = pStampPage;
        public void SetUserEnteredPassword(string pPassword) => _userEnteredPassword = pPassword;
        public string GetUserEnteredPassword() => _userEnteredPassword;

        // ---- bookmarks, destinations, hyperlink infos, raw PostScript ----
        public Bookmarks GetBookmarks() => _bookmarks;

        public void AddDestination(string fileName, string name, PointF lowerLeft, PointF upperRight, int page)
        {
            _destinations.Add(new Destination
            {
                Name = name,
                destinationPage = page,
                LowerLeftCorner = new Mirilix.Core.Graphics.BBPointF(lowerLeft.X, lowerLeft.Y),
                UpperRightCorner = new Mirilix.Core.Graphics.BBPointF(upperRight.X, upperRight.Y)
            });
        }

        public void DoAddHyperLinkInfo(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage, string title, string sheetTitle)
        {
            _hyperlinkInfos.Add(new AnnotationHyperlinkInfo(pSourcePage, pX1, pY1, pX2, pY2, pDestPage, title, sheetTitle));
        }

        public void AppendRawPostscript(string pData) => _rawPostscript.Append(pData);

        /// <summary>The PDFMark annotations are the engine's: none is held.</summary>
        public int GetAnnotationCount() => 0;

        public void ClearAnnots() { }

        /// <summary>No post-process task (the engine's colour-link detection) is ever queued here.</summary>
        public bool HasPostProcessTasks() => false;

        public void ClearPostProcessTasks() { }

        public void ClearPostProcessData()
        {
            _destinations.Clear();
            _hyperlinkInfos.Clear();
        }

        // ---- what needs the engine ----
        public void DoAddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL) => throw new NotSupportedException(NO_ENGINE);
        public void DoAddHyperlink(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage) => throw new NotSupportedException(NO_ENGINE);
        public void DoAddHyperLink(int pSourcePage, int pDestPage, double pX1, double pY1, double pX2, double pY2, Mirilix.Core.Utilities.Plugin.HyperLinkData link) => throw new NotSupportedException(NO_ENGINE);
        public void AddHyperlink(Color pColor, string pUrl, Color pTargetColor, Color pRestoreColor, bool pDrop) => throw new NotSupportedException(NO_ENGINE);
        public void AddHyperlinkTarget(Color pColor, Color pRestoreColor) => throw new NotSupportedException(NO_ENGINE);
        public void AddSpaces(string fileName, Dictionary<string, KeyValuePair<List<PointF>, List<PointF>>> rooms, bool addMarkupToRooms) => throw new NotSupportedException(NO_ENGINE);
        public void AddMeasures(string fileName, double scaleFactor, string mediaUnit, string displayUnit, double accuracy, string name, PointF lowerLeft, PointF upperRight, long? viewPortId) => throw new NotSupportedException(NO_ENGINE);
        public void AddTags(string filename, Dictionary<long, Tuple<string, string, object>> tagDictionary) => throw new NotSupportedException(NO_ENGINE);
        public void DoAddBrxStamp2(string pFileName, int pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale) => throw new NotSupportedException(NO_ENGINE);
        public void DoAddSHXText(string pSHXFont, string pText, int pPage, float pX, float pY, float pScale, Mirilix.Core.Utilities.Plugin.TextData pData) => throw new NotSupportedException(NO_ENGINE);

        /// <summary>The attachment annotation is the engine's: none is made (callers check for null).</summary>
        public object DoAddFileAttach(int pPage, double pX, double pY, string pFileName, bool pIsHidden) => null;

        /// <summary>The signature field is the engine's (148's IPSDoc.DoAddDigSig): none is made (151's PubDoc.AddDigSig checks for null; 176's DigSigTab calls it).</summary>
        public object DoAddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription) => null;

        /// <summary>No save-as dialog without the engine: answers as a cancelled dialog (no name, no options).</summary>
        public string DoShowSaveAs(IWin32Window pOwner, string pNativeDocFileName, string pAppName, string pExeName, bool pAlwaysPromt, out JobOptions pJobOptions)
        {
            pJobOptions = null;
            return null;
        }

        public string DoShowSaveAsEx2(IWin32Window pOwner, string pNativeDocFileName, string pAppName, string pExeName, string pTitle, int pPrompt, bool pCanPrepend, out JobOptions pJobOptions)
        {
            pJobOptions = null;
            return null;
        }

        /// <summary>Saving the PDF is the engine's conversion: answers -3 (PbSaveAsResultEnu.ConverterNotAvail).</summary>
        public int DoSaveAs2(IWin32Window pOwner, string pFileName, string pAppName, bool pReadOpenInViewer, bool pSilent, bool pApplySecurity) => -3;

        public string GetUtilsConverterErrorDescription() => NO_ENGINE;

        public Utilities GetUtils() => new Utilities(_converter);
    }

    public partial class Utilities
    {
        private AConverter _converter;

        public Utilities() : this(new EngineConverter())
        {
        }

        public Utilities(AConverter pConverter)
        {
            _converter = pConverter;
        }

        /// <summary>The document's converter (stubs/Brewery/Converter.cs): no engine stands behind it.</summary>
        public AConverter GetConverter() => _converter;

        /// <summary>Chooses the converter by kind: every kind is the engine's converter here, which offers no conversion.</summary>
        public void SetConverter(PbConverterEnu pConverter)
        {
            _converter = new EngineConverter();
        }
    }
}
