/*
 * Declares the StdCall entry points of pdf_matching.dll and the value types passed across them. An
 * input document is made by CreateInputDoc, then filled page by page with dimensions, line
 * segments and, when a page has text, a text item count followed by the items. The handles go as
 * an array to the autoalign or debug entry points and are freed with DeleteInputDoc. Matchline
 * contexts are a second handle type, created from one segment, fed further segments and compared
 * in pairs by Autostitch. Results come back as int ErrorCode values and six-float Matrix records.
 */
using Mirilix.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Autoalignment
{
    internal static class NativeInterface
    {
        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "get_version")]
        internal static extern bool GetVersion(StringBuilder str, int len);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "num_match_progress_steps")]
        internal static extern int NumMatchProgressSteps(int numDrawings, int numPages);

        /// <summary>
        /// Returns IntPtr.Zero on failure, which the generator checks; a non-zero handle is
        /// released only through DeleteInputDoc.
        /// </summary>
        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "create_aa_input")]
        internal static extern IntPtr CreateInputDoc(string name, int n, int num_pages);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "delete_aa_input")]
        internal static extern void DeleteInputDoc(IntPtr ptr);

        public delegate void ProgressFunc();
        public delegate bool IsCanceledFunc();

        /// <summary>
        /// output must hold docs times pages matrices, filled with the document index varying
        /// fastest: with 2 docs, entry 3 is doc 1, page 1.
        /// </summary>
        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "autoalign")]
        internal unsafe static extern int DoAutoalignment(IntPtr[] docs, int n, Matrix* output, ProgressFunc prog, IsCanceledFunc canc);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "debug_autoalign")]
        internal static extern int DebugAutoalignment(IntPtr[] docs, string output_dir, int strlen, int index);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "debug_callout_detection")]
        internal static extern int DebugCalloutDetection(IntPtr[] docs, int n, string output_dir, int strlen);

        /// <summary>
        /// lines points at lineCount pinned LineSegment values, read as four consecutive floats
        /// each.
        /// </summary>
        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "insert_line_segments")]
        internal static extern void InsertLineSegments(IntPtr inpDoc, IntPtr lines, int lineCount, int page);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "insert_page_dimensions")]
        internal static extern void InsertPageDimensions(IntPtr ptr, int page, float wd, float hgt);

        /// <summary>
        /// The generator calls this before any InsertTextItem for the page, and only when the page
        /// has text.
        /// </summary>
        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "set_text_item_count")]
        internal static extern void SetTextItemCount(IntPtr inpDoc, int page, int count);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "insert_text_item")]
        internal static extern void InsertTextItem(IntPtr inpDoc, int page, string name, int strlen, float x1, float y1, float x2, float y2);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "create_matchline_cntxt")]
        internal static extern IntPtr CreateMatchlineContext(float x1, float y1, float x2, float y2);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "insert_seg_into_matchline_cntxt")]
        internal static extern void InsertSegIntoMatchlineContext(IntPtr ctxt, float x1, float y1, float x2, float y2, bool debug);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "finalize_matchline_cntxt")]
        internal static extern void FinalizeMatchlineContext(IntPtr ptr);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "delete_matchline_cntxt")]
        internal static extern void DeleteMatchlineContext(IntPtr ptr);

        /// <summary>
        /// Writes the result into output only by ref; a non-zero return leaves the generator
        /// returning null.
        /// </summary>
        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "autostitch")]
        internal static extern int Autostitch(IntPtr matchlineCtxtA, IntPtr matchlineCtxtB, ref Matrix output);

        [DllImport("pdf_matching.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "debug_autostitch")]
        internal static extern int DebugAutostitch(IntPtr matchlineCtxtA, IntPtr matchlineCtxtB, ref Matrix output, string output_dir, int strlen);


        /// <summary>
        /// Uses a 255-character buffer and returns a fixed message instead of throwing when the
        /// native call reports false.
        /// </summary>
        internal static string Version {
            get {
                StringBuilder verStr = new StringBuilder(255);
                if (GetVersion(verStr, 255)) {
                    return verStr.ToString();
                }
                return "error calling native dll.";
            }
        }

        /// <summary>
        /// The generator builds BBMatrix(a, d, b, e, c, f), so c and f become its last two
        /// arguments.
        /// </summary>
        public struct Matrix
        {
            public float a;
            public float b;
            public float c;
            public float d;
            public float e;
            public float f;
        }

        internal struct MatrixPair
        {
            public Matrix matrix1;
            public Matrix matrix2;
        }

        /// <summary>
        /// Each bool switches on the float after it; GetSettings sets ExpandBeziers and UseCallouts
        /// only for non-null arguments.
        /// </summary>
        internal struct Settings
        {
            public bool ExpandBeziers;
            public float MinBezSegment;
            public bool FilterHatching;
            public float HatchingFilterSize;
            public bool UseCallouts;
            public float CalloutFilterSize;
        }
    }


    /// <summary>
    /// DoAutoalignment takes the first document's page count for all documents and uses that
    /// document's page heights to convert every result.
    /// </summary>
    public struct AutoalignDocInfo
    {
        public string docName;
        public List<AutoalignPageInfo> pages;
    }

    /// <summary>
    /// lines and text are read without null checks, and dimensions.height flips the native Y-down
    /// matrices.
    /// </summary>
    public struct AutoalignPageInfo
    {
        public LineSegment[] lines;
        public List<TextRect> text;
        public Size dimensions;
    }

    /// <summary>
    /// Native calls return these as ints that are cast straight back, so the numbers must match the
    /// DLL.
    /// </summary>
    public enum ErrorCode
    {
        Success = 0,
        Canceled = 1,
        UnknownError = 2,
        MatchingFailure = 3,
        FileNotFound = 4,
        StitchingFailure = 5,
        InvalidMatchline = 6,
        OutOfTime = 7
    }
}
