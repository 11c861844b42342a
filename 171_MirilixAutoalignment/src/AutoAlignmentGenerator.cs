using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using System.Runtime.InteropServices;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Diagnostics;


namespace Mirilix.Autoalignment
{
    public class AutoAlignmentGenerator
    {

        // Compilation/Debugging Switches
        static readonly string OPENCV_NAME = "opencv_world4100.dll";
        static readonly string OPENCV_NAME_DBG = "opencv_world4100d.dll";

        static readonly string AA_BASE_DEV_PATH = GetNativeDLLPath("\\Source", "pdf_matching");
        static readonly string AA_DLL_NAME = "pdf_matching.dll";

        static readonly string ADV_FEATURES = "AdvancedFeatures";
        static readonly string ADV_FEATURES_X86 = ADV_FEATURES + "\\x86";
        public delegate void ProgressFn(int val);
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllName);

        #region --- Helper Functions For AA Singleton Class ---
        static private bool IsProfiling => false;
        static private bool IsDebugging => Debugger.IsAttached || IsProfiling;

        static private string GetNativeDLLPath(string pSource, string pRexLibrary)
        {
            try
            {
                var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
                while (!dir.FullName.EndsWith(pSource))
                {
                    dir = Directory.GetParent(dir.FullName);
                }

                var files = Directory.GetDirectories(dir.FullName, pRexLibrary, SearchOption.AllDirectories);
                if (files.Length > 0)
                {
                    return files[0];
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        static bool IsDebug {
            get {
                #if DEBUG
                return true;
                #else
                return false;
                #endif
            }
        }

        string OpenCvDllName => IsDebug ? OPENCV_NAME_DBG : OPENCV_NAME;

        string OpenCvPath {
            get {
                string advFeatures = Environment.Is64BitProcess ? ADV_FEATURES : ADV_FEATURES_X86;
                if (IsDebugging) {
                    var path = Path.Combine(@"OpenCV4100", Platform, "bin");
                    var lib = Environment.GetEnvironmentVariable("BB_LIBRARY");
                    if (String.IsNullOrEmpty(lib)) {
                        throw new Exception("No BB_LIBRARY environment variable set.");
                    }
                    return Path.Combine(lib, path, OpenCvDllName);
                }
                else {
                    try { return Path.Combine(RevuExeDirectory, advFeatures, OpenCvDllName); }
                    catch { return Path.GetFullPath(@".\" + OpenCvDllName); }
                }
            }
        }

        string RevuExeDirectory => Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        string GetDevPath(string basePath, string dll) {
            if (!IsDebugging) {
                throw new Exception("Can't find: '" + dll + "'");
            }
            if (!Environment.Is64BitProcess) {
                throw new Exception("We don't support debugging x86 room extraction");
            }
            var config = IsDebug ? "Debug" : "Release";
            return Path.Combine(basePath, Platform, config, dll);
        }

        string AutoAlignmentDllPath {
            get {
                if (IsDebugging) {
                    if (AA_BASE_DEV_PATH != null) {
                        return GetDevPath(AA_BASE_DEV_PATH, AA_DLL_NAME);
                    }
                    return Path.GetFullPath(@".\" + AA_DLL_NAME);
                }
                else {
                    string advFeatures = Environment.Is64BitProcess ? ADV_FEATURES : ADV_FEATURES_X86;
                    try { return Path.Combine(RevuExeDirectory, advFeatures, AA_DLL_NAME); }
                    catch { return Path.GetFullPath(@".\" + AA_DLL_NAME); }
                }
            }
        }

        // Constructor loads necessary libraries.
        public AutoAlignmentGenerator()
        {
            string outputPath = OpenCvPath;
            string nativeLibPath = AutoAlignmentDllPath;

            if (!File.Exists(outputPath))
            {
                throw new FileNotFoundException("OpenCV not found: " + outputPath);
            }
            if (!File.Exists(nativeLibPath))
            {
                throw new FileNotFoundException("Autoalignment NativeLibrary not found: " + nativeLibPath);
            }
            LoadLibrary(outputPath);
            LoadLibrary(nativeLibPath);
        }
        #endregion


        public string Version
        {
            get
            {
                return NativeInterface.Version;
            }
        }


        public int NumProgressSteps(int numDocs, int numPagesPerDoc)
        {
            return NativeInterface.NumMatchProgressSteps(numDocs, numPagesPerDoc);
        }


        NativeInterface.Settings GetSettings(float? minBezSegment, float? calloutFilterSize) {
            NativeInterface.Settings settings = new NativeInterface.Settings();
            if (minBezSegment != null) {
                settings.ExpandBeziers = true;
                settings.MinBezSegment = (float)minBezSegment;
            }
            if (calloutFilterSize != null) {
                settings.UseCallouts = true;
                settings.CalloutFilterSize = (float)calloutFilterSize;
            }
            return settings;
        }


        BBMatrix InvertVerticalCoord(float height) {
            return new BBMatrix(
                1.0f, 0.0f,
                0.0f, -1.0f,
                0.0f, height
            );
        }


        List<BBMatrix> ConvertFromNativeMatrices(AutoalignDocInfo srcInfo, AutoalignDocInfo dstInfo, List<NativeInterface.Matrix> nativeMats) {
            return Enumerable.Select(nativeMats, (nativeMat, matIndex) => {
                BBMatrix val = new BBMatrix(nativeMat.a, nativeMat.d, nativeMat.b, nativeMat.e, nativeMat.c, nativeMat.f);
                //  Matrix in Native is based on corner origin with X to the right and Y Down
                //  We convert the matrices to be based on corner Origin with X to the right and Y up
                var dstHeight = dstInfo.pages[matIndex].dimensions.height;
                var srcHeight = srcInfo.pages[matIndex].dimensions.height;
                var invertVertDst = InvertVerticalCoord(dstHeight);
                var invertVertSrc = InvertVerticalCoord(srcHeight);
                return invertVertSrc * val * invertVertDst;
            }).ToList();
        }

        BBMatrix FromNativeMatrix(NativeInterface.Matrix nativeMat) {
            return new BBMatrix(nativeMat.a, nativeMat.d, nativeMat.b, nativeMat.e, nativeMat.c, nativeMat.f);
        }

        List<List<NativeInterface.Matrix>> GroupMatricesByDocument(NativeInterface.Matrix[] matrices, int numDocs, int numPages) {
            var nativeMatrices = Enumerable.Range(0, numDocs)
                .Select(_ => Enumerable.Repeat(new NativeInterface.Matrix(), numPages).ToList())
                .ToList();
            for (int matIndex = 0; matIndex < numDocs * numPages; matIndex++) {
                int docNum = matIndex % numDocs;
                int pageNum = matIndex / numDocs;
                nativeMatrices[docNum][pageNum] = matrices[matIndex];
            }
            return nativeMatrices;
        }

        public IntPtr[] CreateNativeInputDocuments(List<AutoalignDocInfo> docs) {
            var nativeDocs = new IntPtr[docs.Count];
            var documentIndex = 0;
            foreach (var doc in docs) {
                var nativeDocPtr = NativeInterface.CreateInputDoc(doc.docName, doc.docName.Length, doc.pages.Count);
                nativeDocs[documentIndex] = nativeDocPtr;
                if (nativeDocs[documentIndex] == IntPtr.Zero) {
                    for (int i = 0; i < documentIndex; i++)
                        NativeInterface.DeleteInputDoc(nativeDocs[i]);
                    return null;
                }

                int pageNum = 0;
                foreach (var pageInfo in doc.pages) {
                    //  Insert Page Dimensions
                    NativeInterface.InsertPageDimensions(nativeDocPtr, pageNum, doc.pages[pageNum].dimensions.width, doc.pages[pageNum].dimensions.height);
                    //  Insert Lines
                    unsafe {
                        // fixed pins memory so we can safely pass it to unmanaged code.
                        fixed (LineSegment* ptr = pageInfo.lines) {
                            NativeInterface.InsertLineSegments(nativeDocPtr, new IntPtr(ptr), pageInfo.lines.Length, pageNum);
                        }
                    }
                    // Insert Text Items if they exist.
                    if (pageInfo.text.Any()) {
                        NativeInterface.SetTextItemCount(nativeDocPtr, pageNum, pageInfo.text.Count());
                        foreach (var textInfo in pageInfo.text) {
                            NativeInterface.InsertTextItem(nativeDocPtr, pageNum, textInfo.text, textInfo.text.Length, textInfo.x1, textInfo.y1, textInfo.x2, textInfo.y2);
                        }
                    }

                    pageNum++;
                } //foreach page

                documentIndex++;
            }// foreach doc

            return nativeDocs;
        }

        /// <summary>
        /// Do autoalignment
        /// </summary>
        public unsafe List<List<BBMatrix>> DoAutoalignment(List<AutoalignDocInfo> docs, Action progFunc, Func<bool> cancFunc)
        {
            var nativeDocs = CreateNativeInputDocuments(docs);
            if (nativeDocs == null)
                throw new AutoalignmentException(ErrorCode.UnknownError);

            var pagesPerDoc = docs[0].pages.Count;
            var numMatrices = docs.Count * pagesPerDoc;
            var transforms = Enumerable.Repeat(new NativeInterface.Matrix(), numMatrices).ToArray();

            NativeInterface.ProgressFunc nativeProgFunc = new NativeInterface.ProgressFunc(progFunc);
            NativeInterface.IsCanceledFunc isCanceledFunc = new NativeInterface.IsCanceledFunc(cancFunc);

            int result;
            fixed (NativeInterface.Matrix* ptr = transforms) {
                result = NativeInterface.DoAutoalignment(nativeDocs, nativeDocs.Length, ptr, nativeProgFunc, isCanceledFunc);
            }
            foreach (var nativeDoc in nativeDocs)
                NativeInterface.DeleteInputDoc(nativeDoc);
            if (result != (int)ErrorCode.Success)
                throw new AutoalignmentException((ErrorCode)result);

            var groupedMats = GroupMatricesByDocument(transforms, docs.Count, pagesPerDoc);
            var referenceDoc = docs.First();
            return docs.Zip(groupedMats, (src, nativeMats) => {
                return ConvertFromNativeMatrices(src, referenceDoc, nativeMats);
            }).ToList();
        }

        public unsafe void DebugAutoalignment(List<AutoalignDocInfo> docs, string outputDir, int index)
        {
            var nativeDocs = CreateNativeInputDocuments(docs);
            if (nativeDocs == null)
                throw new AutoalignmentException(ErrorCode.UnknownError);

            var pagesPerDoc = docs[0].pages.Count;
            var numMatrices = docs.Count * pagesPerDoc;
            var transforms = Enumerable.Repeat(new NativeInterface.Matrix(), numMatrices).ToArray();

            int result;
            fixed (NativeInterface.Matrix* ptr = transforms) {
                result = NativeInterface.DebugAutoalignment(nativeDocs, outputDir, outputDir.Length, index);
            }

            foreach (var nativeDoc in nativeDocs)
                NativeInterface.DeleteInputDoc(nativeDoc);
            if (result != (int)ErrorCode.Success)
                throw new AutoalignmentException((ErrorCode)result);
        }

        public void DebugCalloutDetection(List<AutoalignDocInfo> docs, string outputDir)
        {
            var nativeDocs = CreateNativeInputDocuments(docs);
            if (nativeDocs == null)
                throw new AutoalignmentException(ErrorCode.UnknownError);

            var result = NativeInterface.DebugCalloutDetection(nativeDocs, nativeDocs.Length, outputDir, outputDir.Length);

            foreach (var nativeDoc in nativeDocs)
                NativeInterface.DeleteInputDoc(nativeDoc);
            if (result != (int)ErrorCode.Success)
                throw new AutoalignmentException((ErrorCode)result);
        }



        public IntPtr CreateMatchlineContext(LineSegment ml) {
            return NativeInterface.CreateMatchlineContext(ml.x1, ml.y1, ml.x2, ml.y2);
        }
        public IntPtr CreateMatchlineContext(float x1, float y1, float x2, float y2) {
            return NativeInterface.CreateMatchlineContext(x1, y1, x2, y2);
        }
        public void InsertSegIntoMatchlineContext(IntPtr ctxt, LineSegment seg, bool debug) {
            NativeInterface.InsertSegIntoMatchlineContext(ctxt, seg.x1, seg.y1, seg.x2, seg.y2, debug);
        }
        public void InsertSegIntoMatchlineContext(IntPtr ctxt, float x1, float y1, float x2, float y2, bool debug) {
            NativeInterface.InsertSegIntoMatchlineContext(ctxt, x1, y1, x2, y2, debug);
        }
        public BBMatrix Autostitch(IntPtr ctxtA, IntPtr ctxtB, ref ErrorCode result) {
            result = ErrorCode.Success;
            var nativeMat = new NativeInterface.Matrix();
            var nativeResult = NativeInterface.Autostitch(ctxtA, ctxtB, ref nativeMat);
            if (nativeResult != (int)ErrorCode.Success) {
                result = (ErrorCode)nativeResult;
                return null;
            }
            return FromNativeMatrix(nativeMat);
        }
        public BBMatrix DebugAutostitch(IntPtr ctxtA, IntPtr ctxtB, string outPath) {
            var nativeMat = new NativeInterface.Matrix();
            var nativeResult = NativeInterface.DebugAutostitch(ctxtA, ctxtB, ref nativeMat, outPath, outPath.Length);
            if (nativeResult != (int)ErrorCode.Success)
                throw new AutoalignmentException((ErrorCode)nativeResult);
            return FromNativeMatrix(nativeMat);
        }

        public void FinalizeMatchlineContext(IntPtr ctxt) {
            NativeInterface.FinalizeMatchlineContext(ctxt);
        }

        public void DeleteMatchlineContext(IntPtr ctxt) {
            NativeInterface.DeleteMatchlineContext(ctxt);
        }

        string Platform => RuntimeInformation.ProcessArchitecture == Architecture.Arm64
            ? "ARM64"
            : "x64";
    }
}
