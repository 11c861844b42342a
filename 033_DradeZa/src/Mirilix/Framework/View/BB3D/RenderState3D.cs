using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.NORTEVEX;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Util._3D;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.View.BB3D.Renderers;
using DrawingPoint = System.Drawing.Point;

namespace Mirilix.Framework.View.BB3D
{

    /// <summary>
    /// Class representing the current render state of the BB3DRenderer
    /// </summary>
    public class RenderState3D
    {

        #region Fields (5) 

        // One indirection is enough.
        public RenderState3D PreviousState;
        public View3D PreviousView;
        public View3D CurrentView;

        // location and direction of camera in world coordinates
        public BBVector3 CameraWorldPos;
        public BBVector3 CameraWorldDir;

        public BBMatrix44 View;

        public ProjectionState3D Projection;
        public float CenterOfOrbitDistance;

        private float m_centerOfOrbitDistanceOrthoginalA = 0;

        // Render State
        public RenderMode3D.RenderModeEnum RenderMode = RenderMode3D.RenderModeEnum.Solid;

        // Light type.
        public Lighting3D.Lighting3DEnum LightingMode = Lighting3D.Lighting3DEnum.Headlamp;

        private Color m_PageBackgroundColor = Color.White;
        public Color BackgroundColor
        {
            get
            {
                return m_PageBackgroundColor;
            }
            set
            {
                m_PageBackgroundColor = value;
                // The line color follows the background so lines stay visible: white on dark,
                // black otherwise.
                SetLineColor();
            }
        }

        public Color BackgroundColorForClear
        {
            get
            {
                // With a transparent background the clear uses Transparent, while BackgroundColor
                // keeps the page color for line contrast.
                if (m_commandCenter.Annotation3D.TranparentBackground)
                    return Color.Transparent;
                return BackgroundColor;
            }
        }

        // This is the default color of the lines. If the Page Color is dark, then it will be set to White, otherwise Black.
        public Color LineColor = Color.Black;

        // This is the default color of the faces.
        public Color FaceColor = Color.White;

        public BBPlane[] ViewVolumePlanes = null; // World Space

        public double PixelWidthMin = 0d;
        public double PixelWidthMax = 0d;

        public bool DoPixelSizeTest;
        public bool DoCrossSection;

        internal A3DRenderer m_activeRenderer;
        internal A3DRenderer m_currentRenderer;
        internal A3DRenderer m_selectedRenderer;
        internal CommandCenter3D m_commandCenter;

        #endregion Fields

        /// <summary>
        /// Returns whether or not this renderstate is in outlined state
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public bool InOutlineMode
        {
            get
            {
                return RenderMode == RenderMode3D.RenderModeEnum.Illustration || RenderMode == RenderMode3D.RenderModeEnum.SolidOutline || RenderMode == RenderMode3D.RenderModeEnum.ShadedIllustration;
            }
        }

        /// <summary>
        /// Returns whether or not this renderstate is drawing vertices
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public bool InVertexMode
        {
            get
            {
                return RenderMode == RenderMode3D.RenderModeEnum.Vertices || RenderMode == RenderMode3D.RenderModeEnum.ShadedVertices;
            }
        }


        #region Construction (3) 

        /// <summary>
        /// Gets whether or not this RenderState3D is the one being rendered.  For instance, when the EditRenderState3D on a PDF3DControl is not the active one, it would return false
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public bool RenderingSelected { get { return m_currentRenderer == m_selectedRenderer; } }

        /// <summary>
        /// Gets whether or not the renderer owned by this renderstate is the active one
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public bool ActiveRendererSelected { get { return m_currentRenderer == m_activeRenderer; } }

        /// <summary>
        /// Constructs the RenderState3D object
        /// </summary>
        internal RenderState3D(CommandCenter3D pCommandCenter)
        {
            m_commandCenter = pCommandCenter;
            CrossSectionManager = new CrossSectionManager(this);

            // Initialize the RenderState related members.
            View = BBMatrix44.Identity;
            Projection = new ProjectionState3D(this);
            CenterOfOrbitDistance = 0f;
            CenterOfOrbitDistanceOrthoginal = 0f;
            ViewVolumePlanes = null;
            PixelWidthMin = 0d;
            PixelWidthMax = 0d;
            DoPixelSizeTest = false;
            DoCrossSection = true;
            CameraWorldDir = BBVector3.Zero;
            CameraWorldPos = BBVector3.Zero;

            // Default Light, Render mode.
            RenderMode = RenderMode3D.RenderModeEnum.Solid;
            LightingMode = Lighting3D.Lighting3DEnum.Headlamp;

            BackgroundColor = Color.White;
            LineColor = Color.Black;
            FaceColor = Color.White;
        }

        /// <summary>
        /// Sets the line color based off of the background color.
        /// If the Background color is dark, it sets the line color to white, otherwise it sets the line color to black.
        /// </summary>
        private void SetLineColor()
        {
            LineColor = BackgroundColor.IsDark() ? Color.White : Color.Black;
        }

        /// <summary>
        /// Intializes the RenderState3D from the given View3D
        /// </summary>
        /// <param name="pView"></param>
        internal void ApplyView3D(View3D pView)
        {
            if (pView == null)
                return;

            // The previous state is saved before the view is applied, so one undo returns to the
            // state before the switch.
            SavePrevious();
            CurrentView = pView;

            View = pView.CameraView;
            CenterOfOrbitDistance = pView.CenterOfOrbitDistance;

            if (pView.HasProjection)
                Projection.Initialize(pView.Projection3D);
            if (pView.HasLighting)
                LightingMode = pView.Lighting.LightingType;
            
            if (pView.HasBackground3D)
                BackgroundColor = pView.BackgroundColor;

            if (pView.HasRenderMode)
            {
                RenderMode = pView.RenderMode.RenderModeType;
                // The first background color of the render mode becomes the face color; without
                // one, faces use the background color, so the background must be set before this
                // step.
                if (pView.RenderMode.BackgroundColors != null)
                    FaceColor = pView.RenderMode.BackgroundColors[0];
                else
                    FaceColor = BackgroundColor;
            }

            if (pView.HasCrossSection)
                CrossSectionManager.Initialize(pView.CrossSectionList);

            if (pView.HasViewNodes)
                m_commandCenter.ApplyViewNodeOverrides(pView, m_commandCenter.PartGroup);

            // Axis correction runs without a world transform, so it is never rejected by the
            // boundary check.
            if (pView.DoMicrostationCheck && m_commandCenter.Annotation3D.IsFromMicrostation())
                SetAxisConversion(false);
        }

        public View3D BuildView3D(IEnumerable<APart3D> pParts = null)
        {
            if (pParts == null)
                pParts = m_commandCenter.PartGroup;
            var lView3D = new View3D(this, pParts);
            return lView3D;
        }

        /// <summary>
        /// Makes a deep copy of the current state
        /// </summary>
        /// 
        /// <returns>
        /// A cloned copy of this RenderState3D
        /// </returns>
        public RenderState3D Clone()
        {
            // The clone keeps its own projection copy but shares CurrentView, ViewVolumePlanes and
            // the selected renderer; FaceColor, the cross-section state and the renderer fields
            // other than the selected one are not copied.
            var rs = new RenderState3D(m_commandCenter);
            rs.PreviousState = null;
            rs.CurrentView = CurrentView;
            rs.View = View;
            rs.Projection = Projection.Clone(rs);
            rs.CenterOfOrbitDistance = CenterOfOrbitDistance;
            rs.m_centerOfOrbitDistanceOrthoginalA = m_centerOfOrbitDistanceOrthoginalA;
            rs.RenderMode = RenderMode;
            rs.LightingMode = LightingMode;
            // Setting BackgroundColor recomputes LineColor, so LineColor is copied after it to
            // keep the source's value.
            rs.BackgroundColor = BackgroundColor;
            rs.LineColor = LineColor;
            rs.ViewVolumePlanes = ViewVolumePlanes;
            rs.PixelWidthMin = PixelWidthMin;
            rs.PixelWidthMax = PixelWidthMax;
            rs.CameraWorldPos = CameraWorldPos;
            rs.CameraWorldDir = CameraWorldDir;
            rs.m_selectedRenderer = m_selectedRenderer;

            return rs;
        }
        #endregion

        #region Actions (18) 

        /// <summary>
        /// Gets the viewing axis.
        /// </summary>
        /// <returns>The viewing axis.</returns>
        public BBVector3 GetViewAxis()
        {
            // Always (0,0,±1) in view space; a zero orbit distance normalizes a zero vector.
            return BBVector3.Normalize(new BBVector3(0, 0, CenterOfOrbitDistance));
        }

        /// <summary>
        /// Rotate the camera
        /// </summary>
        /// <param name="yaw">Yaw</param>
        /// <param name="pitch">Pitch</param>
        /// <param name="roll">Roll</param>
        /// <param name="aAboutCenterOfOrbit">Whether or not the camera manipulations are problem centered</param>
        internal void RotateCamera(float yaw, float pitch, float roll, bool aAboutCenterOfOrbit)
        {
            if (aAboutCenterOfOrbit)
            {
                // Translating by -CenterOfOrbitDistance, rotating, then translating back pivots
                // the camera about the point CenterOfOrbitDistance in front of it instead of about
                // the eye; the order of the three factors matters.
                View = View * (
                    BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationYawPitchRoll(yaw, pitch, roll) *
                    BBMatrix44.Translation(0, 0, CenterOfOrbitDistance));
            }
            else
            {
                View *= (BBMatrix44.RotationYawPitchRoll(yaw, pitch, roll));
            }

            // Every camera change ends by rebuilding the projection, because the projection is
            // built from the current view state.
            Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
        }

        /// <summary>
        /// Rotate the camera
        /// </summary>
        /// <param name="yaw">Yaw</param>
        /// <param name="pitch">Pitch</param>
        /// <param name="roll">Roll</param>
        internal void RotateCamera(float yaw, float pitch, float roll)
        {
            //rotate the camera about the center of the ISO not the center of orbit
            BBVector3 min, max;
            var cameraView = View;
            // The pivot is the middle of the part group's bounds in the current view, so rotation
            // turns about the model, not the orbit point.
            m_commandCenter.PartGroup.GetBoundingLimits(cameraView, out min, out max);
            var isoCenter = min + (max - min) / 2.0;

            View = View * (
                BBMatrix44.Translation(-isoCenter.X, -isoCenter.Y, -isoCenter.Z) * BBMatrix44.RotationYawPitchRoll(yaw, pitch, roll) *
                BBMatrix44.Translation(isoCenter.X, isoCenter.Y, isoCenter.Z));

            Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
        }

        /// <summary>
        /// rotates the camera 
        /// </summary>
        /// <param name="yaw">yaw in degrees</param>
        /// <param name="pitch">pitch in degrees</param>
        /// <param name="around">The axis to rotate around</param>
        /// <param name="aAboutCenterOfOrbit">whether or not to rotate about the center of orbit</param>
        internal void RotateCamera(float yaw, float pitch, BBVector3 around, bool aAboutCenterOfOrbit)
        {
            if (aAboutCenterOfOrbit)
            {
                // Same pivot sandwich as the other overloads; the axis rotation is applied before
                // the pitch-only yaw/pitch/roll rotation, and swapping them changes the result.
                View = View * (
                    BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(around, pitch) * BBMatrix44.RotationYawPitchRoll(0, yaw, 0) *
                    BBMatrix44.Translation(0, 0, CenterOfOrbitDistance));
            }
            else
            {
                View = View * BBMatrix44.RotationYawPitchRoll(0, yaw, 0) * BBMatrix44.RotationAxis(around, pitch);
            }

            Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
        }

        // returns true if there was bound error in fixing the axis
        internal bool SetAxisConversion(bool aDoWorldTransform)
        {
            // Assumes CurrentView is set; there is no null check here.
            var cameraView = CurrentView.CameraView;
            // The boundary comparison is only made for markup views when a world transform is
            // requested; otherwise the result is always true.
            bool checkBoundDiff = aDoWorldTransform && CurrentView.IsMarkupView() && MatrixUtil.CheckBoundaryDiff(ref View, ref cameraView);

            //we need to build out the new view
            var newView = View;

            //pick apart the rotations of the new view, we only care about the rotation peices to change axis
            double yaw, roll;
            double pitch;
            {
                // Only the rotation part of the view is used to decide whether the camera is
                // upside down or tilted.
                BBMatrix44 rotationMatrix = MatrixUtil.GetRotationParts(newView, out roll, out pitch, out yaw);

                var unitZ = BBVector3.TransformCoordinate(BBVector3.UnitZ, ref rotationMatrix);
                var yawDiff = BBVector3.Dot(BBVector3.UnitY, unitZ);

                //it's upside down
                if (yawDiff < 0)
                {
                    //fix the rotation about the center of orbit
                    newView = newView * (
                        BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(GetViewAxis(), Math.PI) *
                        BBMatrix44.Translation(0, 0, CenterOfOrbitDistance));
                    rotationMatrix = MatrixUtil.GetRotationParts(newView, out roll, out pitch, out yaw);
                    unitZ = BBVector3.Normalize(BBVector3.TransformCoordinate(BBVector3.UnitZ, ref rotationMatrix));
                }

                // unitZ projected onto the YZ plane; the angle between it and unitZ is the
                // sideways tilt to remove.
                var unitZYZ = unitZ;
                unitZYZ.X = 0;
                unitZYZ.Normalize();
                double zDot = BBVector3.Dot(unitZYZ, unitZ);

                // Only a partial tilt between 0 and 90 degrees is corrected; exactly aligned (dot
                // 1) or perpendicular/opposite directions are left as they are, which also avoids
                // a zero-length cross product.
                if (zDot < 1 && zDot > 0)
                {
                    var angle = (float)Math.Acos(zDot);
                    var cross = BBVector3.Normalize(BBVector3.Cross(unitZYZ, unitZ));
                    if (angle != 0)
                    {
                        //fix it about the center of orbit
                        newView = newView * (
                            BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(cross, -angle) *
                            BBMatrix44.Translation(0, 0, CenterOfOrbitDistance));
                    }
                }
            }

            // For a markup view, a corrected view that no longer matches the saved camera within
            // bounds is rejected and View is left unchanged.
            if (checkBoundDiff && !MatrixUtil.CheckBoundaryDiff(ref cameraView, ref newView))
                return false;
            View = newView;
            return true;
        }

        /// <summary>
        /// pans the camera by the view x and y
        /// </summary>
        /// <param name="viewX"></param>
        /// <param name="viewY"></param>
        internal void PanCamera(float viewX, float viewY)
        {
            // A point at the orbit depth is projected to find how many screen units one world unit
            // covers there; the inverse scales the pan so the model tracks the pointer. Example:
            // if depthDetermination.X is 0.25, a pan of 1 moves the view by 4.
            BBVector3 depthDetermination = BBVector3.TransformCoordinate(new BBVector3(1, 1, CenterOfOrbitDistance), ref Projection.Matrix);
            double multX = Math.Abs(1.0 / depthDetermination.X);
            double multY = Math.Abs(1.0 / depthDetermination.Y);

            // Do the pan.
            View *= BBMatrix44.Translation(viewX * multX, viewY * multY, 0);
            Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
        }

        /// <summary>
        /// Dollys the camera
        /// </summary>
        /// <param name="myDeltaView">the amount to move the camera forward or backward</param>
        /// <param name="myDoUpdateCenterOfOrbit">Whether or not to update the distance to the center of orbit</param>
        internal void DollyCamera(float myDeltaView, bool myDoUpdateCenterOfOrbit)
        {
            // The dolly step is proportional to the orbit distance (10% per unit), so zooming
            // feels the same at any scale; at distance 0 a fixed small step of 0.01 is used so the
            // camera can still move.
            if (CenterOfOrbitDistance == 0)
                myDeltaView *= .01f;
            else
                myDeltaView *= CenterOfOrbitDistance * .1f;

            View *= BBMatrix44.Translation(0, 0, myDeltaView);

            // When the orbit distance is updated, the orbit point stays fixed in the world while
            // the camera moves.
            if (myDoUpdateCenterOfOrbit)
                CenterOfOrbitDistance += myDeltaView;

            Projection.Matrix = Projection.Build(1, myDeltaView, m_commandCenter);
        }

        /// <summary>
        /// Sets the center of orbit to a distance.  If we are in perspective, it will also move the camera forward so we don't zoom.
        /// </summary>
        /// <param name="distance"></param>
        internal void SetCenterOfOrbit(float distance)
        {
            // In perspective the camera is moved so the orbit point moves without a visible zoom;
            // in orthographic only the stored orthographic distance changes and the view is
            // untouched.
            if (Projection.Type == Projection3D.ProjectionTypeEnum.Perspective)
            {
                this.View *= BBMatrix44.Translation(0, 0, distance - CenterOfOrbitDistance);
                CenterOfOrbitDistance = distance;
            }
            else
            {
                CenterOfOrbitDistanceOrthoginal = distance;
            }
        }

        /// <summary>
        /// Scales the related projection matrix
        /// </summary>
        /// <param name="scale">float.NaN will use the projection scale</param>
        internal void Reproject(float scale)
        {
            Projection.Matrix = Projection.Build(scale, 0, m_commandCenter);
        }


        /// <summary>
        /// Moves the camera back so that the entire model fits in view
        /// </summary>
        /// <param name="aPart"></param>
        internal void FitInView(APart3D aPart)
        {
            // Without a part, a default box of length 1000 along Z is used, giving a distance of
            // 2000.
            BBVector3 min = new BBVector3(0, 0, 0), max = new BBVector3(0, 0, 1000);
            if (aPart != null)
                aPart.GetBoundingLimits(View, out min, out max);

            // The camera is placed at twice the bounding box diagonal. Example: a diagonal of 50
            // places it 100 away.
            var distance = Math.Abs(BBVector3.Distance(max, min)) * 2;

            View *= BBMatrix44.Translation(0, 0, distance - CenterOfOrbitDistance);
            // The old orbit distance is stored in the orthographic field so ReturnFromIso can
            // restore it. The getter falls back to CenterOfOrbitDistance when the field is 0, so a
            // stored 0 cannot be told apart from no value.
            CenterOfOrbitDistanceOrthoginal = CenterOfOrbitDistance;
            CenterOfOrbitDistance = (float)distance;
        }

        /// <summary>
        /// ReSets the camera back to what it was before FitInView was performed
        /// </summary>
        internal void ReturnFromIso()
        {
            // A stored value of 0 means nothing to restore; the value is cleared after use, so a
            // second call does nothing.
            if (m_centerOfOrbitDistanceOrthoginalA != 0)
            {
                View *= BBMatrix44.Translation(0, 0, m_centerOfOrbitDistanceOrthoginalA - CenterOfOrbitDistance);
                CenterOfOrbitDistance = m_centerOfOrbitDistanceOrthoginalA;
                m_centerOfOrbitDistanceOrthoginalA = 0;
            }
        }

        /// <summary>
        /// Given a screen point, find the place on the model that the user is choosing with a selection.
        /// </summary>
        internal bool FindCrossSectionIndicatorPosition(APart3D firstHitPart, DrawingPoint hitPoint, out View3D nearestViewWithDefaultHit)
        {
            nearestViewWithDefaultHit = null;
            // Returns false without a hit part, a current renderer, or at least one markup view in
            // the default views.
            if (firstHitPart == null || m_currentRenderer == null || m_commandCenter.Annotation3D.ViewsWithDefault.Any(pView => pView.IsMarkupView()) == false)
                return false;

            var rayNear = new BBVector3(hitPoint.X, hitPoint.Y, 0);
            var rayFar = new BBVector3(hitPoint.X, hitPoint.Y, 1);
            var rayStart = BBVector3.Unproject(rayNear, m_currentRenderer.X, m_currentRenderer.Y, m_currentRenderer.Width, m_currentRenderer.Height, m_currentRenderer.MinZ, m_currentRenderer.MaxZ, Projection.MatrixUCS);
            var rayEnd = BBVector3.Unproject(rayFar, m_currentRenderer.X, m_currentRenderer.Y, m_currentRenderer.Width, m_currentRenderer.Height, m_currentRenderer.MinZ, m_currentRenderer.MaxZ, Projection.MatrixUCS);
            var selectRay = new View3DSelectRay(rayStart, rayEnd);

            double distance = double.MaxValue, closestDistance = double.MaxValue;

            // Indicators are placed on a virtual screen 400 units high and 400 * aspect wide,
            // centered on 0. Example: aspect 1.5 gives maxX 300 and maxY 200.
            const float indicatorSelectionWidth = 400;
            float aspect = (float)m_currentRenderer.Width / m_currentRenderer.Height;
            float maxX = indicatorSelectionWidth * aspect / 2;
            const float maxY = indicatorSelectionWidth / 2;

            // X is scaled negatively, so screen X is mirrored relative to projected X.
            var worldToScreenMatrix = (this.View * Projection.Matrix) * BBMatrix44.Scaling(-maxX, maxY, 0);

            foreach (var annot in m_commandCenter.Annotation3D.ViewsWithDefault)
                if (annot.IsMarkupView())
                {
                    annot.UpdateCenter();

                    var pos = BBVector3.TransformCoordinate(annot.MarkupIndicatorPosition, worldToScreenMatrix);
                    pos.Z = 25;

                    // An indicator outside the virtual screen is pulled onto its border along the
                    // line from the center, choosing the top/bottom or left/right edge by
                    // comparing its slope with the aspect.
                    if (Math.Abs(pos.X) > maxX || Math.Abs(pos.Y) > maxY)
                    {
                        if (Math.Abs(pos.X / pos.Y) < aspect)
                        {
                            //these values get us to the actual x and y for the border point, the BBVectors are confusing
                            var y = Math.Abs(pos.Y * aspect);

                            pos.Y = maxY * (pos.Y > 0 ? 1 : -1);
                            // distance is still double.MaxValue before the first hit and never
                            // zero from this loop, so the scaled branch is always taken in
                            // practice.
                            pos.X = distance != 0 ? maxX * (pos.X / y) : 0;
                        }
                        else
                        {
                            var x = Math.Abs(pos.X / aspect);
                            //these values get us to the actual x and y for the border point, the BBVectors are confusing
                            pos.X = maxX * (pos.X > 0 ? 1 : -1);
                            pos.Y = distance != 0 ? maxY * (pos.Y / x) : 0;
                        }
                    }

                    firstHitPart.TransformPlaneToNDC(pos);

                    APart3D hitPart;
                    // Only a strictly closer hit replaces the current best, so on ties the first
                    // markup view found wins.
                    if ((hitPart = firstHitPart.FindClosestPart(selectRay, false, out distance)) != null && closestDistance > distance)
                    {
                        nearestViewWithDefaultHit = annot;
                        closestDistance = distance;
                    }
                }

            return (nearestViewWithDefaultHit != null);
        }

        /// <summary>
        /// Does the hit test
        /// </summary>
        internal APart3D FindClosestPartAboutCenterOfOrbit(APart3D group, System.Drawing.Point point, int width, int height)
        {
            // Hit testing only runs when this state's renderer is the active one.
            if (group == null || m_currentRenderer == null || !ActiveRendererSelected)
                return null;

            //this is the ray start of the touched/clicked point as the far plane and ray near for the near plane
            var rayNear = new BBVector3(point.X, point.Y, 0);
            var rayFar = new BBVector3(point.X, point.Y, 1);
            rayNear = BBVector3.Unproject(rayNear, m_currentRenderer.X, m_currentRenderer.Y, width, height, m_currentRenderer.MinZ, m_currentRenderer.MaxZ, Projection.MatrixUCS);
            rayFar = BBVector3.Unproject(rayFar, m_currentRenderer.X, m_currentRenderer.Y, width, height, m_currentRenderer.MinZ, m_currentRenderer.MaxZ, Projection.MatrixUCS);

            var selectRay = new View3DSelectRay(rayFar, rayNear);
            // Distances start at double.MinValue and a larger distance wins, so this picks the
            // farthest hit along a ray built far-to-near.
            var distance = double.MinValue;
            var closestDistance = double.MinValue;

            var aspect = (float)width / height;
            var rotation = MatrixUtil.GetRotationOnly(View);
            const double maxScreenX = 400;
            const double yValue = 200;
            var xValue = maxScreenX * aspect / 2;

            var worldToScreenMatrix = (View * Projection.Matrix) * BBMatrix44.Scaling(-xValue, yValue, 0);

            APart3D closestPart = null;
            // Only a Part3DGroup is tested; any other part returns null.
            if (group is Part3DGroup)
            {
                var newMatrix = group.GetMatrix();

                double x, y, z, scale, yaw, pitch, roll;
                MatrixUtil.GetParts(newMatrix, out x, out y, out z, out scale, out pitch, out yaw, out roll);
                var transformMatrix = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(x, y, z), worldToScreenMatrix));

                // Each child is moved temporarily into orbit-centered screen space by removing the
                // group matrix and reapplying its rotation, the view rotation and the screen
                // translation.
                newMatrix.Invert();
                foreach (var part in (group as Part3DGroup).Parts)
                {
                    var specificMatrix = part.GetMatrix();
                    part.SetPosition((specificMatrix * newMatrix) * BBMatrix44.RotationYawPitchRoll(yaw, pitch, roll) * rotation * transformMatrix, true);
                    part.ComputeBoundingBox();

                    var newPart = part.FindClosestPart(selectRay, false, out distance);
                    if (newPart != null && closestDistance < distance)
                    {
                        closestPart = part;
                        closestDistance = distance;
                    }

                    // The original matrix and bounds are always restored after testing, so the
                    // parts are left as they were found.
                    part.SetPosition(specificMatrix, true);
                    part.ComputeBoundingBox();
                }
            }

            return closestPart;
        }

        /// <summary>
        /// re aligns the cameras to the model
        /// </summary>
        internal void ReturnDefaultView()
        {
            // Assumes CurrentView is set; camera and orbit distance come back from the view, and
            // clipping and indicator position are reset.
            View = CurrentView.CameraView;
            CenterOfOrbitDistance = CurrentView.CenterOfOrbitDistance;
            Projection.ResetClipping();
            CurrentView.ResetIndicatorPosition();
        }

        /// <summary>
        /// Gets two rays, the left eye and the right eye.
        /// </summary>
        /// <param name="pRenderer">The A3DRenderer</param>
        /// <param name="point">The hit point on the renderer</param>
        /// <param name="leftHandSide">The left hand side point</param>
        /// <param name="rightHandSide">The right hand side point</param>
        internal void GetLeftAndRightRaysFromVectors(A3DRenderer pRenderer, DrawingPoint point, out BBVector3 leftHandSide, out BBVector3 rightHandSide)
        {
            //this is the ray start of the touched/clicked point as the far plane and ray near for the near plane
            leftHandSide = new BBVector3(point.X, point.Y, 0);
            rightHandSide = new BBVector3(point.X, point.Y, 1);

            // Unprojecting screen depth 0 and 1 gives points on the near and far planes in view
            // space; the inverse of View then moves them into world space.
            leftHandSide = BBVector3.Unproject(leftHandSide, pRenderer.X, pRenderer.Y, pRenderer.Width, pRenderer.Height, pRenderer.MinZ, pRenderer.MaxZ, Projection.Matrix);
            rightHandSide = BBVector3.Unproject(rightHandSide, pRenderer.X, pRenderer.Y, pRenderer.Width, pRenderer.Height, pRenderer.MinZ, pRenderer.MaxZ, Projection.Matrix);

            var fixV = View;
            fixV.Invert();
            leftHandSide = BBVector3.TransformCoordinate(leftHandSide, fixV);
            rightHandSide = BBVector3.TransformCoordinate(rightHandSide, fixV);
        }

        /// <summary>
        /// Creates a 3D ray based on a hit point
        /// </summary>
        /// <param name="renderer">The A3DRenderer</param>
        /// <param name="point">Where the touch/selection hit the renderer</param>
        /// <param name="pApplyCrossSection">if true, the cross section will update the ray worldposition</param>
        /// <returns>A ray object that is in DirectX matrix form</returns>
        internal View3DSelectRay GetRayFromVectors(A3DRenderer renderer, DrawingPoint point, bool pApplyCrossSection = true)
        {
            BBVector3 rayStart, rayEnd;
            GetLeftAndRightRaysFromVectors(renderer, point, out rayStart, out rayEnd);
            var ray = new View3DSelectRay(rayStart, rayEnd);
            if (pApplyCrossSection)
                CrossSectionManager.ApplyCrossSections(ray);
            return ray;
        }

        /// <summary>
        /// Fits the camera to a specific part
        /// </summary>
        /// <param name="parts">Part3D object to fit</param>
        /// <param name="occupancy">value between 0 nd 1, example: 1 means the object will be centered and fill the entire screen, .5 means center with 50% of the screen full, 0 is illegal</param>
        internal void FitPartsInView(List<APart3D> parts, float occupancy)
        {
            // Saved first so the fit can be undone through PreviousState.
            SavePrevious();
            BBVector3 min, max;
            var newView = View;
            if (parts == null)
                m_commandCenter.PartGroup.GetBoundingLimits(newView, out min, out max);
            else if (parts.Count == 1)
                parts[0].GetBoundingLimits(newView, out min, out max);
            else
                APart3D.GetBoundingLimits(parts, newView, out min, out max);

            var midPoint = min + (max - min) / 2.0;
            var delta = max - midPoint;

            float dist = 0;
            // The fitting side is chosen by comparing the screen aspect with the box aspect; a box
            // taller relative to the screen is fitted by its height. A zero delta.Y gives an
            // infinite ratio, so it is fitted by width.
            if ((float)m_currentRenderer.Width / m_currentRenderer.Height > Math.Abs(delta.X / delta.Y))
                dist = (float)(Math.Abs(delta.Y) / Math.Tan(Projection.FieldOfViewAngle / 2f));
            else
                dist = (float)(Math.Abs(delta.X) / Math.Tan(Projection.FieldOfViewAngle / 2f));

            // Camera distance to the box center, plus the box half-depth so the front face stays
            // in view.
            double newFov = dist + midPoint.Z - min.Z;

            //Copy view and invert
            newView.Invert();
            midPoint = BBVector3.TransformCoordinate(midPoint, newView);

            BBVector3 origin = BBVector3.TransformCoordinate(BBVector3.Zero, newView);
            BBVector3 newPoint = BBVector3.TransformCoordinate(new BBVector3(0, 0, newFov), newView);

            // Occupancy scales the distance inversely. Smaller values move the camera farther
            // away, so the model fills less of the screen.
            newFov = BBVector3.Distance(origin, newPoint) / occupancy;

            // FOV is treated as a right triangle, with origin and the two top points of the annotation being where the edges of the right triangle intersect
            // cyl position is the point of one of the annotation top corners

            // we need to find the new distance to position the model correctly, so we solve the triangle for a new distance
            // "cyl Position" is the new offset
            // sdelta is the translation in screespace to the border of model
            // We rotate the sdelta so that it becomes world space, and calculate the position of the new point to adjust the center to
            BBVector3 posCyl = BBVector3.TransformCoordinate(BBVector3.Zero, BBMatrix44.Translation(0, 0, CenterOfOrbitDistance) * newView);
            // Offset from the current orbit point to the box center in world space, used to
            // recenter the model.
            BBVector3 sdelta = posCyl - midPoint;

            double dp = newFov - CenterOfOrbitDistance;
            CenterOfOrbitDistance = (float)newFov;

            // Build and apply the camera transformation based off the previous calculation
            View = BBMatrix44.Translation(sdelta.X, sdelta.Y, sdelta.Z) * View * BBMatrix44.Translation(0, 0, dp);

            // When navigating in orthographic, we need to make sure the margin is not too far away
            if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                Projection.AdjustScaleToDistance();

            //we always want iso to update every time fit in view is called in orthographic, otherwise
            //the clipping plane was getting recalculated on the stase rotation
            if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                FitInView(m_commandCenter.PartGroup);

            // Re-calculate the matrix with the new offset and distances
            Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
        }

        /// <summary>
        /// Fits the windows to view the specified parts
        /// </summary>
        /// <param name="parts"></param>
        internal void FitWindowInView(List<APart3D> parts)
        {
            BBVector3 min, max;
            var newView = View;
            if (parts == null)
                m_commandCenter.PartGroup.GetBoundingLimits(newView, out min, out max);
            else if (parts.Count == 1)
                parts[0].GetBoundingLimits(newView, out min, out max);
            else
                APart3D.GetBoundingLimits(parts, newView, out min, out max);

            // The box center is turned from view space back to world space before recentering.
            var midPoint = (max + min) / 2.0;
            newView.Invert();
            midPoint = BBVector3.TransformCoordinate(midPoint, newView);

            DollyCenterOfOrbit(midPoint);
        }

        /// <summary>
        /// Centers the window on the given point
        /// </summary>
        /// <param name="c"></param>
        internal void DollyCenterOfOrbit(BBVector3 c)
        {
            SavePrevious();

            BBMatrix44 newView = View;
            newView.Invert();

            // Track all of the transformation in the transformed cod
            var cod = CenterOfOrbitDistance;
            // Orthographic uses its own stored orbit distance, which then becomes the active one.
            if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                cod = CenterOfOrbitDistanceOrthoginal;
            var matrix = BBMatrix44.Translation(0, 0, cod) * newView;
            var center = BBVector3.TransformCoordinate(BBVector3.Zero, ref matrix);
            // The shift that moves the orbit point onto c, applied in world space before the view.
            var diff = center - c;
            CenterOfOrbitDistance = cod;

            // Apply the transformation
            View = BBMatrix44.Translation(diff.X, diff.Y, diff.Z) * View;

            if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                Projection.AdjustScaleToDistance();

            //we always want iso to update every time fit in view is called in orthographic, otherwise
            //the clipping plane was getting recalculated on the stase rotation
            if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                FitInView(m_commandCenter.PartGroup);

            Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
        }

        /// <summary>
        /// Stores the state of the window
        /// </summary>
        public void SavePrevious() { PreviousState = Clone(); PreviousView = CurrentView; }

        /// <summary>
        /// Aligns the camera view along the section plane perpendicularly
        /// </summary>
        internal void AlignViewWithSectionPlane()
        {
            SavePrevious();
            // Only the first section plane is used; with none, only the previous state is saved
            // and the view is unchanged.
            var sectionPlane = CrossSectionManager.GetSectionPlane(0);
            if (sectionPlane != null)
            {
                BBMatrix44 mat = View;
                BBPlane plane = sectionPlane.Plane;
                BBVector3 dir = plane.Normal;
                dir.Normalize();
                // The plane normal is moved into view space, then the view is rotated about the
                // orbit point so the normal lies along view Z.
                dir = BBVector3.TransformNormal(dir, ref mat);

                BBVector3 planePrepNormal = BBVector3.UnitZ;
                // Acos needs a dot in [-1, 1]; when the normal is already parallel to Z the cross
                // product is zero and normalizing it gives no usable axis.
                double angle = -Math.Acos(BBVector3.Dot(planePrepNormal, dir));
                BBVector3 cross = BBVector3.Cross(planePrepNormal, dir);
                cross.Normalize();
                View *= (BBMatrix44.Translation(0, 0, -CenterOfOrbitDistance) * BBMatrix44.RotationAxis(cross, angle) * BBMatrix44.Translation(0, 0, CenterOfOrbitDistance));

                // When navigating in orthographic, we need to make sure the margin is not too far away
                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    Projection.AdjustScaleToDistance();

                //we always want iso to update every time fit in view is called in orthographic, otherwise
                //the clipping plane was getting recalculated on the stase rotation
                if (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    FitInView(m_commandCenter.PartGroup);
                Projection.Matrix = Projection.Build(1, 0, m_commandCenter);
            }
        }
        #endregion

        #region IsoState

        public float CenterOfOrbitDistanceOrthoginal
        {
            set { m_centerOfOrbitDistanceOrthoginalA = value; }
            get
            {
                // Zero means unset; the main orbit distance is returned instead.
                return (m_centerOfOrbitDistanceOrthoginalA == 0) ? CenterOfOrbitDistance : m_centerOfOrbitDistanceOrthoginalA;
            }
        }

        #endregion

        #region Cross Sections
        /// <summary>
        /// Gets the CrossSectionManager for this RenderState3D
        /// </summary>
        public CrossSectionManager CrossSectionManager { get; private set; }
        #endregion

        /// <summary>
        /// Gets whether or not the camera matches the current view and a markup on the page belongs to that view
        /// </summary>
        /// <returns>True if the camera view is the same (inside of boundaries) and a markup is in the view, false if otherwise</returns>
        internal bool IsMarkupViewLocated()
        {
            if (CurrentView == null)
                return false;

            var otherView = CurrentView.CameraView;
            // Orthographic and perspective views are compared with different boundary checks,
            // chosen by the current projection type.
            if (IsCameraViewLocated(ref View, ref otherView))
            {
                foreach (Annotation annot in m_commandCenter.Annotation3D.Page.AnnotationsWithRemote)
                {
                    var markup = annot as AnnotationMarkup;
                    if (markup != null && markup.InAnnotation3DView(m_commandCenter.Annotation3D, this))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets whether or not the current state matches the given view reference
        /// </summary>
        /// <param name="aRef">The reference of the view the compare against</param>
        /// <returns>True if the current scene matches the scene of the reference, false if it doesn't</returns>
        internal bool IsViewLocated(PDFXRefPtr aRef)
        {
            if (CurrentView == null)
                return false;
            
            var otherView = CurrentView.CameraView;
            // Requires the same scene reference, a dolly orientation, and a camera within bounds
            // of the current view's camera; the aRef argument is only used for the scene
            // comparison.
            return CurrentView.GetSceneRef() != null && aRef != null && CurrentView.GetSceneRef().Equals(aRef) && Projection.IsDollyOrientation() && IsCameraViewLocated(ref View, ref otherView);
        }

        internal bool IsViewLocated(View3D pView)
        {
            if (pView == null || CurrentView == null)
                return false;

            var otherView = pView.CameraView;
            // Views are matched by internal name, not by reference.
            return CurrentView.InternalName == pView.InternalName && Projection.IsDollyOrientation() && IsCameraViewLocated(ref View, ref otherView);
        }

        /// <summary>
        /// Gets whether or not the current state matches the current view
        /// </summary>
        internal bool IsViewCurrent()
        {
            if (CurrentView == null)
                return false;
            var otherView = CurrentView.CameraView;
            // Uses the perspective boundary check whatever the projection type, unlike
            // IsCameraViewLocated.
            return Projection.IsDollyOrientation() && MatrixUtil.CheckBoundaryDiff(ref View, ref otherView);
        }


        private bool IsCameraViewLocated(ref BBMatrix44 a, ref BBMatrix44 b)
        {
            return (Projection.Type == Projection3D.ProjectionTypeEnum.Perspective && MatrixUtil.CheckBoundaryDiff(ref a, ref b))
                   || (Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic && MatrixUtil.CheckOrthogonalBoundaryDiff(ref a, ref b));
        }

        #region State MISC
        /// <summary>
        /// Builds a dictionary of the parts passed in
        /// </summary>
        /// <param name="pParts">The parts to turn into a dictionary</param>
        /// <returns>A dictionary keyed off of each part</returns>
        public Dictionary<String, ViewNode3D> BuildViewNodeDict(IEnumerable<APart3D> pParts)
        {
            var viewNodeDict = new Dictionary<String, ViewNode3D>();
            if (pParts == null)
                return viewNodeDict;

            foreach (var part in pParts)
            {
                APart3D p = part;
                // Overrides are read from the parent when there is one; siblings share a key, so
                // the last part written wins.
                if (part.Parent != null)
                    p = part.Parent;

                if (!p.HasOverrides)
                    continue;
                var viewNode = new ViewNode3D(p);
                viewNodeDict[viewNode.Name] = viewNode;
            }
            return viewNodeDict;
        }

        /// <summary>
        /// Converts the data from this renderstate into a string to be saved to the most recent position
        /// </summary>
        /// <returns>String representation of the current renderstate</returns>
        public String Get3DPosition()
        {
            var lBuilder = new System.Text.StringBuilder();

            // The annotation's xref index goes first, then projection, matrix, lighting, render
            // mode, background and orthographic scale, in the fixed order Apply3DPosition reads
            // back.
            var ind = ((DocObject)m_commandCenter.Annotation3D).GetXRef().Index;
            lBuilder.Append(ind);
            lBuilder.Append('|');
            lBuilder.Append(Projection.Type == Projection3D.ProjectionTypeEnum.Perspective ? "P": "O");
            lBuilder.Append('|');
            lBuilder.Append(View.M11.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M12.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M13.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M14.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M21.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M22.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M23.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M24.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M31.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M32.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M33.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M34.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M41.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M42.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M43.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(View.M44.ToString(PDFUtil.NFI));
            lBuilder.Append('|');
            lBuilder.Append(((byte)LightingMode).ToString());
            lBuilder.Append('|');
            lBuilder.Append(((byte)RenderMode).ToString());
            lBuilder.Append('|');
            lBuilder.Append(BackgroundColor.ToArgb().ToString());
            lBuilder.Append('|');
            lBuilder.Append(Projection.OrthographicBindingScale.ToString(PDFUtil.NFI));
            return lBuilder.ToString();
        }

        /// <summary>
        /// Applies a 3D position to the current renderstate
        /// </summary>
        /// <param name="pPosition">string saved from Get3DPosition</param>
        /// <param name="pUpdatedProjectionType">if the projection type updated</param>
        /// <param name="pUpdatedLighting">if the lighting type updated</param>
        /// <param name="pUpdatedRenderMode">if the render mode type updated</param>
        /// <param name="pUpdatedBackgroundColor">if the background color updated</param>
        public void Apply3DPosition(BB3DControl pBB3DControl, String pPosition, out bool pUpdatedProjectionType, out bool pUpdatedLighting, out bool pUpdatedRenderMode, out bool pUpdatedBackgroundColor)
        {
            pUpdatedProjectionType = false;
            pUpdatedLighting = false;
            pUpdatedRenderMode = false;
            pUpdatedBackgroundColor = false;

            // Saved format is 22 '|'-separated fields: xref index, "P"/"O", the 16 view matrix
            // entries M11..M44, lighting byte, render mode byte, background ARGB, orthographic
            // binding scale. Any change to Get3DPosition must keep this order and these indices in
            // step.
            var lValues = pPosition.Split('|');
            // Fewer than 21 fields leaves the state untouched and all out flags false; a string
            // with only 21 fields is still accepted and keeps scale 1. The first field (xref
            // index) is never read here.
            if (lValues.Length >= 21)
            {
                // Anything other than exactly "P" is read as orthographic.
                var lType = lValues[1] == "P" ? Projection3D.ProjectionTypeEnum.Perspective: Projection3D.ProjectionTypeEnum.Orthographic;
                if (lType != Projection.Type)
                {
                    // The projection type is switched before the matrix is rebuilt, so the scale
                    // test below sees the restored type, not the previous one.
                    Projection.SetProjectionType(pBB3DControl.CommandCenter.PartGroup, lType);
                    pUpdatedProjectionType = true;
                }

                // Matrix entries are parsed with the same number format used to write them;
                // parsing with the current culture could misread the decimal separator.
                View.M11 = float.Parse(lValues[2], PDFUtil.NFI);
                View.M12 = float.Parse(lValues[3], PDFUtil.NFI);
                View.M13 = float.Parse(lValues[4], PDFUtil.NFI);
                View.M14 = float.Parse(lValues[5], PDFUtil.NFI);
                View.M21 = float.Parse(lValues[6], PDFUtil.NFI);
                View.M22 = float.Parse(lValues[7], PDFUtil.NFI);
                View.M23 = float.Parse(lValues[8], PDFUtil.NFI);
                View.M24 = float.Parse(lValues[9], PDFUtil.NFI);
                View.M31 = float.Parse(lValues[10], PDFUtil.NFI);
                View.M32 = float.Parse(lValues[11], PDFUtil.NFI);
                View.M33 = float.Parse(lValues[12], PDFUtil.NFI);
                View.M34 = float.Parse(lValues[13], PDFUtil.NFI);
                View.M41 = float.Parse(lValues[14], PDFUtil.NFI);
                View.M42 = float.Parse(lValues[15], PDFUtil.NFI);
                View.M43 = float.Parse(lValues[16], PDFUtil.NFI);
                View.M44 = float.Parse(lValues[17], PDFUtil.NFI);

                var lScale = 1f;
                // The stored binding scale is divided by the current one, so the rebuild scales
                // relative to now. Example: stored 2.0, current 0.5 gives a build scale of 4. A
                // current scale of 0 would give infinity.
                if (lValues.Length >= 22 && Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    lScale = float.Parse(lValues[21], PDFUtil.NFI) / Projection.OrthographicBindingScale;

                Projection.Matrix = Projection.Build(lScale, 0, m_commandCenter);

                // byte.Parse uses the current culture, unlike the matrix fields; the value is cast
                // to the enum without a range check.
                var lNewLight = (Lighting3D.Lighting3DEnum)byte.Parse(lValues[18]);
                if (lNewLight != LightingMode)
                {
                    LightingMode = lNewLight;
                    pUpdatedLighting = true;
                }

                var lNewRenderMode = (RenderMode3D.RenderModeEnum)byte.Parse(lValues[19]);
                if (lNewRenderMode != RenderMode)
                {
                    RenderMode = lNewRenderMode;
                    pUpdatedRenderMode = true;
                }

                var lColor = int.Parse(lValues[20]);
                // Compared as ARGB ints so a color with the same value but a different name does
                // not count as a change; the setter also recomputes LineColor.
                if (lColor != BackgroundColor.ToArgb())
                {
                    BackgroundColor = Color.FromArgb(lColor);
                    pUpdatedBackgroundColor = true;
                }
            }
        }

        #endregion

    }
}
