/*
 * Loads a native room-extraction library and its OpenCV dependency, then wraps the library's
 * exported functions in managed methods that throw when a call returns false. The constructor
 * resolves both DLL paths, loads them explicitly and creates the native singleton with the given
 * settings, and Initialize is a separate call after that. The image, stroke, wall-point, undo/redo
 * and settings calls all act on that one native state. Results come back as flat float arrays
 * whose polygons end at NaN markers, and private helpers rebuild them into point lists and wall
 * polylines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;

namespace RexLibrary
{
    /// <summary>
    /// One wall as read back from native output: a thickness value followed in the flat array by
    /// its vertex list.
    /// </summary>
    public struct WallPolyline
    {
        public float Thickness;
        public List<PointF> Verts;

        public WallPolyline(float thickness, List<PointF> verts)
        {
            Thickness = thickness;
            Verts = verts;
        }
    }

    /// <summary>
    /// Every instance drives the same native singleton through the static DllWrapper, so separate
    /// instances do not have separate state.
    /// </summary>
    public class RoomExtractor
    {
        /// <summary>
        /// Relative to the directory named by an environment variable; used for OpenCV only when a
        /// debugger is attached.
        /// </summary>
        static readonly string OPENCV_DEV_PATH = @"OpenCV4\x64\bin";

        // OpenCV dll name is dependent on the REx .dll being used
        static readonly string OPENCV_NAME = @"opencv_world480.dll";
        static readonly string OPENCV_NAME_DBG = @"opencv_world480d.dll";

        /// <summary>
        /// Computed once at type initialization from the current directory at that moment, and null
        /// if the search fails.
        /// </summary>
        static readonly string REX_BASE_DEV_PATH = GetRexPath(@"\Source", "RexNativeLibrary");
        static readonly string REX_DLL_NAME = "Mirilix.RexNativeLibrary.dll";
        static readonly string ADV_FEATURES = "AdvancedFeatures";
        static readonly string ADV_FEATURES_X86 = @"AdvancedFeatures\x86";

        /// <summary>
        /// Loading both DLLs by full path first means the bare-name DllImport declarations below
        /// bind to these already-loaded modules.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllName);

        // Enters the directories until finding the one that ends in the src param
        // Then Searches in that directory recursively for the lib param.  This is useful if you can count on your output
        // being in a single folder org.  Saves you from doing wildcards and just hardcoding it
        static string GetRexPath(string pSource, string pRexLibrary)
        {
            try
            {
                string currentDir = Directory.GetCurrentDirectory();
                // Walking up past the root makes GetParent return null, and the resulting
                // exception is caught below, so a missing folder yields null.
                while (!currentDir.EndsWith(pSource))
                {
                    currentDir = Directory.GetParent(currentDir).FullName;
                }

                // Only the first directory match is used, even if several folders carry that name.
                string[] pathMatches = Directory.GetDirectories(currentDir, pRexLibrary, SearchOption.AllDirectories);
                if (pathMatches.Length > 0)
                {
                    return pathMatches[0];
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// IsDebug is always false, so the release OpenCV file name is always chosen.
        /// </summary>
        string OpenCvDllName
        {
            get
            {
                return (IsDebug) ? OPENCV_NAME_DBG : OPENCV_NAME;
            }
        }
        public RoomExtractor(SettingsStruct settings)
        {
            string opencv = OpenCvPath;
            string rex = RexPath;

            // Both files are checked before either is loaded, so a missing file fails with its
            // path in the message and nothing is loaded.
            if (!File.Exists(opencv))
            {
                throw new FileNotFoundException("OpenCV not found: " + opencv);
            }

            if (!File.Exists(rex))
            {
                throw new FileNotFoundException("RexNativeLibrary not found: " + rex);
            }

            // OpenCV is loaded before the extraction library, which the comment above ties to a
            // particular OpenCV build.
            LoadLibrary(opencv);
            LoadLibrary(rex);

            // The settings struct is passed by reference into native code, so its field layout
            // must match what the library expects.
            DllWrapper.CreateNativeSingleton(ref settings);
        }

        /// <summary>
        /// Must follow construction, since it acts on the singleton the constructor created.
        /// </summary>
        public void Initialize()
        {
            if (!DllWrapper.Initialize())
                throw new Exception("native RoomExtractor.Initialize() failed");
        }

        static bool IsDebug
        {
            get { return false; }
        }

        public string Version
        {
            get
            {
                // The builder's capacity and the length passed to native code are both 255, so the
                // native side can write at most that much.
                StringBuilder builder = new StringBuilder(255);

                // A false return is reported as IndexOutOfRangeException rather than the generic
                // exception used elsewhere.
                if (!DllWrapper.GetVersion(builder, 255))
                {
                    throw new IndexOutOfRangeException();
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Unlike the other wrappers, this returns the native result instead of throwing on
        /// failure.
        /// </summary>
        public bool SetImageData(int wd, int hgt, int stride, int channels, IntPtr data)
        {
            return DllWrapper.SetImage(wd, hgt, stride, channels, data);
        }

        public void ShowDebugRectangle(int x=0, int y=0, int wd=0, int hgt=0)
        {
            if (!DllWrapper.ShowDebugRectangle(x, y, wd, hgt))
                throw new Exception("native RoomExtractor.ShowDebugRectangle() failed");
        }

        /// <summary>
        /// Undo and Redo share one native entry point: true means undo, false means redo.
        /// </summary>
        public void Undo()
        {
            if (!DllWrapper.performUndoRedo(true))
                throw new Exception("native RoomExtractor.performUndoRedo(true) failed");
        }

        public void Redo()
        {
            if (!DllWrapper.performUndoRedo(false))
                throw new Exception("native RoomExtractor.performUndoRedo(false) failed");
        }

        /// <summary>
        /// The native call fills eight ints as four x,y pairs. The first pair is always returned.
        /// If the second x equals kSentinel, only that one point comes back, otherwise all four do.
        /// A false return gives null.
        /// </summary>
        public List<Point> AddWallPoint(int x, int y)
        {
            int[] output = new int[8];
            if (DllWrapper.AddWallPoint(x, y, output))
            {
                var result = new List<Point>()
                {
                    new Point( output[0], output[1] )
                };

                if (output[2] != kSentinel)
                {
                    result.Add(new Point(output[2], output[3]));
                    result.Add(new Point(output[4], output[5]));
                    result.Add(new Point(output[6], output[7]));
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Interleaves the points as x,y for native use: for example (1,2),(3,4) becomes [1,2,3,4]
        /// with n = 2, so n counts points, not floats.
        /// </summary>
        public bool AddWallPolyline(List<PointF> polyline)
        {
            int n = polyline.Count;
            float[] flattenedPolyline = new float[2 * n];
            for (int ii=0; ii<n; ++ii)
            {
                flattenedPolyline[2 * ii] = polyline[ii].X;
                flattenedPolyline[2 * ii + 1] = polyline[ii].Y;
            }
            return DllWrapper.AddWallPolyline(n, flattenedPolyline);
        }

        string OpenCvPath
        {
            get
            {
                // The 32-bit build is looked for in an x86 subfolder, the 64-bit build directly in
                // the feature folder.
                string arch = Environment.Is64BitProcess ? ADV_FEATURES : ADV_FEATURES_X86;
                string opencv;

                // Without a debugger the DLL sits beside the entry executable. If that path cannot
                // be built, for instance when there is no entry assembly, it falls back to the
                // current directory.
                if (!Debugger.IsAttached)
                {
                    try
                    {
                        opencv = Path.Combine(RevuExeDirectory, arch, OpenCvDllName);
                    }
                    catch
                    {
                        opencv = Path.GetFullPath(@".\" + OpenCvDllName);
                    }
                }
                else
                {
                    // When debugging, the path comes from this environment variable and is
                    // required, so an unset or empty value throws.
                    string bbLibrary = Environment.GetEnvironmentVariable("BB_LIBRARY");

                    if (String.IsNullOrEmpty(bbLibrary))
                    {
                        throw new Exception("No BB_LIBRARY environment variable set.");
                    }
                    
                    opencv = Path.Combine(bbLibrary, OPENCV_DEV_PATH, OpenCvDllName);
                }

                return opencv;
            }
        }

        string RexPath
        {
            get
            {
                if (Debugger.IsAttached)
                {
                    // With a debugger, the path under the source tree found at startup is used,
                    // and the current directory only when that search returned null.
                    return (REX_BASE_DEV_PATH != null) ? GetDevPath(REX_BASE_DEV_PATH, REX_DLL_NAME) : Path.GetFullPath(@".\" + REX_DLL_NAME);
                }
                else
                {
                    string arch = Environment.Is64BitProcess ? ADV_FEATURES : ADV_FEATURES_X86;

                    try
                    {
                        return Path.Combine(RevuExeDirectory, arch, REX_DLL_NAME);
                    }
                    catch
                    {
                        return Path.GetFullPath(@".\" + REX_DLL_NAME);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the entry assembly's location, so it depends on how the host process was started.
        /// </summary>
        string RevuExeDirectory
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }
        }

        string GetDevPath(string basePath, string dll)
        {
            if (!Debugger.IsAttached)
                throw new Exception("Can't find: '" + dll + "'");

            if (!Environment.Is64BitProcess)
                throw new Exception("We don't support debugging x86 room extraction");

            // IsDebug is always false, so this always picks the Release subfolder.
            string config = IsDebug ? "Debug" : "Release";

            return Path.Combine(basePath, "x64", config, dll);
        }

        /// <summary>
        /// Start, Apply and End forward stroke calls to native code, with Apply taking one point
        /// per call, and each throws on a false return.
        /// </summary>
        public void Start()
        {
            if (!DllWrapper.StartStroke())
                throw new Exception("native RoomExtractor.StartStroke() failed");
        }

        public void End()
        {
            if (!DllWrapper.EndStroke())
                throw new Exception("native RoomExtractor.EndStroke() failed");
        }

        public void Apply(Point pt)
        {
            if (!DllWrapper.ApplyStroke(pt.X, pt.Y))
                throw new Exception("native RoomExtractor.ApplyStroke() failed");
        }

        /// <summary>
        /// The two flags pick which layers native code clears.
        /// </summary>
        public void Clear(bool walls, bool floors)
        {
            if(!DllWrapper.Clear(walls, floors))
                throw new Exception("native RoomExtractor.Clear() failed");
        }

        public void SetSettings( SettingsStruct settings )
        {
            if (!DllWrapper.SetSettings(ref settings))
                throw new Exception("native RoomExtractor.SetSettings() failed");
        }

        /// <summary>
        /// Native code first reports how many floats the output holds. A negative count is an
        /// error. Zero gives null when only new polygons were asked for, and an empty list
        /// otherwise, so callers can tell "nothing new" from "no polygons". A positive count is
        /// fetched into an array of that size and split into polygons.
        /// </summary>
        public List<List<PointF>> TryGetOutput(bool justNewPolys, PolygonOutputMode mode = PolygonOutputMode.Raw)
        {
            int len = DllWrapper.TryGetOutput(justNewPolys, mode);

            if (len < 0)
                throw new Exception("native RoomExtractor.TryGetOutput() failed");
            else if (len == 0)
                return justNewPolys ? null : new List<List<PointF>>();
            else
            {
                float[] ary = new float[len];

                if (!DllWrapper.GetOutput(ary, len))
                    throw new Exception("native RoomExtractor.GetOutput() failed");

                return UnflattenPolygons(ary);
            }
        }

        /// <summary>
        /// Same size-then-fetch pattern as TryGetOutput, except that zero always yields an empty
        /// list.
        /// </summary>
        public List<WallPolyline> GetWallPolylines()
        {
            int len = DllWrapper.GetSizeOfWalls();

            if (len < 0)
                throw new Exception("native RoomExtractor.GetWalls() failed");
            else if (len == 0)
                return new List<WallPolyline>();
            else
            {
                float[] ary = new float[len];
                if (!DllWrapper.GetWallPolylines(ary, len))
                    throw new Exception("native RoomExtractor.GetWallPolylines() failed");
                return UnflattenWallPolylines(ary);
            }
        }

        List<WallPolyline> UnflattenWallPolylines(float[] ary)
        {
            var result = new List<WallPolyline>();
            WallPolyline? pl;
            int jj = 0;
            // Each wall is read as thickness, then points up to a NaN. For example [5, 1,2, 3,4,
            // NaN] gives one wall of thickness 5 with two vertices.
            while (jj < ary.Length && (pl = UnflattenWallPolyline(ary, ref jj)).HasValue)
            {
                result.Add(pl.Value);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the array ends before a thickness or before any vertex data, which
        /// stops the loop in the caller.
        /// </summary>
        WallPolyline? UnflattenWallPolyline(float[] ary, ref int i)
        {
            if (i >= ary.Length)
            {
                return null;
            }
            float thickness = ary[i++];
            if (i >= ary.Length)
            {
                return null;
            }
            List<PointF> vertexList = GetNextPoly(ary, ref i);
            if (vertexList == null)
            {
                return null;
            }

            return new WallPolyline(thickness, vertexList);
        }

        /// <summary>
        /// Polygons are separated by NaN. For example [1,2,3,4,NaN,5,6,NaN] gives (1,2),(3,4) and
        /// then (5,6). GetNextPoly never returns null, so the loop ends only when the index reaches
        /// the array length.
        /// </summary>
        List<List<PointF>> UnflattenPolygons(float[] ary)
        {
            var result = new List<List<PointF>>();

            List<PointF> pl;
            int ii = 0;
            while (ii < ary.Length && (pl = GetNextPoly(ary, ref ii)) != null)
            {
                result.Add(pl);
            }

            return result;
        }

        /// <summary>
        /// Reads points until it reaches a NaN or the end of the array, consuming the NaN, and may
        /// return an empty list.
        /// </summary>
        List<PointF> GetNextPoly(float[] ary, ref int index)
        {
            List<PointF> result = new List<PointF>();

            PointF? pt;
            while (index < ary.Length && (pt = GetNextPoint(ary, ref index)) != null)
            {
                result.Add(pt.Value);
            }

            return result;
        }

        /// <summary>
        /// Returns null and advances one slot at a NaN separator. Otherwise it reads an x,y pair
        /// and advances two slots.
        /// </summary>
        PointF? GetNextPoint(float[] ary, ref int index)
        {
            if (index >= ary.Length)
            {
                return null;
            }

            PointF? result;

            if (!Single.IsNaN(ary[index]))
            {
                // An x with no y after it, or a y equal to kSentinel, is treated as corrupt output
                // and throws.
                if (index == ary.Length - 1 || ary[index+1] == kSentinel)
                {
                    throw new Exception("Malformed output from native room extraction.");
                }
                result = new PointF(ary[index], ary[index + 1]);
                index += 2;
            }
            else
            {
                result = null;
                index += 1;
            }

            return result;
        }

        /// <summary>
        /// Shared marker value: an int in AddWallPoint output, and compared as a float in
        /// GetNextPoint.
        /// </summary>
        private static int kSentinel = -32767;
    }

    /// <summary>
    /// Passed by reference to native code, so field order defines the layout. The constructor takes
    /// its arguments in a different order than the fields, so reordering fields changes the
    /// marshaled layout.
    /// </summary>
    public struct SettingsStruct
    {
        public int WallToolSize;
        public int FloorToolSize;
        public float FillSpeed;
        public bool UseEightCellNeighborhood;

        public SettingsStruct(int wallToolSize, int floorToolSize, bool useEightCellNeighborhood, float speed)
        {
            WallToolSize = wallToolSize;
            FloorToolSize = floorToolSize;
            UseEightCellNeighborhood = useEightCellNeighborhood;
            FillSpeed = speed;
        }
    }

    /// <summary>
    /// The bare DLL name in each import resolves to the module the RoomExtractor constructor
    /// already loaded by full path. Bool returns and parameters use the default 4-byte Win32 BOOL
    /// marshaling.
    /// </summary>
    static class DllWrapper
    {
        /// <summary>
        /// Native code writes the version into the builder, up to the given length.
        /// </summary>
        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexGetVersion", CallingConvention = CallingConvention.StdCall)]
        public static extern bool GetVersion(StringBuilder str, int len);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexCreateNativeSingleton", CallingConvention = CallingConvention.StdCall)]
        public static extern void CreateNativeSingleton(ref SettingsStruct settings);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexInitialize", CallingConvention = CallingConvention.StdCall)]
        public static extern bool Initialize();

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexSetImage", CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetImage(int wd, int hgt, int stride, int channels, IntPtr data);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexAddWallPoint", CallingConvention = CallingConvention.StdCall)]
        public static extern bool AddWallPoint(int x, int y, int[] output);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexAddWallPolyline", CallingConvention = CallingConvention.StdCall)]
        public static extern bool AddWallPolyline(
            int n,
            float[] flattenedPolyline);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexStartStroke", CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartStroke();

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexEndStroke", CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndStroke();

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexApplyStroke", CallingConvention = CallingConvention.StdCall)]
        public static extern bool ApplyStroke(int x, int y);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexTryGetOutput", CallingConvention = CallingConvention.StdCall)]
        public static extern int TryGetOutput(bool justNewPolys, PolygonOutputMode mode);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexGetSizeOfWalls", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetSizeOfWalls();

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexGetWallPolylines", CallingConvention = CallingConvention.StdCall)]
        public static extern bool GetWallPolylines(float[] ary, int sz);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexGetOutput", CallingConvention = CallingConvention.StdCall)]
        public static extern bool GetOutput(float[] ary, int sz);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexShowDebugRectangle", CallingConvention = CallingConvention.StdCall)]
        public static extern bool ShowDebugRectangle(int x, int y, int wd, int hgt);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexClear", CallingConvention = CallingConvention.StdCall)]
        public static extern bool Clear(bool walls, bool floors);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexGetSettings", CallingConvention = CallingConvention.StdCall)]
        public static extern bool GetSettings(ref SettingsStruct settings);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexSetSettings", CallingConvention = CallingConvention.StdCall)]
        public static extern bool SetSettings(ref SettingsStruct settings);

        [DllImport("Mirilix.RexNativeLibrary.dll", EntryPoint = "rexPerformUndoRedo", CallingConvention = CallingConvention.StdCall)]
        public static extern bool performUndoRedo(bool undo);
    }

    /// <summary>
    /// Passed to native code as its integer value, so these numbers must match what the library
    /// expects.
    /// </summary>
    public enum PolygonOutputMode
    {
        Raw = 0,
        Standard = 1,
        Optimized = 2,
        OptimizedWithCurves = 3,
        Polygons = 4,
    }
}
