// The pointer (WM_POINTER*) and gesture (WM_GESTURE) parts of user32.dll that the camera preview
// panels (194, 044, 035) and the document canvases (100, 136) call. Plain Win32 entry points,
// structures and constants (winuser.h), nothing more.
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    public static partial class User32
    {
        public const int WM_GESTURE = 0x0119;
        public const int WM_GESTURENOTIFY = 0x011A;
        public const int WM_MOUSEWHEEL = 0x020A;
        public const int WM_POINTERUPDATE = 0x0245;
        public const int WM_POINTERDOWN = 0x0246;
        public const int WM_POINTERUP = 0x0247;

        public const int GF_BEGIN = 0x00000001;
        public const int GF_END = 0x00000004;
        public const int GID_ZOOM = 3;
        public const int GID_PAN = 4;
        public const int GID_ROTATE = 5;
        public const int GC_ZOOM = 0x00000001;
        public const int GC_PAN = 0x00000001;
        public const int GC_PAN_WITH_SINGLE_FINGER_VERTICALLY = 0x00000002;
        public const int GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY = 0x00000004;
        public const int GC_PAN_WITH_GUTTER = 0x00000008;
        public const int GC_PAN_WITH_INERTIA = 0x00000010;
        public const int GC_ROTATE = 0x00000001;

        public enum GestureFlags
        {
            GF_BEGIN = 0x00000001,
            GF_INERTIA = 0x00000002,
            GF_END = 0x00000004,
        }

        public enum GestureIDValues
        {
            BEGIN = 1,
            END = 2,
            ZOOM = 3,
            PAN = 4,
            ROTATE = 5,
            TWOFINGERTAP = 6,
            PRESSANDTAP = 7,
        }

        public enum GestureConfigType
        {
            GID_ZOOM = 3,
            GID_PAN = 4,
            GID_ROTATE = 5,
            GID_TWOFINGERTAP = 6,
            GID_PRESSANDTAP = 7,
        }

        [Flags]
        public enum GestureConfigFlags
        {
            GC_ALLGESTURES = 0x00000001,
            GC_ZOOM = 0x00000001,
            GC_PAN = 0x00000001,
            GC_PAN_WITH_SINGLE_FINGER_VERTICALLY = 0x00000002,
            GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY = 0x00000004,
            GC_PAN_WITH_GUTTER = 0x00000008,
            GC_PAN_WITH_INERTIA = 0x00000010,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GESTURECONFIG
        {
            public int dwID;
            public int dwWant;
            public int dwBlock;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTS
        {
            public short x;
            public short y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GESTUREINFO
        {
            public int cbSize;
            public int dwFlags;
            public int dwID;
            public IntPtr hwndTarget;
            public POINTS ptsLocation;
            public int dwInstanceID;
            public int dwSequenceID;
            public ulong ullArguments;
            public int cbExtraArgs;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetGestureConfig(IntPtr hwnd, int dwReserved, int cIDs, IntPtr pGestureConfig, int cbSize);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetGestureInfo(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

        public enum POINTER_INPUT_TYPE : uint
        {
            PT_POINTER = 1,
            PT_TOUCH = 2,
            PT_PEN = 3,
            PT_MOUSE = 4,
            PT_TOUCHPAD = 5,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            // 129's BBControl builds points with new POINT(x, y).
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTER_INFO
        {
            public POINTER_INPUT_TYPE pointerType;
            public uint pointerId;
            public uint frameID;
            public uint pointerFlags;
            public IntPtr sourceDevice;
            public IntPtr hwndTarget;
            public POINT ptPixelLocation;
            public POINT ptHimetricLocation;
            public POINT ptPixelLocationRaw;
            public POINT ptHimetricLocationRaw;
            public uint dwTime;
            public uint historyCount;
            public int InputData;
            public uint dwKeyStates;
            public ulong PerformanceCount;
            public POINTER_BUTTON_CHANGE_TYPE ButtonChangeType;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTER_TOUCH_INFO
        {
            public POINTER_INFO pointerInfo;
            public uint touchFlags;
            public uint touchMask;
            public RECT rcContact;
            public RECT rcContactRaw;
            public uint orientation;
            public uint pressure;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetPointerType(uint pointerId, out POINTER_INPUT_TYPE pointerType);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetPointerTouchInfo(uint pointerId, out POINTER_TOUCH_INFO touchInfo);

        /// <summary>The pointer infos of one input frame; with a zero buffer only the count is set.</summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetPointerFrameInfo(uint pointerId, ref uint pointerCount, IntPtr pointerInfo);

        /// <summary>The pen infos of one input frame; with a zero buffer only the count is set.</summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetPointerFramePenInfo(uint pointerId, ref uint pointerCount, IntPtr penInfo);

        /// <summary>The pointer id held in the low word of a WM_POINTER* wParam.</summary>
        public static uint GET_POINTERID_WPARAM(uint wParam)
        {
            return wParam & 0xFFFF;
        }

        /// <summary>
        /// The pointer id held in the low word of a WM_POINTER* wParam; pIsValid is false when the
        /// value is no 32-bit WPARAM, and the id is then 0.
        /// </summary>
        public static uint GET_POINTERID_WPARAM(IntPtr wParam, out bool pIsValid)
        {
            long value = wParam.ToInt64();
            pIsValid = value >= 0 && value <= uint.MaxValue;
            return pIsValid ? GET_POINTERID_WPARAM((uint)value) : 0;
        }

        /// <summary>GetSystemMetrics(SM_DIGITIZER) flags.</summary>
        [Flags]
        public enum Digitizer
        {
            NID_INTEGRATED_TOUCH = 0x01,
            NID_EXTERNAL_TOUCH = 0x02,
            NID_INTEGRATED_PEN = 0x04,
            NID_EXTERNAL_PEN = 0x08,
            NID_MULTI_INPUT = 0x40,
            NID_READY = 0x80,
        }

        public enum SystemMetrics
        {
            SM_TABLETPC = 86,
            SM_DIGITIZER = 94,
            SM_MAXIMUMTOUCHES = 95,
        }

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(SystemMetrics nIndex);
    }
}
