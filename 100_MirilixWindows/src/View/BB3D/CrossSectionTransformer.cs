using System;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.View.BB3D
{
    /// <summary>
    /// Moves or tilts a section plane through a set of parts; in MULTIPLE mode every handle except
    /// the ones not hidden here is hidden, and the handle size is 20 instead of 30.
    /// </summary>
    public class CrossSectionTransformer : APart3DTransformer
    {
        private SectionPlane m_oCrossSection;
        private SceneNode m_oParts;
        private CrossSectionManager.CrossSectionType m_oMode;

        private BBVector3 m_oStartNormal;
        private double m_nStartOffset;

        public SectionPlane SectionPlane { get { return m_oCrossSection; } }

        public CrossSectionTransformer(A3DRenderer pRenderer, SceneNode pParts, SectionPlane pCrossSection, CrossSectionManager.CrossSectionType pMode, InputManager pInputManager)
            : base(pRenderer, pCrossSection.GetRotationMatrix(), pCrossSection.GetRootRotationMatrix(),
                   pCrossSection.Center, pMode == CrossSectionManager.CrossSectionType.SectionBox ? 20 : 30, pInputManager, true)
        {
            m_oCrossSection = pCrossSection;
            m_oParts = pParts;
            m_oMode = pMode;
            UpdateVisibleHandles();
        }

        #region protected functions

        protected override void RotationBegin()
        {
            // Start state is captured once per drag so each Rotate call works from the orientation
            // at mouse down, not from the last frame, which keeps rotation from accumulating.
            m_oStartNormal = -m_oCrossSection.Plane.Normal;
            m_nStartOffset = m_oCrossSection.GetOffset(m_oParts.WorldBB);
        }

        protected override void EndInteraction()
        {
            // After a global rotation the handle frame is rebuilt from the plane so the handles
            // line up with where the plane actually ended up.
            if (!InLocalMode && InRotation)
            {
                //reset localrotation and global rotation matrix
                ResetOrientation(m_oCrossSection.GetRotationMatrix(), m_oCrossSection.GetRootRotationMatrix(), m_oCrossSection.Center);
            }
            // Intersection parts are released before the section is reapplied so the new cut is
            // built from scratch.
            m_oCrossSection.ReleaseIntersectionParts();
            m_oCrossSection.Rebuild(m_oParts, false);
        }

        internal override void UpdateVisibleHandles()
        {
            // In SINGLE mode the in-plane spin handle only shows in local mode; MULTIPLE mode
            // hides all of the listed handles.
            if (m_oMode == CrossSectionManager.CrossSectionType.SectionPlane)
            {
                var bVisible = InLocalMode;
                m_oZRotation.Visible = bVisible;
                m_oZRotationHitTest.Visible = bVisible;
            }
            else
            {
                m_oSphereGroup.Visible = false;
                m_oXArrow.Visible = false;
                m_oXCylinder.Visible = false;
                m_oXHitTest.Visible = false;
                m_oYArrow.Visible = false;
                m_oYCylinder.Visible = false;
                m_oYHitTest.Visible = false;
                m_oXRotation.Visible = false;
                m_oXRotationHitTest.Visible = false;
                m_oYRotation.Visible = false;
                m_oYRotationHitTest.Visible = false;
                m_oZRotation.Visible = false;
                m_oZRotationHitTest.Visible = false;
            }
        }

        protected override BBVector3 Translate(BBVector3 pTranslation)
        {
            // With CTRL held and Shift not held at drag start, a Y drag snaps onto the line
            // through the parts' center along the plane normal when it comes close to it.
            if (CurrentTransformationType == TransformationType.YTranslate && !InteractionStart.ShiftDown && _inputManager.CTRLDown)
            {
                BBVector3 normal = m_oCrossSection.GetNormal();
                BBVector3 position = InteractionStart.Center + pTranslation;
                // Projection of the dragged position onto the normal line through the parts'
                // center.
                BBVector3 closerPosition = m_oParts.Center + normal * BBVector3.Dot(normal, position - m_oParts.Center);
                // Snap when within a tenth of the bounding diameter of the center (squared on both
                // sides to avoid a square root), or when the angle to the normal line is small; a
                // cosine above 0.95 is roughly 18 degrees.
                if (BBVector3.DistanceSquared(position, m_oParts.Center) < (m_oParts.WorldBB.Diameter * m_oParts.WorldBB.Diameter / 10.0 / 10.0) ||
                    BBVector3.Dot(BBVector3.Normalize(position - m_oParts.Center), BBVector3.Normalize(closerPosition - m_oParts.Center)) > 0.95)
                {      //0.95 ~ X degree 0.95 <-> 18 degree
                    pTranslation = closerPosition - InteractionStart.Center;
                }
            }
            else if (CurrentTransformationType == TransformationType.ZTranslate && !InteractionStart.ShiftDown && _inputManager.CTRLDown)
            {
                BBVector3 position = InteractionStart.Center + pTranslation;

                // A Z drag snaps straight to the parts' center inside the same tenth-diameter
                // radius.
                if (BBVector3.DistanceSquared(position, m_oParts.Center) < (m_oParts.WorldBB.Diameter * m_oParts.WorldBB.Diameter / 10.0 / 10.0))
                {
                    pTranslation = m_oParts.Center - InteractionStart.Center;
                }
            }

            // The plane is reset to the drag start before translating because pTranslation is the
            // total offset since mouse down, not a per-frame delta.
            m_oCrossSection.SetCenter(InteractionStart.Center, m_oParts.WorldBB, false);
            // TranslateCenter may change pTranslation by reference, and the adjusted value is
            // returned so the handles follow where the plane really went.
            m_oCrossSection.TranslateCenter(ref pTranslation, m_oParts.WorldBB);

            Redline.Core.Documents.DoDebug("CSCenter", m_oCrossSection.Center.ToString());
            return pTranslation;
        }

        protected override BBMatrix44 Rotate(BBVector3 pRotationAxis, double pAngle)
        {
            float delta;
            // If needed, clamp to prevent intersecting with the part's center.
            if (ClampRotationAngle(pRotationAxis, pAngle, out delta))
            {
                // The angle is limited to the clamp magnitude but keeps the drag direction.
                pAngle = Math.Sign(pAngle) * delta;
            }

            BBMatrix44 rotation = BBMatrix44.RotationAxis(pRotationAxis, pAngle);

            // A Z rotation spins the plane about its own normal, so the plane itself does not
            // change and only the handle rotation is returned.
            if (CurrentTransformationType == TransformationType.ZRotate)
            {
                if (_inputManager.CTRLDown)
                {
                    SnapRotate(ref rotation);
                }

                return rotation;
            }

            // Other axes tilt the normal that was captured at drag start.
            BBVector3 normal = BBVector3.TransformNormal(m_oStartNormal, ref rotation);

            if (_inputManager.CTRLDown)
            {
                SnapNormal(ref normal);
            }

            // When the plane rejects the normal, identity is returned so the handles stay where
            // they are.
            if (m_oCrossSection.SetPlaneNormal(normal))
            {
                BBVector3 newNormal = -m_oCrossSection.GetNormal();
                // The rotation is rebuilt from the normal the plane actually accepted, which may
                // be snapped, so the handles match the plane.
                rotation = BBMatrix44.RotationAxis(pRotationAxis, CalculateRotationDifference(pRotationAxis, m_oStartNormal, newNormal));
                m_oCrossSection.UpdateOffsetPercent(newNormal, m_oParts.WorldBB);
                return rotation;
            }
            else
            {
                return BBMatrix44.Identity;
            }
        }

        /// <summary>
        /// Returns true and a positive limit when rotating by pAngle would bring the plane closer
        /// than three times the max offset to the parts' center; delta stays -1 when no limit
        /// applies.
        /// </summary>
        private bool ClampRotationAngle(BBVector3 pRotationAxis, double pAngle, out float delta)
        {
            delta = -1f;
            SceneNode parts = m_oParts;
            double minDistance = 3.0 * SectionPlane.GetMaxOffset(parts.WorldBB);
            double offset = m_nStartOffset;
            var center = m_oCrossSection.Center;
            var startVec = center - parts.Center;
            // Get the projection of the vector onto the rotation axis, then subtract it
            // because we are calculating a rotation about the axis.
            var projVec = pRotationAxis * BBVector3.Dot(pRotationAxis, startVec);
            center = center - projVec;
            // Distance from the parts' center to the plane center in the plane perpendicular to
            // the axis.
            double centerDistance = (center - parts.Center).Length();

            // If the center is already inside the minimum distance no limit is applied, which also
            // keeps the Asin arguments at or below 1.
            if (centerDistance < minDistance)
            {
                return false;
            }

            BBVector3 offsetPoint = parts.Center + m_oStartNormal * m_nStartOffset;
            BBVector3 v1 = parts.Center - center;
            BBVector3 v2 = offsetPoint - center;
            // Check if the vectors are parallel and use the dot product with the rotation axis
            // to see if they are clockwise or counterclockwise to get the correct angle.
            if (BBVector3.Dot(BBVector3.Cross(v1, v2), pRotationAxis) * pAngle <= 0.0)
            {
                // Example: offset 1, min 3, distance 6 gives asin(1/6) + asin(0.5), about 0.167 +
                // 0.524 = 0.69 rad.
                delta = (float)(Math.Asin(offset / centerDistance) + Math.Asin(minDistance / centerDistance));
            }
            else
            {
                delta = (float)(-Math.Asin(offset / centerDistance) + Math.Asin(minDistance / centerDistance));
            }

            return delta < Math.Abs(pAngle);
        }

        #endregion protected functions
    }
}
