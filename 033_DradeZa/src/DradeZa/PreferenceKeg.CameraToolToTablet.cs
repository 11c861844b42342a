/*
 * Exposes application preferences as static properties of the partial PreferenceKeg class,
 * covering the camera tool, markup summaries, rendering, printing, PDF/A, 3D annotations,
 * signatures, snapshots, scanning, spelling, startup, web browsing and pen or tablet input. Most
 * settings come as a pair: an X_Default property giving the factory value, and an X property whose
 * getter passes a dotted key and that same value as fallback to a typed lookup (oue for bool, oud
 * for int, ouf for float, ᐂ for string), and whose setter hands the key and new value on, strings
 * through oub and other types through ᐁ. Some properties instead keep a static field that the
 * getter returns directly and the setter updates before handing the value on, so reads of those
 * never consult the lookup. Signature paths are kept relative to the preference location where
 * possible, custom spelling words are kept as a count plus indexed entries, and the ink cursor
 * setting is derived from an older key when needed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mirilix.Utilities;
using Mirilix.Properties;
using Mirilix.Utilities.Scripter;
using Mirilix.Utilities.Redline;

namespace DradeZa
{
    public static partial class PreferenceKeg
    {
        /// <summary>
        /// The factory value comes from the static field hkv rather than a literal; nothing here
        /// assigns that field, so within this code it acts as a fixed default.
        /// </summary>
        public static PreferenceKeg.CameraToolResolutionEnu CameraToolResolution_Default
        {
            get
            {
                return PreferenceKeg.hkv;
            }
        }
        /// <summary>
        /// Cached setting: the getter returns the field hmr and never consults the lookup, so it
        /// reflects only what that field holds. The setter updates hmr first, then passes the
        /// enum's ToString text to oub. That text is the member name, or a number for a value not
        /// defined in the enum, so any reader of this key has to parse it back by name.
        /// </summary>
        public static PreferenceKeg.CameraToolResolutionEnu CameraToolResolution
        {
            get
            {
                return PreferenceKeg.hmr;
            }
            set
            {
                PreferenceKeg.hmr = value;
                PreferenceKeg.oub("Markup.CameraToolResolution", value.ToString());
            }
        }
        /// <summary>
        /// The literal returned here is repeated as the fallback in the matching getter below;
        /// changing one without the other makes "reset to default" and "never set" give different
        /// answers. The same pairing holds for every literal default in this class.
        /// </summary>
        public static bool CameraToolReverseOnPortrait_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Read-through setting: each get does a fresh lookup of the key with false as fallback, so
        /// a value set elsewhere under the same key is seen at once.
        /// </summary>
        public static bool CameraToolReverseOnPortrait
        {
            get
            {
                return PreferenceKeg.oue("Markup.CameraToolReverseOnPortrait", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.CameraToolReverseOnPortrait", value);
            }
        }
        /// <summary>
        /// Defaults to true, so markups hidden by the current filter are left out of a summary
        /// unless the user turns this off.
        /// </summary>
        public static bool MarkupSummaryExcludeFilteredMarkups_Default
        {
            get
            {
                return true;
            }
        }
        public static bool MarkupSummaryExcludeFilteredMarkups
        {
            get
            {
                // The key string, not the property name, is what existing stored values are found
                // under; renaming the key would make every earlier choice fall back to true.
                return PreferenceKeg.oue("MarkupSummary.ExcludeFilteredMarkups", true);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.ExcludeFilteredMarkups", value);
            }
        }
        /// <summary>
        /// Defaults to true, matching the fallback passed in the getter below.
        /// </summary>
        public static bool MarkupSummaryExcludeHiddenColumns_Default
        {
            get
            {
                return true;
            }
        }
        public static bool MarkupSummaryExcludeHiddenColumns
        {
            get
            {
                return PreferenceKeg.oue("MarkupSummary.ExcludeHiddenColumns", true);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.ExcludeHiddenColumns", value);
            }
        }
        /// <summary>
        /// Defaults to false, so a summary goes to a separate output unless the user opts to
        /// append.
        /// </summary>
        public static bool MarkupSummaryAppendToCurrentPDF_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The key "MarkupSummary.AppendToCurrent" is shorter than the property name; callers go
        /// through the property, but any code reading the key directly must use this exact text.
        /// </summary>
        public static bool MarkupSummaryAppendToCurrentPDF
        {
            get
            {
                return PreferenceKeg.oue("MarkupSummary.AppendToCurrent", false);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.AppendToCurrent", value);
            }
        }
        /// <summary>
        /// Defaults to true; the getter's fallback repeats this literal.
        /// </summary>
        public static bool MarkupSummaryUseCurrentColumnWidths_Default
        {
            get
            {
                return true;
            }
        }
        public static bool MarkupSummaryUseCurrentColumnWidths
        {
            get
            {
                return PreferenceKeg.oue("MarkupSummary.UseCurrentColumnWidths", true);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.UseCurrentColumnWidths", value);
            }
        }
        /// <summary>
        /// Float margin default of 0.5; the unit is not defined here, so callers must agree on it
        /// with whatever lays out the summary page.
        /// </summary>
        public static float MarkupSummaryLeftMargin_Default
        {
            get
            {
                return 0.5f;
            }
        }
        /// <summary>
        /// Read through ouf with a 0.5 fallback on every access; no range check is made, so zero or
        /// negative margins are passed on as given.
        /// </summary>
        public static float MarkupSummaryLeftMargin
        {
            get
            {
                return PreferenceKeg.ouf("MarkupSummary.LeftMargin", 0.5f);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.LeftMargin", value);
            }
        }
        /// <summary>
        /// The top margin default, 0.6667, differs from the other three margins (0.5 each), and the
        /// getter below repeats it as the fallback.
        /// </summary>
        public static float MarkupSummaryTopMargin_Default
        {
            get
            {
                return 0.6667f;
            }
        }
        /// <summary>
        /// Float read-through setting keyed "MarkupSummary.TopMargin"; the setter stores the value
        /// with no rounding or clamping.
        /// </summary>
        public static float MarkupSummaryTopMargin
        {
            get
            {
                return PreferenceKeg.ouf("MarkupSummary.TopMargin", 0.6667f);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.TopMargin", value);
            }
        }
        /// <summary>
        /// Right margin default of 0.5, shared with the left and bottom margins.
        /// </summary>
        public static float MarkupSummaryRightMargin_Default
        {
            get
            {
                return 0.5f;
            }
        }
        public static float MarkupSummaryRightMargin
        {
            get
            {
                return PreferenceKeg.ouf("MarkupSummary.RightMargin", 0.5f);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.RightMargin", value);
            }
        }
        public static float MarkupSummaryBottomMargin_Default
        {
            get
            {
                return 0.5f;
            }
        }
        /// <summary>
        /// Bottom margin follows the same read-through pattern as the other margins, with 0.5 as
        /// the fallback.
        /// </summary>
        public static float MarkupSummaryBottomMargin
        {
            get
            {
                return PreferenceKeg.ouf("MarkupSummary.BottomMargin", 0.5f);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.BottomMargin", value);
            }
        }
        /// <summary>
        /// Defaults to false; the getter's fallback repeats this literal.
        /// </summary>
        public static bool MarkupSummaryCreateHyperlinks_Default
        {
            get
            {
                return false;
            }
        }
        public static bool MarkupSummaryCreateHyperlinks
        {
            get
            {
                return PreferenceKeg.oue("MarkupSummary.CreateHyperlinks", false);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.CreateHyperlinks", value);
            }
        }
        /// <summary>
        /// Defaults to true, matching the fallback passed in the getter below.
        /// </summary>
        public static bool MarkupSummaryIncludePageContent_Default
        {
            get
            {
                return true;
            }
        }
        public static bool MarkupSummaryIncludePageContent
        {
            get
            {
                return PreferenceKeg.oue("MarkupSummary.IncludePageContent", true);
            }
            set
            {
                PreferenceKeg.ᐁ("MarkupSummary.IncludePageContent", value);
            }
        }
        /// <summary>
        /// Cached setting without a _Default partner: the getter returns the field hmb, and the
        /// setter updates hmb before handing the value on under "Rendering.CMYKColorCalabration".
        /// That key text must be kept exactly as written, or earlier stored values are no longer
        /// found.
        /// </summary>
        public static bool CMYKColorCalibration
        {
            get
            {
                return PreferenceKeg.hmb;
            }
            set
            {
                PreferenceKeg.hmb = value;
                PreferenceKeg.ᐁ("Rendering.CMYKColorCalabration", value);
            }
        }
        /// <summary>
        /// Default dimming of 40 percent; the getter below repeats 40 as its fallback.
        /// </summary>
        public static int PageDimPercent_Default
        {
            get
            {
                return 40;
            }
        }
        /// <summary>
        /// The getter reads the stored percent each time, but the setter also updates two cached
        /// derived values that PageDimByte and PageDimFraction return. Within this code those
        /// caches change only through this setter, so they can differ from the getter's result
        /// until a value is assigned here.
        /// </summary>
        public static int PageDimPercent
        {
            get
            {
                return PreferenceKeg.oud("Rendering.PageDimmer", 40);
            }
            set
            {
                // The percent becomes a 0..1 fraction, and the fraction is then scaled to a byte
                // with truncation. For example, 40 gives 0.4 and 102, and 50 gives 0.5 and 127
                // (127.5 truncated). Inputs are expected to lie between 0 and 100 so the product
                // stays within the 0..255 range of a byte.
                PreferenceKeg.hmc = (float)value / 100f;
                PreferenceKeg.hmd = (byte)(PreferenceKeg.hmc * 255f);
                PreferenceKeg.ᐁ("Rendering.PageDimmer", value);
            }
        }
        /// <summary>
        /// Returns the byte form of the dim level cached by the PageDimPercent setter, not a fresh
        /// calculation from the stored percent.
        /// </summary>
        public static byte PageDimByte
        {
            get
            {
                return PreferenceKeg.hmd;
            }
        }
        /// <summary>
        /// Returns the 0..1 fraction cached by the PageDimPercent setter, for example 0.4 after
        /// setting 40.
        /// </summary>
        public static float PageDimFraction
        {
            get
            {
                return PreferenceKeg.hmc;
            }
        }
        /// <summary>
        /// Default cap of 300 DPI; the getter below returns a cached field rather than using this
        /// value as a fallback.
        /// </summary>
        public static int PrintingMaxDPI_Default
        {
            get
            {
                return 300;
            }
        }
        public static int PrintingMaxDPI
        {
            get
            {
                return PreferenceKeg.ᐦ;
            }
            set
            {
                PreferenceKeg.ᐦ = value;
                PreferenceKeg.ᐁ("Printing.MaxDPI", value);
            }
        }
        /// <summary>
        /// Default rendering resolution of 0; what zero selects is decided by the code that
        /// consumes Resolution.
        /// </summary>
        public static float Resolution_Default
        {
            get
            {
                return 0f;
            }
        }
        /// <summary>
        /// Cached float setting: the getter returns hme without a lookup, and the setter updates
        /// hme and then hands the value on under "Rendering.Resolution".
        /// </summary>
        public static float Resolution
        {
            get
            {
                return PreferenceKeg.hme;
            }
            set
            {
                PreferenceKeg.hme = value;
                PreferenceKeg.ᐁ("Rendering.Resolution", value);
            }
        }
        public static bool LineWeightsOn_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Cached like Resolution: the getter returns hmf, so only the setter changes what later
        /// reads of this property see.
        /// </summary>
        public static bool LineWeightsOn
        {
            get
            {
                return PreferenceKeg.hmf;
            }
            set
            {
                PreferenceKeg.hmf = value;
                PreferenceKeg.ᐁ("Rendering.LineWeightsOn", value);
            }
        }
        public static bool PDFALockReadonly_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Read-through bool with a true fallback, keyed "PDFA.LockReadonly".
        /// </summary>
        public static bool PDFALockReadonly
        {
            get
            {
                return PreferenceKeg.oue("PDFA.LockReadonly", true);
            }
            set
            {
                PreferenceKeg.ᐁ("PDFA.LockReadonly", value);
            }
        }
        /// <summary>
        /// The PDF/A settings below are plain integer codes with 0 as the usual default; the
        /// mapping from numbers to choices is defined by their consumers, so new codes must be
        /// added there as well.
        /// </summary>
        public static int PDFAFormat_Default
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Read through oud with 0 as fallback; out-of-range codes are returned unchanged, since no
        /// validation happens here.
        /// </summary>
        public static int PDFAFormat
        {
            get
            {
                return PreferenceKeg.oud("PDFA.Format", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("PDFA.Format", value);
            }
        }
        public static int PDFAUnsuportedAnnotations_Default
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Integer code keyed "PDFA.UnsuportedAnnotations"; that key spelling must be kept as is to
        /// match stored values.
        /// </summary>
        public static int PDFAUnsuportedAnnotations
        {
            get
            {
                return PreferenceKeg.oud("PDFA.UnsuportedAnnotations", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("PDFA.UnsuportedAnnotations", value);
            }
        }
        /// <summary>
        /// Unlike the other PDF/A codes, this one defaults to 1, and the getter below repeats that
        /// fallback.
        /// </summary>
        public static int PDFA3DContent_Default
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// The key uses "ThreeDContent" rather than "3DContent", so the key text differs from the
        /// property name.
        /// </summary>
        public static int PDFA3DContent
        {
            get
            {
                return PreferenceKeg.oud("PDFA.ThreeDContent", 1);
            }
            set
            {
                PreferenceKeg.ᐁ("PDFA.ThreeDContent", value);
            }
        }
        public static int PDFATransparence_Default
        {
            get
            {
                return 0;
            }
        }
        public static int PDFATransparence
        {
            get
            {
                return PreferenceKeg.oud("PDFA.Transparence", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("PDFA.Transparence", value);
            }
        }
        public static int PDFAEmbeddedFiles_Default
        {
            get
            {
                return 0;
            }
        }
        public static int PDFAEmbeddedFiles
        {
            get
            {
                return PreferenceKeg.oud("PDFA.EmbeddedFiles", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("PDFA.EmbeddedFiles", value);
            }
        }
        /// <summary>
        /// Defaults to true; the getter's fallback repeats this literal.
        /// </summary>
        public static bool Annotation3DRenderingEnabled_Default
        {
            get
            {
                return true;
            }
        }
        public static bool Annotation3DRenderingEnabled
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.RenderingEnabled", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.RenderingEnabled", value);
            }
        }
        public static int Annotation3DRenderingEngine_Default
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Integer engine code with 0 as fallback; its meaning is decided by the 3D rendering code
        /// that reads it.
        /// </summary>
        public static int Annotation3DRenderingEngine
        {
            get
            {
                return PreferenceKeg.oud("Annotation3D.RenderingEngine", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.RenderingEngine", value);
            }
        }
        public static bool Annotation3DHarwareRendering_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The key is "Annotation3D.HardwareRendering", which is spelled differently from the
        /// property name; only the key affects which stored value is found.
        /// </summary>
        public static bool Annotation3DHarwareRendering
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.HardwareRendering", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.HardwareRendering", value);
            }
        }
        /// <summary>
        /// Default for a cached setting: the getter below returns the field hmh, so this value is
        /// not used as a lookup fallback here.
        /// </summary>
        public static bool Annotation3DDoubleSidedRendering_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Cached bool: reads return hmh directly, and the setter updates hmh before handing the
        /// value on, so in-session reads see a new value even before any reload.
        /// </summary>
        public static bool Annotation3DDoubleSidedRendering
        {
            get
            {
                return PreferenceKeg.hmh;
            }
            set
            {
                PreferenceKeg.hmh = value;
                PreferenceKeg.ᐁ("Annotation3D.DoubleSidedRendering", value);
            }
        }
        public static bool Annotation3DBackfaceLighting_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Cached like the double-sided setting, using the field hmi and the key
        /// "Annotation3D.BackfaceLighting".
        /// </summary>
        public static bool Annotation3DBackfaceLighting
        {
            get
            {
                return PreferenceKeg.hmi;
            }
            set
            {
                PreferenceKeg.hmi = value;
                PreferenceKeg.ᐁ("Annotation3D.BackfaceLighting", value);
            }
        }
        /// <summary>
        /// Default indicator size of 10; the unit is left to the code that draws the indicators.
        /// </summary>
        public static int Annotation3DMarkupIndicatorSize_Default
        {
            get
            {
                return 10;
            }
        }
        public static int Annotation3DMarkupIndicatorSize
        {
            get
            {
                return PreferenceKeg.oud("Annotation3D.MarkupIndicatorSize", 10);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.MarkupIndicatorSize", value);
            }
        }
        /// <summary>
        /// Integer interaction code with 0 as default; the getter below repeats that fallback.
        /// </summary>
        public static int Annotation3DDefaultInteraction_Default
        {
            get
            {
                return 0;
            }
        }
        public static int Annotation3DDefaultInteraction
        {
            get
            {
                return PreferenceKeg.oud("Annotation3D.DefaultInteraction", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.DefaultInteraction", value);
            }
        }
        public static bool Annotation3DViewtransitions_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The key uses "ViewTransitions" with a capital T, while the property name does not; the
        /// key text is what must stay fixed.
        /// </summary>
        public static bool Annotation3DViewtransitions
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.ViewTransitions", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.ViewTransitions", value);
            }
        }
        public static bool Annotation3DShowRotationCenter_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Cached bool backed by hmj; reads never consult the lookup.
        /// </summary>
        public static bool Annotation3DShowRotationCenter
        {
            get
            {
                return PreferenceKeg.hmj;
            }
            set
            {
                PreferenceKeg.hmj = value;
                PreferenceKeg.ᐁ("Annotation3D.ShowRotationCenter", value);
            }
        }
        public static bool Annotation3DShowOrientationAxis_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Cached bool backed by hmg; its key is "Annotation3D.OrientationAxis", without the "Show"
        /// prefix the property name has.
        /// </summary>
        public static bool Annotation3DShowOrientationAxis
        {
            get
            {
                return PreferenceKeg.hmg;
            }
            set
            {
                PreferenceKeg.hmg = value;
                PreferenceKeg.ᐁ("Annotation3D.OrientationAxis", value);
            }
        }
        /// <summary>
        /// Builds the default Color from the packed ARGB integer in the field hka on each call.
        /// </summary>
        public static Color Annotation3DSelectionColor_Default
        {
            get
            {
                return Color.FromArgb(PreferenceKeg.hka);
            }
        }
        /// <summary>
        /// Cached Color: the getter returns hmk, and the setter hands on the packed ToArgb integer
        /// rather than the Color itself. A Color rebuilt with FromArgb from that integer does not
        /// compare equal to a named color such as Color.Red, so compare colors by ToArgb values
        /// instead.
        /// </summary>
        public static Color Annotation3DSelectionColor
        {
            get
            {
                return PreferenceKeg.hmk;
            }
            set
            {
                PreferenceKeg.hmk = value;
                PreferenceKeg.ᐁ("Annotation3D.SelectionColor", value.ToArgb());
            }
        }
        /// <summary>
        /// Default bounding-box color rebuilt from the packed integer in hkb.
        /// </summary>
        public static Color Annotation3DBBoxColor_Default
        {
            get
            {
                return Color.FromArgb(PreferenceKeg.hkb);
            }
        }
        /// <summary>
        /// Same cached Color pattern as the selection color, backed by hml and keyed
        /// "Annotation3D.BBoxColor".
        /// </summary>
        public static Color Annotation3DBBoxColor
        {
            get
            {
                return PreferenceKeg.hml;
            }
            set
            {
                PreferenceKeg.hml = value;
                PreferenceKeg.ᐁ("Annotation3D.BBoxColor", value.ToArgb());
            }
        }
        /// <summary>
        /// The default comes from the field hkc, but the getter below returns the separate cached
        /// field hmm, so the two meet only if something assigns one from the other.
        /// </summary>
        public static bool Annotation3DShowBBox_Default
        {
            get
            {
                return PreferenceKeg.hkc;
            }
        }
        /// <summary>
        /// Cached bool backed by hmm; the setter updates the field before handing the value on.
        /// </summary>
        public static bool Annotation3DShowBBox
        {
            get
            {
                return PreferenceKeg.hmm;
            }
            set
            {
                PreferenceKeg.hmm = value;
                PreferenceKeg.ᐁ("Annotation3D.ShowBBox", value);
            }
        }
        /// <summary>
        /// The default field hkd is also the lookup fallback in the getter below, so the two cannot
        /// drift apart.
        /// </summary>
        public static bool Annotation3DShowToolbar_Default
        {
            get
            {
                return PreferenceKeg.hkd;
            }
        }
        /// <summary>
        /// Read-through bool; when no value is found for the key, the result equals
        /// Annotation3DShowToolbar_Default.
        /// </summary>
        public static bool Annotation3DShowToolbar
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.ShowToolbar", PreferenceKeg.hkd);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.ShowToolbar", value);
            }
        }
        /// <summary>
        /// Same pattern as the toolbar setting, with the shared field hke serving as both default
        /// and fallback.
        /// </summary>
        public static bool Annotation3DShowMarkupIndicators_Default
        {
            get
            {
                return PreferenceKeg.hke;
            }
        }
        public static bool Annotation3DShowMarkupIndicators
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.ShowMarkupIndicators", PreferenceKeg.hke);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.ShowMarkupIndicators", value);
            }
        }
        /// <summary>
        /// Float default held in hkf, also used as the getter's fallback; the time unit is set by
        /// the code that runs the transitions.
        /// </summary>
        public static float Annotation3DViewTransitionTime_Default
        {
            get
            {
                return PreferenceKeg.hkf;
            }
        }
        /// <summary>
        /// Read through ouf on each access, so changes under this key are seen at once.
        /// </summary>
        public static float Annotation3DViewTransitionTime
        {
            get
            {
                return PreferenceKeg.ouf("Annotation3D.ViewTransitionTime", PreferenceKeg.hkf);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.ViewTransitionTime", value);
            }
        }
        /// <summary>
        /// Integer frame-rate default from hkg; no range is enforced here, so zero or negative
        /// rates reach the consumer unchanged.
        /// </summary>
        public static int Annotation3DAnimationFrameRate_Default
        {
            get
            {
                return PreferenceKeg.hkg;
            }
        }
        /// <summary>
        /// Read through oud with hkg as fallback.
        /// </summary>
        public static int Annotation3DAnimationFrameRate
        {
            get
            {
                return PreferenceKeg.oud("Annotation3D.AnimationFrameRate", PreferenceKeg.hkg);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationFrameRate", value);
            }
        }
        /// <summary>
        /// Float rotate-time default from hkh, shared with the getter's fallback.
        /// </summary>
        public static float Annotation3DAnimationRotateTime_Default
        {
            get
            {
                return PreferenceKeg.hkh;
            }
        }
        /// <summary>
        /// Read-through float keyed "Annotation3D.AnimationRotateTime".
        /// </summary>
        public static float Annotation3DAnimationRotateTime
        {
            get
            {
                return PreferenceKeg.ouf("Annotation3D.AnimationRotateTime", PreferenceKeg.hkh);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationRotateTime", value);
            }
        }
        public static bool Annotation3DAnimationRotateLoop_Default
        {
            get
            {
                return PreferenceKeg.hki;
            }
        }
        /// <summary>
        /// Read-through bool whose fallback is the same hki field the default property returns.
        /// </summary>
        public static bool Annotation3DAnimationRotateLoop
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.AnimationRotateLoop", PreferenceKeg.hki);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationRotateLoop", value);
            }
        }
        public static bool Annotation3DAnimationRotateReverse_Default
        {
            get
            {
                return PreferenceKeg.ᐈ;
            }
        }
        public static bool Annotation3DAnimationRotateReverse
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.AnimationRotateReverse", PreferenceKeg.ᐈ);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationRotateReverse", value);
            }
        }
        /// <summary>
        /// Float cycle-views time default from hkj, shared with the getter below.
        /// </summary>
        public static float Annotation3DAnimationCycleViewsTime_Default
        {
            get
            {
                return PreferenceKeg.hkj;
            }
        }
        /// <summary>
        /// Read-through float keyed "Annotation3D.AnimationCycleViewsTime".
        /// </summary>
        public static float Annotation3DAnimationCycleViewsTime
        {
            get
            {
                return PreferenceKeg.ouf("Annotation3D.AnimationCycleViewsTime", PreferenceKeg.hkj);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationCycleViewsTime", value);
            }
        }
        public static bool Annotation3DAnimationCycleViewsLoop_Default
        {
            get
            {
                return PreferenceKeg.ᐉ;
            }
        }
        public static bool Annotation3DAnimationCycleViewsLoop
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.AnimationCycleViewsLoop", PreferenceKeg.ᐉ);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationCycleViewsLoop", value);
            }
        }
        public static bool Annotation3DAnimationCycleViewsReverse_Default
        {
            get
            {
                return PreferenceKeg.ᐊ;
            }
        }
        public static bool Annotation3DAnimationCycleViewsReverse
        {
            get
            {
                return PreferenceKeg.oue("Annotation3D.AnimationCycleViewsReverse", PreferenceKeg.ᐊ);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AnimationCycleViewsReverse", value);
            }
        }
        /// <summary>
        /// Default background color rebuilt from the packed integer in hkk.
        /// </summary>
        public static Color Annotation3DAddBackgroundColor_Default
        {
            get
            {
                return Color.FromArgb(PreferenceKeg.hkk);
            }
        }
        /// <summary>
        /// Unlike the cached Color settings, this one does a fresh lookup and conversion on every
        /// read. The getter passes the packed integer hkk as the fallback, and the setter hands on
        /// ToArgb, so the stored form is always a packed ARGB integer.
        /// </summary>
        public static Color Annotation3DAddBackgroundColor
        {
            get
            {
                return Color.FromArgb(PreferenceKeg.oud("Annotation3D.AddBGColor", PreferenceKeg.hkk));
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AddBGColor", value.ToArgb());
            }
        }
        /// <summary>
        /// Integer lighting-mode default from hkl, shared as the getter's fallback.
        /// </summary>
        public static int Annotation3DAddLightingMode_Default
        {
            get
            {
                return PreferenceKeg.hkl;
            }
        }
        public static int Annotation3DAddLightingMode
        {
            get
            {
                return PreferenceKeg.oud("Annotation3D.AddLightingMode", PreferenceKeg.hkl);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AddLightingMode", value);
            }
        }
        public static int Annotation3DRenderMode_Default
        {
            get
            {
                return PreferenceKeg.hkm;
            }
        }
        /// <summary>
        /// The key is "Annotation3D.AddRenderMode", although the property name has no "Add"; the
        /// key is what matches stored values.
        /// </summary>
        public static int Annotation3DRenderMode
        {
            get
            {
                return PreferenceKeg.oud("Annotation3D.AddRenderMode", PreferenceKeg.hkm);
            }
            set
            {
                PreferenceKeg.ᐁ("Annotation3D.AddRenderMode", value);
            }
        }
        /// <summary>
        /// Default password timeout of 5; the unit is left to the signing code that reads it.
        /// </summary>
        public static int SignaturePasswordTimeout_Default
        {
            get
            {
                return 5;
            }
        }
        public static int SignaturePasswordTimeout
        {
            get
            {
                return PreferenceKeg.oud("Signature.PasswordTimeout", 5);
            }
            set
            {
                PreferenceKeg.ᐁ("Signature.PasswordTimeout", value);
            }
        }
        /// <summary>
        /// Default path value from hkn; it may be relative, since the getter below resolves
        /// relative results itself.
        /// </summary>
        public static string SignatureDigitalIDsPath_Default
        {
            get
            {
                return PreferenceKeg.hkn;
            }
        }
        /// <summary>
        /// Getter and setter together keep paths inside the preference location stored as a bare
        /// file name. For example, setting "&lt;pref&gt;\ids.dat" passes only "ids.dat" to oub, and
        /// a later get finds that the text is not rooted and joins it with
        /// PREFERENCE_LOCATION_PATH. The getter therefore returns a rooted path whenever
        /// Win32Util.GetFullPath does, even though the stored text is relative.
        /// </summary>
        public static string SignatureDigitalIDsPath
        {
            get
            {
                string text = PreferenceKeg.ᐂ("Signature.DigitalIDsPath", PreferenceKeg.hkn);
                // A rooted result, whether stored or the default, is returned as is; only relative
                // text is resolved against the preference location.
                if (!Path.IsPathRooted(text))
                {
                    text = Win32Util.GetFullPath(PreferenceCan.PREFERENCE_LOCATION_PATH, text);
                }
                return text;
            }
            set
            {
                // Win32Util.ComparePaths decides whether the target folder is the preference
                // location; any other folder, or a value with no folder part, keeps the full text
                // as given.
                if (Win32Util.ComparePaths(Path.GetDirectoryName(value), PreferenceCan.PREFERENCE_LOCATION_PATH))
                {
                    PreferenceKeg.oub("Signature.DigitalIDsPath", Path.GetFileName(value));
                    return;
                }
                PreferenceKeg.oub("Signature.DigitalIDsPath", value);
            }
        }
        /// <summary>
        /// Default trusted-identities path from hko, which goes through the same relative
        /// resolution as the digital IDs path.
        /// </summary>
        public static string SignatureTrustedIdentitiesPath_Default
        {
            get
            {
                return PreferenceKeg.hko;
            }
        }
        /// <summary>
        /// Mirrors SignatureDigitalIDsPath exactly, with its own key; changes to the relative-path
        /// rule must be made in both properties to keep them consistent.
        /// </summary>
        public static string SignatureTrustedIdentitiesPath
        {
            get
            {
                string text = PreferenceKeg.ᐂ("Signature.TrustedIdentitiesPath", PreferenceKeg.hko);
                if (!Path.IsPathRooted(text))
                {
                    text = Win32Util.GetFullPath(PreferenceCan.PREFERENCE_LOCATION_PATH, text);
                }
                return text;
            }
            set
            {
                if (Win32Util.ComparePaths(Path.GetDirectoryName(value), PreferenceCan.PREFERENCE_LOCATION_PATH))
                {
                    PreferenceKeg.oub("Signature.TrustedIdentitiesPath", Path.GetFileName(value));
                    return;
                }
                PreferenceKeg.oub("Signature.TrustedIdentitiesPath", value);
            }
        }
        /// <summary>
        /// Integer algorithm code defaulting to 1; the getter below repeats that fallback.
        /// </summary>
        public static int SignatureAlgorithm_Default
        {
            get
            {
                return 1;
            }
        }
        public static int SignatureAlgorithm
        {
            get
            {
                return PreferenceKeg.oud("Signature.Algorithm", 1);
            }
            set
            {
                PreferenceKeg.ᐁ("Signature.Algorithm", value);
            }
        }
        /// <summary>
        /// Default snapshot resolution of 96; the getter repeats it as fallback.
        /// </summary>
        public static int SnapshotResolution_Default
        {
            get
            {
                return 96;
            }
        }
        public static int SnapshotResolution
        {
            get
            {
                return PreferenceKeg.oud("Snapshot.SnapshotResolution", 96);
            }
            set
            {
                PreferenceKeg.ᐁ("Snapshot.SnapshotResolution", value);
            }
        }
        public static bool SnapshotTakeVector_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The key "Snapshot.TakeVectorSnapshots" is longer than the property name; only the key
        /// affects which stored value is found.
        /// </summary>
        public static bool SnapshotTakeVector
        {
            get
            {
                return PreferenceKeg.oue("Snapshot.TakeVectorSnapshots", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Snapshot.TakeVectorSnapshots", value);
            }
        }
        public static bool SnapshotIncludeMarkups_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Read-through bool with a true fallback, keyed "Snapshot.IncludeMarkupsInSnapshots".
        /// </summary>
        public static bool SnapshotIncludeMarkups
        {
            get
            {
                return PreferenceKeg.oue("Snapshot.IncludeMarkupsInSnapshots", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Snapshot.IncludeMarkupsInSnapshots", value);
            }
        }
        public static bool ScanningTwainEnabled_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Defaults to true; the getter's fallback repeats this literal.
        /// </summary>
        public static bool ScanningTwainEnabled
        {
            get
            {
                return PreferenceKeg.oue("Scanning.TwainEnabled", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Scanning.TwainEnabled", value);
            }
        }
        public static bool SpellingEnableSpellCheck_Default
        {
            get
            {
                return true;
            }
        }
        public static bool SpellingEnableSpellCheck
        {
            get
            {
                return PreferenceKeg.oue("Spelling.EnableSpellCheck", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Spelling.EnableSpellCheck", value);
            }
        }
        public static bool SpellingCheckUppercase_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Defaults to false, so words written in capitals are skipped by the checker unless the
        /// user opts in.
        /// </summary>
        public static bool SpellingCheckUppercase
        {
            get
            {
                return PreferenceKeg.oue("Spelling.CheckUppercase", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Spelling.CheckUppercase", value);
            }
        }
        public static int SpellingSpellCheckColor_Default
        {
            get
            {
                return PreferenceKeg.hkp;
            }
        }
        /// <summary>
        /// Kept as a raw integer rather than a Color, unlike the 3D color settings, so callers must
        /// convert it themselves; the fallback is the field hkp, which the default property also
        /// returns.
        /// </summary>
        public static int SpellingSpellCheckColor
        {
            get
            {
                return PreferenceKeg.oud("Spelling.SpellCheckColor", PreferenceKeg.hkp);
            }
            set
            {
                PreferenceKeg.ᐁ("Spelling.SpellCheckColor", value);
            }
        }
        public static string SpellingDictionary_Default
        {
            get
            {
                return PreferenceKeg.hkq;
            }
        }
        /// <summary>
        /// The dictionary name read here is the kind of value callers pass as pDictionary to the
        /// custom-word methods below, where it becomes part of every key.
        /// </summary>
        public static string SpellingDictionary
        {
            get
            {
                return PreferenceKeg.ᐂ("Spelling.Dictionary", PreferenceKeg.hkq);
            }
            set
            {
                PreferenceKeg.oub("Spelling.Dictionary", value);
            }
        }
        /// <summary>
        /// Reads the count under "Spelling.CustomWordCount" plus the dictionary name, then each
        /// word under "Spelling.CustomWord" plus the dictionary name plus a zero-based index. For
        /// example, dictionary "en" with count 2 reads "Spelling.CustomWorden0" and
        /// "Spelling.CustomWorden1". A count of zero, whether stored or missing, returns null
        /// rather than an empty array, so callers must check for null.
        /// </summary>
        public static string[] GetSpellingCustomWords(string pDictionary)
        {
            string key = "Spelling.CustomWordCount" + pDictionary;
            int num = PreferenceKeg.oud(key, 0);
            if (num == 0)
            {
                return null;
            }
            string[] array = new string[num];
            for (int i = 0; i < num; i++)
            {
                // An index with no stored word yields an empty string in its slot, so the array
                // always has exactly the stored count of entries.
                array[i] = PreferenceKeg.ᐂ("Spelling.CustomWord" + pDictionary + i.ToString(), "");
            }
            return array;
        }
        /// <summary>
        /// Writes the new count first, then one entry per word at indexes 0 to Length - 1. Entries
        /// beyond a shorter new count are left in place but are never read, because
        /// GetSpellingCustomWords stops at the stored count. A null pWords throws before anything
        /// is written, and duplicates are stored as given.
        /// </summary>
        public static void SetSpellingCustomWords(string pDictionary, string[] pWords)
        {
            int num = pWords.Length;
            PreferenceKeg.ᐁ("Spelling.CustomWordCount" + pDictionary, num);
            for (int i = 0; i < num; i++)
            {
                PreferenceKeg.oub("Spelling.CustomWord" + pDictionary + i.ToString(), pWords[i]);
            }
        }
        /// <summary>
        /// Appends one word without reading the existing list: the count is read (0 if missing),
        /// incremented, handed back, and the word is stored at the old count as its index. For
        /// example, a count of 3 becomes 4 and the word goes under index 3. No duplicate check is
        /// made, so adding the same word twice stores it twice.
        /// </summary>
        public static void AddSpellingCustomWord(string pDictionary, string pWord)
        {
            string key = "Spelling.CustomWordCount" + pDictionary;
            int num = PreferenceKeg.oud(key, 0);
            num++;
            PreferenceKeg.ᐁ("Spelling.CustomWordCount" + pDictionary, num);
            PreferenceKeg.oub("Spelling.CustomWord" + pDictionary + (num - 1).ToString(), pWord);
        }
        public static int SpellingMarkupColor_Default
        {
            get
            {
                return PreferenceKeg.hkr;
            }
        }
        /// <summary>
        /// Raw integer color with hkr as both the default and the lookup fallback, like the
        /// spell-check color.
        /// </summary>
        public static int SpellingMarkupColor
        {
            get
            {
                return PreferenceKeg.oud("Spelling.MarkupColor", PreferenceKeg.hkr);
            }
            set
            {
                PreferenceKeg.ᐁ("Spelling.MarkupColor", value);
            }
        }
        public static bool SpellingMarkupPlaceSuggestions_Default
        {
            get
            {
                return false;
            }
        }
        public static bool SpellingMarkupPlaceSuggestions
        {
            get
            {
                return PreferenceKeg.oue("Spelling.MarkupPlaceSuggestions", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Spelling.MarkupPlaceSuggestions", value);
            }
        }
        public static bool StartupStartPage_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// This key sits under the "StartPanel." prefix rather than "Startup.", unlike its
        /// neighbours; the key text, not the property group, decides where the value is found.
        /// </summary>
        public static bool StartupStartPage
        {
            get
            {
                return PreferenceKeg.oue("StartPanel.DISPLAY_START_PAGE", true);
            }
            set
            {
                PreferenceKeg.ᐁ("StartPanel.DISPLAY_START_PAGE", value);
            }
        }
        public static bool StartupBlankPage_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Defaults to false; the getter's fallback repeats this literal.
        /// </summary>
        public static bool StartupBlankPage
        {
            get
            {
                return PreferenceKeg.oue("Startup.StartWithBlankPage", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Startup.StartWithBlankPage", value);
            }
        }
        public static bool StartupShowRecentFilesOnOpen_Default
        {
            get
            {
                return true;
            }
        }
        public static bool StartupShowRecentFilesOnOpen
        {
            get
            {
                return PreferenceKeg.oue("Startup.ShowRecentsOnOpen", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Startup.ShowRecentsOnOpen", value);
            }
        }
        public static bool StartupReopenFilesFromLastSession_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The key "Startup.ReopenFilesLastSession" differs from the property name; only the key
        /// matters for stored values.
        /// </summary>
        public static bool StartupReopenFilesFromLastSession
        {
            get
            {
                return PreferenceKeg.oue("Startup.ReopenFilesLastSession", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Startup.ReopenFilesLastSession", value);
            }
        }
        public static bool StartupHomePages_Default
        {
            get
            {
                return false;
            }
        }
        public static bool StartupHomePages
        {
            get
            {
                return PreferenceKeg.oue("Startup.StartWithHomePages", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Startup.StartWithHomePages", value);
            }
        }
        public static int StartupPositions_Default
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Integer code defaulting to 0; its meaning is defined by the startup code that reads it.
        /// </summary>
        public static int StartupPositions
        {
            get
            {
                return PreferenceKeg.oud("Startup.StartupPositions", 0);
            }
            set
            {
                PreferenceKeg.ᐁ("Startup.StartupPositions", value);
            }
        }
        public static int StartupNewsRefreshInterval_Default
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Integer interval defaulting to 1 under a "StartPanel." key; the unit is left to the code
        /// that refreshes the news.
        /// </summary>
        public static int StartupNewsRefreshInterval
        {
            get
            {
                return PreferenceKeg.oud("StartPanel.NEWS_REFRESH_INTERVAL", 1);
            }
            set
            {
                PreferenceKeg.ᐁ("StartPanel.NEWS_REFRESH_INTERVAL", value);
            }
        }
        public static bool StartupGoogleSearchPDF_Default
        {
            get
            {
                return false;
            }
        }
        public static bool StartupGoogleSearchPDF
        {
            get
            {
                return PreferenceKeg.oue("StartPanel.GoogleSearchPDF", false);
            }
            set
            {
                PreferenceKeg.ᐁ("StartPanel.GoogleSearchPDF", value);
            }
        }
        public static bool StartupGettingStarted_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The key is built as "Startup.GettingStarted12", and the getter and setter must build it
        /// the same way. Changing the number makes values stored under the old key unreachable, so
        /// every user falls back to true again.
        /// </summary>
        public static bool StartupGettingStarted
        {
            get
            {
                string key = "Startup.GettingStarted" + 12.ToString();
                return PreferenceKeg.oue(key, true);
            }
            set
            {
                string key = "Startup.GettingStarted" + 12.ToString();
                PreferenceKeg.ᐁ(key, value);
            }
        }
        public static bool WebFocusOnNewTab_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Defaults to true; the getter's fallback repeats this literal.
        /// </summary>
        public static bool WebFocusOnNewTab
        {
            get
            {
                return PreferenceKeg.oue("Web.FocusOnNewTab", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Web.FocusOnNewTab", value);
            }
        }
        public static bool WebOpenPDFSplitView_Default
        {
            get
            {
                return true;
            }
        }
        public static bool WebOpenPDFSplitView
        {
            get
            {
                return PreferenceKeg.oue("Web.OpenWebPDFsInSplitView", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Web.OpenWebPDFsInSplitView", value);
            }
        }
        public static bool WebUseStandardFavorites_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Defaults to false; when true, WebStandardFavoritesPath below names the favorites
        /// location.
        /// </summary>
        public static bool WebUseStandardFavorites
        {
            get
            {
                return PreferenceKeg.oue("Web.UseStandardFavorites", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Web.UseStandardFavorites", value);
            }
        }
        public static string WebStandardFavoritesPath_Default
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Unlike the signature paths, this string is stored and returned exactly as given, with no
        /// relative resolution, and the empty default is passed through unchanged.
        /// </summary>
        public static string WebStandardFavoritesPath
        {
            get
            {
                return PreferenceKeg.ᐂ("Web.StandardFavoritesPath", "");
            }
            set
            {
                PreferenceKeg.oub("Web.StandardFavoritesPath", value);
            }
        }
        public static bool WebShowScriptErrors_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Defaults to false; the getter's fallback repeats this literal.
        /// </summary>
        public static bool WebShowScriptErrors
        {
            get
            {
                return PreferenceKeg.oue("Web.ShowScriptErrors", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Web.ShowScriptErrors", value);
            }
        }
        public static bool WebShowActionURIInTab_Default
        {
            get
            {
                return true;
            }
        }
        public static bool WebShowActionURIInTab
        {
            get
            {
                return PreferenceKeg.oue("Web.ShowActionURIInTab", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Web.ShowActionURIInTab", value);
            }
        }
        public static bool TabletEnableZoomFeature_Default
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The key lives under "Navigation.", not a tablet prefix, so anything reading the key
        /// directly must use "Navigation.EnableTabletZoom".
        /// </summary>
        public static bool TabletEnableZoomFeature
        {
            get
            {
                return PreferenceKeg.oue("Navigation.EnableTabletZoom", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Navigation.EnableTabletZoom", value);
            }
        }
        public static bool UseTabletPCCursors_Default_DEPRECATED
        {
            get
            {
                return PreferenceKeg.ᐋ;
            }
        }
        /// <summary>
        /// Still read by TabletInkCursor, which derives the newer ink-cursor value from this bool,
        /// so removing it would change how that cursor is chosen.
        /// </summary>
        public static bool UseTabletPCCursors_DEPRECATED
        {
            get
            {
                return PreferenceKeg.oue("Markup.UseTabletPCCursors", PreferenceKeg.ᐋ);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.UseTabletPCCursors", value);
            }
        }
        /// <summary>
        /// Default ink cursor from hks; its ToString text is also the fallback text the
        /// TabletInkCursor getter parses.
        /// </summary>
        public static PreferenceKeg.InkCursorEnum TabletInkCursor_Default
        {
            get
            {
                return PreferenceKeg.hks;
            }
        }
        /// <summary>
        /// Stored as the enum's name text and parsed back on each read.
        /// </summary>
        public static PreferenceKeg.InkCursorEnum TabletInkCursor
        {
            get
            {
                // When the one-argument ᐁ call on the new key returns false, the cursor is derived
                // from the deprecated bool instead: true maps to FollowPen and false to Arrow. The
                // derived value is then written through the setter below and returned without any
                // parsing.
                if (!PreferenceKeg.ᐁ("Markup.InkCursor"))
                {
                    PreferenceKeg.InkCursorEnum inkCursorEnum = PreferenceKeg.UseTabletPCCursors_DEPRECATED ? PreferenceKeg.InkCursorEnum.FollowPen : PreferenceKeg.InkCursorEnum.Arrow;
                    PreferenceKeg.ᐂ("Markup.UseTabletPCCursors");
                    PreferenceKeg.TabletInkCursor = inkCursorEnum;
                    return inkCursorEnum;
                }
                // Enum.Parse throws ArgumentException if the text is neither a member name nor a
                // number, so a corrupted stored value makes this getter throw, unlike
                // PhotoDragDropBehavior, which falls back to its default.
                return (PreferenceKeg.InkCursorEnum)Enum.Parse(typeof(PreferenceKeg.InkCursorEnum), PreferenceKeg.ᐂ("Markup.InkCursor", PreferenceKeg.hks.ToString()));
            }
            set
            {
                // The name text written here is what the Enum.Parse call in the getter expects.
                PreferenceKeg.oub("Markup.InkCursor", value.ToString());
            }
        }
        public static bool EnableTextHighlighting_Default
        {
            get
            {
                return true;
            }
        }
        public static bool EnableTextHighlighting
        {
            get
            {
                return PreferenceKeg.oue("Markup.EnableTextHighlighting", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.EnableTextHighlighting", value);
            }
        }
        /// <summary>
        /// Default of 600; the getter repeats it as fallback, and the unit is set by the pen code
        /// that reads it.
        /// </summary>
        public static int PenCommitInterval_Default
        {
            get
            {
                return 600;
            }
        }
        public static int PenCommitInterval
        {
            get
            {
                return PreferenceKeg.oud("Markup.PenCommitInterval", 600);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.PenCommitInterval", value);
            }
        }
        public static bool CopyInkForCompatibility_Default
        {
            get
            {
                return true;
            }
        }
        public static bool CopyInkForCompatibility
        {
            get
            {
                return PreferenceKeg.oue("Markup.CopyInkForCompatibility", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.CopyInkForCompatibility", value);
            }
        }
        public static bool EnableRightClickLasso_Default
        {
            get
            {
                return true;
            }
        }
        public static bool EnableRightClickLasso
        {
            get
            {
                return PreferenceKeg.oue("Markup.EnableRightClickLasso", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.EnableRightClickLasso", value);
            }
        }
        /// <summary>
        /// Defaults to false, and the getter below uses the same fallback. Its key is spelled
        /// "PenAutoRecognizeText", which differs from the property name.
        /// </summary>
        public static bool PenAutoRecongnizeText_Default
        {
            get
            {
                return false;
            }
        }
        public static bool PenAutoRecongnizeText
        {
            get
            {
                return PreferenceKeg.oue("Markup.PenAutoRecognizeText", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.PenAutoRecognizeText", value);
            }
        }
        /// <summary>
        /// Integer sensitivity defaulting to 2; no range is enforced here.
        /// </summary>
        public static int PenAutoRecognizeSensitivity_Default
        {
            get
            {
                return 2;
            }
        }
        public static int PenAutoRecognizeSensitivity
        {
            get
            {
                return PreferenceKeg.oud("Markup.PenAutoRecognizeTextSensitivity", 2);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.PenAutoRecognizeTextSensitivity", value);
            }
        }
        /// <summary>
        /// Defaults to false; the getter's fallback repeats this literal.
        /// </summary>
        public static bool UseIntegratedTIP_Default
        {
            get
            {
                return false;
            }
        }
        public static bool UseIntegratedTIP
        {
            get
            {
                return PreferenceKeg.oue("Markup.UseIntegratedTIP", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.UseIntegratedTIP", value);
            }
        }
        public static bool PressureSensitive_Default
        {
            get
            {
                return true;
            }
        }
        public static bool PressureSensitive
        {
            get
            {
                return PreferenceKeg.oue("Markup.PressureSensitive", true);
            }
            set
            {
                PreferenceKeg.ᐁ("Markup.PressureSensitive", value);
            }
        }
        /// <summary>
        /// Default erase mode from hkt; the getter below returns a cached field instead, so this
        /// value is not a lookup fallback.
        /// </summary>
        public static PreferenceKeg.PenEraseModeEnu TabletEraseMode_Default
        {
            get
            {
                return PreferenceKeg.hkt;
            }
        }
        /// <summary>
        /// Cached enum: reads return hmp, and the setter updates hmp and then passes the name text
        /// to oub. Nothing here parses that text back, so the cached field is the only source for
        /// reads within this code.
        /// </summary>
        public static PreferenceKeg.PenEraseModeEnu TabletEraseMode
        {
            get
            {
                return PreferenceKeg.hmp;
            }
            set
            {
                PreferenceKeg.hmp = value;
                PreferenceKeg.oub("Markup.EraseMode", value.ToString());
            }
        }
        /// <summary>
        /// Add and remove are lock-free, so subscribers can attach from any thread without losing
        /// one another.
        /// </summary>
        public static event Handler OnTabletTouchPanZoomChanged
        {
            add
            {
                // Takes a snapshot of the current delegate and builds the combined delegate, then
                // swaps it in only if the field still holds the snapshot. If another thread
                // changed the field in between, CompareExchange returns that newer value and the
                // loop retries with it.
                Handler handler = PreferenceKeg.hmt;
                Handler handler2;
                do
                {
                    handler2 = handler;
                    Handler value2 = (Handler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<Handler>(ref PreferenceKeg.hmt, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                // Mirrors the add path with Delegate.Remove; removing a handler that is not
                // subscribed leaves the list unchanged, so the swap succeeds and the loop ends.
                Handler handler = PreferenceKeg.hmt;
                Handler handler2;
                do
                {
                    handler2 = handler;
                    Handler value2 = (Handler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<Handler>(ref PreferenceKeg.hmt, value2, handler2);
                }
                while (handler != handler2);
            }
        }
        public static bool TabletTouchPanZoom_Default
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The setter hands the value on first and then raises OnTabletTouchPanZoomChanged with no
        /// arguments. Handlers that read TabletTouchPanZoom therefore see the new value, and the
        /// event fires on every assignment, even when the value is unchanged.
        /// </summary>
        public static bool TabletTouchPanZoom
        {
            get
            {
                return PreferenceKeg.oue("Navigation.EnableTabletTouchPanZoom", false);
            }
            set
            {
                PreferenceKeg.ᐁ("Navigation.EnableTabletTouchPanZoom", value);
                if (PreferenceKeg.hmt != null)
                {
                    PreferenceKeg.hmt();
                }
            }
        }
        /// <summary>
        /// Default from hku, whose ToString text is also the getter's lookup fallback.
        /// </summary>
        public static PreferenceKeg.PhotoDragDropBehaviorEnu PhotoDragDropBehavior_Default
        {
            get
            {
                return PreferenceKeg.hku;
            }
        }
        public static PreferenceKeg.PhotoDragDropBehaviorEnu PhotoDragDropBehavior
        {
            get
            {
                PreferenceKeg.PhotoDragDropBehaviorEnu result;
                // Enum.TryParse accepts a member name or a numeric string; numeric text is
                // accepted even when it matches no defined member, while any other text returns
                // false.
                if (Enum.TryParse<PreferenceKeg.PhotoDragDropBehaviorEnu>(PreferenceKeg.ᐂ("Markup.PhotoDragDropBehavior", PreferenceKeg.hku.ToString()), out result))
                {
                    return result;
                }
                // Unparsable stored text yields the default instead of an exception, so a bad
                // value quietly behaves like "never set".
                return PreferenceKeg.hku;
            }
            set
            {
                PreferenceKeg.oub("Markup.PhotoDragDropBehavior", value.ToString());
            }
        }
    }
}
