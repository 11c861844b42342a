using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities;

namespace Mirilix.Framework.Support.TSF.MSAA
{
    /// <summary>
    /// A runtime-callable COM class. Calls cross into the native object named by the Guid, and the
    /// method order here does not define the vtable; the interface declarations do.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("BF426F7E-7A5E-44D6-830C-A390EA9462A3")]
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    public class DocWrapClass : DocWrap, IDocWrap
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetWrappedDoc([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetDoc([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown), In] object punk);
    }

    /// <summary>
    /// For IUnknown-based COM interfaces the declaration order of methods is the vtable order.
    /// Inserting, removing or reordering members here calls the wrong native slot.
    /// </summary>
    [Guid("4C896039-7B6D-49E6-A8C1-45116A98292B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAccClientDocMgr
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDocuments([MarshalAs(UnmanagedType.Interface)] out IEnumUnknown enumUnknown);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LookupByHWND([In] [ComAliasName("TSF.wireHWND")] ref IntPtr hWnd, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LookupByPoint([In] tagPOINT pt, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFocused([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
    }

    [Guid("1DC4CB5F-D737-474D-ADE9-5CCFC9BC1CC9")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAccDictionary
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLocalizedString([In] ref Guid Term, [In] uint lcid, [MarshalAs(UnmanagedType.BStr)] out string pResult, out uint plcid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetParentTerm([In] ref Guid Term, out Guid pParentTerm);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMnemonicString([In] ref Guid Term, [MarshalAs(UnmanagedType.BStr)] out string pResult);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LookupMnemonicTerm([MarshalAs(UnmanagedType.BStr), In] string bstrMnemonic, out Guid pTerm);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConvertValueToString([In] ref Guid Term, [In] uint lcid, [MarshalAs(UnmanagedType.Struct), In] object varValue, [MarshalAs(UnmanagedType.BStr)] out string pbstrResult, out uint plcid);
    }

    /// <summary>
    /// The IID is that of the standard COM IUnknown enumerator. RemoteNext is declared with a
    /// single out object, so use celt = 1 per call, and pceltFetched reports 0 at the end.
    /// </summary>
    [Guid("00000100-0000-0000-C000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumUnknown
    {
        /// <summary>
        /// With celt above 1 only one element fits the out parameter, so batching more per call
        /// cannot be marshaled by this signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoteNext([In] uint celt, [MarshalAs(UnmanagedType.IUnknown)] out object rgelt, out uint pceltFetched);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In] uint celt);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumUnknown ppenum);
    }

    /// <summary>
    /// Enable and Disable act system-wide for MSAA support in text services, not only for this
    /// process, so calls should be paired.
    /// </summary>
    [Guid("B5F8FB3B-393F-4F7C-84CB-504924C2705A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface ITfMSAAControl
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SystemEnableMSAA();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SystemDisableMSAA();
    }

    [Guid("a415e162-157d-417d-8a8c-0ab26c7d2781")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfReverseConversion
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DoReverseConversion([MarshalAs(UnmanagedType.LPWStr), In] string lpstr, out ITfReverseConversionList ppList);
    }

    [Guid("151d69f0-86f4-4674-b721-56911e797f47")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfReverseConversionList
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLength(out uint puIndex);
        /// <summary>
        /// Gets the string at position uIndex; GetLength gives the count.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetString([In] uint uIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstr);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("b643c236-c493-41b6-abb3-692412775cc4")]
    [ComImport]
    public interface ITfReverseConversionMgr
    {
        /// <summary>
        /// Unlike the other methods, langid and dwflag are passed by value, and their widths must
        /// match the native parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetReverseConversion(LanguageID langid, [In] ref Guid guidProfile, TF_RCM dwflag, out ITfReverseConversion ppReverseConversion);
    }

    [Guid("08CD963F-7A3E-4F5C-9BD8-D692BB043C5B")]
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MSAAControlClass : MSAAControl, ITfMSAAControl
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SystemDisableMSAA();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SystemEnableMSAA();
    }

    /// <summary>
    /// Pack = 4 with two Int32 fields gives an 8-byte layout, matching the native POINT that
    /// LookupByPoint passes by value. Reordering or retyping the fields changes what the native
    /// side reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagPOINT
    {
        public int x;
        public int y;
    }
}
namespace Mirilix.Framework.Tabs
{
    public interface ICollapsePanelContainer
    {
        int TopOffset { get; }
        bool BackgroundInHeadersOnly { get; }
        int GetHeaderOffset(CollapsePanel pCollapsePanel);
    }

    /// <summary>
    /// Both is distinct from NotNone, so a selection check must handle all three values rather than
    /// treat this as a bool.
    /// </summary>
    public enum LayerSelectionType
    {
        None = 0,
        NotNone = 1,
        Both = 2
    }
}

namespace Mirilix.Framework.Tabs.Layers
{
    /// <summary>
    /// The order sets the default value: an unset drag target is None.
    /// </summary>
    public enum LayerDragTargetEnum
    {
        None,
        Child,
        Sibling,
        Phantom
    }

    public interface ITLSubItemLayer
    {
        System.Drawing.Rectangle Rectangle { get; }
        bool Locked { get; }
        int TextOffset { get; }
        DradeZa.OptionalContent.OCOrder OCOrder { get; }
        LayerDragTargetEnum DragTarget { get; set; }
        System.Drawing.Point Location { get; }
        int Width { get; }
        int Height { get; }
    }
}

namespace Mirilix.Framework.Tabs.Markup.Filter
{
    /// <summary>
    /// The values run in pairs, with each even value the positive test and the next odd one its
    /// negation. Code that flips a test by toggling the low bit depends on this order.
    /// </summary>
    internal enum MarkupFilterTestEnum
    {
        Equals = 0,
        NotEquals = 1,
        Contains = 2,
        NotContains = 3,
        BeginsWith = 4,
        NotBeginsWith = 5,
        EndsWith = 6,
        NotEndsWith = 7
    }
}

namespace Mirilix.Framework.Tabs.Model3D
{
    /// <summary>
    /// Declared order differs from LayerDragTargetEnum (Phantom before Sibling), so the numeric
    /// values of the two enums must not be cast across.
    /// </summary>
    public enum ManageViewsDragTargetEnum
    {
        None,
        Phantom,
        Sibling
    }
}

namespace Mirilix.Framework.View
{
    public enum ZoomFitEnu
    {
        Page,
        Width,
        Height,
        Actual,
        Custom
    }

    /// <summary>
    /// The second handler passes the old context first and the new one second. Either may be a
    /// different instance than the current one when the handler runs.
    /// </summary>
    public delegate void HandlerDocumentContext(DocumentContext pDocumentContext);
    public delegate void HandlerDocumentContext2(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext);
    public delegate void HandlerDocumentContextBool(DocumentContext pDocumentContext, bool pBool);

    public interface RulerHighlight
    {
        Mirilix.Core.Graphics.BBPointF MoveOffsetScreen { get; }
        bool IsMarkup { get; }
    }

    internal interface RulerPainter
    {
        float GetStepSize(float pUnitLength);
        void DoPaint(System.Drawing.Graphics g, System.Drawing.Font pFont, float pUnitLength, double pStep, double pLow, double pHigh);
    }
}
namespace Mirilix.Framework.View.Input.Get
{
    public enum GetStatusEnu
    {
        InProgress,
        Complete,
        Cancelled
    }

    public interface IGetPDF
    {
        bool AllowDocumentSwitching { get; }
    }
}

namespace Mirilix.Framework.View.MarkupButtons
{
    public enum ButtonStateEnu
    {
        Normal,
        MouseOver,
        MouseDown
    }

    namespace PhotoPreview
    {
        public delegate void AudioCapturedFromCamera(string pFilepath);

        public enum CameraDropDownMode
        {
            Capture,
            Preview
        }

        public delegate void CameraFileCaptured(string pPath);

        public delegate void CameraImageCaptured(System.Drawing.Image pImage);

        internal enum CameraToolButtonType
        {
            Snapshot,
            Keep,
            Discard,
            NextCamera,
            MediaType,
            Settings
        }

        public enum CaptureMediaType
        {
            /// <summary>
            /// None is -1 so that 0 stays Photo. Code that casts this enum to an index must exclude
            /// None first.
            /// </summary>
            None = -1,
            Photo = 0,
            Video = 1,
            Audio = 2
        }

        public interface IPhotoPreviewModel
        {
            System.Collections.Generic.List<PhotoPreviewButton> CreateButtons();
            DocumentContext DocumentContext { get; }
            DradeZa.Annotations.AnnotationMarkup AnnotationMarkup { get; }
            void RefreshDisplay();
            int ActiveIndex { get; set; }
            string GetDisplayString();
            string GetNumberString();
            string GetDateString();
            bool CanEdit();
            void OnClose();
        }

        public interface IPhotoPreviewModelFactory
        {
            IPhotoPreviewModel CreatePhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, DradeZa.Annotations.AnnotationMarkup pAnnMarkup);
        }

        public interface IPhotoPreviewView
        {
            System.Drawing.Font Font { get; }
            System.Drawing.Rectangle PreviewBounds { get; }
            System.Drawing.Rectangle Bounds { get; }
            void CloseDropDown();
            void LoadPreview();
            void StopPreview();
            void Invalidate(System.Drawing.Rectangle pInvalidRect);
            void Invalidate();
            void ShowDialog(System.Action pAction);
            void ShowContextMenu(System.Windows.Forms.ToolStripDropDown cm, System.Drawing.Point point);
            void SwitchToCapture();
        }

        public delegate void ImageCapturedFromCamera(System.Drawing.Image pImage, string pUsedCameraDeviceName);

        public delegate void VideoCapturedFromCamera(string pFilepath, string pUsedCameraDeviceName);
    }
}

namespace Mirilix.Framework.View.PackageView
{
    /// <summary>
    /// Lowercase names may be bound to column keys by name, so renaming a member can change how it
    /// matches.
    /// </summary>
    public enum FAColumnSort
    {
        none,
        filename,
        description,
        size,
        modified
    }
}
#if REPEATED_DECLARATION
namespace Mirilix.Script
{
    /// <summary>
    /// Members of this enum are unrelated to the flag values in ScriptCmdTypeEnum. Map them by
    /// name, not by number.
    /// </summary>
    public enum ScriptDocumentationType
    {
        WatchedFolder,
        Full,
        Revu
    }
}
namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Values combine bitwise, so None (0) matches nothing when it is used as a mask and only means
    /// "no type".
    /// </summary>
    [Flags]
    public enum ScriptCmdTypeEnum
    {
        None = 0,
        Normal = 1,
        WatchedFolder = 2,
        Revu = 4,
        /// <summary>
        /// Q is a separate bit outside All, so All (Normal | WatchedFolder | Revu = 1 + 2 + 4 = 7)
        /// leaves Q out. AllWQ adds it: 7 | 8 = 15. A new flag must be a fresh power of two, and
        /// these two masks must be widened by hand to include it.
        /// </summary>
        Q = 8,
        /// <summary>
        /// Tests against All match any of the three basic kinds but never Q alone, so a command
        /// typed only as Q passes an All check only through AllWQ.
        /// </summary>
        All = 7,
        AllWQ = 15
    }

    /// <summary>
    /// The return and parameter enums number their shared names differently, for example Bool is 2
    /// here but 1 in SCmdParamType, so never cast one to the other.
    /// </summary>
    public enum SCmdReturnType
    {
        None = 0,
        String = 1,
        Bool = 2,
        NumberInt = 3,
        NumberFloat = 4,
        StringList = 5
    }

    /// <summary>
    /// Color exists only as a parameter type. There is no matching return type.
    /// </summary>
    public enum SCmdParamType
    {
        String = 0,
        Bool = 1,
        NumberInt = 2,
        NumberFloat = 3,
        Color = 4
    }

    public enum SCmdExampleType
    {
        Script,
        CSharp
    }
}
#endif
