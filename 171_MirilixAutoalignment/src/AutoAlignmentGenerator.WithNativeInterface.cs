using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Mirilix.Core.Graphics;

namespace Mirilix.Autoalignment
{
	public class AutoalignmentException : Exception
    {
        public ErrorCode errorCode;

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoalignmentException(ErrorCode v)
        {
            errorCode = v;
        }
    }//AutoalignmentException

    public struct Size
    {
        public float width;
        public float height;

        /// <summary>
        /// Constructor
        /// </summary>
        public Size(float w, float h)
        {
            width = w; height = h;
        }
    }//Size

    public struct LineSegment
    {
        private float x1, y1, x2, y2;

        public LineSegment(float v1, float v2, float v3, float v4)
        {
            x1 = v1; y1 = v2; x2 = v3; y2 = v4;
        }
    }//LineSegment

    public struct TextRect
    {
        public string text;
        public float x1, y1, x2, y2;

        public TextRect(string str, float v1, float v2, float v3, float v4)
        {
            text = str;
            x1 = v1; y1 = v2; x2 = v3; y2 = v4;
        }
    }//TextRect

    /// <summary>
    /// Encapsulates documented and automatic matching between a family of pdf's. 
    /// </summary>
    public class AutoAlignmentGenerator
    {
        /// <summary>
        /// ProgressFn is for progress bars. 
        /// </summary>
        public delegate void ProgressFn(int val);

        /// <summary>
        /// The expected directory containing opencv_world480.dll. 
        /// </summary>
        private static readonly string OPENCV_DEV_PATH = "OpenCV4\\x64\\bin";

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        static extern IntPtr LoadLibrary(string dllName);

        private static string GetNativeDLLPath(string pSource, string pRexLibrary)
        {
            try
            {
                var currentDirectory = Directory.GetCurrentDirectory();

                while (!currentDirectory.EndsWith(pSource))
                {
                    currentDirectory = Directory.GetParent(currentDirectory).FullName;
                }

                var subdirectories = Directory.GetDirectories(currentDirectory, pRexLibrary, SearchOption.AllDirectories);

                return subdirectories.Length == 0 ? null : subdirectories[0];
            }
            catch
            {
                return null;
            }
        }

		/// <summary>
		/// The name of the OpenCV dll in a release build.
		/// </summary>
		private static readonly string OPENCV_NAME = "opencv_world480.dll";
		
		/// <summary>
		/// The name of the OpenCV dll in a debug build.
		/// </summary>
		private static readonly string OPENCV_NAME_DBG = "opencv_world480d.dll";

		/// <summary>
		/// Returns the DLL Name based on it's configuration type.
		/// </summary>
		private string OpenCvDllName
		{
			get { return IsDebug ? OPENCV_NAME_DBG : OPENCV_NAME; }
		}

        private static readonly string AA_BASE_DEV_PATH = GetNativeDLLPath("\\Source", "pdf_matching");
        private static readonly string AA_DLL_NAME = "pdf_matching.dll";

		/// <summary>
		/// The path to the folder containing advanced features when installed.
		/// </summary>
		private static readonly string ADV_FEATURES = "AdvancedFeatures";

		/// <summary>
		/// The path to the folder containing x86 advanced features when installed.
		/// </summary>
		private static readonly string ADV_FEATURES_X86 = "AdvancedFeatures\\x86";

		/// <summary>
		/// Returns the opencv path
		/// </summary>
		private string OpenCvPath
		{
			get
			{
				var advPath = Environment.Is64BitProcess ? ADV_FEATURES : ADV_FEATURES_X86;
				if (!Debugger.IsAttached)
				{
					// DLL path
					try
					{
						return Path.Combine(RevuExeDirectory, advPath, OpenCvDllName);
					}
					catch
					{
						return Path.GetFullPath(@".\" + OpenCvDllName);
					}
				}

				var library = Environment.GetEnvironmentVariable("BB_LIBRARY");

				if (string.IsNullOrEmpty(library))
					throw new Exception("No BB_LIBRARY environment variable set.");

				return Path.Combine(library, OPENCV_DEV_PATH, OpenCvDllName);
			}
		}

		/// <summary>
		/// Returns the directory for the executing assembly.
		/// </summary>
		/// <returns>The path to the directory containing the currently executing assembly.</returns>
		private string RevuExeDirectory
		{
			get { return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location); }
		}

		/// <summary>
		/// Gets the built DLL. Only used in debug
		/// </summary>
		private string GetDevPath(string basePath, string dll)
		{
			if (!Debugger.IsAttached)
				throw new Exception("Can't find: '" + dll + "'");

			if (!Environment.Is64BitProcess)
				throw new Exception("We don't support debugging x86 room extraction");

			var build = IsDebug ? "Debug" : "Release";
			return Path.Combine(basePath, "x64", build, dll);
		}

		private static bool IsDebug
		{
			get
			{
#if DEBUG
				return true;
#else
				return false;
#endif
			}
		}

        /// <summary>
        /// Returns the path to the native autoalignment dll.
        /// When debugging, the dll built from source is used if it can be found.
        /// </summary>
        private string AutoAlignmentDllPath
        {
            get
            {
                if (Debugger.IsAttached)
                {
                    return AA_BASE_DEV_PATH != null ? GetDevPath(AA_BASE_DEV_PATH, AA_DLL_NAME) : Path.GetFullPath(@".\" + AA_DLL_NAME);
                }

				var advPath = Environment.Is64BitProcess ? ADV_FEATURES : ADV_FEATURES_X86;
				try
				{
					return Path.Combine(RevuExeDirectory, advPath, AA_DLL_NAME);
				}
				catch
				{
					return Path.GetFullPath(@".\" + AA_DLL_NAME);
				}
            }
        }

        public AutoAlignmentGenerator()
        {
            var openCvPath = OpenCvPath;
            var autoAlignPath = AutoAlignmentDllPath;
            
            if (!File.Exists(openCvPath))
                throw new FileNotFoundException("OpenCV not found: " + openCvPath);
            
            if (!File.Exists(autoAlignPath))
                throw new FileNotFoundException("Autoalignment NativeLibrary not found: " + autoAlignPath);
            
            LoadLibrary(openCvPath);
            LoadLibrary(autoAlignPath);
        }

        public string Version
        {
            get { return NativeInterface.Version; }
        }
        
        public int NumProgressSteps(int numDocs, int numPagesPerDoc)
        {
            return NativeInterface.NumMatchProgressSteps(numDocs, numPagesPerDoc);
        }

        private NativeInterface.Settings GetSettings(float? minBezSegment, float? calloutFilterSize)
        {
            NativeInterface.Settings settings = new NativeInterface.Settings();

            if (minBezSegment.HasValue)
            {
                settings.ExpandBeziers = true;
                settings.MinBezSegment = minBezSegment.Value;
            }

            if (calloutFilterSize.HasValue)
            {
                settings.UseCallouts = true;
                settings.CalloutFilterSize = calloutFilterSize.Value;
            }

            return settings;
        }

        private BBMatrix InvertVerticalCoord(float height) => new BBMatrix(1, 0, 0, -1, 0, height);

        private List<BBMatrix> ConvertFromNativeMatrices(AutoalignDocInfo srcInfo, AutoalignDocInfo dstInfo, List<NativeInterface.Matrix> nativeMats)
            => nativeMats.Select((nativeMat, matIndex) =>
            {
                var mat = new BBMatrix(nativeMat.a, nativeMat.d, nativeMat.b, nativeMat.e, nativeMat.c, nativeMat.f);

                var dstPageSize = dstInfo.pages[matIndex].dimensions;
                var srcPageSize = srcInfo.pages[matIndex].dimensions;

                var dstInvert = InvertVerticalCoord(dstPageSize.height);
                var srcInvert = InvertVerticalCoord(srcPageSize.height);

                return srcInvert * mat * dstInvert;
            }).ToList();

        private List<List<NativeInterface.Matrix>> GroupMatricesByDocument(NativeInterface.Matrix[] matrices, int numDocs, int numPages)
        {
            var output = Enumerable.Range(0, numDocs).Select(_ => Enumerable.Repeat(new NativeInterface.Matrix(), numPages).ToList()).ToList();
            for (int pageNum = 0; pageNum < numDocs * numPages; pageNum++)
            {
                int docNum = pageNum % numDocs;
                int pageInDoc = pageNum / numDocs;
                output[docNum][pageInDoc] = matrices[pageNum];
            }

            return output;
        }

        private nint[] CreateNativeInputDocuments(List<AutoalignDocInfo> docs)
        {
			nint[] inputDocs = new nint[docs.Count];
			int docNum = 0;

			foreach (var doc in docs)
			{
				inputDocs[docNum] = NativeInterface.CreateInputDoc(doc.docName, doc.docName.Length, doc.pages.Count);
				if (inputDocs[docNum] == IntPtr.Zero)
				{
					for (int i = 0; i < docNum; i++)
						NativeInterface.DeleteInputDoc(inputDocs[i]);
					return null;
				}

				int pageNum = 0;
				foreach (var page in doc.pages)
				{
					NativeInterface.InsertPageDimensions(inputDocs[docNum], pageNum, doc.pages[pageNum].dimensions.width, doc.pages[pageNum].dimensions.height);

					unsafe
					{
						fixed (LineSegment* linesFirst = page.lines)
						{
							NativeInterface.InsertLineSegments(inputDocs[docNum], new IntPtr(linesFirst), page.lines.Length, pageNum);
						}
					}

					if (page.text.Any())
					{
						NativeInterface.SetTextItemCount(inputDocs[docNum], pageNum, page.text.Count());
						foreach (var text in page.text)
						{
							NativeInterface.InsertTextItem(inputDocs[docNum], pageNum, text.text, text.text.Length, text.x1, text.y1, text.x2, text.y2);
						}
					}

					pageNum++;
				}

				docNum++;
			}

			return inputDocs;
		}

        public List<List<BBMatrix>> DoAutoalignment(List<AutoalignDocInfo> docs, Func<bool> progFunc)
        {            
            // Create and populate the structs, to be passed to pdf_matching
            IntPtr[] inputDocs = CreateNativeInputDocuments(docs);

            if (inputDocs == null)
                throw new AutoalignmentException(ErrorCode.UnknownError);

            // Pass the structs to pdf_matching
			int numPages = docs[0].pages.Count;
            int numResults = docs.Count() * numPages;
            NativeInterface.Matrix[] nativeMatOutput = Enumerable.Repeat(new NativeInterface.Matrix(), numResults).ToArray();
            
            int result;

            unsafe
            {
                NativeInterface.ProgressFunc progCallback = new NativeInterface.ProgressFunc(progFunc);
                fixed (NativeInterface.Matrix* nativeMatOutputFirst = nativeMatOutput)
                {
                    result = NativeInterface.DoAutoalignment(progCallback, inputDocs, inputDocs.Length, nativeMatOutputFirst);
                }
            }

            foreach (var doc in inputDocs)
                NativeInterface.DeleteInputDoc(doc);

            // Fetch Errors after cleanup
            if (result != (int)ErrorCode.Success)
                throw new AutoalignmentException((ErrorCode)result);

            // Output is [page][document] at this point 
            var nativeMatOutputGrouped = GroupMatricesByDocument(nativeMatOutput, docs.Count, numPages);
            
            AutoalignDocInfo referenceDocInfo = docs.First();
            var retval = docs.Zip(nativeMatOutputGrouped, (src, nativeMats) => ConvertFromNativeMatrices(src, referenceDocInfo, nativeMats)).ToList();

            return retval;
        }
    }//AutoAlignmentGenerator

    internal static class NativeInterface
    {
        [DllImport("pdf_matching.dll", EntryPoint = "get_version", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool GetVersion(StringBuilder str, int len);

        [DllImport("pdf_matching.dll", EntryPoint = "perform_match", CallingConvention = CallingConvention.StdCall)]
        internal unsafe static extern int Match(ref Settings settings, ProgressFunc prog, string[] pdf_paths, int n, Matrix* output);

        [DllImport("pdf_matching.dll", EntryPoint = "num_match_progress_steps", CallingConvention = CallingConvention.StdCall)]
        internal static extern int NumMatchProgressSteps(int numDrawings, int numPages);

        [DllImport("pdf_matching.dll", EntryPoint = "create_aa_input", CallingConvention = CallingConvention.StdCall)]
        internal static extern nint CreateInputDoc(string name, int n, int num_pages);
        [DllImport("pdf_matching.dll", EntryPoint = "delete_aa_input", CallingConvention = CallingConvention.StdCall)]
        internal static extern void DeleteInputDoc(nint ptr);

        [DllImport("pdf_matching.dll", EntryPoint = "autoalign", CallingConvention = CallingConvention.StdCall)]
        internal unsafe static extern int DoAutoalignment(ProgressFunc prog, nint[] docs, int n, Matrix* output);

        [DllImport("pdf_matching.dll", EntryPoint = "insert_line_segments", CallingConvention = CallingConvention.StdCall)]
        internal static extern void InsertLineSegments(nint inpDoc, nint lines, int lineCount, int page);

        [DllImport("pdf_matching.dll", EntryPoint = "insert_page_dimensions", CallingConvention = CallingConvention.StdCall)]
        internal static extern void InsertPageDimensions(nint ptr, int page, float wd, float hgt);

        [DllImport("pdf_matching.dll", EntryPoint = "set_text_item_count", CallingConvention = CallingConvention.StdCall)]
        internal static extern void SetTextItemCount(nint inpDoc, int page, int count);

        [DllImport("pdf_matching.dll", EntryPoint = "insert_text_item", CallingConvention = CallingConvention.StdCall)]
        internal static extern void InsertTextItem(nint inpDoc, int page, string name, int strlen, float x1, float y1, float x2, float y2);

        internal static string Version
        {
            get
            {
                StringBuilder sb = new StringBuilder(255);
                if (GetVersion(sb, 255))
                    return sb.ToString();
                else
                    return "error calling native dll.";
            }
        }

        internal struct Matrix { public float a, b, c, d, e, f; }

        internal struct MatrixPair { public Matrix matrix1; public Matrix matrix2; }

        public delegate bool ProgressFunc();

        internal struct Settings
        {
            public bool ExpandBeziers;
            public float MinBezSegment;
            public bool FilterHatching;
            public float HatchingFilterSize;
            public bool UseCallouts;
            public float CalloutFilterSize;
        }//Settings
    }//NativeInterface

    public struct AutoalignDocInfo
    {
        public string docName;
        public List<AutoalignPageInfo> pages;
    }

    public struct AutoalignPageInfo
    {
        public LineSegment[] lines;
        public List<TextRect> text;
        public Size dimensions;
    }

    public enum ErrorCode : int
    {
        Success = 0,
        UnknownError = 1,
        PdfParsingError = 2,
        MatchingFailure = 3,
        FileNotFound = 4,
    }
}//Namespace
