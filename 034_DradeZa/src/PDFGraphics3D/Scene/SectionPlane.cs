/*
 * Models one movable cutting plane of a 3D scene: its position, orientation, colors and clipping
 * options, plus the scene meshes that show it. Orientation is kept as three nullable angles in
 * degrees: the entry that is null picks the base axis, and the other two are tilts. GetNormal
 * turns these angles into the normal from which SetupPlane builds the plane. The offset, tilt and
 * center setters change this state and report each move or rotation to the owning
 * CrossSectionManager, which also stores the built meshes under keys ending in the plane index.
 * Rebuild releases and recreates those meshes, Draw renders them, and SetupTransparent and
 * ResetTransparent swap the renderer clip plane for this index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D.Rendering;

namespace DradeZa.PDFGraphics3D.Scene
{
    public class SectionPlane
    {
        /// <summary>
        /// Each value becomes a null position in the orientation array plus a flipped flag in
        /// SetAlignmentPlane, and GetAlignmentPlane recovers it from those two.
        /// </summary>
        public enum PlaneAlignment
        {
            XPlane,
            YPlane,
            ZPlane,
            XPlaneFlipped,
            YPlaneFlipped,
            ZPlaneFlipped
        }

        public enum CrossSectionValueID
        {
            CrossSection,
            PositiveX,
            PositiveY,
            PositiveZ,
            NegativeX,
            NegativeY,
            NegativeZ
        }

        /// <summary>
        /// Sizes the plane mesh in BuildParts: half the scene diameter times this factor, e.g.
        /// about 7.07 for a diameter of 10.
        /// </summary>
        private float m_fSqrt2 = (float) Math.Sqrt(2);
        private BBPlane m_oPlane;
        private BBVector3 m_oCuttingPlaneCenter;           //where the plane is centered on and stated in world coords, slideable
        /// <summary>
        /// Three angles in degrees, where one entry is expected to be null. Null at index 0 means
        /// an X-aligned plane, at 1 a Y-aligned plane and at 2 a Z-aligned plane, and the other two
        /// entries hold the tilts. When no entry is null, GetNormal and the matrix getters fall
        /// back to the unrotated -X normal or the identity, while GetAlignmentPlane reports a Z
        /// plane.
        /// </summary>
        private float?[] m_oOrientationOfCutting;
        /// <summary>
        /// Set by the flipped alignments, whose orientation contains a 180 degree tilt; the tilt
        /// getters and SetTilt1 hide that extra 180 from callers.
        /// </summary>
        private bool m_bPlaneFlipped;
        /// <summary>
        /// Fraction from 0 to 1; the percent accessors scale it by 100.
        /// </summary>
        private float m_fOpacity;
        /// <summary>
        /// Hiding the plane keeps m_oPlaneColor, so GetPlaneColor reports Transparent while this is
        /// false, but the old color stays stored.
        /// </summary>
        private bool m_bPlaneVisible;
        private BBColor m_oPlaneColor;
        /// <summary>
        /// Passed to the intersection builder when the intersection mesh is created, so a change
        /// shows only after the next Rebuild.
        /// </summary>
        private bool m_bIntersectionVisible;
        private BBColor m_oIntersectionColor;
        private bool m_bIgnoreSelected;
        private bool m_bShowTransparent;
        private bool m_bAddSectionCaps;

        private CrossSectionValueID m_eValueID;

        private CrossSectionManager m_oManager;

        /// <summary>
        /// Slot number of the renderer clip plane, and the suffix of every manager part key used
        /// here: SECTIONPLANE, SECTIONPLANE_BORDER and SECTIONPLANE_INTERSECTION.
        /// </summary>
        private int m_iIndex;
        private bool m_bSelected;
        private bool m_bEnabled;
        /// <summary>
        /// Raised by SetupPlane and by the setters that change mesh appearance; cleared by
        /// BuildParts.
        /// </summary>
        private bool m_bInvalidated;

        /// <summary>
        /// Signed offset from the scene center, in percent of half the scene diameter, as last set.
        /// It can go beyond ±100 after SetCenter or UpdateOffsetPercent, and SetOffsetPercent and
        /// TranslateCenter use it to stop a plane that is already outside from moving further out.
        /// </summary>
        private float m_fLastPercent;

        /// <summary>
        /// Shared defaults for every constructor and for Clone: enabled, unselected, centered at
        /// the origin, Z-aligned with no tilt, a half opaque white plane and a hidden light green
        /// intersection. It does not call SetupPlane, so m_oPlane keeps its default until a caller
        /// builds it.
        /// </summary>
        private SectionPlane(CrossSectionManager pManager, int pIndex)
        {
            m_bPlaneFlipped = false;
            m_bEnabled = true;

            m_bSelected = false;
            this.m_oManager = pManager;
            this.m_oCuttingPlaneCenter = BBVector3.Zero;
            // Index 2 is null, so a default plane is Z-aligned with both tilts at zero.
            m_oOrientationOfCutting = new float?[] { 0.0F, 0.0F, null };

            m_iIndex = pIndex;

            m_fOpacity = 0.5f;

            m_bPlaneVisible = true;
            m_oPlaneColor = BBColor.White;

            m_bIntersectionVisible = false;
            m_oIntersectionColor = BBColor.LightGreen;

            m_bIgnoreSelected = false;
            m_bShowTransparent = false;
            m_bAddSectionCaps = false;
            m_eValueID = CrossSectionValueID.CrossSection;
        }

        /// <summary>
        /// Creates a Z-aligned plane through pCenter with a light blue plane at 35 percent opacity
        /// and a visible red intersection, then builds m_oPlane.
        /// </summary>
        public SectionPlane(CrossSectionManager pManager, BBVector3 pCenter, int pIndex)
            : this(pManager, pIndex)
        {
            m_oCuttingPlaneCenter = pCenter;
            m_fOpacity = 0.35f;
            m_oPlaneColor = BBColor.FromArgb(191, 219, 255);

            m_bIntersectionVisible = true;
            m_oIntersectionColor = BBColor.Red;

            SetupPlane();
        }

        /// <summary>
        /// Restores a plane from a stored CrossSection3D. A stored Transparent color turns the
        /// plane or the intersection off, which matches what BuildCrossSection3D writes for hidden
        /// ones.
        /// </summary>
        public SectionPlane(CrossSectionManager pManager, CrossSection3D pCSDef, int pIndex) 
            : this (pManager, pIndex)
        {
            m_oCuttingPlaneCenter = pCSDef.Center;
            m_oOrientationOfCutting = new float?[3];
            for (int a = 0; a < 3; a++)
            {
                m_oOrientationOfCutting[a] = pCSDef.GetOrientation(a);
            }
            m_bPlaneFlipped = pCSDef.PlaneFlipped;
            m_fOpacity = pCSDef.GetOpacityPercent();
            m_oPlaneColor = pCSDef.GetPlaneColor();
            m_bPlaneVisible = (m_oPlaneColor != BBColor.Transparent);
            m_oIntersectionColor = pCSDef.GetIntersectionColor();
            m_bIntersectionVisible = (m_oIntersectionColor != BBColor.Transparent);
            m_bShowTransparent = pCSDef.GetShowClippedAsTransparent();
            m_bIgnoreSelected = pCSDef.GetIgnoreSelectedParts();
            m_bAddSectionCaps = pCSDef.GetAddSectionCaps();

            SetupPlane();
        }

        /// <summary>
        /// Copies the settings, the orientation and the built plane into a new plane owned by
        /// pManager. The orientation array is reallocated, so tilting the clone does not change
        /// this plane. Selection, the invalidated flag and the last offset percent keep the
        /// constructor defaults.
        /// </summary>
        internal SectionPlane Clone(CrossSectionManager pManager)
        {
            SectionPlane lClone = new SectionPlane(pManager, this.m_iIndex);
            lClone.m_oCuttingPlaneCenter = this.m_oCuttingPlaneCenter;
            lClone.m_oOrientationOfCutting = new float?[3];
            lClone.m_oOrientationOfCutting[0] = this.m_oOrientationOfCutting[0];
            lClone.m_oOrientationOfCutting[1] = this.m_oOrientationOfCutting[1];
            lClone.m_oOrientationOfCutting[2] = this.m_oOrientationOfCutting[2];
            lClone.m_bPlaneFlipped = this.m_bPlaneFlipped;
            lClone.m_fOpacity = this.m_fOpacity;
            lClone.m_bPlaneVisible = this.m_bPlaneVisible;
            lClone.m_oPlaneColor = this.m_oPlaneColor;
            lClone.m_bIntersectionVisible = this.m_bIntersectionVisible;
            lClone.m_oIntersectionColor = this.m_oIntersectionColor;
            lClone.m_oPlane = this.m_oPlane;
            lClone.m_bShowTransparent = this.m_bShowTransparent;
            lClone.m_bIgnoreSelected = this.m_bIgnoreSelected;
            lClone.m_bAddSectionCaps = this.m_bAddSectionCaps;
            lClone.m_bEnabled = this.m_bEnabled;
            lClone.m_eValueID = this.m_eValueID;
            return lClone;
        }

        public BBColor GetPlaneColor()
        {
            if (m_bPlaneVisible)
                return m_oPlaneColor;
            else
                return BBColor.Transparent;
        }

        /// <summary>
        /// Transparent only hides the plane and keeps the old color. A new visible color
        /// invalidates the meshes, but a change of visibility alone does not, because Draw checks
        /// m_bPlaneVisible every time it draws.
        /// </summary>
        public void SetPlaneColor(BBColor pColor)
        {
            if (pColor == BBColor.Transparent)
            {
                m_bPlaneVisible = false;
            }
            else
            {
                m_bPlaneVisible = true;
                if (pColor != m_oPlaneColor)
                {
                    m_oPlaneColor = pColor;
                    Invalidate();
                }
            }
        }

        public BBColor GetIntersectionColor()
        {
            if (m_bIntersectionVisible)
                return m_oIntersectionColor;
            else
                return BBColor.Transparent;
        }

        /// <summary>
        /// Same rule as SetPlaneColor, but visibility here is read when BuildIntersectionParts
        /// creates the intersection.
        /// </summary>
        public void SetIntersectionColor(BBColor pColor)
        {
            if (pColor == BBColor.Transparent)
            {
                m_bIntersectionVisible = false;
            }
            else
            {
                m_bIntersectionVisible = true;
                if (pColor != m_oIntersectionColor)
                {
                    m_oIntersectionColor = pColor;
                    Invalidate();
                }
            }
        }

        public float GetOpacityPercent()
        {
            return m_fOpacity * 100.0f;
        }

        /// <summary>
        /// Clamps the value to 0..100 before storing it as a fraction, so 150 becomes 1.0 and -5
        /// becomes 0. It invalidates because BuildParts bakes the alpha into the plane mesh.
        /// </summary>
        public void SetOpacityPercent(float pOpacity)
        {
            if (pOpacity > 100.0f)
                pOpacity = 100.0f;
            else if (pOpacity < 0.0f)
                pOpacity = 0.0f;

            m_fOpacity = pOpacity / 100.0f;
            Invalidate();
        }

        public bool GetIgnoreSelectedParts()
        {
            return m_bIgnoreSelected;
        }

        /// <summary>
        /// Only stores the flag; nothing here invalidates or rebuilds.
        /// </summary>
        public void SetIgnorSelectedParts(bool pIgnorSelectedParts)
        {
            m_bIgnoreSelected = pIgnorSelectedParts;
        }

        public bool GetShowClippedAsTransparent()
        {
            return m_bShowTransparent;
        }

        public void SetShowClippedAsTransparent(bool pShowTransparent)
        {
            m_bShowTransparent = pShowTransparent;
        }

        public bool GetAddSectionCaps()
        {
            return m_bAddSectionCaps;
        }

        /// <summary>
        /// Invalidates because caps are chosen when the intersection is built.
        /// </summary>
        public void SetAddSectionCaps(bool pAddSectionCaps)
        {
            m_bAddSectionCaps = pAddSectionCaps;
            Invalidate();
        }

        /// <summary>
        /// Checks index 0 first, then index 1, and treats every other case as Z, including an array
        /// with no null entry.
        /// </summary>
        public PlaneAlignment GetAlignmentPlane()
        {
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                return m_bPlaneFlipped ? PlaneAlignment.XPlaneFlipped : PlaneAlignment.XPlane;
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                return m_bPlaneFlipped ? PlaneAlignment.YPlaneFlipped : PlaneAlignment.YPlane;
            }
            else
            {
                return m_bPlaneFlipped ? PlaneAlignment.ZPlaneFlipped : PlaneAlignment.ZPlane;
            }
        }

        /// <summary>
        /// Replaces both the center and the orientation, clearing any tilt. A flipped alignment
        /// stores 180 in the first tilt, which GetNormal turns into the opposite normal; for
        /// example, XPlaneFlipped rotates (-1,0,0) about Y by 180 degrees to (1,0,0). An unlisted
        /// value keeps the old orientation but still moves the center and reports the reset.
        /// </summary>
        public void SetAlignmentPlane(PlaneAlignment pPlaneAlingment, BBVector3 pCenter)
        {
            m_oCuttingPlaneCenter = pCenter;
            switch (pPlaneAlingment)
            {
                case PlaneAlignment.XPlaneFlipped:
                    //-x normal
                    m_oOrientationOfCutting[0] = null;
                    m_oOrientationOfCutting[1] = 180.0F;
                    m_oOrientationOfCutting[2] = 0.0F;
                    m_bPlaneFlipped = true;
                    break;
                case PlaneAlignment.XPlane:
                    //x normal
                    m_oOrientationOfCutting[0] = null;
                    m_oOrientationOfCutting[1] = 0.0F;
                    m_oOrientationOfCutting[2] = 0.0F;
                    m_bPlaneFlipped = false;
                    break;
                case PlaneAlignment.YPlaneFlipped:
                    //-y normal
                    m_oOrientationOfCutting[0] = 180.0F;
                    m_oOrientationOfCutting[1] = null;
                    m_oOrientationOfCutting[2] = 0.0F;
                    m_bPlaneFlipped = true;
                    break;
                case PlaneAlignment.YPlane:
                    //y normal
                    m_oOrientationOfCutting[0] = 0.0F;
                    m_oOrientationOfCutting[1] = null;
                    m_oOrientationOfCutting[2] = 0.0F;
                    m_bPlaneFlipped = false;
                    break;
                case PlaneAlignment.ZPlaneFlipped:
                    //-z normal
                    m_oOrientationOfCutting[0] = 180.0F;
                    m_oOrientationOfCutting[1] = 0.0F;
                    m_oOrientationOfCutting[2] = null;
                    m_bPlaneFlipped = true;
                    break;
                case PlaneAlignment.ZPlane:
                    //z normal
                    m_oOrientationOfCutting[0] = 0.0F;
                    m_oOrientationOfCutting[1] = 0.0F;
                    m_oOrientationOfCutting[2] = null;
                    m_bPlaneFlipped = false;
                    break;
                default:
                    break;
            }

            // The plane is rebuilt before the manager hears of the reset, so the manager sees the
            // new plane.
            SetupPlane();

            m_oManager.OnCrossSectionReset(this);
        }

        internal void SetValueID(CrossSectionValueID pValueID)
        {
            m_eValueID = pValueID;
        }

        /// <summary>
        /// Moves the plane along its normal to pPercent of half the scene diameter from the scene
        /// center, keeping the in-plane part of its current offset. A plane already beyond ±100 may
        /// stay there or move back, but not further out; otherwise the value is clamped. For
        /// example, last 120 with request 130 gives 120 and request 110 gives 110, while last 50
        /// with request 150 gives 100.
        /// </summary>
        public void SetOffsetPercent(BBBoundingBox pSceneBB, float pPercent)
        {
            // Captured before anything changes, because the clamps compare against the previous
            // percent.
            float lLastPercent = m_fLastPercent;

            if (lLastPercent > 100 && pPercent > lLastPercent)
                pPercent = lLastPercent;
            else if (lLastPercent < -100 && pPercent < lLastPercent)
                pPercent = lLastPercent;
            else if (pPercent > 100 && lLastPercent <= 100)
                pPercent = 100;
            else if (pPercent < -100 && lLastPercent >= -100)
                pPercent = -100;

            BBVector3 lCenter = pSceneBB.Center;
            // Percent times this factor gives the distance. With diameter 10, 50 percent becomes
            // 50 × 0.05 = 2.5 units, and 100 percent reaches GetMaxOffset.
            double lScale = pSceneBB.Diameter / 200.0;

            {
                // Offsets are measured along the negated normal, the same direction GetOffset and
                // GetOffsetPercent use.
                BBVector3 lNormal = -GetNormal();
                BBVector3 lToCtrFromCenter = m_oCuttingPlaneCenter - lCenter;
                // Removes the component along the normal, leaving only the sideways part of the
                // current offset.
                BBVector3 lPerpToNormal = lToCtrFromCenter - lNormal * BBVector3.Dot(lNormal, lToCtrFromCenter);

                BBVector3 lPreviousCenter = m_oCuttingPlaneCenter;

                m_oCuttingPlaneCenter = lCenter + lPerpToNormal + lNormal * pPercent * lScale;
                m_fLastPercent = pPercent;
                SetupPlane();

                // The manager is told only when the percent changed, and it receives the actual
                // movement of the center as a direction and a length.
                if (!Object.Equals(lLastPercent, pPercent))
                {
                    BBVector3 lTranslation = m_oCuttingPlaneCenter - lPreviousCenter;
                    m_oManager.OnCrossSectionUpdated(this, CrossSectionManager.UpdateType.Translate,
                        lTranslation.Normalized(), (float)lTranslation.Length());
                }
            }
        }

        /// <summary>
        /// Returns the first tilt: the Y-rotation entry for an X plane, otherwise the X-rotation
        /// entry. For a flipped plane the 180 added by SetTilt1 is removed, so a stored 210 reads
        /// as 30 and -210 reads as -30.
        /// </summary>
        public float GetTilt1()
        {
            float lTilt = 0;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lTilt = m_oOrientationOfCutting[1].Value;
            }
            else
            {
                lTilt = m_oOrientationOfCutting[0].Value;
            }
            if (m_bPlaneFlipped)
            {
                if (lTilt >= 180)
                {
                    lTilt -= 180;
                }
                else if (lTilt <= -180)
                {
                    lTilt += 180;
                }
            }
            // Folds any remaining value into -180..180 in steps of 180.
            while (lTilt > 180)
            {
                lTilt -= 180;
            }
            while (lTilt < -180)
            {
                lTilt += 180;
            }

            return lTilt;
        }

        /// <summary>
        /// Clamps to ±180, then for a flipped plane pushes the value another 180 away from zero (30
        /// to 210, -30 to -210) so it combines with the flip. The axis reported to the manager is
        /// the first tilt axis after the second tilt is applied. With pResetPlane false, m_oPlane
        /// is left unchanged until UpdatePlane or another setter rebuilds it.
        /// </summary>
        public void SetTilt1(float pDegrees, bool pResetPlane = true)
        {
            if (pDegrees > 180.0f)
                pDegrees = 180.0f;
            else if (pDegrees < -180.0f)
                pDegrees = -180.0f;

            if (m_bPlaneFlipped)
            {
                if (pDegrees < 0.0f)
                {
                    pDegrees -= 180.0f;
                }
                else
                {
                    pDegrees += 180.0f;
                }
            }

            BBVector3 lAxis;
            float lLastDegrees;
            
            // X plane: the first tilt rotates about Y, which has itself been turned by the Z tilt.
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lAxis = BBVector3.UnitY;
                lAxis = BBVector3.TransformNormal(lAxis, BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * (float)Math.PI / 180.0F));
                lLastDegrees = m_oOrientationOfCutting[1].Value;
                m_oOrientationOfCutting[1] = pDegrees;
            }
            else
            {
                // Y and Z planes: the first tilt rotates about X, turned by whichever other entry
                // holds the second tilt.
                lAxis = BBVector3.UnitX;
                if (m_oOrientationOfCutting[1].HasValue)
                {
                    lAxis = BBVector3.TransformNormal(lAxis, BBMatrix44.RotationY(m_oOrientationOfCutting[1].Value * (float)Math.PI / 180.0F));
                }
                else
                {
                    lAxis = BBVector3.TransformNormal(lAxis, BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * (float)Math.PI / 180.0F));
                }
                lLastDegrees = m_oOrientationOfCutting[0].Value;
                m_oOrientationOfCutting[0] = pDegrees;
            }

            if (pResetPlane)
            {
                SetupPlane();
            }

            // Reports the change in radians, taken between the raw stored values, and only when
            // they differ exactly.
            if (!Object.Equals(lLastDegrees, pDegrees))
            {
                m_oManager.OnCrossSectionUpdated(this, CrossSectionManager.UpdateType.Rotate, lAxis, (pDegrees - lLastDegrees) * (float)Math.PI / 180.0F);
            }
        }

        /// <summary>
        /// Returns the Z-rotation entry for X and Y planes, or the Y-rotation entry for a Z plane,
        /// folded the same way as in GetTilt1.
        /// </summary>
        public float GetTilt2()
        {
            float lTilt = 0;
            if (m_oOrientationOfCutting[2].HasValue)
            {
                lTilt = m_oOrientationOfCutting[2].Value;
            }
            else
            {
                lTilt = m_oOrientationOfCutting[1].Value;
            }
            if (m_bPlaneFlipped)
            {
                if (lTilt >= 180)
                {
                    lTilt -= 180;
                }
                else if (lTilt <= -180)
                {
                    lTilt += 180;
                }
            }
            while (lTilt > 180)
            {
                lTilt -= 180;
            }
            while (lTilt < -180)
            {
                lTilt += 180;
            }
            return lTilt;
        }

        /// <summary>
        /// Clamps to ±180 and stores the value with no flip adjustment; the reported axis is the
        /// fixed unit Z or Y axis of that entry.
        /// </summary>
        public void SetTilt2(float pDegrees, bool pResetPlane = true)
        {
            if (pDegrees > 180.0f)
                pDegrees = 180.0f;
            else if (pDegrees < -180.0f)
                pDegrees = -180.0f;

            BBVector3 lAxis;
            float lLastDegrees;

            if (m_oOrientationOfCutting[2].HasValue)
            {
                lLastDegrees = m_oOrientationOfCutting[2].Value;
                lAxis = BBVector3.UnitZ;
                m_oOrientationOfCutting[2] = pDegrees;
            }
            else
            {
                lLastDegrees = m_oOrientationOfCutting[1].Value;
                lAxis = BBVector3.UnitY;
                m_oOrientationOfCutting[1] = pDegrees;
            }

            if (pResetPlane)
            {
                SetupPlane();
            }

            if (!Object.Equals(lLastDegrees, pDegrees))
            {
                m_oManager.OnCrossSectionUpdated(this, CrossSectionManager.UpdateType.Rotate, lAxis, (pDegrees - lLastDegrees) * (float)Math.PI / 180.0F);
            }
        }

        /// <summary>
        /// Names the axis that GetTilt1 rotates about: Y for an X plane, X otherwise.
        /// </summary>
        public string GetTiltLabel1()
        {
            if (m_oOrientationOfCutting[0].HasValue)
                return Properties.Resources.StrTiltX;
            return Properties.Resources.StrTiltY;
        }

        /// <summary>
        /// Names the axis of GetTilt2: Z for X and Y planes, Y for a Z plane.
        /// </summary>
        public string GetTiltLabel2()
        {
            if (m_oOrientationOfCutting[2].HasValue)
                return Properties.Resources.StrZ;
            return Properties.Resources.StrY;
        }

        /// <summary>
        /// Every change that must reach clipping ends here. The plane passes through the center and
        /// uses the normal from GetNormal.
        /// </summary>
        private void SetupPlane()
        {
            BBVector3 lNormal = GetNormal();
            m_oPlane = new BBPlane(m_oCuttingPlaneCenter, lNormal);

            Invalidate();
        }

        public void ReleaseParts()
        {
            ReleasePlaneParts();
        }

        /// <summary>
        /// Asks the manager to drop all parts stored for this index, which lets BuildParts create
        /// them again.
        /// </summary>
        private void ReleasePlaneParts()
        {
            m_oManager.ReleasePlaneParts(this.m_iIndex);
        }

        /// <summary>
        /// Builds nothing when pParts is null or when no part has a renderer. Otherwise it makes
        /// sure the intersection exists, then creates the plane and border meshes only if no plane
        /// part is stored yet. A change of settings therefore needs ReleaseParts first, as Rebuild
        /// does.
        /// </summary>
        private void BuildParts(SceneNode pParts, bool pMidInteraction = false)
        {
            if (pParts == null)
                return;

            if (pParts.AllParts.Any(p => p.Renderers.Any()))
            {
                BuildIntersectionParts(pParts, pMidInteraction);

                if (m_oManager.GetPart("SECTIONPLANE" + m_iIndex.ToString()) == null)
                {
                    // The stack yields the renderers in reverse order. The mesh is created for the
                    // first renderer popped and is then initialised for each of the rest.
                    System.Collections.Generic.Stack<DradeZa.PDFGraphics3D.Rendering.A3DRenderer> lSceneRendererStack =
                        new System.Collections.Generic.Stack<DradeZa.PDFGraphics3D.Rendering.A3DRenderer>(pParts.Renderers);
                    DradeZa.PDFGraphics3D.Rendering.A3DRenderer lSceneRenderer = lSceneRendererStack.Pop();

                    // Opacity becomes the alpha byte, e.g. 0.35 × 255 = 89.25, which truncates to
                    // 89.
                    BBColor oColor = BBColor.FromArgb((int)(byte)(m_fOpacity * 255.0f), m_oPlaneColor);
                    SceneNode oPartsPlane = null;
                    SceneNode oPartsBorder = null;
                    Part3DMesh.CreatePlaneAndBorder(lSceneRenderer, null, "Plane",
                            pParts.WorldBB.Center, this, (float)pParts.WorldBB.Diameter / 2.0f * m_fSqrt2,
                            new BBColor4(oColor.ToArgb()),
                            new BBColor4(m_oIntersectionColor.ToArgb()),
                            out oPartsPlane, out oPartsBorder);

                    while (lSceneRendererStack.Count > 0)
                    {
                        lSceneRenderer = lSceneRendererStack.Pop();
                        oPartsPlane.InitRenderer(lSceneRenderer);
                        oPartsBorder.InitRenderer(lSceneRenderer);
                    }
                    m_oManager.AddPart("SECTIONPLANE" + m_iIndex.ToString(), oPartsPlane);
                    m_oManager.AddPart("SECTIONPLANE_BORDER" + m_iIndex.ToString(), oPartsBorder);

                    // New meshes take the selection state that the manager kept for this index.
                    oPartsPlane.Selected = m_oManager.GetPlaneWasSelected(m_iIndex);
                }
                // Cleared whenever renderers are present, including when the meshes already
                // existed.
                m_bInvalidated = false;
            }
        }

        public void UpdatePlane()
        {
            SetupPlane();
        }

        /// <summary>
        /// Intersects the scene with the current plane only when no intersection is stored yet.
        /// Caps are left out during an interaction, and this is the only place where
        /// pMidInteraction is used.
        /// </summary>
        private void BuildIntersectionParts(SceneNode pParts, bool pMidInteraction)
        {
            SceneNode lIntersection = m_oManager.GetPart("SECTIONPLANE_INTERSECTION" + m_iIndex.ToString());
            if (lIntersection == null)
            {
                lIntersection = pParts.Intersect(m_oPlane, m_oIntersectionColor, m_bIntersectionVisible, m_bAddSectionCaps && !pMidInteraction);
                // A null result is not stored, so the next build tries the intersection again.
                if (lIntersection != null)
                {
                    m_oManager.AddPart("SECTIONPLANE_INTERSECTION" + m_iIndex.ToString(), lIntersection);
                }
            }
        }

        /// <summary>
        /// Gives the rotation from the mesh's base orientation to the chosen axis, ignoring tilts.
        /// That is a quarter turn about Y for an X plane, a negative quarter turn about X for a Y
        /// plane and none for a Z plane, plus a half turn when flipped. The RotationZ(0) and
        /// RotationY(0) factors are identities. Returns the identity when no entry is null.
        /// </summary>
        public BBMatrix44 GetRootRotationMatrix()
        {
            float lFlipped = m_bPlaneFlipped ? (float)Math.PI : 0.0f;
            BBMatrix44 lMatrix = BBMatrix44.Identity;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lMatrix = BBMatrix44.RotationY(lFlipped + (float)Math.PI / 2.0F) * 
                    BBMatrix44.RotationZ(0);
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(lFlipped - (float)Math.PI / 2.0F) *
                    BBMatrix44.RotationZ(0);
            }
            else if (!m_oOrientationOfCutting[2].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(lFlipped) * 
                    BBMatrix44.RotationY(0);
            }
            return lMatrix;
        }

        /// <summary>
        /// Like GetRootRotationMatrix, but built from the stored angles, so a flip enters through
        /// the 180 degree tilt rather than a separate half turn.
        /// </summary>
        public BBMatrix44 GetRotationMatrix()
        {
            BBMatrix44 lMatrix = BBMatrix44.Identity;
            float lRad = (float)Math.PI / 180.0F;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lMatrix = BBMatrix44.RotationY((float)Math.PI / 2.0F + m_oOrientationOfCutting[1].Value * lRad) *
                    BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * lRad);
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(-(float)Math.PI / 2.0F + m_oOrientationOfCutting[0].Value * lRad) *
                    BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * lRad);
            }
            else if (!m_oOrientationOfCutting[2].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(m_oOrientationOfCutting[0].Value * lRad) *
                    BBMatrix44.RotationY(m_oOrientationOfCutting[1].Value * lRad);
            }
            return lMatrix;
        }

        /// <summary>
        /// Rotates by two given tilts in degrees, about the same axis pair as the current
        /// alignment, without the quarter turn to the base axis.
        /// </summary>
        public BBMatrix44 GetTiltMatrixDegrees(float pTilt1, float pTilt2)
        {
            BBMatrix44 lMatrix = BBMatrix44.Identity;
            float lRad = (float)Math.PI / 180.0F;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lMatrix = BBMatrix44.RotationY(pTilt1 * lRad) *
                    BBMatrix44.RotationZ(pTilt2 * lRad);
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(pTilt1 * lRad) *
                    BBMatrix44.RotationZ(pTilt2 * lRad);
            }
            else if (!m_oOrientationOfCutting[2].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(pTilt1 * lRad) *
                    BBMatrix44.RotationY(pTilt2 * lRad);
            }
            return lMatrix;
        }

        /// <summary>
        /// Radian form of GetTiltMatrixDegrees; SetPlaneNormal uses it to check its computed tilts.
        /// </summary>
        public BBMatrix44 GetTiltMatrixRadians(float pTilt1, float pTilt2)
        {
            BBMatrix44 lMatrix = BBMatrix44.Identity;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lMatrix = BBMatrix44.RotationY(pTilt1) *
                    BBMatrix44.RotationZ(pTilt2);
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(pTilt1) *
                    BBMatrix44.RotationZ(pTilt2);
            }
            else if (!m_oOrientationOfCutting[2].HasValue)
            {
                lMatrix = BBMatrix44.RotationX(pTilt1) *
                    BBMatrix44.RotationY(pTilt2);
            }
            return lMatrix;
        }

        /// <summary>
        /// Starts from the negative base axis and rotates it by the two tilts, so an untilted X
        /// plane returns (-1,0,0) and an untilted Z plane returns (0,0,-1).
        /// </summary>
        public BBVector3 GetNormal()
        {
            BBVector3 lNormal = new BBVector3(-1, 0, 0);
            BBMatrix44 lMatrix = BBMatrix44.Identity;
            float lRad = (float)Math.PI / 180.0F;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lNormal = new BBVector3(-1, 0, 0);
                lMatrix = BBMatrix44.RotationY(m_oOrientationOfCutting[1].Value * lRad) *
                    BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * lRad);
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lNormal = new BBVector3(0, -1, 0);
                lMatrix = BBMatrix44.RotationX(m_oOrientationOfCutting[0].Value * lRad) *
                    BBMatrix44.RotationZ(m_oOrientationOfCutting[2].Value * lRad);
            }
            else if (!m_oOrientationOfCutting[2].HasValue)
            {
                lNormal = new BBVector3(0, 0, -1);
                lMatrix = BBMatrix44.RotationX(m_oOrientationOfCutting[0].Value * lRad) *
                    BBMatrix44.RotationY(m_oOrientationOfCutting[1].Value * lRad);
            }
            // Normalised again to remove rounding left by the matrix transform.
            lNormal = BBVector3.TransformCoordinate(lNormal, lMatrix);
            lNormal.Normalize();
            return lNormal;
        }

        /// <summary>
        /// Only raises the flag; the meshes are remade by Rebuild, not here.
        /// </summary>
        public void Invalidate()
        {
            m_bInvalidated = true;
        }

        /// <summary>
        /// When clipped parts are shown see-through, the clip plane for this index is replaced by
        /// the reversed plane, with both normal and distance negated. This keeps the opposite
        /// half-space, so the parts normally cut away can be drawn. ResetTransparent must follow to
        /// restore normal clipping.
        /// </summary>
        internal void SetupTransparent(DradeZa.PDFGraphics3D.Rendering.A3DRenderer pRenderer)
        {
            if (m_bShowTransparent)
            {
                BBPlane lPlaneMaskOutside = new BBPlane(-m_oPlane.Normal, -m_oPlane.Distance);
                pRenderer.SetClipPlane(m_iIndex, lPlaneMaskOutside);
            }
        }

        internal void ResetTransparent(DradeZa.PDFGraphics3D.Rendering.A3DRenderer pRenderer)
        {
            if (m_bShowTransparent)
            {
                pRenderer.SetClipPlane(m_iIndex, m_oPlane);
            }
        }

        /// <summary>
        /// Draws nothing when disabled. The manager is switched off while drawing and switched on
        /// again at the end. Drawing goes intersection, then border, then the plane surface only if
        /// it is visible. The transformer callback runs last, and only for a selected plane whose
        /// mesh is also selected.
        /// </summary>
        internal void Draw(RenderState3D pRenderState, Action<SectionPlane, RenderState3D> drawCSTransformer)
        {
            if (!m_bEnabled)
                return;
            
            m_oManager.SetEnabled(false);

            SceneNode lIntersection = m_oManager.GetPart("SECTIONPLANE_INTERSECTION" + m_iIndex.ToString());
            if (lIntersection != null)
            {
                lIntersection.DrawParts(0, pRenderState, false);
            }

            SceneNode lBorder = m_oManager.GetPart("SECTIONPLANE_BORDER" + m_iIndex.ToString());
            if (lBorder != null)
            {
                lBorder.DrawParts(0, pRenderState, false);
            }

            SceneNode lMask = m_oManager.GetPart("SECTIONPLANE" + m_iIndex.ToString());
            if (lMask != null && m_bPlaneVisible)
            {
                lMask.DrawParts(0, pRenderState, false);
            }

            if (Selected && lMask != null && lMask.Selected && drawCSTransformer != null)
            {
                drawCSTransformer(this, pRenderState);
            }

            m_oManager.SetEnabled(true);
        }

        internal void DrawIntersectionOnly(RenderState3D pRenderState)
        {
            SceneNode lIntersection = m_oManager.GetPart("SECTIONPLANE_INTERSECTION" + m_iIndex.ToString());
            if (lIntersection != null)
            {
                lIntersection.DrawParts(0, pRenderState, false);
            }
        }

        /// <summary>
        /// Tests a selection ray against the plane. If the ray hits while travelling along the
        /// normal, it is moved to the hit point so later tests start past the plane. If it hits
        /// against the normal, pMaxDistance is lowered to the hit distance measured by pVSR. A miss
        /// while heading against the normal sets pMaxDistance to 0.
        /// </summary>
        internal BBRay CheckRayIntersection(View3DSelectRay pVSR, BBRay pRay, ref double pMaxDistance)
        {
            double lDistance;
            bool lIntersect = pRay.Intersect(m_oPlane, out lDistance);
            if (lIntersect)
            {
                // ignore the plane according to where we look from:
                if (BBVector3.Dot(m_oPlane.Normal, pRay.Direction) >= 0.0)
                {
                    pRay = new BBRay(pRay.Origin + pRay.Direction * lDistance, 
                        pRay.Direction);
                }
                else
                {
                    lDistance = pVSR.GetTotalDistance(pRay.Origin + pRay.Direction * lDistance);
                    if (pMaxDistance > lDistance)
                    {
                        pMaxDistance = lDistance;
                    }
                }
            }
            else
            {
                if (BBVector3.Dot(m_oPlane.Normal, pRay.Direction) < 0.0)
                {
                    pMaxDistance = 0.0;
                }
            }
            return pRay;
        }

        /// <summary>
        /// Unsigned distance from the scene center to the plane center along the normal, assuming a
        /// unit normal. For example, normal (1,0,0), plane center (3,4,0) and scene center at the
        /// origin give 3.
        /// </summary>
        internal static double CalculateOffset(BBVector3 pSectionPlaneNormal, 
            BBVector3 pSectionPlaneCenter, BBVector3 pSceneCenter)
        {
            BBVector3 lToCtrFromCenter = pSectionPlaneCenter - pSceneCenter;
            BBVector3 lMovedDistanceVector = pSectionPlaneNormal *
                BBVector3.Dot(pSectionPlaneNormal, lToCtrFromCenter);
            return lMovedDistanceVector.Length();
        }

        /// <summary>
        /// Gives CalculateOffset a sign from the side the center lies on and scales it to half the
        /// diameter: diameter 10 and offset 3 on the negative side give -60. A zero diameter
        /// divides by zero and gives infinity or NaN.
        /// </summary>
        internal static double CalculateOffsetPercent(BBVector3 pSectionPlaneNormal,
            BBVector3 pSectionPlaneCenter, BBBoundingBox pSceneBB)
        {
            double lMaxOffset = GetMaxOffset(pSceneBB);
            double lOffset = CalculateOffset(pSectionPlaneNormal, pSectionPlaneCenter, pSceneBB.Center);

            double lPercent = lOffset / lMaxOffset;

            if (BBVector3.Dot(pSectionPlaneCenter - pSceneBB.Center, pSectionPlaneNormal) < 0)
            {
                lPercent = -lPercent;
            }

            return lPercent * 100.0f;
        }

        public static double GetMaxOffset(BBBoundingBox pSceneBB)
        {
            return pSceneBB.Diameter / 2;
        }

        public double GetOffset(BBBoundingBox pSceneBB)
        {
            return CalculateOffset(-GetNormal(), m_oCuttingPlaneCenter, pSceneBB.Center);
        }

        public double GetOffsetPercent(BBBoundingBox pSceneBB)
        {
            return CalculateOffsetPercent(-GetNormal(), m_oCuttingPlaneCenter, pSceneBB);
        }

        /// <summary>
        /// Records the percent for pNormal as the clamp reference for SetOffsetPercent and
        /// TranslateCenter, without moving the plane.
        /// </summary>
        public void UpdateOffsetPercent(BBVector3 pNormal, BBBoundingBox pSceneBB)
        {
            float lPercent = (float)CalculateOffsetPercent(pNormal, m_oCuttingPlaneCenter, pSceneBB);
            m_fLastPercent = lPercent;
        }

        /// <summary>
        /// Pulls a plane lying farther than half the diameter back onto that limit, on the same
        /// side. SetCenter does not rebuild m_oPlane, so SetupPlane follows.
        /// </summary>
        public void SnapToMaxOffset(BBBoundingBox pSceneBB)
        {
            float lMax = (float)GetMaxOffset(pSceneBB);
            double lActual = GetOffset(pSceneBB);
            if (lActual > lMax)
            {
                float lSign = (GetOffsetPercent(pSceneBB) < 0) ? -1 : 1;

                // m_oPlane.Normal equals GetNormal, so subtracting it moves along the offset
                // direction, and lSign keeps the side.
                SetCenter(pSceneBB.Center - m_oPlane.Normal * lMax * lSign, pSceneBB, false);
                SetupPlane();
            }
        }

        /// <summary>
        /// Adds a drag translation while keeping its normal part within ±100 percent, and rewrites
        /// pTranslation to what was actually applied. Crossing the limit scales the whole vector:
        /// current 0.8 plus 0.4 gives a factor of (1 - 0.8) / 0.4 = 0.5, which halves the sideways
        /// part too. Beyond the limit, further outward movement loses its normal component but can
        /// still slide. m_oPlane is not rebuilt here.
        /// </summary>
        public void TranslateCenter(ref BBVector3 pTranslation, BBBoundingBox pSceneBB)
        {
            float lBBLen = (float)GetMaxOffset(pSceneBB);

            BBVector3 lNormal = -GetNormal();
            BBVector3 lToCtrFromCenter = pTranslation;
            BBVector3 lMovedDistanceVector = lNormal * BBVector3.Dot(lNormal, lToCtrFromCenter);
            BBVector3 lPerpToNormal = lToCtrFromCenter - lMovedDistanceVector;

            // Fraction of the maximum offset, with a sign from the direction; ±1 matches ±100
            // percent.
            float lPercent = (float)lMovedDistanceVector.Length() / lBBLen;
            if (BBVector3.Dot(lMovedDistanceVector, lNormal) < 0)
            {
                lPercent = -lPercent;
            }
            // Converted back to a fraction so it can be added to lPercent.
            float lCurrentPercent = m_fLastPercent / 100.0f;
            float lNewPercent = lCurrentPercent + lPercent;

            if (lNewPercent > 1)
            {
                if (lCurrentPercent <= 1)
                {
                    lNewPercent = 1;
                    pTranslation = ((lNewPercent - lCurrentPercent) / lPercent) * pTranslation;
                }
                else
                {
                    if (lCurrentPercent < lNewPercent)
                    {
                        pTranslation = pTranslation - lMovedDistanceVector;
                        lNewPercent = lCurrentPercent;
                    }
                }
            }
            // Mirror of the upper bound, for the negative side.
            if (lNewPercent < -1 && lCurrentPercent > lNewPercent)
            {
                if (lCurrentPercent >= -1)
                {
                    lNewPercent = -1;
                    pTranslation = ((lNewPercent - lCurrentPercent) / lPercent) * pTranslation;
                }
                else
                {
                    if (lCurrentPercent > lNewPercent)
                    {
                        pTranslation = pTranslation - lMovedDistanceVector;
                        lNewPercent = lCurrentPercent;
                    }
                }
            }

            m_fLastPercent = lNewPercent * 100.0f;

            m_oCuttingPlaneCenter += pTranslation;
            // Zero moves are not reported.
            if (!BBMath.Equals(pTranslation.Length(), 0))
            {
                m_oManager.OnCrossSectionUpdated(this, CrossSectionManager.UpdateType.Translate,
                    pTranslation.Normalized(), (float)pTranslation.Length());
            }
        }

        /// <summary>
        /// Picks against the plane mesh only; pDistance stays float.MaxValue when no mesh exists.
        /// </summary>
        internal APart3D FindClosestPart(View3DSelectRay pViewSelectRay, out double pDistance)
        {
            pDistance = float.MaxValue;
            SceneNode lMask = m_oManager.GetPart("SECTIONPLANE" + m_iIndex.ToString());
            if (lMask != null)
            {
                return lMask.FindClosestPart(pViewSelectRay, false, out pDistance, null);
            }

            return null;
        }

        /// <summary>
        /// Finds the two tilts that make the plane face pNormal within the current alignment, then
        /// applies them. The second tilt is found first, and the first tilt is then found in the
        /// frame turned by it. If the final check fails, it returns false and changes nothing.
        /// </summary>
        public bool SetPlaneNormal(BBVector3 pNormal)
        {
            float lRad2Deg = (float)(180 / Math.PI);
            BBVector3 lFacingNormal = new BBVector3(-1, 0, 0);
            float lTilt1 = 0;
            float lTilt2 = 0;
            BBVector3 lAxis1 = BBVector3.UnitX;
            BBVector3 lAxis2 = BBVector3.UnitY;
            BBVector3 lAxis3 = BBVector3.UnitZ;
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lFacingNormal = new BBVector3(-1, 0, 0);
                lAxis1 = BBVector3.UnitY;
                lAxis2 = BBVector3.UnitZ;
                lAxis3 = BBVector3.UnitX;
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lFacingNormal = new BBVector3(0, -1, 0);
                lAxis1 = BBVector3.UnitX;
                lAxis2 = BBVector3.UnitZ;
                lAxis3 = BBVector3.UnitY;
            }
            else if (!m_oOrientationOfCutting[2].HasValue)
            {
                lFacingNormal = new BBVector3(0, 0, -1);
                lAxis1 = BBVector3.UnitX;
                lAxis2 = BBVector3.UnitY;
                lAxis3 = BBVector3.UnitZ;
            }

            //Now we rotate this thing in lAxis2 until it is parallel to the screen.

            BBVector3 lNormalOnHorizontalPlane = pNormal - lAxis2 * BBVector3.Dot(pNormal, lAxis2);
            // Skipped when pNormal lies almost along lAxis2, or when its projection already lines
            // up with the facing normal; the second tilt then stays 0.
            if (lNormalOnHorizontalPlane.LengthSquared() > 0.0001)
            {
                lNormalOnHorizontalPlane.Normalize();
                if (Math.Abs(BBVector3.Dot(lNormalOnHorizontalPlane, lFacingNormal)) < 0.999999)
                {
                    // The dot product is clamped to -1..1 so rounding cannot make Acos return NaN,
                    // and the sign of the cross product picks the rotation direction.
                    lTilt2 = (float)Math.Acos(Math.Min(1.0, Math.Max(-1.0, BBVector3.Dot(lNormalOnHorizontalPlane, lAxis3))));
                    if (BBVector3.Dot(BBVector3.Cross(lNormalOnHorizontalPlane, lAxis3), lAxis2) > 0f)
                    {
                        lTilt2 = -lTilt2;
                    }
                }
            }

            //Now that we have lTilt2, we rotate lAxis1 about lAxis2 with lTilt2.
            //Then we rotate the target normal by the same rotation.
            //We apply lTilt1 to this new normal, parallel to the screen, but after lTilt2 is accounted for.

            BBMatrix44 lTilt2Matrix;
            // Builds the rotation about lAxis2: Z for X and Y planes, Y for a Z plane.
            if (!m_oOrientationOfCutting[0].HasValue)
            {
                lTilt2Matrix = BBMatrix44.RotationZ(lTilt2);
            }
            else if (!m_oOrientationOfCutting[1].HasValue)
            {
                lTilt2Matrix = BBMatrix44.RotationZ(lTilt2);
            }
            else
            {
                lTilt2Matrix = BBMatrix44.RotationY(lTilt2);
            }
            BBVector3 lAxis1Rotated = BBVector3.TransformNormal(lAxis1, ref lTilt2Matrix);
            BBVector3 lAxis3Rotated = BBVector3.TransformNormal(lAxis3, ref lTilt2Matrix);
            BBVector3 lFacingNormalRotated = BBVector3.TransformNormal(lFacingNormal, ref lTilt2Matrix);

            //Now we have the rotated normal and rotated directions.  We choose the rotation of the cross section
            //which will make the cross section appear to face us as closely as it can.
            //Note that since we use lAxis1Rotated instead of lAxis1, lTilt2 is applied afterwards, as we were aiming for.

            BBVector3 lNormalOnVerticalPlane = pNormal - lAxis1Rotated * BBVector3.Dot(pNormal, lAxis1Rotated);
            if (lNormalOnVerticalPlane.LengthSquared() > 0.0001)
            {
                float lFacingComponent = (float)BBVector3.Dot(lNormalOnVerticalPlane, lFacingNormalRotated);
                if (Math.Abs(lFacingComponent) < 0.999999)
                {
                    lNormalOnVerticalPlane.Normalize();
                    lTilt1 = (float)Math.Acos(Math.Min(1.0, Math.Max(-1.0, BBVector3.Dot(lNormalOnVerticalPlane, lAxis3Rotated))));
                    if (BBVector3.Dot(BBVector3.Cross(lNormalOnVerticalPlane, lAxis3Rotated), lAxis1Rotated) > 0f)
                    {
                        lTilt1 = -lTilt1;
                    }
                }
                else
                {
                    // When the projection lies along the rotated facing normal, the tilt is a half
                    // turn if it points the same way and zero otherwise.
                    lTilt1 = lFacingComponent > 0 ? (float)Math.PI : 0;
                }
            }

            BBMatrix44 lTiltMatrix = GetTiltMatrixRadians(lTilt1, lTilt2);

            // Accepts the tilts only if the rotated facing normal is the opposite of pNormal
            // within a squared length of 0.001, meaning the negated base normal ends up on
            // pNormal.
            if ((BBVector3.TransformNormal(lFacingNormal, ref lTiltMatrix) + pNormal).LengthSquared() < 0.001)
            {
                // Flipped planes add a half turn to the first tilt, which is wrapped back when it
                // exceeds π.
                if (m_bPlaneFlipped)
                {
                    lTilt1 += (float)Math.PI;
                    if (lTilt1 > Math.PI)
                    {
                        lTilt1 -= 2 * (float)Math.PI;
                    }
                    else if (lTilt2 < -Math.PI)
                    {
                        lTilt1 += 2 * (float)Math.PI;
                    }
                }

                // The second tilt is set first because SetTilt1 derives its reported axis from it.
                // Neither call rebuilds m_oPlane.
                SetTilt2(lTilt2 * lRad2Deg, false);
                SetTilt1(lTilt1 * lRad2Deg, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the center, refreshes the stored percent and notifies the manager, but only when
        /// the center really moves. m_oPlane is not rebuilt here, so UpdatePlane or SetupPlane must
        /// follow for clipping to match.
        /// </summary>
        public void SetCenter(BBVector3 pNewCenter, BBBoundingBox pSceneBB, bool pUpdateTransformer = true)
        {
            BBVector3 lChange = pNewCenter - m_oCuttingPlaneCenter;
            if (!BBMath.Equals(lChange.Length(), 0))
            {
                m_oCuttingPlaneCenter = pNewCenter;

                UpdateOffsetPercent(-GetNormal(), pSceneBB);

                m_oManager.OnCrossSectionUpdated(this, CrossSectionManager.UpdateType.Translate,
                    lChange.Normalized(), (float)lChange.Length());
            }
        }

        /// <summary>
        /// Dropping the stored parts first is what makes BuildParts create a fresh mesh and
        /// intersection for the current plane and settings.
        /// </summary>
        public void Rebuild(SceneNode pParts, bool pMidInteraction = false)
        {
            ReleaseParts();
            BuildParts(pParts, pMidInteraction);
        }

        /// <summary>
        /// Projects the plane mesh's world bounds with pActiveView and returns the distance from
        /// pCenter to the farther corner, or 0 when no plane mesh exists.
        /// </summary>
        internal void GetClippingDistance(BBMatrix44 pActiveView, BBVector3 pCenter, out double pDistance)
        {
            pDistance = 0;
            SceneNode lParent = m_oManager.GetPart("SECTIONPLANE" + m_iIndex.ToString());
            if (lParent == null)
                return;

            BBVector3 lTopLeft, lBottomRight;
            lParent.WorldBB.GetBoundingLimits(pActiveView, out lTopLeft, out lBottomRight);

            pDistance = Math.Max(BBVector3.Distance(lBottomRight, pCenter),
                BBVector3.Distance(lTopLeft, pCenter));
        }

        /// <summary>
        /// Makes a snapshot for storage. Colors go through the getters, so a hidden plane or
        /// intersection is written as Transparent, which the CrossSection3D constructor reads back
        /// as hidden.
        /// </summary>
        internal CrossSection3D BuildCrossSection3D()
        {
            CrossSection3D lCS3D = new CrossSection3D(m_oCuttingPlaneCenter, m_oOrientationOfCutting, m_iIndex);
            lCS3D.SetOpacityPercent(m_fOpacity);
            lCS3D.SetPlaneColor(GetPlaneColor());
            lCS3D.SetIntersectionColor(GetIntersectionColor());
            lCS3D.SetShowClippedAsTransparent(m_bShowTransparent);
            lCS3D.SetIgnorSelectedParts(m_bIgnoreSelected);
            lCS3D.SetAddSectionCaps(m_bAddSectionCaps);
            return lCS3D;
        }

        /// <summary>
        /// Uses the same manager call as ReleaseParts, so the plane and border are released along
        /// with the intersection.
        /// </summary>
        public void ReleaseIntersectionParts()
        {
            m_oManager.ReleasePlaneParts(this.m_iIndex);
        }

        public bool IsInvalidated
        {
            get { return m_bInvalidated; }
        }

        public BBPlane Plane
        {
            get { return m_oPlane; }
        }

        public BBVector3 Center
        {
            get { return m_oCuttingPlaneCenter; }
        }

        public int Index
        {
            get { return m_iIndex; }
        }

        /// <summary>
        /// Draw does nothing while this is false.
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        public bool Selected
        {
            get
            {
                return m_bSelected;
            }
            // Deselecting also asks the manager to deselect this index on every device; selecting
            // only sets the flag.
            set
            {
                m_bSelected = value;
                if (!value)
                {
                    m_oManager.DeselectCrossSectionMeshAcrossDevices(m_iIndex);
                }
            }
        }
    }
}
