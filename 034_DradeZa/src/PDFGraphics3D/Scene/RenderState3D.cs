using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Scene
{
    public   class RenderState3D : IDisposable
    {
        #region Public Members

        /// <summary>
        /// Current View Matrix 
        /// </summary>
        public BBMatrix44 View = BBMatrix44.Identity;

        /// <summary>
        /// Distance center of rotation/scaling is from camera.
        /// </summary>
        public float CenterOfOrbitDistance { get; private set; }

        /// <summary>
        /// For orthographic projection saves off the last center of scale which is in effect when in persp mode.
        /// </summary>
        public float CenterOfOrbitDistanceOrthoginal { 
            // A stored value of zero means "not set". In that case the getter falls back to
            // CenterOfOrbitDistance, so this property never reads as zero unless both values are
            // zero.
            get { if (m_fCenterOfOrbitDistanceOrthoginal != 0)return m_fCenterOfOrbitDistanceOrthoginal; return CenterOfOrbitDistance; } 
            private set { m_fCenterOfOrbitDistanceOrthoginal = value; }
        }
        private float m_fCenterOfOrbitDistanceOrthoginal;


        /// <summary>
        /// Mode this renderstate rendering.
        /// </summary>
        public RenderMode3D.RenderModeEnum RenderMode { get; internal set; }

        public Lighting3D.Lighting3DEnum LightingMode
        {
            get { return _lightingMode; }
            set
            {
                _lightingMode = value;
                MetaStateChanged?.Invoke();
            }
        }
        private Lighting3D.Lighting3DEnum _lightingMode;

        /// <summary>
        /// Color of just the background behind the 3d such as when rendering animations or the minicon. 
        /// Change this to change tranaprency and it will take both contexts into account.
        /// </summary>
        public BBColor BackgroundColor
        {
            get { return m_oBackgroundColor; }
            set{
                var oldBG = m_oBackgroundColor;
                var oldLC = LineColor;
                m_oBackgroundColor = value;
                // LineColor is derived here from the background brightness: white on a dark
                // background, black otherwise. The event fires only if the background or the
                // derived line color actually changed.
                LineColor = BBColor.IsDark(BackgroundColor) ? BBColor.White : BBColor.Black;

                if(LineColor != oldLC || m_oBackgroundColor != oldBG)
                MetaStateChanged?.Invoke();
            }
        }
        private BBColor m_oBackgroundColor;

        /// <summary>
        /// Color of line art when rendered. 
        /// Used when parts don't have a specific line art color type issue.
        /// </summary>
        public BBColor LineColor { get; private set; }


        /// <summary>
        /// Color to clear depending on state of background. Takes into account transparent background
        /// </summary>
        public BBColor BackgroundColorForClear
        {
            get
            {
                if (Scene.Annotation3D.TranparentBackground)
                {
                    return BBColor.Transparent;
                }

                return BackgroundColor;
            }
        }

        public bool InOutlineMode => RenderMode == RenderMode3D.RenderModeEnum.Illustration || RenderMode == RenderMode3D.RenderModeEnum.SolidOutline || RenderMode == RenderMode3D.RenderModeEnum.ShadedIllustration;
        public bool InVertexMode => RenderMode == RenderMode3D.RenderModeEnum.Vertices || RenderMode == RenderMode3D.RenderModeEnum.ShadedVertices;

        public Scene3D Scene { get; private set; }

        /// <summary>
        /// True when the renderer currently rendering is the selected renderer.
        /// </summary>
        public bool RenderingSelected => SelectedRenderer == CurrentRenderer;

        /// <summary>
        /// True when the active renderer is the selected renderer.
        /// </summary>
        public bool ActiveRendererSelected => SelectedRenderer == ActiveRenderer;


      
        public BBColor FaceColor;

        public BBPlane[] ViewVolumePlanes;

        public double PixelWidthMin;
        public double PixelWidthMax;
        public bool DoPixelSizeTest;
        public bool DoCrossSection;

        public BBVector3 CameraWorldPos;
        public BBVector3 CameraWorldDir;



        #endregion

        #region Internal Members

        /// <summary>
        /// Renderer all render state changes prior to re-render.
        /// </summary>
        public A3DRenderer ActiveRenderer;

        /// <summary>
        /// Renderer used to select 3d objects. FOr computed of projection.
        /// </summary>
        public A3DRenderer SelectedRenderer;

        /// <summary>
        /// Renderer in process of rendering. Assigned and unassigned during render call.
        /// </summary>
        public A3DRenderer CurrentRenderer;

        /// <summary>
        /// Current state and target of communication with the system.
        /// </summary>
        public CrossSectionManager CrossSectionManager { get; private set; }

        /// <summary>
        /// Previous state of renderer, used to revert or tween from.
        /// </summary>
        public RenderState3D PreviousState { get; private set; }

        /// <summary>
        /// Previous authored view of renderer, used to restore prvious view from a previewed view.
        /// </summary>
        public View3D PreviousView { get; internal set; }

        /// <summary>
        /// Current authored view being rendered
        /// </summary>
        public View3D CurrentView { get; internal set; }

        /// <summary>
        /// Current projection state
        /// </summary>
        public ProjectionState3D Projection { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the any meta state changes that doesn't directly effect rendering such as srotation spin hiti.
        /// This is for sharing state on saving and reverting. 
        /// </summary>
        internal event Action MetaStateChanged;

        /// <summary>
        /// Raised when the viewing state has changed with a combination of the projection matrix and current view matrix and selected lod.
        /// You must call OnViewProjectionChanged when a recalculating your view or projection and done in the RenderState3D apis.
        /// </summary>
        internal event Action ViewProjectionChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Build a new RenderState3D.
        /// </summary>
        /// <param name="pScene"> Scene3D object used to build this RenderState. </param>
        internal RenderState3D(Scene3D pScene)
        {
            Scene = pScene;
            // The scene subscribes here and is unsubscribed in Dispose. A state that is never
            // disposed keeps its handler on the scene.
            ViewProjectionChanged += Scene.OnViewProjectionChanged;

            CrossSectionManager = new CrossSectionManager(this);

            View = BBMatrix44.Identity;
            Projection = new ProjectionState3D(this);
            CenterOfOrbitDistance = 0;
            // This assigns the backing field through the private setter. Because zero means "not
            // set", the getter returns CenterOfOrbitDistance until a non-zero value is stored.
            CenterOfOrbitDistanceOrthoginal = 0;
            ViewVolumePlanes = null;
            PixelWidthMin = 0;
            PixelWidthMax = 0;
            DoPixelSizeTest = false;
            DoCrossSection = true;
            CameraWorldDir = BBVector3.Zero;
            CameraWorldPos = BBVector3.Zero;

            RenderMode = RenderMode3D.RenderModeEnum.Solid;
            _lightingMode = Lighting3D.Lighting3DEnum.Headlamp;

            // Assigning through the property also sets LineColor. The explicit LineColor
            // assignment that follows then forces it to black.
            BackgroundColor = BBColor.White;
            LineColor = BBColor.Black;
            FaceColor = BBColor.White;
        }

        /// <summary>
        /// Clean up 
        /// </summary>
        public void Dispose()
        {
            ViewProjectionChanged -= Scene.OnViewProjectionChanged;
        }

        #endregion

        #region View Related Commands

        /// <summary>
        /// Sets the variables from the stored viewpoint.
        /// </summary>
        /// <param name="pView3D"> View to load. </param>
        public void LoadView(View3D pView3D)
        {
            // A null view is ignored completely. No previous state is saved and no view-change
            // bracket is opened.
            if (pView3D == null) return;
            ViewChangeBegun();
            try
            {
                // The previous state is cloned before any field is overwritten, so RevertView and
                // tweening have the pre-load values to work from.
                SavePrevious();
                CurrentView = pView3D;
                View = pView3D.CameraView;

                CenterOfOrbitDistance = pView3D.CenterOfOrbitDistance;

                if (pView3D.HasProjection)
                {
                    Projection.Initialize(pView3D.Projection3D);
                }

                if (pView3D.HasLighting)
                {
                    // The backing field is written directly, so loading a view does not raise
                    // MetaStateChanged for the lighting change.
                    _lightingMode = pView3D.Lighting.LightingType;
                }

                if (pView3D.HasBackground3D)
                {
                    BackgroundColor = pView3D.BackgroundColor;
                }

                if (pView3D.HasRenderMode)
                {
                    RenderMode = pView3D.RenderMode.RenderModeType;
                    if (pView3D.RenderMode.BackgroundColors != null)
                    {
                        // Only the first color of BackgroundColors is used as the face color. When
                        // no colors are given, faces take the background color that may have just
                        // been loaded above.
                        FaceColor = pView3D.RenderMode.BackgroundColors[0];
                    }
                    else
                    {
                        FaceColor = BackgroundColor;
                    }
                }

                if (pView3D.HasCrossSection)
                {
                    CrossSectionManager.LoadCrossSections(pView3D.CrossSectionList);
                }


                if (pView3D.HasViewNodes)
                {
                    Scene.ApplyNodeArray(pView3D, Scene.PartGroup);
                }

                // When the view asks for it and the annotation passes the check, the view is
                // snapped to an upright spin without checking for markups. This opens a nested
                // change bracket inside this one.
                if (pView3D.DoMicrostationCheck && Scene.Annotation3D.IsMicroStationCheck())
                {
                    RotationSpinInitialize(false);
                }

            }
            finally
            {
                // The closing call sits in finally so the change count is decremented even if
                // applying a part of the view throws.
                OnViewProjectionChanged();
            }


        }

        /// <summary>
        /// Builds a view using the current state.
        /// </summary>
        /// <param name="pParts"> Parts to store data for. </param>
        /// <param name="pNew"> Set to true to create new view, else in place update. </param>
        /// <returns> View3D object that can be stored to the 3D annotation object. </returns>
        public View3D BuildView3D(IEnumerable<SceneNode> pParts = null, bool pNew = false)
        {
            if (pParts == null)
            {
                // When no parts are given, all groups of the part tree are stored. If there is no
                // part group, pParts stays null and BuildViewNodeDict returns an empty dictionary.
                pParts = Scene.PartGroup?.AllGroups;
            }

            // CurrentView must be non-null here. Its projection type is passed through as the last
            // argument and its names are reused below.
            var pProjectionState = new Projection3D(null, Scene.Annotation3D, Projection.Type, Projection.ClippingStyle,
                Projection.ClipNear, Projection.ClipFar, Projection.NoFarClip, Projection.FieldOfViewAngle,
                Projection.DiameterDistanceType, Projection.OrthographicBindingScale,
                Projection.OrthographicBindingType, CurrentView.Projection3D.ProjectionType);


            var crossSectionList = new List<CrossSection3D>(6);


            if (CrossSectionManager.IsCrossSectionEnabled)
            {
                foreach (var n in CrossSectionManager.SectionPlaneList)
                {
                    crossSectionList.Add(n.BuildCrossSection3D());
                }
            }

            // When pNew is true, the internal name is left null so the result is treated as a new
            // view rather than an update of CurrentView.
            return new View3D(Scene.Annotation3D, View, CurrentView.ExternalName, pNew ? null : CurrentView.InternalName, CenterOfOrbitDistance, pProjectionState,
                BackgroundColor, LightingMode, RenderMode, crossSectionList, BuildViewNodeDict(pParts));
        }

        /// <summary>
        /// Copy object
        /// </summary>
        public RenderState3D Clone()
        {
            // The constructor subscribes the clone to the scene's view change event as well, so
            // every clone must be disposed. SavePrevious disposes the clone it replaces.
            var state = new RenderState3D(Scene); 
            // The cross section manager and projection are cloned against the new state.
            // Renderers, CurrentView and the ViewVolumePlanes array are shared by reference.
            state.CrossSectionManager = CrossSectionManager.Clone(state);
            state.PreviousState = null;
            state.CurrentView = CurrentView;
            state.View = View;
            state.Projection = Projection.Clone(state);
            state.CenterOfOrbitDistance = CenterOfOrbitDistance;
            // The backing field is copied directly. Going through the property would copy the
            // fallback value, turning "not set" into a stored number.
            state.m_fCenterOfOrbitDistanceOrthoginal = m_fCenterOfOrbitDistanceOrthoginal;
            state.RenderMode = RenderMode;
            state.LightingMode = LightingMode;
            // This also re-derives LineColor, and the explicit copy that follows keeps the
            // source's value.
            state.BackgroundColor = BackgroundColor;
            state.LineColor = LineColor;
            state.ViewVolumePlanes = ViewVolumePlanes;
            state.PixelWidthMin = PixelWidthMin;
            state.PixelWidthMax = PixelWidthMax;
            state.CameraWorldPos = CameraWorldPos;
            state.CameraWorldDir = CameraWorldDir;
            state.CurrentRenderer = CurrentRenderer;
            state.SelectedRenderer = SelectedRenderer;
            state.ActiveRenderer = ActiveRenderer;
            return state;
        }

        #region "View Rotive Manipulation apis (non-static)"

        /// <summary> Pivot pitch and roll </summary>
        /// <param name="pYaw"> Radians of rotation around vertical axis pointing away.</param>
        /// <param name="pPitch"> Radians of rotation around horizontal axis pointing right.</param>
        /// <param name="pRoll"> Radians of rotation around horizontal axis pointing forward.</param>
        /// <param name="pCenter"> Wether or not to center the rotation at position specified by the center of orbit distance.</param>
        public void RotationYawPitchRoll(float pYaw, float pPitch, float pRoll, bool pCenter)
        {
            ViewChangeBegun();
            try
            {

                if (pCenter)
                {
                    // The matrix translates by -CenterOfOrbitDistance, rotates, and then
                    // translates back. The camera therefore orbits a point that lies
                    // CenterOfOrbitDistance in front of it, instead of turning in place.
                    View = View * BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationYawPitchRoll(pYaw, pPitch, pRoll) * BBMatrix44.Translation(0, 0, CenterOfOrbitDistance);
                }
                else
                {
                    View *= BBMatrix44.RotationYawPitchRoll(pYaw, pPitch, pRoll);
                }

                // The projection is rebuilt after every view change because the clip distances
                // depend on where the camera now is.
                Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, null);
            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary> Pivot shard by actual bounding boxes. </summary>
        public void RotationYawPitchRollCenterObjects(float pYaw, float pPitch, float pRoll)
        {


            ViewChangeBegun();
            try
            {

                BBVector3 pBoxMin, pBoxMax;
                BBMatrix44 pClipMatrix = View;
                if (Scene.PartGroup != null)
                {
                    // This uses the box of the whole part tree in view space. With no part group,
                    // the view is left unchanged but the change event is still raised.
                    Scene.PartGroup.WorldBB.GetBoundingLimits(pClipMatrix, out pBoxMin, out pBoxMax);

                    // The pivot is the view-space center of the scene bounds. For example, bounds
                    // from (0,0,10) to (4,2,30) give a pivot of (2,1,20).
                    var center = pBoxMin + ((pBoxMax - pBoxMin) / 2);

                    View = View * BBMatrix44.Translation(-center.X, -center.Y, -center.Z) * BBMatrix44.RotationYawPitchRoll(pYaw, pPitch, pRoll) * BBMatrix44.Translation(center.X, center.Y, center.Z);
                    Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, null);
                }

            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary> Pivot pitch and spin where pitch is about the X axis and spin about an axis perpendicular to X axis and the camera eye. </summary>
        /// <param name="pPitch"> In Radians the rotation about the X axis, applied first unless pCenter is set.</param>
        /// <param name="pRotation"> In Radians the rotation about an axis perpendicular to the camera eye, applied first when pCenter is set.</param>
        /// <param name="pCenter"> Wether or not to center the rotation at position specified by the center of orbit distance.</param>
        public void RotationSpin(float pPitch, float pRotation, BBVector3 axis, bool pCenter)
        {
            ViewChangeBegun();
            try
            {
                if (pCenter)
                {
                    // When centered, the spin about the axis is applied before the pitch. When not
                    // centered, the pitch is applied first. The two branches are therefore not
                    // equivalent for the same arguments.
                    View = View * BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(axis, pRotation) * BBMatrix44.RotationYawPitchRoll(0, pPitch, 0) * BBMatrix44.Translation(0, 0, CenterOfOrbitDistance);
                }
                else
                {
                    View = View * BBMatrix44.RotationYawPitchRoll(0, pPitch, 0) * BBMatrix44.RotationAxis(axis, pRotation);
                }

                Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, null);
            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary>
        /// Converts a current view to an "axis aligned" view, where it rotates about the z axis until
        /// the local axis rest on a world axis.
        /// </summary>
        /// <param name="pCheckSpinAllowed"> When true makes sure the view on toolset is the same as what is in this rendstate
        ///                                  before changing, returns false if not. When fals just dooes the change. </param>
        /// <returns> True if allowed. </returns>
        public bool RotationSpinInitialize(bool pCheckSpinAllowed)
        {
            ViewChangeBegun();
            try
            {

                bool pNotAllowed = false;
                BBMatrix44 pOriginalView = BBMatrix44.Identity;
                if (pCheckSpinAllowed)
                {
                    // Spin counts as disallowed only when the current authored view has markups
                    // and the camera still sits exactly on that view. Leaving the view first
                    // allows the spin.
                    pOriginalView = CurrentView.CameraView;
                    pNotAllowed = CurrentView.HasMarkups() && MatrixUtil.Equals(View, pOriginalView);
                }


                BBMatrix44 pLocalView = View;
                double pAngleX, pAngleY, pAngleZ;
                BBMatrix44 pWorldCoordsInLocal = MatrixUtil.GetRotationParts(pLocalView, out pAngleY, out pAngleX, out pAngleZ);  // Get YawPitchRoll
                BBVector3 pWorldZAxis = BBVector3.TransformCoordinate(BBVector3.UnitZ, pWorldCoordsInLocal);
                // A negative dot product means the world Z axis points downward on screen. The
                // view is turned half a turn about the view axis before levelling, so the result
                // ends up upright rather than upside down.
                if (BBVector3.Dot(BBVector3.UnitY, pWorldZAxis) < 0)
                {
                    pLocalView = pLocalView * BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(GetViewAxis(), Math.PI) * BBMatrix44.Translation(0, 0, CenterOfOrbitDistance);
                    pWorldCoordsInLocal = MatrixUtil.GetRotationParts(pLocalView, out pAngleY, out pAngleX, out pAngleZ);  // Get YawPitchRoll
                    pWorldZAxis = BBVector3.Normalize(BBVector3.TransformCoordinate(BBVector3.UnitZ, pWorldCoordsInLocal));
                }
                BBVector3 pWorldStandardZAxis = pWorldZAxis;
                // Clearing X projects the world Z axis onto the screen's Y-Z plane. The angle
                // between the two axes is how far the view must turn to stand the model's Z axis
                // upright.
                pWorldStandardZAxis.X = 0;
                pWorldStandardZAxis.Normalize();


                double pAngle = BBVector3.Dot(pWorldStandardZAxis, pWorldZAxis);
                // Only angles strictly between 0 and 90 degrees are corrected. A dot product of 1
                // means already aligned. A dot product of 0 or less would make Acos and the cross
                // product unreliable, so those cases are skipped.
                if ((pAngle < 1) && (pAngle > 0))
                {
                    float pStandardProjectionUpRotateCW = (float)Math.Acos(pAngle);
                    var pNormal = BBVector3.Normalize(BBVector3.Cross(pWorldStandardZAxis, pWorldZAxis));

                    if (pStandardProjectionUpRotateCW != 0)
                    {
                        pLocalView = pLocalView * BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(pNormal, -pStandardProjectionUpRotateCW) * BBMatrix44.Translation(0, 0, CenterOfOrbitDistance);
                    }
                }

                // A change is rejected only if the levelling actually moved the camera away from
                // the authored view. In that case View is left as it was, but the finally block
                // still closes the change bracket.
                if (pNotAllowed && !MatrixUtil.Equals(pOriginalView, pLocalView))
                {
                    // In microstation mode we don't allow spin so just return false and ui will
                    // take user back to our original view.
                    return false;
                }

                View = pLocalView;
            }
            finally
            {
                OnViewProjectionChanged();
            }


            return true;

        }

        /// <summary>
        /// Because the vector lies only on Z, this is (0,0,1) for any positive distance and
        /// (0,0,-1) for a negative one. A zero distance gives a zero-length vector to normalize.
        /// </summary>
        public BBVector3 GetViewAxis()
        {
            var axis = new BBVector3(0, 0, CenterOfOrbitDistance);
            return BBVector3.Normalize(axis);
        }

        /// <summary> Pan around screen relative to the current projection X and Y axis, not WORLD axis. </summary>
        /// <param name="pDXPercent">Amount to pan along "x" axis. 0 no pan -1 pan to lefft one half viewport 1 pan to right one half viewport. </param>
        /// <param name="pDYPercent">Amount to pan along "x" axis. 0 no pan -1 pan down one half viewport 1 pan up one half viewport. </param>
        public void Pan(float pDXPercent, float pDYPercent)
        {
            ViewChangeBegun();
            try
            {
                // A point one unit off-axis at the orbit depth is projected to find how many
                // screen units one world unit covers there. The reciprocal turns a screen fraction
                // into a world distance. For example, if that point lands at x = 0.25, panning by
                // 1 moves the view 4 units.
                var pProjMid = BBVector3.TransformCoordinate(new BBVector3(1, 1, CenterOfOrbitDistance), Projection.Matrix);
                double pScaleX = Math.Abs(1 / pProjMid.X);
                double pScaleY = Math.Abs(1 / pProjMid.Y);
                //// Need to adjust our pan amount based on the projection matrix for things
                //// to pan at a consistent rate.
                View = View * BBMatrix44.Translation(pDXPercent * pScaleX, pDYPercent * pScaleY, 0);
                Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, null);
            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary>
        /// Zoom in or out scaled from the center. scale produces same exact scale spaces for finger drag plugin to be 
        /// consistent.
        /// </summary>
        public void ScaledZoom(float pDistance, bool pChangeCenterDistance, SceneNode worldSelectNode, IEnumerable<SceneNode> partsBeingTransformed)
        {
            ViewChangeBegun();
            try
            {
                // The zoom step is proportional to the orbit distance, one tenth per unit, so
                // zooming feels the same at any scale. For example, at a distance of 50 a drag of
                // 1 moves the camera 5. A zero distance would freeze the zoom, so a small fixed
                // step of 0.01 is used instead.
                if (CenterOfOrbitDistance == 0)
                {
                    pDistance *= 0.01f;
                }
                else
                {
                    pDistance *= CenterOfOrbitDistance * 0.1f;
                }
                View = View * BBMatrix44.Translation(0, 0, pDistance);

                if (pChangeCenterDistance)
                {
                    // Without this, the camera moves but the orbit point travels with it, so the
                    // pivot stays the same distance in front of the camera.
                    CenterOfOrbitDistance = CenterOfOrbitDistance + pDistance;
                }

                Projection.Matrix = Projection.GetProjectionMatrix(1, pDistance, Scene, worldSelectNode, partsBeingTransformed);
            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary>
        /// Set the distance from the camera to the 3d object at screen center.
        /// </summary>
        /// <param name="pDistance"> Distance to change. </param>
        internal void SetDistance(float pDistance)
        {
            // In perspective the camera physically moves to the new distance. In orthographic mode
            // only the stored orbit distance changes, because moving the camera does not change
            // the image. That branch runs without a change bracket and raises no event.
            if (Projection.Type == Projection3D.ProjectionTypeEnum.Perspective)
            {
                ViewChangeBegun();
                try
                {
                    View = View * BBMatrix44.Translation(0, 0, pDistance - CenterOfOrbitDistance);
                    CenterOfOrbitDistance = pDistance;
                }
                finally
                {
                    OnViewProjectionChanged();
                }
            }
            else
            {
                CenterOfOrbitDistanceOrthoginal = pDistance;
            }
        }

        /// <summary> Set the render mode of any parts that have not been overridden. </summary>
        public void SetRenderMode(RenderMode3D.RenderModeEnum newMode)
        {
            RenderMode = newMode;
            Scene.UpdateRendering(true);
            MetaStateChanged?.Invoke();
        }



        /// <summary> Change the size of the mesh based on scale factor (required by orthoginal projection). </summary>
        /// <param name="pScale">Scale factor (1) = no change (0.5) = half.</param>
        public void ScaleProjection(float pScale, SceneNode worldSelectNode, IEnumerable<SceneNode> partsBeingTransformed)
        {
            ViewChangeBegun();
            try
            {
                Projection.Matrix = Projection.GetProjectionMatrix(pScale, 0, Scene, worldSelectNode, partsBeingTransformed);
            }
            finally
            {
                OnViewProjectionChanged();
            }
        }
        

       

        /// <summary> Initialize the orhoginal distances based on current perspective distances. </summary>
        internal void InitDistanceOrthoginal(BBBoundingBox sceneBounds)
        {
            ViewChangeBegun();
            try
            {
                // When the bounds are empty, a fixed distance of 100 is used. Otherwise the camera
                // backs off to twice the view-space diameter of the scene. For example, a diameter
                // of 30 puts the camera 60 units from the orbit point.
                double rDistance = 100;
                if (!sceneBounds.IsEmpty)
                {
                    var vertices = sceneBounds.Vertices.Select(v => BBVector3.TransformCoordinate(v, View));
                    var viewSpaceBounds = BBBoundingBox.FromPoints(vertices);
                    rDistance = viewSpaceBounds.Diameter * 2;
                }

                View = View * BBMatrix44.Translation(0, 0, rDistance - CenterOfOrbitDistance);

                // The current perspective distance is stashed so that ResetDistanceFromOrthoginal
                // can return the camera to it later.
                CenterOfOrbitDistanceOrthoginal = CenterOfOrbitDistance;
                CenterOfOrbitDistance = (float)rDistance;

            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary> Restore the orhoginal distances based on current perspective distances. </summary>
        internal void ResetDistanceFromOrthoginal()
        {
            // The getter falls back to CenterOfOrbitDistance when nothing is stored, so this test
            // is false only when both values are zero. If nothing was stashed, the translation
            // below is zero.
            if (CenterOfOrbitDistanceOrthoginal != 0)
            {
                ViewChangeBegun();
                try
                {
                    View = View * BBMatrix44.Translation(0, 0, CenterOfOrbitDistanceOrthoginal - CenterOfOrbitDistance);

                    CenterOfOrbitDistance = CenterOfOrbitDistanceOrthoginal;
                    CenterOfOrbitDistanceOrthoginal = 0;
                }
                finally
                {
                    OnViewProjectionChanged();
                }

            }
        }


        /// <summary>
        /// Did a basic test to see if a model is too small to be visible based on distane of camera.
        /// </summary>
        /// <param name="boundingBox"> Part bounding box. </param>
        /// <returns> True if the part is smaller than the pixel width allowed at its depth. </returns>
        internal bool CheckProjectedSizeIsSmall(BBBoundingBox boundingBox)
        {
            // Actually pretty simple. We check the maximum edge length, which for a bounding box is the "diagonal". This is way better than checking the maximum pipe. 
            var dMax = boundingBox.Diameter;
            // The distance of the closest corner only gets you so far because distortions caused by perspective projection would cause the max value of extents (size on the screen)
            // to be larger than the max value of the gird if using closet corner.
            // So we project the vertex to see how it will appear by projecting the boundingBox onto the camera line.
            var pPointOnVector = CameraWorldDir * BBVector3.Dot(boundingBox.Center - CameraWorldPos, CameraWorldDir);
            // This is the fraction of the way from the near to the far clip plane at the box
            // center's depth along the camera direction. For example, with near 1, far 101 and
            // depth 51, the fraction is 0.5. It assumes CameraWorldDir is unit length and ClipFar
            // differs from ClipNear.
            var rDepthPercentage = (pPointOnVector.Length() - Projection.ClipNear) / (Projection.ClipFar - Projection.ClipNear);
            // The minimum visible size is interpolated linearly between the near and far pixel
            // widths. For example, with widths 0.1 and 2.1 at a fraction of 0.5, parts smaller
            // than 1.1 count as too small.
            var dMin = PixelWidthMin + rDepthPercentage * (PixelWidthMax - PixelWidthMin);

            return dMax < dMin;
        }
        #endregion
        #region "View Rotive Manipulation apis  (links pinged viewer for button presses over 3d widgets)"

        /// <summary>
        /// Handle if the screen point passed intersects with any of the widgets (change cross section etc).
        /// </summary>
        /// <param name="pPartMarkupIndicator"> Mesh doing collision test against. </param>
        /// <returns> True if the screen point is over the markup indicator of a view; that view is returned in pMarkupView. </returns>
        internal bool CheckOverMarkupIndicator(SceneNode pPartMarkupIndicator, BBPoint pScreenPoint, out View3D pMarkupView)
        {
            pMarkupView = null;
            if (pPartMarkupIndicator == null || SelectedRenderer == null)
            {
                return false;
            }

            // If no view has markups, the method returns before doing any unprojection or moving
            // the indicator.
            if (!Scene.Annotation3D.ViewsWithDefault.Any(v => v.HasMarkups()))
            {
                return false;
            }

            // Convert to NDI
            var pNearPoint = new BBVector3((float)pScreenPoint.X, (float)pScreenPoint.Y, 0);
            var pFarPoint = new BBVector3((float)pScreenPoint.X, (float)pScreenPoint.Y, 1);

            var pNearPointUCS = BBVector3.Unproject(pNearPoint, SelectedRenderer.X, SelectedRenderer.Y, SelectedRenderer.Width, SelectedRenderer.Height, SelectedRenderer.MinZ,
                                                      SelectedRenderer.MaxZ, Projection.MatrixUCS);

            pFarPoint = BBVector3.Unproject(pFarPoint, SelectedRenderer.X, SelectedRenderer.Y, SelectedRenderer.Width, SelectedRenderer.Height, SelectedRenderer.MinZ,
                                              SelectedRenderer.MaxZ, Projection.MatrixUCS);
            var pSelectRay = new View3DSelectRay(pNearPointUCS, pFarPoint);

            var rClosestDistance = double.MaxValue;
            var rClosestMarkupDistance = double.MaxValue;

            // Test the other selection points in fixed size.
            var rScreenRatio = (float)SelectedRenderer.Width / SelectedRenderer.Height;
            const float rScreenWidth = 400;
            float rScreenWidthPerSide = rScreenWidth * rScreenRatio / 2;
            float rScreenHeightPerSide = 200;
            // This maps world positions to a fixed virtual screen 200 units high on each side of
            // center and wide enough for the aspect ratio. The X axis is negated so indicators sit
            // in the same fixed screen layout whatever the real viewport size. A Z scale of zero
            // flattens the depth.
            var pUCS = View * Projection.Matrix * BBMatrix44.Scaling(-rScreenWidthPerSide, rScreenHeightPerSide, 0);

            foreach(var markupViewGat in Scene.Annotation3D.ViewsWithDefault.Where(v => v.HasMarkups()))
            {
                markupViewGat.UpdateCenter();

                // Move Marks
                var pXYZ = BBVector3.TransformCoordinate(markupViewGat.MarkupIndicatorPosition, pUCS);
                // A fixed depth puts every indicator in the same plane in front of the ray,
                // whatever the actual depth of the view center.
                pXYZ.Z = 25;

                // An indicator that falls off the virtual screen is pushed back onto its border
                // along the line from the center. The screen ratio decides whether it meets the
                // top or bottom edge or a side edge first. For example, on a 2:1 screen, x = 300
                // and y = 400 meets the top edge and becomes about (300, 200).
                if (Math.Abs(pXYZ.X) > rScreenWidthPerSide || Math.Abs(pXYZ.Y) > rScreenHeightPerSide)
                {
                    // Because of our clipping only one or possibly two of these should be the case
                    if (Math.Abs(pXYZ.X / pXYZ.Y) < rScreenRatio)
                    {
                        var pYScale = Math.Abs((pXYZ.Y * rScreenRatio));
                        pXYZ.Y = rScreenHeightPerSide * ((pXYZ.Y > 0) ? 1 : -1);
                        pXYZ.X = rClosestDistance != 0 ? rScreenWidthPerSide * (pXYZ.X / pYScale) : 0;
                    }
                    else
                    {
                        var pRScale = Math.Abs((pXYZ.X / rScreenRatio));
                        pXYZ.X = rScreenWidthPerSide * ((pXYZ.X > 0) ? 1 : -1);
                        pXYZ.Y = rClosestDistance != 0 ? rScreenHeightPerSide * (pXYZ.Y / pRScale) : 0;
                    }
                }

                pPartMarkupIndicator.SetLocation(pXYZ, true);
                // The single indicator mesh is moved to each view's position in turn and tested
                // there. The closest hit across all views wins.
                var p = pPartMarkupIndicator.FindClosestPart(pSelectRay, false, out rClosestDistance, null);

                if (p != null && rClosestMarkupDistance > rClosestDistance)
                {
                    pMarkupView = markupViewGat;
                    rClosestMarkupDistance = rClosestDistance;
                }
            }


            if (pMarkupView != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handle if the screen point passed intersects with any of the widgets (change cross section etc).
        /// </summary>
        /// <param name="pScreenPoint"> Point to test against widget. </param>
        /// <returns> Returns the node of the widget the screen point intersects, or null if we missed. </returns>
        public SceneNode CheckOverTransformer(SceneNode pPart, BBPoint pScreenPoint, int pWidth, int pHeight)
        {
            if (pPart == null || SelectedRenderer == null || !ActiveRendererSelected)
            {
                return null;
            }


            // Convert to NDI
            var pNearPoint = new BBVector3((float)pScreenPoint.X, (float)pScreenPoint.Y, 0);
            var pFarPoint = new BBVector3((float)pScreenPoint.X, (float)pScreenPoint.Y, 1);
            pNearPoint = BBVector3.Unproject(pNearPoint, SelectedRenderer.X, SelectedRenderer.Y, pWidth, pHeight, SelectedRenderer.MinZ,
                                                      SelectedRenderer.MaxZ, Projection.MatrixUCS);
            pFarPoint = BBVector3.Unproject(pFarPoint, SelectedRenderer.X, SelectedRenderer.Y, pWidth, pHeight, SelectedRenderer.MinZ,
                                              SelectedRenderer.MaxZ, Projection.MatrixUCS);
            // This ray runs from the far point to the near point, the reverse of
            // CheckOverMarkupIndicator. Because of that, the "closest" comparison below keeps the
            // largest distance.
            var pSelectRay = new View3DSelectRay(pFarPoint, pNearPoint);


            // The distances start at MinValue because the reversed ray makes a larger value mean
            // nearer to the eye.
            double rClosestDistance = double.MinValue;
            double rClosestPivotDistance = double.MinValue;
            float rScreenRatio = (float)pWidth / (float)pHeight;
            var sRMatrix = MatrixUtil.GetRotationOnly(View);
            //  Because he gizmos are shared the important thing we must do is find its position and figure out what the tranform is on it. 
            double rScreenWidthPerSide = 400 * rScreenRatio / 2;
            double rScreenHeightPerSide = 200;
            BBMatrix44 p = View * Projection.Matrix * BBMatrix44.Scaling(-rScreenWidthPerSide, rScreenHeightPerSide, 0); 
            double rX, rY, rRotX, rRotY, rRotZ;
            APart3D pClosestNode = null;

            BBMatrix44 pPartMatrix = pPart.GetPosition();
            MatrixUtil.GetParts(pPartMatrix, out rX, out rY, out var rPosZ, out _, out rRotX, out rRotY, out rRotZ);

            // rX, rY, rZ are the screen center point. 
            var pTempTransform = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(rX, rY, rPosZ), p));


            pPartMatrix.Invert();

            // Although we can only have a single cross section in background they can be part of other cross section heuristics lik ensure ntersection
            // and they also can include things lik section boxes. so we should ... for now we do, just iterate over the first layer of section cross section children.
            foreach (var child in pPart.Children)
            {
                BBMatrix44 pPartMatrix2 = child.GetPosition();
                // Each child is moved into screen space only for the hit test. Its own position is
                // restored right after, so the shared gizmo keeps its stored transform between
                // calls.
                child.SetPosition(pPartMatrix2 * pPartMatrix * BBMatrix44.RotationYawPitchRoll(rRotY, rRotX, rRotZ) * sRMatrix * pTempTransform, true);




                APart3D pClosestPivotPart;
                if ((pClosestPivotPart = child.FindClosestPart(pSelectRay, false, out rClosestDistance, null)) != null)
                {
                    if (rClosestPivotDistance < rClosestDistance)
                    {
                        pClosestNode = pClosestPivotPart;
                        rClosestPivotDistance = rClosestDistance;
                    }
                }

                // set it back to its original position before next iteration.
                child.SetPosition(pPartMatrix2, true);
            }

           

            // The parent of the hit part is returned, so the caller gets the whole widget node
            // rather than one of its sub-parts.
            return pClosestNode?.Parent;

        }
        #endregion

        /// <summary>
        /// Revert back to the last original view model was in.
        /// </summary>
        internal void RevertView()
        {
            ViewChangeBegun();
            try
            {
                // CurrentView must be non-null. PreviousState is not used here: the camera returns
                // to the authored view itself, not to the last saved state.
                View = CurrentView.CameraView;

                // Restore the Centre of Orbit and Projection scale
                CenterOfOrbitDistance = CurrentView.CenterOfOrbitDistance;
                Projection.ResetClipping();

                // Return the ated spin widget to its original position
                CurrentView.ResetIndicatorPosition();
            }
            finally
            {
                OnViewProjectionChanged();
            }

            // This is raised after the change bracket closes, so listeners that share state see
            // the reverted view together with the indicator reset.
            MetaStateChanged?.Invoke();
        }

        /// <summary>
        /// Get a 3D position vector for a screen space point. The point is the unprojected position on the near clipping plane for the view/screen combination.
        /// </summary>
        /// <param name="pRenderer">The renderer to unproject relative to</param>
        /// <param name="pScreenPoint">The point on screen to unproject.</param>
        /// <param name="pNear">Output unprojected vector on near plane.</param>
        /// <param name="pFar">Output unprojected vector on far plane.</param>
        public void GetProjectionLine(A3DRenderer pRenderer, BBPoint pScreenPoint, out BBVector3 pNear, out BBVector3 pFar)
        {
            // convert to NDI
            pNear = new BBVector3(pScreenPoint.X, pScreenPoint.Y, 0);
            pFar = new BBVector3(pScreenPoint.X, pScreenPoint.Y, 1);
            // Unprojecting with only the projection gives points in camera space. The inverse view
            // below moves them into world space for ray-to-triangle tests.
            pNear = BBVector3.Unproject(pNear, pRenderer.X, pRenderer.Y, pRenderer.Width, pRenderer.Height, pRenderer.MinZ, pRenderer.MaxZ, Projection.Matrix);
            pFar = BBVector3.Unproject(pFar, pRenderer.X, pRenderer.Y, pRenderer.Width, pRenderer.Height, pRenderer.MinZ, pRenderer.MaxZ, Projection.Matrix);




            // we now have a point in vew space, but it is relative to camera. for selection with open gl its the correct point, but with
            // raytotri we need to jump through the camera to make it relative to plane. Camera pivots in view space are in relation to the.
            // camera which is located at 0,0,0.
            var inverseView = View;
            inverseView.Invert();

            pNear = BBVector3.TransformCoordinate(pNear, inverseView);
            pFar = BBVector3.TransformCoordinate(pFar, inverseView);
        }

        /// <summary>
        /// Data type used for SelectRay logging. Only used in debug builds.
        /// </summary>
        [DebuggerDisplay("RayResult({Dir}, {Distance}, {Part}")]
        class RayResult
        {
            public BBVector3 Start;
            public BBVector3 Dir;
            public View3DSelectRay Ray;
            public double Distance;
            public APart3D Part;
        }

        /// <summary>
        /// Create a selection vector based on where the screen is clicked and the camera.
        /// </summary>
        /// <param name="pRenderer">Renderer we are clicking within.</param>
        /// <param name="pScreenPoint">Point in screen space we came from</param>
        /// <param name="pProcessCrossSections">Wether or not the ray should be modified by the cross section</param>
        /// <returns> View Vector. </returns>
        public View3DSelectRay GetProjectionRay(A3DRenderer pRenderer, BBPoint pScreenPoint, bool pProcessCrossSections = true)
        {
            GetProjectionLine(pRenderer, pScreenPoint, out var pNear, out var pFar);

            var pViewSelectRay = new View3DSelectRay(pNear, pFar);
            

            // we have three selection modes. press (1) press (2 release) drag (the two fingers approach, or mouse).
            //
            // On press: we need to know the actual three points where intersections are about to start happening aka clip points.
            // we want to run through intersection tests once for the left and  for the center then after that only for the center. 
            // For FingerRelease: if the camera is perspective, we add arms to calculate angles and pass it to pan, and zoom.
            // For DRAG or release: we want to run through the normal tests now that we have the clipping planes set up.
            if (pProcessCrossSections)
            {
                CrossSectionManager.ProcessViewSelectRay(pViewSelectRay);
            }


            return pViewSelectRay;
        }

        /// <summary>
        /// Adjust the user view (the view matrix) so that the bounds are fit to screen using the constraints (within clipping distances).
        /// </summary>
        /// <param name="pSelectedParts"> Parts you want to zoom in on. If null use the entire object. </param>
        /// <param name="pFactor"> How zoomed out you want to be. (2) = double normal size, (.5) = half normal size, 1 = what fits perfectly in screen width or height(befor dialated for both). </param>
        public void FitParts(IEnumerable<SceneNode> pSelectedParts, float pFactor, SceneNode worldSelectMesh = null, IEnumerable<SceneNode> partsBeingTransformed = null)
        {
            // SavePrevious runs before the bracket opens. RevealParts relies on FitParts to save
            // state, and it only calls SavePrevious itself when no move is needed.
            SavePrevious(); // save current state in case we want to go back
            ViewChangeBegun();
            try
            {
                BBVector3 pBoxMin, pBoxMax;
                BBMatrix44 pClipMatrix = View;
                if (pSelectedParts == null)
                {
                    Scene.PartGroup.WorldBB.GetBoundingLimits(pClipMatrix, out pBoxMin, out pBoxMax);
                }
                else
                {
                    BBBoundingBox.GetBoundingLimits(pSelectedParts.Select(p => p.WorldBB), pClipMatrix, out pBoxMin, out pBoxMax);
                }

                var pMidPoint = pBoxMin + ((pBoxMax - pBoxMin) / 2);
                var pHalf = pBoxMax - pMidPoint;

                float pFollowZ = 0;
                // If the viewport is wider than the box, the height limits the fit. Otherwise the
                // width does. The distance needed is the half extent divided by tan(fov/2). For
                // example, a half height of 10 with a 90° field of view needs a distance of 10.
                if ((float)SelectedRenderer.Width / SelectedRenderer.Height > Math.Abs(pHalf.X / pHalf.Y))
                {
                    // length to center Y, (1/2) screen y = pPartHalfDiag(pm), distance=?
                    pFollowZ = (float)(Math.Abs(pHalf.Y) / (Math.Tan(Projection.FieldOfViewAngle / 2)));
                }
                else
                {
                    // length to center Y, 1/2 screen X = pPartHalfDiag(pm),  distance=?
                    pFollowZ = (float)(Math.Abs(pHalf.X) / (Math.Tan(Projection.FieldOfViewAngle / 2)));
                }


                var pCenteredViewMatrix = pClipMatrix;

                // The fit distance is measured to the front face of the box, so half the box depth
                // is added to reach its center.
                var pTheta = pFollowZ + (pMidPoint.Z - pBoxMin.Z);
                // vXY = Where we want the center to go
                // vZ = Where the distance between the fit to screen position is and the center of orbit.

                // where we want the center of orbit to point at.
                pCenteredViewMatrix.Invert();

                pMidPoint = BBVector3.TransformCoordinate(pMidPoint, pCenteredViewMatrix);
                var pBoxMax2 = BBVector3.TransformCoordinate(BBVector3.Zero, pCenteredViewMatrix);

                // convert our theta variable into a point, we can comapre the distance of a point to the distance of a point.
                var pTheta2 = BBVector3.TransformCoordinate(new BBVector3(0, 0, pTheta), pCenteredViewMatrix);
                // The distance is measured in world units by transforming both ends through the
                // inverse view, then scaled by pFactor. For example, a factor of 2 puts the camera
                // twice as far away.
                pTheta = BBVector3.Distance(pBoxMax2, pTheta2) * pFactor;


                var goalCenter = BBVector3.TransformCoordinate(BBVector3.Zero, BBMatrix44.Translation(0, 0, CenterOfOrbitDistance) * pCenteredViewMatrix);
                var cameraMove = goalCenter - pMidPoint;
                // This is the change in orbit distance. Adding it as a translation along Z keeps
                // the orbit point on the box center after the camera moves by cameraMove.
                var centerMove = pTheta - CenterOfOrbitDistance;
                // apply the change we want to the projection tanle and the center of orbit.
                CenterOfOrbitDistance = (float)pTheta;
                // The world translation is applied before View, so it shifts the scene in world
                // space to bring the box center onto the old orbit point. The Z translation
                // applied after View then sets the new distance.
                View = BBMatrix44.Translation(cameraMove.X, cameraMove.Y, cameraMove.Z) * View * BBMatrix44.Translation(0, 0, centerMove);

                // The matirx changes so we must recompute it, also some of the clipping settings should be adjusted for the new extended minimum clip distance.
                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                {
                    Projection.AdjustScaleToDistance();
                }

                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                { InitDistanceOrthoginal(Scene.PartGroup.WorldBB); }
                Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, worldSelectMesh, partsBeingTransformed);

            }
            finally
            {
                OnViewProjectionChanged();
            }
        }

        /// <summary>
        /// Move the user view (the view matrix) so that the center of the bounds is at the center of orbit.
        /// </summary>
        /// <param name="pSelectedParts"> Parts you want to center on. If null use the entire object. </param>
        internal void CenterParts(IEnumerable<SceneNode> pSelectedParts, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
        {
            BBVector3 pBoxMin, pBoxMax;
            BBMatrix44 pClipMatrix = View;
            

            if (pSelectedParts == null)
            {
                // A null selection uses the whole part tree, which must then exist. An empty
                // selection goes through the static overload, whose result on empty input is not
                // checked here.
                Scene.PartGroup.WorldBB.GetBoundingLimits(pClipMatrix, out pBoxMin, out pBoxMax);
            }
            else
            {
                BBBoundingBox.GetBoundingLimits(pSelectedParts.Select(p => p.WorldBB), pClipMatrix, out pBoxMin, out pBoxMax);
            }
            // The midpoint is found in view space and then taken back to world space, because
            // CenterPoint expects a world position.
            var pMidPoint = (pBoxMax + pBoxMin) / 2;


            pClipMatrix.Invert();
            pMidPoint = BBVector3.TransformCoordinate(pMidPoint, pClipMatrix);
            CenterPoint(pMidPoint, worldSelectMesh, partsBeingTransformed);
        }

        /// <summary> Center on a selection ray from a touch event. </summary>
        /// <param name="pPoint"> THe point you want to center on</param>
        public void CenterPoint(BBVector3 pPoint, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
        {
            SavePrevious(); // save current state in case we want to go back

            ViewChangeBegun();

            try
            {
                var pCenteredViewMatrix = View;
                pCenteredViewMatrix.Invert();

                // if model is parallet, this is a fake center of orbit distance 
                var centerOrbitDistance = CenterOfOrbitDistance;
                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                {
                    // An orthographic view has no meaningful camera distance, so the stashed
                    // perspective distance, or the current one as a fallback, is used to place the
                    // orbit point.
                    centerOrbitDistance = CenterOfOrbitDistanceOrthoginal;
                }

                var orbitCenter = BBMatrix44.Translation(0, 0, centerOrbitDistance) * pCenteredViewMatrix;
                var cameraMove = BBVector3.TransformCoordinate(BBVector3.Zero, orbitCenter) - pPoint;

                // The only thing we need to_do is move the camera to the point, since the center of scale is relative to this point
                // in that the math works out that way.
                CenterOfOrbitDistance = centerOrbitDistance;
                // Only the camera moves. The orbit distance stays the same, so the given world
                // point ends up at the orbit center.
                View = BBMatrix44.Translation(cameraMove.X, cameraMove.Y, cameraMove.Z) * View;

                // The matirx changes so we must recompute it, also some of the clipping settings should be adjusted for the new extended minimum clip distance.
                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                {
                    Projection.AdjustScaleToDistance();
                }

                // Projection
                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                { InitDistanceOrthoginal(Scene.PartGroup.WorldBB); }

                Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, worldSelectMesh, partsBeingTransformed);
            }
            finally
            {
                OnViewProjectionChanged();
            }

        }

        /// <summary> Makes sure the given parts are visible on the screen, moving the view only when needed. </summary>
        /// <param name="pSelectedParts"> The sceneNodes that must be revealed. </param>
        public void RevealParts(IEnumerable<SceneNode> pSelectedParts, SceneNode worldSelectMesh = null, IEnumerable<SceneNode> partsBeingTransformed = null)
        {
            // The sequence is materialized once because it is enumerated three times below and may
            // be passed on to FitParts. pSelectedParts must not be null.
            var partsList = pSelectedParts as IList<SceneNode> ?? pSelectedParts.ToList();

            // Perform a tests to figure out if the selected parts are already revealed. This is important,
            // for example when pausing on a captivate animation, you don't want the view to "move" if the markup is already revealed. The information does
            // not persist between sessions so its completely ok to always refit if the view is reloaded.
            var pScreenViewMatrix = View * Projection.Matrix;
            BBBoundingBox.GetBoundingLimits(partsList.Select(p => p.WorldBB), pScreenViewMatrix, out var pMinBB, out var pMaxBB);



            // determine the raio the part take up on screen to determin if the view should move or not.
            BBBoundingBox.GetBoundingLimits(partsList.Select(p => p.WorldBB), BBMatrix44.Identity, out var pLocalPartMin, out var pLocalPartMax);
             var pLocalDiag = BBVector3.Distance(pLocalPartMin, pLocalPartMax);
             var pGlobalDiag = Scene.PartGroup.WorldBB.Diameter;
             // This is the part's world diagonal as a fraction of the scene diameter. It is 1 when
             // the parts span the whole scene and near 0 for a tiny part. A zero scene diameter
             // would divide by zero.
             var pBBDiagRatio = pLocalDiag / pGlobalDiag;
             

            // If the part is biggerr /larget than screen space they will be the ratio will not be 1/1,its additive multiple sof the global distance.
            // If the ration is larger for the part, then the fit value (1f) will get closer (less zoomed out) to the regualsr value 
            // represented by the SelectedParts / Whole scene being greater than 1. This way extra large parts will be zoomed less.
            const float pRegularFit = 3f;   // The default pMinViewSpace.Y, aka amount to zoom into the scene to fit (1) puts it on edge of screen.
            const float pSmallPartFit = 1f;  // The default pMinViewSpace.Y, aka amount to zoom into the scene to fit (1) puts it on edge of screen.
            // We lerp between the two fit values by whch amount a part is covering the viewplane in relation to the whole scene, making a bigger part zoom less, and a smaller part zoo more.
            var pFit = (1f - pBBDiagRatio) * pRegularFit + pBBDiagRatio * pSmallPartFit;



            // Most of the time when a view is restored the markup it links to is visable, so we don't want to move the view, but 
            // the entire reveal animation its not visable, then it should move. So..
            // We determine if we need to move the camera by projecting our part from view space to homogenous space, aka DX/OPENGL screen space.
            // Then we determine if theres any part in a box, pMinHomogen, or above or below the screen.
            // Then we test to make sure theres at least a small bit of the part in the window by checking miniumu diagonal of screen space as a pct of the box box /could just check area).
            bool pMoveView = false;
            // Bounds are in normalized device coordinates, where the visible screen spans -1 to 1
            // on each axis. Any extent past that range counts as partly off screen.
            if (pMinBB.X < -1 || pMinBB.Y < -1 || pMaxBB.X > 1 || pMaxBB.Y > 1)
            {
                pMoveView = true;
            }
            else
            {
                var pScreenSize = BBVector3.Distance(pMinBB, pMaxBB);
                // The square root of 8 is the length of a diagonal through the full clip cube. For
                // example, a screen-space box diagonal of 0.1 gives about 3.5%, which is under 5%,
                // so the view is refit.
                var pViewMax = Math.Sqrt(8);
                if (pScreenSize / pViewMax < .05)
                {
                    pMoveView = true;
                }
            }

            if (pMoveView)
            {
                FitParts(partsList, (float)pFit, worldSelectMesh, partsBeingTransformed);
            }
            else
            {
                // Without a move, the state is still saved, so PreviousState reflects this moment
                // just as it would after a fit.
                SavePrevious();  // so the view doesn't jump around
            }
        }


        private RayResult CastRay(BBVector3 center, BBVector3 dir, HashSet<APart3D> toIgnore)
        {
            // large radius of search (guarantee we hit anything in the scene)
            var radius = Scene.PartGroup.WorldBB.Diameter;

            // generate a ray that extends this radius in the given direction
            var ray = new View3DSelectRay(center, center + dir * radius / 2);

            // cast the ray and get the part that was hit
            var part = Scene.PartGroup.FindClosestPart(ray, false, out var dist, toIgnore);

            var result = new RayResult
            {
                Start = center,
                Dir = dir,
                Ray = ray,
                Distance = dist,
                Part = part
            };

            return result;
        }

        /// <summary>
        /// Save the current view in case we want to revert featuere
        /// </summary>
        public void SavePrevious()
        {
            // The replaced clone is disposed, so its scene subscription is removed before the new
            // one is taken.
            PreviousState?.Dispose();
            PreviousState = Clone();
            PreviousView = CurrentView;
        }

        /// <summary> Rotate the render state to face the camera perpendicular on cross section plane 1. </summary>
        public void AlignCameraWithCuttingPlane(SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
        {

            SavePrevious(); // save for revert option

            // Only section plane 0 is used. Without a plane, the state is still saved but the view
            // does not change.
            var f = CrossSectionManager.GetSectionPlane(0);
            if (f != null)
            {
                ViewChangeBegun();
                try
                {
                    var pOriginalViewMatrix = View;
                    var pCrossSectionWorldNormal = BBVector3.Normalize(f.Plane.Normal);
                    BBVector3 pNormalToLocalCoords = BBVector3.TransformNormal(pCrossSectionWorldNormal, pOriginalViewMatrix);
                    var pLocalStandardProjectionPlaneNormal = BBVector3.UnitZ;
                    // This is the angle between the screen's Z axis and the plane normal in view
                    // space. Rotating by it about their cross product, with the sign negated,
                    // turns the camera to look straight along the normal. If the normal is already
                    // parallel to Z, the cross product is zero and the normalized axis is
                    // undefined.
                    var pAngle = -Math.Acos(BBVector3.Dot(pLocalStandardProjectionPlaneNormal, pNormalToLocalCoords));
                    var pNormal = BBVector3.Cross(pLocalStandardProjectionPlaneNormal, pNormalToLocalCoords);
                    pNormal.Normalize();
                    View = View *
                           BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) *
                           BBMatrix44.RotationAxis(pNormal, pAngle) *
                           BBMatrix44.Translation(0, 0, CenterOfOrbitDistance);

                    // The matirx changes so we must recompute it, also some of the clipping settings should be adjusted for the new extended minimum clip distance.
                    if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    {
                        Projection.AdjustScaleToDistance();
                    }

                    if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    { InitDistanceOrthoginal(Scene.PartGroup.WorldBB); }
                    Projection.Matrix = Projection.GetProjectionMatrix(1, 0, Scene, worldSelectMesh, partsBeingTransformed);
                }
                finally
                {
                    OnViewProjectionChanged();
                }

            }



        }

        /// <summary>
        /// Check if any values are out of sync with a current view and annotation.
        /// </summary>
        /// <returns> True if state matches current view. </returns>
        internal bool InShowMarkups()
        {
            if (CurrentView == null)
            {
                return false;
            }


            var pOriginalView = CurrentView.CameraView;
            var all = Scene.Annotation3D.Page.Annotations.AnnotationsWithRemote;

            // Markups count only when the camera still matches the authored view. Orthographic
            // views ignore the distance when comparing. The first markup linked to this annotation
            // decides the result.
            if (ViewMatricesMatch(View, pOriginalView) && all != null)
            {
                foreach (var markList in all)
                {
                    // Fail fast - stop checking lolist if we find a match.
                    if (markList is AnnotationMarkup markup && markup.InAnnotation3DView(Scene.Annotation3D))
                    {
                        return true;
                    }
                }
            }

            return false;
        }



        internal bool InView(int? pID)
        {
            if (CurrentView == null)
            {
                return false;
            }

            BBMatrix44 pOriginalView = CurrentView.CameraView;
            if (CurrentView.ID != null && pID != null)
            {
                if (CurrentView.ID.Value.Equals(pID.Value))
                {
                    // The view must match by ID, projection state and camera. Views without an ID
                    // never match.
                    return Projection.InView() && ViewMatricesMatch(View, pOriginalView);
                }
            }

            return false;
        }
        internal bool InView(View3D pView3D)
        {
            if (pView3D == null || CurrentView == null)
            {
                return false;
            }

            BBMatrix44 pOriginalView = pView3D.CameraView;
            return CurrentView.InternalName == pView3D.InternalName && (Projection.InView() && ViewMatricesMatch(View, pOriginalView));
        }

        internal bool InView()
        {

            if (CurrentView == null)
            {
                return false;
            }

            BBMatrix44 pOriginalView = CurrentView.CameraView;
            // This overload uses an exact matrix comparison even for orthographic projections,
            // unlike the other InView overloads, which go through ViewMatricesMatch.
            return Projection.InView() && MatrixUtil.Equals(View, pOriginalView);
        }


        /// <summary>
        /// Orthogonal projections are considered the same when the view match not the distance numbers if the two compared  projections are orthogonal.
        /// </summary>
        /// <param name="pMatrixA"></param>
        /// <param name="pMatrixB"></param>
        /// <returns></returns>
        private bool ViewMatricesMatch(BBMatrix44 pMatrixA, BBMatrix44 pMatrixB)
        {
            // Any projection type other than these two never matches.
            return (Projection.Type == Projection3D.ProjectionTypeEnum.Perspective && MatrixUtil.Equals(pMatrixA, pMatrixB)) ||
                   (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic && MatrixUtil.Equals_OrthogonalView(ref pMatrixA, ref pMatrixB));
        }

        /// <summary>
        /// Build a node array for a render state based on the state of all modified nodes.
        /// </summary>
        /// <param name="nodes"> Nodes to store. If neull build for all nodes in scene. </param>
        /// <returns> Node array of nodes modified. </returns>
        public Dictionary<string, ViewNode3D> BuildViewNodeDict(IEnumerable<SceneNode> nodes)
        {
            var viewNodes = new Dictionary<string, ViewNode3D>();

            if (nodes == null)
            {
                return viewNodes;
            }

            foreach (var node in nodes)
            {
                // Only nodes with overrides or forced transparency are stored. Untouched nodes are
                // left out, so loading a view does not reset them.
                if (node.HasOverrides || node.ForceTransparent)
                {
                    float? transparency = null;
                    if (node.OverrideRenderMode == RenderMode3D.RenderModeEnum.Transparent || node.ForceTransparent)
                    {
                        // Forced or override transparency is always stored as 0.5. Other override
                        // values are not kept.
                        transparency = 0.5f;
                    }

                    bool? hidden = null;
                    if (!node.Visible)
                    {
                        // Hidden is set only for invisible nodes, so visible nodes are stored with
                        // null rather than false.
                        hidden = node.Visible;
                    }

                    BBMatrix44? pMatrix = null;
                    // The position of a moved node is stored relative to its parent.
                    if (node.IsPositionChanged)
                    {
                        pMatrix = node.GetPosition();

                        if (node.Parent != null)
                        {
                            // The world matrix is multiplied by the inverse of the parent's matrix
                            // to store a position relative to the parent.
                            pMatrix *= BBMatrix44.Invert(node.Parent.GetPosition());
                        }
                    }

                    ViewNode3D viewNode = new ViewNode3D(node.InternalName, transparency, hidden, pMatrix);
                    // Nodes with the same internal name overwrite one another, so only the last
                    // one is kept.
                    viewNodes[viewNode.Name] = viewNode;
                }
            }

            return viewNodes;
        }

        /// <summary>
        /// The layout is: id | P or O | 16 matrix values in row order | lighting | render mode |
        /// background ARGB | orthographic scale. That makes 22 fields with indices 0 to 21.
        /// Apply3DPosition reads the same positions, so the order must not change.
        /// </summary>
        public string Get3DPosition()
        {
            StringBuilder sb = new StringBuilder();
            var s_id = Scene.Annotation3D.ID;
            sb.Append(s_id);
            sb.Append('|');
            sb.Append(Projection.Type == Projection3D.ProjectionTypeEnum.Perspective ? "P" : "O");
            sb.Append('|');
            sb.Append(View.M11.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M12.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M13.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M14.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M21.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M22.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M23.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M24.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M31.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M32.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M33.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M34.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M41.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M42.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M43.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(View.M44.ToString(DradeZa.Util.PDFUtil.NFI));
            sb.Append('|');
            sb.Append(((byte)LightingMode).ToString());
            sb.Append('|');
            sb.Append(((byte)RenderMode).ToString());
            sb.Append('|');
            sb.Append(BackgroundColor.ToArgb().ToString());
            sb.Append('|');
            sb.Append(Projection.OrthographicBindingScale.ToString(DradeZa.Util.PDFUtil.NFI));
            return sb.ToString();
        }


        public void Apply3DPosition(string pPosition, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed, out bool pUpdatedProjectionType, out bool pUpdatedLighting, out bool pUpdatedRenderMode, out bool pUpdatedBackgroundColor)
        {
            pUpdatedProjectionType = false;
            pUpdatedLighting = false;
            pUpdatedRenderMode = false;
            pUpdatedBackgroundColor = false;

            var pstrAry = pPosition.Split('|');
            // At least 21 fields are needed for the matrix, lighting, render mode and color. The
            // orthographic scale at index 21 is optional. Shorter strings change nothing and leave
            // all flags false.
            if (pstrAry.Length >= 21)
            {
                ViewChangeBegun();
                try
                {
                    // Any value other than "P" selects orthographic.
                    var pNewProjectionType = (pstrAry[1] == "P") ? Projection3D.ProjectionTypeEnum.Perspective : Projection3D.ProjectionTypeEnum.Orthographic;
                    if (pNewProjectionType != Projection.Type)
                    {
                        Projection.SetProjectionType(Scene.PartGroup.WorldBB, pNewProjectionType);
                        pUpdatedProjectionType = true;
                    }
                    View.M11 = float.Parse(pstrAry[2], DradeZa.Util.PDFUtil.NFI);
                    View.M12 = float.Parse(pstrAry[3], DradeZa.Util.PDFUtil.NFI);
                    View.M13 = float.Parse(pstrAry[4], DradeZa.Util.PDFUtil.NFI);
                    View.M14 = float.Parse(pstrAry[5], DradeZa.Util.PDFUtil.NFI);
                    View.M21 = float.Parse(pstrAry[6], DradeZa.Util.PDFUtil.NFI);
                    View.M22 = float.Parse(pstrAry[7], DradeZa.Util.PDFUtil.NFI);
                    View.M23 = float.Parse(pstrAry[8], DradeZa.Util.PDFUtil.NFI);
                    View.M24 = float.Parse(pstrAry[9], DradeZa.Util.PDFUtil.NFI);
                    View.M31 = float.Parse(pstrAry[10], DradeZa.Util.PDFUtil.NFI);
                    View.M32 = float.Parse(pstrAry[11], DradeZa.Util.PDFUtil.NFI);
                    View.M33 = float.Parse(pstrAry[12], DradeZa.Util.PDFUtil.NFI);
                    View.M34 = float.Parse(pstrAry[13], DradeZa.Util.PDFUtil.NFI);
                    View.M41 = float.Parse(pstrAry[14], DradeZa.Util.PDFUtil.NFI);
                    View.M42 = float.Parse(pstrAry[15], DradeZa.Util.PDFUtil.NFI);
                    View.M43 = float.Parse(pstrAry[16], DradeZa.Util.PDFUtil.NFI);
                    View.M44 = float.Parse(pstrAry[17], DradeZa.Util.PDFUtil.NFI);
                    float pScalePreClip = 1;
                    if (pstrAry.Length >= 22)
                    {
                        if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                        {
                            // The stored scale is applied relative to the current binding scale.
                            // For example, a stored 2 against a current 0.5 scales the projection
                            // by 4. In perspective the field is ignored.
                            pScalePreClip = float.Parse(pstrAry[21], DradeZa.Util.PDFUtil.NFI) / Projection.OrthographicBindingScale;
                        }
                    }

                    Projection.Matrix = Projection.GetProjectionMatrix(pScalePreClip, 0, Scene, worldSelectMesh, partsBeingTransformed);
                }
                finally
                {
                    OnViewProjectionChanged();
                }
                
                // Lighting is parsed and applied after the view bracket closes, without a culture
                // setting. Bad input throws at this point, after the camera has already been
                // changed.
                var pNewLighting = (Lighting3D.Lighting3DEnum)byte.Parse(pstrAry[18]);
                if (pNewLighting != LightingMode)
                {
                    // The backing field is set directly so that MetaStateChanged fires once at the
                    // end, not for each field.
                    _lightingMode = pNewLighting;
                    pUpdatedLighting = true;
                }

                var pNewRenderMode = (RenderMode3D.RenderModeEnum)byte.Parse(pstrAry[19]);
                if (pNewRenderMode != RenderMode)
                {
                    RenderMode = pNewRenderMode;
                    pUpdatedRenderMode = true;
                }

                var pNewBackgroundColor = int.Parse(pstrAry[20]);
                if (pNewBackgroundColor != BackgroundColor.ToArgb())
                {
                    // Going through the property also updates LineColor and may raise
                    // MetaStateChanged. That is in addition to the single event raised below.
                    BackgroundColor = BBColor.FromArgb(pNewBackgroundColor);
                    pUpdatedBackgroundColor = true;
                }

                if (pUpdatedProjectionType | pUpdatedLighting | pUpdatedRenderMode | pUpdatedBackgroundColor)
                {
                    MetaStateChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Every renderer slot that refers to the disposed renderer is cleared, so later calls that
        /// test for null, such as the hit tests, skip it.
        /// </summary>
        internal void RendererDisposed(A3DRenderer pRenderer)
        {
            if (CurrentRenderer == pRenderer)
            {
                CurrentRenderer = null;
            }

            if (ActiveRenderer == pRenderer)
            {
                ActiveRenderer = null;
            }
            if (SelectedRenderer == pRenderer)
            {
                SelectedRenderer = null;
            }
        }

        /// <summary>
        /// ViewChangeBegun and OnViewProjectionChanged form a counted bracket. Only the call that
        /// brings the count back to zero raises ViewProjectionChanged. Nested changes, such as
        /// FitParts calling InitDistanceOrthoginal, therefore raise the event once, after the
        /// outermost change ends. Every ViewChangeBegun must be paired with exactly one
        /// OnViewProjectionChanged, which is why each caller puts it in a finally block.
        /// </summary>
        object _viewChangeSyncRoot = new object();
        int _viewChangeCount;

        /// <summary>
        /// Do any changes to the view or the projection within a ViewChangeBegun and the corresponding OnViewProjectionChanged API's.
        /// </summary>
        protected virtual void ViewChangeBegun()
        {
            lock (_viewChangeSyncRoot)
            {
                _viewChangeCount++;
            }
        }

        protected virtual void OnViewProjectionChanged()
        {
         

            bool viewsChanged = false;
            lock (_viewChangeSyncRoot)
            {
                _viewChangeCount--;
                // Only the call that returns the count to zero reports a change. With two nested
                // brackets, the inner close leaves the count at 1 and stays silent. The outer
                // close brings it to 0 and raises the event once.
                viewsChanged = _viewChangeCount == 0;
            }

            if (viewsChanged)
            {
                // The event is raised outside the lock, so handlers run without holding
                // _viewChangeSyncRoot.
                ViewProjectionChanged?.Invoke();
            }
        }

        #endregion




    }
}
