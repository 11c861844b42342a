/*
 * Keeps the working projection of a 3D view, starting from a Projection3D and letting the current
 * type move between perspective and orthographic. Initialize copies the source settings and calls
 * SetMatrix, which builds Matrix through GetMatrix and MatrixUCS through GetMatrixUCS. GetMatrix
 * picks a matrix by the source type and the current Type. Each branch first derives a camera
 * distance, then calls CalculateCameraClip, which may move the center of orbit and writes the near
 * and far planes. Every bounds calculation uses the 3D view box rotated by the page rotation and
 * then, when one exists, by the active document context rotation. The source projection and the
 * RenderState3D are held for the object's lifetime, and CheckProjection and ResetClipping compare
 * with or restore from that source.
 */
using System;
using System.Linq;
using Mirilix.NORTEVEX;
using System.Drawing;
using DradeZa;
using DradeZa.PDFTypes;
using Mirilix.Framework;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes.Extended;

namespace Mirilix.Framework.View.BB3D
{
    /// <summary>
    /// Mutable settings are public fields so callers and Clone can read and overwrite them
    /// directly. The source projection stays in cus and the render state in cur.
    /// </summary>
    public class ProjectionState3D
    {
        /// <summary>
        /// GetMatrixUCS passes this to OrthoLH unscaled as the second argument, and multiplied by
        /// the negated width-to-height ratio of the rotated view box as the first.
        /// </summary>
        public const float UCS_GRID_SIZE = 400.0f;
        public const float UCS_GRID_OFFSET = 25.0f;

        /// <summary>
        /// Last projection matrix built by SetMatrix, using scale factor 1 and no depth offset.
        /// </summary>
        public BBMatrix44 Matrix;
        /// <summary>
        /// Depends only on the rotated view box's aspect ratio, with fixed planes, so clipping and
        /// scale changes never affect it.
        /// </summary>
        public BBMatrix44 MatrixUCS;
        /// <summary>
        /// Projection in use now. After SetProjectionType it can differ from cus.ProjectionType,
        /// and GetMatrix branches on both.
        /// </summary>
        public Projection3D.ProjectionTypeEnum Type;
        public Projection3D.ClippingStyleEnum ClippingStyle;
        /// <summary>
        /// Binding read when the source projection is perspective: in GetMatrix,
        /// CalculateFieldOfView(RectangleF) and CalculateOrthographicScale(RectangleF, bool).
        /// </summary>
        public Projection3D.OrthographicBindingEnum DiameterDistanceType;
        /// <summary>
        /// Binding read on orthographic-source paths: in GetMatrix,
        /// CalculateFieldOfView(RectangleF, float) and CalculateOrthographicScale(RectangleF).
        /// </summary>
        public Projection3D.OrthographicBindingEnum OrthographicBindingType;
        /// <summary>
        /// Both planes are overwritten by every GetMatrix call through CalculateCameraClip, so they
        /// hold the planes of the last built matrix. Explicit clipping also reads them back as its
        /// starting values on the next call.
        /// </summary>
        public float ClipFar;
        public float ClipNear;
        /// <summary>
        /// Every GetMatrix call multiplies this by its pChangeScale. It is recomputed on switching
        /// to orthographic, in AdjustScaleToDistance, and in the perspective-source orthographic
        /// branch of GetMatrix.
        /// </summary>
        public float OrthographicBindingScale;
        /// <summary>
        /// Halved and passed to Math.Tan, so it is used in radians. FieldOfViewDegrees is only
        /// copied in Initialize and Clone.
        /// </summary>
        public float FieldOfViewAngle;
        public float FieldOfViewDegrees;
        /// <summary>
        /// With Explicit clipping, a set flag takes the planes from the clipping box instead of
        /// ClipNear and ClipFar.
        /// </summary>
        public bool NoFarClip;

        /// <summary>
        /// Render state supplying the annotation, the command center (cvz), and the perspective and
        /// orthographic center-of-orbit distances.
        /// </summary>
        private RenderState3D cur;
        /// <summary>
        /// Source projection, kept so CheckProjection, ResetClipping, GetMatrix and the type switch
        /// can compare against its original settings.
        /// </summary>
        private Projection3D cus;

        public ProjectionState3D(RenderState3D pRenderState)
        {
            // Must be assigned before Initialize, which reads cur.cvz and the center-of-orbit
            // values.
            cur = pRenderState;

            // A fresh Projection3D requested as perspective becomes the first source, so the
            // matrices already exist when the constructor returns.
            Initialize(new Projection3D(pRenderState.cvz.Annotation3D, pRenderState.CurrentView, DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Perspective));
        }

        /// <summary>
        /// Replaces the source and copies every setting from it, discarding earlier user changes
        /// such as a switched type or scale. For an orthographic source, the orthographic center of
        /// orbit is set from the part group before SetMatrix computes the clip planes.
        /// </summary>
        public void Initialize(Projection3D pPDFProjection)
        {
            cus = pPDFProjection;
            Type = pPDFProjection.ProjectionType;
            ClippingStyle = pPDFProjection.ClippingStyle;
            DiameterDistanceType = pPDFProjection.DiameterDistanceType;
            OrthographicBindingType = pPDFProjection.OrthographicBinding;
            ClipFar = pPDFProjection.ClipFar;
            ClipNear = pPDFProjection.ClipNear;
            OrthographicBindingScale = pPDFProjection.OrthographicBindingScale;
            FieldOfViewAngle = (float)pPDFProjection.FieldOfView;
            FieldOfViewDegrees = pPDFProjection.FieldOfViewDegrees;
            NoFarClip = pPDFProjection.NoClipFar;

            if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
                cur.SetCenterOfOrbitOrthginal((APart3D)cur.cvz.PartGroup);

            SetMatrix(false);
        }

        /// <summary>
        /// A true pAdjustProjection first resets Type to the source type, undoing
        /// SetProjectionType, before both matrices are rebuilt. GetMatrix also rewrites ClipNear,
        /// ClipFar and possibly OrthographicBindingScale.
        /// </summary>
        internal void SetMatrix(bool pAdjustProjection)
        {
            if (pAdjustProjection)
                SetProjectionTypeAsGiven();

            // A factor of 1 leaves the scale unchanged by GetMatrix's multiply. Passing cur.cvz as
            // the command center lets its clipping center and part group drive the planes.
            Matrix = this.GetMatrix(1.0f, 0, cur.cvz);
            MatrixUCS = GetMatrixUCS();
        }

        /// <summary>
        /// True while the working state matches the source in type and, for orthographic, in scale
        /// as judged by PDFNumber.Compare. For perspective the scale is ignored, and clip planes
        /// are never compared.
        /// </summary>
        internal bool CheckProjection()
        {
            return Type == cus.ProjectionType && (Type == Projection3D.ProjectionTypeEnum.Perspective ||
                DradeZa.PDFTypes.PDFNumber.Compare(OrthographicBindingScale, cus.OrthographicBindingScale) == 0);
        }

        /// <summary>
        /// The center-of-orbit and scale steps all test the old Type, so Type must be replaced only
        /// at the end. Moving it earlier would skip or misdirect those steps.
        /// </summary>
        public void SetProjectionType(APart3D pPart, Projection3D.ProjectionTypeEnum pProjectionType)
        {
            // When leaving orthographic for perspective, the perspective center of orbit is
            // restored first.
            if (pProjectionType == Projection3D.ProjectionTypeEnum.Perspective && Type == Projection3D.ProjectionTypeEnum.Orthographic)
                cur.SetCenterOfOrbitPerspective();

            // Same double rotation as GetMatrix, so the scale is computed from the bounds the
            // matrix will use.
            RectangleF R = DradeZa.PDFTypes.Extended.PDFRectangle.Rotate(cur.cvz.Annotation3D.ViewBox3D, cur.cvz.Annotation3D.Page.Rotate, false);

            if (Redline.Core != null && Redline.Core.ActiveDocumentContext != null)
                R = PDFRectangle.Rotate(R, Redline.Core.ActiveDocumentContext.Rotation, false);

            switch (pProjectionType)
            {
                case Projection3D.ProjectionTypeEnum.Orthographic:
                    // The scale is recomputed only on an actual change. Asking for orthographic
                    // while already orthographic keeps any zoomed scale.
                    if (Type != DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum.Orthographic)
                    {
                        switch (cus.ProjectionType)
                        {
                            case Projection3D.ProjectionTypeEnum.Orthographic:
                                // Orthographic source: this overload uses CenterOfOrbitDistance
                                // with OrthographicBindingType.
                                OrthographicBindingScale = this.CalculateOrthographicScale(R);
                                break;

                            case Projection3D.ProjectionTypeEnum.Perspective:
                                // Perspective source: with false, this uses CenterOfOrbitDistance
                                // with DiameterDistanceType.
                                OrthographicBindingScale = this.CalculateOrthographicScale(R, false);
                                break;
                        }
                    }
                    break;

                case Projection3D.ProjectionTypeEnum.Perspective:
                    // Only a perspective source returning from orthographic gets a new distance
                    // here. An orthographic source switched to perspective relies on the earlier
                    // center-of-orbit call.
                    if (cus.ProjectionType == Projection3D.ProjectionTypeEnum.Perspective
                        && Type != Projection3D.ProjectionTypeEnum.Perspective)
                    {
                        //Orthographic to Perspective
                        float tempDistance = CalculateFieldOfView(R);
                        // CalculateFieldOfView(R) turns the current scale, angle and box height
                        // into a distance, which becomes the center of orbit. The perspective
                        // framing therefore follows from the orthographic scale in use.
                        cur.SetCenterOfOrbit(tempDistance);
                    }
                    break;
            }

            // Align perspective to center of model
            if (pProjectionType == Projection3D.ProjectionTypeEnum.Orthographic
                && Type == Projection3D.ProjectionTypeEnum.Perspective)
            {
                // Runs after the scale step, which has already read the perspective distance.
                cur.SetCenterOfOrbitOrthginal(pPart);
            }

            Type = pProjectionType;
        }

        /// <summary>
        /// Only the planes are restored. The next GetMatrix call starts explicit clipping from
        /// these values and rewrites them.
        /// </summary>
        public void ResetClipping()
        {
            ClipNear = cus.ClipNear;
            ClipFar = cus.ClipFar;
        }

        /// <summary>
        /// Moves the center of orbit to pCenterOfOrbitDistance if it differs, computes near and far
        /// planes by clipping style, stores them in ClipNear and ClipFar, and returns them. When
        /// the command center reports one, the clipping box runs from center.Z minus distance to
        /// center.Z plus distance. With pPrevious, the result is widened to cover the previous
        /// planes for synced views.
        /// </summary>
        private void CalculateCameraClip(CommandCenter3D pCommandCenter, float pCenterOfOrbitDistance, float pDepthOffset, ProjectionState3D pPrevious, out float pClipNear, out float pClipFar)
        {
            float Offset = 0;
            float OldCenter = 0;

            // The old distance is the one for the current Type, so Offset measures how far the
            // active center moves.
            if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
                OldCenter = cur.CenterOfOrbitDistanceOrthoginal;
            else
                OldCenter = cur.CenterOfOrbitDistance;

            // Exact float comparison: any difference moves the center and shifts explicit planes.
            // For example, old 50 and requested 80 give an Offset of 30.
            if (OldCenter != pCenterOfOrbitDistance)
            {
                cur.SetCenterOfOrbit(pCenterOfOrbitDistance);
                Offset = pCenterOfOrbitDistance - OldCenter;
            }

            pClipNear = 1.0f;
            pClipFar = 100000f;
            float Diff = 0;
            // Default clipping box from Z 0 to 1000, used when there is no command center or it
            // reports no center.
            BBVector3 NearPoint = new BBVector3(0, 0, 0);
            BBVector3 FarPoint = new BBVector3(0, 0, 1000);

            if (pCommandCenter != null)
            {
                BBVector3 TrueCenter = new BBVector3(0, 0, 500);
                double dist;
                // For example, center Z 200 and distance 50 give a box from Z 150 to 250.
                if (pCommandCenter.GetClippingCenterAndDistance(cur, out TrueCenter, out dist))
                {
                    //Need to be sure to factor in a negative Z center here :(
                    FarPoint.Z = TrueCenter.Z + dist;
                    NearPoint.Z = TrueCenter.Z - dist;
                }
            }
            Projection3D.ClippingStyleEnum style = this.ClippingStyle;

            // A command center with a part group forces automatic clipping, overriding an explicit
            // source style.
            if (pCommandCenter != null && pCommandCenter.PartGroup != null)
                style = Projection3D.ClippingStyleEnum.Automatic;

            switch (style)
            {
                case Projection3D.ClippingStyleEnum.Explicit:
                    // With NoFarClip, explicit clipping uses the clipping box itself.
                    if (NoFarClip)
                    {
                        pClipFar = (float)FarPoint.Z;
                        pClipNear = (float)NearPoint.Z;
                    }
                    else
                    {
                        // Orthographic adds Offset and perspective subtracts it. With ClipNear 10,
                        // ClipFar 500, Offset 30 and no depth offset, orthographic gives 40 and
                        // 530, and perspective gives -20 and 470.
                        if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
                        {
                            //This may give incorrect front clipping within cross sections in Ortho mode
                            pClipNear = ClipNear + Offset + pDepthOffset;
                            pClipFar = ClipFar + Offset + pDepthOffset;
                        }
                        else
                        {
                            pClipNear = ClipNear - Offset + pDepthOffset;
                            pClipFar = ClipFar - Offset + pDepthOffset;
                        }

                        // If the stored range is narrower than the source range, near is pulled
                        // back by the difference, so the span equals the source span. For example,
                        // source 0 to 1000 and stored 10 to 500 lower near by 510.
                        if (((cus.ClipFar - cus.ClipNear) > (ClipFar - ClipNear)))
                        {
                            pClipNear = pClipNear - (((cus.ClipFar - cus.ClipNear) - (ClipFar - ClipNear)));
                        }
                    }

                    // The absolute far plane sets the near floor and the fallback far distance.
                    Diff = Math.Abs(pClipFar);

                    // Near planes below 1 are raised to 0.01 for orthographic, or when |far| is
                    // under 1. Otherwise they become 1% of |far|, at least 0.01. For example, a
                    // far plane of 470 gives a near plane of 4.7.
                    if (pClipNear < 1.0f)
                    {
                        if (Diff < 1.0f || Type == Projection3D.ProjectionTypeEnum.Orthographic)
                            pClipNear = 0.01f;
                        else
                            pClipNear = (float)Math.Max(0.01, Diff / 100); //1% of the center of orbit should work (still extreme for charts with orthographic but intentional)
                    }

                    // A far plane in front of near becomes near plus |far|. For example, near 5
                    // and far -3 give far 8.
                    if (pClipFar < pClipNear)
                        pClipFar = pClipNear + Diff;
                    break;

                case Projection3D.ClippingStyleEnum.Automatic:
                default:
                    // With no command center or no part group, automatic clipping keeps the
                    // defaults 1 and 100000.
                    if (pCommandCenter != null && pCommandCenter.PartGroup != null)
                    {
                        //If first time or ortho, need to call again (get clipping center is dependent on engine projection, not ours)
                        if (Type == Projection3D.ProjectionTypeEnum.Orthographic && NearPoint.Z < 0)
                        {
                            // In orthographic with a box reaching behind Z 0, the perspective
                            // center is set and the center and distance are requested again
                            // against that state.
                            cur.SetCenterOfOrbitPerspective();

                            BBVector3 TrueCenter = new BBVector3(0, 0, 500);
                            double dist;
                            if (pCommandCenter.GetClippingCenterAndDistance(cur, out TrueCenter, out dist))
                            {
                                Redline.Log("Center", TrueCenter.ToString());
                                Redline.Log("Distance", dist.ToString());

                                //Need to be sure to factor in a negative Z center here :(
                                FarPoint.Z = TrueCenter.Z + dist;
                                NearPoint.Z = TrueCenter.Z - dist;
                            }
                        }

                        // Automatic clipping uses the clipping box directly.
                        pClipNear = (float)NearPoint.Z;
                        pClipFar = (float)FarPoint.Z;
                        Diff = Math.Abs(pClipFar);

                        // Unlike the explicit branch, a near value already above 1% of |far| is
                        // kept. For example, near 0.8 with far 50 stays 0.8.
                        if (pClipNear < 1.0f)
                        {
                            if (Diff < 1.0f || Type == Projection3D.ProjectionTypeEnum.Orthographic)
                                pClipNear = 0.01f;
                            else
                                pClipNear = (float)Math.Max(0.01, Math.Max(Diff / 100, pClipNear)); //1% of the center of orbit should work (still extreme for charts with orthographic but intentional)
                        }

                        if (pClipFar < pClipNear)
                            pClipFar = pClipNear + Diff;
                    }
                    break;
            }

            //Get the max clipping distances (for syncing views)
            if (pPrevious != null)
            {
                // Half the box depth; the default box gives 500.
                double RB = Math.Abs(BBVector3.Distance(NearPoint, FarPoint)) / 2;

                //These become our extremes
                pClipNear = Math.Min(pPrevious.ClipNear, pClipNear) - (float)RB;
                pClipFar = Math.Max(pPrevious.ClipFar, pClipFar) + (float)RB;

                if (pClipNear < 1.0f)
                {
                    if (Diff < 1.0f || Type == Projection3D.ProjectionTypeEnum.Orthographic)
                        pClipNear = 0.01f;
                    else
                        pClipNear = (float)Math.Max(0.01, Diff / 100); //1% of the center of orbit should work (still extreme for charts with orthographic but intentional)
                }
            }

            // Stored so the next explicit calculation and CheckProjection callers see the planes
            // of this matrix.
            ClipNear = pClipNear;
            ClipFar = pClipFar;
        }

        /// <summary>
        /// Same as the four-argument form without syncing to a previous state.
        /// </summary>
        internal BBMatrix44 GetMatrix(float pChangeScale, float pDepthOffset, CommandCenter3D pCommandCenter)
        {
            return GetMatrix(pChangeScale, pDepthOffset, pCommandCenter, null);
        }

        /// <summary>
        /// Builds the projection matrix for the pair of source type and current Type. The scale is
        /// multiplied by pChangeScale first, so repeated calls with a factor other than 1 compound.
        /// The local clip variables shadow the fields; CalculateCameraClip fills both.
        /// </summary>
        internal BBMatrix44 GetMatrix(float pChangeScale, float pDepthOffset, CommandCenter3D pCommandCenter, ProjectionState3D pPrevious)
        {
            OrthographicBindingScale *= pChangeScale;

            float ClipNear = 1.0f;
            float ClipFar = 100000;

            RectangleF VB = cur.cvz.Annotation3D.ViewBox3D;
            VB = PDFRectangle.Rotate(VB, cur.cvz.Annotation3D.Page.Rotate, false);

            if (Redline.Core != null && Redline.Core.ActiveDocumentContext != null)
                VB = PDFRectangle.Rotate(VB, Redline.Core.ActiveDocumentContext.Rotation, false);

            // Width over height here, while CalculateFieldOfView(RectangleF) and both scale
            // methods use height over width. A zero-height box makes this float division infinite
            // or NaN.
            float AspectRatio = (float)VB.Width / (float)VB.Height;
            float w = VB.Width;
            float h = VB.Height;

            // The outer switch is the source type and the inner one is the current Type. Both
            // default cases share the orthographic path, so an unlisted type is handled as
            // orthographic.
            switch (cus.ProjectionType)
            {
                case Projection3D.ProjectionTypeEnum.Orthographic:
                default:
                    switch (Type)
                    {
                        case Projection3D.ProjectionTypeEnum.Orthographic:
                        default:
                            //Ortho - Ortho
                            float FOV = CalculateFieldOfView(VB, AspectRatio);
                            CalculateCameraClip(pCommandCenter, FOV, pDepthOffset, pPrevious, out ClipNear, out ClipFar);

                            // The two extents are -1/scale and 1/scale, one of them multiplied by
                            // a box ratio chosen by binding and orientation. For example, Width
                            // with a 200 by 100 box and scale 0.01 gives -100 and 50.
                            switch (OrthographicBindingType)
                            {
                                case Projection3D.OrthographicBindingEnum.Width:
                                    if (AspectRatio < 1)
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale * ((float)VB.Width / (float)VB.Height)), (1.0f / OrthographicBindingScale), ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale), (1.0f / OrthographicBindingScale * ((float)VB.Height / (float)VB.Width)), ClipNear, ClipFar);

                                case Projection3D.OrthographicBindingEnum.Height:
                                    if (AspectRatio < 1)
                                        return BBMatrix44.OrthoLH(-1.0f / OrthographicBindingScale, 1.0f / OrthographicBindingScale * ((float)VB.Height / (float)VB.Width), ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale) * ((float)VB.Width / (float)VB.Height), 1.0f / OrthographicBindingScale, ClipNear, ClipFar);

                                case Projection3D.OrthographicBindingEnum.Min:
                                    if (VB.Width <= VB.Height)
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale), 1.0f / OrthographicBindingScale * ((float)VB.Height / (float)VB.Width), ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale) * ((float)VB.Width / (float)VB.Height), (1.0f / OrthographicBindingScale), ClipNear, ClipFar);

                                case Projection3D.OrthographicBindingEnum.Max:
                                    if (VB.Width >= VB.Height)
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale), 1.0f / OrthographicBindingScale * ((float)VB.Height / (float)VB.Width), ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.OrthoLH((-1.0f / OrthographicBindingScale) * ((float)VB.Width / (float)VB.Height), (1.0f / OrthographicBindingScale), ClipNear, ClipFar);

                                // Other bindings, such as None and Absolute, use off-center
                                // bounds: the box edges divided by the scale, with right before
                                // left.
                                default:
                                    return BBMatrix44.OrthoOffCenterLH(
                                        (float)(VB.Right / OrthographicBindingScale),
                                        (float)(VB.Left / OrthographicBindingScale),
                                        (float)(VB.Top / OrthographicBindingScale),
                                        (float)(VB.Bottom / OrthographicBindingScale),
                                        ClipNear, ClipFar);
                            }

                        // Ortho source viewed in perspective: clipping uses the current
                        // perspective distance. Each matrix gets the negated aspect ratio.
                        case Projection3D.ProjectionTypeEnum.Perspective:
                            //Ortho - Perspective
                            CalculateCameraClip(pCommandCenter, cur.CenterOfOrbitDistance, pDepthOffset, pPrevious, out ClipNear, out ClipFar);

                            switch (OrthographicBindingType)
                            {
                                case Projection3D.OrthographicBindingEnum.Width:
                                default:
                                    // Width and unlisted bindings divide the angle by the aspect
                                    // ratio. For example, a 200 by 100 box and an angle of 0.8
                                    // give 0.4.
                                    return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                                case Projection3D.OrthographicBindingEnum.Height:
                                    return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);
                                case Projection3D.OrthographicBindingEnum.Min:
                                    if (VB.Width <= VB.Height)
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);
                                case Projection3D.OrthographicBindingEnum.Max:
                                    if (VB.Width >= VB.Height)
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);
                            }
                    }

                case Projection3D.ProjectionTypeEnum.Perspective:
                    switch (Type)
                    {
                        case Projection3D.ProjectionTypeEnum.Perspective:
                            //Perspective - Perspective
                            CalculateCameraClip(pCommandCenter, cur.CenterOfOrbitDistance, pDepthOffset, pPrevious, out ClipNear, out ClipFar);
                            // The angle is divided by the aspect ratio for Width when the ratio is
                            // at least 1, for Height and Min when it is below 1, for Max above 1,
                            // and for unlisted bindings always.
                            switch (DiameterDistanceType)
                            {
                                case Projection3D.OrthographicBindingEnum.Width:
                                    if (AspectRatio < 1)
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);

                                case Projection3D.OrthographicBindingEnum.Height:
                                    if (AspectRatio < 1)
                                    {
                                        BBMatrix44 x = BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                                        return x;
                                    }
                                    else
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);

                                case Projection3D.OrthographicBindingEnum.Min:
                                    if (AspectRatio < 1)
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);

                                case Projection3D.OrthographicBindingEnum.Max:
                                    if (AspectRatio > 1)
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                                    else
                                        return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, (float)-AspectRatio, ClipNear, ClipFar);

                                default:
                                    return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / AspectRatio, (float)-AspectRatio, ClipNear, ClipFar);
                            }

                        case Projection3D.ProjectionTypeEnum.Orthographic:
                        default:
                            //Perspective - Ortho
                            float FOV = CalculateFieldOfView(VB);
                            CalculateCameraClip(pCommandCenter, FOV, pDepthOffset, pPrevious, out ClipNear, out ClipFar);
                            OrthographicBindingScale = CalculateOrthographicScale(VB, true);
                            return BBMatrix44.OrthoOffCenterLH(
                                (float)(VB.Right / OrthographicBindingScale),
                                (float)(VB.Left / OrthographicBindingScale),
                                (float)(VB.Top / OrthographicBindingScale),
                                (float)(VB.Bottom / OrthographicBindingScale),
                                ClipNear, ClipFar);
                    }
            }
        }

        /// <summary>
        /// Recomputes the scale from CenterOfOrbitDistance only while Type is orthographic. In
        /// perspective, or with an unlisted source type, nothing changes. The overload choice
        /// matches SetProjectionType.
        /// </summary>
        public void AdjustScaleToDistance()
        {
            RectangleF R = DradeZa.PDFTypes.Extended.PDFRectangle.Rotate(cur.cvz.Annotation3D.ViewBox3D, cur.cvz.Annotation3D.Page.Rotate, false);

            if (Redline.Core != null && Redline.Core.ActiveDocumentContext != null)
                R = PDFRectangle.Rotate(R, Redline.Core.ActiveDocumentContext.Rotation, false);

            switch (cus.ProjectionType)
            {
                case Projection3D.ProjectionTypeEnum.Orthographic:
                    if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    {
                        OrthographicBindingScale = this.CalculateOrthographicScale(R);
                    }
                    break;

                case Projection3D.ProjectionTypeEnum.Perspective:
                    if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
                    {
                        OrthographicBindingScale = this.CalculateOrthographicScale(R, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a distance, not an angle; pAspectRatio is width over height. For Min, the
        /// distance is 1 / (2 × scale × tan(angle / 2)), so scale 0.01 and angle π/2 give 50.
        /// Absolute and unlisted bindings use the box width: a width of 200 gives 10000.
        /// </summary>
        private float CalculateFieldOfView(RectangleF pBounds, float pAspectRatio)
        {
            switch (OrthographicBindingType)
            {
                case Projection3D.OrthographicBindingEnum.Width:
                    if (pAspectRatio < 1)
                        return ((1.0f) * pAspectRatio / (OrthographicBindingScale * 2.0f)) / (float)Math.Tan(FieldOfViewAngle / 2);
                    else
                        return (1.0f / (OrthographicBindingScale * 2.0f)) / (float)Math.Tan(FieldOfViewAngle / 2);

                case Projection3D.OrthographicBindingEnum.Height:
                    if (pAspectRatio < 1)
                        return (1.0f / (OrthographicBindingScale * 2.0f * pAspectRatio)) / (float)Math.Tan(FieldOfViewAngle / 2);
                    else
                        return (1.0f / (OrthographicBindingScale * 2.0f)) / (float)Math.Tan(FieldOfViewAngle / 2);

                case Projection3D.OrthographicBindingEnum.Min:
                    return (1.0f / (OrthographicBindingScale * 2.0f)) / (float)Math.Tan(FieldOfViewAngle / 2);

                case Projection3D.OrthographicBindingEnum.Max:
                    float relativeScale;
                    // The smaller side over the larger, at most 1, shrinks both the distance and
                    // the angle.
                    if (pBounds.Width < pBounds.Height)
                        relativeScale = (float)pBounds.Width / (float)pBounds.Height;
                    else
                        relativeScale = (float)pBounds.Height / (float)pBounds.Width;

                    return ((1.0f / (OrthographicBindingScale * 2.0f)) * relativeScale) / (float)Math.Tan((FieldOfViewAngle * relativeScale) / 2);

                case Projection3D.OrthographicBindingEnum.Absolute:
                //This is used whenever perspective data is actually being used for ortho view... won't show the entire picture but still good

                default:
                    return (float)pBounds.Width / (OrthographicBindingScale * 2.0f) / (float)Math.Tan(FieldOfViewAngle / 2);
            }
        }

        /// <summary>
        /// Distance from box height, scale and angle by DiameterDistanceType, with height over
        /// width as the ratio. For example, a 200 wide, 100 high box (ratio 0.5), Width binding,
        /// scale 1 and angle π/2 give 100.
        /// </summary>
        private float CalculateFieldOfView(RectangleF p_bounds)
        {
            float center = cur.CenterOfOrbitDistance;
            float aspectRatio = (float)p_bounds.Height / (float)p_bounds.Width;

            switch (DiameterDistanceType)
            {
                case Projection3D.OrthographicBindingEnum.Width:
                    if (aspectRatio < 1)
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * aspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));

                case Projection3D.OrthographicBindingEnum.Height:
                    if (aspectRatio < 1)
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * aspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));

                case Projection3D.OrthographicBindingEnum.Min:
                    if (aspectRatio > 1)
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * aspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));

                case Projection3D.OrthographicBindingEnum.Max:
                    if (aspectRatio < 1)
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * aspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));

                default:
                    return (float)p_bounds.Height / (OrthographicBindingScale * 2.0f * aspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
            }
        }

        /// <summary>
        /// Same formulas as CalculateFieldOfView(RectangleF), with a center distance in place of
        /// the scale. A 200 wide, 100 high box with center 100, angle π/2 and Width binding gives
        /// 1. A zero center divides by zero.
        /// </summary>
        private float CalculateOrthographicScale(RectangleF pBounds, bool pIsOrtho)
        {
            float Center = 0;

            if (pIsOrtho)
                Center = cur.CenterOfOrbitDistanceOrthoginal;
            else
                Center = cur.CenterOfOrbitDistance;

            float AspectRatio = (float)pBounds.Height / (float)pBounds.Width;

            switch (DiameterDistanceType)
            {
                case Projection3D.OrthographicBindingEnum.Width:
                    if (AspectRatio < 1)
                        return (float)pBounds.Height / (Center * 2.0f * AspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)pBounds.Height / (Center * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));

                case Projection3D.OrthographicBindingEnum.Height:
                    if (AspectRatio < 1)
                        return (float)pBounds.Height / (Center * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)pBounds.Height / (Center * 2.0f * AspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));

                case Projection3D.OrthographicBindingEnum.Min:
                    if (AspectRatio > 1)
                        return (float)pBounds.Height / (Center * 2.0f * AspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)pBounds.Height / (Center * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));

                case Projection3D.OrthographicBindingEnum.Max:
                    if (AspectRatio < 1)
                        return (float)pBounds.Height / (Center * 2.0f * AspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
                    else
                        return (float)pBounds.Height / (Center * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));

                default:
                    return (float)pBounds.Height / (Center * 2.0f * AspectRatio * (float)Math.Tan(FieldOfViewAngle / 2));
            }
        }

        /// <summary>
        /// Uses OrthographicBindingType and CenterOfOrbitDistance; only the box ratio matters,
        /// except for Absolute. For Min it mirrors CalculateFieldOfView(RectangleF, float): center
        /// 50 and angle π/2 give 0.01, and 0.01 gives back 50.
        /// </summary>
        private float CalculateOrthographicScale(RectangleF pBounds)
        {
            float Center = cur.CenterOfOrbitDistance;
            float AspectRatio = (float)pBounds.Height / (float)pBounds.Width;

            switch (OrthographicBindingType)
            {
                case Projection3D.OrthographicBindingEnum.None:
                case Projection3D.OrthographicBindingEnum.Width:
                default:
                    if (AspectRatio < 1)
                        return 1.0f / ((float)Center * 2.0f) / (float)Math.Tan(FieldOfViewAngle / 2);
                    else
                        return 1.0f / (((float)Center * 2.0f) * AspectRatio) / (float)Math.Tan(FieldOfViewAngle / 2);

                case Projection3D.OrthographicBindingEnum.Height:
                    if (AspectRatio < 1)
                        return 1.0f / ((float)Center * 2.0f) / (float)Math.Tan(FieldOfViewAngle / 2);
                    else
                        return ((1.0f * AspectRatio) / ((float)Center * 2.0f)) / (float)Math.Tan(FieldOfViewAngle / 2);

                case Projection3D.OrthographicBindingEnum.Min:
                    return 1.0f / ((float)Center * 2.0f) / (float)Math.Tan(FieldOfViewAngle / 2);

                case Projection3D.OrthographicBindingEnum.Max:
                    float dif;
                    // The smaller side over the larger, at most 1, as in CalculateFieldOfView.
                    if (pBounds.Width < pBounds.Height)
                        dif = (float)pBounds.Width / (float)pBounds.Height;
                    else
                        dif = (float)pBounds.Height / (float)pBounds.Width;

                    return ((1.0f / ((float)Center * 2.0f)) * dif) / (float)Math.Tan((FieldOfViewAngle * dif) / 2);

                // Only Absolute uses the box height, giving a scale that depends on the box size.
                case Projection3D.OrthographicBindingEnum.Absolute:
                    //This is used whenever perspective data is actually being used for ortho view... won't show the entire picture but still good
                    return (float)pBounds.Height / ((float)Center * AspectRatio * 2.0f * (float)Math.Tan(FieldOfViewAngle / 2));
            }
        }

        /// <summary>
        /// Fixed planes 0.1 and 100 with grid-sized extents. For example, a 200 by 100 box gives
        /// -800 and 400.
        /// </summary>
        internal BBMatrix44 GetMatrixUCS()
        {
            float ClipNear = 0.1f;
            float ClipFar = 100f;
            RectangleF VB = cur.cvz.Annotation3D.ViewBox3D;

            VB = PDFRectangle.Rotate(VB, cur.cvz.Annotation3D.Page.Rotate, false);

            if (Redline.Core != null && Redline.Core.ActiveDocumentContext != null)
                VB = PDFRectangle.Rotate(VB, Redline.Core.ActiveDocumentContext.Rotation, false);

            float ViewportWidth = VB.Width;
            float ViewportHeight = VB.Height;
            float AspectRatio = (float)ViewportWidth / (float)ViewportHeight;

            BBMatrix44 result = BBMatrix44.OrthoLH(ProjectionState3D.UCS_GRID_SIZE * -AspectRatio, ProjectionState3D.UCS_GRID_SIZE, ClipNear, ClipFar);
            return result;
        }

        /// <summary>
        /// Drops a type chosen through SetProjectionType.
        /// </summary>
        internal void SetProjectionTypeAsGiven()
        {
            Type = cus.ProjectionType;
        }

        /// <summary>
        /// The constructor initializes from a fresh perspective projection on pRenderState, which
        /// becomes cus, then the initializer overwrites the listed fields. Because cus is not
        /// copied, CheckProjection and ResetClipping on the clone work against that new projection.
        /// </summary>
        internal ProjectionState3D Clone(RenderState3D pRenderState)
        {
            return new ProjectionState3D(pRenderState)
            {
                Matrix = this.Matrix,
                MatrixUCS = this.MatrixUCS,
                Type = this.Type,
                ClippingStyle = this.ClippingStyle,
                DiameterDistanceType = this.DiameterDistanceType,
                OrthographicBindingType = this.OrthographicBindingType,
                ClipFar = this.ClipFar,
                ClipNear = this.ClipNear,
                OrthographicBindingScale = this.OrthographicBindingScale,
                FieldOfViewAngle = this.FieldOfViewAngle,
                FieldOfViewDegrees = this.FieldOfViewDegrees,
                NoFarClip = this.NoFarClip
            };
        }
    }
}
