/*
 * Keeps an ordered list of hatch sets and persists it as user settings, one element per set with
 * an index attribute that restores the order on load. Sets come from .bhx files in the application
 * configuration folder, either found there when the list is empty or copied in by import, and are
 * loaded lazily when their patterns are first needed. The same list order drives the hatch set
 * menu, pattern lookup by name, the annotation pattern combo box and the saved indices.
 * RefreshDisplay rebuilds the menu and asks the Properties tab and annotation toolbar to reload; a
 * loaded-once flag defers that work until the menu first opens or settings arrive after a first
 * display.
 */
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Controls;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.UI.Controls;
using Mirilix.Windows.UI.WinForms.Controls;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Windows.UI.Themes;
using Mirilix.Framework.Dialogs;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Windows.UI.WPF.Controls;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;
using BBNumericUpDown = Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown;

namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Enumerating the manager yields the sets in list order, which is the order used for lookups,
    /// combo box filling and saving.
    /// </summary>
    public class HatchSetManager : IUserSettings, IEnumerable<HatchSet>
    {
        #region Constants

        /// <summary>
        /// Const that is used to control where in the preferences the saved settings appear.
        /// </summary>
        public const string HATCH_SET_MANAGER = "HatchSetManager";
        /// <summary>
        /// Const used to identify the Hatch Set Header.
        /// </summary>
        public const string HATCH_SET_HEADER = "MirilixRevuHatchSet";

        /// <summary>
        /// Const used for identifying the key that will be used with XMLs. LOAD APPLICATION ONLY
        /// </summary>
        public const string KEY_HATCH_SET = "HatchSet";
        /// <summary>
        /// Attribute holding a set's position when settings are written; read back to sort sets on
        /// load.
        /// </summary>
        internal const string KEY_NAME = "Name";
        internal const string KEY_INDEX = "Index";
        #endregion

        /// <summary>
        /// Ordered set list; LoadUserSettings replaces it with a new instance rather than clearing
        /// it.
        /// </summary>
        List<HatchSet> m_oSets;

        private readonly IShowMessage _messageManager;
        private readonly IEntitlementService _entitlementService;

        /// <summary>
        /// Gets the annotation items.
        /// </summary>
        public List<HatchPatternItem> AnnotationItems { get; }

        #region Event Handlers

        ToolStripSeparator m_oSeparator;
        ToolStripMenuItem m_oManage;
        ToolStripMenuItem m_oHatchSetMenu;
        /// <summary>
        /// Set once the menu has been built; LoadUserSettings refreshes the display only when this
        /// is true, and the menu's Opening handler builds the menu only while it is false.
        /// </summary>
        bool m_bLoadedOnce;

        #region Ctor

        /// <summary>
        /// ctor.
        /// </summary>
        public HatchSetManager(IShowMessage messageManager, IEntitlementService entitlementService)
        {
            m_oSets = new List<HatchSet>();

            m_oSeparator = null;
            m_oManage = null;
            m_oHatchSetMenu = null;
            m_bLoadedOnce = false;

            AnnotationItems = new List<HatchPatternItem>();

            _messageManager = messageManager;
            _entitlementService = entitlementService ?? throw new System.ArgumentNullException(nameof(entitlementService));

            // Registers under the HATCH_SET_MANAGER key so the preference manager can call
            // LoadUserSettings and SaveUserSettings on this instance.
            Redline.Core.PreferenceManager.Register(HATCH_SET_MANAGER, this, false);
        }

        #endregion

        /// <summary>
        /// When the menu is placed in a drop-down, hook that drop-down's Opening event so the menu
        /// can be filled the first time it is shown.
        /// </summary>
        private void m_oHatchSetMenu_OwnerChanged(object sender, System.EventArgs e)
        {
            if (m_oHatchSetMenu.Owner is ToolStripDropDownMenu tsddm)
            {
                tsddm.Opening += tsddm_Opening;
            }
        }

        internal void SetLoadedOnce()
        {
            m_bLoadedOnce = true;
        }

        private void tsddm_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // RefreshDisplay sets the flag itself, so only the first opening rebuilds the menu;
            // later changes refresh it through the manage dialog, item clicks or settings loads.
            if (!m_bLoadedOnce)
            {
                RefreshDisplay();
            }
        }

        private void m_oManage_Click(object sender, System.EventArgs e)
        {
            using (DialogManageHatchSets dmhs = new DialogManageHatchSets(this, _messageManager))
                dmhs.ShowDialog(Redline.Core.ParentWindow);
            // The dialog can add, remove, reorder or reload sets, so the menu and dependent views
            // are rebuilt after it closes whatever its result.
            RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            m_bLoadedOnce = true;
            if (m_oHatchSetMenu != null)
            {
                // Only items carrying a Tag, which is how the set items built below are marked,
                // get their click handler detached before the items are cleared.
                foreach (var generic in m_oHatchSetMenu.DropDownItems)
                {
                    if (generic is ToolStripMenuItem item && item.Tag != null)
                    {
                        item.Click -= hsItem_Click;
                    }
                }

                m_oHatchSetMenu.DropDownItems.Clear();

                foreach (var set in m_oSets)
                {
                    ToolStripMenuItem mi = new NorraReltripMenuItem(set.Title);
                    mi.Checked = !set.Hidden;
                    mi.Tag = set;
                    m_oHatchSetMenu.DropDownItems.Add(mi);
                    mi.Click += hsItem_Click;
                }

                // Clear removed the shared separator and manage items too, so they are appended
                // again after the set items on every rebuild.
                m_oHatchSetMenu.DropDownItems.Add(m_oSeparator);
                m_oHatchSetMenu.DropDownItems.Add(m_oManage);
            }

            // The Properties tab and the annotation toolbar also list hatch sets, so both are
            // reset to match the current list and visibility.
            if (Redline.Core.DockTabs["Properties"] is DockTabProperties dtp)
            {
                dtp.ResetHatchState();
            }

            Revu.Application.AnnotationToolbarManager.LoadHatchDropDown();
        }

        private void hsItem_Click(object sender, System.EventArgs e)
        {
            ToolStripMenuItem mi = sender as ToolStripMenuItem;
            HatchSet set = mi.Tag as HatchSet;
            if (set != null)
            {
                // Toggles the set's visibility and mirrors it in the check mark: checked means
                // visible; the new state is saved with the set's settings.
                set.Hidden = !set.Hidden;
                mi.Checked = !set.Hidden;
                if (Redline.Core.DockTabs["Properties"] is DockTabProperties dtp)
                {
                    dtp.ResetHatchState();
                }

                Revu.Application.AnnotationToolbarManager.LoadHatchDropDown();
            }
        }
        #endregion

        #region Public Members

        internal void GuaranteeStandard()
        {
            // Only an empty list is seeded, so once the user has any set the configuration folder
            // is not rescanned.
            if (m_oSets.Count == 0)
            {
                string[] hsNames = Mirilix.Core.Utilities.IO.BBDirectory.GetFilesSafe(Revu.Application.ConfigurationPath, "*.bhx");
                foreach (var name in hsNames)
                {
                    // Each found file goes through AddSet with relative forcing, so files directly
                    // in the configuration folder are stored by relative path and duplicates are
                    // skipped.
                    AddSet(name, true);
                }
            }
        }

        internal HatchSet FindHatchSetByPath(string pPath)
        {
            foreach (HatchSet hs in m_oSets)
            {
                // Linear search in list order; the first set whose path compares equal is
                // returned, null if none.
                if (Mirilix.Core.Utilities.Win32Util.ComparePaths(hs.FullPath, pPath))
                    return hs;
            }
            return null;
        }

        /// <summary>
        /// Finds the bitmap with name <paramref name="name"/> by checking each loaded hatchset.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.HatchPattern FindHatchPattern(string name)
        {
            // Searches every set, hidden ones included, loading each unloaded set as it goes, so a
            // lookup can load every set before returning null; with duplicate names, the set
            // earliest in the list wins.
            foreach (HatchSet hs in this)
            {
                if (!hs.Loaded)
                    hs.Load();
                HatchPattern hp = hs.FirstOrDefault((pHp) => (pHp.Name == name));
                if (hp != null) return hp;
            }
            return null;
        }

        /// <summary>
        /// Drops a loaded set's patterns and reads its file again.
        /// </summary>
        internal void ReloadHatchSet(HatchSet pHatchSet)
        {
            // Unloading first makes Load read the file again instead of keeping patterns already
            // in memory.
            pHatchSet.Unload();
            pHatchSet.Load();
        }

        internal HatchSet AddSet(string pTitle, string pFileName)
        {
            // Unlike the other overload, this adds without checking for a set with the same path,
            // so duplicates are possible.
            HatchSet set = new HatchSet(pTitle, pFileName);
            m_oSets.Add(set);
            return set;
        }

        /// <summary>
        ///     Opimimstically makes <paramref name="pFileName"/> relative to application.
        /// </summary>
        internal HatchSet AddSet(string pFileName, bool pForceRelative)
        {
            // An existing set with the same path is returned instead of adding a second one.
            HatchSet ret = FindHatchSetByPath(pFileName);
            if (ret != null)
                return ret;

            if (pForceRelative)
            {
                try
                {
                    // Only a file directly in the configuration folder, not in a subfolder, is
                    // stored relative to it; for example a rooted path to a file in that folder
                    // becomes a path relative to the configuration folder.
                    if (Path.IsPathRooted(pFileName) &&
                        Win32Util.ComparePaths(Revu.Application.ConfigurationPath, Path.GetDirectoryName(pFileName)))
                    {
                        pFileName = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pFileName);
                    }
                }
                catch { }
            }
            ret = new HatchSet(pFileName);
            m_oSets.Add(ret);
            return ret;
        }

        internal void UnloadSets()
        {
            foreach (var hs in m_oSets)
            {
                hs.Unload();
            }
        }

        public bool ImportSet(string pPath, bool pSilent)
        {
            // Imports always target the configuration folder under the source's file name;
            // sameFile is true when the source already is that target, in which case no delete or
            // copy is done.
            string target = Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pPath));
            bool sameFile = Win32Util.ComparePaths(Path.GetFullPath(pPath), Path.GetFullPath(target));
            // A set already listed for the target path is refused, with an error message only when
            // not silent.
            if (FindHatchSetByPath(target) != null)
            {
                if (!pSilent)
                    _messageManager.DoErrorMessage(CoreLoc.Translated.StrHatchSetAlreadyLoaded);
                return false;
            }
            else if (File.Exists(target))
            {
                // An existing file that is not listed is overwritten only after the user answers
                // Yes; silent imports report a message and refuse instead.
                if (!pSilent)
                {// check with the user before overwriting an existing HatchSet
                    using DialogQuestion dq = new DialogQuestion();
                    dq.SetupQuestion(CoreLoc.Translated.StrOverwriteHatchSet,
                        CoreLoc.Translated.StrHatchSetAlreadyExistsWouldYouLikeToOverwrite, DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (dq.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                    {
                        if (!sameFile)
                            File.Delete(target);
                    }
                    else
                        return false;
                }
                else
                {
                    PDFUtil.Report.Msg(string.Format(CoreLoc.Translated.StrDidNotLoadHatchSetFileAlreadyExists, Path.GetFileName(target)));
                    return false;
                }
            }
            
            // File.Copy does not overwrite, which is why the existing target was deleted above
            // when the user agreed.
            if (!sameFile)
                File.Copy(pPath, target);
            try // check if we should make the file writable
            {
                string tempPath = Path.GetTempPath().ToLower();
                // A read-only source under the temp folder makes the copy read-only too, so the
                // flag is cleared on the target; the check is a case-insensitive prefix match on
                // full paths.
                if (Path.GetFullPath(pPath).ToLower().StartsWith(tempPath) &&
                    (File.GetAttributes(pPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    FileAttributes att = File.GetAttributes(target);
                    // OR then XOR clears the read-only bit whether or not it was set, leaving
                    // every other attribute unchanged.
                    att = (att | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly;
                    File.SetAttributes(target, att);
                }
            }
            catch (System.Exception oEx)
            {
                // Attribute failures are only reported; the set is still added and the import
                // returns true.
                PDFUtil.Report.Err(oEx);
            }

            AddSet(target, true);

            return true;
        }
        
        internal void DeleteSet(HatchSet pSet)
        {
            // Removes the set from the list only; its file stays in the configuration folder.
            m_oSets.Remove(pSet);
        }
        internal void MoveUp(HatchSet pSet)
        {
            if (m_oSets.Contains(pSet))
            {
                int index = m_oSets.IndexOf(pSet);
                // The first set stays in place; for example moving index 2 up removes it and
                // reinserts it at index 1, which also changes which set wins name lookups.
                if (index > 0)
                {
                    m_oSets.RemoveAt(index);
                    m_oSets.Insert(index - 1, pSet);
                }
            }
        }
        internal void MoveDown(HatchSet pSet)
        {
            if (m_oSets.Contains(pSet))
            {
                int index = m_oSets.IndexOf(pSet);
                // The last set stays in place, so moving down at Count - 1 does nothing.
                if (index < m_oSets.Count - 1)
                {
                    m_oSets.RemoveAt(index);
                    m_oSets.Insert(index + 1, pSet);
                }
            }
        }

        #endregion

        #region IUserSettings Members

        public void LoadUserSettings(XElement pXel)
        {
            // The current list is discarded, so sets not present in the XML are dropped from the
            // manager.
            m_oSets = new List<HatchSet>();
            Dictionary<int, HatchSet> nodes = new Dictionary<int, HatchSet>();
            var enumerator = pXel.Elements(KEY_HATCH_SET);
            if (enumerator != null)
            {
                foreach (XElement xel in enumerator)
                {
                    var attri = xel.Attribute(KEY_INDEX);
                    // A missing or non-numeric Index attribute makes this throw and stops the
                    // load; a duplicate index keeps the set read last.
                    int index = int.Parse(attri.Value);
                    nodes[index] = new HatchSet(xel);

                    // A set that carries an embedded header element has it handed to the profile
                    // manager as a dependency.
                    var dependencyNode = xel.Element(HATCH_SET_HEADER);
                    if (dependencyNode != null)
                    {
                        bool b;
                        Revu.Application.ProfileManager.ImportDependency(xel, dependencyNode, false, out b);
                    }
                }
            }

            List<int> keys = new List<int>(nodes.Keys);
            // Sorting the indices restores the saved order even with gaps or shuffled elements;
            // indices 5, 2, 9 give the sets at 2, 5, 9 in that order.
            keys.Sort();

            foreach (int index in keys)
            {
                var cur = nodes[index];

                m_oSets.Add(cur);
            }

            // The menu is rebuilt only when it was already displayed; otherwise the first Opening
            // builds it.
            if (m_bLoadedOnce)
            {
                RefreshDisplay();
            }
        }

        public void SaveUserSettings(System.Xml.XmlWriter pXmlTextWriter)
        {
            for (int i = 0; i < m_oSets.Count; i++)
            {
                var hs = m_oSets[i];
                pXmlTextWriter.WriteStartElement(KEY_HATCH_SET);
                // Indices are written as the current list position, 0 to Count - 1, which
                // LoadUserSettings sorts on.
                pXmlTextWriter.WriteAttributeString(KEY_INDEX, i.ToString());
                hs.Save(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<HatchSet> GetEnumerator()
        {
            // Yields the live list, so adding or removing sets while a caller is still enumerating
            // throws InvalidOperationException.
            foreach (var cur in m_oSets)
            {
                yield return cur;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var cur in m_oSets)
            {
                yield return cur;
            }
        }

        #endregion

        internal static void InitializeCombo(ComboBoxTallItems pComboBox)
        {
            pComboBox.DisplayMember = "DisplayText";
            // Variable owner drawing hands each entry to its HatchPatternItem for drawing, so the
            // combo must hold only HatchPatternItem objects.
            pComboBox.DrawMode = DrawMode.OwnerDrawVariable;
            pComboBox.DrawItem += pComboBox_DrawItem;
            pComboBox.MaxDropDownItems = 18;
            pComboBox.DropDownWidth = 192;
            pComboBox.ItemSizeFactor = 2;
        }

        private static void pComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, such as an empty selection area, so
            // nothing is drawn then.
            if (e.Index > -1)
            {
                var hpItem = (sender as System.Windows.Forms.ComboBox).Items[e.Index] as HatchPatternItem;
                hpItem.DrawItem(e, true);
            }
        }

        #region PropertyPanel Support

        /// <summary>
        /// Raised at the end of each RefreshHatchPatterns call that is not skipped because the list
        /// is dropped down.
        /// </summary>
        public event System.EventHandler HatchPatternsUpdated;

        #region Annotation Panel Suppport

        /// <summary>
        /// Refreshes hatch patterns on the annotation panel (a little different in rendering).
        /// </summary>
        public void RefreshHatchPatterns(System.Windows.Forms.ComboBox pComboBox, BBNumericUpDown pNumericUpDown, System.Windows.Forms.Label pLabelComboBox, System.Windows.Forms.Label pLabelNumericUpDown, BBColorPickerButton pButton, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, ref bool pComboLoaded, AnnotationPropertyPanel.RefreshEnabledStatusEnu pEnabledStatus)
        {
            // Returns early while the list is open, leaving items and selection untouched.
            if (pComboBox.DroppedDown)
                return;

            // The caller owns the loaded flag; items are rebuilt only while it is false, and it is
            // set true here, so later calls only update the selection and value controls.
            if (!pComboLoaded)
            {
                pComboBox.Items.Clear();
                AnnotationItems.Clear();

                // AnnotationItems is built in step with the combo items but never gets the
                // trailing Manage entry, so it holds one item fewer when the list is filled.
                pComboBox.Items.Add(new HatchPatternItem(CoreLoc.Translated.StrNoneFeminineForm, HatchPatternItem.StringTypeEnu.Pattern, true));
                AnnotationItems.Add(new HatchPatternItem(CoreLoc.Translated.StrNoneFeminineForm, HatchPatternItem.StringTypeEnu.Pattern, true));

                if (Redline.Core != null)
                {
                    Revu.Application.HatchSetManager.GuaranteeStandard();

                    bool custom = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ApplyCustomHatchPatterns");
                    bool manage = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ManageHatchPatterns");
                    foreach (HatchSet hs in Revu.Application.HatchSetManager)
                    {
                        // A hidden set is listed only if it is standard and the manage feature is
                        // off; a visible set is listed if it is standard or either feature is on.
                        // For example, a hidden custom set is never listed.
                        if (hs.Hidden ? (!manage && hs.IsStandard) : (hs.IsStandard || custom || manage))
                        {
                            bool isLoaded = hs.Loaded;
                            if (!isLoaded)
                            {

                                isLoaded = hs.Load();
                            }

                            // The last argument is true only for standard sets or with custom
                            // patterns enabled, so with only the manage feature a custom set's
                            // header and patterns get false.
                            pComboBox.Items.Add(new HatchPatternItem(hs.Title, HatchPatternItem.StringTypeEnu.Header, hs.IsStandard || custom));
                            AnnotationItems.Add(new HatchPatternItem(hs.Title, HatchPatternItem.StringTypeEnu.Header, hs.IsStandard || custom));

                            if (isLoaded)
                            {
                                foreach (HatchPattern hp in hs)
                                {
                                    pComboBox.Items.Add(new HatchPatternItem(hp, HatchPatternItem.StringTypeEnu.Pattern, hs.IsStandard || custom));
                                    AnnotationItems.Add(new HatchPatternItem(hp, HatchPatternItem.StringTypeEnu.Pattern, hs.IsStandard || custom));
                                }
                            }
                            else
                            {
                                // A set whose file fails to load still gets its header, followed
                                // by a missing-set item instead of patterns.
                                pComboBox.Items.Add(new HatchPatternItem(new HatchSet.HatchSetMissingItem(hs), true));
                                AnnotationItems.Add(new HatchPatternItem(new HatchSet.HatchSetMissingItem(hs), true));
                            }
                        }
                    }
                    pComboBox.Items.Add(new HatchPatternItem(CoreLoc.Translated.StrManageDotDotDot, HatchPatternItem.StringTypeEnu.Manage, manage));
                }
                pComboLoaded = true;
            }

            bool anySupports = false;
            bool commonEnabled = pEnabledStatus == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
            bool hasSeenName = false;
            string commonName = null;
            float? commonScale = null;
            BBColor? commonColor = null;
            bool multipleNames = false, multipleScales = false, multipleColors = false;

            foreach (Annotation anno in pAnnotations)
            {
                // Only shape annotations that support hatch patterns count; hasSeenName turns true
                // with the first one even if it has no hatch, so its null name takes part in the
                // comparison.
                if (anno.SupportedProperties.HasFlag(AnnotationPropertyEnu.HatchPattern))
                {
                    if (anno is AnnotationShapeBase asb && asb.SupportsHatchPatterns)
                    {
                        string myName = null;
                        float? myScale = null;
                        BBColor? myColor = null;

                        if (asb.HasHatchPattern)
                        {
                            anySupports = true;
                            myName = asb.HatchName;
                            myScale = asb.HatchScale;
                            myColor = asb.HatchColor;
                        }

                        // A null name counts as a distinct name, so one annotation with a hatch
                        // and one without gives multipleNames.
                        if (!multipleNames)
                        {
                            if (!hasSeenName)
                            {
                                commonName = myName;
                                hasSeenName = true;
                            }
                            else if (myName != commonName)
                            {
                                commonName = null;
                                multipleNames = true;
                            }
                        }

                        // Scales and colors are compared only among annotations that have one;
                        // BBMath.Equals compares the scales and ARGB values compare the colors.
                        if (!multipleScales && myScale.HasValue)
                        {
                            if (!commonScale.HasValue)
                            {
                                commonScale = myScale;
                            }
                            else if (!BBMath.Equals(myScale.Value, commonScale.Value))
                            {
                                commonScale = null;
                                multipleScales = true;
                            }
                        }

                        if (!multipleColors && myColor.HasValue)
                        {
                            if (!commonColor.HasValue)
                            {
                                commonColor = myColor;
                            }
                            else if (commonColor.Value.ToArgb() != myColor.Value.ToArgb())
                            {
                                commonColor = null;
                                multipleColors = true;
                            }
                        }
                    }
                }
            }

            // With no annotation having a hatch, the first item, the None entry when the list is
            // built, is selected, the scale shows 100 and the color button turns red.
            if (!anySupports)
            {
                if (pComboBox.Items.Count > 0)
                    pComboBox.SelectedIndex = 0;

                pNumericUpDown.Value = 100;
                pNumericUpDown.Enabled = false;
                pLabelNumericUpDown.Enabled = false;

                pButton.BackColor = Color.Red;
                pButton.Enabled = false;
            }
            else
            {
                if (multipleNames)
                    pComboBox.SelectedItem = null;
                else
                {
                    bool found = false;
                    // Header, None and Manage entries have no HatchPattern and are skipped; the
                    // first pattern whose name matches is selected, and no selection remains if
                    // the name is not listed.
                    foreach (object obj in pComboBox.Items)
                    {
                        HatchPatternItem hpi = obj as HatchPatternItem;
                        HatchPattern hp = hpi.HatchPattern;

                        if (hp != null && hp.Name == commonName)
                        {
                            pComboBox.SelectedItem = hpi;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        pComboBox.SelectedItem = null;
                }

                if (multipleScales)
                {
                    // Mixed scales set the value to 100 and then blank the shown text so no single
                    // scale appears.
                    pNumericUpDown.Value = 100;
                    pNumericUpDown.ResetText();
                }
                else
                    pNumericUpDown.Value = (decimal)(commonScale.Value * 100);

                if (multipleColors)
                    pButton.BackColor = Color.Transparent;
                else
                    pButton.BackColor = commonColor.Value.ToGDIColor();
            }

            // Sets the final enabled state for all five controls: enabled only when the caller
            // passed the None status and at least one hatch-capable annotation was found.
            pLabelNumericUpDown.Enabled = pButton.Enabled = pNumericUpDown.Enabled = pLabelComboBox.Enabled = pComboBox.Enabled = commonEnabled && hasSeenName;

            this.HatchPatternsUpdated?.Invoke(this, System.EventArgs.Empty);
        }
        #endregion
        #endregion
    }
}
