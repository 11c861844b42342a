/*
 * Applies property-panel edits to the selected markups, and supplies the font lists and line-style
 * controls those panels show. UpdateAnnotations picks the target set through ActiveAnnotations and
 * opens one batch on the document. It then lets one Update method, chosen by the ValidPropertyEnu
 * value, change each annotation that supports the property between that annotation's Edit and
 * Rebuild calls, then closes the batch and refreshes the view. Font families are loaded lazily
 * into instance caches under a named mutex that every instance shares, and FontDisplayList merges
 * them into one collection ordered by locale priority. Static helpers fill and read the line-end
 * and line-style combo boxes, and a static table ties each registered scale combo to the change
 * callback it forwards to.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.AnalyticsHelpers;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;

using System;
using System.Collections.Generic;
using System.Linq;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.Support.Annotations.DropDown;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.Support.Annotations
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;
    /// <summary>
    /// Holds instance-level font caches and the two injected services. The remaining state is
    /// static and shared by every instance: the loading mutex, the two line-style tables and the
    /// combo callback table.
    /// </summary>
    public class AnnotationPropertyManager
    {
        #region Enums

        /// <summary>
        /// Smallest layout width or height, in points, that UpdateLayoutSizeWidth and
        /// UpdateLayoutSizeHeight accept. A converted value below it makes them return before
        /// touching any annotation, for example 0.1 points.
        /// </summary>
        public const float MIN_DIMENSION_POINTS = 0.2F;

        /// <summary>
        /// Names the single property that one UpdateAnnotations call applies. None, Font,
        /// CountCustom, CountCustomFromFile, CountData and ShowAllMeasurements have no case in its
        /// switch, so for them it opens and closes a batch and refreshes without changing any
        /// property.
        /// </summary>
        public enum ValidPropertyEnu
        {
            None = 0,
            Author,
            Subject,
            Label,
            Comments,
            Color,
            ColorFill,
            ColorMask,
            ColorMaskTolerance,
            ColorFont,
            Opacity,
            OpacityFill,
            OpacityDynamic,
            LineWidth,
            LineStyle2,
            LineStyleCloudSize,
            LineStyleCloudInvert,
            LineStart,
            LineEnd,
            LineStartScale,
            LineEndScale,
            HatchPattern,
            HatchColor,
            HatchScale,
            Font,
            /// <summary>
            /// FontItem, not Font, is the value that UpdateAnnotations routes to UpdateFont.
            /// </summary>
            FontItem,
            FontStyle,
            FontSize,
            FontSizeAuto,
            FontAlignment,
            FontVAlignment,
            FontUnderline,
            FontStrikeThrough,
            FontSubscript,
            FontSuperscript,
            Rotation,
            Lock,
            LayoutLocationX,
            LayoutLocationY,
            LayoutSizeWidth,
            LayoutSizeHeight,
            CountStyle,
            CountScale,
            ShowCaption,
            ShowAllMeasurements,
            BlendMode,
            CountCustom,
            CountCustomFromFile,
            CountLabel,
            CountData,
            MeasurementTypes,
            ShowSegmentText,
            AlignOnSegment
        }

        #endregion // Enums

        private const string FONT_PREVIEW_HEADER = "MirilixFontPreview";
        private const double FONT_PREVIEW_VERSION_VALUE = 1.7;
        private const string FONT_PREVIEW_VERSION = "Version";
        private const string FONT_PREVIEW_RECORD = "Record";
        private const string FONT_PREVIEW_FAMILY = "Family";
        private const string FONT_PREVIEW_DATA = "Data";
        private const string FONT_PREVIEW_DPI = "DPI";

        /// <summary>
        /// Lazy cache of system font families. LoadFamilies builds it on the first read of
        /// FontFamiliesSystem and rebuilds it only when it is called with reloadSystemFonts set.
        /// </summary>
        private List<FontFamilyItem> m_oFontFamiliesSystem = null;
        /// <summary>
        /// Lazy cache of standard-14 families. LoadFamilies fills it once, with previews loaded,
        /// and never rebuilds it, even on a system-font reload.
        /// </summary>
        private List<FontFamilyItem> m_oFontFamiliesStandard14 = null;
        /// <summary>
        /// Created once by BuildFontDisplayList and refilled in place afterwards, so a caller
        /// holding this collection sees every rebuild without reading the property again.
        /// </summary>
        private RangeObservableCollection<FontFamilyItem> m_oFontDisplayList = null;

        /// <summary>
        /// Name given to the shared mutex created in LoadFamilies.
        /// </summary>
        private const string FONT_FAMILY_MUTEX_NAME = "FontFamilyMutex";
        /// <summary>
        /// Static, so every instance loads families under the same lock. If creating it throws, it
        /// stays null, and loading then goes ahead without waiting.
        /// </summary>
        private static IBBMutex MUTEX = null;

        /// <summary>
        /// Used only to show the error raised when a colour change is refused because a markup
        /// carries a session status colour.
        /// </summary>
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Queried in PerformUpdateCountStyle to test whether the count tool is the current
        /// interaction.
        /// </summary>
        private readonly InputManager _inputManager;

        /// <summary>
        /// Stores the two services only. No font data is read until one of the font properties is
        /// first accessed.
        /// </summary>
        public AnnotationPropertyManager(IShowMessage messageManager, InputManager inputManager)
        {
            _messageManager = messageManager;
            _inputManager = inputManager;
        }

        #region Properties

        /// <summary>
        /// Fetched from the utilities factory on every access rather than held in a field. Align is
        /// the only user in this class.
        /// </summary>
        private Core.Utilities.Interfaces.IAnalytics Analytics => Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics();

        /// <summary>
        /// Upper bound for layout size edits: four times the larger side of the active page's art
        /// box, so a 612 by 792 point page gives 3168. With no active document it is
        /// float.MaxValue, which every finite size below it passes.
        /// </summary>
        internal static float MaxAnnotationDimension
        {
            get
            {
                DocumentContext oActiveContext = Redline.Core.ActiveDocumentContext;
                if (oActiveContext != null)
                {
                    return Math.Max(oActiveContext.ActivePage.ArtBox.Height, oActiveContext.ActivePage.ArtBox.Width) * 4F;
                }
                return float.MaxValue;
            }
        }

        /// <summary>
        /// Cached collections of FontItems, lumped by display name.
        /// </summary>
        public List<FontFamilyItem> FontFamiliesStandard14
        {
            get
            {
                // Either cache being null triggers LoadFamilies, which fills both lists, so the
                // first read here also loads the system families.
                if (m_oFontFamiliesStandard14 == null)
                {
                    LoadFamilies();
                }

                return m_oFontFamiliesStandard14;
            }
        }

        /// <summary>
        /// Cached collections of FontItems, lumped by display name.
        /// </summary>
        public List<FontFamilyItem> FontFamiliesSystem
        {
            get
            {
                // Same lazy path as FontFamiliesStandard14. LoadFamilies without arguments builds
                // only the lists that are still null.
                if (m_oFontFamiliesSystem == null)
                {
                    LoadFamilies();
                }

                return m_oFontFamiliesSystem;
            }
        }

        /// <summary>
        /// A single list with the standard 14 fonts and system fonts in the appropriate locations.
        /// </summary>
        public RangeObservableCollection<FontFamilyItem> FontDisplayList
        {
            // Built on the first read only. Later rebuilds go through LoadFamilies(true), which
            // refills this same collection rather than replacing it.
            get { if (m_oFontDisplayList == null) { BuildFontDisplayList(); } return m_oFontDisplayList; }
        }

        #endregion // Properties

        #region Functions

        /// <summary>
        /// Updates the display of fonts shown, should be faster then just recreating the whole list.
        /// </summary>
        private void BuildFontDisplayList()
        {
            // Locales in the order their groups appear. An empty priority list skips grouping and
            // yields the standard families, one separator and then every system family.
            List<FontLanguageEnu> oFontDisplayPriority = DradeZa.Fonts.Cache.FontCache.FontDisplayPriority;

            // The collection is created once and kept, so references to it stay valid across
            // rebuilds; only its contents change.
            if (m_oFontDisplayList == null)
            {
                m_oFontDisplayList = new RangeObservableCollection<FontFamilyItem>();
            }

            // The new order is assembled in a plain list and swapped in with a single ResetToRange
            // call at the end.
            List<FontFamilyItem> oNewDisplayList = new List<FontFamilyItem>();
            // Standard-14 families always come first, closed by a separator item.
            oNewDisplayList.AddRange(FontFamiliesStandard14);
            oNewDisplayList.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

            if (oFontDisplayPriority.Count > 0)
            {
                // One bucket per priority locale. Each system family goes into at most one bucket.
                Dictionary<FontLanguageEnu, List<FontFamilyItem>> oFontLocaleDisplayList = new Dictionary<FontLanguageEnu, List<FontFamilyItem>>();
                foreach (var oFontLocale in oFontDisplayPriority)
                {
                    oFontLocaleDisplayList[oFontLocale] = new List<FontFamilyItem>();
                }

                foreach (var oSystemFamilyItem in FontFamiliesSystem)
                {
                    // Only the item the family returns from Lookup(false, false) is inspected.
                    // Families whose item is not a SystemFontItem, or has no Coverage, go into no
                    // bucket and appear only in the full list at the end.
                    SystemFontItem pFontItem = oSystemFamilyItem.Lookup(false, false) as SystemFontItem;
                    if (pFontItem != null && pFontItem.Coverage != null)
                    {
                        var oBestCMapCovered = pFontItem.Coverage.BestCMapCovered;
                        // If the font's best-covered script is itself a priority locale, the
                        // family is filed there directly without comparing ratios.
                        if (oFontDisplayPriority.Contains(oBestCMapCovered))
                        {
                            oFontLocaleDisplayList[oBestCMapCovered].Add(oSystemFamilyItem);
                        }
                        else
                        {
                            // Otherwise the priority locale with the highest coverage ratio above
                            // one half wins, and the strict comparison keeps the earlier locale on
                            // a tie. Ratios 0.6 and 0.8 pick the 0.8 locale, while 0.4 and 0.5
                            // pick none.
                            FontLanguageEnu? eBestScript = null;
                            float fBestCoverage = 0.0f;
                            foreach (var oFontLocale in oFontDisplayPriority)
                            {
                                float eCoverageRatio = pFontItem.Coverage.GetCMapCoverageRatio(oFontLocale);
                                if (eCoverageRatio > 0.5f &&
                                    eCoverageRatio > fBestCoverage)
                                {
                                    fBestCoverage = eCoverageRatio;
                                    eBestScript = oFontLocale;
                                }
                            }
                            if (eBestScript != null)
                            {
                                oFontLocaleDisplayList[eBestScript.Value].Add(oSystemFamilyItem);
                            }
                        }
                    }
                }

                // Non-empty buckets are appended in priority order, each closed by a separator. An
                // empty locale adds nothing, not even a separator.
                foreach (var oFontLocale in oFontDisplayPriority)
                {
                    if (oFontLocaleDisplayList[oFontLocale].Count > 0)
                    {
                        oNewDisplayList.AddRange(oFontLocaleDisplayList[oFontLocale]);
                        oNewDisplayList.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);
                    }
                }
            }

            // The complete system list is appended after the groups, so a family filed under a
            // locale appears twice: once in its group and once here.
            oNewDisplayList.AddRange(FontFamiliesSystem);

            // Replaces the whole contents in one step through the collection's ResetToRange.
            m_oFontDisplayList.ResetToRange(oNewDisplayList);
        }

        /// <summary>
        /// Find the family this font item belongs to.
        /// </summary>
        /// <param name="pFontItem"></param>
        /// <returns></returns>
        public FontFamilyItem FindFamily(AFontItem pFontItem)
        {
            // Standard families are searched before system ones, so an item that both contain
            // resolves to the standard family. Returns null when neither list contains the item.
            foreach (FontFamilyItem oStandardFamilyItem in FontFamiliesStandard14)
            {
                if (oStandardFamilyItem.Contains(pFontItem))
                {
                    return oStandardFamilyItem;
                }
            }

            foreach (FontFamilyItem oSystemFamilyItem in FontFamiliesSystem)
            {
                if (oSystemFamilyItem.Contains(pFontItem))
                {
                    return oSystemFamilyItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Find the family this font item belongs to.
        /// </summary>
        /// <param name="pFontItem"></param>
        /// <returns></returns>
        public FontFamilyItem FindFamily(List<FontFamilyItem> pFamilyItems, AFontItem pFontItem)
        {
            // Linear search of the caller's list. The first family whose Contains accepts the item
            // is returned, or null if none does.
            foreach (FontFamilyItem oFamilyItem in pFamilyItems)
            {
                if (oFamilyItem.Contains(pFontItem))
                {
                    return oFamilyItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the family list for the fonts currently in use. PDF font items are grouped into
        /// new family objects of their own, while standard and system items map onto the shared
        /// cached families.
        /// </summary>
        public List<FontFamilyItem> GetCurrentFontFamilies(List<AFontItem> pFontItems)
        {
            // Find all non-system family items that match this list of FontItems
            Dictionary<string, AFontItem> oFontItemsToFilter = new Dictionary<string, AFontItem>();
            // Cached families already matched. The Contains checks below keep this list free of
            // duplicates when several items belong to one family.
            List<FontFamilyItem> oReferenceFamilyItems = new List<FontFamilyItem>();

            foreach (AFontItem pFontItem in pFontItems)
            {
                var pPDFFontItem = pFontItem as PDFFontItem;
                if (pPDFFontItem != null)
                {
                    // Keyed by resource name, so two PDF items with the same resource name
                    // collapse to the one seen last.
                    oFontItemsToFilter[pPDFFontItem.ResourceName] = pPDFFontItem;
                    continue;
                }

                var pStandard14FontItem = pFontItem as StandardFontItem;
                if (pStandard14FontItem != null)
                {
                    // Every standard family that contains the item is added, not only the first
                    // one found.
                    foreach (FontFamilyItem oStandardFamilyItem in FontFamiliesStandard14)
                    {
                        if (oStandardFamilyItem.Contains(pFontItem))
                        {
                            if (!oReferenceFamilyItems.Contains(oStandardFamilyItem))
                            {
                                oReferenceFamilyItems.Add(oStandardFamilyItem);
                            }
                        }
                    }
                    continue;
                }

                var pSystemFontItem = pFontItem as SystemFontItem;
                if (pSystemFontItem != null)
                {
                    // Same matching for system items. Items of any other type contribute nothing
                    // to the result.
                    foreach (FontFamilyItem oSystemFamilyItem in FontFamiliesSystem)
                    {
                        if (oSystemFamilyItem.Contains(pFontItem))
                        {
                            if (!oReferenceFamilyItems.Contains(oSystemFamilyItem))
                            {
                                oReferenceFamilyItems.Add(oSystemFamilyItem);
                            }
                        }
                    }
                }
            }

            // PDF items are grouped by family name into new families without previews. With no PDF
            // items this yields an empty list, which the reference families are then added to.
            List<FontFamilyItem> pFamilyItems = LoadFamily(oFontItemsToFilter.Values);

            // Sorted again after merging so the cached families take their place among the PDF
            // ones by the families' own ordering. No sort is needed when nothing was added.
            if (oReferenceFamilyItems.Count > 0)
            {
                pFamilyItems.AddRange(oReferenceFamilyItems);
                pFamilyItems.Sort();
            }

            return pFamilyItems;
        }

        /// <summary>
        /// Loads whichever family caches are missing from the font cache. reloadSystemFonts forces
        /// the system list to be rebuilt and the display list to be refilled; the standard list is
        /// built only once in any case.
        /// </summary>
        public void LoadFamilies(bool reloadSystemFonts = false)
        {
            try
            {
                // The mutex is created lazily on the first load. A failure while creating it is
                // swallowed and leaves it null.
                if (MUTEX == null)
                {
                    MUTEX = new BBMutex(FONT_FAMILY_MUTEX_NAME, true);
                }
            }
            catch
            {
                MUTEX = null;
            }

            try
            {
                // With no mutex the body runs without waiting. Otherwise it runs only once WaitOne
                // returns true.
                if (MUTEX == null || MUTEX.WaitOne())
                {
                    var pFontCache = PDF.Dependencies.PDFFactory.Worker.GetFontCache();

                    // System fonts are the union of the cache's single fonts and its collection
                    // fonts, so under LINQ Union an item present in both sources is kept once.
                    var oAllSystemFontItems = pFontCache.SystemFonts.Values.Union(pFontCache.GetSystemFontCollections());

                    if (reloadSystemFonts || m_oFontFamiliesSystem == null)
                    {
                        m_oFontFamiliesSystem = LoadFamily(oAllSystemFontItems);
                    }

                    if (m_oFontFamiliesStandard14 == null)
                    {
                        // The standard-14 families are the only ones built with previews loaded.
                        m_oFontFamiliesStandard14 = LoadFamily(pFontCache.Standard14Fonts.Values, true);
                    }

                    if (reloadSystemFonts)
                    {
                        // Only a forced reload refills the display list here. After first-time
                        // loading the list is built by FontDisplayList's getter instead.
                        BuildFontDisplayList();
                    }
                }
            }
            finally
            {
                // The release runs in the finally whenever a mutex exists, including when the
                // loading body threw.
                if (MUTEX != null)
                {
                    MUTEX.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Returns the first “matching” AFontItem for a foreign (on this system) serif or sans font.
        /// 
        /// The order AFontItems are attempted is:
        /// Preferable font name for serif fonts for the machine’s current locale.
        /// If Preferable font name for serif fonts not found, is to use courier.
        /// Preferable font name for sans fonts for the machine’s current locale.
        /// Else use helvetica.
        /// </summary>
        /// <param name="pSerif"></param>
        /// <returns></returns>
        public AFontItem LookupBestFontForCurrentLocale(bool pSerif)
        {
            AFontItem pFontItem = null;

            string[] oELL;
            // The provider reports preferred font names for this machine's locale and serif
            // choice. When it returns false, the fallback names below are used directly.
            if (PDF.Dependencies.PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetFontsForCurrentLocale(pSerif, out oELL))
            {
                foreach (string oName in oELL)
                {
                    // Resolves each preferred name through the manager that the application object
                    // exposes. The first name that resolves wins, and names that resolve to
                    // nothing are skipped.
                    if ((pFontItem = Revu.Application.AnnotationPropertyManager.LookupFont(oName)) != null)
                    {
                        return pFontItem;
                    }
                }
            }

            // The fallbacks go through this instance's LookupFont, which matches PostScript names
            // without regard to case.
            if (pSerif)
            {
                return LookupFont("Courier");
            }
            else
            {
                return LookupFont("Helvetica");
            }
        }

        public AFontItem LookupFont(string pName)
        {
            AFontItem pFontItem = null;
            // Standard-14 families take precedence, so a system font with the same PostScript name
            // as a standard one is never returned here.
            if ((pFontItem = LookupStandard(pName)) != null)
            {
                return pFontItem;
            }

            return LookupSystemFont(pName);
        }

        public AFontItem LookupStandard(string pName)
        {
            foreach (var oStandardFamily in FontFamiliesStandard14)
            {
                // Only each family's Lookup(false, false) item is compared, so a PostScript name
                // carried only by another member of the family is not found. The comparison
                // ignores case.
                AFontItem pFontItem = oStandardFamily.Lookup(false, false);
                if (string.Equals(pFontItem.PostscriptName, pName, StringComparison.OrdinalIgnoreCase))
                {
                    return pFontItem;
                }
            }

            return null;
        }

        public AFontItem LookupSystemFont(string pName)
        {
            foreach (var oSystemFamily in FontFamiliesSystem)
            {
                AFontItem pFontItem = oSystemFamily.Lookup(false, false);
                if (string.Equals(pFontItem.PostscriptName, pName, StringComparison.OrdinalIgnoreCase))
                {
                    return pFontItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Load a list of fonts by loading the font families.
        /// </summary>
        /// <param name="pLookup"></param>
        /// <returns></returns>
        private List<FontFamilyItem> LoadFamily(IEnumerable<AFontItem> pLookup)
        {
            return LoadFamily(pLookup, false);
        }

        /// <summary>
        /// Load a list of fonts by loading the font families.
        /// </summary>
        /// <param name="pLookups"></param>
        /// <param name="pLoadPreviews"></param>
        /// <returns></returns>
        private List<FontFamilyItem> LoadFamily(IEnumerable<AFontItem> pLookups, bool pLoadPreviews)
        {
            // Groups items by exact, case-sensitive family name. The first item seen creates the
            // family, and later items with the same name are added to it.
            Dictionary<string, FontFamilyItem> oLocalFamilies = new Dictionary<string, FontFamilyItem>();

            foreach (AFontItem pFontItem in pLookups)
            {
                string pFamilyName = pFontItem.FamilyName;
                // Items with a null or empty family name are dropped and belong to no family.
                if (pFamilyName != null && pFamilyName.Length > 0)
                {
                    FontFamilyItem pFamilyItem = null;
                    if (oLocalFamilies.TryGetValue(pFamilyName, out pFamilyItem))
                    {
                        pFamilyItem.Add(pFontItem);
                    }
                    else
                    {
                        // The explicit cast to IFontItem throws if an item does not implement that
                        // interface.
                        pFamilyItem = new FontFamilyItem(pFamilyName, (IFontItem)pFontItem);

                        oLocalFamilies.Add(pFamilyName, pFamilyItem);
                    }
                }
            }

            List<FontFamilyItem> pFamilyItems = new List<FontFamilyItem>();

            foreach (string oFamilyName in oLocalFamilies.Keys)
            {
                FontFamilyItem oFamilyItem = oLocalFamilies[oFamilyName];
                // Each family is prepared for display only after all its members are in;
                // pLoadPreviews is passed through unchanged.
                oFamilyItem.InitializeForDisplay(pLoadPreviews);
                pFamilyItems.Add(oFamilyItem);
            }

            // The dictionary's order is discarded, and the result follows the families' own sort
            // order.
            pFamilyItems.Sort();

            return pFamilyItems;
        }
        #endregion // Loading


        #region Apply Properties

        public void Mirror(AnnotationMarkup.MirrorModeEnum pMode)
        {
            // Requires an active document context, which is used below without a null check.
            DocumentContext oActiveContext = Redline.Core.ActiveDocumentContext;

            // The factory chooses a flipper for the given mode and hands it the shared batch
            // manager; the flipper does the actual moves.
            new AnnotationFlipperFactory().CreateFlipper(oActiveContext, Redline.Core.BatchAnnotationManager, pMode).Mirror();

            // The refresh follows the flip so the view shows the markups in their new places.
            Redline.Core.DoViewRefresh(oActiveContext.Document);
        }

        public void Align(AnnotationAlignmentEnu pAlignment)
        {
            // Takes the context from the active canvas, whereas Mirror uses the active document
            // context.
            DocumentContext oActiveContext = Redline.Core.ActiveDocumentCanvas.DocumentContext;

            // The applier receives the batch manager, the analytics service and a factory that
            // makes the aligner for the chosen alignment.
            new AnnotationAlignmentApplier(oActiveContext, Redline.Core.BatchAnnotationManager, Analytics, new AnnotationAlignerFactory()).Align(pAlignment);

            Redline.Core.DoViewRefresh(oActiveContext.Document);
        }

        #endregion // Apply Properties

        #region Annotation checkmarks
        /// <summary>
        /// Gets the checkstate of a collection of annotations that can be checked
        /// </summary>
        /// <param name="pAnnots"></param>
        /// <returns></returns>
        public System.Windows.Forms.CheckState GetCheckState(List<Annotation> pAnnots)
        {
            // bFirst records that a markup has been seen, and bFirstCheck holds that markup's
            // state. The result follows bFirstCheck when every markup agrees.
            bool bFirst = false, bFirstCheck = false;
            bool bConsistent = true;

            Annotation pGroupOnly = null;
            List<AnnotationMarkup> pGroupOnlyChildren;

            // When the selection is a group edited as a whole, only the group's primary annotation
            // decides the state.
            if (AnnotationMarkup.IsGroupOnly(pAnnots, out pGroupOnly, out pGroupOnlyChildren))
            {
                pAnnots = new List<Annotation>();
                pAnnots.Add(pGroupOnly);
            }

            foreach (Annotation pAnnot in pAnnots)
            {
                // Non-markup annotations are ignored. With no markups at all, the result is
                // Unchecked.
                AnnotationMarkup pMarkup = pAnnot as AnnotationMarkup;
                if (pMarkup != null)
                {
                    bool bCheck = pMarkup.Checked;
                    if (!bFirst)
                    {
                        bFirstCheck = bCheck;
                        bFirst = true;
                    }
                    else if (bCheck != bFirstCheck)
                    {
                        // The first disagreement settles the result as Indeterminate, so the loop
                        // stops there without reading the rest.
                        bConsistent = false;
                        break;
                    }
                }
            }

            // For example, markups that are checked, checked and unchecked give Indeterminate;
            // three checked markups give Checked.
            if (!bConsistent)
            {
                return System.Windows.Forms.CheckState.Indeterminate;
            }
            else if (bFirstCheck)
            {
                return System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                return System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Changes the annotation checked state on the active annotations.
        /// </summary>
        /// <param name="pChecked"></param>
        public void SetCheck(bool pChecked)
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext as DocumentContext;

            if (pDocumentContext == null)
            {
                return;
            }

            // Uses the context's active annotations directly, not the group-aware
            // ActiveAnnotations property of this class.
            List<Annotation> pAnnots = pDocumentContext.ActiveAnnotations;

            if (pAnnots.Count > 0)
            {
                try
                {
                    bool bHasColumnAsMembers = false;
                    // The localised batch caption differs between checking and unchecking.
                    String pText = pChecked ? Core.Localization.CoreLoc.Translated.StrCheck : Core.Localization.CoreLoc.Translated.StrFeatureStatusUncheck;
                    // Begin sits inside the try, so the finally always pairs it with End, even
                    // when a markup throws.
                    Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, pText);
                    foreach (Annotation pAnnotation in pAnnots)
                    {
                        AnnotationMarkup pMarkup = pAnnotation as AnnotationMarkup;
                        // Grouped children are skipped, so a group's checked state is set through
                        // its parent only.
                        if (pMarkup != null && !pMarkup.IsGroupedChild)
                        {
                            // The flag is set without Edit and Rebuild. Only markups whose label
                            // shows the Checkmark column are reformatted and rebuilt, through
                            // EditReformatMeasureRebuild.
                            pMarkup.Checked = pChecked;
                            if (pMarkup.LabelReferencesColumn("Checkmark"))
                            {
                                bHasColumnAsMembers = true;
                                pMarkup.EditReformatMeasureRebuild();
                            }
                        }
                    }
                    // The view is refreshed only when some label was rebuilt. Otherwise the
                    // checked state changes without a refresh here.
                    if (bHasColumnAsMembers)
                    {
                        Redline.Core.DoViewRefresh(pDocumentContext.Document);
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
                }
            }
        }


        /// <summary>
        /// Clears all check marks on all markups on the current document.
        /// </summary>
        public void ClearAllCheckmarks()
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext as DocumentContext;

            if (pDocumentContext == null)
            {
                return;
            }

            try
            {
                Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, Core.Localization.CoreLoc.Translated.StrClearAllCheckmarks);
                // Covers every page of the document, not only the selected annotations.
                foreach (Page pPage in pDocumentContext.Document.DocCatalog.Pages)
                {
                    // Each page's annotation list is loaded before it is walked, so pages not yet
                    // loaded are cleared too.
                    pPage.Annotations.Load(false, true);
                    foreach (Annotation pAnnotation in pPage.Annotations)
                    {
                        AnnotationMarkup pMarkup = pAnnotation as AnnotationMarkup;
                        // Only markups that are still checked are changed, and grouped children
                        // are skipped as in SetCheck. No view refresh follows.
                        if (pMarkup != null && !pMarkup.IsGroupedChild && pMarkup.Checked)
                        {
                            pMarkup.Checked = false;
                        }
                    }
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
            }
        }
        #endregion


        #region Annotation locks
        /// <summary>
        /// Gets the checkstate of a collection of annotations that can be lockable.
        /// </summary>
        /// <param name="pAnnots"></param>
        /// <returns></returns>
        public System.Windows.Forms.CheckState GetLockState(List<Annotation> pAnnots)
        {
            bool bFirst = false, bFirstLock = false;
            bool bConsistent = true;
            // Unlike GetCheckState, every annotation counts, not only markups, and a group
            // selection is not reduced to its primary. An empty list gives Unchecked.
            foreach (Annotation pAnnot in pAnnots)
            {
                // Read-only annotations count as locked, although SetLock never changes them.
                bool bLock = pAnnot.Locked || pAnnot.ReadOnly;
                if (!bFirst)
                {
                    bFirstLock = bLock;
                    bFirst = true;
                }
                else if (bLock != bFirstLock)
                {
                    bConsistent = false;
                    break;
                }
            }

            if (!bConsistent)
            {
                return System.Windows.Forms.CheckState.Indeterminate;
            }
            else if (bFirstLock)
            {
                return System.Windows.Forms.CheckState.Checked;
            }
            else
            {
                return System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Toggles the Lock state of the current active Annotations.
        /// </summary>
        public void ToggleLock()
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext as DocumentContext;

            if (pDocumentContext == null)
            {
                return;
            }

            List<Annotation> pAnnots = pDocumentContext.ActiveAnnotations;
            if (pAnnots.Count > 0)
            {
                // One locked and two unlocked markups give Indeterminate, so the toggle unlocks
                // them all. Only a selection with nothing locked gets locked.
                System.Windows.Forms.CheckState pState = GetLockState(pAnnots);
                bool pNewState = true;
                switch (pState)
                {
                    case System.Windows.Forms.CheckState.Indeterminate:
                    case System.Windows.Forms.CheckState.Checked:
                        pNewState = false;
                        break;
                    case System.Windows.Forms.CheckState.Unchecked:
                        pNewState = true;
                        break;
                    default:
                        break;
                }
                // SetLock reads the active annotations again, and they are the same ones just
                // tested.
                SetLock(pNewState);
            }
        }

        /// <summary>
        /// Sets the lock state of the current active Annotations.
        /// </summary>
        public void SetLock(bool pLocked)
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext as DocumentContext;

            if (pDocumentContext == null)
            {
                return;
            }

            List<Annotation> pAnnots = pDocumentContext.ActiveAnnotations;
            if (pAnnots.Count > 0)
            {
                // Begin is called before the try, so End runs only once Begin has returned. The
                // page position is stored with the batch.
                Redline.Core.BatchAnnotationManager.Begin((Document)pDocumentContext.Document, Core.Localization.CoreLoc.Translated.StrEditMarkups, pDocumentContext.GetPagePosition());
                try
                {
                    foreach (Annotation pAnnotation in pAnnots)
                    {
                        // Read-only annotations and those already in the requested state are left
                        // as they are, without Edit or Rebuild.
                        if (!pAnnotation.ReadOnly && (pAnnotation.Locked != pLocked))
                        {
                            pAnnotation.Edit();
                            pAnnotation.Locked = pLocked;
                            AnnotationMarkup pMarkup = pAnnotation as AnnotationMarkup;
                            if (pMarkup != null && pMarkup.LabelReferencesColumn("Lock"))
                            {
                                // A label that shows the Lock column is reformatted before the
                                // rebuild so its text follows the new state.
                                pAnnotation.ReformatMeasure(false, false);
                            }
                            pAnnotation.Rebuild();
                        }
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End((Document)pDocumentContext.Document);
                }
            }
            // The refresh runs even when there were no active annotations to change.
            Redline.Core.DoViewRefresh(pDocumentContext.Document);
        }
        #endregion

        #region Interface

        /// <summary>
        /// Refreshes the annotation type panel being displayed, if any are being displayed.
        /// </summary>
        public void RefreshAnnotationPropertyPanel()
        {
            // Looks the dock tab up by its key. A missing tab, or a tab with no active panel,
            // means nothing is refreshed.
            DockTabProperties pDockTabProperties = Redline.Core.DockTabs["Properties"] as DockTabProperties;
            if (pDockTabProperties != null)
            {
                AnnotationPropertyPanel pAnnotationPropertyPanel = pDockTabProperties.ActiveAnnotationPropertyPanel;
                if (pAnnotationPropertyPanel != null)
                {
                    pAnnotationPropertyPanel.RefreshDisplay();
                }
            }
        }

        #endregion // Interface

        /// <summary>
        /// Gets the current active annotation.
        /// </summary>
        /// <value>The current active annotation.</value>
        public List<Annotation> ActiveAnnotations
        {
            get
            {
                DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext as DocumentContext;

                if (pDocumentContext == null)
                {
                    // Returns null, not an empty list, when there is no active document;
                    // UpdateAnnotations tests for this.
                    return null;
                }

                // Annotations picked inside a group take priority over the ordinary selection.
                List<Annotation> oSelectedAnnotations = pDocumentContext.SelectedInGroupAnnotations;
                if (oSelectedAnnotations.Count == 0)
                {
                    oSelectedAnnotations = pDocumentContext.ActiveAnnotations;
                }

                // When nothing is selected in either way, the core's temporary annotations become
                // the target.
                if (oSelectedAnnotations.Count == 0)
                {
                    return Redline.Core.TempAnnotations;
                }

                return oSelectedAnnotations;
            }
        }

        /// <summary>
        /// Updates the annotations in the active list based on the provided property/s.
        /// </summary>
        /// <param name="pProperty"></param>
        /// <param name="pPropertyProvider"></param>
        public void UpdateAnnotations(ValidPropertyEnu pProperty, IAnnotationPropertyProvider pPropertyProvider)
        {
            // Returns without doing anything when the core is not available.
            if (Redline.Core == null)
            {
                return;
            }
            List<Annotation> oSelectedAnnotations = ActiveAnnotations;

            if (oSelectedAnnotations == null)
            {
                return;
            }

            // Check if we are "editing the group" of an annotation.
            // This is a special case where we are editing an annotation with a
            // meaningful group for its Author, Subject, Label and comments.
            // We do this so we don't have to select both the label and the comment in the tail of a
            // measuring annotation.  
            Annotation pPrimaryAnnotation;
            List<AnnotationMarkup> oGroupAnnotations;
            // bUpdateGroupOnly and pPrimaryAnnotation steer the Author, Subject, Label and
            // Comments updates, and CountStyle also receives the primary. Every other update walks
            // the whole selection.
            bool bUpdateGroupOnly = AnnotationMarkup.IsGroupOnly(oSelectedAnnotations,
                                        out pPrimaryAnnotation, out oGroupAnnotations);

            if (oSelectedAnnotations != null)
            {
                // An empty selection opens no batch and triggers no refresh.
                if (oSelectedAnnotations.Count > 0)
                {
                    // The document comes from the first annotation; both the batch and the later
                    // refresh use it.
                    Document oDocument = oSelectedAnnotations[0].Document;
                    try
                    {
                        DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext as DocumentContext;
                        DocumentContext.PagePosition pPagePosition = null;
                        if (pDocumentContext != null)
                        {
                            // The page position is stored with the batch when a context exists;
                            // otherwise null is passed.
                            pPagePosition = pDocumentContext.GetPagePosition();
                        }

                        // Every property change below happens inside this one batch, and the
                        // finally closes it even when an update throws.
                        Redline.Core.BatchAnnotationManager.Begin(oDocument, Core.Localization.CoreLoc.Translated.StrEditMarkups, pPagePosition);

                        // While the rich text editor is active and only one markup is selected,
                        // that markup is flagged as being edited before the change is applied.
                        if (Redline.Core.EditTextManager.ActiveEditor is RichTextEditor && oSelectedAnnotations.Count == 1)
                        {
                            AnnotationMarkup oMarkup = oSelectedAnnotations[0] as AnnotationMarkup;
                            if (oMarkup != null)
                            {
                                oMarkup.Editing = true;
                            }
                        }

                        // True only when the group's primary is a count markup. It also switches
                        // off group-only handling for Label further down.
                        bool bOnlyMeasureCount = pPrimaryAnnotation is AnnotationMeasureCount;

                        // Runs only for a count primary. The loop casts every selected annotation
                        // to a markup, so the selection must hold only markups here.
                        if (bOnlyMeasureCount)
                        {
                            // For MM only, the annotation will need to be reinitialized to get the updated data from the session
                            // state before an edit takes place (like what we do below).
                            foreach (AnnotationMarkup oAnnotation in oSelectedAnnotations.Cast<AnnotationMarkup>())
                            {
                                AnnotationMeasureCount oAnnotationMeasureCount = oAnnotation as AnnotationMeasureCount;
                                if (oAnnotationMeasureCount != null)
                                {
                                    // Getting the session state measure is pretty fast
                                    if (oAnnotationMeasureCount.Measure == null)
                                    {
                                        // A count with no measure gets one built from the embedded
                                        // measure found at its centre, when the page has one
                                        // there.
                                        var oEmbeddedMeasure = oAnnotation.Page.FindEmbeddedMeasure(oAnnotationMeasureCount.Center);
                                        if (oEmbeddedMeasure != null)
                                        {
                                            oAnnotationMeasureCount.Measure = new Measure(oDocument, oEmbeddedMeasure);
                                        }
                                    }

                                    // Update the MM total count for older version files
                                    if (oAnnotationMeasureCount.SavedBeforeMajorVersion("2017"))
                                    {
                                        // For files saved before the version named in the call,
                                        // the total is recomputed from the parent: a parent with
                                        // four grouped children gives this count a NumCounts of 5.
                                        AnnotationMeasureCount pMeasureCountPrimary = oAnnotationMeasureCount.GetParent() as AnnotationMeasureCount;
                                        if (pMeasureCountPrimary != null)
                                        {
                                            oAnnotationMeasureCount.NumCounts = pMeasureCountPrimary.GroupChildrenCount + 1;
                                        }
                                    }
                                }
                            }
                        }

                        // Exactly one Update method runs per call, chosen by pProperty.
                        switch (pProperty)
                        {
                            case ValidPropertyEnu.Color:
                                {
                                    UpdateColor(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.ColorFill:
                                {
                                    UpdateColorFill(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.ColorMask:
                                {
                                    UpdateColorMask(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.ColorMaskTolerance:
                                {
                                    UpdateColorMaskTolerance(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.ColorFont:
                                {
                                    UpdateColorFont(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.Opacity:
                                {
                                    UpdateOpacity(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.OpacityFill:
                                {
                                    UpdateOpacityFill(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.OpacityDynamic:
                                {
                                    UpdateOpacityDynamic(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineWidth:
                                {
                                    UpdateLineWidth(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineStyle2:
                                {
                                    UpdateLineStyle2(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineStyleCloudSize:
                                {
                                    UpdateCloudSize(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineStyleCloudInvert:
                                {
                                    UpdateCloudInvert(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineStart:
                                {
                                    UpdateLineStart(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineEnd:
                                {
                                    UpdateLineEnd(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineStartScale:
                                {
                                    UpdateLineStartScale(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.LineEndScale:
                                {
                                    UpdateLineEndScale(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.HatchPattern:
                                {
                                    UpdateHatchPattern(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.HatchColor:
                                {
                                    UpdateHatchColor(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.HatchScale:
                                {
                                    UpdateHatchScale(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontItem:
                                {
                                    UpdateFont(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontStyle:
                                {
                                    UpdateFontStyle(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontSize:
                                {
                                    UpdateFontSize(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontSizeAuto:
                                {
                                    UpdateFontAutoSize(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontAlignment:
                                {
                                    UpdateFontAlignment(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontVAlignment:
                                UpdateFontVAlignment(oSelectedAnnotations, pPropertyProvider);
                                break;
                            case ValidPropertyEnu.FontUnderline:
                                {
                                    UpdateFontUnderline(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontStrikeThrough:
                                {
                                    UpdateFontStrikeThrough(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontSubscript:
                                {
                                    UpdateFontSubscript(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.FontSuperscript:
                                {
                                    UpdateFontSuperscript(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.Rotation:
                                {
                                    UpdateRotation(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }
                            case ValidPropertyEnu.LayoutLocationX:
                                {
                                    UpdateLayoutLocationX(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }
                            case ValidPropertyEnu.LayoutLocationY:
                                {
                                    UpdateLayoutLocationY(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }
                            case ValidPropertyEnu.LayoutSizeWidth:
                                {
                                    UpdateLayoutSizeWidth(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }
                            case ValidPropertyEnu.LayoutSizeHeight:
                                {
                                    UpdateLayoutSizeHeight(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.CountStyle:
                                {
                                    // The only non-text update that gets the group's primary,
                                    // which it needs to ungroup before custom data is applied.
                                    UpdateCountStyle(oSelectedAnnotations, pPropertyProvider, pPrimaryAnnotation);
                                    break;
                                }
                            case ValidPropertyEnu.CountScale:
                                {
                                    UpdateCountScale(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.CountLabel:
                                UpdateCountLabel(oSelectedAnnotations, pPropertyProvider);
                                break;
                            case ValidPropertyEnu.Author:
                                {
                                    UpdateAuthor(oSelectedAnnotations, pPropertyProvider, bUpdateGroupOnly, pPrimaryAnnotation);
                                    break;
                                }

                            case ValidPropertyEnu.Subject:
                                {
                                    UpdateSubject(oSelectedAnnotations, pPropertyProvider, bUpdateGroupOnly, pPrimaryAnnotation);
                                    break;
                                }

                            case ValidPropertyEnu.Label:
                                {
                                    // For count mark only - we are going to set the group 
                                    // with setLabel to get a total count
                                    UpdateLabel(oSelectedAnnotations, pPropertyProvider, bUpdateGroupOnly && !bOnlyMeasureCount, pPrimaryAnnotation);
                                    break;
                                }

                            case ValidPropertyEnu.Comments:
                                {
                                    UpdateComments(oSelectedAnnotations, pPropertyProvider, bUpdateGroupOnly, pPrimaryAnnotation);
                                    break;
                                }

                            case ValidPropertyEnu.Lock:
                                {
                                    UpdateLock(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.ShowCaption:
                                {
                                    UpdateShowCaption(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.MeasurementTypes:
                                {
                                    UpdateMeasurementTypes(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.ShowSegmentText:
                                {
                                    UpdateShowSegmentText(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.AlignOnSegment:
                                {
                                    UpdateAlignOnSegment(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                            case ValidPropertyEnu.BlendMode:
                                {
                                    UpdateBlendMode(oSelectedAnnotations, pPropertyProvider);
                                    break;
                                }

                        }
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(oDocument);
                    }

                    // Temporary documents get a general display refresh instead of a refresh of
                    // the document's view.
                    if (!oDocument.IsTemp)
                    {
                        Redline.Core.DoViewRefresh(oDocument);
                    }
                    else
                    {
                        Redline.Core.RefreshDisplay();
                    }
                }
            }
        }


        #region Update

        private void UpdateCountLabel(List<Annotation> activeAnnotations, IAnnotationPropertyProvider pPropertyProvider)
        {
            // ShowLabel is written to every count markup, even one that already has the value, and
            // other annotations are skipped.
            bool labelShown = pPropertyProvider.ShowLabel;
            foreach (var ann in activeAnnotations)
            {
                var countMarkup = ann as AnnotationMeasureCount;
                if (countMarkup == null)
                    continue;
                countMarkup.Edit();
                countMarkup.ShowLabel = labelShown;
                countMarkup.Rebuild();
            }
        }

        public AnnotationPropertyEnu AllSupportedProperties(List<Annotation> pAnnotations)
        {
            // A bitwise union of every annotation's flags. A null or empty list returns zero,
            // meaning no supported properties.
            AnnotationPropertyEnu pProperties = 0;

            if (pAnnotations != null)
            {
                foreach (var pAnnotation in pAnnotations)
                {
                    pProperties = pProperties | pAnnotation.SupportedProperties;
                }
            }

            return pProperties;
        }

        public void SetAuthor(List<Annotation> pAnnotations, string pAuthor)
        {
            // this is actually handled in the calling function
        }

        public void SetSubject(List<Annotation> pAnnotations, string pSubject)
        {
        }

        public void SetComments(List<Annotation> pAnnotations, string pComment)
        {
        }

        private void UpdateColor(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool bHasCustomSessionStateColor = false;
            // Converted once and compared with each annotation's current colour, so annotations
            // that already have it skip Edit and Rebuild.
            BBColor oNewColor = pProvider.Color.ToBBColor();

            foreach (Annotation oAnnotation in pAnnotations)
            {
                // A markup coloured by a session status is never recoloured here, even if it
                // supports Color. It only sets the flag for the message after the loop, which
                // appears once however many were skipped.
                if (oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).HasSessionStateHistoryColor)
                {
                    bHasCustomSessionStateColor = true;
                    continue;
                }
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.Color) == (long)AnnotationPropertyEnu.Color)
                {
                    // Free text keeps this colour in LineColor, so that property is what changes
                    // for it.
                    if (oAnnotation is AnnotationFreeText)
                    {
                        AnnotationFreeText pAnnotationFreeText = (AnnotationFreeText)oAnnotation;
                        if (pAnnotationFreeText.LineColor != oNewColor)
                        {
                            pAnnotationFreeText.Edit();
                            pAnnotationFreeText.LineColor = oNewColor;
                            pAnnotationFreeText.Rebuild();
                        }
                    }
                    else if (oAnnotation.Color != oNewColor)
                    {
                        oAnnotation.Edit();
                        oAnnotation.Color = oNewColor;
                        oAnnotation.Rebuild();
                    }
                }
            }

            if (bHasCustomSessionStateColor)
            {
                _messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
            }
        }

        private void UpdateColorFill(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool hasCustomSessionStateColor = false;
            BBColor oNewColor = pProvider.ColorFill.ToBBColor();
            foreach (var oAnnotation in pAnnotations)
            {
                if (oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).HasSessionStateHistoryColor)
                {
                    hasCustomSessionStateColor = true;
                    continue;
                }
                // Only annotations that report ColorFill support and whose interior colour differs
                // are edited.
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.ColorFill) == (long)AnnotationPropertyEnu.ColorFill)
                {
                    if (oAnnotation.InteriorColor != oNewColor)
                    {
                        oAnnotation.Edit();
                        if (oAnnotation is AnnotationShapeBase)
                        {
                            var shape = oAnnotation as AnnotationShapeBase;
                            // A hatched shape has its current pattern found again by name and
                            // reapplied before the new interior colour is set.
                            if (shape.HasHatchPattern)
                            {
                                HatchPattern oHatchPattern = null;
                                // Hatch sets are searched in order and loaded on demand. The first
                                // pattern whose name matches wins, and with no match the hatch is
                                // not reapplied, though the fill still changes.
                                foreach (var oHatchSet in Revu.Application.HatchSetManager)
                                {
                                    if (!oHatchSet.Loaded)
                                    {
                                        oHatchSet.Load();
                                    }
                                    foreach (var pHatchPattern in oHatchSet)
                                    {
                                        if (pHatchPattern.Name == shape.HatchName)
                                        {
                                            oHatchPattern = pHatchPattern;
                                            break;
                                        }
                                    }
                                    if (oHatchPattern != null)
                                    {
                                        break;
                                    }
                                }
                                if (oHatchPattern != null)
                                {
                                    shape.SetHatchPattern(oHatchPattern);
                                }
                            }
                        }
                        oAnnotation.InteriorColor = oNewColor;
                        oAnnotation.Rebuild();
                    }
                }
            }

            if (hasCustomSessionStateColor)
            {
                _messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
            }
        }

        private void UpdateColorMask(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            BBColor oNewColor = pProvider.ColorMask.ToBBColor();
            foreach (var oAnnotation in pAnnotations)
            {
                // Only image annotations carry a mask colour; other types reporting the flag are
                // passed over.
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.ColorMask) == (long)AnnotationPropertyEnu.ColorMask)
                {
                    var oImage = oAnnotation as AnnotationBBImage;
                    if (oImage != null)
                    {
                        if (oImage.MaskColor != oNewColor)
                        {
                            oImage.Edit();
                            oImage.MaskColor = oNewColor;
                            oImage.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateColorMaskTolerance(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fTolerance = pProvider.ColorMaskTolerance;
            foreach (var oAnnotation in pAnnotations)
            {
                // Gated on the ColorMask flag, the same flag UpdateColorMask uses.
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.ColorMask) == (long)AnnotationPropertyEnu.ColorMask)
                {
                    var oImage = oAnnotation as AnnotationBBImage;
                    // Tolerance changes only when it differs by BBMath.Equals and the image's mask
                    // colour is not transparent.
                    if (oImage != null &&
                        (BBMath.Equals(oImage.MaskTolerance, fTolerance) == false) &&
                        Annotation.IsColorTransparent(oImage.MaskColor) == false)
                    {
                        oImage.Edit();
                        oImage.MaskTolerance = fTolerance;
                        oImage.Rebuild();
                    }
                }
            }
        }

        private void UpdateColorFont(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool hasCustomSessionStateColor = false;
            BBColor oNewColor = pProvider.ColorFont.ToBBColor();
            foreach (var oAnnotation in pAnnotations)
            {
                if (oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).HasSessionStateHistoryColor)
                {
                    hasCustomSessionStateColor = true;
                    continue;
                }
                // Markups without a session colour reach this point; non-markup annotations are
                // skipped.
                var oMarkUp = oAnnotation as AnnotationMarkup;
                if (oMarkUp != null)
                {
                    if (((long)oMarkUp.SupportedProperties & (long)AnnotationPropertyEnu.ColorFont) == (long)AnnotationPropertyEnu.ColorFont)
                    {
                        // There is no comparison with the current colour, so every supporting
                        // markup is edited and rebuilt.
                        oMarkUp.Edit();
                        oMarkUp.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, oNewColor);
                        oMarkUp.Rebuild();
                    }
                }
            }

            if (hasCustomSessionStateColor)
            {
                _messageManager.DoErrorMessage(Core.Localization.CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
            }
        }

        private void UpdateOpacity(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewOpacity = pProvider.Opacity;
            foreach (var oAnnotation in pAnnotations)
            {
                // Needs both the Opacity flag and a markup. The plain float comparison means any
                // difference at all leads to an edit.
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.Opacity) == (long)AnnotationPropertyEnu.Opacity)
                {
                    var oMarkUp = oAnnotation as AnnotationMarkup;
                    if (oMarkUp != null)
                    {
                        if (oMarkUp.Opacity != fNewOpacity)
                        {
                            oMarkUp.Edit();
                            oMarkUp.Opacity = fNewOpacity;
                            oMarkUp.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateOpacityFill(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewOpacity = pProvider.OpacityFill;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.OpacityFill) == (long)AnnotationPropertyEnu.OpacityFill)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null)
                    {
                        // Only shapes and free text hold a fill opacity; other markups with the
                        // flag stay unchanged.
                        if (oMarkup is AnnotationShapeBase)
                        {
                            var oShape = oMarkup as AnnotationShapeBase;
                            if (oShape.OpacityFill != fNewOpacity)
                            {
                                oShape.Edit();
                                oShape.OpacityFill = fNewOpacity;
                                oShape.Rebuild();
                            }
                        }
                        else if (oMarkup is AnnotationFreeText)
                        {
                            var oFreeText = oMarkup as AnnotationFreeText;
                            if (oFreeText.OpacityFill != fNewOpacity)
                            {
                                oFreeText.Edit();
                                oFreeText.OpacityFill = fNewOpacity;
                                oFreeText.Rebuild();
                            }
                        }
                    }
                }
            }
        }

        /* Notes on what this method is for...
        * The AnnotationMarkup 'OpacityDynamic' slider is designed to allow a user to quickly adjust the opacity of a single annotation.
        * There are two annotation parts involved in managing opacity:
        *  - The markup opacity affects *all* parts of the markup
        *  - The fill opacity affects *only* the fill for the various shapes.  Does not affect line opacity.
        * 
        * So, what we do here is as follows:
        *  - We check each markup for whether or not it has both "Fill" and "Opacity" supported properties or not.
        *   - Used for "AnnotationMarkup" (All markups), "AnnotationShapeBase" (Default shape base, not line markups) and "AnnotationFreeText"
        *  - If it does have both supported properties (Fill and Opacity)) (Remember, most markups do not, only Shapes and free text),
        *   - and the markups interior color is transparent and the markup does not use hatch patterns,
        *       - set the markup opacity, and also the fill opacity if both are already the same.
        *   - Otherwise,
        *       - If the annotation has both opacity and opacity fill set to the same value, and that value is not 1,
        *           - set both opacity and opacity fill, as once you start editing them meant as one, they should stay one.
        *       - Else, if they are not the same, set the opacity fill value.
        *           - Opacity fill is what is edited by default in most cases, because the interior color can be changed separately.
        */
        private void UpdateOpacityDynamic(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewOpacity = pProvider.OpacityDynamic;
            // Passes true so each change is wrapped in Edit and Rebuild. Internal callers that
            // pass false must do that themselves.
            UpdateOpacityDyanmic(pAnnotations, fNewOpacity, true);
        }

        /// <summary>
        /// Applies one slider value to each markup and decides per markup whether it moves the
        /// overall opacity, the fill opacity, or both.
        /// </summary>
        internal void UpdateOpacityDyanmic(List<Annotation> pAnnotations, float pOpacityDynamic, bool pEditAndRebuild)
        {
            foreach (Annotation oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.Opacity) == (long)AnnotationPropertyEnu.Opacity)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null)
                    {
                        // Markups with fill support take the decision path. The rest just have
                        // their overall opacity set.
                        if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.OpacityFill) == (long)AnnotationPropertyEnu.OpacityFill)
                        {
                            BBColor oInteriorColor = oMarkup.InteriorColor;
                            bool isHatch = false;
                            float fOpacity = oMarkup.Opacity;
                            // The fill opacity starts equal to the overall one, so a type without
                            // its own fill opacity is treated as having both values equal.
                            float fOpacityFill = fOpacity;
                            if (oMarkup is AnnotationShapeBase)
                            {
                                AnnotationShapeBase pShapBase = oMarkup as AnnotationShapeBase;
                                fOpacityFill = pShapBase.OpacityFill;
                                isHatch = pShapBase.HasHatchPattern;
                            }
                            else if (oMarkup is AnnotationFreeText)
                            {
                                fOpacityFill = (oMarkup as AnnotationFreeText).OpacityFill;
                            }
                            bool blnChangeOpacity, blnChangeOpacityFill;
                            // The decision uses the values from before the change, so it reflects
                            // the markup's present state.
                            ShouldChangeOpacitiesDynamically(oInteriorColor, isHatch, fOpacity, fOpacityFill,
                                out blnChangeOpacity, out blnChangeOpacityFill);
                            // A markup that reports fill support but is neither a shape nor free
                            // text gets the decision computed and nothing set.
                            if (oMarkup is AnnotationShapeBase)
                            {
                                AnnotationShapeBase pShapBase = oMarkup as AnnotationShapeBase;
                                bool bOpacityIsTheSame = BBMath.Equals(pShapBase.Opacity, pOpacityDynamic);
                                bool bOpacityFillIsTheSame = BBMath.Equals(pShapBase.OpacityFill, pOpacityDynamic);
                                // An edit happens only if a chosen opacity really differs.
                                // Example: transparent fill, opacity 0.5, fill 0.8 and slider 0.3
                                // chooses only Opacity, which becomes 0.3 while the fill stays
                                // 0.8.
                                if ((blnChangeOpacity == true && bOpacityIsTheSame == false) ||
                                    (blnChangeOpacityFill == true && bOpacityFillIsTheSame == false))
                                {
                                    if (pEditAndRebuild)
                                    {
                                        pShapBase.Edit();
                                    }
                                    // When both are chosen, both setters run inside a single Edit
                                    // and Rebuild pair.
                                    if (blnChangeOpacity)
                                    {
                                        pShapBase.Opacity = pOpacityDynamic;
                                    }
                                    if (blnChangeOpacityFill)
                                    {
                                        pShapBase.OpacityFill = pOpacityDynamic;
                                    }
                                    if (pEditAndRebuild)
                                    {
                                        pShapBase.Rebuild();
                                    }
                                }
                            }
                            else if (oMarkup is AnnotationFreeText)
                            {
                                AnnotationFreeText pFreeText = oMarkup as AnnotationFreeText;
                                bool bOpacityIsTheSame = BBMath.Equals(pFreeText.Opacity, pOpacityDynamic);
                                bool bOpacityFillIsTheSame = BBMath.Equals(pFreeText.OpacityFill, pOpacityDynamic);
                                // Same gate as for shapes: an edit happens when either chosen
                                // opacity really changes.
                                if ((blnChangeOpacity == true && bOpacityIsTheSame == false) ||
                                    (blnChangeOpacityFill == true && bOpacityFillIsTheSame == false))
                                {
                                    if (pEditAndRebuild)
                                    {
                                        pFreeText.Edit();
                                    }
                                    if (blnChangeOpacity)
                                    {
                                        pFreeText.Opacity = pOpacityDynamic;
                                    }
                                    if (blnChangeOpacityFill)
                                    {
                                        pFreeText.OpacityFill = pOpacityDynamic;
                                    }
                                    if (pEditAndRebuild)
                                    {
                                        pFreeText.Rebuild();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Uses a plain float comparison, so any difference changes the overall
                            // opacity.
                            if (oMarkup.Opacity != pOpacityDynamic)
                            {
                                if (pEditAndRebuild)
                                {
                                    oMarkup.Edit();
                                }
                                oMarkup.Opacity = pOpacityDynamic;
                                if (pEditAndRebuild)
                                {
                                    oMarkup.Rebuild();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A pure decision helper: it reads only its arguments and writes only the two out flags.
        /// </summary>
        internal static void ShouldChangeOpacitiesDynamically(BBColor interiorColor, bool isHatch, float opacity, float opacityFill, out bool changeOpacity, out bool changeOpacityFill)
        {
            // Both flags start false, and each branch below sets at least one of them to true.
            changeOpacity = false;
            changeOpacityFill = false;
            //If it's transparent and not hatch set opacity and opacityfill
            if (Annotation.IsColorTransparent(interiorColor) && !isHatch)
            {
                // Example: a transparent fill with opacity 0.5 and fill 0.5 sets both flags, while
                // opacity 0.5 with fill 0.8 sets only changeOpacity.
                changeOpacity = true;
                //If they're already equal set opacity fill
                if (BBMath.Equals(opacity, opacityFill))
                {
                    changeOpacityFill = true;
                }
            }
            else
            {
                //If it's not transparent
                changeOpacityFill = true;
                //If they're equal, but not one, set opacity
                if (BBMath.Equals(opacity, opacityFill) && (BBMath.Equals(opacity, 1) == false))
                {
                    // Example: an opaque fill with opacity 0.7 and fill 0.7 sets both flags, while
                    // 1 and 1, or 0.7 and 0.4, set only the fill flag.
                    changeOpacity = true;
                }
            }
        }

        private void UpdateLineWidth(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewLineWidth = pProvider.LineWidth;
            foreach (var oAnnotation in pAnnotations)
            {
                // Widths above 12 apply to ink markups only. A width of 15 changes the selected
                // ink and leaves every other selected annotation as it was.
                if (fNewLineWidth > 12.0f && !(oAnnotation is AnnotationInk))
                {
                    continue;
                }

                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LineWidth) == (long)AnnotationPropertyEnu.LineWidth)
                {
                    // The comparison uses the requested width before clamping, so ink already at
                    // 0.1 that is asked for 0.05 is still edited and set to 0.1 again.
                    if (oAnnotation.BorderWidth != fNewLineWidth)
                    {
                        oAnnotation.Edit();
                        // Ink never goes below 0.1. Other annotations take small widths as given,
                        // zero included.
                        if (fNewLineWidth < .1f && oAnnotation is AnnotationInk)
                        {
                            oAnnotation.BorderWidth = .1f;
                        }
                        else
                        {
                            oAnnotation.BorderWidth = fNewLineWidth;
                        }
                        oAnnotation.Rebuild();
                    }
                }
            }
        }

        private void UpdateLineStyle2(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            LineStyleItem2 oLineStyleItem = pProvider.LineStyle2;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                // Every markup supporting LineStyle is edited, with no check for whether it
                // already has this style.
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.LineStyle) == (long)AnnotationPropertyEnu.LineStyle)
                {
                    oMarkup.Edit();

                    oMarkup.SetLineStyle(oLineStyleItem.LineStyle);

                    // Since many annotation effects changing borderStyle depend on a borderWidth being non-zero, ensure that it has a value.
                    if (!oMarkup.IsGrouped && oMarkup.BorderWidth == 0)
                    {
                        // Grouped markups keep a zero width; only ungrouped ones are raised to 1.
                        oMarkup.BorderWidth = 1f;
                    }
                    oMarkup.Rebuild();
                }
            }
            // Analytics are logged once for the whole selection, after all styles are applied.
            LogAnalyticsMultiSelectedMarkupsLineStyleChange(pAnnotations, pProvider);
        }



        private void UpdateCloudSize(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            // The cloud intensity comes from the style item the provider currently holds, read as
            // a built-in style.
            LineStyleBuiltIn pLineStyle = pProvider.LineStyle2.LineStyle as LineStyleBuiltIn;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.LineStyle) == (long)AnnotationPropertyEnu.LineStyle)
                {
                    oMarkup.Edit();

                    // Every supporting markup is edited and rebuilt, whether or not its intensity
                    // differs.
                    oMarkup.BorderEffectIntensity = pLineStyle.CloudIntensity;

                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateCloudInvert(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            LineStyleBuiltIn pLineStyle = pProvider.LineStyle2.LineStyle as LineStyleBuiltIn;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.LineStyle) == (long)AnnotationPropertyEnu.LineStyle)
                {
                    oMarkup.Edit();

                    // As with cloud size, the inverted flag is written to every supporting markup
                    // without comparing.
                    oMarkup.BorderEffectInverted = pLineStyle.CloudInverted;

                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateLineStart(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            LineEndEnum lineStart = pProvider.LineStart;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LineStart) == (long)AnnotationPropertyEnu.LineStart)
                {
                    // Only straight lines and polylines have a start end here; other annotations
                    // reporting the flag are passed over.
                    if (oAnnotation is AnnotationLine)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationLine;
                        if (oAnnotationLine.StartLine != lineStart)
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.StartLine = lineStart;
                            oAnnotationLine.Rebuild();
                        }
                    }
                    else if (oAnnotation is AnnotationPolyline)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationPolyline;
                        if (oAnnotationLine.StartLine != lineStart)
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.StartLine = lineStart;
                            oAnnotationLine.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateLineEnd(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            LineEndEnum lineEnd = pProvider.LineEnd;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LineEnd) == (long)AnnotationPropertyEnu.LineEnd)
                {
                    if (oAnnotation is AnnotationLine)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationLine;
                        if (oAnnotationLine.EndLine != lineEnd)
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.EndLine = lineEnd;
                            oAnnotationLine.Rebuild();
                        }
                    }
                    else if (oAnnotation is AnnotationPolyline)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationPolyline;
                        if (oAnnotationLine.EndLine != lineEnd)
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.EndLine = lineEnd;
                            oAnnotationLine.Rebuild();
                        }
                    }
                    else if (oAnnotation is AnnotationFreeText)
                    {
                        // Free text carries a line end but no line start, so the end list covers
                        // three types.
                        var ft = oAnnotation as AnnotationFreeText;
                        if (ft.LineEnd != lineEnd)
                        {
                            ft.Edit();
                            ft.LineEnd = lineEnd;
                            ft.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateLineStartScale(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float oLineStartScale = pProvider.LineStartScale;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LineStartScale) == (long)AnnotationPropertyEnu.LineStartScale)
                {
                    if (oAnnotation is AnnotationLine)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationLine;
                        // Scales are compared with BBMath.Equals, so values it treats as equal
                        // leave the line untouched.
                        if (!BBMath.Equals(oLineStartScale, oAnnotationLine.StartLineScale))
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.StartLineScale = oLineStartScale;
                            oAnnotationLine.Rebuild();
                        }
                    }
                    else if (oAnnotation is AnnotationPolyline)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationPolyline;
                        if (!BBMath.Equals(oLineStartScale, oAnnotationLine.StartLineScale))
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.StartLineScale = oLineStartScale;
                            oAnnotationLine.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateLineEndScale(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float oLineEndScale = pProvider.LineEndScale;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LineEndScale) == (long)AnnotationPropertyEnu.LineEndScale)
                {
                    if (oAnnotation is AnnotationLine)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationLine;
                        if (!BBMath.Equals(oLineEndScale, oAnnotationLine.EndLineScale))
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.EndLineScale = oLineEndScale;
                            oAnnotationLine.Rebuild();
                        }
                    }
                    else if (oAnnotation is AnnotationPolyline)
                    {
                        var oAnnotationLine = oAnnotation as AnnotationPolyline;
                        if (!BBMath.Equals(oLineEndScale, oAnnotationLine.EndLineScale))
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.EndLineScale = oLineEndScale;
                            oAnnotationLine.Rebuild();
                        }
                    }
                    else if (oAnnotation is AnnotationFreeText)
                    {
                        // Free text takes an end scale but has no start scale in
                        // UpdateLineStartScale.
                        var oAnnotationLine = oAnnotation as AnnotationFreeText;
                        if (!BBMath.Equals(oLineEndScale, oAnnotationLine.LineEndScale))
                        {
                            oAnnotationLine.Edit();
                            oAnnotationLine.LineEndScale = oLineEndScale;
                            oAnnotationLine.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateHatchPattern(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            var oNewHatchPatern = pProvider.HatchPattern;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.HatchPattern) == (long)AnnotationPropertyEnu.HatchPattern)
                {
                    var oShape = oAnnotation as AnnotationShapeBase;
                    // A shape must both report the flag and support hatch patterns.
                    if (oShape != null &&
                        oShape.SupportsHatchPatterns)
                    {
                        oShape.Edit();
                        // A null pattern from the provider means no hatch, so the shape's hatch is
                        // cleared.
                        if (oNewHatchPatern == null)
                        {
                            oShape.ClearHatchPattern();
                        }
                        else
                        {
                            oShape.SetHatchPattern(oNewHatchPatern);
                        }
                        oShape.Rebuild();
                    }
                }
            }
        }

        private void UpdateHatchColor(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            BBColor oNewColor = pProvider.HatchColor.ToBBColor();
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.HatchColor) == (long)AnnotationPropertyEnu.HatchColor)
                {
                    var oMarkup = oAnnotation as AnnotationShapeBase;
                    // Only shapes that already have a hatch are changed; picking a hatch colour
                    // never adds a hatch.
                    if (oMarkup != null &&
                        oMarkup.SupportsHatchPatterns &&
                        oMarkup.HasHatchPattern)
                    {
                        // Colours are compared as ARGB integers, so colours with the same four
                        // channels count as equal.
                        if (oMarkup.HatchColor.ToArgb() != oNewColor.ToArgb())
                        {
                            // The current pattern is found again by name so it can be reapplied
                            // with the new colour. If no loaded or loadable set holds that name,
                            // nothing changes, not even the colour.
                            HatchPattern oHatchPattern = null;
                            foreach (var oHatchSet in Revu.Application.HatchSetManager)
                            {
                                if (!oHatchSet.Loaded)
                                {
                                    oHatchSet.Load();
                                }
                                foreach (var pHatchPattern in oHatchSet)
                                {
                                    if (pHatchPattern.Name == oMarkup.HatchName)
                                    {
                                        oHatchPattern = pHatchPattern;
                                        break;
                                    }
                                }
                                if (oHatchPattern != null)
                                {
                                    break;
                                }
                            }
                            if (oHatchPattern != null)
                            {
                                oMarkup.Edit();
                                oMarkup.HatchColor = oNewColor;
                                oMarkup.SetHatchPattern(oHatchPattern);
                                oMarkup.Rebuild();
                            }
                        }
                    }
                }
            }
        }

        private void UpdateHatchScale(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewScale = pProvider.HatchScale;
            foreach (var oAnnotation in pAnnotations)
            {
                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.HatchScale) == (long)AnnotationPropertyEnu.HatchScale)
                {
                    var oMarkup = oAnnotation as AnnotationShapeBase;
                    if (oMarkup != null &&
                        oMarkup.SupportsHatchPatterns &&
                        oMarkup.HasHatchPattern)
                    {
                        // Same lookup and reapply as for hatch colour, with the scale compared by
                        // BBMath.Equals.
                        if (!BBMath.Equals(oMarkup.HatchScale, fNewScale))
                        {
                            HatchPattern oHatchPattern = null;
                            foreach (var oHatchSet in Revu.Application.HatchSetManager)
                            {
                                if (!oHatchSet.Loaded)
                                {
                                    oHatchSet.Load();
                                }
                                foreach (var pHatchPattern in oHatchSet)
                                {
                                    if (pHatchPattern.Name == oMarkup.HatchName)
                                    {
                                        oHatchPattern = pHatchPattern;
                                        break;
                                    }
                                }
                                if (oHatchPattern != null)
                                {
                                    break;
                                }
                            }
                            if (oHatchPattern != null)
                            {
                                oMarkup.Edit();
                                oMarkup.HatchScale = fNewScale;
                                oMarkup.SetHatchPattern(oHatchPattern);
                                oMarkup.Rebuild();
                            }
                        }
                    }
                }
            }
        }

        private void UpdateFont(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            AFontItem oFontItem = pProvider.FontItem;
            // A null font item from the provider leaves every annotation unchanged.
            if (oFontItem != null)
            {
                foreach (var oAnnotation in pAnnotations)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.Font) == (long)AnnotationPropertyEnu.Font)
                    {
                        oMarkup.Edit();
                        // The font goes in through the rich text style. Every supporting markup is
                        // edited, with no check for the same font.
                        oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, oFontItem);
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateFontStyle(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            Standard14.FontStyleEnu eFontStyle = pProvider.FontStyle;
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                // Style, subscript and superscript are all gated on the general Font flag, while
                // underline and strike-through have flags of their own.
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.Font) == (long)AnnotationPropertyEnu.Font)
                {
                    oMarkup.Edit();
                    oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, eFontStyle);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateFontSize(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fFontSize = pProvider.FontSize;
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                if (oMarkup != null)
                {
                    // The AutoFontSize flag is taken to mean free text, and such markups with
                    // autosize on are skipped.
                    if (oMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize) &&
                        ((oMarkup as AnnotationFreeText).AutosizeText))
                    {
                        // Do not update the font size for an annotation that can autosize and has autosize turned on
                        continue;
                    }

                    if (((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.FontSize) == (long)AnnotationPropertyEnu.FontSize)
                    {
                        oMarkup.Edit();
                        // With the autosize preference on, grouped free text has its box autosized
                        // before the new size is set.
                        if (APreferences.Keg.AutoSizeFreeText)
                        {
                            if (oMarkup.IsGrouped && oMarkup is AnnotationFreeText)
                            {
                                (oMarkup as AnnotationFreeText).AutosizeTextBox();
                            }
                        }
                        oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, fFontSize);
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateFontAutoSize(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool autosizeFreeText = pProvider.FontSizeAuto;
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                if (oMarkup != null)
                {
                    // The flag is again taken to mean free text, and only a change of the setting
                    // leads to an edit.
                    if (oMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize))
                    {
                        var pFreetext = oMarkup as AnnotationFreeText;
                        if (pFreetext.AutosizeText != autosizeFreeText)
                        {
                            pFreetext.Edit();
                            pFreetext.AutosizeText = autosizeFreeText;
                            pFreetext.Rebuild();
                        }
                    }
                }
            }
        }

        private void UpdateFontAlignment(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            HorizontalAlignmentEnum eFontAlignment = pProvider.FontAlignment;
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;

                // Markups whose rich text is forced to centre justification ignore alignment
                // changes.
                if (oMarkup != null && !oMarkup.RichTextForceCenterJustify && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.FontAlignment) == (long)AnnotationPropertyEnu.FontAlignment)
                {
                    oMarkup.Edit();
                    oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, eFontAlignment);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateFontVAlignment(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            VerticalAlignmentEnum eFontAlignment = pProvider.FontVAlignment;
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;

                // Vertical alignment is written straight onto the rich text body rather than
                // through SetStyle, on every markup with the flag and without comparing.
                if (oMarkup != null && oMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontVAlignment))
                {
                    oMarkup.Edit();
                    oMarkup.RichText.Body.VJustification = eFontAlignment;
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateFontUnderline(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool bFontUnderline = pProvider.FontUnderline;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                // Every markup with the flag is edited and gets the same underline value, whatever
                // it had before.
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.FontUnderline) == (long)AnnotationPropertyEnu.FontUnderline)
                {
                    oMarkup.Edit();
                    oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, bFontUnderline);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateFontStrikeThrough(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool bFontUnderline = pProvider.FontStrikeThrough;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.FontStrikeThrough) == (long)AnnotationPropertyEnu.FontStrikeThrough)
                {
                    oMarkup.Edit();
                    oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, bFontUnderline);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateFontSubscript(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool bFontSubscript = pProvider.FontSubscript;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                // Gated on Font rather than a subscript flag, and applied without comparing.
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.Font) == (long)AnnotationPropertyEnu.Font)
                {
                    oMarkup.Edit();
                    oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Subscript, bFontSubscript);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateFontSuperscript(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool bFontSuperscript = pProvider.FontSuperscript;

            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                if (oMarkup != null && ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.Font) == (long)AnnotationPropertyEnu.Font)
                {
                    oMarkup.Edit();
                    oMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Superscript, bFontSuperscript);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateRotation(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewRotation = pProvider.Rotation;
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                // Group parents accept rotation even without the Rotation flag.
                if (oMarkup != null && (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.Rotation) == (long)AnnotationPropertyEnu.Rotation || oMarkup.IsGroupedParent))
                {
                    // Grouped children are skipped, and DisplayRotation is compared using
                    // BBMath.Equals.
                    if (!oMarkup.IsGroupedChild && !BBMath.Equals(fNewRotation, oMarkup.DisplayRotation))
                    {
                        oMarkup.Edit();
                        oMarkup.DisplayRotation = fNewRotation;
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateLayoutLocationX(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewLocation = pProvider.LayoutLocationX;
            // float.MaxValue from the provider means no location was entered, so nothing moves.
            if (fNewLocation != float.MaxValue)
            {
                // The entered value is in the current display units and is converted to points
                // once, before the loop.
                fNewLocation = Redline.Core.UnitsManager.ConvertUnitsToPoints(fNewLocation);

                foreach (var oAnnotation in pAnnotations)
                {
                    // Grouped children are skipped, while group parents are moved even without the
                    // LayoutLocation flag.
                    if ((oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).IsGroupedChild))
                    {
                        continue;
                    }
                    if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LayoutLocation) == (long)AnnotationPropertyEnu.LayoutLocation || oAnnotation.IsGroupedParent)
                    {
                        var loc = oAnnotation.LayoutLocation;
                        if (!BBMath.Equals(fNewLocation, loc.X))
                        {
                            // Only X changes; the current Y is kept. The point is set through
                            // LayoutLocation without any Edit or Rebuild call here.
                            oAnnotation.LayoutLocation = new BBPointF(fNewLocation, loc.Y);
                        }
                    }
                }
            }
        }

        private void UpdateLayoutLocationY(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewLocation = pProvider.LayoutLocationY;
            if (fNewLocation != float.MaxValue)
            {
                fNewLocation = Redline.Core.UnitsManager.ConvertUnitsToPoints(fNewLocation);

                foreach (var oAnnotation in pAnnotations)
                {
                    if ((oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).IsGroupedChild))
                    {
                        continue;
                    }

                    if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LayoutLocation) == (long)AnnotationPropertyEnu.LayoutLocation || oAnnotation.IsGroupedParent)
                    {
                        var oLocation = oAnnotation.LayoutLocation;
                        if (!BBMath.Equals(fNewLocation, oLocation.Y))
                        {
                            // Mirrors the X update: the current X is kept and only Y is replaced.
                            oAnnotation.LayoutLocation = new BBPointF(oLocation.X, fNewLocation);
                        }
                    }
                }
            }
        }

        private void UpdateLayoutSizeWidth(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            // Converted to points before the range check, so both limits apply in points whatever
            // the display units.
            float fNewSize = Redline.Core.UnitsManager.ConvertUnitsToPoints(pProvider.LayoutSizeWidth);
            // A converted width below MIN_DIMENSION_POINTS, or at or above MaxAnnotationDimension,
            // is ignored for the whole selection.
            if (fNewSize < MIN_DIMENSION_POINTS)
            {
                return;
            }
            if (fNewSize >= MaxAnnotationDimension)
            {
                return;
            }
            foreach (var oAnnotation in pAnnotations)
            {
                if (oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).IsGroupedChild)
                {
                    continue;
                }

                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LayoutSize) == (long)AnnotationPropertyEnu.LayoutSize || oAnnotation.IsGroupedParent)
                {
                    // Group parents keep their aspect ratio: width 100 and height 50 set to width
                    // 200 gives height 100.
                    if (oAnnotation.IsGroupedParent)
                    {
                        BBSizeF oSize = oAnnotation.LayoutSize;
                        if (!BBMath.Equals(fNewSize, oSize.Width))
                        {
                            float fHeight = fNewSize * oSize.Height / oSize.Width;
                            oAnnotation.LayoutSize = new BBSizeF(fNewSize, fHeight);
                        }
                    }
                    else
                    {
                        BBSizeF oSize = oAnnotation.LayoutSize;
                        if (!BBMath.Equals(fNewSize, oSize.Width))
                        {
                            // Other annotations change width only and keep their height.
                            oAnnotation.LayoutSize = new BBSizeF(fNewSize, oSize.Height);
                        }
                    }
                }
            }
        }

        private void UpdateLayoutSizeHeight(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewSize = Redline.Core.UnitsManager.ConvertUnitsToPoints(pProvider.LayoutSizeHeight);
            if (fNewSize < MIN_DIMENSION_POINTS)
            {
                return;
            }
            if (fNewSize >= MaxAnnotationDimension)
            {
                return;
            }
            foreach (var oAnnotation in pAnnotations)
            {
                if (oAnnotation is AnnotationMarkup && (oAnnotation as AnnotationMarkup).IsGroupedChild)
                {
                    continue;
                }

                if (((long)oAnnotation.SupportedProperties & (long)AnnotationPropertyEnu.LayoutSize) == (long)AnnotationPropertyEnu.LayoutSize || oAnnotation.IsGroupedParent)
                {
                    if (oAnnotation.IsGroupedParent)
                    {
                        BBSizeF oSize = oAnnotation.LayoutSize;
                        if (!BBMath.Equals(fNewSize, oSize.Height))
                        {
                            // Aspect ratio is kept the same way: height 50 and width 200 set to
                            // height 100 gives width 400.
                            float fWidth = fNewSize * oSize.Width / oSize.Height;
                            oAnnotation.LayoutSize = new BBSizeF(fWidth, fNewSize);
                        }
                    }
                    else
                    {
                        BBSizeF oSize = oAnnotation.LayoutSize;
                        if (!BBMath.Equals(fNewSize, oSize.Height))
                        {
                            oAnnotation.LayoutSize = new BBSizeF(oSize.Width, fNewSize);
                        }
                    }
                }
            }
        }

        private void UpdateCountStyle(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider, Annotation pPrimary)
        {
            // The provider's count style is converted to the count enum by value.
            MeasureCountStyleEnum eCountStyle = (MeasureCountStyleEnum)pProvider.CountStyle;
            // Requires the provider to be the count property panel, the only source of the custom
            // data; for any other provider the as-cast yields null and this access throws.
            string customData = (pProvider as AnnotationMeasureCountPropertyPanel).CountCustomData;
            PerformUpdateCountStyle(pAnnotations, eCountStyle, customData, pPrimary);
        }

        /// <summary>
        /// Standalone variant that opens its own batch on the first annotation's document and
        /// refreshes the view afterwards, so the list must not be empty.
        /// </summary>
        public void UpdateCountStyle(List<Annotation> pAnnotations, MeasureCountStyleEnum countStyle, string customData, Annotation pPrimary)
        {
            Redline.Core.BatchAnnotationManager.Begin(pAnnotations[0].Document, Resources.StrEditMarkups);
            PerformUpdateCountStyle(pAnnotations, countStyle, customData, pPrimary);
            Redline.Core.BatchAnnotationManager.End(pAnnotations[0].Document);
            Redline.Core.DoViewRefresh(pAnnotations[0].Document);

            return;
        }

        private void PerformUpdateCountStyle(List<Annotation> pAnnotations, MeasureCountStyleEnum countStyle, string customData, Annotation pPrimary)
        {
            foreach (Annotation oAnnotation in pAnnotations)
            {
                AnnotationMeasureCount oCount = oAnnotation as AnnotationMeasureCount;
                // Counts in another style get the new style, with rotation reset to zero. Counts
                // already in that style are still handled by the custom pass below.
                if (oCount != null && oCount.CountStyle != countStyle)
                {
                    oCount.Edit();
                    oCount.Rotation = 0F;
                    oCount.CountStyle = countStyle;
                    oCount.Rebuild();
                }
            }
            // Custom counts get the custom data while keeping their original props, and are then grouped again.
            if (countStyle == MeasureCountStyleEnum.Custom)
            {
                // The list is copied before ungrouping, so the loop and the regrouping below work
                // on the original selection.
                List<Annotation> oOldCounts = new List<Annotation>();
                oOldCounts.AddRange(pAnnotations);

                // if the primary annotation is grouped with anything, ungroup all
                if (pPrimary is AnnotationMarkup && (pPrimary as AnnotationMarkup).IsGrouped)
                {
                    (pPrimary as AnnotationMarkup).UngroupAnnotations();
                }
                foreach (Annotation oAnnotation in oOldCounts)
                {
                    AnnotationMeasureCount oPrimaryAnnotation = oAnnotation as AnnotationMeasureCount;
                    if (oPrimaryAnnotation != null)
                    {
                        // Each count's position, size, depth, measure and display settings are
                        // saved here and written back after SetData, so loading the custom data
                        // keeps them.
                        oPrimaryAnnotation.Edit();
                        BBPointF cpoint = oPrimaryAnnotation.Center;
                        float width = oPrimaryAnnotation.Width;
                        float height = oPrimaryAnnotation.Height;
                        float depth = oPrimaryAnnotation.Depth;
                        NumberFormatChain depthUnit = oPrimaryAnnotation.DepthUnit;
                        Measure m1 = oPrimaryAnnotation.Measure;
                        bool caption = oPrimaryAnnotation.Caption;
                        bool captionEx = oPrimaryAnnotation.CaptionEx;
                        bool showLabel = oPrimaryAnnotation.ShowLabel;
                        uint measurementTypes = oPrimaryAnnotation.MeasurementTypes;
                        string label = oPrimaryAnnotation.Label;
                        // Applies the custom data; the saved values restored below override
                        // anything it sets.
                        oPrimaryAnnotation.SetData(customData, false, false);
                        if (_inputManager.CurrentInteraction is MeasureCount)
                        {
                            // While the count tool is active, the temporary annotation points at
                            // each count in turn, so the last count in the list is the one left
                            // there.
                            Redline.Core.TempAnnotation = oPrimaryAnnotation;
                        }
                        oPrimaryAnnotation.Center = cpoint;
                        // NumCounts becomes the size of the whole list, so five selected counts
                        // each get 5.
                        oPrimaryAnnotation.NumCounts = oOldCounts.Count;
                        oPrimaryAnnotation.Width = width;
                        oPrimaryAnnotation.Height = height;
                        oPrimaryAnnotation.Depth = depth;
                        oPrimaryAnnotation.DepthUnit = depthUnit;
                        oPrimaryAnnotation.Measure = m1;
                        oPrimaryAnnotation.Caption = caption;
                        oPrimaryAnnotation.CaptionEx = captionEx;
                        oPrimaryAnnotation.ShowLabel = showLabel;
                        oPrimaryAnnotation.MeasurementTypes = measurementTypes;
                        oPrimaryAnnotation.Label = label;
                        // The measure text is reformatted only after every field is back, and then
                        // the count is rebuilt.
                        oPrimaryAnnotation.ReformatMeasure(false, false);
                        oPrimaryAnnotation.Rebuild();
                    }
                }
                // Everything in the copied list is grouped together again, including any non-count
                // annotations it held.
                Annotation.GroupAnnotations(oOldCounts);
            }
        }

        private void UpdateCountScale(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            float fNewScale = pProvider.CountScale;
            foreach (var oAnnotation in pAnnotations)
            {
                var oCount = oAnnotation as AnnotationMeasureCount;
                // Only count markups whose scale differs by BBMath.Equals are edited.
                if (oCount != null && !BBMath.Equals(oCount.Scale, fNewScale))
                {
                    oCount.Edit();
                    oCount.Scale = fNewScale;
                    oCount.Rebuild();
                }
            }
        }

        private void UpdateAuthor(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider, bool pGroupOnly, Annotation pPrimary)
        {
            string sNewAuthor = pProvider.Author;
            // In group-only mode only the primary markup's author changes; its children are not
            // walked.
            if (pGroupOnly)
            {
                AnnotationMarkup oMarkup = pPrimary as AnnotationMarkup;
                // Markups marked Reassigned keep their author in both modes.
                if (oMarkup != null && oMarkup.Title != sNewAuthor && oMarkup.Reassigned == false)
                {
                    oMarkup.Edit();
                    oMarkup.Title = sNewAuthor;
                    // A label that shows the Author column is reformatted so it reads the new
                    // name.
                    if (oMarkup.LabelReferencesColumn("Author"))
                    {
                        oMarkup.ReformatMeasure(false, false);
                    }
                    oMarkup.Rebuild();
                    return;
                }
            }
            else
            {
                foreach (var oAnnotation in pAnnotations)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null && oMarkup.Title != sNewAuthor && oMarkup.Reassigned == false)
                    {
                        oMarkup.Edit();
                        oMarkup.Title = sNewAuthor;
                        if (oMarkup.LabelReferencesColumn("Author"))
                        {
                            oMarkup.ReformatMeasure(false, false);
                        }
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateSubject(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider, bool pGroupOnly, Annotation pPrimary)
        {
            string sNewSubject = pProvider.Subject;
            if (pGroupOnly)
            {
                AnnotationMarkup oMarkup = pPrimary as AnnotationMarkup;
                if (oMarkup != null && oMarkup.Subject != sNewSubject)
                {
                    oMarkup.Edit();
                    // When a nesting node exists, the subject goes onto the node instead of the
                    // markup itself.
                    if (oMarkup.GroupNesting != null)
                    {
                        oMarkup.GroupNesting.NodeSubject = sNewSubject;
                    }
                    else
                    {
                        oMarkup.Subject = sNewSubject;
                    }
                    // With a count primary, every selected annotation also gets the subject, each
                    // with its own Edit and Rebuild. The foreach cast expects all of them to be
                    // counts.
                    if (oMarkup is AnnotationMeasureCount)
                    {
                        foreach (AnnotationMeasureCount oCount in pAnnotations)
                        {
                            oCount.Edit();
                            oCount.Subject = sNewSubject;
                            oCount.Rebuild();
                        }
                    }
                    if (oMarkup.LabelReferencesColumn("Subject"))
                    {
                        oMarkup.ReformatMeasure(false, false);
                    }

                    oMarkup.Rebuild();
                    return;
                }
            }
            else
            {
                foreach (var oAnnotation in pAnnotations)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    // Grouped markups first try to set the subject once, on their parent's nesting
                    // node.
                    if (oMarkup != null && oMarkup.IsGrouped)
                    {
                        // Only set subject on parent if all the annotations that 
                        // the parent governs are selected.
                        AnnotationMarkup pParentMarkup = null;
                        if (oMarkup.IsGroupedParent)
                        {
                            pParentMarkup = oMarkup;
                        }
                        else if (oMarkup.GroupParent != null)
                        {
                            pParentMarkup = oMarkup.GroupParent as AnnotationMarkup;
                        }

                        if (pParentMarkup != null)
                        {
                            bool bSetParent = true;

                            // bSetParent stays true only when every child of the parent is in the
                            // selection.
                            foreach (var oGroupChild in pParentMarkup.GetGroupChildren())
                            {
                                if (pAnnotations.Contains(oGroupChild) == false)
                                {
                                    bSetParent = false;
                                }
                            }
                            // For a parent with children A and B, selecting all three sets the
                            // node subject. With B unselected, each selected markup gets its own
                            // Subject instead.
                            if (bSetParent && pAnnotations.Contains(pParentMarkup))
                            {
                                if (pParentMarkup.GroupNesting != null)
                                {
                                    if (pParentMarkup.GroupNesting.NodeSubject != sNewSubject)
                                    {
                                        pParentMarkup.Edit();
                                        pParentMarkup.GroupNesting.NodeSubject = sNewSubject;
                                        pParentMarkup.Rebuild();
                                    }
                                    // Non-count markups covered by the node subject stop here.
                                    // Counts fall through and also get their own Subject.
                                    if (!(oMarkup is AnnotationMeasureCount))
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    // Reached by ungrouped markups, by grouped ones whose parent was not fully
                    // selected or has no nesting node, and by counts.
                    if (oMarkup != null && oMarkup.Subject != sNewSubject)
                    {
                        oMarkup.Edit();
                        oMarkup.Subject = sNewSubject;
                        if (oMarkup.LabelReferencesColumn("Subject"))
                        {
                            oMarkup.ReformatMeasure(false, false);
                        }
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateLabel(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider, bool pGroupOnly, Annotation pPrimary)
        {
            string sNewLabel = pProvider.Label;
            if (pGroupOnly)
            {
                AnnotationMarkup oMarkup = pPrimary as AnnotationMarkup;
                // Group-only mode sets the primary's label without a reformat, and only if it
                // supports Label and the value differs.
                if (oMarkup != null &&
                    ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.Label) == (long)AnnotationPropertyEnu.Label &&
                    oMarkup.Label != sNewLabel)
                {
                    oMarkup.Edit();
                    oMarkup.Label = sNewLabel;
                    oMarkup.Rebuild();
                    return;
                }
            }
            else
            {
                foreach (var oAnnotation in pAnnotations)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null &&
                        ((long)oMarkup.SupportedProperties & (long)AnnotationPropertyEnu.Label) == (long)AnnotationPropertyEnu.Label &&
                        oMarkup.Label != sNewLabel)
                    {
                        oMarkup.Edit();
                        oMarkup.Label = sNewLabel;
                        // Do an update of the Label references happens within here, so that all multi-selected annotation labels are updated.
                        oMarkup.ReformatMeasure(false, false);
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateComments(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider, bool pGroupOnly, Annotation pPrimary)
        {
            PDFRichText oRichText = pProvider.Comments;
            if (pGroupOnly)
            {
                AnnotationMarkup oMarkup = pPrimary as AnnotationMarkup;
                // Group-only mode acts only when the primary's RichText equals the provider's; it
                // then copies that text's flat form into the contents.
                if (oMarkup != null && oMarkup.RichText == oRichText)
                {
                    oMarkup.Edit();
                    oMarkup.UpdateContentsFromRichText(oRichText.GetFlatText());
                    oMarkup.Rebuild();
                    return;
                }
            }
            else
            {
                // The XML and the flat text are produced once and written to every markup, without
                // comparing with what each already has.
                string sNewXML = oRichText.SaveXML();
                string sNewContents = oRichText.GetFlatText();
                foreach (var oAnnotation in pAnnotations)
                {
                    var oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null)
                    {
                        oMarkup.Edit();
                        oMarkup.RichTextRaw = sNewXML;
                        oMarkup.Contents = sNewContents;
                        oMarkup.Rebuild();
                    }
                }
            }
        }

        private void UpdateLock(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool newState = pProvider.Lock;

            foreach (var oAnnotation in pAnnotations)
            {
                // Same rules as SetLock, but the state comes from the provider, and the batch and
                // refresh are left to UpdateAnnotations.
                if (!oAnnotation.ReadOnly && oAnnotation.Locked != newState)
                {
                    oAnnotation.Edit();
                    oAnnotation.Locked = newState;

                    AnnotationMarkup oMarkup = oAnnotation as AnnotationMarkup;
                    if (oMarkup != null && oMarkup.LabelReferencesColumn("Lock"))
                    {
                        oAnnotation.ReformatMeasure(false, false);
                    }

                    oAnnotation.Rebuild();
                }
            }
        }

        private void UpdateMeasurementTypes(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            foreach (var oAnnotation in pAnnotations)
            {
                var oMarkup = oAnnotation as AnnotationMarkup;
                // Every measurement markup is edited, and its measure text is reformatted so it
                // shows the chosen types.
                if (oMarkup != null && oMarkup.IsMeasure)
                {
                    oMarkup.Edit();
                    oMarkup.MeasurementTypes = pProvider.MeasurementTypes;
                    oMarkup.ReformatMeasure(false, false);
                    oMarkup.Rebuild();
                }
            }
        }

        private void UpdateShowSegmentText(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            foreach (Annotation pAnnotation in pAnnotations)
            {
                AnnotationMeasurePerimeter pMeasurement = pAnnotation as AnnotationMeasurePerimeter;
                AnnotationMeasureArea pAreaMeasure = pAnnotation as AnnotationMeasureArea;

                // Perimeter and area measures are the only types handled. Each one is edited and
                // reformatted without comparing.
                if (pMeasurement != null || pAreaMeasure != null)
                {
                    pAnnotation.Edit();
                    if (pMeasurement != null)
                    {
                        pMeasurement.ShowSegmentValues = pProvider.ShowSegmentValues;
                    }
                    else if (pAreaMeasure != null)
                    {
                        pAreaMeasure.ShowSegmentValues = pProvider.ShowSegmentValues;
                    }
                    pAnnotation.ReformatMeasure(false, false);
                    pAnnotation.Rebuild();
                }
            }
        }

        private void UpdateAlignOnSegment(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            foreach (Annotation pAnnotation in pAnnotations)
            {
                AnnotationMeasurePerimeter pMeasurement = pAnnotation as AnnotationMeasurePerimeter;
                AnnotationMeasureArea pAreaMeasure = pAnnotation as AnnotationMeasureArea;

                // Same two types and the same unconditional edit as in UpdateShowSegmentText.
                if (pMeasurement != null || pAreaMeasure != null)
                {
                    pAnnotation.Edit();
                    if (pMeasurement != null)
                    {
                        pMeasurement.AlignOnSegment = pProvider.AlignOnSegment;
                    }
                    else if (pAreaMeasure != null)
                    {
                        pAreaMeasure.AlignOnSegment = pProvider.AlignOnSegment;
                    }
                    pAnnotation.ReformatMeasure(false, false);
                    pAnnotation.Rebuild();
                }
            }
        }

        /// <summary>
        /// Sets whether the caption is shown on the annotations that support one.
        /// </summary>
        /// <param name="pAnnotations"></param>
        /// <param name="pProvider"></param>
        private void UpdateShowCaption(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            bool bShowCaption = pProvider.ShowCaption;

            foreach (var oAnnotation in pAnnotations)
            {
                AnnotationLine pLine = oAnnotation as AnnotationLine;
                // Lines must also report ShowCaption support; the measurement types below are
                // matched on type alone.
                if ((pLine != null) && (pLine.SupportedProperties.HasFlag(AnnotationPropertyEnu.ShowCaption)) && (pLine.Caption != bShowCaption))
                {
                    pLine.Edit();
                    pLine.Caption = bShowCaption;
                    pLine.Rebuild();
                    // Each annotation is handled by the first matching type only. A line that
                    // already has the value falls through to the later checks.
                    continue;
                }

                AnnotationMeasurePerimeter pMeasurePerimeter = oAnnotation as AnnotationMeasurePerimeter;
                if ((pMeasurePerimeter != null) && (pMeasurePerimeter.Caption != bShowCaption))
                {
                    pMeasurePerimeter.Edit();
                    pMeasurePerimeter.Caption = bShowCaption;
                    pMeasurePerimeter.Rebuild();
                    continue;
                }

                AnnotationMeasureAngle pMeasureAngle = oAnnotation as AnnotationMeasureAngle;
                if ((pMeasureAngle != null) && (pMeasureAngle.Caption != bShowCaption))
                {
                    pMeasureAngle.Edit();
                    pMeasureAngle.Caption = bShowCaption;
                    pMeasureAngle.Rebuild();
                    continue;
                }

                AnnotationMeasureArea pMeasureArea = oAnnotation as AnnotationMeasureArea;
                if ((pMeasureArea != null) && (pMeasureArea.Caption != bShowCaption))
                {
                    pMeasureArea.Edit();
                    pMeasureArea.Caption = bShowCaption;
                    pMeasureArea.Rebuild();
                    continue;
                }

                AnnotationMeasureRadius pMeasureRadius = oAnnotation as AnnotationMeasureRadius;
                if ((pMeasureRadius != null) && (pMeasureRadius.Caption != bShowCaption))
                {
                    pMeasureRadius.Edit();
                    pMeasureRadius.Caption = bShowCaption;
                    pMeasureRadius.Rebuild();
                    continue;
                }

                AnnotationMeasureDiameter pMeasureDiameter = oAnnotation as AnnotationMeasureDiameter;
                if ((pMeasureDiameter != null) && (pMeasureDiameter.Caption != bShowCaption))
                {
                    pMeasureDiameter.Edit();
                    pMeasureDiameter.Caption = bShowCaption;
                    pMeasureDiameter.Rebuild();
                    continue;
                }

                AnnotationMeasureCount pMeasureCount = oAnnotation as AnnotationMeasureCount;
                if ((pMeasureCount != null) && (pMeasureCount.Caption != bShowCaption))
                {
                    pMeasureCount.Edit();
                    pMeasureCount.Caption = bShowCaption;
                    pMeasureCount.Rebuild();
                    continue;
                }
            }
        }


        /// <summary>
        /// Does the actual changing of the blend mode of annotations.
        /// </summary>
        /// <param name="pAnnotations"></param>
        /// <param name="pProvider"></param>
        private void UpdateBlendMode(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            // The provider offers a single switch: true means Multiply and false means Normal.
            GraphicsUtil.BlendModeEnum newBlendMode = pProvider.BlendMode ? GraphicsUtil.BlendModeEnum.Multiply : GraphicsUtil.BlendModeEnum.Normal;
            foreach (var oAnnotation in pAnnotations)
            {
                var pAnnotationShape = oAnnotation as AnnotationShapeBase;
                // Shapes also need the BlendMode flag, while lines and ink below are matched on
                // type alone.
                if ((pAnnotationShape != null) && (pAnnotationShape.BlendMode != newBlendMode) && ((long)pAnnotationShape.SupportedProperties & (long)AnnotationPropertyEnu.BlendMode) == (long)AnnotationPropertyEnu.BlendMode)
                {
                    pAnnotationShape.Edit();
                    pAnnotationShape.BlendMode = newBlendMode;
                    pAnnotationShape.Rebuild();
                }

                // The three checks are independent, so an annotation matching more than one of
                // these types is set by each of them.
                var pAnnotationLine = oAnnotation as AnnotationLine;
                if ((pAnnotationLine != null) && (pAnnotationLine.BlendMode != newBlendMode))
                {
                    pAnnotationLine.Edit();
                    pAnnotationLine.BlendMode = newBlendMode;
                    pAnnotationLine.Rebuild();
                }

                var pAnnotationInk = oAnnotation as AnnotationInk;
                if ((pAnnotationInk != null) && (pAnnotationInk.BlendMode != newBlendMode))
                {
                    pAnnotationInk.Edit();
                    pAnnotationInk.BlendMode = newBlendMode;
                    pAnnotationInk.Rebuild();
                }
            }
        }
        #endregion // Update

        #region Dropdown Init

        /// <summary>
        /// The built-in plain and dashed line styles the markup property panels' style box offers to
        /// every markup; the dash patterns are those of the engine's fixed dash styles, Dashed 6 a dot.
        /// </summary>
        internal static readonly LineStyleItem2[] m_oLineStyleArrayINK = new LineStyleItem2[]
        {
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_SOLID, Core.Localization.CoreLoc.Translated.StrLineStyleSolid, null, -1f)),
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED1, Core.Localization.CoreLoc.Translated.StrLineStyleDashed1, new float[] { 3, 3 }, -1f)),
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED2, Core.Localization.CoreLoc.Translated.StrLineStyleDashed2, new float[] { 2, 2 }, -1f)),
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED3, Core.Localization.CoreLoc.Translated.StrLineStyleDashed3, new float[] { 2, 1 }, -1f)),
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED4, Core.Localization.CoreLoc.Translated.StrLineStyleDashed4, new float[] { 3, 5 }, -1f)),
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED5, Core.Localization.CoreLoc.Translated.StrLineStyleDashed5, new float[] { 2, 3 }, -1f)),
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_DASHED6, Core.Localization.CoreLoc.Translated.StrLineStyleDashed6, new float[] { 1, 1 }, -1f))
        };

        /// <summary>
        /// The built-in cloud line style, offered after the plain ones to the markups that take a line
        /// effect.
        /// </summary>
        internal static readonly LineStyleItem2[] m_oLineStyleCloudyArray = new LineStyleItem2[]
        {
            new LineStyleItem2(new LineStyleBuiltIn(LineStyleBuiltIn.KEY_CLOUD1, Core.Localization.CoreLoc.Translated.StrCloud, null, 1f))
        };

        internal static void PopulateLineEndCombos(System.Windows.Forms.ComboBox pComboBox, bool pStart, bool pAddOpenArrow, bool pAddClosedArrow)
        {
            // The entitlement service decides which line ends beyond None are offered.
            Core.Entitlement.IEntitlementService pEntitlementService = Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService();

            // Some line ends are never shown.  Except, if they *are* the current value of the markup, they should be.
            // Case 92247 - A Rev 12 file had these values erroniously set on part of the document...

            pComboBox.Items.Clear();
            // None is always offered first.
            pComboBox.Items.Add(new LineEndItem(LineEndEnum.None, pStart));
            // Open and closed arrows appear when the caller asks for them or the markup properties
            // feature is enabled. The caller's flags never add any other end.
            if (pAddOpenArrow || pEntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
            {
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.OpenArrow, pStart));
            }
            if (pAddClosedArrow || pEntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
            {
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.ClosedArrow, pStart));
            }

            // Only show the rest of the line ends if the user has the proper entitlements.
            if (pEntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
            {
                // With the feature enabled, the remaining seven ends follow the arrows in this
                // fixed order.
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.Diamond, pStart));
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.Circle, pStart));
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.Square, pStart));

                // R19: Case 108744 - Added Triangle (reverse arrow)
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.Triangle, pStart));
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.ROpenArrow, pStart));
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.RClosedArrow, pStart));
                pComboBox.Items.Add(new LineEndItem(LineEndEnum.Slash, pStart));
            }
        }

        /// <summary>
        /// Maps each registered scale combo to the callback its changes are forwarded to. Being
        /// static, it is shared by every panel, and Dictionary.Add throws if the same combo is
        /// registered twice.
        /// </summary>
        private static Dictionary<System.Windows.Forms.ComboBox, System.EventHandler> s_oLineEndComboEventCache = new Dictionary<System.Windows.Forms.ComboBox, System.EventHandler>();

        internal static void RegisterLineEndScaleCombo(System.Windows.Forms.ComboBox pComboBox, System.EventHandler pValueChanged)
        {
            // Index 0 is the localised Auto entry, which GetLineEndScale reads as 0. The rest are
            // percentages that read back as fractions, 125% giving 1.25.
            pComboBox.Items.Clear();
            pComboBox.Items.Add(Core.Localization.CoreLoc.Translated.StrAuto);
            pComboBox.Items.Add("25%");
            pComboBox.Items.Add("50%");
            pComboBox.Items.Add("75%");
            pComboBox.Items.Add("100%");
            pComboBox.Items.Add("125%");
            pComboBox.Items.Add("150%");
            pComboBox.Items.Add("200%");
            pComboBox.Items.Add("400%");

            // Every registered combo shares these static handlers, which find that combo's
            // callback in the table.
            pComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(LineEndScale_KeyPressHandler);
            pComboBox.KeyUp += new System.Windows.Forms.KeyEventHandler(LineEndScale_KeyUpHandler);
            pComboBox.SelectedIndexChanged += LineEndScale_SelectedIndexChanged;

            s_oLineEndComboEventCache.Add(pComboBox, pValueChanged);
        }

        internal static void SetLineEndScale(System.Windows.Forms.ComboBox pComboBox, float? pScale)
        {
            // A null scale shows an empty box.
            if (pScale == null)
            {
                pComboBox.Text = string.Empty;
                return;
            }

            // Zero shows Auto, the same entry that GetLineEndScale turns back into 0.
            if (BBMath.IsZero(pScale.Value))
            {
                pComboBox.Text = Core.Localization.CoreLoc.Translated.StrAuto;
                return;
            }
            float tScaled = pScale.Value * 100;

            string formattedText = null; // Never reach this point with tScaled == 0 so don't have to check for that        
            // Whole percentages show without decimals, in the current culture: 0.5 gives 50%,
            // while 0.333 gives 33.30%.
            if (BBMath.IsZero(tScaled - (float)Math.Round(tScaled)))
            {
                formattedText = tScaled.ToString("0") + "%";
            }
            else
            {
                formattedText = tScaled.ToString("0.00") + "%";
            }

            pComboBox.Text = formattedText;
        }

        internal static float GetLineEndScale(System.Windows.Forms.ComboBox pComboBox)
        {
            string text = pComboBox.Text;
            // The percent sign is stripped before both the Auto comparison and parsing.
            text = text.Replace("%", "");

            if (text == Core.Localization.CoreLoc.Translated.StrAuto)
            {
                return 0.0f;
            }

            float scale;
            // Text that does not parse, an empty box included, gives 0, the same as Auto.
            if (!float.TryParse(text, out scale))
            {
                return 0.0f;
            }

            // For example, 75 typed without a sign also gives 0.75.
            return scale / 100F;
        }

        private static void LineEndScale_KeyPressHandler(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Backspace, character 8, is always let through.
            if (e.KeyChar == 8)
            {
                return;
            }

            var comboBox = sender as System.Windows.Forms.ComboBox;
            // Check the current decimal separator so we add it properly
            string separator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            // Falls back to a period if the culture reports an empty separator.
            char decimalChar = '.';

            if (separator.Length > 0)
            {
                decimalChar = separator[0];
            }

            // The separator is accepted only while the text does not yet contain one.
            if (e.KeyChar == decimalChar && comboBox.Text.Contains(separator) == false)
            {
                return;
            }

            // Any other character that is not a digit is swallowed, including the percent sign and
            // a second separator.
            if (!Char.IsDigit(e.KeyChar))
            {
                e.Handled = true; // Swallow the event if it isn't going to be handled
            }
        }

        private static void LineEndScale_KeyUpHandler(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Return normalises the typed text and then notifies the registered callback.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                System.EventHandler callback;
                var comboBox = sender as System.Windows.Forms.ComboBox;
                System.Text.StringBuilder newText = new System.Text.StringBuilder();
                bool foundNumber = false;
                int foundPeriods = 0;

                // Keeps the first number in the text: leading non-digits are skipped, then digits
                // and at most one period are kept until any other character. x250.5%y keeps 250.5.
                foreach (var curChar in comboBox.Text)
                {
                    if (Char.IsDigit(curChar) && (foundNumber == false))
                    {
                        foundNumber = true;
                        newText.Append(curChar);
                    }
                    else if (foundNumber)
                    {
                        if (Char.IsDigit(curChar))
                        {
                            newText.Append(curChar);
                        }
                        else if (curChar == '.' && foundPeriods == 0)
                        {
                            newText.Append(curChar);
                            foundPeriods = 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // Need to clamp this value -> Min 10%, Max 1000% so we don't run into precision issues
                float val;
                if (float.TryParse(newText.ToString(), out val))
                {
                    // A typed 5 becomes 10 and shows 10%, while 250.5 stays within range and shows
                    // 250.50%.
                    if (val < 10f) val = 10f;
                    if (val > 1000f) val = 1000f;
                    SetLineEndScale(comboBox, val / 100F);
                }

                // The callback runs even when no number was found, and the text is then left as
                // typed.
                if (s_oLineEndComboEventCache.TryGetValue(comboBox as System.Windows.Forms.ComboBox, out callback))
                {
                    callback(sender, e);
                }

            }
        }

        private static void LineEndScale_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.EventHandler pCallback;

            // Picking an entry from the list forwards straight to the callback, without
            // normalising the text.
            if (s_oLineEndComboEventCache.TryGetValue(sender as System.Windows.Forms.ComboBox, out pCallback))
            {
                pCallback(sender, e);
            }
        }

        public static void PopulateLineEndDropdowns(StyleDropDown pDropDown, bool pStart)
        {
            // Unlike PopulateLineEndCombos, this list applies no entitlement check and always
            // holds all ten ends.
            pDropDown.Clear();

            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.None, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.OpenArrow, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.ClosedArrow, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.Diamond, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.Circle, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.Square, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.Triangle, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.ROpenArrow, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.RClosedArrow, pStart));
            pDropDown.Add(new LineEndItem(Types.Core.Enums.LineEndEnum.Slash, pStart));
        }

        internal static LineStyleItem2 MatchStyleItem2(StyleDropDown pStyleDropDown, Annotation pAnn)
        {
            // A null pattern and an intensity of -1 describe a plain border that is not cloudy.
            // They are replaced below only for dashed or cloudy borders.
            float[] oBorderPattern = null;
            float oBorderEffectIntensity = -1f;

            string sLineStyleName = null;
            // Only shapes and lines can name a line style; any other annotation is matched as
            // built-in.
            AnnotationShapeBase pAnnotationShapeBase = pAnn as AnnotationShapeBase;
            if (pAnnotationShapeBase != null)
            {
                sLineStyleName = pAnnotationShapeBase.LineStyleName;
            }
            else
            {
                AnnotationLine pAnnotationLine = pAnn as AnnotationLine;
                if (pAnnotationLine != null)
                {
                    sLineStyleName = pAnnotationLine.LineStyleName;
                }
            }

            // This means BuiltIn..
            if (string.IsNullOrEmpty(sLineStyleName))
            {
                Annotation.BorderStyleEnu borderStyle = pAnn.BorderStyle;
                // A dashed border is matched by its dash pattern and a cloudy one by its
                // intensity; if both hold, dashed is used.
                if (borderStyle == Annotation.BorderStyleEnu.Dashed)
                {
                    oBorderPattern = pAnn.BorderPattern;
                }
                else if (pAnn.BorderEffect == Annotation.BorderEffectEnum.Cloudy)
                {
                    oBorderEffectIntensity = pAnn.BorderEffectIntensity;
                }

                // The first built-in entry whose Match accepts this pattern and intensity is
                // returned.
                for (int i = 0; i < pStyleDropDown.Count; i++)
                {
                    LineStyleItem2 item = pStyleDropDown.At(i) as LineStyleItem2;

                    LineStyleBuiltIn lineStyle = item.LineStyle as LineStyleBuiltIn;
                    if (lineStyle != null)
                    {
                        if (lineStyle.Match(oBorderPattern, oBorderEffectIntensity))
                        {
                            return item;
                        }
                    }
                }
            }
            else // this means the markup has a line style
            {
                // A named style matches only custom entries, by exact name.
                for (int i = 0; i < pStyleDropDown.Count; i++)
                {
                    LineStyleItem2 item = pStyleDropDown.At(i) as LineStyleItem2;

                    LineStyleCustom lineStyle = item.LineStyle as LineStyleCustom;
                    if (lineStyle != null)
                    {
                        if (lineStyle.Name == sLineStyleName)
                        {
                            return item;
                        }
                    }
                }
            }

            // Null when no entry matches, for example a custom style name that is not in the list.
            return null;
        }

        /// <summary>
        /// Same matching as the StyleDropDown overload, but over the items of a Windows Forms combo
        /// box.
        /// </summary>
        internal static LineStyleItem2 MatchStyleItem2(System.Windows.Forms.ComboBox pComboBox, Annotation pAnn)
        {
            float[] oBorderPattern = null;
            float oBorderEffectIntensity = -1f;

            string sLineStyleName = null;
            AnnotationShapeBase pAnnotationShapeBase = pAnn as AnnotationShapeBase;
            if (pAnnotationShapeBase != null)
            {
                sLineStyleName = pAnnotationShapeBase.LineStyleName;
            }
            else
            {
                AnnotationLine pAnnotationLine = pAnn as AnnotationLine;
                if (pAnnotationLine != null)
                {
                    sLineStyleName = pAnnotationLine.LineStyleName;
                }
            }

            // This means BuiltIn..
            if (string.IsNullOrEmpty(sLineStyleName))
            {
                Annotation.BorderStyleEnu borderStyle = pAnn.BorderStyle;
                if (borderStyle == Annotation.BorderStyleEnu.Dashed)
                {
                    oBorderPattern = pAnn.BorderPattern;
                }
                else if (pAnn.BorderEffect == Annotation.BorderEffectEnum.Cloudy)
                {
                    oBorderEffectIntensity = pAnn.BorderEffectIntensity;
                }

                for (int i = 0; i < pComboBox.Items.Count; i++)
                {
                    LineStyleItem2 item = pComboBox.Items[i] as LineStyleItem2;

                    LineStyleBuiltIn lineStyle = item.LineStyle as LineStyleBuiltIn;
                    if (lineStyle != null)
                    {
                        if (lineStyle.Match(oBorderPattern, oBorderEffectIntensity))
                        {
                            return item;
                        }
                    }
                }
            }
            else // this means the markup has a line style
            {
                for (int i = 0; i < pComboBox.Items.Count; i++)
                {
                    LineStyleItem2 item = pComboBox.Items[i] as LineStyleItem2;

                    LineStyleCustom lineStyle = item.LineStyle as LineStyleCustom;
                    if (lineStyle != null)
                    {
                        if (lineStyle.Name == sLineStyleName)
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        #endregion // Dropdown Init


        #region Update Helpers

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise the lengths and then every element
        /// must match exactly, so {3, 3} equals {3, 3} but not {3, 3, 3} or {3, 2}.
        /// </summary>
        protected static bool CompareDashArray(float[] pArray1, float[] pArray2)
        {
            if (pArray1 == null && pArray2 == null)
            {
                return true;
            }
            else if (pArray1 == null || pArray2 == null)
            {
                return false;
            }
            else if (pArray1.Length != pArray2.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < pArray1.Length; i++)
                {
                    if (pArray1[i] != pArray2[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion // Update Helpers

        private static void LogAnalyticsMultiSelectedMarkupsLineStyleChange(List<Annotation> pAnnotations, IAnnotationPropertyProvider pProvider)
        {
            // Passes only markups that support the chosen style, each mapped by key to its model
            // in the active document, together with the style and the source name Panel. With no
            // active context a mapped entry is null, and the lazy sequence runs only when the
            // helper enumerates it.
            MultiSelectMarkupLineStyleChangeAnalyticsHelper.LogMultiSelectLineStyleChange(
                pAnnotations.Where(m =>
                    m is AnnotationMarkup &&
                    (m as AnnotationMarkup).SupportsLineStyle(pProvider.LineStyle2.LineStyle)).Select(m =>
                    Redline.Core.ActiveDocumentContext?.DocumentContextModel.DocumentModel.DocumentAnnotations.Find(
                        m.Key) as IAnnotationMarkupModel), pProvider.LineStyle2.LineStyle, "Panel");
        }
    }
}
