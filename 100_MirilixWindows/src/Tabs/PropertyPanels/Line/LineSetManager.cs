using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Framework.Dialogs;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.WinForms.Controls;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Holds the user's ordered list of custom line style sets beside the standard set of built-in
    /// styles, saves and loads the list with the user settings, and builds the line style options
    /// the line style pickers show.
    /// </summary>
    public class LineSetManager : IUserSettings, IEnumerable<LineSetCustom>
    {
        #region Constants

        /// <summary>
        /// The key the settings are kept under (the profile manager reads the same key).
        /// </summary>
        public const string LINE_SET_MANAGER = "LineSetManager";

        /// <summary>
        /// The element of one set in the settings.
        /// </summary>
        public const string KEY_LINE_SET = "LineSet";
        internal const string KEY_INDEX = "Index";

        #endregion

        /// <summary>
        /// Which kinds of line style a picker was filled with: built-in cloud styles (Effect) and the
        /// custom sets' styles (Custom). A picker refills when the selection needs a kind it lacks.
        /// </summary>
        [Flags]
        public enum LineSetLoadState
        {
            None = 0,
            Effect = 1,
            Custom = 2
        }

        /// <summary>
        /// The order of this list is the order of the sets in the pickers, and it is the order
        /// written out on save.
        /// </summary>
        private List<LineSetCustom> m_oSets;

        private readonly LineSetStandard m_oStandardSet;
        private readonly IShowMessage _messageManager;
        private readonly IEntitlementService _entitlementService;

        private List<LineStyleItem2> m_lstLineStyleOptions;

        /// <summary>
        /// Set by the first RefreshDisplay or the first picker filled. Until then loading settings
        /// does not refresh the pickers.
        /// </summary>
        private bool m_bLoadedOnce;

        #region Ctor

        public LineSetManager(IShowMessage messageManager, IEntitlementService entitlementService)
        {
            m_oSets = new List<LineSetCustom>();
            m_oStandardSet = new LineSetStandard();
            m_lstLineStyleOptions = null;
            m_bLoadedOnce = false;

            _messageManager = messageManager;
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));

            Redline.Core.PreferenceManager.Register(LINE_SET_MANAGER, this, false);
        }

        #endregion

        /// <summary>
        /// The set of built-in styles, always shown first.
        /// </summary>
        public LineSetStandard StandardSet
        {
            get { return m_oStandardSet; }
        }

        /// <summary>
        /// Every row a line style picker can show: the built-in header and styles, then the custom
        /// header, the styles of each visible custom set (a failed set shows its missing row) and
        /// the Manage row. Built once and kept until the sets change.
        /// </summary>
        public List<LineStyleItem2> LineStyleOptions
        {
            get
            {
                if (m_lstLineStyleOptions == null)
                {
                    m_lstLineStyleOptions = LoadSets();
                }
                return m_lstLineStyleOptions;
            }
        }

        private List<LineStyleItem2> LoadSets()
        {
            var options = new List<LineStyleItem2>();

            options.Add(new LineStyleItem2(CoreLoc.Translated.StrBuiltIn, LineStyleItem2.StringTypeEnu.HeaderBuiltIn));
            foreach (ILineStyle style in m_oStandardSet)
            {
                options.Add(new LineStyleItem2(style));
            }

            GuaranteeStandard();

            bool custom = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ApplyCustomLineStyles");
            bool manage = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ManageLineStyles");

            options.Add(new LineStyleItem2(CoreLoc.Translated.StrCustom, LineStyleItem2.StringTypeEnu.HeaderCustom, custom));
            foreach (LineSetCustom set in m_oSets)
            {
                if (set.Hidden)
                {
                    continue;
                }

                // A set that fails to load keeps its place with a missing-set row.
                bool isLoaded = set.Loaded || set.Load();
                if (isLoaded)
                {
                    foreach (ILineStyle style in set)
                    {
                        options.Add(new LineStyleItem2(style, custom));
                    }
                }
                else
                {
                    options.Add(new LineStyleItem2(new ALineSet.LineSetMissingItem(set), custom));
                }
            }
            options.Add(new LineStyleItem2(CoreLoc.Translated.StrManageDotDotDot, LineStyleItem2.StringTypeEnu.Manage, manage));

            return options;
        }

        /// <summary>
        /// The options are built again the next time they are read (a profile brought in new sets).
        /// </summary>
        public void ClearLineStyleOptionsLoaded()
        {
            m_lstLineStyleOptions = null;
        }

        internal void SetLoadedOnce()
        {
            m_bLoadedOnce = true;
        }

        /// <summary>
        /// Builds the options again and has the properties tab and the markup toolbar refill their
        /// line style pickers from them.
        /// </summary>
        public void RefreshDisplay()
        {
            m_bLoadedOnce = true;
            ClearLineStyleOptionsLoaded();

            if (Redline.Core.DockTabs["Properties"] is DockTabProperties dtp)
            {
                dtp.ResetLineState();
            }

            Revu.Application.AnnotationToolbarManager.ResetLineState();
            Revu.Application.AnnotationToolbarManager.RefreshDispay();
        }

        /// <summary>
        /// The picker row that shows the markup's line style: its named custom style, else the
        /// built-in style its border pattern and cloud effect match; null when none is listed.
        /// </summary>
        public LineStyleItem2 MatchStyleItem2(Annotation pAnn)
        {
            string sLineStyleName = null;
            if (pAnn is AnnotationShapeBase pAnnotationShapeBase)
            {
                sLineStyleName = pAnnotationShapeBase.LineStyleName;
            }
            else if (pAnn is AnnotationLine pAnnotationLine)
            {
                sLineStyleName = pAnnotationLine.LineStyleName;
            }

            if (string.IsNullOrEmpty(sLineStyleName))
            {
                float[] oBorderPattern = null;
                float oBorderEffectIntensity = -1f;
                if (pAnn.BorderStyle == Annotation.BorderStyleEnu.Dashed)
                {
                    oBorderPattern = pAnn.BorderPattern;
                }
                else if (pAnn.BorderEffect == Annotation.BorderEffectEnum.Cloudy)
                {
                    oBorderEffectIntensity = pAnn.BorderEffectIntensity;
                }

                foreach (LineStyleItem2 item in LineStyleOptions)
                {
                    if (item.LineStyle is LineStyleBuiltIn lineStyle && lineStyle.Match(oBorderPattern, oBorderEffectIntensity))
                    {
                        return item;
                    }
                }
            }
            else
            {
                foreach (LineStyleItem2 item in LineStyleOptions)
                {
                    if (item.LineStyle is LineStyleCustom lineStyle && lineStyle.Name == sLineStyleName)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        #region Public Members

        /// <summary>
        /// An empty list takes every .blx set of the configuration folder, stored relative.
        /// </summary>
        internal void GuaranteeStandard()
        {
            if (m_oSets.Count == 0)
            {
                string[] lsNames = BBDirectory.GetFilesSafe(Revu.Application.ConfigurationPath, "*.blx");
                foreach (var name in lsNames)
                {
                    AddSet(name, true);
                }
            }
        }

        internal LineSetCustom FindLineSetByPath(string pPath)
        {
            foreach (LineSetCustom ls in m_oSets)
            {
                if (Win32Util.ComparePaths(ls.FullPath, pPath))
                    return ls;
            }
            return null;
        }

        internal LineSetCustom AddSet(string pTitle, string pFileName)
        {
            LineSetCustom set = new LineSetCustom(pTitle, pFileName);
            m_oSets.Add(set);
            return set;
        }

        /// <summary>
        /// Adds the set of a .blx file, stored relative to the configuration folder when it sits
        /// there and <paramref name="pForceRelative"/> is set; a listed file returns its set.
        /// </summary>
        internal LineSetCustom AddSet(string pFileName, bool pForceRelative)
        {
            LineSetCustom ret = FindLineSetByPath(pFileName);
            if (ret != null)
                return ret;

            if (pForceRelative)
            {
                try
                {
                    if (Path.IsPathRooted(pFileName) &&
                        Win32Util.ComparePaths(Revu.Application.ConfigurationPath, Path.GetDirectoryName(pFileName)))
                    {
                        pFileName = Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pFileName);
                    }
                }
                catch { }
            }
            ret = new LineSetCustom(pFileName);
            m_oSets.Add(ret);
            return ret;
        }

        internal void UnloadSets()
        {
            foreach (var ls in m_oSets)
            {
                ls.Unload();
            }
            ClearLineStyleOptionsLoaded();
        }

        /// <summary>
        /// Copies a .blx file into the configuration folder and adds its set. A set already listed
        /// there fails; a file of the same name is overwritten only when the user agrees (never when
        /// silent).
        /// </summary>
        public bool ImportSet(string pPath, bool pSilent)
        {
            string target = Path.Combine(Revu.Application.ConfigurationPath, Path.GetFileName(pPath));
            bool sameFile = Win32Util.ComparePaths(Path.GetFullPath(pPath), Path.GetFullPath(target));
            if (FindLineSetByPath(target) != null)
            {
                if (!pSilent)
                    _messageManager.DoErrorMessage(CoreLoc.Translated.StrLineSetAlreadyLoaded);
                return false;
            }
            else if (File.Exists(target))
            {
                if (!pSilent)
                {
                    DialogQuestion dq = new DialogQuestion();
                    dq.SetupQuestion(CoreLoc.Translated.StrOverwriteLineSet,
                        CoreLoc.Translated.StrLineSetAlreadyExistsWouldYouLikeToOverwrite, DialogQuestion.DialogQuestionEnum.Yes_No);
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
                    PDFUtil.Report.Msg(string.Format(CoreLoc.Translated.StrDidNotLoadLineSetFileAlreadyExists, Path.GetFileName(target)));
                    return false;
                }
            }

            if (!sameFile)
                File.Copy(pPath, target);
            try
            {
                // A copy of a read-only file from the temp folder (a profile's extracted set) is
                // made writable.
                string tempPath = Path.GetTempPath().ToLower();
                if (Path.GetFullPath(pPath).ToLower().StartsWith(tempPath) &&
                    (File.GetAttributes(pPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    FileAttributes att = File.GetAttributes(target);
                    att = (att | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly;
                    File.SetAttributes(target, att);
                }
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
            }

            AddSet(target, true);

            return true;
        }

        internal void DeleteSet(LineSetCustom pSet)
        {
            m_oSets.Remove(pSet);
        }

        internal void MoveUp(LineSetCustom pSet)
        {
            int index = m_oSets.IndexOf(pSet);
            if (index > 0)
            {
                m_oSets.RemoveAt(index);
                m_oSets.Insert(index - 1, pSet);
            }
        }

        internal void MoveDown(LineSetCustom pSet)
        {
            int index = m_oSets.IndexOf(pSet);
            if (index >= 0 && index < m_oSets.Count - 1)
            {
                m_oSets.RemoveAt(index);
                m_oSets.Insert(index + 1, pSet);
            }
        }

        #endregion

        #region IUserSettings Members

        public void LoadUserSettings(XElement pXel)
        {
            m_oSets = new List<LineSetCustom>();
            var nodes = new SortedDictionary<int, LineSetCustom>();
            foreach (XElement xel in pXel.Elements(KEY_LINE_SET))
            {
                int index = int.Parse(xel.Attribute(KEY_INDEX).Value);
                nodes[index] = new LineSetCustom(xel);

                // A set carried inside the settings (a profile's) is written out to its file.
                var dependencyNode = xel.Element(LineSetCustom.KEY_LINESTYELSETHEADER);
                if (dependencyNode != null)
                {
                    bool b;
                    Revu.Application.ProfileManager.ImportDependency(xel, dependencyNode, false, out b);
                }
            }

            m_oSets.AddRange(nodes.Values);
            ClearLineStyleOptionsLoaded();

            if (m_bLoadedOnce)
            {
                RefreshDisplay();
            }
        }

        public void SaveUserSettings(System.Xml.XmlWriter pXmlTextWriter)
        {
            for (int i = 0; i < m_oSets.Count; i++)
            {
                pXmlTextWriter.WriteStartElement(KEY_LINE_SET);
                pXmlTextWriter.WriteAttributeString(KEY_INDEX, i.ToString());
                m_oSets[i].Save(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<LineSetCustom> GetEnumerator()
        {
            return m_oSets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_oSets.GetEnumerator();
        }

        #endregion

        #region PropertyPanel Support

        /// <summary>
        /// Fills a property panel's line style picker from the options (cloud styles only when the
        /// markups take the line effect, the custom rows only when they take custom line styles)
        /// and selects the style all the markups share, none when they differ. The list is not
        /// rebuilt while it is open, nor while its load state holds both kinds and both are taken.
        /// </summary>
        public void RefreshLineStyles(ComboBoxTallItems pComboBox, BBLabel pLabelComboBox, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, ref LineSetLoadState pLoadState, AnnotationPropertyPanel.RefreshEnabledStatusEnu pEnabledStatus, string pText)
        {
            if (pComboBox.DroppedDown)
                return;

            bool bEnabled = pProperties.HasFlag(AnnotationPropertyEnu.LineStyle);
            if (bEnabled)
            {
                bool bEffectsSupported = pProperties.HasFlag(AnnotationPropertyEnu.LineEffect);
                bool bCustomSupported = pProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom);
                if (!(pLoadState.HasFlag(LineSetLoadState.Effect) & bEffectsSupported && pLoadState.HasFlag(LineSetLoadState.Custom) & bCustomSupported))
                {
                    pComboBox.BeginUpdate();
                    pComboBox.Items.Clear();
                    foreach (LineStyleItem2 item in LineStyleOptions)
                    {
                        if (item.LineStyle is LineStyleBuiltIn lsbi ? lsbi.CloudIntensity <= 0 || bEffectsSupported : item.Type == LineStyleItem2.StringTypeEnu.HeaderBuiltIn || bCustomSupported)
                        {
                            pComboBox.Items.Add(item);
                        }
                    }
                    pComboBox.EndUpdate();

                    pLoadState = (bEffectsSupported ? LineSetLoadState.Effect : LineSetLoadState.None) | (bCustomSupported ? LineSetLoadState.Custom : LineSetLoadState.None);
                    m_bLoadedOnce = true;
                }

                // The first markup that takes line styles sets the style and any later mismatch
                // clears it.
                bool bFirstFound = false;
                LineStyleItem2 common = null;
                foreach (Annotation ann in pAnnotations)
                {
                    if (ann.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyle))
                    {
                        LineStyleItem2 matched = MatchStyleItem2(ann);
                        if (!bFirstFound)
                        {
                            common = matched;
                            bFirstFound = true;
                        }
                        else if (matched != common)
                        {
                            common = null;
                            break;
                        }
                    }
                }
                pComboBox.SelectedItem = common != null && pComboBox.Items.Contains(common) ? common : null;
            }

            pLabelComboBox.Enabled = pComboBox.Enabled = bEnabled && pEnabledStatus == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;
        }

        #endregion

        internal static void InitializeCombo(ComboBoxTallItems pComboBox)
        {
            pComboBox.DisplayMember = "DisplayText";
            pComboBox.DrawMode = DrawMode.OwnerDrawVariable;
            pComboBox.DrawItem += pComboBox_DrawItem;
            pComboBox.MaxDropDownItems = 18;
            pComboBox.DropDownWidth = 192;
        }

        private static void pComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                var lsItem = (sender as ComboBox).Items[e.Index] as LineStyleItem2;
                lsItem.DrawItem(e, true);
            }
        }
    }
}
