/*
 * Declares the managed side of the Windows Text Services Framework interop: HRESULT enums, flag
 * enums and structs whose layout must match the native definitions that msctf.dll reads and
 * writes, plus P/Invoke entry points that create the framework's manager objects. Data crosses the
 * boundary purely by position and size, so each struct's field order, field types and Pack value
 * decide the byte offsets that native code sees, and changing any of them breaks interop without a
 * compile error. The TextFrameworkFunctions methods are where a caller starts: they hand back
 * manager interfaces from which the other framework objects are reached, and those objects then
 * exchange the structs and flag values declared here.
 */
namespace Mirilix.Windows.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Manager methods have an HRESULT as their return value. The E_ constants are error return values. Managers use other miscellaneous error values along TextStoreReturnValues.
    /// </summary>
    public enum ManagerReturnValues
    {
        /// <summary>
        /// Each value is an HRESULT with the severity bit set, so it is above int.MaxValue as a
        /// literal; the unchecked cast wraps it to the matching negative int, which is what native
        /// calls return, so a failed result compares equal to these members.
        /// </summary>
        TF_E_ALREADY_EXISTS = unchecked((int)0x80040506),
        TF_E_COMPOSITION_REJECTED = unchecked((int)0x80040508),
        TF_E_DISCONNECTED = unchecked((int)0x80040504),
        TF_E_EMPTYCONTEXT = unchecked((int)0x80040509),
        /// <summary>
        /// From here through TF_E_SYNCHRONOUS the values equal the TS_E_ members of
        /// TextStoreReturnValues with the same suffix (for example both FORMAT codes are
        /// 0x8004020A), so one int result can be matched against either enum.
        /// </summary>
        TF_E_FORMAT = unchecked((int)0x8004020A),
        TF_E_INVALIDPOINT = unchecked((int)0x80040207),
        TF_E_INVALIDPOS = unchecked((int)0x80040200),
        TF_E_INVALIDVIEW = unchecked((int)0x80040505),
        TF_E_LOCKED = unchecked((int)0x80040500),
        TF_E_NOINTERFACE = unchecked((int)0x80040204),
        TF_E_NOLAYOUT = unchecked((int)0x80040206),
        TF_E_NOLOCK = unchecked((int)0x80040201),
        TF_E_NOOBJECT = unchecked((int)0x80040202),
        TF_E_NOPROVIDER = unchecked((int)0x80040503),
        TF_E_NOSELECTION = unchecked((int)0x80040205),
        TF_E_NOSERVICE = unchecked((int)0x80040203),
        TF_E_NOTOWNEDRANGE = unchecked((int)0x80040502),
        TF_E_RANGE_NOT_COVERED = unchecked((int)0x80040507),
        TF_E_READONLY = unchecked((int)0x80040209),
        TF_E_STACKFULL = unchecked((int)0x80040501),
        TF_E_SYNCHRONOUS = unchecked((int)0x80040208),
        /// <summary>
        /// Unlike the E_ members this value is positive, so a check for success (HRESULT &gt;= 0)
        /// treats it as success; it means the request was queued rather than done immediately and
        /// equals TextStoreReturnValues.TS_S_ASYNC.
        /// </summary>
        TF_S_ASYNC = 0x40300,
    }

    /// <summary>
    /// Defines a point
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct POINT
    {
        /// <summary>
        /// Two 4-byte ints with natural alignment, so the struct is 8 bytes and has the same layout
        /// as the Win32 POINT.
        /// </summary>
        public int x;

        public int y;
    }

    /// <summary>
    /// Defines a rectangle
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct RECT
    {
        /// <summary>
        /// The four edges are coordinates, not a size: width is right - left and height is bottom -
        /// top, so left 10 and right 110 give a width of 100.
        /// </summary>
        public int left;

        public int top;

        public int right;

        public int bottom;
    }

    /// <summary>
    /// Defines a size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct SIZE
    {
        /// <summary>
        /// The width.
        /// </summary>
        public int cx;

        /// <summary>
        /// The height.
        /// </summary>
        public int cy;
    }

    /// <summary>
    /// Bits combine with OR; each bit marks one part of a candidate-list UI element, so a value of
    /// 0x5 names the document manager and the selection together.
    /// </summary>
    [Flags]
    public enum TF_CLUIE
    {
        TF_CLUIE_DOCUMENTMGR = 0x1,
        TF_CLUIE_COUNT = 0x2,
        TF_CLUIE_SELECTION = 0x4,
        TF_CLUIE_STRING = 0x8,
        TF_CLUIE_PAGEINDEX = 0x10,
        TF_CLUIE_CURRENTPAGE = 0x20,
    }

    [Flags]
    public enum TF_CONVERSIONMODE
    {
        /// <summary>
        /// ALPHANUMERIC is zero, so it means none of the other bits are set; Enum.HasFlag with a
        /// zero member always returns true, so test for it by comparing the whole value to zero
        /// instead.
        /// </summary>
        TF_CONVERSIONMODE_ALPHANUMERIC = 0,
        TF_CONVERSIONMODE_NATIVE = 0x1,
        TF_CONVERSIONMODE_KATAKANA = 0x2,
        TF_CONVERSIONMODE_FULLSHAPE = 0x8,
        TF_CONVERSIONMODE_ROMAN = 0x10,
        TF_CONVERSIONMODE_CHARCODE = 0x20,
        TF_CONVERSIONMODE_SOFTKEYBOARD = 0x80,
        TF_CONVERSIONMODE_NOCONVERSION = 0x100,
        TF_CONVERSIONMODE_EUDC = 0x200,
        TF_CONVERSIONMODE_SYMBOL = 0x400,
        TF_CONVERSIONMODE_FIXED = 0x800,
    }

    /// <summary>
    /// The GuidAttribute on an enum does not change the member values or how the enum is marshaled;
    /// the members still cross the boundary as plain 4-byte ints.
    /// </summary>
    [Guid("33D2FE4B-6C24-4F67-8D75-3BC1819E4126")]
    public enum TF_DA_ATTR_INFO
    {
        TF_ATTR_CONVERTED = 2,
        TF_ATTR_FIXEDCONVERTED = 5,
        TF_ATTR_INPUT = 0,
        TF_ATTR_INPUT_ERROR = 4,
        /// <summary>
        /// The members are listed out of numeric order and OTHER is -1, so code must compare by
        /// value and never treat the list position or a non-negative range as meaningful.
        /// </summary>
        TF_ATTR_OTHER = -1,
        TF_ATTR_TARGET_CONVERTED = 1,
        TF_ATTR_TARGET_NOTCONVERTED = 3,
    }

    /// <summary>
    /// Explicit layout makes nIndex and cr a union at offset 4, giving an 8-byte struct; type
    /// selects which one the native side reads, so writing cr overwrites nIndex and the two must
    /// never both be relied on.
    /// </summary>
    [Guid("90D0CB5E-6520-4A0F-B47C-C39BD955F0D6"), StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct TF_DA_COLOR
    {
        [FieldOffset(0)]
        internal TF_DA_COLORTYPE type;

        [FieldOffset(4)]
        internal int nIndex;

        [FieldOffset(4)]
        internal uint cr;
    }

    [Guid("D9B92E21-084A-401B-9C64-1E6DAD91A1AB")]
    public enum TF_DA_COLORTYPE
    {
        /// <summary>
        /// Implicit values 0, 1 and 2 are what native code reads, so reordering these members
        /// changes their meaning; SYSCOLOR selects nIndex and COLORREF selects cr in TF_DA_COLOR.
        /// </summary>
        TF_CT_NONE,
        TF_CT_SYSCOLOR,
        TF_CT_COLORREF,
    }

    [Guid("C4CC07F1-80CC-4A7B-BC54-98512782CBE3")]
    public enum TF_DA_LINESTYLE
    {
        /// <summary>
        /// Implicit values run 0 through 4 in declaration order, and that order is the wire format,
        /// so new members may only be appended.
        /// </summary>
        TF_LS_NONE,
        TF_LS_SOLID,
        TF_LS_DOT,
        TF_LS_DASH,
        TF_LS_SQUIGGLE,
    }

    [Flags]
    public enum TF_DISABLE
    {
        TF_DISABLE_SPEECH = 1,
        TF_DISABLE_DICTATION = 2,
        TF_DISABLE_COMMANDING = 4,
    }

    /// <summary>
    /// The fields mirror the native display attribute in order: three 8-byte TF_DA_COLOR unions
    /// interleaved with 4-byte enums and an int, so no padding is inserted under Pack 4.
    /// </summary>
    [Guid("1BF1C305-419B-4182-A4D2-9BFADC3F021F"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_DISPLAYATTRIBUTE
    {
        public TF_DA_COLOR crText;

        public TF_DA_COLOR crBk;

        /// <summary>
        /// ComAliasName only records the native type name as metadata; the field still marshals as
        /// a 4-byte enum.
        /// </summary>
        [ComAliasName("TSF.TF_DA_LINESTYLE")]
        public TF_DA_LINESTYLE lsStyle;

        /// <summary>
        /// Declared as int rather than bool so it maps directly onto a 4-byte Win32 BOOL; any
        /// non-zero value means bold.
        /// </summary>
        public int fBoldLine;

        public TF_DA_COLOR crLine;

        [ComAliasName("TSF.TF_DA_ATTR_INFO")]
        public TF_DA_ATTR_INFO bAttr;
    }

    [Flags]
    public enum TF_DTLBI
    {
        TF_DTLBI_NONE = 0,
        TF_DTLBI_USEPROFILEICON = 0x1,
    }

    [Flags]
    public enum TF_ES
    {
        /// <summary>
        /// Zero here means no sync or async preference, so like other zero members it cannot be
        /// detected with HasFlag.
        /// </summary>
        TF_ES_ASYNCDONTCARE = 0,
        TF_ES_SYNC = 0x1,
        TF_ES_READ = 0x2,
        TF_ES_WRITE = 0x4,
        /// <summary>
        /// READ (0x2) plus WRITE (0x4) gives 0x6, the same value as TS_LF_READWRITE.
        /// </summary>
        TF_ES_READWRITE = TF_ES_READ | TF_ES_WRITE,
        TF_ES_ASYNC = 0x8,
    }

    [Flags]
    public enum TF_GTP
    {
        TF_GTP_INCL_TEXT = 1,
    }

    [Guid("49930D51-7D93-448C-A48C-FEA5DAC192B1"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_HALTCOND
    {
        /// <summary>
        /// Marshaled as a COM interface pointer, so the struct holds a reference-counted object
        /// rather than plain data.
        /// </summary>
        [MarshalAs(UnmanagedType.Interface)]
        public ITfRange pHaltRange;

        [ComAliasName("TSF.TfAnchor")]
        public TfAnchor aHaltPos;

        public TF_HF dwFlags;
    }

    /// <summary>
    /// The uint underlying type keeps this flag set unsigned, matching the native DWORD it maps to.
    /// </summary>
    [Flags]
    public enum TF_HF : uint
    {
        TF_HF_OBJECT = 1,
    }

    [Flags]
    public enum TF_IAS : uint
    {
        TF_IAS_NONE = 0x0,
        TF_IAS_NOQUERY = 0x1,
        TF_IAS_QUERYONLY = 0x2,
        /// <summary>
        /// 0x80000000 fits without an unchecked cast only because the underlying type is uint.
        /// </summary>
        TF_IAS_NO_DEFAULT_COMPOSITION = 0x80000000,
    }

    [Flags]
    public enum TF_IE : uint
    {
        TF_IE_CORRECTION = 1,
    }

    /// <summary>
    /// Field order follows the native profile struct: type, language, three GUIDs, two
    /// keyboard-layout handles split by the caps field, then flags; the GUIDs are 16 bytes each and
    /// must stay in this order.
    /// </summary>
    [Guid("44D2825A-10E5-43B2-877F-6CB2F43B7E7E"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_INPUTPROCESSORPROFILE
    {
        public TF_PROFILETYPE dwProfileType;

        public LanguageID langid;

        public Guid clsid;

        public Guid guidProfile;

        public Guid catid;

        [ComAliasName("TSF.HKL")]
        public uint hklSubstitute;

        public TF_IPP_CAPS dwCaps;

        [ComAliasName("TSF.HKL")]
        public uint HKL;

        public TF_IPP_FLAG dwFlags;
    }

    [Flags]
    public enum TF_IPPMF
    {
        /// <summary>
        /// The scope bits sit in the high part of the value and the enable or disable bits in the
        /// low part, so one call value is made by ORing one scope bit with one action bit.
        /// </summary>
        TF_IPPMF_FORPROCESS = 0x10000000,
        TF_IPPMF_FORSESSION = 0x20000000,
        TF_IPPMF_FORSYSTEMALL = 0x40000000,
        TF_IPPMF_ENABLEPROFILE = 0x1,
        TF_IPPMF_DISABLEPROFILE = 0x2,
        TF_IPPMF_DONTCARECURRENTINPUTLANGUAGE = 0x4,
    }

    [Flags]
    public enum TF_IPP_CAPS
    {
        TF_IPP_CAPS_DISABLEONTRANSITORY = 0x1,
        TF_IPP_CAPS_SECUREMODESUPPORT = 0x2,
        TF_IPP_CAPS_UIELEMENTENABLED = 0x4,
        TF_IPP_CAPS_COMLESSSUPPORT = 0x8,
        TF_IPP_CAPS_WOW16SUPPORT = 0x10,
    }

    [Flags]
    public enum TF_IPP_FLAG
    {
        TF_IPP_FLAG_ACTIVE = 0x1,
        TF_IPP_FLAG_ENABLED = 0x2,
        TF_IPP_FLAG_SUBSTITUTEDBYINPUTPROCESSOR = 0x4,
    }

    [Flags]
    public enum TF_IPSINK_FLAG
    {
        TF_IPSINK_FLAG_ACTIVE = 1,
    }

    /// <summary>
    /// CharSet.Unicode makes the ByValTStr field an inline buffer of 32 UTF-16 units (64 bytes)
    /// inside the struct; without it the same field would marshal as single-byte ANSI and shift
    /// nothing else but change the struct size.
    /// </summary>
    [Guid("12A1D29F-A065-440C-9746-EB2002C8BD19"), StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct TF_LANGBARITEMINFO
    {
        public Guid clsidService;

        public Guid guidItem;

        public TF_LBI_STYLE dwStyle;

        public uint ulSort;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDescription;
    }

    [Guid("E1B5808D-1E46-4C19-84DC-68C5F5978CC8"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_LANGUAGEPROFILE
    {
        public Guid clsid;

        public LanguageID langid;

        public Guid catid;

        /// <summary>
        /// A 4-byte BOOL kept as int; non-zero means the profile is active.
        /// </summary>
        public int fActive;

        public Guid guidProfile;
    }

    [Guid("37574483-5C50-4092-A55C-922E3A67E5B8"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_LBBALLOONINFO
    {
        [ComAliasName("TSF.TfLBBalloonStyle")]
        public TfLBBalloonStyle style;

        /// <summary>
        /// BStr marshaling converts between the managed string and a native BSTR, so the struct
        /// carries a pointer and not the characters themselves.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrText;
    }

    [Flags]
    public enum TF_LBI : uint
    {
        TF_LBI_ICON = 0x00000001,
        TF_LBI_TEXT = 0x00000002,
        TF_LBI_TOOLTIP = 0x00000004,
        TF_LBI_BITMAP = 0x00000008,
        TF_LBI_BALLOON = 0x00000010,
        TF_LBI_CUSTOMUI = 0x00000020,
        /// <summary>
        /// Combined masks: BMPALL 12 is TOOLTIP|BITMAP, BMPBTNALL 14 is TEXT|TOOLTIP|BITMAP, and
        /// BTNALL 7 is ICON|TEXT|TOOLTIP.
        /// </summary>
        TF_LBI_BMPALL = 12,
        TF_LBI_BMPBTNALL = 14,
        TF_LBI_BTNALL = 7,
        /// <summary>
        /// STATUS sits at 0x10000, apart from the low content bits, so it can be ORed with any of
        /// them without overlap.
        /// </summary>
        TF_LBI_STATUS = 0x00010000,
    }

    [Flags]
    public enum TF_LBI_STATUS : uint
    {
        TF_LBI_STATUS_HIDDEN = 0x00000001,
        TF_LBI_STATUS_DISABLED = 0x00000002,
        TF_LBI_STATUS_BTN_TOGGLED = 0x00010000,
    }

    [Flags]
    public enum TF_LBI_STYLE : uint
    {
        /// <summary>
        /// Low bits describe where and when the item is shown; the 0x10000 to 0x40000 bits choose
        /// the button kind, and only one button bit is expected per item.
        /// </summary>
        TF_LBI_STYLE_HIDDENSTATUSCONTROL = 0x00000001,
        TF_LBI_STYLE_SHOWNINTRAY = 0x00000002,
        TF_LBI_STYLE_HIDEONNOOTHERITEMS = 0x00000004,
        TF_LBI_STYLE_SHOWNINTRAYONLY = 0x00000008,
        TF_LBI_STYLE_HIDDENBYDEFAULT = 0x00000010,
        TF_LBI_STYLE_TEXTCOLORICON = 0x00000020,
        TF_LBI_STYLE_BTN_BUTTON = 0x00010000,
        TF_LBI_STYLE_BTN_MENU = 0x00020000,
        TF_LBI_STYLE_BTN_TOGGLE = 0x00040000,
    }

    [Flags]
    public enum TF_LBMENUF : uint
    {
        TF_LBMENUF_CHECKED = 0x00000001,
        TF_LBMENUF_SUBMENU = 0x00000002,
        TF_LBMENUF_SEPARATOR = 0x00000004,
        TF_LBMENUF_RADIOCHECKED = 0x00000008,
        TF_LBMENUF_GRAYED = 0x00000010,
    }

    [Guid("1B646EFE-3CE3-4CE2-B41F-35B93FE5552F"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_LMLATTELEMENT
    {
        /// <summary>
        /// Offsets and lengths are unsigned while iCost is signed, matching the native element;
        /// bstrText is marshaled as a BSTR pointer.
        /// </summary>
        internal uint dwFrameStart;
        internal uint dwFrameLen;
        internal uint dwFlags;
        internal int iCost;
        [MarshalAs(UnmanagedType.BStr)]
        internal string bstrText;
    }

    [Flags]
    public enum TF_MOD : uint
    {
        /// <summary>
        /// ALT, CONTROL and SHIFT accept either side of the keyboard, while the R and L members
        /// name one specific side; ON_KEYUP and IGNORE_ALL_MODIFIER change when and how the key
        /// matches rather than naming a key.
        /// </summary>
        TF_MOD_ALT = 0x0001,
        TF_MOD_CONTROL = 0x0002,
        TF_MOD_SHIFT = 0x0004,
        TF_MOD_RALT = 0x0008,
        TF_MOD_RCONTROL = 0x0010,
        TF_MOD_RSHIFT = 0x0020,
        TF_MOD_LALT = 0x0040,
        TF_MOD_LCONTROL = 0x0080,
        TF_MOD_LSHIFT = 0x0100,
        TF_MOD_ON_KEYUP = 0x0200,
        TF_MOD_IGNORE_ALL_MODIFIER = 0x0400,
    } 

    [Guid("E26D9E1D-691E-4F29-90D7-338DCF1F8CEF"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_PERSISTENT_PROPERTY_HEADER_ACP
    {
        /// <summary>
        /// cb is a byte count of property data while ichStart and cch count characters, so the two
        /// are not interchangeable when sizing buffers.
        /// </summary>
        public Guid guidType;

        public int ichStart;

        public int cch;

        public uint cb;

        public uint dwPrivate;

        public Guid clsidTIP;
    }

    [Flags]
    public enum TF_POPF
    {
        TF_POPF_ALL = 0x1,
    }

    [Guid("77C12F95-B783-450D-879F-1CD2362C6521"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_PRESERVEDKEY
    {
        /// <summary>
        /// A virtual-key code paired with modifier bits; the same key with different modifiers is a
        /// different preserved key.
        /// </summary>
        public uint uVKey;

        public TF_MOD uModifiers;
    }

    [Flags]
    public enum TF_PROFILETYPE
    {
        TF_PROFILETYPE_INPUTPROCESSOR = 0x0001,
        TF_PROFILETYPE_KEYBOARDLAYOUT = 0x0002,
    }

    /// <summary>
    /// Pack 8 lets the VARIANT align to 8 bytes; after the 16-byte GUID it already starts at offset
    /// 16, and UnmanagedType.Struct is what marshals the object as a VARIANT.
    /// </summary>
    [Guid("D678C645-EB6A-45C9-B4EE-0F3E3A991348"), StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TF_PROPERTYVAL
    {
        public Guid guidId;

        [MarshalAs(UnmanagedType.Struct)]
        public object varValue;
    }

    [Flags]
    public enum TF_RCM
    {
        TF_RCM_COMLESS = 0x1,
        TF_RCM_VKEY = 0x2,
        TF_RCM_HINT_READING_LENGTH = 0x4,
        TF_RCM_HINT_COLLISION = 0x8,
    }

    [Flags]
    public enum TF_RIP_FLAG
    {
        TF_RIP_FLAG_FREEUNUSEDLIBRARIES = 0x00000001,
    }

    [Flags]
    public enum TF_RIUIE
    {
        TF_RIUIE_CONTEXT = 0x1,
        TF_RIUIE_STRING = 0x2,
        TF_RIUIE_MAXREADINGSTRINGLENGTH = 0x4,
        TF_RIUIE_ERRORINDEX = 0x8,
        TF_RIUIE_VERTICALORDER = 0x10,
    }

    [Flags]
    public enum TF_RP
    {
        TF_RP_HIDDENINSETTINGUI = 0x2,
        TF_RP_LOCALPROCESS = 0x4,
        TF_RP_LOCALTHREAD = 0x8,
        TF_RP_SUBITEMINSETTINGUI = 0x10,
    }

    [Flags]
    public enum TF_SD_DYNAMIC
    {
        TF_SD_READONLY = 0x1,
        TF_SS_LOADING = 0x2,
        /// <summary>
        /// MASKALL 3 is READONLY|LOADING, so ANDing a status with it keeps only the defined dynamic
        /// bits.
        /// </summary>
        TF_SS_MASKALL = 3,
    }

    [Flags]
    public enum TF_SD_STATIC
    {
        TF_SS_DISJOINTSEL = 0x1,
        TF_SS_REGIONS = 0x2,
        TF_SS_TRANSITORY = 0x4
    }

    /// <summary>
    /// Pairs a range interface with its style; the range is a COM reference, not an offset.
    /// </summary>
    [Guid("75EB22F2-B0BF-46A8-8006-975A3B6EFCF1"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_SELECTION
    {
        [MarshalAs(UnmanagedType.Interface)]
        public ITfRange range;

        public TF_SELECTIONSTYLE style;
    }

    [Guid("36AE42A4-6989-4BDC-B48A-6137B7BF2E42"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_SELECTIONSTYLE
    {
        [ComAliasName("TSF.TfActiveSelEnd")]
        public TfActiveSelEnd ase;

        /// <summary>
        /// UnmanagedType.Bool marshals this as a 4-byte BOOL, so with the 4-byte enum the struct is
        /// 8 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fInterimChar;
    }

    [Flags]
    public enum TF_SENTENCEMODE
    {
        TF_SENTENCEMODE_NONE = 0,
        TF_SENTENCEMODE_PLAURALCLAUSE = 0x1,
        TF_SENTENCEMODE_SINGLECONVERT = 0x2,
        TF_SENTENCEMODE_AUTOMATIC = 0x4,
        TF_SENTENCEMODE_PHRASEPREDICT = 0x8,
        TF_SENTENCEMODE_CONVERSATION = 0x10,
    }

    [Flags]
    public enum TF_SFT : uint
    {
        TF_SFT_SHOWNORMAL = 0x1,
        TF_SFT_DOCK = 0x2,
        TF_SFT_MINIMIZED = 0x4,
        TF_SFT_HIDDEN = 0x8,
        TF_SFT_NOTRANSPARENCY = 0x10,
        TF_SFT_LOWTRANSPARENCY = 0x20,
        TF_SFT_HIGHTRANSPARENCY = 0x40,
        TF_SFT_LABELS = 0x80,
        TF_SFT_NOLABELS = 0x100,
        TF_SFT_EXTRAICONSONMINIMIZED = 0x200,
        TF_SFT_NOEXTRAICONSONMINIMIZED = 0x400,
        TF_SFT_DESKBAND = 0x800,
}

    [Flags]
    public enum TF_ST : uint
    {
        TF_ST_CORRECTION = 1,
    }

    [Guid("BC7D979A-846A-444D-AFEF-0A9BFA82B961"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TF_STATUS
    {
        /// <summary>
        /// Holds the TF_ flag types, which share bit values with TS_SD and TS_SS used by TS_STATUS.
        /// </summary>
        public TF_SD_DYNAMIC dwDynamicFlags;

        public TF_SD_STATIC dwStaticFlags;
    }

    [Flags]
    public enum TF_TF : uint
    {
        TF_TF_MOVESTART = 1,
        TF_TF_IGNOREEND = 2,
    }

    [Flags]
    public enum TF_TMAE : uint
    {
        TF_TMAE_NOACTIVATETIP = 0x1,
        TF_TMAE_SECUREMODE = 0x2,
        TF_TMAE_UIELEMENTENABLEDONLY = 0x4,
        TF_TMAE_COMLESS = 0x8,
        TF_TMAE_WOW16 = 0x10,
        TF_TMAE_NOACTIVATEKEYBOARDLAYOUT = 0x20,
        TF_TMAE_CONSOLE = 0x40,
    }

    [Flags]
    public enum TF_TMF : uint
    {
        TF_TMF_NOACTIVATETIP = 0x1,
        TF_TMF_SECUREMODE = 0x2,
        TF_TMF_UIELEMENTENABLEDONLY = 0x4,
        TF_TMF_COMLESS = 0x8,
        TF_TMF_WOW16 = 0x10,
        TF_TMF_CONSOLE = 0x40,
        TF_TMF_ACTIVATED = 0x80000000,
    }

    [Flags]
    public enum TF_TRANSITORYEXTENSION
    {
        TF_TRANSITORYEXTENSION_NONE = 0,
        TF_TRANSITORYEXTENSION_FLOATING = 0x1,
        TF_TRANSITORYEXTENSION_ATSELECTION = 0x2,
    }

    [Flags]
    public enum TF_TU : uint
    {
        TF_TU_CORRECTION = 1,
    }

    [Flags]
    public enum TF_URP
    {
        TF_URP_ALLPROFILES = 0x2,
        TF_URP_LOCALPROCESS = 0x4,
        TF_URP_LOCALTHREAD = 0x8,
    }

    /// <summary>
    /// ALL_SINKS 31 is the OR of all five change bits (1+2+4+8+0x10).
    /// </summary>
    [Flags]
    public enum TS_AS
    {
        TS_AS_TEXT_CHANGE = 1,
        TS_AS_SEL_CHANGE = 2,
        TS_AS_LAYOUT_CHANGE = 4,
        TS_AS_ATTR_CHANGE = 8,
        TS_AS_STATUS_CHANGE = 0x10,
        TS_AS_ALL_SINKS = 31,
    }

    /// <summary>
    /// Pack 8 moves the VARIANT from offset 20 to 24: the GUID takes 16 bytes and dwOverlapId 4,
    /// and 8-byte alignment pads 4 more; with Pack 4 the VARIANT would start at 20 and native code
    /// would read the wrong bytes.
    /// </summary>
    [Guid("2CC2B33F-1174-4507-B8D9-5BC0EB37C197"), StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TS_ATTRVAL
    {
        [ComAliasName("TSF.TS_ATTRID")]
        public Guid idAttr;

        public uint dwOverlapId;

        [MarshalAs(UnmanagedType.Struct)]
        public object varValue;
    }

    [Flags]
    public enum TS_ATTR_FIND
    {
        TS_ATTR_FIND_BACKWARDS = 1,
        TS_ATTR_FIND_WANT_OFFSET = 2,
        TS_ATTR_FIND_UPDATESTART = 4,
        TS_ATTR_FIND_WANT_VALUE = 8,
        TS_ATTR_FIND_WANT_END = 0x10,
        TS_ATTR_FIND_HIDDEN = 0x20,
    }

    [Flags]
    public enum TS_CH
    {
        TS_CH_PRECEDING_DEL = 1,
        TS_CH_FOLLOWING_DEL = 2,
    }

    [Flags]
    public enum TS_IAS
    {
        TS_IAS_NOQUERY = 1,
        TS_IAS_QUERYONLY = 2,
    }

    public enum TS_IE
    {
        TS_IE_CORRECTION = 1,
#pragma warning disable 0809
        /// <summary>
        /// Marked obsolete so code naming it gets a warning, while the value stays declared so a 2
        /// coming from native code still maps to a member.
        /// </summary>
        [Obsolete("Not used.")]
        TS_IE_COMPOSITION = 2,
#pragma warning restore
    }

    [Flags]
    public enum TS_LF
    {
        TS_LF_SYNC = 1,
        TS_LF_READ = 2,
        /// <summary>
        /// 6 is TS_LF_READ (2) plus bit 0x4, which has no member of its own here; testing (flags
        /// &amp; TS_LF_READWRITE) == TS_LF_READWRITE tells read-write from read-only.
        /// </summary>
        TS_LF_READWRITE = 6,
    }

    [Guid("A6231949-37C5-4B74-A24E-2A26C327201D"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TS_RUNINFO
    {
        /// <summary>
        /// uCount is the length of one run and type says what kind of run it is.
        /// </summary>
        public uint uCount;

        [ComAliasName("TSF.TsRunType")]
        public TsRunType type;
    }

    [Flags]
    public enum TS_SD
    {
        TS_SD_READONLY = 1,
        TS_SD_LOADING = 2,
        TS_SD_MASKALL = 3,
    }

    [Guid("7ECC3FFA-8F73-4D91-98ED-76F8AC5B1600"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TS_SELECTIONSTYLE
    {
        [ComAliasName("TSF.TsActiveSelEnd")]
        public TsActiveSelEnd ase;

        [MarshalAs(UnmanagedType.Bool)]
        public bool fInterimChar;
    }

    [Guid("C4B9C33B-8A0D-4426-BEBE-D444A4701FE9"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TS_SELECTION_ACP
    {
        /// <summary>
        /// Offsets in characters from the start of the text store; equal start and end mean an
        /// empty selection at that position, so start 3 and end 7 cover four characters.
        /// </summary>
        public int acpStart;

        public int acpEnd;

        public TS_SELECTIONSTYLE style;
    }

    [Guid("B03413D2-0723-4C4E-9E08-2E9C1FF3772B"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TS_SELECTION_ANCHOR
    {
        /// <summary>
        /// Same selection expressed with anchor interfaces instead of character offsets, so each
        /// end is a COM reference rather than an int.
        /// </summary>
        [MarshalAs(UnmanagedType.Interface)]
        public IAnchor paStart;

        [MarshalAs(UnmanagedType.Interface)]
        public IAnchor paEnd;

        public TS_SELECTIONSTYLE style;
    }

    [Flags]
    public enum TS_SHIFT
    {
        TS_SHIFT_COUNT_HIDDEN = 0x00000001,
#pragma warning disable 0809
        /// <summary>
        /// Kept only so the value 0x2 still has a name; the obsolete mark makes any use produce a
        /// warning.
        /// </summary>
        [Obsolete("Not used.")]
        TS_SHIFT_HALT_HIDDEN = 0x00000002,
#pragma warning restore
        TS_SHIFT_HALT_VISIBLE = 0x00000004,
        TS_SHIFT_COUNT_ONLY = 0x00000008,
    }

    [Flags]
    public enum TS_SS
    {
        /// <summary>
        /// The first three values equal TF_SD_STATIC's; NOHIDDENTEXT at 8 has no TF_ counterpart.
        /// </summary>
        TS_SS_DISJOINTSEL = 1,
        TS_SS_REGIONS = 2,
        TS_SS_TRANSITORY = 4,
        TS_SS_NOHIDDENTEXT = 8,
    }

    [Flags]
    public enum TS_ST
    {
        TS_ST_NONE = 0,
        TS_ST_CORRECTION = 1,
    }

    [Guid("FEC4F516-C503-45B1-A5FD-7A3D8AB07049"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TS_STATUS
    {
        public TS_SD dwDynamicFlags;

        public TS_SS dwStaticFlags;
    }

    [Flags]
    public enum TS_TC
    {
        TS_TC_NONE = 0,
        TS_TC_CORRECTION = 1,
    }

    [Guid("F3181BD6-BCF0-41D3-A81C-474B17EC38FB"), StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TS_TEXTCHANGE
    {
        /// <summary>
        /// A change is reported as one span: replacing characters 5 to 8 with ten new ones gives
        /// acpStart 5, acpOldEnd 8, acpNewEnd 15; a pure insertion of 4 characters at 5 gives 5, 5,
        /// 9.
        /// </summary>
        public int acpStart;

        public int acpOldEnd;

        public int acpNewEnd;
    }

    /// <summary>
    /// Each method binds to an export of msctf.dll on first call, and the out parameter comes back
    /// as a managed wrapper around the returned COM interface.
    /// </summary>
    public static class TextFrameworkFunctions
    {
        [DllImport("msctf.dll")]
        public static extern void TF_CreateThreadMgr([MarshalAs(UnmanagedType.Interface)]out ITfThreadMgr pptim);

        /// <summary>
        /// Returns the thread manager already created on the calling thread rather than making a
        /// new one, so it depends on an earlier TF_CreateThreadMgr on that thread.
        /// </summary>
        [DllImport("msctf.dll")]
        public static extern void TF_GetThreadMgr([MarshalAs(UnmanagedType.Interface)]out ITfThreadMgr pptim);

        [DllImport("msctf.dll")]
        public static extern void TF_CreateInputProcessorProfiles(
            [MarshalAs(UnmanagedType.Interface)] out ITfInputProcessorProfiles ppipr);

        [DllImport("msctf.dll")]
        public static extern void TF_CreateDisplayAttributeMgr(
            [MarshalAs(UnmanagedType.Interface)] out ITfDisplayAttributeMgr ppdam);

        [DllImport("msctf.dll")]
        public static extern void TF_CreateLangBarMgr(
            [MarshalAs(UnmanagedType.Interface)] out ITfLangBarMgr pppbm);

        [DllImport("msctf.dll")]
        public static extern void TF_CreateLangBarItemMgr(
            [MarshalAs(UnmanagedType.Interface)] out ITfLangBarItemMgr pplbim);

        [DllImport("msctf.dll")]
        public static extern void TF_CreateCategoryMgr(
            [MarshalAs(UnmanagedType.Interface)] out ITfCategoryMgr ppcat);
    }

    // Text store error codes
    public enum TextStoreReturnValues
    {
        /// <summary>
        /// Same numeric codes as the matching TF_E_ members of ManagerReturnValues; the text store
        /// side uses this set.
        /// </summary>
        TS_E_FORMAT = unchecked((int)0x8004020A),
        TS_E_INVALIDPOINT = unchecked((int)0x80040207),
        TS_E_INVALIDPOS = unchecked((int)0x80040200),
        TS_E_NOINTERFACE = unchecked((int)0x80040204),
        TS_E_NOLAYOUT = unchecked((int)0x80040206),
        TS_E_NOLOCK = unchecked((int)0x80040201),
        TS_E_NOOBJECT = unchecked((int)0x80040202),
        TS_E_NOSELECTION = unchecked((int)0x80040205),
        TS_E_NOSERVICE = unchecked((int)0x80040203),
        TS_E_READONLY = unchecked((int)0x80040209),
        TS_E_SYNCHRONOUS = unchecked((int)0x80040208),
        /// <summary>
        /// Positive, so a success check passes; it equals ManagerReturnValues.TF_S_ASYNC.
        /// </summary>
        TS_S_ASYNC = 0x40300,
    }

    [Guid("1690BE9B-D3E9-49F6-8D8B-51B905AF4C43")]
    public enum TfActiveSelEnd
    {
        /// <summary>
        /// Implicit values 0, 1 and 2; NONE means neither end of the selection is the active one.
        /// </summary>
        TF_AE_NONE,
        TF_AE_START,
        TF_AE_END,
    }
}
