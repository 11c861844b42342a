/*
 * Runs the annotation toolbar. It wires the toolbar buttons, combo boxes and drop-downs to
 * handlers, shows the state of the selected annotations or the active rich-text editor in those
 * controls, and answers property reads as an IAnnotationPropertyProvider. Control flows two ways:
 * ᐅ() reads the selection and sets the controls while isUpdating is raised, and a user change goes
 * through UpdateAnnotations, which passes this object to the property manager so it reads the new
 * values from the provider properties. The style drop-down, font and font-size handlers return
 * early while isUpdating is set. A stamp section keeps the stamp context menu and the bgw
 * drop-down in step with the stamp folder through StampWatcher events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.Support.Annotations.DropDown;
using Mirilix.Redline.Support.Annotations.RichText;
using Mirilix.Redline.Support.Toolbar;
using Mirilix.Redline.View.Input.Text;
using Mirilix.Stamp;
using Mirilix.Utilities.Stamp;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.DropDown;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.Support.Annotations
{
    /// <summary>
    /// Holds no annotation data of its own. The colours it shows are cached in three fields, and
    /// every other value is read back from the controls' current selection or checked state when a
    /// provider property is queried.
    /// </summary>
    public class AnnotationToolbarManager : IAnnotationPropertyProvider
    {
        #region Members
        /// <summary>
        /// Preset font sizes for the font-size combo. They are stored as text because the combo
        /// works on strings and the FontSize property parses the combo's Text, not a selected item.
        /// </summary>
        internal static readonly string[] esw;
        /// <summary>
        /// Colours drawn as swatches under the line, fill and text colour buttons and returned by
        /// Color, ColorFill and ColorFont. Transparent is the value set when the selection has
        /// mixed colours or does not support the property.
        /// </summary>
        private Color lineColor, fillColor, fontColor;
        private Redline redline;
        /// <summary>
        /// Supplies the active annotations, their supported-property flags, the rich-text manager
        /// and the font family lists used throughout this class.
        /// </summary>
        private AnnotationPropertyManager propertyManager;
        /// <summary>
        /// Re-entrancy flag raised by ᐅ() while it writes to the controls. Handlers that test it
        /// skip their work, so a selection set in code is not applied back to the annotations as if
        /// the user had made it.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Preference toggles created here rather than taken from the toolbar lookup. Their Checked
        /// state is resynchronised from PreferenceKeg at the end of every ᐅ() pass.
        /// </summary>
        private ToolStripButton showGridButton, snapToGridButton, snapToContentButton, reuseButton, synchronizeViewsButton;
        /// <summary>
        /// Popup shown under the Stamp button. Its items are kept index-for-index parallel with
        /// redline.bgw.DropDownItems, and UpdateStampImage relies on that when it updates both
        /// lists with the same index.
        /// </summary>
        private ContextMenuStrip stampContextMenu;
        /// <summary>
        /// Reports stamp image, delete, rename and folder changes. It is enabled only when a stamp
        /// menu is opened or the Stamp button is clicked.
        /// </summary>
        private StampWatcher stampWatcher;
        /// <summary>
        /// The line preview bitmap currently shown. It is kept so the previous bitmap can be
        /// disposed once UpdateLinePreview has swapped in a new one.
        /// </summary>
        private Bitmap linePreviewBitmap;
        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// Fills the preset size list once for all instances, before any constructor runs.
        /// </summary>
        static AnnotationToolbarManager()
        {
            esw = new string[] { "4", "5", "6", "7", "8", "9", "10", "11", "12",
                                 "14", "16", "18", "20", "22", "24", "26", "28",
                                 "36", "48", "72" };
        }

        /// <summary>
        /// Needs a Redline whose toolbar controls and menu items already exist, because the
        /// constructor and InitializeToolbar index into them at once. A key missing from the button
        /// dictionary throws KeyNotFoundException.
        /// </summary>
        public AnnotationToolbarManager(Redline pRedline)
        {
            redline = pRedline;
            propertyManager = redline.ᐢ();
            // Both rich-text events lead to ᐅ(), so moving into an editor or changing the active
            // elements refreshes the font, style and colour controls to match the text under the
            // caret.
            propertyManager.RichTextManager.OnEditorActivate += RichTextManager_EditorActivate;
            propertyManager.RichTextManager.OnActiveElementsChange += RichTextManager_ActiveElementsChange;
            // Transparent swatches until the first ᐅ() pass reads real colours from a selection.
            lineColor = Color.Transparent;
            fillColor = Color.Transparent;
            fontColor = Color.Transparent;
            isUpdating = false;
            showGridButton = new ToolStripButton(Resources.ᗲ());
            snapToGridButton = new ToolStripButton(Resources.ᐁᓓ());
            snapToContentButton = new ToolStripButton(Resources.ᔒ());
            reuseButton = new ToolStripButton(Resources.ᐁᒔ());
            synchronizeViewsButton = new ToolStripButton(Resources.ᐁᓬ());
            showGridButton.Click += ShowGrid_Click;
            snapToGridButton.Click += SnapToGrid_Click;
            snapToContentButton.Click += SnapToContent_Click;
            reuseButton.Click += Reuse_Click;
            synchronizeViewsButton.Click += SynchronizeViews_Click;
            // Each insert goes to index 1 and pushes the earlier ones right. Inserting in reverse
            // order therefore leaves showGridButton, snapToGridButton, snapToContentButton,
            // reuseButton and synchronizeViewsButton at indices 1 to 5, with the original index 0
            // item first.
            redline.bcm.Items.Insert(1, synchronizeViewsButton);
            redline.bcm.Items.Insert(1, reuseButton);
            redline.bcm.Items.Insert(1, snapToContentButton);
            redline.bcm.Items.Insert(1, snapToGridButton);
            redline.bcm.Items.Insert(1, showGridButton);
            // Must run after propertyManager is assigned, since it registers combo boxes with its
            // rich-text manager, and after the five toggle buttons exist.
            InitializeToolbar();
            // Subscribed last, so Redline_ColorUpdate never meets a stampContextMenu that has not
            // been built.
            redline.OnColorUpdate += Redline_ColorUpdate;
        }

        /// <summary>
        /// Reapplies the current colour scheme to both stamp menus when the application colours
        /// change. Each menu item's ForeColor is set again after ColorUtil.UpdateContextMenu has
        /// run, in the same way RebuildStampMenus does.
        /// </summary>
        private void Redline_ColorUpdate()
        {
            ColorUtil.UpdateContextMenu(stampContextMenu);
            foreach (ToolStripItem tsi in stampContextMenu.Items)
            {
                ToolStripMenuItem tsmi = tsi as ToolStripMenuItem;
                if (tsmi != null)
                {
                    tsmi.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                }
            }
            ColorUtil.UpdateMenuItem(redline.bgw);
        }

        /// <summary>
        /// Fills the style drop-downs and combo boxes and attaches every toolbar and menu handler.
        /// It ends by building both stamp menus. Running it twice would add duplicate drop-down
        /// items and attach every handler a second time.
        /// </summary>
        private void InitializeToolbar()
        {
            StyleDropDown sdd0 = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStart].DropDown as StyleDropDown;
            StyleDropDown sdd1 = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineEnd].DropDown as StyleDropDown;
            StyleDropDown sdd2 = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStyle].DropDown as StyleDropDown;
            StyleDropDown sdd3 = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineWidth].DropDown as StyleDropDown;
            StyleDropDown sdd4 = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Opacity].DropDown as StyleDropDown;
            AnnotationPropertyManager.ᐁ(sdd0, true);
            AnnotationPropertyManager.ᐁ(sdd1, false);
            // Width choices from 0 to 12. UpdateLineWidth only selects a width that is in this
            // list, and any other width leaves the drop-down without a selection.
            sdd3.Add(new LineWidthItem(0.0f));
            sdd3.Add(new LineWidthItem(1.0f));
            sdd3.Add(new LineWidthItem(2.0f));
            sdd3.Add(new LineWidthItem(3.0f));
            sdd3.Add(new LineWidthItem(4.0f));
            sdd3.Add(new LineWidthItem(5.0f));
            sdd3.Add(new LineWidthItem(6.0f));
            sdd3.Add(new LineWidthItem(8.0f));
            sdd3.Add(new LineWidthItem(10.0f));
            sdd3.Add(new LineWidthItem(12.0f));
            // Opacity choices from fully opaque (1.0) down to 0.1. UpdateOpacity's fallback index
            // 0 is the 1.0 entry added first.
            sdd4.Add(new OpacityItem(1.0f));
            sdd4.Add(new OpacityItem(0.9f));
            sdd4.Add(new OpacityItem(0.8f));
            sdd4.Add(new OpacityItem(0.7f));
            sdd4.Add(new OpacityItem(0.6f));
            sdd4.Add(new OpacityItem(0.5f));
            sdd4.Add(new OpacityItem(0.4f));
            sdd4.Add(new OpacityItem(0.3f));
            sdd4.Add(new OpacityItem(0.2f));
            sdd4.Add(new OpacityItem(0.1f));
            ToolStripComboBox tscbFontSize = redline.ᐦ().ᐁ()[ToolbarButtonEnu.FontSize];
            // DropDown style lets the user type a size that is not a preset, such as 13.5.
            // FontSize_KeyPress filters the keys, and the FontSize property clamps the parsed
            // value.
            tscbFontSize.DropDownStyle = ComboBoxStyle.DropDown;
            tscbFontSize.Items.Clear();
            tscbFontSize.Items.AddRange(esw);
            ToolStripComboBox tscbFont = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font];
            // DropDownList style lets only listed families be chosen. The list is left empty here
            // and is filled later by FillFontList on the first refresh that needs fonts.
            tscbFont.DropDownStyle = ComboBoxStyle.DropDownList;
            tscbFont.Items.Clear();
            tscbFont.DropDownWidth = 200;
            tscbFont.MaxDropDownItems = 16;
            // Owner drawing lets each FontFamilyItem paint its own row through FontCombo_DrawItem.
            tscbFont.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            tscbFont.ComboBox.DrawItem += FontCombo_DrawItem;
            propertyManager.RichTextManager.RegisterFocusStealer(tscbFont.ComboBox);
            propertyManager.RichTextManager.RegisterFocusStealer(tscbFontSize.ComboBox);
            sdd0.OnSelection += LineStart_Selection;
            sdd1.OnSelection += LineEnd_Selection;
            sdd2.OnSelection += LineStyle_Selection;
            sdd3.OnSelection += LineWidth_Selection;
            ToolStripDropDownButton tsddbLineColor = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineColor];
            ToolStripDropDownButton tsddbFillColor = redline.ᐦ().ᐁ()[ToolbarButtonEnu.FillColor];
            (tsddbLineColor.DropDown as ColorDropDown).OnSelection += LineColor_Selection;
            tsddbLineColor.DropDown.Opening += LineColor_Opening;
            (tsddbFillColor.DropDown as ColorDropDown).OnSelection += FillColor_Selection;
            tsddbFillColor.DropDown.Opening += FillColor_Opening;
            tsddbLineColor.Paint += ColorButton_Paint;
            tsddbFillColor.Paint += ColorButton_Paint;
            sdd4.OnSelection += Opacity_Selection;
            ToolStripDropDownButton tsddbFontColor = redline.ᐦ().ᐁ()[ToolbarButtonEnu.TextColor];
            (tsddbFontColor.DropDown as ColorDropDown).OnSelection += TextColor_Selection;
            tsddbFontColor.DropDown.Opening += TextColor_Opening;
            tsddbFontColor.Paint += ColorButton_Paint;
            // The size combo listens to SelectedIndexChanged for picks from the list, and to
            // KeyPress and KeyUp for typed values, which take effect only when Return is pressed.
            tscbFont.SelectedIndexChanged += Font_SelectedIndexChanged;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.Bold].Click += Bold_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.Italic].Click += Italic_Click;
            tscbFontSize.SelectedIndexChanged += FontSize_SelectedIndexChanged;
            tscbFontSize.KeyPress += FontSize_KeyPress;
            tscbFontSize.KeyUp += FontSize_KeyUp;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.LeftAlignment].Click += LeftAlignment_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.CenterAlignment].Click += CenterAlignment_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.RightAlignment].Click += RightAlignment_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.Underline].Click += Underline_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.Strikethrough].Click += Strikethrough_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.Subscript].Click += Subscript_Click;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.Superscript].Click += Superscript_Click;
            // The same dictionary is fetched once and reused for the remaining button wiring.
            Dictionary<ToolbarButtonEnu, ToolStripButton> dict = redline.ᐦ().ᐁ();
            dict[ToolbarButtonEnu.AlignLeft].Click += AlignLeft_Click;
            dict[ToolbarButtonEnu.AlignTop].Click += AlignTop_Click;
            dict[ToolbarButtonEnu.AlignRight].Click += AlignRight_Click;
            dict[ToolbarButtonEnu.AlignBottom].Click += AlignBottom_Click;
            dict[ToolbarButtonEnu.MirrorHorizontal].Click += MirrorHorizontal_Click;
            dict[ToolbarButtonEnu.MirrorVertical].Click += MirrorVertical_Click;
            dict[ToolbarButtonEnu.TextBox].Click += TextBox_Click;
            dict[ToolbarButtonEnu.Typewriter].Click += Typewriter_Click;
            dict[ToolbarButtonEnu.Note].Click += Note_Click;
            dict[ToolbarButtonEnu.Flag].Click += Flag_Click;
            dict[ToolbarButtonEnu.Pen].Click += Pen_Click;
            dict[ToolbarButtonEnu.Highlight].Click += Highlight_Click;
            dict[ToolbarButtonEnu.Eraser].Click += Eraser_Click;
            dict[ToolbarButtonEnu.ReviewText].Click += ReviewText_Click;
            dict[ToolbarButtonEnu.AnnotUnderline].Click += AnnotUnderline_Click;
            dict[ToolbarButtonEnu.AnnotSquiggly].Click += AnnotSquiggly_Click;
            dict[ToolbarButtonEnu.AnnotStrikethrough].Click += AnnotStrikethrough_Click;
            dict[ToolbarButtonEnu.Line].Click += Line_Click;
            dict[ToolbarButtonEnu.Arrow].Click += Arrow_Click;
            dict[ToolbarButtonEnu.Arc].Click += Arc_Click;
            dict[ToolbarButtonEnu.Polyline].Click += Polyline_Click;
            dict[ToolbarButtonEnu.Callout].Click += Callout_Click;
            dict[ToolbarButtonEnu.Dimension].Click += Dimension_Click;
            dict[ToolbarButtonEnu.Rectangle].Click += Rectangle_Click;
            dict[ToolbarButtonEnu.Ellipse].Click += Ellipse_Click;
            dict[ToolbarButtonEnu.Polygon].Click += Polygon_Click;
            dict[ToolbarButtonEnu.Cloud].Click += Cloud_Click;
            dict[ToolbarButtonEnu.Image].Click += Image_Click;
            dict[ToolbarButtonEnu.Hyperlink].Click += Hyperlink_Click;
            dict[ToolbarButtonEnu.FileAttachment].Click += FileAttachment_Click;
            dict[ToolbarButtonEnu.SignDocument].Click += SignDocument_Click;
            dict[ToolbarButtonEnu.AddSignatureField].Click += SignatureField_Click;
            dict[ToolbarButtonEnu.ControlPointAdd].Click += ControlPointAdd_Click;
            dict[ToolbarButtonEnu.ControlPointSubtract].Click += ControlPointSubtract_Click;
            dict[ToolbarButtonEnu.ControlPointConvert].Click += ControlPointConvert_Click;
            // Menu items are routed to the same handlers as the toolbar buttons, so a mode started
            // from either place sets the same interaction mode.
            redline.bgj.Click += TextBox_Click;
            redline.ᒶ.Click += Typewriter_Click;
            redline.bkm.Click += Note_Click;
            redline.ᓮ.Click += Flag_Click;
            redline.bkn.Click += Pen_Click;
            redline.bko.Click += Highlight_Click;
            redline.bkr.Click += Eraser_Click;
            redline.bks.Click += ReviewText_Click;
            redline.bkt.Click += AnnotUnderline_Click;
            redline.bku.Click += AnnotSquiggly_Click;
            redline.bkv.Click += AnnotStrikethrough_Click;
            redline.bgm.Click += Line_Click;
            redline.ᓄ.Click += Arrow_Click;
            redline.ᓳ.Click += Arc_Click;
            redline.bgn.Click += Polyline_Click;
            redline.bgo.Click += Callout_Click;
            redline.bgp.Click += Dimension_Click;
            redline.bgr.Click += Rectangle_Click;
            redline.bgs.Click += Ellipse_Click;
            redline.bgt.Click += Polygon_Click;
            redline.bgu.Click += Cloud_Click;
            redline.bkp.Click += Image_Click;
            // Scanner image insertion is reachable only from this menu item. No toolbar button is
            // wired to it here.
            redline.ᓵ.Click += ImageFromScanner_Click;
            redline.bkq.Click += Hyperlink_Click;
            redline.bkw.Click += FileAttachment_Click;
            redline.ᓅ.Click += SignDocument_Click;
            redline.ᓆ.Click += SignatureField_Click;
            // Twelve of the thirteen buttons that ᐂ recognises get the double-click handler.
            // Typewriter is the one without it.
            dict[ToolbarButtonEnu.TextBox].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Flag].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Line].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Arrow].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Arc].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Polyline].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Callout].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Dimension].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Rectangle].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Ellipse].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Polygon].MouseDown += StickyButton_MouseDown;
            dict[ToolbarButtonEnu.Cloud].MouseDown += StickyButton_MouseDown;
            // Both strips paint button backgrounds through StickyRenderer, which asks
            // ᐁ(ToolStripItem) whether each button should get the highlighted look.
            redline.ᐦ().ᐅ().Renderer = new StickyRenderer(this);
            redline.ᐦ().ᐇ().Renderer = new StickyRenderer(this);
            dict[ToolbarButtonEnu.MarkForRedaction].Click += MarkForRedaction_Click;
            dict[ToolbarButtonEnu.ApplyRedactions].Click += ApplyRedactions_Click;
            dict[ToolbarButtonEnu.Stamp].Click += Stamp_Click;
            // Opening the bgw drop-down refreshes its last-used stamp entry and turns on the
            // watcher.
            redline.bgw.DropDownOpened += StampMenu_DropDownOpened;
            // Created before RebuildStampMenus, which clears and fills this menu.
            stampContextMenu = new ContextMenuStrip();
            stampContextMenu.ImageScalingSize = new Size(20, 20);
            stampContextMenu.Renderer = ColorUtil.BB_RENDERER;
            stampContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            stampWatcher = new StampWatcher();
            // The watcher's image, delete and rename events are marshalled onto the UI thread by
            // their handlers before any menu item is touched.
            stampWatcher.OnImageCacheUpdate += StampWatcher_ImageCacheUpdate;
            stampWatcher.OnStampDeleted += StampWatcher_StampDeleted;
            stampWatcher.OnStampRenamed += StampWatcher_StampRenamed;
            stampWatcher.OnStampDirectoryChange += StampWatcher_DirectoryChange;
            // Runs last because it needs stampContextMenu and redline.bgw to exist.
            RebuildStampMenus();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true when a .brx file with the same name, compared case-insensitively, is
        /// already in the watcher's stamp folder. Example: "Approved.BRX" matches an existing
        /// "approved.brx". Only the file-name part of each entry is compared, so pFileName should
        /// be a bare name and not a path.
        /// </summary>
        internal bool ᐁ(string pFileName)
        {
            string lowerName = pFileName.ToLower();
            string folder = stampWatcher.StampFolder;
            // Directory.GetFiles throws if the folder does not exist. This method does not catch
            // that exception.
            string[] files = Directory.GetFiles(folder, "*.brx");
            foreach (string file in files)
            {
                if (Path.GetFileName(file).ToLower() == lowerName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies a stamp file into the watcher's stamp folder under its own file name and
        /// overwrites any file of that name. With pSilent false, success shows a message dialog and
        /// failure shows an error message.
        /// </summary>
        internal void ᐁ(string pPath, bool pSilent)
        {
            string curStampFolder = stampWatcher.StampFolder;
            string copyTarget = Path.Combine(curStampFolder, Path.GetFileName(pPath));
            try
            {
                File.Copy(pPath, copyTarget, true);
                if (!pSilent)
                {
                    DialogMessage dialogMessage = new DialogMessage(redline, DialogMessage.DialogMessageEnum.Msg, Resources.ᐁᓨ());
                    dialogMessage.ShowDialog(redline);
                }
            }
            catch
            {
                if (!pSilent)
                {
                    redline.DoErrorMessage(Resources.ᖡ());
                }
            }
        }

        /// <summary>
        /// The watcher may raise this event off the UI thread. Invoke runs UpdateStampImage
        /// synchronously on the thread that owns redline, so the menus are changed only there.
        /// </summary>
        private void StampWatcher_ImageCacheUpdate(string pFileName, Image pImage)
        {
            redline.Invoke(new StampWatcher.StampImageChacheHanlder(UpdateStampImage), new object[] { pFileName, pImage });
        }

        /// <summary>
        /// Sets the new image on every context-menu StampMenuItem whose path equals pFileName, and
        /// on the bgw item at the same index. If no item matches, it adds the stamp to both lists
        /// in sorted position.
        /// </summary>
        private void UpdateStampImage(string pFileName, Image pImage)
        {
            bool stampExists = false;
            // The bgw item is fetched by the same index i, which holds only while both lists keep
            // the parallel layout built by RebuildStampMenus and ReplaceLastUsedItem.
            for (int i = 0; i < stampContextMenu.Items.Count; i++)
            {
                StampMenuItem stampMenuItem = stampContextMenu.Items[i] as StampMenuItem;
                if (stampMenuItem != null)
                {
                    if (stampMenuItem.StampPath == pFileName)
                    {
                        stampMenuItem.Image = pImage;
                        (redline.bgw.DropDownItems[i] as StampMenuItem).Image = pImage;
                        stampExists = true;
                    }
                }
            }
            // When the path is unknown, two separate items are built, one per list, because a
            // ToolStripItem can belong to only one owner collection.
            if (!stampExists)
            {
                string lowerName = Path.GetFileName(pFileName).ToLower();
                StampMenuItem newStampContextMenuItem = new StampMenuItem(redline, pFileName);
                newStampContextMenuItem.Image = pImage;
                StampMenuItem newStampToolbarMenuItem = new StampMenuItem(redline, pFileName);
                newStampToolbarMenuItem.Image = pImage;
                int insertIndex = -1;
                // Scans only the stamp rows after slot 0 and before the four trailing command
                // items, so a new stamp is placed in case-insensitive file-name order among the
                // existing stamps.
                for (int i = 1; i < stampContextMenu.Items.Count - 3; i++)
                {
                    StampMenuItem stampMenuItem = stampContextMenu.Items[i] as StampMenuItem;
                    if (stampMenuItem != null)
                    {
                        int comparator = lowerName.CompareTo(Path.GetFileName(stampMenuItem.StampPath).ToLower());
                        if (comparator < 0)
                        {
                            insertIndex = i;
                            break;
                        }
                    }
                }
                // No stamp sorts after the new name, so it goes just before the four trailing
                // command items. Example: 10 items in the menu gives index 6, the trailing
                // separator's slot, which puts the stamp last among the stamps.
                if (insertIndex < 0)
                {
                    insertIndex = stampContextMenu.Items.Count - 4;
                }
                // The same index in both lists keeps the lists parallel.
                stampContextMenu.Items.Insert(insertIndex, newStampContextMenuItem);
                redline.bgw.DropDownItems.Insert(insertIndex, newStampToolbarMenuItem);
            }
        }

        /// <summary>
        /// Marshals the delete notification onto the UI thread, like StampWatcher_ImageCacheUpdate.
        /// </summary>
        private void StampWatcher_StampDeleted(string pFileName)
        {
            redline.Invoke(new StampUtil.StampHandler(RemoveStamp), new object[] { pFileName });
        }

        /// <summary>
        /// Removes the first item whose StampPath equals pFileName from each list. The comparison
        /// is exact and case-sensitive. The slot 0 last-used entry is also a StampMenuItem when it
        /// shows the default stamp, so it can be removed too.
        /// </summary>
        private void RemoveStamp(string pFileName)
        {
            int num = stampContextMenu.Items.Count;
            for (int i = 0; i < num; i++)
            {
                StampMenuItem stampMenuItem = stampContextMenu.Items[i] as StampMenuItem;
                if (stampMenuItem != null)
                {
                    if (stampMenuItem.StampPath == pFileName)
                    {
                        stampContextMenu.Items.RemoveAt(i);
                        break;
                    }
                }
            }
            // The count is read again because the two lists can differ in length, for example once
            // the slot 0 entry has been removed from only one of them.
            num = redline.bgw.DropDownItems.Count;
            for (int i = 0; i < num; i++)
            {
                StampMenuItem stampMenuItem = redline.bgw.DropDownItems[i] as StampMenuItem;
                if (stampMenuItem != null)
                {
                    if (stampMenuItem.StampPath == pFileName)
                    {
                        redline.bgw.DropDownItems.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Marshals the rename notification onto the UI thread before the menus are changed.
        /// </summary>
        private void StampWatcher_StampRenamed(string pFileName, string pNewName)
        {
            redline.Invoke(new StampWatcher.StampRenamedHandler(RenameStamp), new object[] { pFileName, pNewName });
        }

        /// <summary>
        /// Points every matching item in both lists at the new path and updates its text. Items
        /// keep their position, so a rename does not sort the stamps again. Positions are corrected
        /// only by the next RebuildStampMenus.
        /// </summary>
        private void RenameStamp(string pFileName, string pNewName)
        {
            foreach (ToolStripItem tsi in stampContextMenu.Items)
            {
                StampMenuItem sContextMenuItem = tsi as StampMenuItem;
                if (sContextMenuItem != null)
                {
                    if (sContextMenuItem.StampPath == pFileName)
                    {
                        sContextMenuItem.UpdatePath(pNewName);
                    }
                }
            }
            foreach (ToolStripItem tsi in redline.bgw.DropDownItems)
            {
                StampMenuItem sToolbarMenuItem = tsi as StampMenuItem;
                if (sToolbarMenuItem != null)
                {
                    if (sToolbarMenuItem.StampPath == pFileName)
                    {
                        sToolbarMenuItem.UpdatePath(pNewName);
                    }
                }
            }
        }

        /// <summary>
        /// A folder change throws away both menus and rebuilds them from the folder's current
        /// contents.
        /// </summary>
        private void StampWatcher_DirectoryChange(string pFileName)
        {
            RebuildStampMenus();
        }

        /// <summary>
        /// Builds both stamp lists from scratch in the same layout: slot 0, then one item per .brx
        /// file, then a separator and the three command items. Slot 0 is a separator when stamps
        /// exist and a disabled placeholder when none do. The slot 0 rule matters to
        /// ReplaceLastUsedItem, and the four trailing items matter to UpdateStampImage.
        /// </summary>
        private void RebuildStampMenus()
        {
            string stampFolder = StampUtil.GetStampFolder();
            // Reads the folder from StampUtil, while ᐁ(string) and ᐁ(string, bool) use
            // stampWatcher.StampFolder.
            string[] files = Directory.GetFiles(stampFolder, "*.brx");
            stampContextMenu.Items.Clear();
            redline.bgw.DropDownItems.Clear();
            if (files != null && files.Length > 0)
            {
                stampContextMenu.Items.Add(new ToolStripSeparator());
                redline.bgw.DropDownItems.Add(new ToolStripSeparator());
                // Stamps appear in the order Directory.GetFiles returns them. Sorted insertion
                // happens only for stamps added later by UpdateStampImage.
                foreach (string file in files)
                {
                    stampContextMenu.Items.Add(new StampMenuItem(redline, file));
                    redline.bgw.DropDownItems.Add(new StampMenuItem(redline, file));
                }
            }
            else
            {
                // The disabled placeholder sits at slot 0. It is not a separator, so the first
                // ReplaceLastUsedItem call removes it and puts the last-used entry in its place.
                ToolStripMenuItem tsmi0 = new ToolStripMenuItem(Resources.ᙾ());
                ToolStripMenuItem tsmi1 = new ToolStripMenuItem(Resources.ᙾ());
                tsmi0.Enabled = false;
                tsmi1.Enabled = false;
                stampContextMenu.Items.Add(tsmi0);
                redline.bgw.DropDownItems.Add(tsmi1);
            }

            // These four items, a separator and three commands, are the tail that
            // UpdateStampImage's Count - 3 and Count - 4 arithmetic expects.
            stampContextMenu.Items.Add(new ToolStripSeparator());
            stampContextMenu.Items.Add(new ToolStripMenuItem(Resources.ᔦ(), null, OpenStampEditor_Click));
            stampContextMenu.Items.Add(new ToolStripMenuItem(Resources.ᘙ(), null, ImportStamps_Click));
            stampContextMenu.Items.Add(new ToolStripMenuItem(Resources.ᓤ(), Resources.ᓎ(), ChangeStampFolder_Click));
            redline.bgw.DropDownItems.Add(new ToolStripSeparator());
            redline.bgw.DropDownItems.Add(new ToolStripMenuItem(Resources.ᔦ(), null, OpenStampEditor_Click));
            redline.bgw.DropDownItems.Add(new ToolStripMenuItem(Resources.ᘙ(), null, ImportStamps_Click));
            redline.bgw.DropDownItems.Add(new ToolStripMenuItem(Resources.ᓤ(), Resources.ᓎ(), ChangeStampFolder_Click));
            // The colour scheme is applied after the items are added, so new items pick up the
            // current ForeColor.
            ColorUtil.UpdateContextMenu(stampContextMenu);
            foreach (ToolStripItem tsi in stampContextMenu.Items)
            {
                ToolStripMenuItem tsmi = tsi as ToolStripMenuItem;
                if (tsmi != null)
                {
                    tsmi.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                }
            }
            ColorUtil.UpdateMenuItem(redline.bgw);
        }

        /// <summary>
        /// Starts the external stamp editor at the path StampUtil reports. A failure, such as a
        /// missing executable, is reported silently and the UI goes on.
        /// </summary>
        private void OpenStampEditor_Click(object pSender, EventArgs eArgs)
        {
            try
            {
                string path = StampUtil.GetStampEditorPath();
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
            }
        }

        /// <summary>
        /// Copies user-chosen stamp files into the current stamp folder. Files are copied one at a
        /// time, so a failure or a declined overwrite affects only that file. The menus are not
        /// rebuilt here.
        /// </summary>
        private void ImportStamps_Click(object pSender, EventArgs eArgs)
        {
            string stampFolder = StampUtil.GetStampFolder();
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = Resources.ᗊ();
            ofd.Multiselect = true;
            if (ofd.ShowDialog(redline) == DialogResult.OK)
            {
                foreach (string file in ofd.FileNames)
                {
                    string fileName = Path.GetFileName(file);
                    string copyTarget = Path.Combine(stampFolder, fileName);
                    if (File.Exists(copyTarget))
                    {
                        DialogQuestion dialogQuestion = new DialogQuestion();
                        dialogQuestion.SetRedline(redline);
                        dialogQuestion.SetupQuestion(Resources.ᐁᐜ(),
                            string.Format(Resources.ᓇ(), fileName),
                            DialogQuestion.DialogQuestionEnum.Yes_No);
                        // Only an explicit No skips the file. Any other result of the question
                        // dialog goes on to overwrite.
                        if (dialogQuestion.ShowDialog(redline) == DialogResult.No)
                        {
                            continue;
                        }
                    }
                    // A copy error is reported and the loop moves on to the next selected file.
                    try
                    {
                        File.Copy(file, copyTarget, true);
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                    }
                }
            }
        }

        /// <summary>
        /// Stores a new stamp folder through StampUtil only when the dialog is confirmed. The
        /// dialog starts at the current folder.
        /// </summary>
        private void ChangeStampFolder_Click(object pSender, EventArgs eArgs)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = StampUtil.GetStampFolder();
            if (folderBrowserDialog.ShowDialog(redline) == DialogResult.OK)
            {
                StampUtil.SetStampFolder(folderBrowserDialog.SelectedPath);
            }
        }

        /// <summary>
        /// Rebuilds the slot 0 entry of both stamp menus. It shows the last-used stamp as a 48x24
        /// thumbnail named after its Subject, or the default stamp file with its cached image when
        /// there is no last-used BRX stamp.
        /// </summary>
        private void UpdateLastUsedStampItem()
        {
            // Both lists need at least two items, slot 0 and at least one more, before slot 0 is
            // replaced. RebuildStampMenus always leaves more than two.
            if (stampContextMenu.Items.Count < 2 || redline.bgw.DropDownItems.Count < 2)
            {
                return;
            }
            ToolStripMenuItem tsmiContextMenu = null;
            ToolStripMenuItem tsmiToolbarMenu = null;

            // Only an AnnotationBRXStamp is drawn as a thumbnail. Any other result, including
            // null, falls through to the default stamp file.
            AnnotationBRXStamp lastUsedStamp = redline.ᐔ().ᐁ(InteractionModeEnu.AddStamp) as AnnotationBRXStamp;
            if (lastUsedStamp != null)
            {
                RectangleF unscaledBRXStamp = lastUsedStamp.RectangleF;
                float width = unscaledBRXStamp.Width;
                float height = unscaledBRXStamp.Height;
                // A zero width or height is replaced by 1 so the ratios below never divide by
                // zero.
                if (width == 0.0f) { width = 1.0f; }
                if (height == 0.0f) { height = 1.0f; }
                float idealWidthRatio = 48.0f / width;
                float idealHeightRatio = 24.0f / height;
                // The smaller of the two ratios fits the whole stamp in the 48x24 box while
                // keeping its aspect ratio. Example: a 200x50 stamp gives 0.24 and 0.48, so the
                // scale is 0.24 and the drawn size is 48x12.
                float idealScale = idealWidthRatio > idealHeightRatio ? idealHeightRatio : idealWidthRatio;
                float scaledWdth = width * idealScale;
                float scaledHeight = height * idealScale;

                Bitmap bmpLastUsedStamp = new Bitmap(48, 24);
                APDFGraphics graphics = APDFGraphics.FromImage(bmpLastUsedStamp, APDFGraphicsType.GDI);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // The rounded background runs from 0 to 47 by 0 to 23, so it stays inside the
                // 48x24 bitmap.
                GraphicsPath gp = GraphicUtil.BuildRoundedRectangle(new RectangleF(0.0f, 0.0f, 47.0f, 23.0f), 3.0f);
                graphics.FillPath(Brushes.White, gp);
                gp.Dispose();
                graphics.ResetClip();
                // Centres the scaled stamp. In the 200x50 example the offsets are (48 - 48) / 2 =
                // 0 and (24 - 12) / 2 = 6.
                graphics.TranslateTransform((48.0f - scaledWdth) / 2.0f, (24.0f - scaledHeight) / 2.0f);
                // The negative Y scale flips page space, where y grows upward, into bitmap space,
                // where y grows downward.
                graphics.ScaleTransform(idealScale, -idealScale);
                // Moves the stamp's top-left corner to the origin before scaling. The point (X, Y
                // + height) maps to (0, 0), and (X, Y) maps to (0, height), which becomes height *
                // scale after the flip.
                graphics.TranslateTransform(-unscaledBRXStamp.X, -height - unscaledBRXStamp.Y);
                lastUsedStamp.Draw(graphics, RectangleF.Empty, 0, idealScale, Redline.BaseScaleX, false, false);
                graphics.Dispose();
                string stampName = lastUsedStamp.Subject;
                if (stampName == null)
                {
                    stampName = Resources.ᔹ();
                }
                // The same bitmap is given to both menu items.
                tsmiContextMenu = new ToolStripMenuItem(stampName, bmpLastUsedStamp);
                tsmiToolbarMenu = new ToolStripMenuItem(stampName, bmpLastUsedStamp);
                tsmiContextMenu.ImageScaling = ToolStripItemImageScaling.None;
                tsmiToolbarMenu.ImageScaling = ToolStripItemImageScaling.None;
                tsmiContextMenu.Click += LastUsedStamp_Click;
                tsmiToolbarMenu.Click += LastUsedStamp_Click;
            }
            else
            {
                string stampFile = StampUtil.GetDefaultStamp();
                tsmiContextMenu = new StampMenuItem(redline, stampFile);
                tsmiToolbarMenu = new StampMenuItem(redline, stampFile);
                tsmiContextMenu.Image = stampWatcher.GetCachedImage(stampFile);
                tsmiToolbarMenu.Image = stampWatcher.GetCachedImage(stampFile);
            }

            // "S" is only display text beside the item. No key is bound to it here.
            tsmiContextMenu.ShortcutKeyDisplayString = "S";
            tsmiToolbarMenu.ShortcutKeyDisplayString = "S";
            tsmiContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            tsmiToolbarMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            ReplaceLastUsedItem(stampContextMenu.Items, tsmiContextMenu);
            ReplaceLastUsedItem(redline.bgw.DropDownItems, tsmiToolbarMenu);
        }

        /// <summary>
        /// Puts pNewItem at index 0. If index 0 holds anything but a separator, that item is a
        /// previous last-used entry or the empty-folder placeholder, so it is removed and disposed
        /// first. A separator at 0 is kept and pushed to index 1.
        /// </summary>
        private static void ReplaceLastUsedItem(ToolStripItemCollection pItems, ToolStripItem pNewItem)
        {
            if (!(pItems[0] is ToolStripSeparator))
            {
                ToolStripItem oldItem = pItems[0];
                pItems.RemoveAt(0);
                // Non-stamp entries carry the rendered thumbnail, which is disposed with them.
                // StampMenuItem images come from the stamp watcher or its events and are left
                // alone.
                if (!(oldItem is StampMenuItem) && oldItem.Image != null)
                {
                    oldItem.Image.Dispose();
                }
                oldItem.Dispose();
            }
            pItems.Insert(0, pNewItem);
        }

        /// <summary>
        /// Switches to AddStamp mode without choosing a file, so the stamp used last stays in
        /// effect.
        /// </summary>
        private void LastUsedStamp_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddStamp);
        }

        /// <summary>
        /// The menu can be opened from the toolbar drop-down without the Stamp button being
        /// clicked, so this path also refreshes slot 0 and enables the watcher.
        /// </summary>
        private void StampMenu_DropDownOpened(object pSender, EventArgs eArgs)
        {
            UpdateLastUsedStampItem();
            stampWatcher.Enabled = true;
        }

        /// <summary>
        /// Refreshes slot 0 and enables the watcher, then opens the stamp context menu just below
        /// the Stamp button.
        /// </summary>
        private void Stamp_Click(object pSender, EventArgs eArgs)
        {
            UpdateLastUsedStampItem();
            stampWatcher.Enabled = true;
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Stamp];
            tsb.Owner.PointToScreen(new Point(tsb.Bounds.X, tsb.Bounds.Y + tsb.Height));
            // The position is given in the owner strip's client coordinates, the left edge of the
            // button and its bottom edge (Bounds.Y + Height).
            stampContextMenu.Show(tsb.Owner, new Point(tsb.Bounds.X, tsb.Bounds.Y + tsb.Height));
        }

        /// <summary>
        /// Flips the preference, then refreshes this toolbar, which updates the toggle's Checked
        /// state, and calls redline.ᐅ().
        /// </summary>
        private void SynchronizeViews_Click(object pSender, EventArgs eArgs)
        {
            PreferenceKeg.SynchronizeViews = !PreferenceKeg.SynchronizeViews;
            ᐅ();
            redline.ᐅ();
        }

        /// <summary>
        /// Flips the Reuse preference and repaints the two strips that use StickyRenderer, since
        /// ᐁ(ToolStripItem) reads PreferenceKeg.Reuse. Turning Reuse off also passes false to
        /// redline.ᐁ and returns to the default interaction mode.
        /// </summary>
        private void Reuse_Click(object pSender, EventArgs eArgs)
        {
            bool reuse = !PreferenceKeg.Reuse;
            PreferenceKeg.Reuse = reuse;
            if (!reuse)
            {
                redline.ᐁ(false);
            }
            ᐅ();
            redline.ᐦ().ᐇ().Invalidate();
            redline.ᐦ().ᐅ().Invalidate();
            if (!reuse)
            {
                redline.SetInteractionMode(redline.ᐓ().DefaultInterractionMode);
            }
        }

        private void SnapToGrid_Click(object pSender, EventArgs eArgs)
        {
            ToggleSnapToGrid();
        }

        /// <summary>
        /// Public so the toggle can be triggered outside the toolbar button. The toggle button's
        /// Checked state is corrected only on the next ᐅ() pass.
        /// </summary>
        public void ToggleSnapToGrid()
        {
            PreferenceKeg.SnapToGrid = !PreferenceKeg.SnapToGrid;
            redline.ᐴ();
        }

        private void SnapToContent_Click(object pSender, EventArgs eArgs)
        {
            ToggleSnapToContent();
        }

        /// <summary>
        /// Same pattern as ToggleSnapToGrid, for the snap-to-content preference.
        /// </summary>
        public void ToggleSnapToContent()
        {
            PreferenceKeg.SnapToContent = !PreferenceKeg.SnapToContent;
            redline.ᐴ();
        }

        private void ShowGrid_Click(object pSender, EventArgs eArgs)
        {
            ToggleShowGrid();
        }

        /// <summary>
        /// Flips the preference and calls redline.ᐅ(). The button's Checked state catches up on the
        /// next ᐅ() pass.
        /// </summary>
        public void ToggleShowGrid()
        {
            PreferenceKeg.ShowGrid = !PreferenceKeg.ShowGrid;
            redline.ᐅ();
        }

        /// <summary>
        /// Decides whether StickyRenderer draws a button with the highlighted look. When
        /// redline.ᐩ() is true, only the button that matches the current interaction mode
        /// qualifies. For example, in AddCircle mode only the Ellipse button does. Otherwise every
        /// button that ᐂ recognises qualifies whenever the Reuse preference is on.
        /// </summary>
        internal bool ᐁ(ToolStripItem pItem)
        {
            if (redline.ᐩ())
            {
                switch (redline.CurrentInteractionMode)
                {
                    case InteractionModeEnu.AddLine:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Line];
                    case InteractionModeEnu.AddArrow:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Arrow];
                    case InteractionModeEnu.AddArc:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Arc];
                    case InteractionModeEnu.AddPolyLine:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Polyline];
                    case InteractionModeEnu.AddRectangle:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Rectangle];
                    case InteractionModeEnu.AddCircle:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Ellipse];
                    case InteractionModeEnu.AddPolygon:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Polygon];
                    case InteractionModeEnu.AddCloud:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Cloud];
                    case InteractionModeEnu.AddFreeText:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.TextBox];
                    case InteractionModeEnu.AddFlag:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Flag];
                    case InteractionModeEnu.AddTypewriter:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Typewriter];
                    case InteractionModeEnu.AddCallout:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Callout];
                    case InteractionModeEnu.AddLeaderLine:
                        return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Dimension];
                    // Modes without a toolbar counterpart in this switch, such as AddInk,
                    // highlight no button.
                    default:
                        return false;
                }
            }
            else
            {
                // With Reuse off and redline.ᐩ() false, no button qualifies.
                return PreferenceKeg.Reuse && ᐂ(pItem);
            }
        }

        /// <summary>
        /// True only for the thirteen drawing buttons listed: Line, Arrow, Arc, Polyline,
        /// Rectangle, Ellipse, Polygon, Cloud, TextBox, Flag, Typewriter, Callout and Dimension.
        /// Items are compared by reference against the current lookup.
        /// </summary>
        internal bool ᐂ(ToolStripItem pItem)
        {
            return pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Line] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Arrow] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Arc] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Polyline] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Rectangle] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Ellipse] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Polygon] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Cloud] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.TextBox] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Flag] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Typewriter] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Callout] ||
                pItem == redline.ᐦ().ᐁ()[ToolbarButtonEnu.Dimension];
        }

        /// <summary>
        /// A double-click on an enabled drawing button passes the opposite of redline.ᐩ() to
        /// redline.ᐁ, then repaints the button so StickyRenderer can redraw its background. The
        /// Click events of the same double-click still run the button's mode handler.
        /// </summary>
        private void StickyButton_MouseDown(object pSender, MouseEventArgs mouseEventArgs)
        {
            ToolStripButton tsb = pSender as ToolStripButton;
            if (tsb != null)
            {
                // A disabled button ignores the double-click and leaves the state alone.
                if (!tsb.Enabled)
                {
                    return;
                }
                if (mouseEventArgs.Clicks == 2)
                {
                    redline.ᐁ(!redline.ᐩ());
                    tsb.Invalidate();
                }
            }
        }

        /// <summary>
        /// Each mode handler only switches the interaction mode. Toolbar buttons and menu items
        /// share these handlers.
        /// </summary>
        private void TextBox_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddFreeText);
        }

        private void Typewriter_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddTypewriter);
        }

        private void Note_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddText);
        }

        private void Flag_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddFlag);
        }

        private void Pen_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddInk);
        }

        private void Highlight_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddInkHighlight);
        }

        private void Eraser_Click(object pSender, EventArgs eArgs)
        {
            // Unlike the other mode handlers, this assigns CurrentInteractionMode directly instead
            // of calling SetInteractionMode.
            redline.CurrentInteractionMode = InteractionModeEnu.EraseInk;
        }

        private void ReviewText_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.ReviewText);
        }

        private void AnnotUnderline_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddUnderline);
        }

        private void AnnotSquiggly_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddSquiggly);
        }

        private void AnnotStrikethrough_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddStrikeOut);
        }

        private void Line_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddLine);
        }

        private void Arrow_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddArrow);
        }

        private void Polyline_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddPolyLine);
        }

        private void Callout_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddCallout);
        }

        private void Dimension_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddLeaderLine);
        }

        private void Rectangle_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddRectangle);
        }

        private void Ellipse_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddCircle);
        }

        private void Arc_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddArc);
        }

        private void Polygon_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddPolygon);
        }

        private void Cloud_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddCloud);
        }

        private void Image_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddImage);
        }

        private void ImageFromScanner_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddImageFromScanner);
        }

        private void Hyperlink_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddLink);
        }

        private void FileAttachment_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddFileAttachment);
        }

        private void SignDocument_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.SignDocument);
        }

        private void SignatureField_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddDigitalSignature);
        }

        private void ControlPointAdd_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.AddControlPoint);
        }

        private void ControlPointSubtract_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.SubtractControlPoint);
        }

        private void ControlPointConvert_Click(object pSender, EventArgs eArgs)
        {
            redline.SetInteractionMode(InteractionModeEnu.ConvertControlPoint);
        }

        /// <summary>
        /// Shortcut used by the text handlers to choose between the editor path and the annotation
        /// path.
        /// </summary>
        private RichTextEditor ActiveEditor
        {
            get { return propertyManager.RichTextManager.ActiveEditor; }
        }

        /// <summary>
        /// Activating an editor refreshes the toolbar so the rich-text controls follow the editor
        /// instead of the annotation defaults.
        /// </summary>
        private void RichTextManager_EditorActivate(RichTextEditor pEditor)
        {
            ᐅ();
        }

        /// <summary>
        /// A change of active elements, such as the caret moving into differently formatted text,
        /// refreshes the toolbar.
        /// </summary>
        private void RichTextManager_ActiveElementsChange(List<AElement> pActiveElements)
        {
            Redline.ᐂ("ActiveElementsChange");
            ᐅ();
        }

        /// <summary>
        /// The four align handlers pass a direction to the property manager. ᐅ() enables their
        /// buttons only when two or more editable annotations are selected.
        /// </summary>
        private void AlignBottom_Click(object pSender, EventArgs eArgs)
        {
            propertyManager.Align(AnnotationPropertyManager.AnnotationAlignmentEnu.Bottom);
        }

        private void AlignRight_Click(object pSender, EventArgs eArgs)
        {
            propertyManager.Align(AnnotationPropertyManager.AnnotationAlignmentEnu.Right);
        }

        private void AlignTop_Click(object pSender, EventArgs eArgs)
        {
            propertyManager.Align(AnnotationPropertyManager.AnnotationAlignmentEnu.Top);
        }

        private void AlignLeft_Click(object pSender, EventArgs eArgs)
        {
            propertyManager.Align(AnnotationPropertyManager.AnnotationAlignmentEnu.Left);
        }

        /// <summary>
        /// Mirroring is delegated with a direction. UpdateMirror decides when these buttons are
        /// enabled.
        /// </summary>
        private void MirrorHorizontal_Click(object pSender, EventArgs eArgs)
        {
            propertyManager.Mirror(AnnotationMarkup.MirrorModeEnum.MirrorModeHorizontal);
        }

        private void MirrorVertical_Click(object pSender, EventArgs eArgs)
        {
            propertyManager.Mirror(AnnotationMarkup.MirrorModeEnum.MirrorModeVertical);
        }

        private void ApplyRedactions_Click(object pSender, EventArgs eArgs)
        {
            redline.DocumentApplyRedactions(null);
        }

        /// <summary>
        /// After marking, the properties dock tab is shown at its default side if one exists, so
        /// the redaction's settings are visible.
        /// </summary>
        private void MarkForRedaction_Click(object pSender, EventArgs eArgs)
        {
            redline.MarkForRedaction();
            DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
            if (dockTabProps != null)
            {
                dockTabProps.ShowTab(dockTabProps.DefaultDockSide);
            }
        }

        /// <summary>
        /// Rebuilds the whole toolbar state from the current document, selection and editor. It
        /// computes one enable flag and the supported-property flags, then runs each Update helper,
        /// which enables its control and selects the value the selection shares. Nested calls
        /// return at once, so a handler that calls back into ᐅ() while it is running does nothing.
        /// </summary>
        internal void ᐅ()
        {
            if (isUpdating)
            {
                return;
            }
            isUpdating = true;
            try
            {
                RichTextEditor activeEditor = propertyManager.RichTextManager.ActiveEditor;
                Document doc = redline.ActiveDocument;
                List<Annotation> selAnnots = propertyManager.ActiveAnnotations;
                // With no active document the security flags default to SECURITY_FLAGS_NONE, and
                // enabling starts from that value's CanComment.
                DocSecurityFlags docSecFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
                if (doc != null)
                {
                    docSecFlags = doc.DocSecurityFlags;
                }
                bool enable = docSecFlags.CanComment;
                bool isTempDoc = false;
                // The first annotation's Editable flag and the Locked and ReadOnly flags of all
                // selected annotations narrow the flag. Example: two selected annotations where
                // the second is locked leave enable false, which disables every property control.
                if (selAnnots != null && selAnnots.Count > 0)
                {
                    enable = selAnnots[0].Editable && enable;
                    // The temporary-document check uses only the first selected annotation's
                    // document.
                    isTempDoc = ((DocObject)selAnnots[0]).Doc.IsTemp;
                    foreach (Annotation annot in selAnnots)
                    {
                        enable &= !annot.Locked && !annot.ReadOnly;
                    }
                }

                bool multipleSelected = selAnnots != null && selAnnots.Count > 1;
                bool useInPlaceFontToolbar = false;
                List<APDFTextCommand> selectedTextCommands = null;
                Dictionary<TextPropertyEnum, object> textPropertyCache = null;
                EditText editText = null;
                // In EditText mode the font, colour and size controls describe the page text being
                // edited, not annotations, provided the properties tab holds an EditText.
                if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
                {
                    DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                    editText = dockTabProps.EditPropertyPanel.EditText;
                    if (editText != null)
                    {
                        selectedTextCommands = editText.GetSelectedCommands();
                        textPropertyCache = editText.PropertyCache;
                        useInPlaceFontToolbar = true;
                    }
                }

                Annotation parentAnnot = null;
                List<AnnotationMarkup> childAnnots;
                // Group-only selections disable the align buttons below.
                bool groupedParentOnly = Annotation.IsGroupOnly(selAnnots, out parentAnnot, out childAnnots);

                // Each Update helper tests its own bit against these flags to decide whether its
                // control applies to the selection.
                AnnotationPropertyEnu validProps = propertyManager.AllSupportedProperties(selAnnots);
                UpdateLineStart(selAnnots, validProps, enable);
                UpdateLineEnd(selAnnots, validProps, enable);
                UpdateLineStyle(selAnnots, validProps, enable);
                UpdateLineWidth(selAnnots, validProps, enable);
                // Runs after the start, end, style and width helpers, because it reads their
                // selections and enabled states to draw the preview.
                UpdateLinePreview();
                UpdateLineColor(selAnnots, validProps, enable);
                UpdateFillColor(selAnnots, validProps, enable);
                UpdateOpacity(selAnnots, validProps, enable);

                // An editor whose rich text does not support rich text disables the font and
                // text-style controls. Without an editor the flag stays true.
                bool richTextAllowed = true;
                if (activeEditor != null)
                {
                    richTextAllowed = activeEditor.RichText.SupportRichText;
                }

                if (useInPlaceFontToolbar)
                {
                    UpdateEditTextFont(editText, selectedTextCommands, textPropertyCache);
                    UpdateEditTextColor(editText, selectedTextCommands, textPropertyCache);
                    UpdateEditTextFontSize(editText, selectedTextCommands, textPropertyCache);
                }
                else
                {
                    UpdateFont(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                    UpdateFontStyle(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                    UpdateTextColor(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                    UpdateFontSize(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                }
                // Underline, strikethrough, alignment and sub- and superscript always take the
                // editor or annotation path, even in EditText mode.
                UpdateUnderline(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                UpdateStrikethrough(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                UpdateAlignment(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                UpdateSubscript(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                UpdateSuperscript(activeEditor, selAnnots, validProps, enable && richTextAllowed);
                Dictionary<ToolbarButtonEnu, ToolStripButton> dict = redline.ᐦ().ᐁ();
                // Aligning needs at least two editable annotations that are not only a grouped
                // parent, in a document that is not temporary.
                dict[ToolbarButtonEnu.AlignLeft].Enabled = enable && multipleSelected && !groupedParentOnly && !isTempDoc;
                dict[ToolbarButtonEnu.AlignTop].Enabled = enable && multipleSelected && !groupedParentOnly && !isTempDoc;
                dict[ToolbarButtonEnu.AlignRight].Enabled = enable && multipleSelected && !groupedParentOnly && !isTempDoc;
                dict[ToolbarButtonEnu.AlignBottom].Enabled = enable && multipleSelected && !groupedParentOnly && !isTempDoc;
                UpdateMirror(selAnnots, validProps, enable, isTempDoc);

                // The five preference toggles are resynchronised here, which is why the toggle
                // handlers only need to call ᐅ().
                showGridButton.Checked = PreferenceKeg.ShowGrid;
                snapToGridButton.Checked = PreferenceKeg.SnapToGrid;
                snapToContentButton.Checked = PreferenceKeg.SnapToContent;
                reuseButton.Checked = PreferenceKeg.Reuse;
                synchronizeViewsButton.Checked = PreferenceKeg.SynchronizeViews;
            }
            finally
            {
                // The flag is cleared even if a helper throws, otherwise every later ᐅ() call and
                // guarded handler would return early for good.
                isUpdating = false;
            }
        }

        /// <summary>
        /// Applies one changed property to the selected annotations. Passing this makes the
        /// property manager read the new value from this provider, for example LineWidth from the
        /// width drop-down. Focus then goes back to the document view.
        /// </summary>
        private void UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu pChange)
        {
            // None means nothing changed, so the annotations are left alone and focus does not
            // move.
            if (pChange == AnnotationPropertyManager.ValidPropertyEnu.None)
            {
                return;
            }
            propertyManager.UpdateAnnotations(pChange, this);
            redline.ActiveViewManager.DocumentView.Focus();
        }

        /// <summary>
        /// Each item draws itself through its FontFamilyItem. Index -1, the combo's edit area with
        /// nothing selected, is painted as a plain background that follows the enabled state.
        /// </summary>
        private void FontCombo_DrawItem(object pSender, DrawItemEventArgs eArgs)
        {
            if (eArgs.Index > -1)
            {
                ToolStripComboBox tscb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font];
                FontFamilyItem item = tscb.Items[eArgs.Index] as FontFamilyItem;
                if (item != null)
                {
                    item.ᐁ(eArgs);
                }
            }
            else
            {
                Brush background = (eArgs.State & DrawItemState.Disabled) == DrawItemState.Disabled ?
                    SystemBrushes.Control : SystemBrushes.Window;
                eArgs.Graphics.FillRectangle(background, eArgs.Bounds);
            }
        }

        /// <summary>
        /// All three colour buttons share this handler. The sender chooses which cached colour is
        /// painted, and a Transparent colour leaves the strip invisible.
        /// </summary>
        private void ColorButton_Paint(object pSender, PaintEventArgs pArgs)
        {
            Brush bColor = null;
            if (pSender == redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineColor])
            {
                bColor = new SolidBrush(lineColor);
            }
            else if (pSender == redline.ᐦ().ᐁ()[ToolbarButtonEnu.FillColor])
            {
                bColor = new SolidBrush(fillColor);
            }
            else if (pSender == redline.ᐦ().ᐁ()[ToolbarButtonEnu.TextColor])
            {
                bColor = new SolidBrush(fontColor);
            }
            if (bColor != null)
            {
                // A 17x4 strip starting at (4, 17), just below the button icon.
                pArgs.Graphics.FillRectangle(bColor, new Rectangle(4, 17, 17, 4));
                bColor.Dispose();
            }
        }

        /// <summary>
        /// The four line handlers and Opacity_Selection skip the selection ᐅ() makes in code and
        /// apply only the user's pick.
        /// </summary>
        private void LineStart_Selection(AStyleItem pStyleItem)
        {
            if (isUpdating)
            {
                return;
            }
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineStart);
        }

        private void LineEnd_Selection(AStyleItem pStyleItem)
        {
            if (isUpdating)
            {
                return;
            }
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineEnd);
        }

        private void LineStyle_Selection(AStyleItem pStyleItem)
        {
            if (isUpdating)
            {
                return;
            }
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineStyle);
        }

        private void LineWidth_Selection(AStyleItem pStyleItem)
        {
            if (isUpdating)
            {
                return;
            }
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineWidth);
        }

        /// <summary>
        /// Caches the colour before UpdateAnnotations so the Color property returns it when the
        /// property manager reads it back. Colour selections do not test isUpdating.
        /// </summary>
        private void LineColor_Selection(Color pColor)
        {
            lineColor = pColor;
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.Color);
        }

        /// <summary>
        /// Preselects the cached colour, which is Transparent for a mixed selection, when the
        /// drop-down opens.
        /// </summary>
        private void LineColor_Opening(object pSender, System.ComponentModel.CancelEventArgs cArgs)
        {
            ColorDropDown cdd = pSender as ColorDropDown;
            cdd.SetActiveColor(lineColor);
        }

        private void FillColor_Selection(Color pColor)
        {
            fillColor = pColor;
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.ColorFill);
        }

        private void FillColor_Opening(object pSender, System.ComponentModel.CancelEventArgs cArgs)
        {
            ColorDropDown cdd = pSender as ColorDropDown;
            cdd.SetActiveColor(fillColor);
        }

        /// <summary>
        /// Applied as OpacityDynamic, because the Opacity property of this provider throws.
        /// </summary>
        private void Opacity_Selection(AStyleItem pStyleItem)
        {
            if (isUpdating)
            {
                return;
            }
            UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.OpacityDynamic);
        }

        /// <summary>
        /// Caches the colour, then applies it to the edited page text in EditText mode, or to the
        /// active rich-text editor's selection, or, with neither, to the selected annotations' font
        /// colour.
        /// </summary>
        private void TextColor_Selection(Color pColor)
        {
            fontColor = pColor;
            if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
            {
                DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                EditText editText = dockTabProps.EditPropertyPanel.EditText;
                if (editText != null)
                {
                    editText.SetTextColor(fontColor);
                }
            }
            else
            {
                if (ActiveEditor != null)
                {
                    propertyManager.RichTextManager.SetTextColor(pColor);
                    propertyManager.RefreshAnnotationPropertyPanel();
                    propertyManager.RichTextManager.ActiveEditor.RichTextContainer.FocusJump();
                }
                else
                {
                    UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.ColorFont);
                }
            }
        }

        private void TextColor_Opening(object pSender, System.ComponentModel.CancelEventArgs cArgs)
        {
            ColorDropDown cdd = pSender as ColorDropDown;
            cdd.SetActiveColor(fontColor);
        }

        /// <summary>
        /// Applies a chosen font family to the edited page text, to the active editor or to the
        /// selected annotations, the same three routes TextColor_Selection uses.
        /// </summary>
        private void Font_SelectedIndexChanged(object pSender, EventArgs eArgs)
        {
            if (isUpdating)
            {
                return;
            }
            ToolStripComboBox tscbFont = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font];
            FontFamilyItem item = tscbFont.SelectedItem as FontFamilyItem;
            if (item == null)
            {
                return;
            }
            // Separator rows cannot be chosen. Selection moves to the next row, which raises this
            // event again for a real family.
            if (item == FontFamilyItem.SEPARATOR_ITEM_STANDARD || item == FontFamilyItem.SEPARATOR_ITEM_PDF)
            {
                tscbFont.SelectedIndex += 1;
                return;
            }
            if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
            {
                DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                EditText editText = dockTabProps.EditPropertyPanel.EditText;
                if (editText != null)
                {
                    // FontItem combines the chosen family with the current Bold and Italic button
                    // states.
                    editText.SetFontItem(FontItem);
                }
            }
            else
            {
                if (ActiveEditor != null)
                {
                    AFontItem afi = FontItem;
                    if (afi != null)
                    {
                        propertyManager.RichTextManager.SetFont(afi);
                        propertyManager.RefreshAnnotationPropertyPanel();
                    }
                    // After the editor's font changes, ᐅ() refreshes the controls from the new
                    // formatting.
                    ᐅ();
                    propertyManager.RichTextManager.ActiveEditor.RichTextContainer.FocusJump();
                }
                else
                {
                    UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontItem);
                }
            }
        }

        /// <summary>
        /// Flips the button first, because FontItem and FontStyle read its Checked state to build
        /// the value that is applied. The handler takes the same three routes as the font handler.
        /// </summary>
        private void Bold_Click(object pSender, EventArgs eArgs)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Bold];
            tsb.Checked = !tsb.Checked;
            if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
            {
                DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                EditText editText = dockTabProps.EditPropertyPanel.EditText;
                if (editText != null)
                {
                    editText.SetFontItem(FontItem);
                }
            }
            else
            {
                if (ActiveEditor != null)
                {
                    propertyManager.RichTextManager.SetFontStyle(FontStyle);
                    propertyManager.RefreshAnnotationPropertyPanel();
                }
                else
                {
                    UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontStyle);
                }
            }
        }

        /// <summary>
        /// Same flow as Bold_Click for the Italic button.
        /// </summary>
        private void Italic_Click(object pSender, EventArgs eArgs)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Italic];
            tsb.Checked = !tsb.Checked;
            if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
            {
                DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                EditText editText = dockTabProps.EditPropertyPanel.EditText;
                if (editText != null)
                {
                    editText.SetFontItem(FontItem);
                }
            }
            else
            {
                if (ActiveEditor != null)
                {
                    propertyManager.RichTextManager.SetFontStyle(FontStyle);
                    propertyManager.RefreshAnnotationPropertyPanel();
                }
                else
                {
                    UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontStyle);
                }
            }
        }

        /// <summary>
        /// Applies a size picked from the preset list. FontSize parses the combo text, clamps it,
        /// and falls back to 8 when it cannot be parsed.
        /// </summary>
        private void FontSize_SelectedIndexChanged(object pSender, EventArgs eArgs)
        {
            if (isUpdating)
            {
                return;
            }
            if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
            {
                DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                EditText editText = dockTabProps.EditPropertyPanel.EditText;
                if (editText != null)
                {
                    editText.SetFontSize(FontSize);
                }
            }
            else
            {
                if (ActiveEditor != null)
                {
                    propertyManager.RichTextManager.SetFontSize(FontSize);
                    propertyManager.RefreshAnnotationPropertyPanel();
                    propertyManager.RichTextManager.ActiveEditor.RichTextContainer.FocusJump();
                }
                else
                {
                    UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSize);
                }
            }
        }

        /// <summary>
        /// In EditText mode Return applies the typed size to the edited page text. Otherwise the
        /// key goes to ᐁ(string, KeyEventArgs), which applies it on Return as well.
        /// </summary>
        private void FontSize_KeyUp(object pSender, KeyEventArgs pArgs)
        {
            if (redline.CurrentInteractionMode == InteractionModeEnu.EditText)
            {
                DockTabProperties dockTabProps = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                EditText editText = dockTabProps.EditPropertyPanel.EditText;
                if (editText != null)
                {
                    switch (pArgs.KeyCode)
                    {
                        case Keys.Return:
                            editText.SetFontSize(FontSize);
                            break;
                    }
                }
            }
            else
            {
                ᐁ(redline.ᐦ().ᐁ()[ToolbarButtonEnu.FontSize].Text, pArgs);
            }
        }

        /// <summary>
        /// Filters every typed character through the numeric key filter, with negative values not
        /// allowed.
        /// </summary>
        private void FontSize_KeyPress(object pSender, KeyPressEventArgs pArgs)
        {
            ᐁ(redline.ᐦ().ᐁ()[ToolbarButtonEnu.FontSize].Text, pArgs);
        }

        /// <summary>
        /// Only Return acts: it applies FontSize to the active editor or, with none, to the
        /// selected annotations. pText is not read. Other keys do nothing.
        /// </summary>
        internal void ᐁ(string pText, KeyEventArgs pArgs)
        {
            switch (pArgs.KeyCode)
            {
                case Keys.Return:
                    RichTextEditor activeEditor = ActiveEditor;
                    if (activeEditor != null)
                    {
                        propertyManager.RichTextManager.SetFontSize(FontSize);
                        propertyManager.RefreshAnnotationPropertyPanel();
                        propertyManager.RichTextManager.ActiveEditor.RichTextContainer.FocusJump();
                    }
                    else
                    {
                        UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSize);
                    }
                    break;
            }
        }

        /// <summary>
        /// Numeric filter that does not allow negatives.
        /// </summary>
        internal void ᐁ(string pText, KeyPressEventArgs pArgs)
        {
            ᐁ(pText, false, pArgs);
        }

        /// <summary>
        /// Marks a key press as handled, which rejects it, unless it is a digit, backspace, a first
        /// minus sign when allowed, or the first decimal separator. Example with text "12" and a
        /// '.' separator: '5' and '.' are accepted and 'a' is rejected. With "12.5", a second '.'
        /// is rejected.
        /// </summary>
        internal void ᐁ(string pText, bool pAllowNegative, KeyPressEventArgs pArgs)
        {
            // Character 8 is backspace, which always passes so the text can be edited.
            if (pArgs.KeyChar == (char)8)
            {
                return;
            }
            if (pAllowNegative && pArgs.KeyChar == '-')
            {
                // A minus passes only if the text has none yet. A second one falls through and is
                // rejected as a non-digit.
                if (!pText.Contains("-"))
                {
                    return;   //allow only one '-'
                }
            }
            // The separator comes from the current culture's currency decimal separator, and '.'
            // is used if that string is empty. Only its first character is compared with the key.
            string localizedDecimalPoint = Application.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            char decimalPoint = '.';
            if (localizedDecimalPoint.Length > 0)
            {
                decimalPoint = localizedDecimalPoint[0];
            }
            if (pArgs.KeyChar == decimalPoint)
            {
                if (!pText.Contains(localizedDecimalPoint))
                {
                    return; //allow only one period or comma
                }
            }
            // Any key that reaches this point and is not a digit is swallowed.
            if (!char.IsDigit(pArgs.KeyChar))
            {
                pArgs.Handled = true;
            }
        }

        /// <summary>
        /// The three alignment buttons behave as a radio group, and each handler checks its own
        /// button. Without an editor the change goes to the annotations, where FontAlignment reads
        /// back which button is checked.
        /// </summary>
        private void LeftAlignment_Click(object pSender, EventArgs eArgs)
        {
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.LeftAlignment].Checked = true;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.CenterAlignment].Checked = false;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.RightAlignment].Checked = false;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetJustification(Annotation.JustificationEnu.Left);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontAlignment);
            }
        }

        private void CenterAlignment_Click(object pSender, EventArgs eArgs)
        {
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.LeftAlignment].Checked = false;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.CenterAlignment].Checked = true;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.RightAlignment].Checked = false;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetJustification(Annotation.JustificationEnu.Center);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontAlignment);
            }
        }

        private void RightAlignment_Click(object pSender, EventArgs eArgs)
        {
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.LeftAlignment].Checked = false;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.CenterAlignment].Checked = false;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.RightAlignment].Checked = true;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetJustification(Annotation.JustificationEnu.Right);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontAlignment);
            }
        }

        /// <summary>
        /// Computes the new state once and uses it both for the button and for the editor call, so
        /// the two cannot differ. Strikethrough, subscript and superscript follow the same pattern.
        /// </summary>
        private void Underline_Click(object pSender, EventArgs eArgs)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Underline];
            bool value = !tsb.Checked;
            tsb.Checked = value;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetFontUnderline(value);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontUnderline);
            }
        }

        private void Strikethrough_Click(object pSender, EventArgs eArgs)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Strikethrough];
            bool value = !tsb.Checked;
            tsb.Checked = value;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetFontStrikeThrough(value);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontStrikeThrough);
            }
        }

        private void Subscript_Click(object pSender, EventArgs eArgs)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Subscript];
            bool value = !tsb.Checked;
            tsb.Checked = value;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetSubscript(value);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSubscript);
            }
        }

        private void Superscript_Click(object pSender, EventArgs eArgs)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Superscript];
            bool value = !tsb.Checked;
            tsb.Checked = value;
            RichTextEditor activeEditor = ActiveEditor;
            if (activeEditor != null)
            {
                propertyManager.RichTextManager.SetSuperscript(value);
                propertyManager.RefreshAnnotationPropertyPanel();
            }
            else
            {
                UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSuperscript);
            }
        }

        /// <summary>
        /// Enables the line-start drop-down and selects the start style the selection shares, or
        /// nothing when the styles differ. The shared value pattern used here recurs in the later
        /// Update helpers: the first supporting annotation sets the value, and the first mismatch
        /// clears it and stops the loop.
        /// </summary>
        private void UpdateLineStart(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStart];
            StyleDropDown sdd = tsb.DropDown as StyleDropDown;

            // A bitwise check on the supported-property flags. Every flag bit of LineStart must be
            // set in pValidProps.
            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.LineStart) == (int)AnnotationPropertyEnu.LineStart;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool lineEndEnuSet = false;
                LineEndItem leiSelected = null;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.LineStart) == (int)AnnotationPropertyEnu.LineStart)
                    {
                        Annotation.LineEndEnum lee = Annotation.LineEndEnum.EndStyleNone;
                        // Only lines and polylines carry a start style. Any other supporting
                        // annotation counts as EndStyleNone.
                        if (annot is AnnotationLine)
                        {
                            AnnotationLine al = annot as AnnotationLine;
                            lee = al.StartLine;
                        }
                        else if (annot is AnnotationPolyline)
                        {
                            AnnotationPolyline ap = annot as AnnotationPolyline;
                            lee = ap.StartLine;
                        }
                        if (!lineEndEnuSet)
                        {
                            leiSelected = new LineEndItem(lee, true);
                            lineEndEnuSet = true;
                        }
                        else
                        {
                            if (leiSelected != null && lee != leiSelected.LineEndEnu)
                            {
                                leiSelected = null;
                                break;
                            }
                        }
                    }
                }
                // Null leaves no entry selected, which is how a mixed selection is shown.
                sdd.SelectedItem = leiSelected;
            }
            else
            {
                // When the property does not apply, index 2 is selected, and the assignment is
                // skipped if it is already selected.
                if (sdd.SelectedIndex != 2)
                {
                    sdd.SelectedIndex = 2;
                }
            }
        }

        /// <summary>
        /// Same as UpdateLineStart for the line end, except that free text supplies its LineStyle
        /// as its end style.
        /// </summary>
        private void UpdateLineEnd(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineEnd];
            StyleDropDown sdd = tsb.DropDown as StyleDropDown;

            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.LineEnd) == (int)AnnotationPropertyEnu.LineEnd;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool lineEndEnuSet = false;
                LineEndItem leiSelected = null;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.LineEnd) == (int)AnnotationPropertyEnu.LineEnd)
                    {
                        Annotation.LineEndEnum lee = Annotation.LineEndEnum.EndStyleNone;
                        if (annot is AnnotationLine)
                        {
                            AnnotationLine al = annot as AnnotationLine;
                            lee = al.EndLine;
                        }
                        else if (annot is AnnotationPolyline)
                        {
                            AnnotationPolyline ap = annot as AnnotationPolyline;
                            lee = ap.EndLine;
                        }
                        else if (annot is AnnotationFreeText)
                        {
                            AnnotationFreeText af = annot as AnnotationFreeText;
                            lee = af.LineStyle;
                        }
                        if (!lineEndEnuSet)
                        {
                            leiSelected = new LineEndItem(lee, false);
                            lineEndEnuSet = true;
                        }
                        else
                        {
                            if (leiSelected != null && lee != leiSelected.LineEndEnu)
                            {
                                leiSelected = null;
                                break;
                            }
                        }
                    }
                }
                sdd.SelectedItem = leiSelected;
            }
            else
            {
                if (sdd.SelectedIndex != 2)
                {
                    sdd.SelectedIndex = 2;
                }
            }
        }

        /// <summary>
        /// Enables the line-style drop-down, adds or removes the dash entries to match the
        /// selection's support, and selects the shared style.
        /// </summary>
        private void UpdateLineStyle(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStyle];
            StyleDropDown sdd = tsb.DropDown as StyleDropDown;

            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.LineStyle) == (int)AnnotationPropertyEnu.LineStyle;
            tsb.Enabled = required && pEnabled;
            // The drop-down is filled lazily with the base styles from
            // AnnotationPropertyManager.ett on the first call.
            int ddCount = sdd.Count;
            if (ddCount == 0)
            {
                sdd.AddRange(AnnotationPropertyManager.ett);
                ddCount = sdd.Count;
            }
            if (required)
            {
                // Dash entries from etu are added only when dashes are supported and the list
                // holds just the base styles, and they are removed when dashes are not supported.
                // Each state is therefore reached only once.
                bool hasDash = ((int)pValidProps & (int)AnnotationPropertyEnu.LineStyleDashes) == (int)AnnotationPropertyEnu.LineStyleDashes;
                if (hasDash)
                {
                    if (ddCount == AnnotationPropertyManager.ett.Length)
                    {
                        sdd.AddRange(AnnotationPropertyManager.etu);
                    }
                }
                else if (ddCount > AnnotationPropertyManager.ett.Length)
                {
                    foreach (LineStyleItem lsi in AnnotationPropertyManager.etu)
                    {
                        sdd.Remove(lsi);
                    }
                }
                bool lineStyleSet = false;
                LineStyleItem lsiSelected = null;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.LineStyle) == (int)AnnotationPropertyEnu.LineStyle)
                    {
                        // AnnotationPropertyManager.ᐁ matches each annotation to an entry of this
                        // drop-down. The mismatch test below then compares entries by reference.
                        LineStyleItem localLSI = AnnotationPropertyManager.ᐁ(sdd, annot);
                        if (!lineStyleSet)
                        {
                            lsiSelected = localLSI;
                            lineStyleSet = true;
                        }
                        else
                        {
                            if (localLSI != lsiSelected)
                            {
                                lsiSelected = null;
                                break;
                            }
                        }
                    }
                }
                sdd.SelectedItem = lsiSelected;
            }
            else
            {
                // With no line style applicable, index 0 is selected.
                if (sdd.SelectedIndex != 0)
                {
                    sdd.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Enables the width drop-down and selects the width the selection shares. Mixed widths and
        /// widths that are not presets leave no entry selected.
        /// </summary>
        private void UpdateLineWidth(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineWidth];
            StyleDropDown sdd = tsb.DropDown as StyleDropDown;

            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.LineWidth) == (int)AnnotationPropertyEnu.LineWidth;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool widthSet = false;
                // -1 means no shared width. Example: widths 2 and 3 give -1 and an empty
                // selection, while two annotations at width 2 select the 2 entry.
                float width = -1.0f;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.LineWidth) == (int)AnnotationPropertyEnu.LineWidth)
                    {
                        float localWidth = annot.BorderWidth;
                        if (!widthSet)
                        {
                            width = localWidth;
                            widthSet = true;
                        }
                        else
                        {
                            if (localWidth != width)
                            {
                                width = -1.0f;
                                break;
                            }
                        }
                    }
                }
                if (width == -1.0f)
                {
                    sdd.SelectedItem = null;
                }
                else
                {
                    // A new item is built and looked up, so finding it depends on how
                    // LineWidthItem and StyleDropDown compare items.
                    LineWidthItem testItem = new LineWidthItem(width);
                    if (sdd.Contains(testItem))
                    {
                        sdd.SelectedItem = testItem;
                    }
                    else
                    {
                        sdd.SelectedItem = null;
                    }
                }
            }
            else
            {
                // With width not applicable, index 1 is selected.
                if (sdd.SelectedIndex != 1)
                {
                    sdd.SelectedIndex = 1;
                }
            }
        }

        /// <summary>
        /// Draws a 72x16 preview of the chosen line style with the chosen start and end shown on
        /// it, and sets it as the image of redline.ᐦ().ᐁ(). It uses the selections the earlier
        /// helpers in ᐅ() just made, and no line is drawn when no line style is selected.
        /// </summary>
        private void UpdateLinePreview()
        {
            ToolStripDropDownButton tsbLineStyle = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStyle];
            StyleDropDown sddLineStyle = tsbLineStyle.DropDown as StyleDropDown;
            LineStyleItem lsi = sddLineStyle.SelectedItem as LineStyleItem;

            ToolStripDropDownButton tsbStart = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStart];
            StyleDropDown sddStart = tsbStart.DropDown as StyleDropDown;
            LineEndItem lei0 = sddStart.SelectedItem as LineEndItem;
            ToolStripDropDownButton tsbEnd = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineEnd];
            StyleDropDown sddEnd = tsbEnd.DropDown as StyleDropDown;
            LineEndItem lei1 = sddEnd.SelectedItem as LineEndItem;
            ToolStripDropDownButton tsbWidth = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineWidth];
            // When none of the four line controls is enabled, the preview is still drawn, in dark
            // grey, with the current start and end.
            bool neither = !tsbLineStyle.Enabled && !tsbStart.Enabled && !tsbEnd.Enabled && !tsbWidth.Enabled;

            Bitmap bmp = new Bitmap(72, 16);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.HighQuality;
            if (lsi != null)
            {
                Annotation.LineEndEnum start = Annotation.LineEndEnum.EndStyleNone;
                Annotation.LineEndEnum end = Annotation.LineEndEnum.EndStyleNone;
                // A style with a cloud intensity of 1 or more is drawn without start or end
                // shapes.
                if (lsi.CloudIntensity < 1)
                {
                    if (lei0 != null)
                    {
                        // A start is drawn only if its drop-down is enabled or all four controls
                        // are disabled. The end follows the same rule.
                        if (tsbStart.Enabled || neither)
                        {
                            start = lei0.LineEndEnu;
                        }
                    }
                    if (lei1 != null)
                    {
                        if (tsbEnd.Enabled || neither)
                        {
                            end = lei1.LineEndEnu;
                        }
                    }
                }
                Color scheme = neither ? Color.DarkGray : ColorUtil.BB_COLOR_TABLE.ControlHighlight;
                lsi.ᐁ(g, new Rectangle(0, 0, 72, 16), false, neither, 10, start, end, scheme);
            }
            g.Dispose();
            // The new bitmap is set before the old one is disposed, so the item never points at a
            // disposed image. Layout is suspended during the swap.
            redline.ᐦ().ᐉ().SuspendLayout();
            redline.ᐦ().ᐁ().Image = bmp;
            if (linePreviewBitmap != null)
            {
                linePreviewBitmap.Dispose();
            }
            linePreviewBitmap = bmp;
            redline.ᐦ().ᐉ().ResumeLayout();
        }

        /// <summary>
        /// Sets the line colour swatch from the colour the selection shares, or Transparent when
        /// the colours differ or the property does not apply, and repaints the button.
        /// </summary>
        private void UpdateLineColor(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineColor];
            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.Color) == (int)AnnotationPropertyEnu.Color;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool colorSet = false;
                Color usedColor = Color.Transparent;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.Color) == (int)AnnotationPropertyEnu.Color)
                    {
                        Color localColor = annot.Color;
                        // For free text the swatch shows LineColor, not the annotation's Color.
                        if (annot is AnnotationFreeText)
                        {
                            AnnotationFreeText annotationFreeText = annot as AnnotationFreeText;
                            localColor = annotationFreeText.LineColor;
                        }
                        if (!colorSet)
                        {
                            usedColor = localColor;
                            colorSet = true;
                        }
                        else
                        {
                            if (localColor != usedColor)
                            {
                                usedColor = Color.Transparent;
                                break;
                            }
                        }
                    }
                }
                lineColor = usedColor;
            }
            else
            {
                lineColor = Color.Transparent;
            }
            tsb.Invalidate();
        }

        /// <summary>
        /// Same as UpdateLineColor, using each annotation's InteriorColor for the fill swatch.
        /// </summary>
        private void UpdateFillColor(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.FillColor];
            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.ColorFill) == (int)AnnotationPropertyEnu.ColorFill;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool colorSet = false;
                Color usedColor = Color.Transparent;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.ColorFill) == (int)AnnotationPropertyEnu.ColorFill)
                    {
                        Color localColor = annot.InteriorColor;
                        if (!colorSet)
                        {
                            usedColor = localColor;
                            colorSet = true;
                        }
                        else
                        {
                            if (localColor != usedColor)
                            {
                                usedColor = Color.Transparent;
                                break;
                            }
                        }
                    }
                }
                fillColor = usedColor;
            }
            else
            {
                fillColor = Color.Transparent;
            }
            tsb.Invalidate();
        }

        /// <summary>
        /// Enables the opacity drop-down and selects the opacity the selection shares, or nothing
        /// when the opacities differ or are not presets. Only AnnotationMarkup annotations add a
        /// value.
        /// </summary>
        private void UpdateOpacity(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Opacity];
            StyleDropDown sdd = tsb.DropDown as StyleDropDown;

            bool required = ((int)pValidProps & (int)AnnotationPropertyEnu.Opacity) == (int)AnnotationPropertyEnu.Opacity;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool opacitySet = false;
                float opacity = -1.0f;
                foreach (Annotation annot in pAnnots)
                {
                    if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.Opacity) == (int)AnnotationPropertyEnu.Opacity)
                    {
                        AnnotationMarkup annotMarkup = annot as AnnotationMarkup;
                        if (annotMarkup != null)
                        {
                            float localOpacity;
                            // For annotations that also support fill opacity, the value depends on
                            // the interior. A transparent interior without a hatch pattern uses
                            // Opacity. Otherwise shapes and free text use OpacityFill.
                            if (((int)annot.SupportedProperties & (int)AnnotationPropertyEnu.OpacityFill) == (int)AnnotationPropertyEnu.OpacityFill)
                            {
                                Color InteriorColor = annotMarkup.InteriorColor;
                                bool HatchPattern = false;
                                float opacityFill = annotMarkup.Opacity;
                                float opacityBorder = opacity;
                                if (annotMarkup is AnnotationShapeBase)
                                {
                                    AnnotationShapeBase aShape = annotMarkup as AnnotationShapeBase;
                                    opacityBorder = aShape.OpacityFill;
                                    HatchPattern = aShape.HasHatchPattern;
                                }
                                else if (annotMarkup is AnnotationFreeText)
                                {
                                    opacityBorder = (annotMarkup as AnnotationFreeText).OpacityFill;
                                }
                                if (Annotation.IsColorTransparent(InteriorColor) && !HatchPattern)
                                {
                                    localOpacity = opacityFill;
                                }
                                else
                                {
                                    localOpacity = opacityBorder;
                                }
                            }
                            else
                            {
                                localOpacity = annotMarkup.Opacity;
                            }

                            if (!opacitySet)
                            {
                                opacity = localOpacity;
                                opacitySet = true;
                            }
                            else
                            {
                                if (localOpacity != opacity)
                                {
                                    opacity = -1.0f;
                                    break;
                                }
                            }
                        }
                    }
                }
                // -1 means no shared opacity.
                if (opacity == -1.0f)
                {
                    sdd.SelectedItem = null;
                }
                else
                {
                    OpacityItem testItem = new OpacityItem(opacity);
                    if (sdd.Contains(testItem))
                    {
                        sdd.SelectedItem = testItem;
                    }
                    else
                    {
                        sdd.SelectedItem = null;
                    }
                }
            }
            else
            {
                // With opacity not applicable, index 0 is selected.
                sdd.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets the text colour swatch. An active editor makes the control apply even when the
        /// selection lacks font colour support. The editor's text is read when an editor exists,
        /// and otherwise each supporting annotation's default rich-text colour.
        /// </summary>
        private void UpdateTextColor(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.TextColor];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.ColorFont) == (int)AnnotationPropertyEnu.ColorFont;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool colorSet = false;
                Color usedColor = Color.Transparent;
                if (pActiveEditor != null)
                {
                    object oValue;
                    // A colour waiting in the editor's style queue is shown first. The stored int
                    // is converted with Color.FromArgb.
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Color, out oValue))
                    {
                        usedColor = Color.FromArgb((int)oValue);
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            Color localColor = element.Color;
                            if (!colorSet)
                            {
                                usedColor = localColor;
                                colorSet = true;
                            }
                            else
                            {
                                if (localColor != usedColor)
                                {
                                    usedColor = Color.Transparent;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The annotation path compares each supporting markup's default rich-text
                    // colour.
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.ColorFont) == (int)AnnotationPropertyEnu.ColorFont)
                            {
                                Color defaultColor = am.RichText.DefaultColor;
                                if (!colorSet)
                                {
                                    usedColor = defaultColor;
                                    colorSet = true;
                                }
                                else
                                {

                                    if (defaultColor != usedColor)
                                    {
                                        usedColor = Color.Transparent;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                fontColor = usedColor;
            }
            else
            {
                fontColor = Color.Transparent;
            }
            tsb.Invalidate();
        }

        /// <summary>
        /// Sets the text colour swatch while page text is being edited. The button is always
        /// enabled here.
        /// </summary>
        private void UpdateEditTextColor(EditText pEditText, List<APDFTextCommand> pSelectedTextCommands, Dictionary<TextPropertyEnum, object> pTextPropertyCache)
        {
            ToolStripDropDownButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.TextColor];
            tsb.Enabled = true;

            int colorInt = 0;
            bool colorIntSet = false;
            object value;
            // A colour held in the property cache wins. Otherwise the PDFTextCommandEdit commands
            // of the selection are compared, and a mismatch or no such command leaves the swatch
            // Transparent.
            if (pTextPropertyCache.TryGetValue(TextPropertyEnum.TextColor, out value))
            {
                colorInt = ((Color)value).ToArgb();
                colorIntSet = true;
            }
            else if (pSelectedTextCommands != null)
            {
                foreach (APDFTextCommand cmd in pSelectedTextCommands)
                {
                    if (cmd is PDFTextCommandEdit)
                    {
                        int localColorInt = (cmd as PDFTextCommandEdit).TextColor;
                        if (!colorIntSet)
                        {
                            colorInt = localColorInt;
                            colorIntSet = true;
                        }
                        else
                        {
                            if (colorInt != localColorInt)
                            {
                                colorIntSet = false;
                                colorInt = 0;
                                break;
                            }
                        }
                    }
                }
            }

            if (!colorIntSet)
            {
                fontColor = Color.Transparent;
            }
            else
            {
                fontColor = Color.FromArgb(colorInt);
            }
            tsb.Invalidate();
        }

        /// <summary>
        /// Fills the font combo the first time it is needed: the standard-14 families, a STANDARD
        /// separator, then the system families. Later calls return at once, so only the leading
        /// document-font section changes afterwards.
        /// </summary>
        private void FillFontList()
        {
            ToolStripComboBox tscb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font];
            // A non-empty list counts as filled.
            if (tscb.Items.Count > 0)
            {
                return;
            }

            List<FontFamilyItem> standardFamilies = propertyManager.FontFamiliesStandard14;
            List<FontFamilyItem> systemFamilies = propertyManager.FontFamiliesSystem;
            try
            {
                tscb.BeginUpdate();
                foreach (FontFamilyItem ffi in standardFamilies)
                {
                    tscb.Items.Add(ffi);
                }
                tscb.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);
                foreach (FontFamilyItem ffi in systemFamilies)
                {
                    tscb.Items.Add(ffi);
                }
            }
            finally
            {
                tscb.EndUpdate();
            }
        }

        /// <summary>
        /// Selects the font family the editor text or the selected annotations share, and maintains
        /// a leading section of fonts used by the editor's text. That section sits before the
        /// standard families, ending in SEPARATOR_ITEM_PDF.
        /// </summary>
        private void UpdateFont(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripComboBox tscb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem;
            tscb.Enabled = required && pEnabled;
            if (required)
            {
                FillFontList();
                bool familySet = false;
                FontFamilyItem currentFamily = null;
                if (pActiveEditor != null)
                {
                    List<AFontItem> usedFontItems = pActiveEditor.RichText.FontItems;
                    List<FontFamilyItem> currentFamilies = propertyManager.GetCurrentFontFamilies(usedFontItems);
                    // Old leading families are dropped, and the separator goes too when there is
                    // nothing to list above it, so the section is rebuilt with each refresh.
                    int sepIndex = tscb.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
                    if (sepIndex < 0)
                    {
                        if (currentFamilies.Count > 0)
                        {
                            tscb.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < sepIndex; i++)
                        {
                            tscb.Items.RemoveAt(0);
                        }
                        if (currentFamilies.Count == 0)
                        {
                            tscb.Items.RemoveAt(0);
                        }
                    }
                    // Inserting at 0 from the last family to the first keeps their order. [A, B]
                    // becomes A, B, separator.
                    for (int i = currentFamilies.Count - 1; i >= 0; i--)
                    {
                        tscb.Items.Insert(0, currentFamilies[i]);
                    }

                    object oValue;
                    // A queued font item is shown first. Its family is looked up among the
                    // editor's fonts and then among all families.
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontItem, out oValue))
                    {
                        AFontItem afi = oValue as AFontItem;
                        if (afi != null)
                        {
                            currentFamily = propertyManager.FindFamily(currentFamilies, afi);
                            if (currentFamily == null)
                            {
                                currentFamily = propertyManager.FindFamily(afi);
                            }
                        }
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        // With empty rich text the body element is added to the list, so the font
                        // shown is the one new text would use.
                        if (pActiveEditor.RichText.Count == 0)
                        {
                            activeElements.Add(pActiveEditor.RichText.Body);
                        }
                        foreach (AElement aelement in activeElements)
                        {
                            AFontItem localAFI = aelement.FontItem;
                            FontFamilyItem localFFI = propertyManager.FindFamily(currentFamilies, localAFI);
                            if (!familySet)
                            {
                                currentFamily = localFFI;
                                familySet = true;
                            }
                            else
                            {
                                if (localFFI != currentFamily)
                                {
                                    currentFamily = null;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without an editor the document-font section and its separator are removed,
                    // sepIndex + 1 items in all.
                    int sepIndex = tscb.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
                    if (sepIndex >= 0)
                    {
                        for (int i = 0; i < sepIndex + 1; i++)
                        {
                            tscb.Items.RemoveAt(0);
                        }
                    }
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                AFontItem localAFI = am.RichText.GetDefaultFontItem(false);
                                FontFamilyItem localFFI = null;
                                // A missing font matches no family, so the combo shows no
                                // selection for it.
                                if (!(localAFI is MissingFontItem))
                                {
                                    localFFI = propertyManager.FindFamily(localAFI);
                                }
                                if (!familySet)
                                {
                                    currentFamily = localFFI;
                                    familySet = true;
                                }
                                else
                                {
                                    if (localFFI != currentFamily)
                                    {
                                        currentFamily = null;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                tscb.SelectedItem = currentFamily;
            }
            else
            {
                tscb.SelectedItem = null;
            }
        }

        /// <summary>
        /// Font combo refresh for page-text editing. The document-font section is rebuilt from the
        /// selected commands' fonts, then a family is selected and the Bold and Italic buttons are
        /// set from the cached or shared font item.
        /// </summary>
        private void UpdateEditTextFont(EditText pEditText, List<APDFTextCommand> pSelectedTextCommands, Dictionary<TextPropertyEnum, object> pTextPropertyCache)
        {
            ToolStripComboBox tscb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font];
            // Without an edit page there is nothing to read fonts from, so the combo is disabled.
            if (pEditText.EditPage == null)
            {
                tscb.Enabled = false;
                return;
            }
            FillFontList();
            tscb.Enabled = true;
            List<AFontItem> fontItemsForSelectedCommands = null;
            if (pSelectedTextCommands.Count > 0)
            {
                fontItemsForSelectedCommands = pEditText.EditPage.TextData.GetFontsForSelectedCommands(pSelectedTextCommands);
            }
            else
            {
                fontItemsForSelectedCommands = new List<AFontItem>();
            }
            List<FontFamilyItem> currentFamilies = redline.ᐢ().GetCurrentFontFamilies(fontItemsForSelectedCommands);

            int sepIndex = tscb.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
            if (sepIndex < 0)
            {
                if (currentFamilies.Count > 0)
                {
                    tscb.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
                }
            }
            else
            {
                for (int i = 0; i < sepIndex; i++)
                {
                    tscb.Items.RemoveAt(0);
                }
                if (currentFamilies.Count == 0)
                {
                    tscb.Items.RemoveAt(0);
                }
            }
            for (int i = currentFamilies.Count - 1; i >= 0; i--)
            {
                tscb.Items.Insert(0, currentFamilies[i]);
            }

            AFontItem usedFontItem = null;
            bool fontItemSet = false;
            object value;
            // A font in the property cache wins over the fonts of the selected commands.
            if (pTextPropertyCache.TryGetValue(TextPropertyEnum.Font, out value))
            {
                usedFontItem = value as AFontItem;
                fontItemSet = true;
            }
            else
            {
                foreach (APDFTextCommand cmd in pSelectedTextCommands)
                {
                    if (cmd is PDFTextCommandEdit)
                    {
                        AFontItem localAFI = (cmd as PDFTextCommandEdit).FontItem;
                        if (!fontItemSet)
                        {
                            usedFontItem = localAFI;
                            fontItemSet = true;
                        }
                        else
                        {
                            if (usedFontItem != localAFI)
                            {
                                fontItemSet = false;
                                usedFontItem = null;
                                break;
                            }
                        }
                    }
                }
            }
            {
                ToolStripButton boldButton = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Bold];
                ToolStripButton italicButton = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Italic];
                FontFamilyItem usedFamily = null;
                if (fontItemSet)
                {
                    usedFamily = redline.ᐢ().FindFamily(currentFamilies, usedFontItem);
                    if (usedFamily == null)
                    {
                        usedFamily = redline.ᐢ().FindFamily(usedFontItem);
                    }
                    bool boldSupport = false;
                    bool italicSupport = false;
                    bool boldItalicSupport = false;
                    if (usedFamily != null)
                    {
                        usedFamily.CheckSupportedStyles(out boldSupport, out italicSupport, out boldItalicSupport);
                    }
                    boldButton.Enabled = italicSupport && (!usedFontItem.Italic || boldItalicSupport);
                    italicButton.Enabled = boldSupport && (!usedFontItem.Bold || boldItalicSupport);
                    // Disabled style buttons are also unchecked. Enabled ones take the font item's
                    // bold and italic flags.
                    if (!boldButton.Enabled)
                    {
                        boldButton.Checked = false;
                    }
                    else
                    {
                        boldButton.Checked = usedFontItem.Bold;
                    }
                    if (!italicButton.Enabled)
                    {
                        italicButton.Checked = false;
                    }
                    else
                    {
                        italicButton.Checked = usedFontItem.Italic;
                    }
                }
                else
                {
                    // With no single font item both style buttons are disabled and unchecked.
                    boldButton.Enabled = false;
                    italicButton.Enabled = false;
                    boldButton.Checked = false;
                    italicButton.Checked = false;
                }
                tscb.SelectedItem = usedFamily;
            }
        }

        /// <summary>
        /// Checks Bold and Italic from the style the editor text or the annotations share. The
        /// buttons apply under the FontItem flag, and a mixed style falls back to Normal, so both
        /// buttons end up unchecked rather than indeterminate.
        /// </summary>
        private void UpdateFontStyle(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripButton tsbBold = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Bold];
            ToolStripButton tsbItalic = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Italic];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem;
            tsbBold.Enabled = required && pEnabled;
            tsbItalic.Enabled = required && pEnabled;
            if (required)
            {
                bool styleSet = false;
                Standard14.FontStyleEnu usedStyle = Standard14.FontStyleEnu.Normal;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontStyle, out oValue))
                    {
                        usedStyle = (Standard14.FontStyleEnu)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            Standard14.FontStyleEnu localStyle = element.FontStyle;
                            if (!styleSet)
                            {
                                usedStyle = localStyle;
                                styleSet = true;
                            }
                            else
                            {
                                if (localStyle != usedStyle)
                                {
                                    usedStyle = Standard14.FontStyleEnu.Normal;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                Standard14.FontStyleEnu localStyle = am.RichText.DefaultFontStyle;
                                if (!styleSet)
                                {
                                    usedStyle = localStyle;
                                    styleSet = true;
                                }
                                else
                                {
                                    if (localStyle != usedStyle)
                                    {
                                        usedStyle = Standard14.FontStyleEnu.Normal;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Bit tests, so a BoldItalic style checks both buttons.
                tsbBold.Checked = (usedStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
                tsbItalic.Checked = (usedStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
            }
            else
            {
                tsbBold.Checked = false;
                tsbItalic.Checked = false;
            }
        }

        /// <summary>
        /// Shows the size the editor text or the annotations share as combo text. Sizes are
        /// compared exactly, and 0 stands for mixed.
        /// </summary>
        private void UpdateFontSize(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripComboBox tscb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.FontSize];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontSize) == (int)AnnotationPropertyEnu.FontSize;
            tscb.Enabled = required && pEnabled;
            if (required)
            {
                bool sizeSet = false;
                float usedFontSize = 0.0f;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.FontSize, out oValue))
                    {
                        usedFontSize = (float)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            float localSize = element.FontSize;
                            if (!sizeSet)
                            {
                                usedFontSize = localSize;
                                sizeSet = true;
                            }
                            else
                            {
                                if (localSize != usedFontSize)
                                {
                                    usedFontSize = 0.0f;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontSize) == (int)AnnotationPropertyEnu.FontSize)
                            {
                                float localFontSize = am.RichText.DefaultFontSize;
                                if (!sizeSet)
                                {
                                    usedFontSize = localFontSize;
                                    sizeSet = true;
                                }
                                else
                                {
                                    if (localFontSize != usedFontSize)
                                    {
                                        usedFontSize = 0.0f;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Sizes below 1, the mixed marker 0 included, show an empty box.
                if (usedFontSize < 1)
                {
                    tscb.Text = string.Empty;
                }
                else
                {
                    string usedText;
                    // Whole sizes show no decimals. 12.0 shows "12" and 10.5 shows "10.5".
                    if (PDFUtil.CompareFloat(usedFontSize - (float)Math.Round(usedFontSize), 0.0f))
                    {
                        usedText = usedFontSize.ToString("0");
                    }
                    else
                    {
                        usedText = usedFontSize.ToString("0.0");
                    }
                    tscb.Text = usedText;
                }
            }
            else
            {
                // With size not applicable, the "12" preset is selected.
                tscb.SelectedItem = "12";
            }
        }

        /// <summary>
        /// Size combo refresh for page-text editing. The cached size wins, then the size the
        /// selected commands share. Sizes are compared with PDFUtil.CompareFloat.
        /// </summary>
        private void UpdateEditTextFontSize(EditText pEditText, List<APDFTextCommand> pSelectedTextCommands, Dictionary<TextPropertyEnum, object> pTextPropertyCache)
        {
            ToolStripComboBox tscb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.FontSize];
            tscb.Enabled = true;

            float fontSize = -1.0f;
            bool fontSizeSet = false;
            object value;
            if (pTextPropertyCache.TryGetValue(TextPropertyEnum.FontSize, out value))
            {
                fontSize = Convert.ToSingle(value);
                fontSizeSet = true;
            }
            else if (pSelectedTextCommands != null)
            {
                foreach (APDFTextCommand cmd in pSelectedTextCommands)
                {
                    if (cmd is PDFTextCommandEdit)
                    {
                        float localFontSize = (cmd as PDFTextCommandEdit).FontSize;
                        if (!fontSizeSet)
                        {
                            fontSize = localFontSize;
                            fontSizeSet = true;
                        }
                        else
                        {
                            if (!PDFUtil.CompareFloat(localFontSize, fontSize))
                            {
                                fontSizeSet = false;
                                fontSize = -1.0f;
                                break;
                            }
                        }
                    }
                }
            }
            // The selected item is cleared before Text is set, so a preset stays unselected while
            // the typed-style text shows the value.
            tscb.SelectedItem = null;
            if (!fontSizeSet)
            {
                tscb.Text = string.Empty;
            }
            else
            {
                string fontSizeString;
                if (PDFUtil.CompareFloat(fontSize - (float)System.Math.Round(fontSize), 0.0f))
                {
                    fontSizeString = fontSize.ToString("0");
                }
                else
                {
                    fontSizeString = fontSize.ToString("0.0");
                }
                tscb.Text = fontSizeString;
            }
        }

        /// <summary>
        /// Checks Underline from the editor or the annotations, and sets Indeterminate when they
        /// differ. The FontItem flag decides whether the button applies.
        /// </summary>
        private void UpdateUnderline(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Underline];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool itemSet = false;
                bool usedItem = false;
                bool indeterminate = false;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Underline, out oValue))
                    {
                        usedItem = (bool)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            bool underline = element.Underline;
                            if (!itemSet)
                            {
                                usedItem = underline;
                                itemSet = true;
                            }
                            else
                            {
                                if (underline != usedItem)
                                {
                                    indeterminate = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                bool underline = am.RichText.DefaultUnderline;
                                if (!itemSet)
                                {
                                    usedItem = underline;
                                    itemSet = true;
                                }
                                else
                                {
                                    if (underline != usedItem)
                                    {
                                        indeterminate = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Indeterminate shows a mixed selection. Applying it relies on Underline_Click,
                // which toggles from Checked.
                if (indeterminate)
                {
                    tsb.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    tsb.Checked = usedItem;
                }
            }
            else
            {
                tsb.Checked = false;
            }
        }

        /// <summary>
        /// Same as UpdateUnderline, for line-through, using the style-queue key LineThrough.
        /// </summary>
        private void UpdateStrikethrough(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Strikethrough];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool itemSet = false;
                bool usedItem = false;
                bool indeterminate = false;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.LineThrough, out oValue))
                    {
                        usedItem = (bool)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            bool lineThrough = element.LineThrough;
                            if (!itemSet)
                            {
                                usedItem = lineThrough;
                                itemSet = true;
                            }
                            else
                            {
                                if (lineThrough != usedItem)
                                {
                                    indeterminate = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                bool lineThrough = am.RichText.DefaultStrikeThrough;
                                if (!itemSet)
                                {
                                    usedItem = lineThrough;
                                    itemSet = true;
                                }
                                else
                                {
                                    if (lineThrough != usedItem)
                                    {
                                        indeterminate = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (indeterminate)
                {
                    tsb.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    tsb.Checked = usedItem;
                }
            }
            else
            {
                tsb.Checked = false;
            }
        }

        /// <summary>
        /// Checks one alignment button from the shared justification. A mixed justification clears
        /// all three.
        /// </summary>
        private void UpdateAlignment(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripButton tsbLeft = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LeftAlignment];
            ToolStripButton tsbRight = redline.ᐦ().ᐁ()[ToolbarButtonEnu.RightAlignment];
            ToolStripButton tsbCenter = redline.ᐦ().ᐁ()[ToolbarButtonEnu.CenterAlignment];
            // With an editor, alignment applies unless the editor's annotation forces centre
            // justification. Without one, the selection's FontAlignment support decides.
            bool required = (pActiveEditor != null && !pActiveEditor.RichText.Annotation.RichTextForceCenterJustify) || ((int)pValidProps & (int)AnnotationPropertyEnu.FontAlignment) == (int)AnnotationPropertyEnu.FontAlignment;
            tsbLeft.Enabled = required && pEnabled;
            tsbRight.Enabled = required && pEnabled;
            tsbCenter.Enabled = required && pEnabled;

            if (required)
            {
                bool justificationSet = false;
                AnnotationMarkup.JustificationEnu usedJustification = AnnotationMarkup.JustificationEnu.Left;
                bool indeterminate = false;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Justification, out oValue))
                    {
                        usedJustification = (AnnotationMarkup.JustificationEnu)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            AnnotationMarkup.JustificationEnu localJust = element.Justification;
                            if (!justificationSet)
                            {
                                usedJustification = localJust;
                                justificationSet = true;
                            }
                            else
                            {
                                if (localJust != usedJustification)
                                {
                                    indeterminate = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                AnnotationMarkup.JustificationEnu localJust = am.RichText.DefaultJustification;
                                if (!justificationSet)
                                {
                                    usedJustification = localJust;
                                    justificationSet = true;
                                }
                                else
                                {
                                    if (localJust != usedJustification)
                                    {
                                        indeterminate = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (indeterminate)
                {
                    tsbLeft.Checked = false;
                    tsbRight.Checked = false;
                    tsbCenter.Checked = false;
                }
                else
                {
                    tsbLeft.Checked = (usedJustification == AnnotationMarkup.JustificationEnu.Left);
                    tsbRight.Checked = (usedJustification == AnnotationMarkup.JustificationEnu.Right);
                    tsbCenter.Checked = (usedJustification == AnnotationMarkup.JustificationEnu.Center);
                }
            }
            else
            {
                tsbLeft.Checked = false;
                tsbRight.Checked = false;
                tsbCenter.Checked = false;
            }
        }

        /// <summary>
        /// Same as UpdateUnderline, for subscript.
        /// </summary>
        private void UpdateSubscript(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Subscript];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool itemSet = false;
                bool usedItem = false;
                bool indeterminate = false;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Subscript, out oValue))
                    {
                        usedItem = (bool)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            bool underline = element.Subscript;
                            if (!itemSet)
                            {
                                usedItem = underline;
                                itemSet = true;
                            }
                            else
                            {
                                if (underline != usedItem)
                                {
                                    indeterminate = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                bool underline = am.RichText.DefaultSubscript;
                                if (!itemSet)
                                {
                                    usedItem = underline;
                                    itemSet = true;
                                }
                                else
                                {
                                    if (underline != usedItem)
                                    {
                                        indeterminate = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (indeterminate)
                {
                    tsb.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    tsb.Checked = usedItem;
                }
            }
            else
            {
                tsb.Checked = false;
            }
        }

        /// <summary>
        /// Same as UpdateUnderline, for superscript.
        /// </summary>
        private void UpdateSuperscript(RichTextEditor pActiveEditor, List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled)
        {
            ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Superscript];
            bool required = pActiveEditor != null || ((int)pValidProps & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem;
            tsb.Enabled = required && pEnabled;
            if (required)
            {
                bool itemSet = false;
                bool usedItem = false;
                bool indeterminate = false;
                if (pActiveEditor != null)
                {
                    object oValue;
                    if (pActiveEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Superscript, out oValue))
                    {
                        usedItem = (bool)oValue;
                    }
                    else
                    {
                        List<AElement> activeElements = pActiveEditor.ActiveElements;
                        foreach (AElement element in activeElements)
                        {
                            bool underline = element.Superscript;
                            if (!itemSet)
                            {
                                usedItem = underline;
                                itemSet = true;
                            }
                            else
                            {
                                if (underline != usedItem)
                                {
                                    indeterminate = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Annotation annot in pAnnots)
                    {
                        AnnotationMarkup am = annot as AnnotationMarkup;
                        if (am != null)
                        {
                            if (((int)am.SupportedProperties & (int)AnnotationPropertyEnu.FontItem) == (int)AnnotationPropertyEnu.FontItem)
                            {
                                bool underline = am.RichText.DefaultSuperscript;
                                if (!itemSet)
                                {
                                    usedItem = underline;
                                    itemSet = true;
                                }
                                else
                                {
                                    if (underline != usedItem)
                                    {
                                        indeterminate = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (indeterminate)
                {
                    tsb.CheckState = CheckState.Indeterminate;
                }
                else
                {
                    tsb.Checked = usedItem;
                }
            }
            else
            {
                tsb.Checked = false;
            }
        }

        /// <summary>
        /// Enables both mirror buttons when editing is allowed, the document is not temporary, and
        /// the selection supports rotation or includes a grouped parent.
        /// </summary>
        private void UpdateMirror(List<Annotation> pAnnots, AnnotationPropertyEnu pValidProps, bool pEnabled, bool pTempDoc)
        {
            bool bHasGroupedParent = false;
            if (pAnnots != null)
            {
                foreach (Annotation annot in pAnnots)
                {
                    if (annot.IsGroupedParent)
                    {
                        bHasGroupedParent = true;
                        break;
                    }
                }
            }
            bool required = pEnabled && !pTempDoc;
            required &= (((int)pValidProps & (int)AnnotationPropertyEnu.Rotation) == (int)AnnotationPropertyEnu.Rotation || bHasGroupedParent);
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.MirrorHorizontal].Enabled = required;
            redline.ᐦ().ᐁ()[ToolbarButtonEnu.MirrorVertical].Enabled = required;
        }
        #endregion

        #region IAnnotationPropertiesProvider Members

        /// <summary>
        /// The three colour properties return the cached swatch colours, which a selection handler
        /// has just set when UpdateAnnotations reads them.
        /// </summary>
        public Color Color
        {
            get { return lineColor; }
        }

        public Color ColorFill
        {
            get { return fillColor; }
        }

        public Color ColorFont
        {
            get { return fontColor; }
        }

        /// <summary>
        /// The toolbar offers no control for these values, so reading them throws. The calls to
        /// UpdateAnnotations in this class pass only change flags for values this class supplies.
        /// </summary>
        public Color ColorMask
        {
            get { throw new Exception("Toolbars do not support ColorMask"); }
        }

        public float ColorMaskTolerance
        {
            get { throw new Exception("Toolbars do not support ColorMaskTolerance"); }
        }

        public float Opacity
        {
            get { throw new Exception("Toolbars do not support Opacity"); }
        }

        public float OpacityFill
        {
            get { throw new Exception("Toolbars do not support OpacityFill"); }
        }

        /// <summary>
        /// Reads the selected opacity entry, and gives 1.0 when none is selected.
        /// </summary>
        public float OpacityDynamic
        {
            get
            {
                StyleDropDown sdd = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Opacity].DropDown as StyleDropDown;
                OpacityItem item = sdd.SelectedItem as OpacityItem;
                if (item != null)
                {
                    return item.Opacity;
                }
                else
                {
                    return 1.0f;
                }
            }
        }

        /// <summary>
        /// Reads the width of the selected width entry.
        /// </summary>
        public float LineWidth
        {
            get
            {
                StyleDropDown sdd = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineWidth].DropDown as StyleDropDown;
                return (sdd.SelectedItem as LineWidthItem).Width;
            }
        }

        /// <summary>
        /// May return null when no style is selected.
        /// </summary>
        public LineStyleItem LineStyle
        {
            get
            {
                StyleDropDown sdd = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStyle].DropDown as StyleDropDown;
                return sdd.SelectedItem as LineStyleItem;
            }
        }

        /// <summary>
        /// No selection means EndStyleNone.
        /// </summary>
        public Annotation.LineEndEnum LineStart
        {
            get
            {
                StyleDropDown sdd = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineStart].DropDown as StyleDropDown;
                LineEndItem lei = sdd.SelectedItem as LineEndItem;
                if (lei == null)
                {
                    return Annotation.LineEndEnum.EndStyleNone;
                }
                return lei.LineEndEnu;
            }
        }

        public Annotation.LineEndEnum LineEnd
        {
            get
            {
                StyleDropDown sdd = redline.ᐦ().ᐁ()[ToolbarButtonEnu.LineEnd].DropDown as StyleDropDown;
                LineEndItem lei = sdd.SelectedItem as LineEndItem;
                if (lei == null)
                {
                    return Annotation.LineEndEnum.EndStyleNone;
                }
                return lei.LineEndEnu;
            }
        }

        /// <summary>
        /// Builds the font to apply from the selected family and the Bold and Italic buttons. It
        /// returns null when no family is selected, for example on a mixed selection.
        /// </summary>
        public AFontItem FontItem
        {
            get
            {
                FontFamilyItem ffi = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Font].SelectedItem as FontFamilyItem;
                if (ffi == null)
                {
                    return null;
                }
                Standard14.FontStyleEnu current = this.FontStyle;
                bool i = ((int)current & (int)Standard14.FontStyleEnu.Italic) == (int)Standard14.FontStyleEnu.Italic;
                bool b = ((int)current & (int)Standard14.FontStyleEnu.Bold) == (int)Standard14.FontStyleEnu.Bold;
                AFontItem ret = ffi.Lookup(i, b);
                return ret;
            }
        }

        /// <summary>
        /// Combines the Bold and Italic buttons into style flags. An Indeterminate state does not
        /// count as checked here.
        /// </summary>
        public Standard14.FontStyleEnu FontStyle
        {
            get
            {
                Standard14.FontStyleEnu ret = Standard14.FontStyleEnu.Normal;
                if (redline.ᐦ().ᐁ()[ToolbarButtonEnu.Bold].Checked) { ret |= Standard14.FontStyleEnu.Bold; }
                if (redline.ᐦ().ᐁ()[ToolbarButtonEnu.Italic].Checked) { ret |= Standard14.FontStyleEnu.Italic; }
                return ret;
            }
        }

        /// <summary>
        /// Parses the size combo text with the current culture. Values below 1 become 8 and values
        /// above 144 become 144. Example: "200" gives 144, "0.5" gives 8, and "" fails to parse, is
        /// reported silently, and gives 8.
        /// </summary>
        public float FontSize
        {
            get
            {
                try
                {
                    float size = float.Parse(redline.ᐦ().ᐁ()[ToolbarButtonEnu.FontSize].Text);
                    if (size < 1.0f)
                    {
                        size = 8.0f;
                    }
                    if (size > 144.0f)
                    {
                        size = 144.0f;
                    }
                    return size;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.ErrSilent(e);
                    return 8.0f;
                }
            }
        }

        /// <summary>
        /// Center is tested before Right, so Center wins if both are checked. With neither checked
        /// the result is Left.
        /// </summary>
        public Annotation.JustificationEnu FontAlignment
        {
            get
            {
                Annotation.JustificationEnu ret = Annotation.JustificationEnu.Left;
                if (redline.ᐦ().ᐁ()[ToolbarButtonEnu.CenterAlignment].Checked)
                {
                    ret = Annotation.JustificationEnu.Center;
                }
                else if (redline.ᐦ().ᐁ()[ToolbarButtonEnu.RightAlignment].Checked)
                {
                    ret = Annotation.JustificationEnu.Right;
                }
                return ret;
            }
        }

        /// <summary>
        /// The four text-style properties read the button's Checked state.
        /// </summary>
        public bool FontUnderline
        {
            get
            {
                ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Underline];
                return tsb.Checked;
            }
        }

        public bool FontStrikeThrough
        {
            get
            {
                ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Strikethrough];
                return tsb.Checked;
            }
        }

        public bool FontSubscript
        {
            get
            {
                ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Subscript];
                return tsb.Checked;
            }
        }

        public bool FontSuperscript
        {
            get
            {
                ToolStripButton tsb = redline.ᐦ().ᐁ()[ToolbarButtonEnu.Superscript];
                return tsb.Checked;
            }
        }

        /// <summary>
        /// These values are not shown on the toolbar, so reading them throws
        /// NotImplementedException.
        /// </summary>
        public float Rotation
        {
            get { throw new NotImplementedException("Toolbars do not support Rotation"); }
        }

        public string Author
        {
            get { throw new NotImplementedException("Toolbars do not support Author"); }
        }

        public string Subject
        {
            get { throw new NotImplementedException("Toolbars do not support Subject"); }
        }

        public PDFRichText Comments
        {
            get { throw new NotImplementedException("Toolbars do not support Comments"); }
        }

        public bool Lock
        {
            get { throw new NotImplementedException("Toolbars do not support Lock"); }
        }

        public float LayoutLocationX
        {
            get { throw new NotImplementedException("Toolbars do not support LayoutLocationX"); }
        }

        public float LayoutLocationY
        {
            get { throw new NotImplementedException("Toolbars do not support LayoutLocationY"); }
        }

        public float LayoutSizeWidth
        {
            get { throw new NotImplementedException("Toolbars do not support LayoutSizeWidth"); }
        }

        public float LayoutSizeHeight
        {
            get { throw new NotImplementedException("Toolbars do not support LayoutSizeHeight"); }
        }

        public MeasureCountStyleEnum CountStyle
        {
            get { throw new Exception("Toolbars do not support Count Style"); }
        }

        public float CountScale
        {
            get { throw new Exception("Toolbars do not support Count Scale"); }
        }

        public string Label
        {
            get { throw new Exception("Toolbars do not support Label"); }
        }
        #endregion

        #region Classes

        /// <summary>
        /// A menu entry for one stamp file. It is labelled with the file name, matched on StampPath
        /// by the watcher handlers, and clicking it puts the view in AddStamp mode with that file.
        /// </summary>
        private class StampMenuItem : ToolStripMenuItem
        {
            private Redline redline;
            private string stampPath;
            private string fileName;
            #region Constructors

            public StampMenuItem(Redline pRedline, string pPath)
            {
                redline = pRedline;
                stampPath = pPath;
                fileName = Path.GetFileName(pPath);
                this.Text = fileName;
                this.ImageAlign = ContentAlignment.MiddleCenter;
                this.ImageScaling = ToolStripItemImageScaling.None;
                this.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                this.Click += StampMenuItem_Click;
            }

            /// <summary>
            /// Switches to AddStamp mode, points the stamp object from redline.ᐏ() at this file,
            /// and refreshes the stamp property panel. The file is set between Edit and Rebuild, so
            /// the stamp is rebuilt from the chosen file.
            /// </summary>
            private void StampMenuItem_Click(object pSender, EventArgs eArgs)
            {
                // Assumes the properties dock tab exists. A null result would throw here.
                DockTabProperties dockTabProperties = redline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                AnnotationStampPropertyPanel stampPropertyPanel = dockTabProperties.StampPropertyPanel;
                stampPropertyPanel.ᐃ();
                redline.SetInteractionMode(InteractionModeEnu.AddStamp);
                AnnotationBRXStamp current = redline.ᐏ() as AnnotationBRXStamp;
                if (current != null)
                {
                    current.Edit();
                    current.BRXFileName = stampPath;
                    current.Rebuild();
                }
                stampPropertyPanel.RefreshDisplay();
            }
            #endregion
            public string StampPath
            {
                get { return stampPath; }
            }

            /// <summary>
            /// Updates the path and label after a rename. The item keeps its position in the menu.
            /// </summary>
            public void UpdatePath(string pNewPath)
            {
                stampPath = pNewPath;
                fileName = Path.GetFileName(stampPath);
                this.Text = fileName;
            }
        }

        /// <summary>
        /// Renderer for the two mode strips that draws highlighted backgrounds for buttons that
        /// ᐁ(ToolStripItem) reports as active.
        /// </summary>
        private class StickyRenderer : ToolStripProfessionalRenderer
        {
            private AnnotationToolbarManager toolbarManager;

            public StickyRenderer(AnnotationToolbarManager pToolbarManager) : base(ColorUtil.BB_COLOR_TABLE)
            {
                toolbarManager = pToolbarManager;
                // Square corners, so the drawn background rectangles line up with the button
                // bounds.
                this.RoundedEdges = false;
            }

            /// <summary>
            /// Classic mode draws active buttons itself. Otherwise ColorUtil.MirilixRenderer gets
            /// the first chance to draw any button. Anything left unhandled, including non-button
            /// items, falls through to the base renderer.
            /// </summary>
            protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
            {
                ToolStripButton tsb = e.Item as ToolStripButton;
                if (tsb != null)
                {
                    RectangleF rectF = new RectangleF(0.0f, 0.0f, tsb.Width - 1, tsb.Height - 1);
                    bool isSticky = toolbarManager.ᐁ(e.Item);
                    if (ColorUtil.BB_COLOR_TABLE.ClassicMode && isSticky)
                    {
                        // Hover is worked out from the live cursor position, converted into strip
                        // coordinates and tested against the button bounds.
                        Point mousePoint = e.ToolStrip.PointToClient(Cursor.Position);
                        bool didHover = tsb.Bounds.Contains(mousePoint);
                        Brush b = null;
                        Rectangle rect = Rectangle.Round(rectF);
                        // Checked buttons always get a white-to-light-blue gradient, vertical when
                        // hovered and diagonal otherwise. Unchecked buttons get a gradient only
                        // while hovered or selected.
                        if (tsb.Checked)
                        {
                            if (didHover)
                            {
                                b = new LinearGradientBrush(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), Color.White, ColorUtil.BB_LIGHTBLUE);
                            }
                            else
                            {
                                b = new LinearGradientBrush(new Point(rect.Right, rect.Top), new Point(rect.Left, rect.Bottom), Color.White, ColorUtil.BB_LIGHTBLUE);
                            }
                        }
                        else if (didHover)
                        {
                            if (tsb.Pressed)
                            {
                                b = new LinearGradientBrush(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), Color.White, ColorUtil.BB_LIGHTBLUE);
                            }
                            else
                            {
                                b = new LinearGradientBrush(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), ColorUtil.BB_LIGHTBLUE, Color.LightGray);
                            }
                        }
                        else if (tsb.Selected)
                        {
                            b = new LinearGradientBrush(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), ColorUtil.BB_LIGHTBLUE, Color.LightGray);
                        }
                        // After a background is drawn the base renderer is skipped, so its
                        // background does not paint over the custom one.
                        if (b != null)
                        {
                            e.Graphics.FillRectangle(b, rect);
                            e.Graphics.DrawRectangle(Pens.Black, rect);
                            b.Dispose();
                            return;
                        }
                    }
                    else
                    {
                        // The Mirilix renderer receives the checked and sticky states and reports
                        // whether it drew the background itself.
                        bool handled = ColorUtil.MirilixRenderer.ProcessOnRenderButtonBackground(e, rectF, tsb.Checked, isSticky);
                        if (handled)
                        {
                            return;
                        }
                    }
                }
                base.OnRenderButtonBackground(e);
            }
        }

        #endregion
    }
}
