/*
 * A drop-down that lists the 3D views of a scene's annotation and makes the chosen one the current
 * view. RefreshDisplay rebuilds the items from the scene's views and reselects the current view.
 * When the annotation is editable, it also appends a "---" separator and a manage-views entry.
 * While RefreshDisplay works, a flag makes the selection handler ignore the changes it causes.
 * When the user picks a view, the handler sets it as current. Picking the separator or
 * manage-views entry restores the previous selection instead, and the latter then opens the view
 * settings dialog. A nested renderer draws views with an optional markup icon, the separator as a
 * line, and the manage-views entry as plain text.
 */
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities.DropDown;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Model3D
{
    using Redline = Mirilix.Framework.Redline;

    internal class NorraReltripView3DDropDown : NorraReltripDropDown
    {
        /// <summary>
        /// Set by RefreshDisplay; until then every selection change is ignored by the handler.
        /// </summary>
        private GlobalSceneContext _scene;
        /// <summary>
        /// Whether the last two items are the separator and the manage-views entry; recomputed on
        /// each RefreshDisplay and used by the handler to locate those two indices.
        /// </summary>
        private bool _canManageViews = true;
        /// <summary>
        /// While true, OnViewSelectedIndexChanged does nothing, so index changes made in code
        /// neither switch the view nor open the dialog.
        /// </summary>
        private bool m_bDisableViewSelected = false;
        /// <summary>
        /// Last index that mapped to a real view, restored when the separator or manage-views entry
        /// is picked; -1 until a view has been selected.
        /// </summary>
        private int _previousSelectedIndex = -1;
        private readonly IShowMessage _messageManager;

        /// <summary>
        /// Markup icon shared by all renderers, loaded from resources on first access through the
        /// lazy loader and reused afterwards.
        /// </summary>
        internal static System.Drawing.Image HAS_MARKUPS_IMAGE { get => HAS_MARKUPS_IMAGE_LOADER.Value; }
        private static System.Lazy<System.Drawing.Image> HAS_MARKUPS_IMAGE_LOADER = new System.Lazy<Image>(() => Mirilix.Windows.Properties.Resources._3d_markup_16x16);

        /// <summary>
        /// Hooks the selection handler and installs the custom renderer for both the open list and
        /// the closed box, so both draw markup icons and the separator line; the message manager is
        /// only passed on to the view settings dialog.
        /// </summary>
        public NorraReltripView3DDropDown(IShowMessage messageManager)
        {
            this.SelectedIndexChanged += OnViewSelectedIndexChanged;
            DropDownWidth = FormsUtil.ScaleUIHiRes(250);
            DropDown.DropDownItemRenderer = new ViewDropDownItemRenderer();
            DropDown.SelectedItemRenderer = new ViewDropDownItemRenderer();
            _messageManager = messageManager;
        }

        public bool CanManageViews { get => _canManageViews; set => _canManageViews = value; }

        /// <summary>
        /// The finally clears the flag even if setting the index throws; otherwise all later user
        /// picks would be ignored.
        /// </summary>
        private void SilentlyChangeSelectedViewIndex(int index)
        {
            try
            {
                m_bDisableViewSelected = true;
                this.SelectedIndex = index;
            }
            finally
            {
                m_bDisableViewSelected = false;
            }
        }

        private void OnViewSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                // Skips changes made before any scene was given, while hidden, or while code is
                // changing the selection.
                if (_scene != null && Visible && !m_bDisableViewSelected)
                {
                    var index = SelectedIndex;
                    if (index != -1)
                    {
                        if (_canManageViews)
                        {
                            // Manage Views item should be last item in dropdown
                            var manageViewsIndex = Items.Count - 1;

                            // Separator item should be second to last item in dropdown
                            var separatorIndex = Items.Count - 2;

                            // The separator is not selectable, so the previous view is shown again
                            // and nothing else happens.
                            if (index == separatorIndex)
                            {
                                SilentlyChangeSelectedViewIndex(_previousSelectedIndex);
                                return;
                            }

                            // The selection is reverted first, under suppression, so the entry
                            // does not stay selected and the prior view is shown while the dialog
                            // is open.
                            if (index == manageViewsIndex)
                            {
                                SilentlyChangeSelectedViewIndex(_previousSelectedIndex);
                                OnViewSettings();
                                return;
                            }
                        }

                        // Items before the two trailing entries match the views one-to-one,
                        // because RefreshDisplay adds them in order; with 3 views and management
                        // on, items 0–2 are views, 3 is the separator and 4 is manage views.
                        var v = _scene.Annotation3D.Views[index];

                        _scene.SetAsCurrentView(v);
                        _previousSelectedIndex = index;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed so the event handler never throws into the
                // control.
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Works on the active document's scene rather than _scene. It opens the dialog only when
        /// that scene has an annotation whose document allows editing, and refreshes the current
        /// view only on OK.
        /// </summary>
        private void OnViewSettings()
        {
           
            var d = Redline.Core.ActiveDocumentContext;
            var scene = d?.ActiveScene3D;

            Annotation3D a3d = scene?.Annotation3D;

            if (a3d != null && scene != null && a3d.Document.DocSecurityFlags.CanEdit)
            {
                var d3View = new Dialog3DView(_messageManager);

                d3View.Init(scene);
                if (d3View.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                {
                    scene.UpdateCurrentView();
                }
            }
        }

        /// <summary>
        /// Rebuilds the item list only when the view count, a view name or the manage-views state
        /// has changed; otherwise it only reselects. The current view is found by matching
        /// InternalName against the render state's current view.
        /// </summary>
        public void RefreshDisplay(GlobalSceneContext scene)
        {
            _scene = scene;

            var Views = scene.Annotation3D.Views;

            int additionalItemsCount = 0;

            if (_canManageViews)
            {
                additionalItemsCount = 2;
            }

            // Uses the management flag from the previous refresh: with 3 views and management on,
            // 5 items are expected, so a list holding 4 forces a rebuild.
            bool bViewsChanged = (Items.Count != Views.Count + additionalItemsCount);
            if (!bViewsChanged)
            {
                //also check if the view names have changed
                for (int i = 0; i < Views.Count; i++)
                {
                    // Only display names are compared, so a renamed view forces a rebuild even
                    // when the count matches.
                    if ((Items[i] as PDF.PDFGraphics3D.View3D).ExternalName != Views[i].ExternalName)
                    {
                        bViewsChanged = true;
                    }
                }
            }

            try
            {
                // Suppression covers the whole rebuild, since Clear, Add and the SelectedIndex
                // assignment below may raise SelectedIndexChanged.
                m_bDisableViewSelected = true;

                var v = scene.RenderState?.CurrentView;

                var currentViewKey = v?.InternalName;

                var a3d = scene.Annotation3D;

                // Management is allowed only when the document can be edited and the annotation is
                // neither locked nor read-only; a change in this state also forces a rebuild so
                // the trailing entries appear or vanish.
                var canManageViews = a3d != null &&
                                           a3d.Document.DocSecurityFlags.CanEdit &&
                                           !a3d.Locked &&
                                           !a3d.ReadOnly;

                bViewsChanged |= canManageViews != _canManageViews;
                _canManageViews = canManageViews;

                // Stays -1 when no view matches the current view key, including when there is no
                // current view, which clears the selection.
                int currentViewIndex = -1;

                if (bViewsChanged)
                {
                    Items.Clear();
                    for (int i = 0; i < Views.Count; i++)
                    {

                        Items.Add(Views[i]);

                        //make sure the selected view matches the view we already have selected
                        if (Views[i].InternalName == currentViewKey)
                        {
                            currentViewIndex = Items.Count - 1;
                        }
                    }

                    if (canManageViews)
                    {
                        Items.Add("---");
                        Items.Add(CoreLoc.Translated.StrManageViews);
                    }
                }
                else
                {
                    for (int i = 0; i < Views.Count; i++)
                    {
                        if (Views[i].InternalName == currentViewKey)
                        {
                            currentViewIndex = i;
                        }
                    }
                }

                // Skipped for an empty list; also updates _previousSelectedIndex so a later
                // separator pick returns to this view.
                if (Items.Count > 0 && SelectedIndex != currentViewIndex)
                {
                    SelectedIndex = currentViewIndex;
                    _previousSelectedIndex = currentViewIndex;
                }

            }
            finally
            {
                m_bDisableViewSelected = false;
            }
        }

        class ViewDropDownItemRenderer : IDropDownItemRenderer
        {
            public ViewDropDownItemRenderer() { }

            /// <summary>
            /// Distinguishes the separator string, the manage-views string (compared with the
            /// translated text) and View3D items; any other item draws nothing.
            /// </summary>
            public void DrawItem(Graphics g, Rectangle bounds, Font font, Color textColor, Brush backgroundBrush, object item)
            {
                try
                {
                    if (item == null)
                    {
                        return;
                    }
                    if (item as String == "---")
                    {
                        using (var separatorPen = new Pen(UI.Themes.BBTheme.Theme.ControlOutlineColor))
                        {
                            // Draws a horizontal line at mid-height, ending bounds.Height short of
                            // the right edge.
                            g.DrawLine(separatorPen, bounds.Left, bounds.Top + bounds.Height / 2, bounds.Right - bounds.Height, bounds.Top + bounds.Height / 2);
                        }
                        return;
                    }
                    if (item as String == CoreLoc.Translated.StrManageViews)
                    {
                        TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                        string text = item as string;
                        Rectangle rectangle = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                        TextRenderer.DrawText(g, text, font, rectangle, textColor, flags);
                        return;
                    }
                    PDF.PDFGraphics3D.View3D v = item as PDF.PDFGraphics3D.View3D;
                    if (v != null)
                    {
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        // The 16-pixel offset is reserved even without markups, so view names line
                        // up whether or not an icon is drawn.
                        int length = 16;
                        if (v.HasMarkups())
                        {
                            if (FormsUtil.IsHiRes)
                            {
                                // On high-resolution displays the icon scales to three quarters of
                                // the row height, with 16 as the minimum; a 32-pixel row gives 24,
                                // and an 18-pixel row gives 13, raised to 16.
                                length = (int)(bounds.Height * 0.75f);
                                if (length < 16) { length = 16; }
                            }
                            // The interpolation mode is restored afterwards so later drawing on
                            // the same Graphics is unaffected.
                            InterpolationMode prevInter = g.InterpolationMode;
                            g.InterpolationMode = InterpolationMode.High;
                            g.DrawImage(NorraReltripView3DDropDown.HAS_MARKUPS_IMAGE, bounds.X + 1, bounds.Y + (bounds.Height - length) / 2, length, length);
                            g.InterpolationMode = prevInter;
                        }
                        TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                        string text = v.ExternalName;
                        Rectangle rect = new Rectangle(length + bounds.X, bounds.Y, bounds.Width - length, bounds.Height);
                        TextRenderer.DrawText(g, text, font, rect, textColor, flags);
                    }
                }
                catch (Exception ex)
                {
                    // Reported and swallowed so one bad item does not stop the list from painting.
                    PDF.Util.PDFUtil.Report.Err(ex);
                }
            }
        }
    }
}
