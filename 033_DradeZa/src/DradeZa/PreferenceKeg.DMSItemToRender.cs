/*
 * Exposes application preferences as static properties of PreferenceKeg, grouped by area: document
 * management, page insertion, session, general UI, units and snapping, import and export, markup,
 * navigation, presentation and rendering. Most settings come in pairs: a `_Default` property that
 * returns a literal or a class member, and an accessor that uses a dotted "Area.Name" key. Some
 * getters read the store on every call, with a fallback equal to the default. Others return a
 * static field that the setter updates before it writes the key. Several setters also push the
 * value to `PreferenceCan`, or call a delegate or event, after the stored state has changed.
 */
using System.Drawing;
using System.Web;
using Microsoft.Win32;
using System.Security.Cryptography;
using Mirilix.Framework;
using DradeZa.PDFTypes;
using Mirilix.Utilities.Redline;

namespace DradeZa
{
  //========================================================================================================================================
  //------------------------------------------------------------------------

  public static partial class PreferenceKeg
  {
    //--------------------------------------------------------------------------

    public static void DMSItemCheckoutOnOpenFromHyperlinksSet(int pIndex, bool pValue)
    {
      // The key is built from a fixed prefix, then `hjq`, then the decimal index. For index 2 it
      // becomes "DocManSys.CheckcoutOnOpenFromHyperlinks." + hjq + "2". The literal's spelling is
      // part of the key, so any reader of this setting must use the same string.
      ᐁ("DocManSys.CheckcoutOnOpenFromHyperlinks." + hjq + pIndex.ToString(), pValue);
    }

    //--------------------------------------------------------------------------

    public static string DMSItemLoginName_Default
    {
      // The empty string is also the last-resort fallback in DMSItemLoginNameGet, so this default
      // and that literal must stay equal.
      get { return ""; }
    }

    public static string DMSItemLoginNameGet(int pIndex)
    {
      // The lookup has two levels. First comes the entry for this index, then the shared entry
      // whose index text is "-1", then "". For example, if index 3 has no entry of its own, it
      // gets whatever was stored for "-1". The inner read is an argument, so it runs before the
      // outer call on every request, even when index 3 has its own entry.
      return ᐂ("DocManSys.LoginName." + hjq + pIndex.ToString(), ᐂ("DocManSys.LoginName." + hjq + "-1", ""));
    }

    public static void DMSItemLoginNameSet(int pIndex, string pValue)
    {
      // This writes only the entry for `pIndex`. Passing -1 writes the shared entry that every
      // index without its own entry falls back to in DMSItemLoginNameGet.
      oub("DocManSys.LoginName." + hjq + pIndex.ToString(), pValue);
    }

    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------

    public static string DMSItemPassword_Default
    {
      // This matches the innermost fallback in DMSItemPasswordGet. Note that the fallback text
      // there goes through DecodePassword before it is returned.
      get { return ""; }
    }

    public static string DMSItemPasswordGet(int pIndex)
    {
      // The same per-index then "-1" lookup as the login name is used, but the whole result,
      // including the "-1" entry, passes through DecodePassword. The shared entry must therefore
      // be written in encoded form as well. Calling DMSItemPasswordSet(-1, ...) does this.
      return PreferenceKeg.DecodePassword(ᐂ("DocManSys.Password." + hjq + pIndex.ToString(), ᐂ("DocManSys.Password." + hjq + "-1", "")));
    }

    public static void DMSItemPasswordSet(int pIndex, string pValue)
    {
      // The value is encoded before it is stored, so the raw stored text is never the plain
      // password. Only DMSItemPasswordGet reverses it, through DecodePassword.
      oub("DocManSys.Password." + hjq + pIndex.ToString(), PreferenceKeg.EncodePassword(pValue));
    }

	//********************************  Documents ******************************

    //--------------------------------------------------------------------------

    public static bool DocInsertPagesIncludeBookmarks_Default
    {
      // Each `_Default` here repeats the literal that its getter passes as the fallback rather
      // than referencing it. Changing a default means changing both places, or the reset value and
      // the value used with no stored entry will differ.
      get { return false; }
    }

    public static bool DocInsertPagesIncludeBookmarks
    {
      // The value is read through `oue` on every access, with no cached copy, so a change written
      // by the setter is seen by the next read. The key's capitalization ("BookMarks") is what
      // identifies the entry.
      get { return oue("DocInsertPages.IncludeBookMarks", false); }
      set { ᐁ("DocInsertPages.IncludeBookMarks", value); }
    }

    //--------------------------------------------------------------------------

    public static bool DocInsertPagesIncludeFileAttachments_Default
    {
      get { return false; }
    }

    public static bool DocInsertPagesIncludeFileAttachments
    {
      get { return oue("DocInsertPages.IncludeFileAttachments", false); }
      set { ᐁ("DocInsertPages.IncludeFileAttachments", value); }
    }

    //--------------------------------------------------------------------------

    public static bool DocInsertPagesMergeDocumentProperties_Default
    {
      get { return false; }
    }

    public static bool DocInsertPagesMergeDocumentProperties
    {
      // The key says "MergeDocProperties" while the property says "MergeDocumentProperties". The
      // key literal, not the property name, decides which stored entry is used.
      get { return oue("DocInsertPages.MergeDocProperties", false); }
      set { ᐁ("DocInsertPages.MergeDocProperties", value); }
    }

    //--------------------------------------------------------------------------

    public static bool DocInsertPagesMergeLayers_Default
    {
      get { return false; }
    }

    public static bool DocInsertPagesMergeLayers
    {
      get { return oue("DocInsertPages.MergeLayers", false); }
      set { ᐁ("DocInsertPages.MergeLayers", value); }
    }

    //--------------------------------------------------------------------------

    public static bool DocInsertPagesUseFilenameAsLayerName_Default
    {
      get { return false; }
    }

    public static bool DocInsertPagesUseFilenameAsLayerName
    {
      // The getter and the setter share one literal key, so a rename must change both together, or
      // reads and writes will go to different entries.
      get { return oue("DocInsertPages.UseFileNameAsLayerName", false); }
      set { ᐁ("DocInsertPages.UseFileNameAsLayerName", value); }
    }

    //--------------------------------------------------------------------------

    public static bool DocInsertPagesUseFilenameAsPageLabel_Default
    {
      get { return false; }
    }

    public static bool DocInsertPagesUseFilenameAsPageLabel
    {
      get { return oue("DocInsertPages.UseFileNameAsPageLabel", false); }
      set { ᐁ("DocInsertPages.UseFileNameAsPageLabel", value); }
    }

    //--------------------------------------------------------------------------

    public static bool DocReplacePagesContentOnly_Default
    {
      get { return false; }
    }

    public static bool DocReplacePagesContentOnly
    {
      // This is the only setting here under the "DocReplacePages" prefix. It follows the same
      // uncached read-through pattern as the insert-page flags.
      get { return oue("DocReplacePages.ContentOnly", false); }
      set { ᐁ("DocReplacePages.ContentOnly", value); }
    }

    //--------------------------------------------------------------------------

    public static int DocInsertPagesPlacement_Default
    {
      get { return 0; }
    }

    public static int DocInsertPagesPlacement
    {
      // Integer settings use `oud`, with 0 as both fallback and default. The int is returned as
      // is, with no range check, so callers get whatever number was stored.
      get { return oud("DocInsertPages.InsertPlacement", 0); }
      set { ᐁ("DocInsertPages.InsertPlacement", value); }
    }

    //--------------------------------------------------------------------------

    public static int DocInsertPagesInsertRelativeTo_Default
    {
      get { return 0; }
    }

    public static int DocInsertPagesInsertRelativeTo
    {
      // This mirrors DocInsertPagesPlacement under the same "DocInsertPages" prefix, with a
      // separate key for the relative-to choice.
      get { return oud("DocInsertPages.InsertRelativeTo", 0); }
      set { ᐁ("DocInsertPages.InsertRelativeTo", value); }
    }

    //--------------------------------------------------------------------------

    public static int DocInsertBlankPagePlacement_Default
    {
      get { return 0; }
    }

    public static int DocInsertBlankPagePlacement
    {
      // The blank-page settings use their own "DocInsertBlankPage" prefix. Their placement values
      // are stored apart from those for inserted pages, so changing one does not affect the other.
      get { return oud("DocInsertBlankPage.InsertPlacement", 0); }
      set { ᐁ("DocInsertBlankPage.InsertPlacement", value); }
    }

    //--------------------------------------------------------------------------

    public static int DocInsertBlankPageInsertRelativeTo_Default
    {
      get { return 0; }
    }

    public static int DocInsertBlankPageInsertRelativeTo
    {
      get { return oud("DocInsertBlankPage.InsertRelativeTo", 0); }
      set { ᐁ("DocInsertBlankPage.InsertRelativeTo", value); }
    }

	//*********************************  Session ******************************

    //--------------------------------------------------------------------------

    public static string UserName_Default
    {
      // The default comes from the class member `hjs` rather than a literal. The getter uses the
      // same member as its fallback, so the two agree.
      get { return PreferenceKeg.hjs; }
    }

    public static string UserName
    {
      // String settings are read through `ᐂ` and written through `oub`, while bool and number
      // settings use other helpers. When adding a setting, keep the helper pair matched to the
      // value type.
      get { return ᐂ("General.UserName", PreferenceKeg.hjs); }
      set { oub("General.UserName", value); }
    }

    //--------------------------------------------------------------------------

    public static string TiffDir_Default
    {
      // The cast gives `null` the string type. The getter uses the same typed `null` as its
      // fallback.
      get { return (string) null; }
    }

    public static string TiffDir
    {
      // The key is grouped under "QuickTiff", not "Session", even though this setting sits in the
      // session section.
      get { return ᐂ("QuickTiff.QuickTiffFileDir", (string) null); }
      set { oub("QuickTiff.QuickTiffFileDir", value); }
    }

	//***********************************  General ******************************

	//--------------------------------------------------------------------------

    public static bool DocumentRecovery_Default
    {
      get { return true; }
    }

    public static bool DocumentRecovery
    {
      // This is read through on every access. Unlike the UI settings below, its setter writes only
      // the stored key and updates no other component.
      get { return oue("General.DocRecovery", true); }
      set { ᐁ("General.DocRecovery", value); }
    }

	//--------------------------------------------------------------------------

    public static bool AutoComplete_Default
    {
      get { return true; }
    }
	public static bool AutoComplete
    {
      get { return oue("General.AutoComplete", true); }
      set { ᐁ("General.AutoComplete", value); }
    }

    //--------------------------------------------------------------------------

    public static float UIBrightness_Default
    {
      // The getter and the default both use 0f, read through `ouf`, the float variant of the read
      // helpers.
      get { return 0f; }
    }

    public static float UIBrightness
    {
      // The getter reads from storage, not from `PreferenceCan`. The two sources agree only as far
      // as every change goes through this setter.
      get { return ouf("General.UIBrightness", 0f); }

      set
      {
        ᐁ("General.UIBrightness", value);
        // The storage write happens first, then `PreferenceCan.UIBrightness` is assigned. That
        // keeps the Redline library's copy equal to what was just stored, so code reading
        // `PreferenceCan` sees the change without re-reading preferences.
        Mirilix.Utilities.Redline.PreferenceCan.UIBrightness = value;
      }
    }

    //--------------------------------------------------------------------------

    public static bool UIClassicMode_Default
    {
      get { return false; }
    }

    public static bool UIClassicMode
    {
      get { return oue("General.UIClassicMode", false); }
      set
      {
        ᐁ("General.UIClassicMode", value);
        // Like UIBrightness, the classic-mode flag is written to storage and then mirrored into
        // `PreferenceCan`, with no check for an unchanged value.
        Mirilix.Utilities.Redline.PreferenceCan.UIClassicMode = value;
      }
    }

    public static bool UIClassicMenu_Default
    {
      get { return false; }
    }

    public static bool UIClassicMenu
    {
      get { return oue("General.UIClassicMenu", false); }
      set
      {
        ᐁ("General.UIClassicMenu", value);
        // This mirrors the menu flag into `PreferenceCan` on every set, even when the value is
        // unchanged.
        Mirilix.Utilities.Redline.PreferenceCan.UIClassicMenu = value;
      }
    }

    //--------------------------------------------------------------------------

    public static bool UIUseLargeIcons_Default
    {
      // The default is taken from `PreferenceCan.DEFAULT_UI_USE_LARGE_ICONS`, so this class and
      // the Redline library share one default instead of two literals.
      get { return Mirilix.Utilities.Redline.PreferenceCan.DEFAULT_UI_USE_LARGE_ICONS; }
    }

    public static bool UIUseLargeIcons
    {
      // The key keeps the capitalization "ICons". The getter and the setter both use it exactly,
      // so stored entries written under that spelling are found.
      get { return oue("General.UIUseLargeICons", Mirilix.Utilities.Redline.PreferenceCan.DEFAULT_UI_USE_LARGE_ICONS); }
      set
      {
        ᐁ("General.UIUseLargeICons", value);
        Mirilix.Utilities.Redline.PreferenceCan.UIUseLargeIcons = value;
      }
    }

	//--------------------------------------------------------------------------

    public static bool ShowSplashScreen_Default
    {
      get { return true; }
    }
    public static bool ShowSplashScreen
    {
      get { return oue("General.ShowSplashScreen", true); }
      set
      {
        ᐁ("General.ShowSplashScreen", value);
        // The splash-screen flag is mirrored into `PreferenceCan` after the write, which is the
        // same ordering as the other UI settings.
        Mirilix.Utilities.Redline.PreferenceCan.ShowSplashScreen = value;
      }
    }

	//--------------------------------------------------------------------------

    public static bool FindHyperlinksInPDF_Default
    {
      get { return true; }
    }

    public static bool FindHyperlinksInPDF
    {
      get { return oue("General.FindHyperlinksInPDF", true); }
      set  { ᐁ("General.FindHyperlinksInPDF", value); }
    }

	//--------------------------------------------------------------------------

    public static bool MultiRevu_Default
    {
      get { return true; }
    }

    public static bool MultiRevu
    {
      // A plain stored flag with a true default. Its setter has no side effects beyond the write.
      get { return oue("General.MultiRevu", true); }
      set  { ᐁ("General.MultiRevu", value); }
    }


	//--------------------------------------------------------------------------

    public static string ExchangeDomain_Default
    {
      get { return (string) null; }
    }

    public static string ExchangeDomain
    {
      // The fallback passed is `null`, matching ExchangeDomain_Default.
      get { return ᐂ("General.ExchangeDomain", (string) null); }
      set { oub("General.ExchangeDomain", value); }
    }
	//--------------------------------------------------------------------------

    public static event Handler OnTabTruncationChanged
    {
      // Subscribers are kept in the static delegate `hms`. They are called by the TabTruncation
      // setter after the new value is in place, so a handler that reads TabTruncation sees the new
      // value.
      add { PreferenceKeg.hms += value; }
      remove { PreferenceKeg.hms -= value; }
    }

    public static TabTruncationEnum TabTruncation_Default
    {
      // The getter reads the `hmq` field, not storage, so this default is not used as a read
      // fallback here.
      get { return TabTruncationEnum.Start; }
    }
    public static TabTruncationEnum TabTruncation
    {
      // The value comes from the in-memory field `hmq` and is never reread from the
      // "General.TabTruncation" key within these members.
      get { return PreferenceKeg.hmq; }
      set
      {
        // The setter has no change check. Assigning the current value still rewrites the key and
        // raises OnTabTruncationChanged.
        PreferenceKeg.hmq = value;
        // The enum is stored as its int value, so the stored form depends on the enum's numeric
        // members.
        ᐁ("General.TabTruncation", (int) value);
        // The null check skips the call when nothing has subscribed. Calling a null delegate would
        // throw.
        if (PreferenceKeg.hms != null)
          PreferenceKeg.hms();
      }
    }

	//********************************  Units  ******************************

	//*************************  Application Units ******************************

	//--------------------------------------------------------------------------

    public static PreferenceKeg.UnitsEnu ApplicationUnits_Default
    {
      // The default is not a literal. It is whatever StringToUnitsEnu returns for its input, which
      // is the same conversion used for stored unit strings.
      get { return PreferenceKeg.StringToUnitsEnu(PreferenceKeg.ᐃ); }
    }

    public static PreferenceKeg.UnitsEnu ApplicationUnits
    {
      // Reads come from the cached field `hlj`, not from the "Units.Units" key.
      get { return PreferenceKeg.hlj; }
      set
      {
        // The change guard means that assigning the current units does nothing: no write and no
        // call to `hjt`.
        if (PreferenceKeg.hlj != value)
        {
          PreferenceKeg.hlj = value;
          // Units are stored as text via UnitsEnuToString, unlike the enums above, which are
          // stored as ints. A stored entry must be a string that StringToUnitsEnu can convert
          // back.
          oub("Units.Units", PreferenceKeg.UnitsEnuToString(PreferenceKeg.hlj));
          // When `hjt` is null the setter returns early, after the field and storage are already
          // updated. Only the notification is skipped.
          if (PreferenceKeg.hjt == null)
            return;
          // `hjt` receives the new units after the field has changed, so a handler that reads
          // ApplicationUnits gets the same value it was passed.
          PreferenceKeg.hjt(value);
        }
      }
    }

	//********************************  Grid and Snap Settings ******************************

	//--------------------------------------------------------------------------

    public static bool ShowGrid_Default
    {
      get { return false; }
    }

    public static bool ShowGrid
    {
      // From here on, grid and snap getters return static fields (`hlk`, `hll`, ...) rather than
      // reading storage. The stored keys are written by the setters but not read back here.
      get { return PreferenceKeg.hlk; }
      set
      {
        // The field is assigned before the key is written, so a reader of ShowGrid sees the change
        // even while the write is still being made.
        PreferenceKeg.hlk = value;
        ᐁ("Units.ShowGrid", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToGrid_Default
    {
      get { return false; }
    }

    public static bool SnapToGrid
    {
      get { return PreferenceKeg.hll; }
      set
      {
        PreferenceKeg.hll = value;
        ᐁ("Units.SnapToGrid", value);
      }
    }

	//--------------------------------------------------------------------------

    public static float GridSpacing_Default
    {
      // The grid spacing default is the float 0.25f. The getter returns the cached `hlm`, not this
      // default.
      get { return 0.25f; }
    }

    public static float GridSpacing
    {
      get { return PreferenceKeg.hlm; }
      set
      {
        PreferenceKeg.hlm = value;
        ᐁ("Units.GridSpacing", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToContent_Default
    {
      get { return false; }
    }

    public static bool SnapToContent
    {
      get { return PreferenceKeg.hln; }
      set
      {
        // Like ApplicationUnits, this setting is change-guarded. Setting the same value skips the
        // write and the `hju` call.
        if (PreferenceKeg.hln != value)
        {
          PreferenceKeg.hln = value;
          ᐁ("Units.SnapToContent", value);
          // Returning early when `hju` is null leaves the field and storage already updated. Only
          // the notification is skipped.
          if (PreferenceKeg.hju == null)
            return;
          // `hju` is called with the new flag after `hln` holds it.
          PreferenceKeg.hju(value);
        }
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToMarkup_Default
    {
      get { return false; }
    }

    public static bool SnapToMarkup
    {
      get { return PreferenceKeg.hlo; }
      set
      {
        // The guard is written as an early return. The effect is the same as in SnapToContent, but
        // there is no notification delegate to call afterwards.
        if (PreferenceKeg.hlo == value)
          return;
        PreferenceKeg.hlo = value;
        ᐁ("Units.SnapToMarkup", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToForm_Default
    {
      get { return true; }
    }

    public static bool SnapToForm
    {
      get { return PreferenceKeg.hlp; }
      set
      {
        // Setting the current value returns at once and writes nothing. A different value updates
        // `hlp` and then the key.
        if (PreferenceKeg.hlp == value)
          return;
        PreferenceKeg.hlp = value;
        ᐁ("Units.SnapToForm", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToLines_Default
    {
      get { return true; }
    }

    public static bool SnapToLines
    {
      get { return PreferenceKeg.hlq; }
      set
      {
        // This setter is not guarded. Each assignment rewrites "Units.SnapToLines", even when the
        // value is unchanged.
        PreferenceKeg.hlq = value;
        ᐁ("Units.SnapToLines", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToMidPoints_Default
    {
      get { return true; }
    }

    public static bool SnapToMidPoints
    {
      get { return PreferenceKeg.hlr; }
      set
      {
        PreferenceKeg.hlr = value;
        ᐁ("Units.SnapToMidPoints", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToEndPoints_Default
    {
      get { return true; }
    }

    public static bool SnapToEndPoints
    {
      get { return PreferenceKeg.hls; }
      set
      {
        // This follows the same unguarded field-then-storage order as the other point-snap flags.
        PreferenceKeg.hls = value;
        ᐁ("Units.SnapToEndPoints", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToCurves_Default
    {
      get { return true; }
    }

    public static bool SnapToCurves
    {
      get { return PreferenceKeg.hlt; }
      set
      {
        PreferenceKeg.hlt = value;
        ᐁ("Units.SnapToCurves", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToPageBoundary_Default
    {
      get { return true; }
    }

    public static bool SnapToPageBoundary
    {
      get { return PreferenceKeg.hlu; }
      set
      {
        PreferenceKeg.hlu = value;
        ᐁ("Units.SnapToPageBoundary", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool SnapToIntersections_Default
    {
      get { return true; }
    }

    public static bool SnapToIntersections
    {
      get { return PreferenceKeg.hlv; }
      set
      {
        PreferenceKeg.hlv = value;
        ᐁ("Units.SnapToIntersections", value);
      }
    }

	//--------------------------------------------------------------------------

    public static int SnapSensitivity_Default
    {
      // The default sensitivity is the int 10. The getter returns the cached field `ᐡ`.
      get { return 10; }
    }

    public static int SnapSensitivity
    {
      get { return PreferenceKeg.ᐡ; }
      set
      {
        PreferenceKeg.ᐡ = value;
        ᐁ("Units.SnapSensitivity", value);
      }
    }

	//--------------------------------------------------------------------------

    public static Color SnapColor_Default
    {
      // The default colour is built from the ARGB int in `hjw` with Color.FromArgb, which is the
      // same int form the setter stores.
      get { return Color.FromArgb(PreferenceKeg.hjw); }
    }

    public static Color SnapColor
    {
      // The cached `Color` in `hlw` is returned, not a colour rebuilt from storage.
      get { return PreferenceKeg.hlw; }
      set
      {
        PreferenceKeg.hlw = value;
        // The colour is stored as its ARGB int, so Color.FromArgb on the stored int gives back the
        // same ARGB components.
        ᐁ("Units.SnapColor", value.ToArgb());
      }
    }

	//********************************  Import and Export Settings  ******************************

	  //*************************  Import  ******************************


    //--------------------------------------------------------------------------

    public static PreferenceKeg.ImageColorspace ImportImageColorspace_Default
    {
      get { return PreferenceKeg.ImageColorspace.DetermineAutomatically; }
    }

    public static PreferenceKeg.ImageColorspace ImportImageColorspace
    {
      // The stored int is cast straight to ImageColorspace. A C# enum cast accepts any int, so a
      // stored number with no matching member comes back as an undefined enum value rather than
      // causing an error.
      get { return (PreferenceKeg.ImageColorspace) oud("Import.ImageColorspace", 0); }
      set { ᐁ("Import.ImageColorspace", (int) value); }
    }

    //--------------------------------------------------------------------------

    public static int ImportImageDPI_Default
    {
      get { return -1; }
    }

    public static int ImportImageDPI
    {
      // -1 is both the fallback and ImportImageDPI_Default. The int is returned with no range
      // check.
      get { return oud("Import.ImageDPI", -1); }
      set { ᐁ("Import.ImageDPI", value); }
    }

    //--------------------------------------------------------------------------

    public static bool ImportScanImageAsJPEG_Default
    {
      get { return true; }
    }

    public static bool ImportScanImageAsJPEG
    {
      // The key spells "Jpeg" in mixed case, unlike the property name. The key literal decides the
      // stored entry.
      get { return oue("Import.ScanImageAsJpeg", true); }
      set { ᐁ("Import.ScanImageAsJpeg", value); }
    }

    //--------------------------------------------------------------------------

    public static PreferenceKeg.ImageColorspace ExportImageColorspace_Default
    {
      get { return PreferenceKeg.ImageColorspace.DetermineAutomatically; }
    }

    public static PreferenceKeg.ImageColorspace ExportImageColorspace
    {
      // This uses the same int-cast storage as the import colourspace, under an "Export" key, so
      // import and export colourspaces are set separately.
      get { return (PreferenceKeg.ImageColorspace) oud("Export.ImageColorspace", 0); }
      set { ᐁ("Export.ImageColorspace", (int) value); }
    }

	//**********************  Export  ******************************

	//--------------------------------------------------------------------------

    public static int ExportImageDPI_Default
    {
      get { return -1; }
    }

    public static int ExportImageDPI
    {
      get { return oud("Export.ImageDPI", -1); }
      set { ᐁ("Export.ImageDPI", value); }
    }

	//--------------------------------------------------------------------------

    public static string ExportImagePageNumbering_Default
    {
      // The default text begins with a space. It is repeated exactly as the getter's fallback, so
      // both literals must change together.
      get { return " Page 001"; }
    }
    public static string ExportImagePageNumbering
    {
      get { return ᐂ("Export.ImagePageNumbering", " Page 001"); }
      set { oub("Export.ImagePageNumbering", value); }
    }

	//--------------------------------------------------------------------------

    public static int ExportImageMonochromeTiffCompression_Default
    {
      get { return 1; }
    }

    public static int ExportImageMonochromeTiffCompression
    {
      // The compression choice is stored as a plain int with fallback 1, equal to its default.
      get { return oud("Export.ImageMonochromeTiffCompression", 1); }
      set { ᐁ("Export.ImageMonochromeTiffCompression", value); }
    }

	//--------------------------------------------------------------------------

    public static bool ExportImageOpenInViewer_Default
    {
      get { return true; }
    }

    public static bool ExportImageOpenInViewer
    {
      get { return oue("Export.ImageOpenInViewer", true); }
      set { ᐁ("Export.ImageOpenInViewer", value); }
    }

	//--------------------------------------------------------------------------

    public static bool ExportCreateMultiPageTIFFs_Default
    {
      get { return true; }
    }
    public static bool ExportCreateMultiPageTIFFs
    {
      // A plain stored flag. Its setter writes only the key.
      get { return oue("Export.CreateMultiPageTIFFs", true); }
      set { ᐁ("Export.CreateMultiPageTIFFs", value); }
    }


	//********************************  Markup Settings  ******************************

	  //-------------------------  Markup -----------------------------

    public static bool Reuse_Default
    {
      get { return false; }
    }

    public static bool Reuse
    {
      // Reuse is stored under "Markup.StickyMarkupTools". Existing entries are found by that key,
      // not by the property name.
      get { return oue("Markup.StickyMarkupTools", false); }
      set { ᐁ("Markup.StickyMarkupTools", value); }
    }

	//--------------------------------------------------------------------------

    public static bool DynamicDefault_Default
    {
      get { return true; }
    }

    public static bool DynamicDefault
    {
      // The property name DynamicDefault maps to the key "Markup.AutoSetAsDefault".
      get { return oue("Markup.AutoSetAsDefault", true); }
      set { ᐁ("Markup.AutoSetAsDefault", value); }
    }

	//--------------------------------------------------------------------------

    public static bool AutoSizeFreeText_Default
    {
      get { return false; }
    }

    public static bool AutoSizeFreeText
    {
      get { return oue("Markup.AutoSizeFreeText", false); }
      set { ᐁ("Markup.AutoSizeFreeText", value); }
    }

	//--------------------------------------------------------------------------

    public static bool CopyTextIntoTextMarkups_Default
    {
      get { return false; }
    }

    public static bool CopyTextIntoTextMarkups
    {
      // The key is singular "CopyTextIntoTextMarkup", while the property name is plural.
      get { return oue("Markup.CopyTextIntoTextMarkup", false); }
      set { ᐁ("Markup.CopyTextIntoTextMarkup", value); }
    }

	//--------------------------------------------------------------------------

    public static bool UseRelativePaths_Default
    {
      get { return true; }
    }

    public static bool UseRelativePaths
    {
      get { return oue("Markup.UseRelativePaths", true); }
      set { ᐁ("Markup.UseRelativePaths", value); }
    }

    public static bool ActionSetNewWindow_Default
    {
      get { return true; }
    }
    public static bool ActionSetNewWindow
    {
      // The key "Markup.ActionNewWindow" backs ActionSetNewWindow, with true as both fallback and
      // default.
      get { return oue("Markup.ActionNewWindow", true); }
      set { ᐁ("Markup.ActionNewWindow", value); }
    }

	//--------------------------------------------------------------------------

    public static DradeZa.PDFTypes.ImageTypeEnum DefaultImageEncoding_Default
    {
      get { return PDFTypes.ImageTypeEnum.None; }
    }

    public static DradeZa.PDFTypes.ImageTypeEnum DefaultImageEncoding
    {
      // The stored int is cast to ImageTypeEnum, with 0 as the fallback and None as the default.
      // An int with no matching member comes back as an undefined enum value.
      get { return (PDFTypes.ImageTypeEnum) oud("Markup.DefaultImageEncoding", 0); }
      set { ᐁ("Markup.DefaultImageEncoding", (int) value); }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupTabZoomFit_Default
    {
      get { return false; }
    }

    public static bool MarkupTabZoomFit
    {
      get { return oue("Markup.ZoomFitMarkups", false); }
      set { ᐁ("Markup.ZoomFitMarkups", value); }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupTabUseRichText_Default
    {
      get { return false; }
    }

    public static bool MarkupTabUseRichText
    {
      get { return oue("Markup.MarkupTabUseRichText", false); }
      set { ᐁ("Markup.MarkupTabUseRichText", value); }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupTabWordWrap_Default
    {
      get { return true; }
    }

    public static bool MarkupTabWordWrap
    {
      get { return oue("Markup.MarkupTabWordWrap", true); }
      set { ᐁ("Markup.MarkupTabWordWrap", value); }
    }

	//--------------------------------------------------------------------------

    public static int MarkupDimPercent_Default
    {
      get { return 40; }
    }

    public static int MarkupDimPercent
    {
      // The getter reads the stored percent, while the setter also refreshes the derived fraction
      // in `hlx`.
      get { return oud("Markup.MarkupDimmer", 40); }
      set
      {
        // Before storing the percent, the setter converts it to a fraction: 40 becomes 40 / 100f =
        // 0.4f. Floating division keeps values such as 25 from truncating to 0.
        PreferenceKeg.hlx = (float) value / 100f;
        ᐁ("Markup.MarkupDimmer", value);
      }
    }

    /// <summary>
    /// MarkupDimFraction exposes `hlx` directly and has no `_Default` of its own.
    /// </summary>
    public static float MarkupDimFraction
    {
      get { return PreferenceKeg.hlx; }
      // Assigning the fraction changes only `hlx`. It neither updates "Markup.MarkupDimmer" nor
      // changes what MarkupDimPercent returns, so the two can disagree until the percent is set
      // again.
      set { PreferenceKeg.hlx = value; }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupEmbedFonts_Default
    {
      get { return true; }
    }

    public static bool MarkupEmbedFonts
    {
      get { return oue("Markup.EmbedFonts", true); }
      set { ᐁ("Markup.EmbedFonts", value); }
    }

	//--------------------------------------------------------------------------

    public static bool ShowAuthorAndDateInPopups_Default
    {
      get { return false; }
    }

    public static bool ShowAuthorAndDateInPopups
    {
      get { return oue("Markup.ShowAuthorAndDateInPopups", false); }
      set { ᐁ("Markup.ShowAuthorAndDateInPopups", value); }
    }

	//--------------------------------------------------------------------------

    public static bool PrintPopups_Default
    {
      get { return true; }
    }

    public static bool PrintPopups
    {
      get { return oue("Markup.PrintPopups", true); }
      set { ᐁ("Markup.PrintPopups", value); }
    }

	//--------------------------------------------------------------------------

    public static int PrintPopupOpacity_Default
    {
      get { return 70; }
    }

    public static int PrintPopupsOpacity
    {
      // The key is "Markup.PrintPopupOpacity", with the same fallback 70 as
      // PrintPopupOpacity_Default.
      get { return oud("Markup.PrintPopupOpacity", 70); }
      set { ᐁ("Markup.PrintPopupOpacity", value); }
    }

	//--------------------------------------------------------------------------

    public static int DragBehaviorForShapes_Default
    {
      get { return 0; }
    }

    public static int DragBehaviorForShapes
    {
      get { return oud("Markup.DragBehaviorForShapes", 0); }
      set { ᐁ("Markup.DragBehaviorForShapes", value); }
    }

	//--------------------------------------------------------------------------

    public static string TranslationFromLanguage_Default
    {
      get { return PreferenceKeg.ᐄ; }
    }

    public static string TranslationFromLanguage
    {
      // The fallback is the member `ᐄ`, the same one that TranslationFromLanguage_Default returns.
      get { return ᐂ("Markup.TranslationFrom", PreferenceKeg.ᐄ); }
      set { oub("Markup.TranslationFrom", value); }
    }

	//--------------------------------------------------------------------------

    public static string TranslationToLanguage_Default
    {
      get { return PreferenceKeg.ᐅ; }
    }

    public static string TranslationToLanguage
    {
      // The fallback is the member `ᐅ`, shared with TranslationToLanguage_Default.
      get { return ᐂ("Markup.TranslationTo", PreferenceKeg.ᐅ); }
      set { oub("Markup.TranslationTo", value); }
    }

	//--------------------------------------------------------------------------

    public static bool TranslationAuto_Default
    {
      get { return false; }
    }

    public static bool TranslationAuto
    {
      get { return oue("Markup.TranslationAuto", false); }
      set { ᐁ("Markup.TranslationAuto", value); }
    }

	//--------------------------------------------------------------------------

    public static string DefaultStateModel_Default
    {
      get { return "Review"; }
    }

    public static string DefaultStateModel
    {
      // "Review" appears both here and in DefaultStateModel_Default, so a change must update both.
      get { return ᐂ("Markup.DefaultStateModel", "Review"); }
      set { oub("Markup.DefaultStateModel", value); }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupRetainLayerInfoOnCopy_Default
    {
      get { return true; }
    }

    public static bool MarkupRetainLayerInfoOnCopy
    {
      get { return oue("Markup.RetainLayerInfoOnCopy", true); }
      set { ᐁ("Markup.RetainLayerInfoOnCopy", value); }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupExportExcludeFilteredMarkups_Default
    {
      get { return false; }
    }

    public static bool MarkupExportExcludeFilteredMarkups
    {
      get { return oue("Markup.ExportExcludeFilteredMarkups", false); }
      set { ᐁ("Markup.ExportExcludeFilteredMarkups", value); }
    }

	//--------------------------------------------------------------------------

    public static bool MarkupGroupColumnsFromDominant_Default
    {
      get { return false; }
    }

    public static bool MarkupGroupColumnsFromDominant
    {
      // MarkupGroupColumnsFromDominant reads and writes the key "Markup.OldStyleGroupColumns".
      get { return oue("Markup.OldStyleGroupColumns", false); }
      set { ᐁ("Markup.OldStyleGroupColumns", value); }
    }

    //--------------------------------------------------------------------------

    public static int MouseWheelZoomSingle_Default
    {
      get { return 1; }
    }

    public static int MouseWheelZoomSingle
    {
        // The stored int, with fallback 1, is not returned directly. It is passed with the extra
        // arguments 1 and 0 to a three-argument `ᐁ` overload, and that call's result is returned.
        // The continuous variant uses 1 and 1.
        get { return ᐁ(oud("Navigation.MouseWheelZoomSingleInt", 1), 1, 0); }
        // The setter stores the raw int, with none of the extra processing the getter applies.
        set { ᐁ("Navigation.MouseWheelZoomSingleInt", value); }
    }

    //--------------------------------------------------------------------------

    public static int MouseWheelZoomContinuous_Default
    {
      get { return 0; }
    }

    public static int MouseWheelZoomContinuous
    {
      // This mirrors MouseWheelZoomSingle, but its fallback is 0 and its extra arguments are 1 and
      // 1.
      get { return ᐁ(oud("Navigation.MouseWheelZoomContinuousInt", 0), 1, 1); }
      set { ᐁ("Navigation.MouseWheelZoomContinuousInt", value); }
    }

    public static bool MouseWheelZoomSingle_old_Default
    {
      get { return true; }
    }

    public static bool MouseWheelZoomSingle_old
    {
      // This is read-only. It reads the bool key "Navigation.MouseWheelZoomSingle", which is
      // separate from the "...SingleInt" key used by MouseWheelZoomSingle, and nothing here writes
      // it.
      get { return oue("Navigation.MouseWheelZoomSingle", true); }
    }

    public static bool MouseWheelZoomContinuous_old_Default
    {
      get { return false; }
    }

    public static bool MouseWheelZoomContinuous_old
    {
      // This is read-only over the bool key "Navigation.MouseWheelZoomContinuous", which is
      // separate from the int key.
      get { return oue("Navigation.MouseWheelZoomContinuous", false); }
    }

	//--------------------------------------------------------------------------

    public static bool MouseWheelInvert_Default
    {
      get { return false; }
    }

    public static bool MouseWheelInvert
    {
      get { return oue("Navigation.InvertMouseWheel", false); }
      set { ᐁ("Navigation.InvertMouseWheel", value); }
    }

	//--------------------------------------------------------------------------

    public static int MouseWheelSensitivity_Default
    {
      get { return 4; }
    }

    public static int MouseWheelSensitivity
    {
      get { return oud("Navigation.MouseWheelSensitivity", 4); }
      set { ᐁ("Navigation.MouseWheelSensitivity", value); }
    }

	//--------------------------------------------------------------------------

    public static bool SynchronizeViews_Default
    {
      get { return false; }
    }

	public static bool SynchronizeViews
    {
      get { return oue("Navigation.SynchronizeViews", false); }
      set { ᐁ("Navigation.SynchronizeViews", value); }
    }

	//--------------------------------------------------------------------------

    public static PreferenceKeg.SynchronizeViewsModeEnum SynchronizeViewsMode_Default
    {
      get { return PreferenceKeg.SynchronizeViewsModeEnum.Document; }
    }

    public static PreferenceKeg.SynchronizeViewsModeEnum SynchronizeViewsMode
    {
      // The int is cast to SynchronizeViewsModeEnum with 0 as the fallback, and Document is the
      // listed default.
      get { return (PreferenceKeg.SynchronizeViewsModeEnum) oud("Navigation.SynchronizeViewsMode", 0); }
      set { ᐁ("Navigation.SynchronizeViewsMode", (int) value); }
    }

	//--------------------------------------------------------------------------

    public static bool HorizontalScrollbar_Default
    {
      get { return true; }
    }

    public static bool HorizontalScrollbar
    {
      // The setter is written in block form but only writes the key, the same as a one-line
      // setter.
      get { return oue("Navigation.EnableHorizontalScroll", true); }
      set
      {
        ᐁ("Navigation.EnableHorizontalScroll", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool ShowVerticalScrollbarOnLeft_Default
    {
      get { return false; }
    }

    public static bool ShowVerticalScrollbarOnLeft
    {
      get { return oue("Navigation.VerticalScrollOnLeft", false); }
      set
      {
        ᐁ("Navigation.VerticalScrollOnLeft", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool HorizontalMouseWheel_Default
    {
      get { return PreferenceKeg.hjx; }
    }

    public static bool HorizontalMouseWheel
    {
      // The fallback comes from `hjx`, the same member that HorizontalMouseWheel_Default returns.
      get { return oue("Navigation.EnableHorizontalMouseWheel", PreferenceKeg.hjx); }
      set { ᐁ("Navigation.EnableHorizontalMouseWheel", value); }
    }

	//--------------------------------------------------------------------------

    public static bool LockPanningInFitWidth_Default
    {
      get { return PreferenceKeg.hjy; }
    }

    public static bool LockPanningInFitWidth
    {
      // The key is taken from the member `ᐆ`, not a literal. The getter and the setter share it,
      // and `hjy` supplies both the fallback and the default.
      get { return oue(PreferenceKeg.ᐆ, PreferenceKeg.hjy); }
      set { ᐁ(PreferenceKeg.ᐆ, value); }
    }

	//--------------------------------------------------------------------------

    public static float MaximumZoom_Default
    {
      get { return PreferenceKeg.hjz; }
    }

    public static float MaximumZoom
    {
      // The getter returns the cached `hmn`. MaximumZoom_Default returns `hjz` instead, so the
      // default only matters where callers use it.
      get { return PreferenceKeg.hmn; }
      set
      {
        PreferenceKeg.hmn = value;
        // The field is updated first, then the value is written under the key held in `ᐇ`.
        ᐁ(PreferenceKeg.ᐇ, value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool MouseCrosshairs_Default
    {
      get { return false; }
    }

    public static bool MouseCrosshairs
    {
      get { return oue("Navigation.MouseCrosshairs", false); }
      set { ᐁ("Navigation.MouseCrosshairs", value); }
    }

	//--------------------------------------------------------------------------

    public static bool Mouse3D_Default
    {
      get { return true; }
    }

    public static bool Mouse3D
    {
      get { return oue("Navigation.Mouse3D", true); }
      set { ᐁ("Navigation.Mouse3D", value); }
    }

	//--------------------------------------------------------------------------

    public static bool PresentationLoopAfterLastPage_Default
    {
      get { return false; }
    }

    public static bool PresentationLoopAfterLastPage
    {
      get { return oue("Presentation.LoopAfterLastPage", false); }
      set { ᐁ("Presentation.LoopAfterLastPage", value); }
    }

	//--------------------------------------------------------------------------

    public static bool PresentationAutoAdvance_Default
    {
      get { return false; }
    }

    public static bool PresentationAutoAdvance
    {
      get { return oue("Presentation.AutoAdvance", false); }
      set { ᐁ("Presentation.AutoAdvance", value); }
    }

	//--------------------------------------------------------------------------

    public static int PresentationAutoAdvanceTime_Default
    {
      get { return 5; }
    }

    public static int PresentationAutoAdvanceTime
    {
      // An int read through with fallback 5, which is equal to
      // PresentationAutoAdvanceTime_Default.
      get { return oud("Presentation.AutoAdvanceTime", 5); }
      set { ᐁ("Presentation.AutoAdvanceTime", value); }
    }

	//--------------------------------------------------------------------------

    public static int PresentationBackgroundColor_Default
    {
      get { return -16777216; }
    }

    public static int PresentationBackgroundColor
    {
      // The same negative int is both the fallback and PresentationBackgroundColor_Default. The
      // value is stored as a plain int.
      get { return oud("Presentation.BackgroundColor", -16777216); }
      set { ᐁ("Presentation.BackgroundColor", value); }
    }

	//--------------------------------------------------------------------------

    public static int PresentationMouseCursor_Default
    {
      get { return 2; }
    }

    public static int PresentationMouseCursor
    {
      // A plain int with fallback 2, matching its default.
      get { return oud("Presentation.MouseCursor", 2); }
      set { ᐁ("Presentation.MouseCursor", value); }
    }

	//--------------------------------------------------------------------------

    public static int PresentationPageTransition_Default
    {
      get { return 0; }
    }

    public static int PresentationPageTransition
    {
      get { return oud("Presentation.PageTransition", 0); }
      set { ᐁ("Presentation.PageTransition", value); }
    }

	//--------------------------------------------------------------------------

    public static int PresentationDirection_Default
    {
      get { return 0; }
    }

    public static int PresentationDirection
    {
      get { return oud("Presentation.Direction", 0); }
      set { ᐁ("Presentation.Direction", value); }
    }

	//********************************  Rendering Settings ******************************

	//--------------------------------------------------------------------------

    public static int ApplyBooleanOperation_Default
    {
      get { return 1; }
    }
    public static int ApplyBooleanOperation
    {
      // Rendering settings return cached fields (`ᐢ`, `ᐣ`, `ᐤ`, `ᐥ`, `hly`, `hlz`, `hma`). Each
      // setter assigns the field and then writes the key, with no change guard.
      get { return PreferenceKeg.ᐢ; }
      set
      {
        PreferenceKeg.ᐢ = value;
        ᐁ("Rendering.ApplyBooleanOperation", value);
      }
    }

	//--------------------------------------------------------------------------

    public static int RenderEngine_Default
    {
      get { return 0; }
    }

    public static int RenderEngine
    {
      get { return PreferenceKeg.ᐣ; }
      set
      {
        PreferenceKeg.ᐣ = value;
        // The engine choice is stored as a raw int with no range check. Whatever int is assigned
        // is cached and written.
        ᐁ("Rendering.RenderEngine", value);
      }
    }

	//--------------------------------------------------------------------------

    public static int RenderStyle_Default
    {
      get { return 1; }
    }

    public static int RenderStyle
    {
      get { return PreferenceKeg.ᐤ; }
      set
      {
        PreferenceKeg.ᐤ = value;
        ᐁ("Rendering.RenderStyle", value);
      }
    }

	//--------------------------------------------------------------------------

    public static int RenderRate_Default
    {
      get { return 0; }
    }

    public static int RenderRate
    {
      get { return PreferenceKeg.ᐥ; }
      set
      {
        PreferenceKeg.ᐥ = value;
        ᐁ("Rendering.RenderRate", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool BlendModes_Default
    {
      get { return true; }
    }

    public static bool BlendModes
    {
      get { return PreferenceKeg.hly; }
      set
      {
        PreferenceKeg.hly = value;
        ᐁ("Rendering.BlendModes", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool FillAntialiasing_Default
    {
      get { return true; }
    }

    public static bool FillAntialiasing
    {
      get { return PreferenceKeg.hlz; }
      set
      {
        PreferenceKeg.hlz = value;
        // The stored key is "Rendering.FillAntiAlias", a shorter form than the property name.
        ᐁ("Rendering.FillAntiAlias", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool EnhanceThinLines_Default
    {
      get { return true; }
    }

    public static bool EnhanceThinLines
    {
      get { return PreferenceKeg.hma; }
      set
      {
        PreferenceKeg.hma = value;
        ᐁ("Rendering.EnhanceThinLines", value);
      }
    }

	//--------------------------------------------------------------------------

    public static bool CMYKColorCalibration_Default
    {
      // This returns the constant true.
      get { return true; }
    }
  }
}
