/*
 * Turns mouse and keyboard input on a 3D scene into view navigation (rotate, spin, pan, zoom,
 * camera orbit), part picking, box, cube and sphere multi-selection, and drags of part and
 * section-plane handles, and keeps the "3D Model tree" dock tab in step with the selection. The
 * constructor subscribes to scene events. OnMouseDown records the press point and decides which
 * handle, if any, is grabbed. OnMouseMove dispatches on the button held and the scene's navigation
 * mode, and OnMouseUp either ends the drag or treats a short press as a pick. The calls share the
 * press point m_MousePoint, the last processed point m_MouseCurrent that every interaction
 * measures its delta from, the temporary selection meshes and the active transformers. A static
 * constructor also ties document-level 3D annotation events to view refreshes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Forms;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Model3D;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Edit;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using DradeZa.Util._3D;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;
using TLView = Mirilix.Utilities.GUI.TreeListView.TLView;

namespace Mirilix.Framework.View.BB3D
{
    public class CommandCenter3D : ICommandCenter3D
    {
        /// <summary>
        /// Axis lock used while Shift is held; GetFixDirection chooses it. PitchOnly makes the
        /// interactions drop the horizontal delta and RotationOnly drops the vertical one.
        /// </summary>
        private enum FixDirectionEnum
        {
            None,
            PitchOnly,
            RotationOnly
        }

        /// <summary>
        /// Shape of a Select-mode drag, fixed on the first move of the drag from Ctrl and Alt and
        /// set back to None on mouse up.
        /// </summary>
        private enum MultiSelectShape
        {
            Sphere,
            Cube,
            None
        }

        /// <summary>
        /// Move and rotate handles for the selected parts. The selection paths here create it only
        /// while TransformerEnabled is true, and every replacement first calls DisposeParts on the
        /// old one.
        /// </summary>
        private PartTransformer m_Transformer;

        /// <summary>
        /// One handle set per section plane, added when the scene raises CrossSectionActivated and
        /// disposed and removed on CrossSectionReset.
        /// </summary>
        private Dictionary<SectionPlane, CrossSectionTransformer> m_CrossSectionTransformers;

        /// <summary>
        /// Section handle set that is grabbed or hovered; while it is non-null, left drags move the
        /// section plane instead of navigating, and OnMouseUp clears it.
        /// </summary>
        private CrossSectionTransformer m_ActiveCrossSectionTransformer;

        private Scene3D m_Scene;

        /// <summary>
        /// Screen-rectangle mesh of an Alt-drag box selection, drawn as an overlay; while it
        /// exists, OnMouseMove keeps routing left drags to box selection even after Alt is
        /// released.
        /// </summary>
        private SceneNode m_cubeSelectHelper;

        /// <summary>
        /// Mesh of the current cube or sphere selection (InteractionMultiSelectShape stores either
        /// shape here). It is passed to UpdateProjection, zoom and AdjustClippingDistance so the
        /// view depth also covers it.
        /// </summary>
        private SceneNode m_sphereSelectHelper;

        /// <summary>
        /// World-space axis used by InteractionCamera; it is chosen when a camera drag starts and
        /// kept while m_timerHoldRotateCenter is running.
        /// </summary>
        private BBVector3 m_turnCenter;

        /// <summary>
        /// One-shot 500 ms timer; its Enabled flag tells InteractionCamera whether the current turn
        /// axis is still held from the previous move.
        /// </summary>
        private System.Timers.Timer m_timerHoldRotateCenter;

        /// <summary>
        /// Set by camera-orbit moves and cleared on mouse up; OnHoldRotateCenterElapsed restarts
        /// the timer only while it is true.
        /// </summary>
        private bool m_bMouseNavMotion;

        /// <summary>
        /// Whether the pointer was over a markup indicator on the last check, so the cursor and the
        /// repaint change only when this flips.
        /// </summary>
        private bool m_bOverMarkupIndicator;

        private string m_strLastOverMarkupViewName;

        /// <summary>
        /// World-space centre of a cube or sphere selection; null until the first move of such a
        /// drag computes it from the press point, and reset to null on mouse up.
        /// </summary>
        private BBVector3? m_multiSelectCenter;

        /// <summary>
        /// Point that the next drag delta is measured from; each interaction overwrites it after
        /// applying its step. (-1, -1) until SetMousePoint or OnMouseDown runs, and OnMouseMove
        /// ignores moves while both coordinates are -1.
        /// </summary>
        private BBPoint m_MouseCurrent;

        /// <summary>
        /// Pointer position of the previous move event, compared so that the tooltip is hidden only
        /// when the pointer really moved.
        /// </summary>
        private BBPoint m_MouseLastPosition;

        /// <summary>
        /// Press position of the current drag. It is used for the 4-pixel click test, the box
        /// corners, the 10-pixel axis lock and the left-or-right drag direction passed to the
        /// selection queries.
        /// </summary>
        private BBPoint m_MousePoint;

        private FixDirectionEnum m_Direction;

        /// <summary>
        /// Renderer that was selected at the previous press; a press made while a different
        /// renderer is selected clears the part selection unless Ctrl or Shift is down.
        /// </summary>
        private A3DRenderer m_UnselectRenderer;

        private bool m_TransformerEnabled;

        private View3D m_LastOverMarkupView;

        private MultiSelectShape m_MultiSelectShape = MultiSelectShape.None;

        /// <summary>
        /// The setter is private; callers go through SetTransformerEnabled, which also rebuilds
        /// m_Transformer.
        /// </summary>
        public bool TransformerEnabled
        {
            get
            {
                return this.m_TransformerEnabled;
            }
            private set
            {
                this.m_TransformerEnabled = value;
            }
        }

        /// <summary>
        /// True from a press or hover that found a section handle until OnMouseUp releases it.
        /// </summary>
        public bool HasActiveCSTransformer
        {
            get
            {
                return this.m_ActiveCrossSectionTransformer != null;
            }
        }

        /// <summary>
        /// InternalName of the markup view under the pointer, or null when the pointer is over no
        /// indicator.
        /// </summary>
        public string LastOverMarkup2D
        {
            get
            {
                return this.m_strLastOverMarkupViewName;
            }
        }

        public View3D LastOverMarkupView
        {
            get
            {
                return this.m_LastOverMarkupView;
            }
            private set
            {
                this.m_LastOverMarkupView = value;
            }
        }

        /// <summary>
        /// Runs once for the type and subscribes only if Redline.Core already exists at that
        /// moment. Each handler repaints the annotation's document. A view update first ends a
        /// running rich-text edit interaction, and an animation end repaints only when the scene
        /// shows markups.
        /// </summary>
        static CommandCenter3D()
        {
            if (Redline.Core != null)
            {
                Redline.Core.Documents.OnAnnotation3DModelLoaded += delegate(Annotation3D a, A3DRenderer r)
                {
                    Redline.Core.DoViewRefresh(a.Document);
                };
                Redline.Core.Documents.OnAnnotation3DUpdateView += delegate(Annotation3D a, bool e)
                {
                    if (Redline.Core.InputManager.CurrentInteraction is AEditRichText)
                    {
                        Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags();
                    }
                    if (Redline.Core != null)
                    {
                        Redline.Core.DoViewRefresh(a.Document);
                    }
                };
                Redline.Core.Documents.OnAnnotation3DAnimationEnd += delegate(Annotation3D a)
                {
                    if (a.Scene.ShowMarkups)
                    {
                        Redline.Core.DoViewRefresh(a.Document);
                    }
                };
            }
        }

        /// <summary>
        /// Both mouse points start at the (-1, -1) sentinel that OnMouseMove tests for. The hold
        /// timer is built disabled and one-shot, so it runs only when InteractionCamera starts it.
        /// </summary>
        internal CommandCenter3D(Scene3D pScene)
        {
            this.m_Scene = pScene;
            this.m_CrossSectionTransformers = new Dictionary<SectionPlane, CrossSectionTransformer>();
            this.m_ActiveCrossSectionTransformer = null;
            this.m_MouseCurrent = new BBPoint(-1, -1);
            this.m_MousePoint = new BBPoint(-1, -1);
            this.m_Direction = FixDirectionEnum.None;
            this.m_timerHoldRotateCenter = new System.Timers.Timer();
            this.m_timerHoldRotateCenter.Enabled = false;
            this.m_timerHoldRotateCenter.AutoReset = false;
            this.m_timerHoldRotateCenter.Interval = 500.0;
            this.m_timerHoldRotateCenter.Elapsed += this.OnHoldRotateCenterElapsed;
            this.m_bMouseNavMotion = false;
            if (Redline.Core != null)
            {
                Redline.Core.OnAnnotation3DSwitch += this.OnAnnotation3DSwitch;
            }
            // The scene reports selection, section activation and graphics release through its
            // events; the command centre answers them.
            pScene.PartSelected += this.OnPartSelected;
            // These handlers keep m_CrossSectionTransformers and m_Transformer matched to the
            // scene's section planes and part selection.
            pScene.PartSelectionCleared += this.OnPartsUnselected;
            pScene.CrossSectionActivated += this.CreateCSTransformer;
            pScene.CrossSectionReset += this.ReleaseCSTransformer;
            pScene.CrossSectionUpdated += this.OnCrossSectionUpdated;
            pScene.ReleasingGraphics += this.ReleaseGraphics;
        }

        /// <summary>
        /// A switch to another 3D annotation stops any animation running in this scene.
        /// </summary>
        private void OnAnnotation3DSwitch()
        {
            this.m_Scene.AnimationEngine.Stop();
        }

        /// <summary>
        /// Both the tree tab and the hover bar are optional; the as-cast skips a tab that is
        /// missing or of another type.
        /// </summary>
        public void RefreshDisplay()
        {
            if (Redline.Core != null)
            {
                DockTabModel3DTree dockTabModel3DTree = (Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree);
                if (dockTabModel3DTree != null)
                {
                    dockTabModel3DTree.RefreshTree();
                }
                if (BB3DControl.BB3DHoverBar != null)
                {
                    BB3DControl.BB3DHoverBar.RefreshToolStrip();
                }
            }
        }

        /// <summary>
        /// Falls back to 0 when there is no core or no active document context.
        /// </summary>
        public int ActiveDocumentContextRotation
        {
            get
            {
                if (Redline.Core != null && Redline.Core.ActiveDocumentContext != null)
                {
                    return Redline.Core.ActiveDocumentContext.Rotation;
                }
                return 0;
            }
        }

        /// <summary>
        /// Disposes the meshes of the part handles, of every section-plane handle set and of both
        /// selection helpers; the helper fields and m_Transformer are set to null afterwards.
        /// </summary>
        public void Dispose()
        {
            if (this.m_Transformer != null)
            {
                this.m_Transformer.DisposeParts();
            }
            this.m_Transformer = null;
            foreach (CrossSectionTransformer current in this.m_CrossSectionTransformers.Values)
            {
                current.DisposeParts();
            }
            if (this.m_cubeSelectHelper != null)
            {
                this.m_cubeSelectHelper.Dispose();
            }
            this.m_cubeSelectHelper = null;
            if (this.m_sphereSelectHelper != null)
            {
                this.m_sphereSelectHelper.Dispose();
            }
            this.m_sphereSelectHelper = null;
        }

        /// <summary>
        /// Called through the scene's ReleasingGraphics event; only the helpers' graphics for that
        /// renderer are released and the helper nodes themselves stay in place.
        /// </summary>
        public void ReleaseGraphics(A3DRenderer pRenderer)
        {
            if (this.m_cubeSelectHelper != null)
            {
                this.m_cubeSelectHelper.ReleaseGraphics(pRenderer);
            }
            if (this.m_sphereSelectHelper != null)
            {
                this.m_sphereSelectHelper.ReleaseGraphics(pRenderer);
            }
        }

        /// <summary>
        /// Only m_MouseCurrent changes, not the press point. Once it holds a real position,
        /// OnMouseMove stops ignoring moves.
        /// </summary>
        public void SetMousePoint(int x, int y)
        {
            this.m_MouseCurrent.X = x;
            this.m_MouseCurrent.Y = y;
        }

        /// <summary>
        /// Does nothing while transformers are disabled; otherwise the old handles are disposed and
        /// new ones are built for the given parts on the selected renderer.
        /// </summary>
        public void OnSelectedNodesChanged(List<SceneNode> pSelectedParts)
        {
            if (this.TransformerEnabled)
            {
                if (this.m_Transformer != null)
                {
                    this.m_Transformer.DisposeParts();
                }
                this.m_Transformer = PartTransformer.CreateFromList(this.m_Scene.RenderState.SelectedRenderer, pSelectedParts);
            }
        }

        /// <summary>
        /// Choosing a navigation mode always drops the part handles. In Spin mode the render state
        /// is first saved as previous and then set up for spinning, and pAnimate animates the
        /// change of view.
        /// </summary>
        public void OnSelectNavigation(bool pAnimate)
        {
            Redline.DoMessageDebug("onselectnavigation");
            if (this.m_Transformer != null)
            {
                this.m_Transformer.DisposeParts();
                this.m_Scene.InvalidateAll();
            }
            this.m_Transformer = null;
            if (this.m_Scene.BB3DNavigate == Annotation3D.BB3DNavigateType.Spin)
            {
                if (this.m_Scene.RenderState != null)
                {
                    this.m_Scene.RenderState.SavePrevious();
                    this.m_Scene.RenderState.RotationSpinInitialize(false);
                }
                if (pAnimate && this.m_Scene.AnimationEngine != null)
                {
                    this.m_Scene.AnimationEngine.StartViewTransition(false);
                }
            }
        }

        /// <summary>
        /// Places the current view in view before switching the live control to the markup's
        /// View3D, so RestoreMarkupView can put it back. When no live control is found, the markup
        /// view goes straight onto the annotation's own scene and view stays null.
        /// </summary>
        internal static void ApplyMarkupView(AnnotationMarkup a, out View3D view)
        {
            view = null;
            bool hasControl = false;
            if (Redline.Core != null)
            {
                DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    BB3DControl bB3DControl = activeDocumentContext.DocumentCanvas.Get3DControl(a.Annotation3D);
                    // A control that exists but is disposed counts as no control.
                    hasControl = (bB3DControl != null && !bB3DControl.IsDisposed);
                    if (hasControl)
                    {
                        view = bB3DControl.Scene.RenderState.BuildView3D((IEnumerable<SceneNode>)null, false);
                        bB3DControl.Scene.SetAsCurrentView(a.View3D, false);
                        bB3DControl.Scene.InvalidateAll();
                    }
                }
            }
            if (!hasControl)
            {
                a.Annotation3D.Scene.SetAsCurrentView(a.View3D, false);
            }
        }

        /// <summary>
        /// Undoes ApplyMarkupView on the live control. Without a control, the annotation's scene
        /// receives the markup's own View3D again, not the saved one.
        /// </summary>
        internal static void RestoreMarkupView(AnnotationMarkup a, View3D view)
        {
            bool hasControl = false;
            if (Redline.Core != null)
            {
                DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    BB3DControl bB3DControl = activeDocumentContext.DocumentCanvas.Get3DControl(a.Annotation3D);
                    hasControl = (bB3DControl != null);
                    if (hasControl)
                    {
                        bB3DControl.CommandCenter.m_Scene.SetAsCurrentView(view, false);
                    }
                }
            }
            if (!hasControl)
            {
                a.Annotation3D.Scene.SetAsCurrentView(a.View3D, false);
            }
        }

        /// <summary>
        /// Rebuilds the handles from the part group's current selection, or drops them when nothing
        /// is selected. The callers here run it only while transformers are enabled.
        /// </summary>
        private void UpdatePartTransformer()
        {
            if (this.m_Scene.PartGroup == null)
            {
                return;
            }
            List<SceneNode> list = this.m_Scene.PartGroup.GetSelectedParts();
            if (list.Count > 0)
            {
                if (this.m_Transformer != null)
                {
                    this.m_Transformer.DisposeParts();
                }
                this.m_Transformer = PartTransformer.CreateFromList(this.m_Scene.RenderState.SelectedRenderer, list);
                return;
            }
            if (this.m_Transformer != null)
            {
                this.m_Transformer.DisposeParts();
            }
            this.m_Transformer = null;
        }

        private bool IsTransformerMidInteraction()
        {
            return this.m_Transformer != null && this.m_Transformer.MidInteraction;
        }

        /// <summary>
        /// The existing handles are always dropped, and they are rebuilt from the current selection
        /// only when enabling.
        /// </summary>
        internal void SetTransformerEnabled(bool a)
        {
            this.m_TransformerEnabled = a;
            if (this.m_Transformer != null)
            {
                this.m_Transformer.DisposeParts();
            }
            this.m_Transformer = null;
            if (a)
            {
                this.UpdatePartTransformer();
            }
        }

        /// <summary>
        /// Starts a press: it settles selection across renderers, decides which section handle is
        /// grabbed, passes the press to the part handles and resets the drag state. OnMouseMove and
        /// OnMouseUp read all of this.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e)
        {
            if (this.m_UnselectRenderer == null)
            {
                this.m_UnselectRenderer = this.m_Scene.RenderState.SelectedRenderer;
            }
            // A press in a renderer other than the one used at the previous press clears the
            // selection, unless Ctrl or Shift asks to keep it.
            if (this.m_UnselectRenderer != this.m_Scene.RenderState.SelectedRenderer && !Redline.Core.InputManager.CTRLDown && !Redline.Core.InputManager.SHIFTDown)
            {
                this.m_Scene.UnSelectParts();
            }
            this.m_UnselectRenderer = this.m_Scene.RenderState.SelectedRenderer;
            // The true argument passed to FindCSTransformer marks this as a real press, unlike the
            // hover tests; no section handle can be grabbed while sections are off.
            this.m_ActiveCrossSectionTransformer = (this.m_Scene.RenderState.CrossSectionManager.IsCrossSectionEnabled ? this.FindCSTransformer(e.Location, true) : null);
            if (this.m_Transformer != null)
            {
                this.m_Transformer.MouseDown(this.m_Scene.RenderState, e.Location, true);
            }
            // Both points restart at the press, so the first move's delta is measured from here;
            // the axis lock is cleared for the new drag.
            this.m_MousePoint = e.Location.ToBB();
            this.m_MouseCurrent = e.Location.ToBB();
            this.m_Direction = FixDirectionEnum.None;
        }

        /// <summary>
        /// Ends a drag in a fixed order: a section handle drag, then part handles, then a box
        /// selection, then a shape selection. Only a press that fell into none of the early returns
        /// is tested as a click.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e)
        {
            this.m_bMouseNavMotion = false;
            if (this.m_Scene.ShowRotationCenter)
            {
                this.m_Scene.InvalidateAll();
            }
            this.m_Scene.ShowRotationCenter = false;
            // A section drag returns here, so releasing after it is never taken as a pick.
            if (this.HasActiveCSTransformer)
            {
                this.m_ActiveCrossSectionTransformer.MouseUp();
                this.m_ActiveCrossSectionTransformer = null;
                this.m_Scene.InvalidateAll();
                return;
            }
            // This branch does not return, so a press on the part handles that barely moved can
            // still fall through to the click test below.
            if (this.m_Transformer != null)
            {
                this.m_Transformer.MouseUp();
                // Parts may have moved, so bounding boxes are recomputed accurately, the
                // projection is fitted again and section caps are rebuilt from the new geometry.
                this.m_Scene.PartGroup.UpdateBB(APart3D.BBUpdateMode.Accurate, false);
                this.m_Scene.UpdateProjection(this.m_sphereSelectHelper, this.TransformingParts, false);
                if (this.m_Scene.CrossSectionEnabled)
                {
                    this.m_Scene.RenderState.CrossSectionManager.Rebuild(this.m_Scene.RenderState.ActiveRenderer, this.m_Scene.PartGroup, this.HasActiveCSTransformer);
                }
                this.m_Scene.InvalidateAll();
            }
            if (this.m_cubeSelectHelper != null)
            {
                this.m_cubeSelectHelper.Dispose();
                this.m_cubeSelectHelper = null;
                this.m_Scene.InvalidateAll();
                // Focus goes back to the 3D control after the selection mesh is removed.
                this.TryGetActiveBB3DControl().Focus();
                return;
            }
            if (this.m_sphereSelectHelper != null)
            {
                // Clearing the centre and the shape lets the next Select-mode drag choose both
                // again.
                this.m_multiSelectCenter = null;
                this.m_MultiSelectShape = CommandCenter3D.MultiSelectShape.None;
                this.m_sphereSelectHelper.Dispose();
                this.m_sphereSelectHelper = null;
                this.m_Scene.InvalidateAll();
                this.TryGetActiveBB3DControl().Focus();
                return;
            }
            BBPoint bBPoint = e.Location.ToBB();
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // A click is a release within 3 pixels of the press on both axes: a press at
                    // (100, 100) and a release at (103, 97) is a click, one at (104, 100) is not.
                    // A click on a markup indicator applies that view instead of picking a part.
                    if (Math.Abs(bBPoint.X - this.m_MousePoint.X) < 4 && Math.Abs(bBPoint.Y - this.m_MousePoint.Y) < 4 && !this.CheckMarkupIndicator(bBPoint, true, false))
                    {
                        // With Alt down, the clicked part is picked and then the view frames the
                        // selection: Ctrl fits the selected parts, otherwise they are centred.
                        if (Redline.Core.InputManager.ALTDown)
                        {
                            this.m_Scene.SelectPart(bBPoint, false, Redline.Core.InputManager.CTRLDown, Redline.Core.InputManager.SHIFTDown, Redline.Core.InputManager.ALTDown);
                            List<SceneNode> list = this.m_Scene.PartGroup.GetSelectedParts();
                            if (list.Count > 0)
                            {
                                if (Redline.Core.InputManager.CTRLDown)
                                {
                                    this.m_Scene.FitParts(list, this.m_sphereSelectHelper, this.TransformingParts);
                                    return;
                                }
                                this.m_Scene.CenterParts(list, this.m_sphereSelectHelper, this.TransformingParts);
                                return;
                            }
                        }
                        else
                        {
                            this.m_Scene.SelectPart(bBPoint, false, Redline.Core.InputManager.CTRLDown, Redline.Core.InputManager.SHIFTDown, Redline.Core.InputManager.ALTDown);
                        }
                    }
                    break;
                case MouseButtons.Right:
                    // A right click picks the part with the right-click flag; OnPartSelected then
                    // opens the context menu at that point.
                    if (Math.Abs(bBPoint.X - this.m_MousePoint.X) < 4 && Math.Abs(bBPoint.Y - this.m_MousePoint.Y) < 4)
                    {
                        this.m_Scene.SelectPart(bBPoint, true, Redline.Core.InputManager.CTRLDown, Redline.Core.InputManager.SHIFTDown, Redline.Core.InputManager.ALTDown);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ignores moves until a real mouse position is known and while the scene has no annotation
        /// or render state. For the left button the priority is part-handle drag, then box
        /// selection, then section-handle drag, then the navigation mode.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            if ((this.m_MouseCurrent.X == -1 && this.m_MouseCurrent.Y == -1) || this.m_Scene.Annotation3D == null || this.m_Scene.RenderState == null)
            {
                return;
            }
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // Part handles take the drag only while a transformation is active; the cached
                    // cross-section data is invalidated first because the parts move.
                    if (this.TransformerEnabled && this.m_Transformer != null && this.m_Transformer.CurrentTransformationType != APart3DTransformer.TransformationType.None)
                    {
                        this.m_Scene.RenderState.CrossSectionManager.Invalidate();
                        this.m_Transformer.MouseMove(this.m_Scene.RenderState, this.m_MouseCurrent.ToGDI(), e.Location);
                        this.m_Scene.UpdateProjection(this.m_sphereSelectHelper, this.TransformingParts, true);
                        this.m_Scene.InvalidateAll();
                        break;
                    }
                    // Alt without Ctrl starts a box selection unless a cube or sphere selection is
                    // running; once the box mesh exists, the drag stays a box selection whatever
                    // keys are held.
                    if ((Redline.Core.InputManager.ALTDown && !Redline.Core.InputManager.CTRLDown && this.m_sphereSelectHelper == null) || this.m_cubeSelectHelper != null)
                    {
                        this.InteractionMultiSelectBox(e.Location);
                        break;
                    }
                    if (this.HasActiveCSTransformer)
                    {
                        // The handles move the plane, the plane's geometry is recomputed, and the
                        // section caps are rebuilt before the repaint.
                        this.m_ActiveCrossSectionTransformer.MouseMove(this.m_Scene.RenderState, this.m_MouseCurrent.ToGDI(), e.Location);
                        this.m_ActiveCrossSectionTransformer.SectionPlane.UpdatePlane();
                        this.m_Scene.RenderState.CrossSectionManager.Rebuild(this.m_Scene.RenderState.SelectedRenderer, this.m_Scene.PartGroup, true);
                        this.m_MouseCurrent = e.Location.ToBB();
                        this.m_Scene.UpdateProjection(this.m_sphereSelectHelper, this.TransformingParts, true);
                        this.m_Scene.InvalidateAll();
                        break;
                    }
                    switch (this.m_Scene.BB3DNavigate)
                    {
                        case Annotation3D.BB3DNavigateType.Rotate:
                            this.InteractionRotate(e.Location);
                            break;
                        case Annotation3D.BB3DNavigateType.Spin:
                            // Spin turns about the world Z axis expressed in camera space through
                            // the view matrix.
                            this.InteractionSpin(e.Location, BBVector3.TransformNormal(BBVector3.UnitZ, this.m_Scene.RenderState.View));
                            break;
                        case Annotation3D.BB3DNavigateType.Pan:
                            this.InteractionPan(e.Location);
                            break;
                        case Annotation3D.BB3DNavigateType.Zoom:
                            this.InteractionZoom(e.Location);
                            break;
                        case Annotation3D.BB3DNavigateType.Camera:
                            this.InteractionCamera(e.Location);
                            this.m_bMouseNavMotion = true;
                            break;
                        case Annotation3D.BB3DNavigateType.Select:
                            this.InterationMultiSelect(e.Location);
                            break;
                    }
                    break;
                case MouseButtons.Middle:
                    this.InteractionPan(e.Location);
                    break;
                case MouseButtons.Right:
                    this.InteractionCamera(e.Location);
                    this.m_bMouseNavMotion = true;
                    break;
                // With no button down, the move only updates the markup-indicator cursor and the
                // hover highlights of the handles.
                case MouseButtons.None:
                    this.CheckMarkupIndicator(e.Location.ToBB(), false, false);
                    this.UpdateHoverHighlights(e.Location);
                    break;
            }
            // The tooltip hides only when the position really changed, since a hover can repeat
            // the same point.
            if (this.m_MouseLastPosition != e.Location.ToBB() && this.m_Scene.RenderState.ActiveRenderer != null)
            {
                this.TryGetActiveBB3DControl().HideToolTip();
            }
            this.m_MouseLastPosition = e.Location.ToBB();
        }

        /// <summary>
        /// A hover also shows the indicator's tooltip but never applies its view.
        /// </summary>
        public void OnMouseHover(Point pScreenPoint)
        {
            this.CheckMarkupIndicator(pScreenPoint.ToBB(), false, true);
            this.UpdateHoverHighlights(pScreenPoint);
        }

        /// <summary>
        /// Returns true only when the point is over a markup indicator and e is set. e applies that
        /// view and selects it in the tree; g shows the view's ExternalName as a tooltip 16 pixels
        /// right of and 32 above the point. Nothing happens when indicators are off in
        /// APreferences.Keg or the scene has no annotation or part group.
        /// </summary>
        private bool CheckMarkupIndicator(BBPoint a, bool e, bool g)
        {
            if (this.m_Scene.Annotation3D == null || this.m_Scene.PartGroup == null || !APreferences.Keg.Annotation3DShowMarkupIndicators)
            {
                return false;
            }
            View3D view = null;
            this.m_Scene.CheckOverMarkupIndicator(a, out view);
            bool isOverIndicator = view != null;
            // The cursor, the stored view and the repaint change only when the pointer enters or
            // leaves an indicator or moves to a different view's indicator.
            if (isOverIndicator != this.m_bOverMarkupIndicator || (isOverIndicator && this.m_strLastOverMarkupViewName != view.InternalName))
            {
                if (isOverIndicator)
                {
                    this.LastOverMarkupView = view;
                    this.m_strLastOverMarkupViewName = view.InternalName;
                    this.TryGetActiveBB3DControl().Cursor = Cursors.Hand;
                }
                else
                {
                    this.LastOverMarkupView = null;
                    this.m_strLastOverMarkupViewName = null;
                    this.TryGetActiveBB3DControl().Cursor = Cursors.Default;
                }
                this.m_bOverMarkupIndicator = (view != null);
                this.m_Scene.InvalidateAll();
            }
            if (isOverIndicator)
            {
                if (g)
                {
                    this.TryGetActiveBB3DControl().ShowToolTip(this.LastOverMarkupView.ExternalName, a.X + 16, a.Y - 32);
                }
                if (e)
                {
                    this.m_Scene.SetAsCurrentView(this.LastOverMarkupView, true);
                    this.SelectViewInTree(this.LastOverMarkupView);
                    this.m_Scene.InvalidateAll();
                }
            }
            return isOverIndicator && e;
        }

        /// <summary>
        /// The direct cast throws if the tab has another type; only a null lookup result is
        /// skipped.
        /// </summary>
        private void SelectViewInTree(View3D a)
        {
            DockTabModel3DTree dockTabModel3DTree = (DockTabModel3DTree)Redline.Core.DockTabs["3D Model tree"];
            if (dockTabModel3DTree != null)
            {
                dockTabModel3DTree.SelectView(a);
            }
        }

        /// <summary>
        /// Calls the handles' MouseDown with false as a hover test; a repaint is requested when a
        /// section handle is or was active, or the part handles report a change.
        /// </summary>
        private void UpdateHoverHighlights(Point a)
        {
            if (this.m_Scene.RenderState.SelectedRenderer == null)
            {
                return;
            }
            if (this.UpdateActiveCSTransformer(a))
            {
                this.m_Scene.InvalidateAll();
            }
            if (this.m_Transformer != null && this.m_Transformer.MouseDown(this.m_Scene.RenderState, a, false))
            {
                this.m_Scene.InvalidateAll();
            }
        }

        /// <summary>
        /// Trackball rotation about the viewport centre. Near the centre the pixel delta turns yaw
        /// and pitch by 0.25 degree per pixel; toward the rim the drag becomes roll. Shift switches
        /// to a spin about the camera's Y axis, and Ctrl cuts the speed to a tenth.
        /// </summary>
        public void InteractionRotate(Point pMouseLocation)
        {
            this.m_Scene.ShowRotationCenter = true;
            if (Redline.Core.InputManager.SHIFTDown)
            {
                this.InteractionSpin(pMouseLocation, BBVector3.UnitY);
                return;
            }
            float yaw = 0f;
            float pitch = 0f;
            float roll = 0f;
            BBPoint pB = new BBPoint(this.m_Scene.RenderState.SelectedRenderer.Width / 2, this.m_Scene.RenderState.SelectedRenderer.Height / 2);
            float pLength = GraphicUtil.LineLength((BBPointF)pB, (BBPointF)pMouseLocation.ToBB());
            float yawPitchWeight = 1f;
            // The weight is sin(pi/2 * (1 - r / halfHeight)) for distance r from the centre. On an
            // 800x600 viewport, halfHeight is 300; at r = 150 the weight is sin(pi/4), about 0.71,
            // and beyond r = 270 it is 0. Yaw and pitch take the full pixel delta whenever the
            // weight is above 0.
            if (pLength > (float)pB.Y * 0.9f)
            {
                yawPitchWeight = 0f;
            }
            else
            {
                yawPitchWeight = (float)Math.Sin(1.5707963267948966 * (1.0 - (double)(pLength / (float)pB.Y)));
            }
            if (yawPitchWeight > 0f)
            {
                yaw = (float)(pMouseLocation.X - this.m_MouseCurrent.X);
                pitch = (float)(this.m_MouseCurrent.Y - pMouseLocation.Y);
            }
            switch (this.GetFixDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly:
                    yaw = 0f;
                    break;
                case FixDirectionEnum.RotationOnly:
                    pitch = 0f;
                    break;
            }
            BBVector2 bBVector = new BBVector2((double)(pMouseLocation.X - pB.X), (double)(pMouseLocation.Y - pB.Y));
            BBVector2 bBVector2 = new BBVector2((double)(this.m_MouseCurrent.X - pB.X), (double)(this.m_MouseCurrent.Y - pB.Y));
            // When the previous point lies left of the centre and the drag crosses the horizontal
            // line through it, the atan2 angles sit on opposite sides of the plus or minus pi seam
            // and their difference jumps by about 2 pi. The sum is used there instead; for angles
            // of 179 and -179 degrees it gives 0, so the step stays small.
            if (((bBVector2.Y < 0.0 && bBVector.Y >= 0.0) || (bBVector2.Y >= 0.0 && bBVector.Y < 0.0)) && bBVector2.X < 0.0)
            {
                // The roll is weighted by (1 - yawPitchWeight), so it is zero at the centre and at full
                // strength beyond 90% of the half-height.
                roll = (float)(Math.Atan2(bBVector2.Y, bBVector2.X) + Math.Atan2(bBVector.Y, bBVector.X)) * (1f - yawPitchWeight);
            }
            else
            {
                roll = (float)(Math.Atan2(bBVector.Y, bBVector.X) - Math.Atan2(bBVector2.Y, bBVector2.X)) * (1f - yawPitchWeight);
            }
            // pi / 720 radians, that is 0.25 degree per pixel of yaw or pitch.
            float radiansPerPixel = 0.004363323f;
            float speedFactor = 1f;
            if (Redline.Core.InputManager.CTRLDown)
            {
                speedFactor = 0.1f;
            }
            this.m_Scene.RenderState.RotationYawPitchRoll(radiansPerPixel * yaw * speedFactor, radiansPerPixel * pitch * speedFactor, roll * speedFactor, true);
            this.m_MouseCurrent = pMouseLocation.ToBB();
            this.m_Scene.InvalidateAll();
        }

        /// <summary>
        /// Spin about pAxisInCameraSpace: horizontal moves turn by a quarter degree per pixel and
        /// vertical moves pitch by half a degree per pixel. A pitch step is refused when it would
        /// carry the view's current pitch across a 0.01 radian band around zero.
        /// </summary>
        public void InteractionSpin(Point pMouseLocation, BBVector3 pAxisInCameraSpace)
        {
            this.m_Scene.ShowRotationCenter = true;
            float turnDelta = 0f;
            float pitchDelta = 0f;
            double yaw;
            double pitch;
            double roll;
            MatrixUtil.GetRotationParts(this.m_Scene.RenderState.View, out pitch, out yaw, out roll);
            float radiansPerDegree = 0.017453292f;
            turnDelta = (float)(pMouseLocation.X - this.m_MouseCurrent.X) * radiansPerDegree / 4f;
            pitchDelta = (float)(this.m_MouseCurrent.Y - pMouseLocation.Y) * radiansPerDegree / 2f;
            switch (this.GetFixDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly:
                    turnDelta = 0f;
                    break;
                case FixDirectionEnum.RotationOnly:
                    pitchDelta = 0f;
                    break;
            }
            BBVector3 bBVector = pAxisInCameraSpace;
            // Example: with pitch 0.015 and an axis whose Z is below zero, one pixel upward gives
            // pitchDelta of about 0.0087; 0.015 - 0.0087 is below 0.01, so the step is set to
            // zero.
            if (pitch > 0.0)
            {
                if ((bBVector.Z < 0.0 && pitchDelta > 0f && pitch - (double)pitchDelta < 0.009999999776482582) || (bBVector.Z > 0.0 && pitchDelta < 0f && pitch + (double)pitchDelta < 0.009999999776482582))
                {
                    pitchDelta = 0f;
                }
            }
            else
            {
                if ((bBVector.Z > 0.0 && pitchDelta > 0f && pitch + (double)pitchDelta > -0.009999999776482582) || (bBVector.Z < 0.0 && pitchDelta < 0f && pitch - (double)pitchDelta > -0.009999999776482582))
                {
                    pitchDelta = 0f;
                }
            }
            float speedFactor = 1f;
            if (Redline.Core.InputManager.CTRLDown)
            {
                speedFactor = 0.1f;
            }
            this.m_Scene.RenderState.RotationSpin(pitchDelta * speedFactor, turnDelta * speedFactor, bBVector, true);
            this.m_MouseCurrent = pMouseLocation.ToBB();
            this.m_Scene.InvalidateAll();
        }

        /// <summary>
        /// Pixel deltas are divided by the viewport size and doubled, so dragging across the whole
        /// width pans by 2 units: 200 pixels on an 800-pixel-wide view gives 0.5. The delta is
        /// previous minus current, so a leftward drag gives a positive X.
        /// </summary>
        public void InteractionPan(Point pMouseLocation)
        {
            this.m_Scene.ShowRotationCenter = true;
            float deltaX = (float)(this.m_MouseCurrent.X - pMouseLocation.X);
            float deltaY = (float)(this.m_MouseCurrent.Y - pMouseLocation.Y);
            float speedFactor = Redline.Core.InputManager.CTRLDown ? 0.1f : 1f;
            switch (this.GetFixDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly:
                    deltaX = 0f;
                    break;
                case FixDirectionEnum.RotationOnly:
                    deltaY = 0f;
                    break;
            }
            this.m_Scene.RenderState.Pan(deltaX / (float)this.m_Scene.RenderState.SelectedRenderer.Width * 2f * speedFactor, deltaY / (float)this.m_Scene.RenderState.SelectedRenderer.Height * 2f * speedFactor);
            this.m_MouseCurrent = pMouseLocation.ToBB();
            this.m_Scene.InvalidateAll();
        }

        /// <summary>
        /// Takes pixel deltas directly and applies no speed factor, no axis lock and no update of
        /// m_MouseCurrent.
        /// </summary>
        public void InteractionPan(float pDX, float pDY)
        {
            this.m_Scene.RenderState.Pan(pDX / (float)this.m_Scene.RenderState.SelectedRenderer.Width * 2f, pDY / (float)this.m_Scene.RenderState.SelectedRenderer.Height * 2f);
            this.m_Scene.InvalidateAll();
        }

        /// <summary>
        /// Only vertical movement zooms. Orthographic views scale by 1 + dy / height * 4, so 30
        /// pixels up on a 600-pixel view gives 1.2. Perspective views zoom by -dy / height * 50,
        /// which is -2.5 for the same drag, and the zoom's boolean flag is true only while Shift is
        /// up.
        /// </summary>
        public void InteractionZoom(Point pMouseLocation)
        {
            float deltaY = (float)(this.m_MouseCurrent.Y - pMouseLocation.Y);
            float zoomAmount = 0f;
            float speedFactor = Redline.Core.InputManager.CTRLDown ? 0.1f : 1f;
            switch (this.m_Scene.RenderState.Projection.Type)
            {
                case Projection3D.ProjectionTypeEnum.Orthographic:
                    zoomAmount = 1f + deltaY / (float)this.m_Scene.RenderState.SelectedRenderer.Height * 4f * speedFactor;
                    this.m_Scene.RenderState.ScaleProjection(zoomAmount, this.m_sphereSelectHelper, this.TransformingParts);
                    break;
                case Projection3D.ProjectionTypeEnum.Perspective:
                    zoomAmount = -deltaY / (float)this.m_Scene.RenderState.SelectedRenderer.Height * 50f * speedFactor;
                    this.m_Scene.RenderState.ScaledZoom(zoomAmount, !Redline.Core.InputManager.SHIFTDown, this.m_sphereSelectHelper, this.TransformingParts);
                    break;
            }
            this.m_MouseCurrent = pMouseLocation.ToBB();
            this.m_Scene.InvalidateAll();
        }

        /// <summary>
        /// Camera orbit at a quarter degree per pixel on both axes. The turn axis is chosen once
        /// per drag and held in m_turnCenter while the hold timer runs; Spin mode uses world Z, and
        /// other modes use the camera's up direction in world space.
        /// </summary>
        public void InteractionCamera(Point pMouseLocation)
        {
            this.m_Scene.ShowRotationCenter = true;
            float radiansPerDegree = 0.017453292f;
            float turnDelta = (float)(pMouseLocation.X - this.m_MouseCurrent.X) * radiansPerDegree / 4f;
            float pitchDelta = -(float)(pMouseLocation.Y - this.m_MouseCurrent.Y) * radiansPerDegree / 4f;
            switch (this.GetFixDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly:
                    turnDelta = 0f;
                    break;
                case FixDirectionEnum.RotationOnly:
                    pitchDelta = 0f;
                    break;
            }
            double yaw;
            double pitch;
            double roll;
            BBMatrix44 bBMatrix = MatrixUtil.GetRotationParts(this.m_Scene.RenderState.View, out pitch, out yaw, out roll);
            // A running timer means the previous move was part of the same drag, so the timer is
            // stopped and the held axis is kept instead of choosing a new one.
            if (this.m_timerHoldRotateCenter.Enabled)
            {
                this.m_timerHoldRotateCenter.Stop();
            }
            else
            {
                if (this.m_Scene.BB3DNavigate == Annotation3D.BB3DNavigateType.Spin)
                {
                    this.m_turnCenter = BBVector3.UnitZ;
                }
                else
                {
                    BBMatrix44 b = bBMatrix;
                    b.Invert();
                    // Applying the inverted view rotation to UnitY gives the camera's current up
                    // vector in world space.
                    this.m_turnCenter = BBVector3.TransformCoordinate(BBVector3.UnitY, ref b);
                }
            }
            // Each move restarts the 500 ms countdown; the held world axis is then turned into
            // camera space for RotationSpin.
            this.m_timerHoldRotateCenter.Start();
            BBVector3 axisInCameraSpace = BBVector3.TransformCoordinate(this.m_turnCenter, ref bBMatrix);
            float speedFactor = Redline.Core.InputManager.CTRLDown ? 0.1f : 1f;
            this.m_Scene.RenderState.RotationSpin(pitchDelta * speedFactor, turnDelta * speedFactor, axisInCameraSpace, false);
            this.m_MouseCurrent = pMouseLocation.ToBB();
            this.m_Scene.InvalidateAll();
        }

        /// <summary>
        /// In Select mode, Ctrl held at the first move of the drag picks a cube (with Alt) or a
        /// sphere (without). Without Ctrl the drag rotates the view. Once picked, the shape stays
        /// until mouse up, and nothing happens while the scene has no part group.
        /// </summary>
        public void InterationMultiSelect(Point pMouseLocation)
        {
            if (this.m_MultiSelectShape == CommandCenter3D.MultiSelectShape.None && Redline.Core.InputManager.CTRLDown)
            {
                if (Redline.Core.InputManager.ALTDown)
                {
                    this.m_MultiSelectShape = CommandCenter3D.MultiSelectShape.Cube;
                }
                else
                {
                    this.m_MultiSelectShape = CommandCenter3D.MultiSelectShape.Sphere;
                }
            }
            if (this.m_MultiSelectShape != CommandCenter3D.MultiSelectShape.None)
            {
                if (this.m_Scene.PartGroup != null)
                {
                    this.InteractionMultiSelectShape(pMouseLocation);
                    return;
                }
                return;
            }
            else
            {
                this.InteractionRotate(pMouseLocation);
            }
        }

        /// <summary>
        /// Rebuilds the cube or sphere mesh on every move and reselects the parts inside it. The
        /// centre is fixed once per drag from the press point. The size comes from where the
        /// pointer's ray meets the plane through the centre that faces along the camera's Z axis in
        /// world space.
        /// </summary>
        private void InteractionMultiSelectShape(Point a)
        {
            if (this.m_sphereSelectHelper != null)
            {
                this.m_sphereSelectHelper.Dispose();
            }
            BBMatrix44 viewInverse = BBMatrix44.Invert(this.m_Scene.RenderState.View);
            BBVector3 v = BBVector3.TransformNormal(BBVector3.UnitZ, ref viewInverse);
            if (!this.m_multiSelectCenter.HasValue)
            {
                // The centre is where the press ray hits the closest part. When no part is hit, it
                // is where a second ray from the press point meets the plane through the part
                // group's centre.
                View3DSelectRay projectionRay = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, this.m_MousePoint, true);
                BBRay bBRay = projectionRay.GetRay(false);
                double hitDistance;
                APart3D apart3D = null;
                apart3D = this.m_Scene.PartGroup.FindClosestPart(projectionRay, false, out hitDistance);
                if (apart3D == null)
                {
                    projectionRay = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, this.m_MousePoint, false);
                    bBRay = projectionRay.GetRay(false);
                    BBPlane bBPlane = new BBPlane(this.m_Scene.PartGroup.Center, v);
                    bBRay.Intersect(bBPlane, out hitDistance);
                }
                this.m_multiSelectCenter = (projectionRay.GetNear() + bBRay.Direction * hitDistance);
            }
            View3DSelectRay projectionRay2 = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, a.ToBB(), false);
            BBRay bBRay2 = projectionRay2.GetRay(false);
            double dragDistance;
            BBPlane bBPlane2 = new BBPlane(this.m_multiSelectCenter.Value, v);
            bBRay2.Intersect(bBPlane2, out dragDistance);
            BBVector3 position = bBRay2.Origin + bBRay2.Direction * dragDistance;
            // hasSelection starts from the selection before this step, so the tree and the
            // selection notice are refreshed even when the new shape selects nothing after the old
            // selection was cleared.
            bool hasSelection = this.m_Scene.PartGroup.GetSelectedParts().Count > 0;
            // Without Shift the selection is replaced rather than added to.
            if (!Redline.Core.InputManager.SHIFTDown)
            {
                this.m_Scene.PartGroup.Selected = false;
            }
            List<SceneNode> list = null;
            if (this.m_MultiSelectShape == CommandCenter3D.MultiSelectShape.Cube)
            {
                BBVector3 offset = position - this.m_multiSelectCenter.Value;
                // The cube is world-axis-aligned, and its half-size is the largest component of
                // the offset: an offset of (2, -5, 1) gives 5.
                float halfSize = (float)Math.Max(Math.Abs(offset.X), Math.Max(Math.Abs(offset.Y), Math.Abs(offset.Z)));
                this.m_sphereSelectHelper = Part3DMesh.CreateCube(this.m_Scene.RenderState.SelectedRenderer, "SelectCube", BBMatrix44.Translation(this.m_multiSelectCenter.Value), halfSize, ColorUtil.BB_BLUE10.ToBBColor4());
                List<BBPlane> list2 = new List<BBPlane>(10);
                // The six faces are planes whose normals point into the cube, and the active
                // section planes are added so parts cut away by a section are left out.
                list2.Add(new BBPlane(this.m_multiSelectCenter.Value + BBVector3.UnitX * (double)halfSize, -BBVector3.UnitX));
                list2.Add(new BBPlane(this.m_multiSelectCenter.Value - BBVector3.UnitX * (double)halfSize, BBVector3.UnitX));
                list2.Add(new BBPlane(this.m_multiSelectCenter.Value + BBVector3.UnitY * (double)halfSize, -BBVector3.UnitY));
                list2.Add(new BBPlane(this.m_multiSelectCenter.Value - BBVector3.UnitY * (double)halfSize, BBVector3.UnitY));
                list2.Add(new BBPlane(this.m_multiSelectCenter.Value + BBVector3.UnitZ * (double)halfSize, -BBVector3.UnitZ));
                list2.Add(new BBPlane(this.m_multiSelectCenter.Value - BBVector3.UnitZ * (double)halfSize, BBVector3.UnitZ));
                if (this.m_Scene.CrossSectionEnabled)
                {
                    foreach (SectionPlane current in this.m_Scene.RenderState.CrossSectionManager.SectionPlaneList)
                    {
                        list2.Add(current.Plane);
                    }
                }
                // The last argument is true when the pointer is left of the press point, so the
                // drag direction changes how the query treats the parts.
                list = this.m_Scene.PartGroup.SelectPartsInBoundingPlanes(list2.ToArray(), a.X < this.m_MousePoint.X);
            }
            else
            {
                double radius = BBVector3.Distance(position, this.m_multiSelectCenter.Value);
                this.m_sphereSelectHelper = Part3DMesh.CreateSphereShiny(this.m_Scene.RenderState.SelectedRenderer, "SelectSphere", radius, 32, 32, ColorUtil.BB_BLUE10.ToBBColor4()).CreateParentNode(BBMatrix44.Translation(this.m_multiSelectCenter.Value));
                list = this.m_Scene.PartGroup.SelectPartsInBoundingSphere(new BBBoundingSphere(this.m_multiSelectCenter.Value, radius), a.X < this.m_MousePoint.X);
                // Sphere results are filtered against section plane 0 only; parts outside it are
                // deselected and dropped from the list.
                if (this.m_Scene.CrossSectionEnabled)
                {
                    List<SceneNode> list3 = new List<SceneNode>(list.Count);
                    BBPlane[] pBoundingPlanes = new BBPlane[]
                    {
                        this.m_Scene.RenderState.CrossSectionManager.GetSectionPlane(0).Plane
                    };
                    foreach (SceneNode apart3D2 in list)
                    {
                        if (apart3D2.WorldBB.IsInBoundingPlanes(pBoundingPlanes, true))
                        {
                            list3.Add(apart3D2);
                        }
                        else
                        {
                            apart3D2.Selected = false;
                        }
                    }
                    list = list3;
                }
            }
            // The projection is updated with the new helper mesh so the view depth also covers it.
            this.m_Scene.UpdateProjection(this.m_sphereSelectHelper, this.TransformingParts, true);
            if (list != null && list.Count > 0)
            {
                hasSelection = true;
            }
            if (hasSelection)
            {
                if (this.m_Scene.PartGroup != null)
                {
                    this.ShowSelectedModelNode(null, this.m_Scene.PartGroup.GetSelectedParts());
                }
                if (this.m_Scene.Annotation3D != null)
                {
                    List<SceneNode> list4 = null;
                    if (this.m_Scene.PartGroup != null)
                    {
                        list4 = this.m_Scene.PartGroup.GetSelectedParts();
                    }
                    Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                    Redline.Core.DoPart3DSelected(null, list4);
                }
                if (this.TransformerEnabled)
                {
                    this.UpdatePartTransformer();
                }
            }
        }

        /// <summary>
        /// Alt-drag rectangle selection. The screen rectangle is unprojected at depth 0 and drawn
        /// as a flat overlay, and parts are selected against the four side planes of the
        /// rectangle's view volume.
        /// </summary>
        public void InteractionMultiSelectBox(Point pMouseLocation)
        {
            if (this.m_cubeSelectHelper != null)
            {
                this.m_cubeSelectHelper.Dispose();
            }
            BBVector3 pMin = new BBVector3((double)Math.Min(this.m_MousePoint.X, pMouseLocation.X), (double)Math.Min(this.m_MousePoint.Y, pMouseLocation.Y), 0.0);
            BBVector3 pMin2 = new BBVector3((double)Math.Max(this.m_MousePoint.X, pMouseLocation.X), (double)Math.Max(this.m_MousePoint.Y, pMouseLocation.Y), 0.0);
            BBVector3 bBVector = BBVector3.Unproject(pMin, this.m_Scene.RenderState.SelectedRenderer.X, this.m_Scene.RenderState.SelectedRenderer.Y, this.m_Scene.RenderState.SelectedRenderer.Width, this.m_Scene.RenderState.SelectedRenderer.Height, this.m_Scene.RenderState.SelectedRenderer.MinZ, this.m_Scene.RenderState.SelectedRenderer.MaxZ, this.m_Scene.RenderState.Projection.MatrixUCS);
            BBVector3 bBVector2 = BBVector3.Unproject(pMin2, this.m_Scene.RenderState.SelectedRenderer.X, this.m_Scene.RenderState.SelectedRenderer.Y, this.m_Scene.RenderState.SelectedRenderer.Width, this.m_Scene.RenderState.SelectedRenderer.Height, this.m_Scene.RenderState.SelectedRenderer.MinZ, this.m_Scene.RenderState.SelectedRenderer.MaxZ, this.m_Scene.RenderState.Projection.MatrixUCS);
            this.m_cubeSelectHelper = Part3DMesh.CreateSelectionPlane(this.m_Scene.RenderState.SelectedRenderer, "SelectPlane", new BBPlane(0.0, 0.0, 1.0, 0.0), bBVector, bBVector2, new BBColor4(0.3f, 0f, 0.513f, 0.858f), true, new BBColor4(0f, 0.513f, 0.858f));
            this.m_Scene.InvalidateAll();
            BBVector2 bBVector3 = new BBVector2((double)(pMouseLocation.X - this.m_MousePoint.X), (double)(pMouseLocation.Y - this.m_MousePoint.Y));
            // While the rectangle is under 4 pixels on either side, only the mesh is redrawn and
            // the selection is left untouched.
            if (Math.Abs(bBVector3.X) < 4.0 || Math.Abs(bBVector3.Y) < 4.0)
            {
                return;
            }
            // Screen Y grows downward, so the corners with the larger Y are the bottom ones.
            BBPoint bottomLeft = new BBPoint(Math.Min(this.m_MousePoint.X, pMouseLocation.X), Math.Max(this.m_MousePoint.Y, pMouseLocation.Y));
            BBPoint topRight = new BBPoint(Math.Max(this.m_MousePoint.X, pMouseLocation.X), Math.Max(this.m_MousePoint.Y, pMouseLocation.Y));
            BBPoint topLeft = new BBPoint(Math.Min(this.m_MousePoint.X, pMouseLocation.X), Math.Min(this.m_MousePoint.Y, pMouseLocation.Y));
            BBPoint bottomRight = new BBPoint(Math.Max(this.m_MousePoint.X, pMouseLocation.X), Math.Min(this.m_MousePoint.Y, pMouseLocation.Y));
            View3DSelectRay projectionRay = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, bottomLeft, true);
            View3DSelectRay projectionRay2 = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, topRight, true);
            View3DSelectRay projectionRay3 = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, topLeft, true);
            View3DSelectRay projectionRay4 = this.m_Scene.RenderState.GetProjectionRay(this.m_Scene.RenderState.SelectedRenderer, bottomRight, true);
            BBRay bBRay = projectionRay.GetRay(false);
            BBRay bBRay2 = projectionRay2.GetRay(false);
            BBRay bBRay3 = projectionRay3.GetRay(false);
            BBRay bBRay4 = projectionRay4.GetRay(false);
            List<BBPlane> list = new List<BBPlane>(10);
            // In orthographic views the side planes pass through the corner rays' origins with the
            // camera's X and Y axes (in world space) as normals. In perspective views each normal
            // is the cross product of two adjacent corner ray directions, because the sides of the
            // view volume converge.
            if (this.m_Scene.RenderState.Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
            {
                BBMatrix44 bBMatrix = BBMatrix44.Invert(this.m_Scene.RenderState.View);
                list.Add(new BBPlane(bBRay.Origin, BBVector3.TransformNormal(-BBVector3.UnitX, ref bBMatrix)));
                list.Add(new BBPlane(bBRay4.Origin, BBVector3.TransformNormal(BBVector3.UnitX, ref bBMatrix)));
                list.Add(new BBPlane(bBRay2.Origin, BBVector3.TransformNormal(BBVector3.UnitY, ref bBMatrix)));
                list.Add(new BBPlane(bBRay3.Origin, BBVector3.TransformNormal(-BBVector3.UnitY, ref bBMatrix)));
            }
            else
            {
                list.Add(new BBPlane(bBRay.Origin, BBVector3.Normalize(BBVector3.Cross(bBRay.Direction, bBRay3.Direction))));
                list.Add(new BBPlane(bBRay4.Origin, BBVector3.Normalize(BBVector3.Cross(bBRay4.Direction, bBRay2.Direction))));
                list.Add(new BBPlane(bBRay2.Origin, BBVector3.Normalize(BBVector3.Cross(bBRay2.Direction, bBRay.Direction))));
                list.Add(new BBPlane(bBRay3.Origin, BBVector3.Normalize(BBVector3.Cross(bBRay3.Direction, bBRay4.Direction))));
            }
            if (this.m_Scene.RenderState.CrossSectionManager.IsCrossSectionEnabled)
            {
                foreach (SectionPlane current in this.m_Scene.RenderState.CrossSectionManager.SectionPlaneList)
                {
                    list.Add(current.Plane);
                }
            }
            if (this.m_Scene.PartGroup != null)
            {
                bool hasSelection = false;
                if (this.m_Scene.PartGroup.GetSelectedParts().Count > 0)
                {
                    hasSelection = true;
                }
                // Without Shift the previous selection is cleared first, and the drag direction
                // from the press point is passed on as in the shape selection.
                if (!Redline.Core.InputManager.SHIFTDown && this.m_Scene.PartGroup != null)
                {
                    this.m_Scene.PartGroup.Selected = false;
                }
                List<SceneNode> list2 = this.m_Scene.PartGroup.SelectPartsInBoundingPlanes(list.ToArray(), this.m_MousePoint.X > pMouseLocation.X);
                if (list2.Count > 0)
                {
                    hasSelection = true;
                }
                if (hasSelection)
                {
                    if (this.m_Scene.PartGroup != null)
                    {
                        this.ShowSelectedModelNode(null, this.m_Scene.PartGroup.GetSelectedParts());
                    }
                    if (this.m_Scene.Annotation3D != null)
                    {
                        List<SceneNode> list3 = null;
                        if (this.m_Scene.PartGroup != null)
                        {
                            list3 = this.m_Scene.PartGroup.GetSelectedParts();
                        }
                        Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                        Redline.Core.DoPart3DSelected(null, list3);
                    }
                    if (this.TransformerEnabled)
                    {
                        this.UpdatePartTransformer();
                    }
                }
            }
        }

        /// <summary>
        /// With Shift held, the lock is decided again while the pointer stays within 10 pixels of
        /// the press on both axes, or while no lock is set yet. The larger of the horizontal and
        /// vertical offsets wins, and a tie gives PitchOnly. Example: at (6, 2) from the press the
        /// lock becomes RotationOnly and stays so after the pointer leaves the 10-pixel zone;
        /// releasing Shift clears it.
        /// </summary>
        private CommandCenter3D.FixDirectionEnum GetFixDirection(Point a)
        {
            if (Redline.Core.InputManager.SHIFTDown)
            {
                int deltaX = Math.Abs(this.m_MousePoint.X - a.X);
                int deltaY = Math.Abs(this.m_MousePoint.Y - a.Y);
                if ((deltaX < 10 && deltaY < 10) || this.m_Direction == CommandCenter3D.FixDirectionEnum.None)
                {
                    this.m_Direction = ((deltaX > deltaY) ? CommandCenter3D.FixDirectionEnum.RotationOnly : CommandCenter3D.FixDirectionEnum.PitchOnly);
                }
            }
            else
            {
                this.m_Direction = CommandCenter3D.FixDirectionEnum.None;
            }
            return this.m_Direction;
        }

        /// <summary>
        /// Repositions and refreshes the handles of every selected section plane (except in
        /// SectionBox mode) and of the part transformer when Shift goes down; OnShiftUp repeats the
        /// same steps.
        /// </summary>
        public void OnShiftDown()
        {
            CrossSectionManager crossSectionManager = this.m_Scene.RenderState.CrossSectionManager;
            if (crossSectionManager.SectionPlaneList != null && crossSectionManager.CurrentType != CrossSectionManager.CrossSectionType.SectionBox)
            {
                bool hasSelectedPlane = false;
                foreach (SectionPlane current in 
                    from a in crossSectionManager.SectionPlaneList
                    where a.Selected
                    select a)
                {
                    this.UpdateCSTransformerPosition(current);
                    this.UpdateCSTransformerHandles(current);
                    hasSelectedPlane = true;
                }
                if (hasSelectedPlane)
                {
                    this.m_Scene.InvalidateAll();
                }
            }
            if (this.m_Transformer != null)
            {
                this.m_Transformer.UpdatePosition();
                this.m_Scene.InvalidateAll();
            }
        }

        public void OnShiftUp()
        {
            CrossSectionManager crossSectionManager = this.m_Scene.RenderState.CrossSectionManager;
            if (crossSectionManager.SectionPlaneList != null && crossSectionManager.CurrentType != CrossSectionManager.CrossSectionType.SectionBox)
            {
                bool hasSelectedPlane = false;
                foreach (SectionPlane current in 
                    from a in crossSectionManager.SectionPlaneList
                    where a.Selected
                    select a)
                {
                    this.UpdateCSTransformerPosition(current);
                    this.UpdateCSTransformerHandles(current);
                    hasSelectedPlane = true;
                }
                if (hasSelectedPlane)
                {
                    this.m_Scene.InvalidateAll();
                }
            }
            if (this.m_Transformer != null)
            {
                this.m_Transformer.UpdatePosition();
                this.m_Scene.InvalidateAll();
            }
        }

        /// <summary>
        /// Rebuilds the model tree from the part group; returns false when there is no part group
        /// or when building throws, in which case the exception is reported.
        /// </summary>
        internal bool FillModelTree(TLView tree)
        {
            try
            {
                tree.ClearManualNodes(false);
                if (this.m_Scene.PartGroup != null)
                {
                    this.AddModelRootNode(this.m_Scene.PartGroup, tree);
                }
                return this.m_Scene.PartGroup != null;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// The root is labelled with Resources.StrModel and each child of the part group becomes a
        /// subtree.
        /// </summary>
        internal void AddModelRootNode(SceneNode pModelGroup, TLView tree)
        {
            TLNode tLNode = new TLNode();
            tLNode.AddSubItem(new TLSubItemModel3DNode(Resources.StrModel, pModelGroup));
            tree.AddManualNode(tLNode);
            // The root stays expanded, while group nodes below it start collapsed.
            tLNode.Collapsed = false;
            foreach (SceneNode current in pModelGroup.Children)
            {
                this.AddModelGroupNode(current, tLNode);
            }
        }

        /// <summary>
        /// Adds one collapsed node per scene node and recurses into the children, so the depth of
        /// the call chain equals the depth of the scene graph.
        /// </summary>
        internal void AddModelGroupNode(SceneNode pModelGroup, TLNode parent)
        {
            TLNode tLNode = new TLNode();
            tLNode.AddSubItem(new TLSubItemModel3DNode(pModelGroup.Name, pModelGroup));
            parent.AddChild(tLNode);
            tLNode.SetCollapse(true);
            foreach (SceneNode current in pModelGroup.Children)
            {
                this.AddModelGroupNode(current, tLNode);
            }
        }

        /// <summary>
        /// Handler for CrossSectionActivated. A plane seen for the first time gets a new handle
        /// set. A known plane with a different renderer is rebuilt with that renderer's factory,
        /// and a known plane with the same renderer is left alone.
        /// </summary>
        public void CreateCSTransformer(SectionPlane pCrossSection, A3DRenderer pRenderer, SceneNode pParts, CrossSectionManager.CrossSectionType pMode)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pCrossSection, out crossSectionTransformer))
            {
                if (crossSectionTransformer.Renderer != pRenderer)
                {
                    crossSectionTransformer.rebuildForVisiblity(pRenderer.Factory);
                    return;
                }
            }
            else
            {
                crossSectionTransformer = new CrossSectionTransformer(pRenderer, pParts, pCrossSection, pMode);
                this.m_CrossSectionTransformers.Add(pCrossSection, crossSectionTransformer);
            }
        }

        /// <summary>
        /// Returns true when a handle was active before this hover test or one is hit now, so the
        /// caller repaints both to show and to clear a highlight.
        /// </summary>
        internal bool UpdateActiveCSTransformer(Point a)
        {
            if (this.m_ActiveCrossSectionTransformer != null)
            {
                this.m_ActiveCrossSectionTransformer = this.FindCSTransformer(a, false);
                return true;
            }
            this.m_ActiveCrossSectionTransformer = this.FindCSTransformer(a, false);
            return this.m_ActiveCrossSectionTransformer != null;
        }

        /// <summary>
        /// Candidates are the selected planes, or every plane in SectionBox mode. The first one
        /// whose MouseDown test reports a hit wins, so list order decides overlaps; e is passed on
        /// as MouseDown's third argument, true for a real press and false for hover.
        /// </summary>
        internal CrossSectionTransformer FindCSTransformer(Point a, bool e)
        {
            CrossSectionManager crossSectionManager = this.m_Scene.RenderState.CrossSectionManager;
            if (crossSectionManager.SectionPlaneList != null)
            {
                foreach (SectionPlane current in crossSectionManager.SectionPlaneList)
                {
                    if (current.Selected || crossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionBox)
                    {
                        CrossSectionTransformer crossSectionTransformer = null;
                        if (this.m_CrossSectionTransformers.TryGetValue(current, out crossSectionTransformer))
                        {
                            if (crossSectionTransformer.MouseDown(this.m_Scene.RenderState, a, e))
                            {
                                return crossSectionTransformer;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the plane's handles by pTranslation; planes without handles are ignored, as in the
        /// other per-plane methods below.
        /// </summary>
        public void TranslateCSTransformer(SectionPlane pCrossSection, BBVector3 pTranslation)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pCrossSection, out crossSectionTransformer))
            {
                crossSectionTransformer.TranslateLocal(pTranslation);
            }
        }

        /// <summary>
        /// A section plane moved or turned outside a handle drag (panel values, alignment): its
        /// handles follow by the same step.
        /// </summary>
        private void OnCrossSectionUpdated(SectionPlane pSectionPlane, CrossSectionManager.UpdateType pType, BBVector3 pDirection, float pMagnitude)
        {
            if (pType == CrossSectionManager.UpdateType.Translate)
            {
                this.TranslateCSTransformer(pSectionPlane, pDirection * pMagnitude);
            }
            else
            {
                this.RotateCSTransformer(pSectionPlane, pDirection, pMagnitude);
            }
        }

        /// <summary>
        /// Turns the plane's handles by pAmount about pAxis.
        /// </summary>
        public void RotateCSTransformer(SectionPlane pCrossSection, BBVector3 pAxis, float pAmount)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pCrossSection, out crossSectionTransformer))
            {
                crossSectionTransformer.RotateLocal(pAxis, pAmount);
            }
        }

        /// <summary>
        /// Moves only the handles' position to pCenter.
        /// </summary>
        public void SetCSTransformerCenter(SectionPlane pSectionPlane, BBVector3 pCenter)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pSectionPlane, out crossSectionTransformer))
            {
                crossSectionTransformer.UpdatePositionOnly(pCenter);
            }
        }

        public void UpdateCSTransformerPosition(SectionPlane pSectionPlane)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pSectionPlane, out crossSectionTransformer))
            {
                crossSectionTransformer.UpdatePosition();
            }
        }

        internal void UpdateCSTransformerHandles(SectionPlane a)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(a, out crossSectionTransformer))
            {
                crossSectionTransformer.UpdateVisibleHandles();
            }
        }

        /// <summary>
        /// Handler for CrossSectionReset; it disposes the plane's handles and forgets them so a
        /// later activation builds new ones.
        /// </summary>
        public void ReleaseCSTransformer(SectionPlane pSectionPlane)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pSectionPlane, out crossSectionTransformer))
            {
                crossSectionTransformer.DisposeParts();
                this.m_CrossSectionTransformers.Remove(pSectionPlane);
            }
        }

        /// <summary>
        /// Draws the plane's handles with the given render state; nothing is drawn for an unknown
        /// plane.
        /// </summary>
        public void DrawCSTransformer(SectionPlane pSectionPlane, RenderState3D pRenderState)
        {
            CrossSectionTransformer crossSectionTransformer = null;
            if (this.m_CrossSectionTransformers.TryGetValue(pSectionPlane, out crossSectionTransformer))
            {
                crossSectionTransformer.Draw(pRenderState);
            }
        }

        /// <summary>
        /// Forwards the section value to the core, which handles it for the application.
        /// </summary>
        public void UpdateCSOffset(SectionPlane.CrossSectionValueID pValueID, float pPercent)
        {
            Redline.Core.DoCrossSectionValueSet(pValueID, pPercent);
        }

        /// <summary>
        /// The tilt updates are bracketed by BeginLoad and EndLoad on the tree tab; tilt 2 is set
        /// before tilt 1.
        /// </summary>
        public void UpdateCSTilts(SectionPlane pSectionPlane, float pTilt1, float pTilt2)
        {
            DockTabModel3DTree dockTabModel3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (dockTabModel3DTree == null)
            {
                return;
            }
            dockTabModel3DTree.BeginLoad();
            dockTabModel3DTree.SetCrossSectionTilt2(pTilt2);
            dockTabModel3DTree.SetCrossSectionTilt1(pTilt1);
            dockTabModel3DTree.EndLoad();
        }

        public void ToggleCrossSectionPanel()
        {
            DockTabModel3DTree dockTabModel3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (dockTabModel3DTree != null)
            {
                dockTabModel3DTree.ToggleCrossSectionPanel();
            }
        }

        public void SetCurrentCrossSectionIndex(int pIndex)
        {
            DockTabModel3DTree dockTabModel3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (dockTabModel3DTree != null)
            {
                dockTabModel3DTree.SetCurrentCrossSectionIndex(pIndex);
            }
        }

        /// <summary>
        /// Forwards the conversion to the core and returns its result.
        /// </summary>
        public bool ConvertToU3D(string pIFCFilename, string pU3DFilename)
        {
            return Redline.Core.ConvertToU3D(pIFCFilename, pU3DFilename);
        }

        /// <summary>
        /// Widens the clip distance so it reaches the farther corner of the selection mesh's
        /// view-space bounds; the distance only grows, and without a mesh it is unchanged.
        /// </summary>
        public void AdjustClippingDistance(RenderState3D pRenderState, BBVector3 pCenter, ref double distance)
        {
            BBVector3 bBVector = default(BBVector3);
            BBVector3 bBVector2 = default(BBVector3);
            if (this.m_sphereSelectHelper != null)
            {
                this.m_sphereSelectHelper.WorldBB.GetBoundingLimits(pRenderState.View, out bBVector, out bBVector2);
                double farthestDistance = Math.Max(BBVector3.Distance(bBVector2, pCenter), BBVector3.Distance(bBVector, pCenter));
                if (farthestDistance > distance)
                {
                    distance = farthestDistance;
                }
            }
        }

        /// <summary>
        /// Handler for the scene's PartSelected event. It updates the tree, replaces the part
        /// handles when transformers are enabled and there is a selection, notifies the core
        /// (clearing the active 2D annotation), and opens the context menu for right clicks.
        /// </summary>
        public void OnPartSelected(SceneNode pPart, List<SceneNode> pSelectedParts, BBPoint pScreenPoint, BBVector3 pClickedPoint, bool pRightClick)
        {
            this.ShowSelectedModelNode(pPart, pSelectedParts);
            if (this.ReleasePartTransformer())
            {
                this.m_Scene.InvalidateAll();
            }
            if (this.TransformerEnabled && pSelectedParts.Count > 0)
            {
                this.m_Transformer = PartTransformer.CreateFromList(this.m_Scene.RenderState.SelectedRenderer, pSelectedParts);
            }
            if (this.m_Scene.Annotation3D != null)
            {
                Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                Redline.Core.DoPart3DSelected(pPart, pSelectedParts);
            }
            if (pRightClick)
            {
                this.TryGetActiveBB3DControl().ShowContextMenu(pScreenPoint.ToGDI(), pPart, pClickedPoint);
            }
        }

        /// <summary>
        /// An empty list clears the tree selection, and the part handles are dropped.
        /// </summary>
        public void OnPartsUnselected()
        {
            this.ShowSelectedModelNode(null, new List<SceneNode>());
            this.ReleasePartTransformer();
        }

        /// <summary>
        /// The result of the as-cast is used without a null check, so the "3D Model tree" tab must
        /// exist as a DockTabModel3DTree.
        /// </summary>
        public void ShowSelectedModelNode(SceneNode pPart, List<SceneNode> pSelectedParts)
        {
            DockTabModel3DTree dockTabModel3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            dockTabModel3DTree.SelectNodesOfPart(pPart, pSelectedParts);
        }

        /// <summary>
        /// Returns whether handles existed; it already repaints, so callers that repaint again only
        /// repeat the request.
        /// </summary>
        public bool ReleasePartTransformer()
        {
            if (this.m_Transformer != null)
            {
                this.m_Transformer.DisposeParts();
                this.m_Transformer = null;
                this.m_Scene.InvalidateAll();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the existing handles' orientation; does nothing when there are none.
        /// </summary>
        public void ReorientPartTransformer()
        {
            if (this.m_Transformer != null)
            {
                this.m_Transformer.Reset();
            }
        }

        /// <summary>
        /// True while a box, cube or sphere selection is being dragged.
        /// </summary>
        public bool IsMidSelectionInteraction
        {
            get
            {
                return this.m_cubeSelectHelper != null || this.m_sphereSelectHelper != null;
            }
        }

        /// <summary>
        /// True during a section-handle drag or while the part handles report an interaction in
        /// progress.
        /// </summary>
        public bool IsMidTransform
        {
            get
            {
                return this.HasActiveCSTransformer || this.IsTransformerMidInteraction();
            }
        }

        /// <summary>
        /// The shape selection mesh is drawn inside the scene pass with selection lighting and no
        /// clip planes, so cut-away regions do not hide it. The section clip planes and normal
        /// lighting are restored afterward; image exports skip it.
        /// </summary>
        public void SceneDraw(bool pToImage)
        {
            if (!pToImage && this.m_sphereSelectHelper != null)
            {
                A3DRenderer currentRenderer = this.m_Scene.RenderState.CurrentRenderer;
                currentRenderer.Lighting.SelectionMeshLightingOn();
                currentRenderer.DisableClipPlane();
                this.m_sphereSelectHelper.DrawParts(0, this.m_Scene.RenderState);
                this.m_Scene.RenderState.CrossSectionManager.PushClippingInfoToRenderer(currentRenderer);
                currentRenderer.Lighting.LightingReset();
            }
        }

        /// <summary>
        /// Part handles and the box selection mesh are drawn as overlays on screen only, never into
        /// exported images.
        /// </summary>
        public void OverlayDraw(bool pToImage)
        {
            if (!pToImage && this.m_Transformer != null)
            {
                this.m_Transformer.Draw(this.m_Scene.RenderState);
            }
            if (!pToImage && this.m_cubeSelectHelper != null)
            {
                this.m_Scene.RenderState.CurrentRenderer.DrawSelectionMesh(this.m_cubeSelectHelper, this.m_Scene.RenderState);
            }
        }

        /// <summary>
        /// Returns a new empty list when there are no handles, so callers can enumerate without a
        /// null check.
        /// </summary>
        public IEnumerable<SceneNode> TransformingParts
        {
            get
            {
                if (this.m_Transformer != null)
                {
                    return this.m_Transformer.Parts;
                }
                return new List<SceneNode>();
            }
        }

        IBB3DControl ICommandCenter3D.TryGetActiveBB3DControl()
        {
            return this.TryGetActiveBB3DControl();
        }

        /// <summary>
        /// Looks the control up by the annotation's MD5 on the active document's canvas; returns
        /// null without a core or an active document context.
        /// </summary>
        public BB3DControl TryGetActiveBB3DControl()
        {
            if (Redline.Core != null)
            {
                DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    return activeDocumentContext.DocumentCanvas.Get3DControl(this.m_Scene.Annotation3D.GetMD5());
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps a Clone of the bitmap handed to the locked preview callback; returns null when
        /// there is no control or the callback delivered no image.
        /// </summary>
        public IPDFBitmap GetImage()
        {
            BB3DControl bB3DControl = this.TryGetActiveBB3DControl();
            if (bB3DControl != null)
            {
                IPDFBitmap image = null;
                bB3DControl.ProcessLockedImagePreview(delegate(IPDFBitmap p)
                {
                    image = p.Clone();
                });
                if (image != null)
                {
                    return image;
                }
            }
            return null;
        }

        /// <summary>
        /// False when there is no core; otherwise the current input interaction decides.
        /// </summary>
        public bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return Redline.Core != null && Redline.Core.InputManager.CurrentInteraction.IsMarkupIn3DContent(pBBox);
        }

        /// <summary>
        /// Fires 500 ms after the last camera move. While a camera drag is still flagged, the timer
        /// restarts, so InteractionCamera keeps the same axis through pauses in the drag. After
        /// mouse up it stops, and the next drag chooses a new axis.
        /// </summary>
        private void OnHoldRotateCenterElapsed(object a, ElapsedEventArgs e)
        {
            if (!this.m_bMouseNavMotion)
            {
                (a as System.Timers.Timer).Stop();
                return;
            }
            (a as System.Timers.Timer).Start();
        }
    }
}
