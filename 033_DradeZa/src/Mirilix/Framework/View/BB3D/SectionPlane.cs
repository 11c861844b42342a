using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX;
using DradeZa.PDFGraphics3D;
using Mirilix.Framework.View.BB3D.Renderers;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Mirilix.UI;
using DradeZa;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Document;
using Mirilix.Framework;

namespace Mirilix.Framework.View.BB3D
{
    /// <summary>
    /// Manages a plane that slices through a model in the 3D view to provide a cross-sectioned view of the model.
    /// </summary>
    public class SectionPlane
    {
        #region Constants

        /// <summary>
        /// Names which value SetPlaneOffset reports to Redline.Core.SetCrossSectionValue; the
        /// current choice lives in CrossSectionValueBeingModified and is changed only by
        /// SetPlaneBeingModified.
        /// </summary>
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
        /// Base orientations; each value maps to one null slot of fRotation plus a flip flag,
        /// written by SetPlaneAlignment and read back by GetPlaneAlignment.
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

        /// <summary>
        /// Plane used for clipping, intersection and hit tests; it is assigned only by
        /// RecalculatePlane and Copy, so it lags behind fCenter and fRotation until
        /// RecalculatePlane runs.
        /// </summary>
        private BBPlane fPlane;
        private BBVector3 fCenter;
        /// <summary>
        /// Exactly one slot is null under every assignment in this class, and it marks the axis the
        /// plane faces: null at 0 means an X plane tilted by slots 1 (about Y) and 2 (about Z),
        /// null at 1 a Y plane tilted by slots 0 (about X) and 2 (about Z), null at 2 a Z plane
        /// tilted by slots 0 (about X) and 1 (about Y). Values are degrees.
        /// </summary>
        private float?[] fRotation;
        /// <summary>
        /// Set together with a stored 180 tilt in SetPlaneAlignment; the rotation X getter and
        /// setter use it to hide that 180 from the user-facing angle, and GetRootRotationMatrix
        /// turns it into a half turn.
        /// </summary>
        private bool fFlipped;
        /// <summary>
        /// Fraction from 0 to 1 that SetPlane uses directly as the alpha of the plane colour; the
        /// UI reads and writes it as a percent.
        /// </summary>
        private float fTransparency = 0.5f;
        /// <summary>
        /// Whether the plane surface is drawn; when off, GetPlaneColor and SaveValues report
        /// Color.Transparent. The private constructor sets it to true, overriding this initializer.
        /// </summary>
        private bool fTransparencyShading = false;
        private Color fPlaneColor = Color.White;
        /// <summary>
        /// Whether the border is drawn; when off, GetBorderColor and SaveValues report
        /// Color.Transparent.
        /// </summary>
        private bool fBorder = false;
        private Color fBorderColor = Color.LightGreen;
        /// <summary>
        /// Only stored, read back and saved in this class; nothing here draws differently from it.
        /// </summary>
        private bool fBorderHidden = false;
        /// <summary>
        /// Gates SetRendererCutPlane and SetRendererCutPlaneToFlip only; SetClipPlanes passes
        /// fPlane to renderers whatever its value.
        /// </summary>
        private bool fClipModel;
        /// <summary>
        /// Passed to the part's Intersect call when the intersection mesh is built, unless
        /// interactions are being skipped.
        /// </summary>
        private bool fDisplayIntersection;
        private bool fEnabled = true;
        private bool fSelected = false;
        /// <summary>
        /// Tells Redline.Core which value each recorded offset belongs to.
        /// </summary>
        private SectionPlane.CrossSectionValueID CrossSectionValueBeingModified = CrossSectionValueID.CrossSection;
        /// <summary>
        /// Drag handles for this plane; null until CreateTransformer runs, and reset to null
        /// wherever the orientation or parts are released, so every use checks for null first.
        /// </summary>
        private CrossSectionTransformer fPlaneHandlesTransformer;
        private CrossSectionManager fCrossSectionManager;
        /// <summary>
        /// Suffix of every manager cache key and the slot number passed to each renderer's
        /// SetClipPlane, so two planes with the same index would share both.
        /// </summary>
        private int fIndex;
        /// <summary>
        /// Offset as a percent of half the model's bounding diagonal; SnapToPoint can leave it
        /// outside ±100, and the clamps in SetPlaneOffset and ProjectTranslation then hold it there
        /// rather than letting it move further out.
        /// </summary>
        private float fCurrentOffset;

        #endregion

        #region Properties

        public BBPlane Plane
        {
            get
            {
                return fPlane;
            }
        }

        public BBVector3 Center
        {
            get { return fCenter; }
        }

        public bool Enabled
        {
            get { return fEnabled; }
            set { fEnabled = value; }
        }

        /// <summary>
        /// Deselecting asks the manager to release this index's transformer; selecting only sets
        /// the flag, and the handles are created later when SetPlane finds both this flag and the
        /// plane mesh selected.
        /// </summary>
        public bool Selected
        {
            get { return fSelected; }
            set
            {
                fSelected = value;
                if (!value)
                {
                    fCrossSectionManager.ReleaseTransformer(fIndex);
                }
            }
        }

        public int Index
        {
            get { return fIndex; }
        }

        #endregion

        #region // Constructors //

        /// <summary>
        /// Scales the plane mesh's half-size in SetPlane relative to half the part's bounding
        /// diameter.
        /// </summary>
        private float _sqrt2 = (float)Math.Sqrt(2);

        /// <summary>
        /// Shared defaults for all constructors; it sets the rotation to {0, 0, null}, a Z-facing
        /// plane, leaves fPlane unset and raises no dirty flag, so the public constructors finish
        /// by calling RecalculatePlane.
        /// </summary>
        private SectionPlane(CrossSectionManager pManager, int pIndex)
        {
            this.fFlipped = false;

            fCrossSectionManager = pManager;
            this.fCenter = BBVector3.Zero;

            this.fRotation = new float?[3] { 0f, 0f, null };
            this.fPlaneHandlesTransformer = null;

            this.fIndex = pIndex;
            this.fTransparency = 0.5f;
            this.fTransparencyShading = true;
            this.fPlaneColor = Color.White;
            this.fBorder = false;
            this.fBorderColor = Color.LightGreen;
            this.fBorderHidden = false;
            this.fClipModel = false;
            this.fDisplayIntersection = false;
            this.CrossSectionValueBeingModified = SectionPlane.CrossSectionValueID.CrossSection;
        }

        /// <summary>
        /// Creates a Z-facing plane through the centre of pPartGroup, or through the origin when it
        /// is null, with a 35% light blue surface and a red border.
        /// </summary>
        public SectionPlane(CrossSectionManager pManager, APart3D pPartGroup, int pIndex) :
            this(pManager, pIndex)
        {
            if (pPartGroup != null)
            {
                this.fCenter = pPartGroup.Center;
            }
            this.fTransparency = 0.35f;
            this.fPlaneColor = Color.FromArgb(191, 219, 255); // Hard coded blue plane color
            this.fBorder = true;
            this.fBorderColor = Color.Red;

            RecalculatePlane();
        }

        /// <summary>
        /// Restores a plane from a stored definition; a Transparent plane or border colour switches
        /// that element off, matching how SaveValues writes switched-off colours.
        /// </summary>
        public SectionPlane(CrossSectionManager pManager, CrossSection3D pCSDef, int pIndex) :
            this(pManager, pIndex)
        {
            this.fCenter = pCSDef.Center;
            // A new array is built from the three indexed values, so later tilt changes do not
            // write into the definition.
            this.fRotation = new float?[] { pCSDef[0], pCSDef[1], pCSDef[2] };
            this.fFlipped = pCSDef.PlaneFlipped;
            this.fTransparency = pCSDef.Transparency;
            this.fPlaneColor = pCSDef.PlaneColor;
            this.fTransparencyShading = (this.fPlaneColor != Color.Transparent);
            this.fBorderColor = pCSDef.BorderColor;
            this.fBorder = (this.fBorderColor != Color.Transparent);
            this.fClipModel = pCSDef.ClipObjects;
            this.fBorderHidden = pCSDef.BorderHidden;
            this.fDisplayIntersection = pCSDef.DisplayIntersection;

            RecalculatePlane();
        }

        /// <summary>
        /// Copies state from a previously defined section definition, useful for undo functionality
        /// </summary>
        /// <returns></returns>
        internal SectionPlane Copy(CrossSectionManager pNewManager)
        {
            SectionPlane aPlane = new SectionPlane(pNewManager, this.fIndex);
            aPlane.fCenter = this.fCenter;
            aPlane.fCurrentOffset = this.fCurrentOffset;
            aPlane.fRotation = new float?[3] { this.fRotation[0], this.fRotation[1], this.fRotation[2] };
            aPlane.fFlipped = this.fFlipped;
            aPlane.fTransparency = this.fTransparency;
            aPlane.fTransparencyShading = this.fTransparencyShading;
            aPlane.fPlaneColor = this.fPlaneColor;
            aPlane.fBorder = this.fBorder;
            aPlane.fBorderColor = this.fBorderColor;
            aPlane.fPlane = this.fPlane;
            aPlane.fClipModel = this.fClipModel;
            aPlane.fBorderHidden = this.fBorderHidden;
            aPlane.fDisplayIntersection = this.fDisplayIntersection;
            aPlane.fEnabled = this.fEnabled;
            aPlane.CrossSectionValueBeingModified = this.CrossSectionValueBeingModified;
            aPlane.fPlaneHandlesTransformer = null;
            return aPlane;
        }

        /// <summary>
        /// Gets the color of the plane. This color will take into account whether or not transparency shading is enabled. 
        /// If it is enabled, the color will be transparent.
        /// </summary>
        /// <returns>Color plane.</returns>
        internal Color GetPlaneColor()
        {
            if (this.fTransparencyShading)
            {
                return this.fPlaneColor;
            }
            else
            {
                return Color.Transparent;
            }
        }
        /// <summary>
        /// Transparent only switches shading off and keeps the stored colour, so choosing a colour
        /// again restores the surface. Any other colour switches shading on, and only a changed
        /// colour marks the plane dirty, drops the handles and reapplies the plane to pModel;
        /// otherwise pModel is not used.
        /// </summary>
        internal void SetPlaneColor(APart3D pModel, Color pColor)
        {
            if (pColor == Color.Transparent)
            {
                this.fTransparencyShading = false;
            }
            else
            {
                this.fTransparencyShading = true;
                if (pColor != this.fPlaneColor)
                {
                    this.fPlaneColor = pColor;
                    this.ReleaseParts();
                    this.SetClipPlanes(pModel, false);
                }
            }
        }
        /// <summary>
        /// Returns Transparent while the border is off, the same marker SaveValues stores and the
        /// loading constructor reads.
        /// </summary>
        internal Color GetBorderColor()
        {
            if (this.fBorder)
            {
                return this.fBorderColor;
            }
            else
            {
                return Color.Transparent;
            }
        }
        /// <summary>
        /// Same pattern as SetPlaneColor, applied to fBorder and fBorderColor: Transparent only
        /// turns the border off, and a new colour rebuilds through ReleaseParts and SetClipPlanes.
        /// </summary>
        internal void SetBorderColor(APart3D pModel, Color pColor)
        {
            if (pColor == Color.Transparent)
            {
                this.fBorder = false;
            }
            else
            {
                this.fBorder = true;
                if (pColor != this.fBorderColor)
                {
                    this.fBorderColor = pColor;
                    this.ReleaseParts();
                    this.SetClipPlanes(pModel, false);
                }

            }
        }

        /// <summary>
        /// Converts the stored fraction to a percent, e.g. 0.35 gives 35.
        /// </summary>
        internal float GetTransparency()
        {
            return this.fTransparency * 100;
        }
        /// <summary>
        /// The percent is clamped to 0..100 before it is stored as a fraction, so 150 becomes 1.0
        /// and -5 becomes 0.
        /// </summary>
        internal void SetTransparency(APart3D pModel, float pPercent)
        {
            if (pPercent > 100)
            {
                pPercent = 100;
            }
            else if (pPercent < 0)
            {
                pPercent = 0;
            }
            this.fTransparency = pPercent / 100;
            // Unlike the colour setters, this path disposes the cached plane mesh itself and flags
            // its string key with the manager before reapplying the plane, and it does so even
            // when the value has not changed.
            APart3D aPlaneIntersection = fCrossSectionManager.GetInteraction("SECTIONPLANE" + this.fIndex);
            if (aPlaneIntersection != null)
            {
                aPlaneIntersection.Dispose();
            }
            fCrossSectionManager.SetDirtyFlag("SECTIONPLANE" + this.fIndex);
            this.SetClipPlanes(pModel, false);
        }

        internal bool GetPlaneBorderHidden()
        {
            return this.fBorderHidden;
        }
        /// <summary>
        /// The argument is stored as the hidden flag exactly as passed; nothing is redrawn or
        /// rebuilt here.
        /// </summary>
        internal void SetPlaneBorderHidden(bool pVisible)
        {
            this.fBorderHidden = pVisible;
        }

        internal bool GetCutEnabled()
        {
            return this.fClipModel;
        }
        /// <summary>
        /// Only changes the flag read by SetRendererCutPlane and SetRendererCutPlaneToFlip; no
        /// renderer is updated by this call.
        /// </summary>
        internal void SetCutEnabled(bool pEnable)
        {
            this.fClipModel = pEnable;
        }

        internal bool GetPlaneIntersection()
        {
            return this.fDisplayIntersection;
        }
        /// <summary>
        /// Unlike the other flag setters, this one notifies the manager by index straight away.
        /// </summary>
        internal void SetPlaneIntersection(bool pShow)
        {
            this.fDisplayIntersection = pShow;
            fCrossSectionManager.SetPlaneIntersection(fIndex);
        }

        /// <summary>
        /// Gets the current alignment of the plane. In particular, if the plane is set to YZ (relative to the model) or the flip state.
        /// </summary>
        /// <returns>One of PlaneAlignment.</returns>
        internal PlaneAlignment GetPlaneAlignment()
        {
            // The first null slot of fRotation, checked in X, Y, Z order, chooses the axis and
            // fFlipped chooses the flipped variant; the tilt values themselves are ignored.
            if (!this.fRotation[0].HasValue)
            {
                if (!this.fFlipped)
                {
                    return PlaneAlignment.XPlane;
                }
                else
                {
                    return PlaneAlignment.XPlaneFlipped;
                }
            }
            if (!this.fRotation[1].HasValue)
            {
                if (!this.fFlipped)
                {
                    return PlaneAlignment.YPlane;
                }
                else
                {
                    return PlaneAlignment.YPlaneFlipped;
                }
            }
            if (!this.fFlipped)
            {
                return PlaneAlignment.ZPlane;
            }
            else
            {
                return PlaneAlignment.ZPlaneFlipped;
            }
        }
        internal void SetPlaneAlignment(APart3D pModel, PlaneAlignment pAlign)
        {
            // Uses the model's centre as the new plane centre.
            this.SetPlaneAlignment(pModel, pAlign, pModel.Center);
        }
        internal void SetPlaneAlignment(APart3D pModel, PlaneAlignment pAlign, BBVector3 pCenter)
        {
            // Moves the centre first and discards the handles, so that SetPlane can build new ones
            // for the new orientation while the plane is selected.
            this.fCenter = pCenter;
            if (fPlaneHandlesTransformer != null)
            {
                fPlaneHandlesTransformer.Invalidate();
            }
            fPlaneHandlesTransformer = null;

            switch (pAlign)
            {
                // Each flipped case stores 180 in the first tilt slot, which turns the base normal
                // around; e.g. XPlaneFlipped rotates (-1,0,0) by 180 degrees about Y to (1,0,0).
                // Every other tilt is reset to 0.
                case PlaneAlignment.XPlaneFlipped:
                    this.fRotation[0] = null;
                    this.fRotation[1] = 180;
                    this.fRotation[2] = 0;
                    this.fFlipped = true;
                    break;
                case PlaneAlignment.XPlane:
                    this.fRotation[0] = null;
                    this.fRotation[1] = 0;
                    this.fRotation[2] = 0;
                    this.fFlipped = false;
                    break;
                case PlaneAlignment.YPlaneFlipped:
                    this.fRotation[0] = 180;
                    this.fRotation[1] = null;
                    this.fRotation[2] = 0;
                    this.fFlipped = true;
                    break;
                case PlaneAlignment.YPlane:
                    this.fRotation[0] = 0;
                    this.fRotation[1] = null;
                    this.fRotation[2] = 0;
                    this.fFlipped = false;
                    break;
                case PlaneAlignment.ZPlaneFlipped:
                    this.fRotation[0] = 180;
                    this.fRotation[1] = 0;
                    this.fRotation[2] = null;
                    this.fFlipped = true;
                    break;
                case PlaneAlignment.ZPlane:
                    this.fRotation[0] = 0;
                    this.fRotation[1] = 0;
                    this.fRotation[2] = null;
                    this.fFlipped = false;
                    break;
            }
            // fPlane must be rebuilt before SetClipPlanes, which hands fPlane to the renderers.
            this.RecalculatePlane();
            this.SetClipPlanes(pModel, false);
        }
        internal void SetPlaneBeingModified(SectionPlane.CrossSectionValueID pValue)
        {
            this.CrossSectionValueBeingModified = pValue;
        }
        /// <summary>
        /// Records an offset and reports it without moving the plane; SnapToPoint and
        /// ProjectTranslation call it after they have set the centre themselves.
        /// </summary>
        private void SetPlaneOffset(float pOffset)
        {
            Redline.Core.SetCrossSectionValue(this.CrossSectionValueBeingModified, pOffset);
            this.fCurrentOffset = pOffset;
        }
        /// <summary>
        /// Moves the centre along the plane normal to pOffset percent of half the model's bounding
        /// diagonal, keeping its position within the plane.
        /// </summary>
        internal void SetPlaneOffset(List<APart3D> pModel, float pOffset)
        {
            // An empty list is ignored; only the first part supplies the centre and bounds, but
            // every part in the list gets the new clip plane.
            if (pModel.Count == 0)
            {
                return;
            }
            APart3D aModel = pModel[0];
            float aCurrentOffset = this.fCurrentOffset;

            // Clamp rule: if the current offset is already beyond ±100, it may not move further
            // out, but any other request is clamped to ±100. With a current offset of 120, a
            // request for 130 stays at 120 and a request for 110 becomes 100; with 50, a request
            // for 130 becomes 100.
            if (aCurrentOffset > 100 && pOffset > aCurrentOffset)
            {
                pOffset = aCurrentOffset;
            }
            else if (aCurrentOffset < -100 & pOffset < aCurrentOffset)
            {
                pOffset = aCurrentOffset;
            }
            else if (pOffset > 100)
            {
                pOffset = 100;
            }
            else if (pOffset < -100)
            {
                pOffset = -100;
            }

            BBVector3 minBound, maxBound;
            BBVector3 aCenterOriginal = aModel.Center;
            aModel.GetBoundingLimits(out minBound, out maxBound);
            // One percent of half the bounding diagonal; a diagonal of 10 gives 0.05 per percent.
            double aOffsetLength = BBVector3.Distance(maxBound, minBound) / 2 / 100;
            // The negated normal is the positive offset direction, the same direction
            // GetPlaneDisplacement, GetModelSize and SetPositionedCenter use.
            BBVector3 aPlaneNormal = -this.GetNormal();
            BBVector3 aCenterToPlane = this.fCenter - aCenterOriginal;
            // Removes the normal component of the centre-to-plane vector, keeping only the part
            // that lies within the plane.
            BBVector3 aCenterOnNormal = aCenterToPlane - aPlaneNormal * BBVector3.Dot(aPlaneNormal, aCenterToPlane);

            BBVector3 aPreviousCenter = this.fCenter;
            // With a unit of 0.05 and an offset of 40, the centre ends 2 units from the model
            // centre along the negated normal, plus the kept in-plane displacement.
            this.fCenter = aCenterOriginal + aCenterOnNormal + aPlaneNormal * pOffset * aOffsetLength;
            if (fPlaneHandlesTransformer != null)
            {
                // The handles are moved by the same change of centre, so they follow the plane
                // without being rebuilt.
                fPlaneHandlesTransformer.TranslateLocal(this.fCenter - aPreviousCenter);
            }
            this.SetPlaneOffset(pOffset);
            this.RecalculatePlane();
            this.SetClipPlanes(pModel, false);
        }
        /// <summary>
        /// Reads the first tilt: slot 1 for an X plane, otherwise slot 0. On a flipped plane the
        /// stored 180 is removed, so 210 reads as 30 and -200 as -20.
        /// </summary>
        internal float GetPlaneRotationX()
        {
            float iRotation = 0;
            if (!this.fRotation[0].HasValue)
            {
                iRotation = this.fRotation[1].Value;
            }
            else
            {
                iRotation = this.fRotation[0].Value;
            }

            if (this.fFlipped)
            {
                if (iRotation >= 180)
                {
                    iRotation = iRotation - 180;
                }
                else if (iRotation <= -180)
                {
                    iRotation = iRotation + 180;
                }
            }
            // These loops step by 180, bringing a value such as 190 down to 10.
            while (iRotation > 180) { iRotation = iRotation - 180; }
            while (iRotation < -180) { iRotation = iRotation + 180; }
            return iRotation;
        }
        /// <summary>
        /// The inverse of GetPlaneRotationX: the angle is clamped to ±180 and, on a flipped plane,
        /// pushed 180 further from zero, so 30 is stored as 210 and -30 as -210.
        /// </summary>
        internal void SetPlaneRotationX(List<APart3D> pModel, float pRotation, bool pRotateLocal = true)
        {
            if (pRotation > 180)
            {
                pRotation = 180;
            }
            else if (pRotation < -180)
            {
                pRotation = -180;
            }

            if (this.fFlipped)
            {
                if (pRotation < 0)
                {
                    pRotation = pRotation - 180;
                }
                else
                {
                    pRotation = pRotation + 180;
                }
            }
            BBVector3 anAxis;
            float anOldRotation;

            // An X plane stores into slot 1 and rotates about Y turned by its Z tilt; other planes
            // store into slot 0 and rotate about X turned by the Y tilt if it exists, otherwise by
            // the Z tilt.
            if (!this.fRotation[0].HasValue)
            {
                anAxis = BBVector3.UnitY;
                anAxis = BBVector3.TransformNormal(anAxis, BBMatrix44.RotationZ(this.fRotation[2].Value * (float)Math.PI / 180));
                anOldRotation = this.fRotation[1].Value;
                this.fRotation[1] = pRotation;
            }
            else
            {
                anAxis = BBVector3.UnitX;
                if (this.fRotation[1].HasValue)
                {
                    anAxis = BBVector3.TransformNormal(anAxis, BBMatrix44.RotationY((this.fRotation[1].Value * (float)Math.PI / 180)));
                }
                else
                {
                    anAxis = BBVector3.TransformNormal(anAxis, BBMatrix44.RotationZ((this.fRotation[2].Value * (float)Math.PI / 180)));
                }
                anOldRotation = this.fRotation[0].Value;
                this.fRotation[0] = pRotation;
            }
            // With pRotateLocal false only the array changes: fPlane, clip planes and handles are
            // left alone and pModel is not used, which is how SetPlaneNormal can pass null.
            if (pRotateLocal)
            {
                this.RecalculatePlane();
                this.SetClipPlanes(pModel, false);
                if (fPlaneHandlesTransformer != null)
                {
                    // Rotates the handles by the change in radians; going from 10 to 40 degrees
                    // turns them by π/6.
                    fPlaneHandlesTransformer.RotateLocal(anAxis, (pRotation - anOldRotation) * (float)Math.PI / 180);
                }
            }

        }

        /// <summary>
        /// Reads the second tilt: slot 2 unless it is null, so a Z plane reports slot 1. The flip
        /// adjustment matches GetPlaneRotationX, though SetPlaneRotationY never adds a flip offset.
        /// </summary>
        internal float GetPlaneRotationY()
        {
            float iRotation = 0;
            if (this.fRotation[2].HasValue)
            {
                iRotation = this.fRotation[2].Value;
            }
            else
            {
                iRotation = this.fRotation[1].Value;
            }
            if (this.fFlipped)
            {
                if (iRotation >= 180)
                {
                    iRotation = iRotation - 180;
                }
                else if (iRotation <= -180)
                {
                    iRotation = iRotation + 180;
                }
            }
            while (iRotation > 180) { iRotation = iRotation - 180; }
            while (iRotation < -180) { iRotation = iRotation + 180; }
            return iRotation;
        }
        /// <summary>
        /// Clamps to ±180 and writes slot 2, rotating the handles about Z, or for a Z plane slot 1,
        /// rotating about Y; no flip offset is applied here.
        /// </summary>
        internal void SetPlaneRotationY(List<APart3D> pModel, float pRotation, bool pRotateLocal = true)
        {
            if (pRotation > 180)
            {
                pRotation = 180;
            }
            else if (pRotation < -180)
            {
                pRotation = -180;
            }

            BBVector3 anAxis;
            float iOldRotation;
            if (this.fRotation[2].HasValue)
            {
                iOldRotation = this.fRotation[2].Value;
                anAxis = BBVector3.UnitZ;
                this.fRotation[2] = pRotation;
            }
            else
            {
                iOldRotation = this.fRotation[1].Value;
                anAxis = BBVector3.UnitY;
                this.fRotation[1] = pRotation;
            }
            if (pRotateLocal)
            {
                this.RecalculatePlane();
                this.SetClipPlanes(pModel, false);
                if (fPlaneHandlesTransformer != null)
                {
                    fPlaneHandlesTransformer.RotateLocal(anAxis, (pRotation - iOldRotation) * (float)Math.PI / 180);
                }
            }
        }
        /// <summary>
        /// The label follows the slot GetPlaneRotationX reads: planes that use slot 0 get StrTiltX,
        /// an X plane, which uses slot 1, gets StrTiltY.
        /// </summary>
        internal string GetRotationXName()
        {
            if (this.fRotation[0].HasValue)
            {
                return Properties.Resources.StrTiltX;
            }
            else
            {
                return Properties.Resources.StrTiltY;
            }

        }
        /// <summary>
        /// The label follows the slot GetPlaneRotationY reads: StrZ for slot 2 and StrY when a Z
        /// plane uses slot 1.
        /// </summary>
        internal string GetRotationYName()
        {
            if (this.fRotation[2].HasValue)
            {
                return Properties.Resources.StrZ;
            }
            else
            {
                return Properties.Resources.StrY;
            }

        }
        /// <summary>
        /// Calculates the plane defining the cross-section using the tilt value and the position located 
        /// at the origin.
        /// </summary>
        private void RecalculatePlane()
        {
            // The plane passes through fCenter with the normal from the current tilts; the dirty
            // flag for this index is then raised with the manager.
            BBVector3 aNormal = this.GetNormal();
            this.fPlane = new BBPlane(this.fCenter, aNormal);
            this.ReleasePlaneParts();
        }
        /// <summary>
        /// Resets all rendering cache related to the section plane so they are regenerated when needed.
        /// </summary>
        public void ReleaseParts()
        {
            this.ReleasePlaneParts();
            this.ReleaseTransformer();
        }
        private void ReleasePlaneParts()
        {
            fCrossSectionManager.SetDirtyFlag(fIndex);
        }
        /// <summary>
        /// Invalidates the handles before dropping them; CreateTransformer makes a new one the next
        /// time SetPlane finds the plane selected.
        /// </summary>
        public void ReleaseTransformer()
        {
            if (fPlaneHandlesTransformer != null)
            {
                fPlaneHandlesTransformer.Invalidate();
            }
            fPlaneHandlesTransformer = null;
        }
        /// <summary>
        /// Ensures the intersection mesh and the plane and border meshes exist in the manager's
        /// cache, building each one only when its key is missing, and creates handles when needed.
        /// A null part does nothing.
        /// </summary>
        private void SetPlane(APart3D pPart, bool pSkipInteraction = false)
        {
            if (pPart != null)
            {
                this.SetPlaneIntersection(pPart, pSkipInteraction);
                APart3D aPlaneInteraction = fCrossSectionManager.GetInteraction("SECTIONPLANE" + fIndex);
                if (aPlaneInteraction == null)
                {
                    // The stack pops renderers in reverse order, so the last renderer creates the
                    // meshes and the rest are initialised afterwards; the part must have at least
                    // one renderer or Pop throws.
                    Stack<A3DRenderer> anActiveRenderers = new Stack<A3DRenderer>(pPart.Renderers);
                    A3DRenderer aRenderer = anActiveRenderers.Pop();
                    // The transparency fraction becomes the alpha byte; 0.35 gives 89 of 255.
                    Color aPlaneColor = Color.FromArgb((byte)(this.fTransparency * 255), this.fPlaneColor);
                    Part3DMesh aPlaneMesh = null;
                    Part3DLines aBorderMesh = null;

                    // Half-size is half the bounding diameter times √2; a diameter of 10 gives
                    // about 7.07.
                    Part3DMesh.CreatePlaneWithBorder(aRenderer, null, "Plane", pPart.Center, this,
                        ((float)pPart.BoundingDiameter) / 2 * _sqrt2, aPlaneColor, this.fBorderColor,
                        out aPlaneMesh, out aBorderMesh);

                    while (anActiveRenderers.Count > 0)
                    {
                        aRenderer = anActiveRenderers.Pop();
                        aPlaneMesh.InitRenderer(aRenderer);
                        aBorderMesh.InitRenderer(aRenderer);
                    }

                    fCrossSectionManager.SetInteraction("SECTIONPLANE" + fIndex, aPlaneMesh);
                    fCrossSectionManager.SetInteraction("SECTIONPLANE_BORDER" + fIndex, aBorderMesh);
                    // The new mesh takes its selection state from the manager, since the cached
                    // mesh holds the selection that the handle check reads.
                    aPlaneMesh.Selected = fCrossSectionManager.GetSelected(fIndex);
                    aPlaneInteraction = aPlaneMesh;
                }
                // Handles appear only when this plane and its mesh are both selected;
                // CreateTransformer keeps an existing transformer and only swaps its renderer.
                if (this.Selected && aPlaneInteraction.Selected)
                {
                    this.CreateTransformer(fCrossSectionManager.RenderState.Renderer, pPart, CrossSectionTransformer.Mode.Plane);
                }
            }
        }
        /// <summary>
        /// The intersection is cached per index and built only when missing; the display flag
        /// passed to Intersect is false while interactions are skipped. A null result is not
        /// cached, so it is tried again on each call.
        /// </summary>
        private void SetPlaneIntersection(APart3D pPart, bool pSkipInteractions)
        {
            APart3D aPlaneIntersection = fCrossSectionManager.GetInteraction("SECTIONPLANE_INTERSECTION" + fIndex);
            if (aPlaneIntersection == null)
            {
                aPlaneIntersection = pPart.Intersect(fPlane, this.fBorderColor, this.fBorder, this.fDisplayIntersection && !pSkipInteractions);
                if (aPlaneIntersection != null)
                {
                    fCrossSectionManager.SetInteraction("SECTIONPLANE_INTERSECTION" + fIndex, aPlaneIntersection);
                }
            }
        }
        /// <summary>
        /// The transformer is created once; later calls only move it to a different renderer
        /// instance, and pParts and pMode are then ignored.
        /// </summary>
        public void CreateTransformer(A3DRenderer pRenderer, APart3D pParts, CrossSectionTransformer.Mode pMode)
        {
            if (fPlaneHandlesTransformer == null)
            {
                fPlaneHandlesTransformer = new CrossSectionTransformer(pRenderer, pParts, this, pMode);
            }
            else if (!ReferenceEquals(fPlaneHandlesTransformer.Renderer, pRenderer))
            {
                fPlaneHandlesTransformer.SetRenderer(pRenderer.Factory);
            }
        }
        /// <summary>
        /// Orientation of the plane's base axis without its tilts: a quarter turn about Y for X
        /// planes, a negative quarter turn about X for Y planes, none for Z planes, plus π when
        /// flipped. The RotationZ(0) and RotationY(0) factors are identity, and Identity is
        /// returned if no slot is null.
        /// </summary>
        public BBMatrix44 GetRootRotationMatrix()
        {
            float iFlipValue = this.fFlipped ? (float)Math.PI : 0;
            BBMatrix44 aMatrix = BBMatrix44.Identity;
            if (!this.fRotation[0].HasValue)
            {
                aMatrix = BBMatrix44.RotationY(iFlipValue + (float)(Math.PI / 2)) * BBMatrix44.RotationZ(0);
            }
            else if (!this.fRotation[1].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(iFlipValue - (float)(Math.PI / 2)) * BBMatrix44.RotationZ(0);
            }
            else if (!this.fRotation[2].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(iFlipValue) * BBMatrix44.RotationY(0);
            }
            return aMatrix;
        }
        /// <summary>
        /// Like GetRootRotationMatrix but with the stored tilts added to the quarter turns; the
        /// flip comes from the 180 stored in a tilt slot, not from fFlipped.
        /// </summary>
        public BBMatrix44 GetRotationMatrix()
        {
            BBMatrix44 aMatrix = BBMatrix44.Identity;
            float aDegreesToRadians = (float)Math.PI / 180;
            if (!this.fRotation[0].HasValue)
            {
                aMatrix = BBMatrix44.RotationY((float)(Math.PI / 2) + this.fRotation[1].Value * aDegreesToRadians) * BBMatrix44.RotationZ(this.fRotation[2].Value * aDegreesToRadians);
            }
            else if (!this.fRotation[1].HasValue)
            {
                aMatrix = BBMatrix44.RotationX((float)(-Math.PI / 2) + this.fRotation[0].Value * aDegreesToRadians) *
                    BBMatrix44.RotationZ(this.fRotation[2].Value * aDegreesToRadians);
            }
            else if (!this.fRotation[2].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(this.fRotation[0].Value * aDegreesToRadians) *
                    BBMatrix44.RotationY(this.fRotation[1].Value * aDegreesToRadians);
            }
            return aMatrix;
        }
        /// <summary>
        /// Same axis pairs as GetNormal without the quarter turn; pTilt1 drives the first axis of
        /// the pair and pTilt2 the second.
        /// </summary>
        public BBMatrix44 GetTiltMatrixDegrees(float pTilt1, float pTilt2)
        {
            BBMatrix44 aMatrix = BBMatrix44.Identity;
            float aDegreesToRadians = (float)Math.PI / 180;
            if (!this.fRotation[0].HasValue)
            {
                aMatrix = BBMatrix44.RotationY(pTilt1 * aDegreesToRadians) * BBMatrix44.RotationZ(pTilt2 * aDegreesToRadians);
            }
            else if (!this.fRotation[1].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(pTilt1 * aDegreesToRadians) * BBMatrix44.RotationZ(pTilt2 * aDegreesToRadians);
            }
            else if (!this.fRotation[2].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(pTilt1 * aDegreesToRadians) * BBMatrix44.RotationY(pTilt2 * aDegreesToRadians);
            }
            return aMatrix;
        }
        /// <summary>
        /// Radian version of GetTiltMatrixDegrees; SetPlaneNormal uses it to test candidate angles
        /// before storing them.
        /// </summary>
        public BBMatrix44 GetTiltMatrixRadians(float pTilt1, float pTilt2)
        {
            BBMatrix44 aMatrix = BBMatrix44.Identity;
            if (!this.fRotation[0].HasValue)
            {
                aMatrix = BBMatrix44.RotationY(pTilt1) * BBMatrix44.RotationZ(pTilt2);
            }
            else if (!this.fRotation[1].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(pTilt1) * BBMatrix44.RotationZ(pTilt2);
            }
            else if (!this.fRotation[2].HasValue)
            {
                aMatrix = BBMatrix44.RotationX(pTilt1) * BBMatrix44.RotationY(pTilt2);
            }
            return aMatrix;
        }

        /// <summary>
        /// Gets the normal vector of the section from the tilt values.
        /// </summary>
        /// <returns>BBVector3 pointing to the negative z of the rendered view.</returns>
        public BBVector3 GetNormal()
        {
            // Rotates the base normal of the facing axis by the two stored tilts. A Z plane with
            // tilts 0 and 0 gives (0,0,-1), and with slot 0 at 180 a half turn about X gives
            // (0,0,1).
            BBVector3 aNormal = new BBVector3(-1, 0, 0);
            BBMatrix44 aMatrix = BBMatrix44.Identity;
            float aDegreesToRadians = (float)Math.PI / 180;
            if (!this.fRotation[0].HasValue)
            {
                aNormal = new BBVector3(-1, 0, 0);
                aMatrix = BBMatrix44.RotationY(this.fRotation[1].Value * aDegreesToRadians) * BBMatrix44.RotationZ(this.fRotation[2].Value * aDegreesToRadians);
            }
            else if (!this.fRotation[1].HasValue)
            {
                aNormal = new BBVector3(0, -1, 0);
                aMatrix = BBMatrix44.RotationX(this.fRotation[0].Value * aDegreesToRadians) * BBMatrix44.RotationZ(this.fRotation[2].Value * aDegreesToRadians);
            }
            else if (!this.fRotation[2].HasValue)
            {
                aNormal = new BBVector3(0, 0, -1);
                aMatrix = BBMatrix44.RotationX(this.fRotation[0].Value * aDegreesToRadians) * BBMatrix44.RotationY(this.fRotation[1].Value * aDegreesToRadians);
            }
            aNormal = BBVector3.TransformCoordinate(aNormal, aMatrix);
            aNormal.Normalize();
            return aNormal;
        }
        /// <summary>
        /// Rebuilds any missing meshes through SetPlane first, then hands fPlane to every renderer
        /// of the part at slot fIndex, whatever fClipModel holds.
        /// </summary>
        internal void SetClipPlanes(APart3D pPart, bool pSkipInteraction = false)
        {
            if (pPart != null)
            {
                this.SetPlane(pPart, pSkipInteraction);
                if (pPart != null)
                {
                    foreach (A3DRenderer aRenderer in pPart.Renderers)
                    {
                        aRenderer.SetClipPlane(fIndex, this.fPlane);
                    }
                }
            }
        }
        /// <summary>
        /// A null list does nothing; each part is handled on its own, so each builds or reuses
        /// meshes through SetPlane.
        /// </summary>
        internal void SetClipPlanes(List<APart3D> pModel, bool pSkipInteraction = false)
        {
            if (pModel != null)
            {
                foreach (APart3D aModel in pModel)
                {
                    this.SetClipPlanes(aModel, pSkipInteraction);
                }
            }
        }
        /// <summary>
        /// Negating both normal and distance describes the same points with the other side in
        /// front, so the opposite half of the model is kept.
        /// </summary>
        internal void SetRendererCutPlaneToFlip(A3DRenderer pRenderer)
        {
            if (this.fClipModel)
            {
                BBPlane aPlane = new BBPlane(-this.fPlane.Normal, -this.fPlane.Distance);
                pRenderer.SetClipPlane(this.fIndex, aPlane);
            }
        }
        /// <summary>
        /// Sets the plane as stored, and only when cutting is enabled.
        /// </summary>
        internal void SetRendererCutPlane(A3DRenderer pRenderer)
        {
            if (this.fClipModel)
            {
                pRenderer.SetClipPlane(this.fIndex, this.fPlane);
            }
        }
        /// <summary>
        /// Renders a Sectional plane to a specific context.
        /// </summary>
        /// <param name="pRenderState">Render state used to draw the plane.</param>
        internal void OnRender(APart3D pPart, RenderState3D pRenderState, bool pSkipInteraction = false)
        {
            // A disabled plane draws nothing. Otherwise the meshes are ensured, then intersection,
            // border, plane and handles are drawn in that order.
            if (this.fEnabled)
            {
                this.SetPlane(pPart, pSkipInteraction);

                // This call and the matching SetEnabled(pPart, true) at the end must stay paired
                // around all the drawing.
                this.fCrossSectionManager.SetEnabled(pPart, false);

                // Draw Intersection
                APart3D aPlaneIntersection = fCrossSectionManager.GetInteraction("SECTIONPLANE_INTERSECTION" + fIndex);
                if (aPlaneIntersection != null)
                {
                    aPlaneIntersection.Draw(0, pRenderState);
                }

                // Draw Plane Border
                APart3D aPlaneBorder = fCrossSectionManager.GetInteraction("SECTIONPLANE_BORDER" + fIndex);
                if (aPlaneBorder != null && fBorder)
                {
                    aPlaneBorder.Draw(0, pRenderState);
                }

                // UCS lighting covers only the plane and handles; the intersection and border are
                // drawn before it is switched on, and LightingReset follows.
                pRenderState.Scene.Lighting.UCSLightingOn();

                // Draw Plane
                APart3D aPlane = fCrossSectionManager.GetInteraction("SECTIONPLANE" + fIndex);
                // The plane is drawn only while shading is on, just as the border needs fBorder,
                // whereas a cached intersection is always drawn.
                if (aPlane != null && fTransparencyShading)
                {
                    aPlane.Draw(0, pRenderState);
                }

                // Draw Manipulator
                if (Selected && aPlane != null && aPlane.Selected)
                {
                    OnRenderTransformer(pRenderState);
                }

                pRenderState.Scene.Lighting.LightingReset();

                this.fCrossSectionManager.SetEnabled(pPart, true);
            }
        }
        /// <summary>
        /// Draws only the intersection, building it with interactions skipped while the manager
        /// reports MidInteraction.
        /// </summary>
        internal void OnRenderIntersection(APart3D pPart, RenderState3D pRenderState)
        {
            this.SetPlaneIntersection(pPart, pRenderState.CrossSectionManager.MidInteraction);
            APart3D aPlaneIntersection = fCrossSectionManager.GetInteraction("SECTIONPLANE_INTERSECTION" + fIndex);
            if (aPlaneIntersection != null)
            {
                aPlaneIntersection.Draw(0, pRenderState);
            }
        }
        internal void OnRenderTransformer(RenderState3D pRenderState)
        {
            if (fPlaneHandlesTransformer != null)
            {
                fPlaneHandlesTransformer.Draw(pRenderState);
            }
        }

        /// <summary>
        /// Steps a pick ray through this plane. A hit with the ray heading along the normal moves
        /// the ray's origin to the hit point; a hit against the normal records the distance from
        /// the start of the initial ray, keeping the smallest one. The possibly moved ray is
        /// returned.
        /// </summary>
        internal BBRay HitTest(View3DSelectRay pInitialSelectedRay, BBRay pRay, ref double pClosestFlipPlaneHit)
        {
            double aHitDistance;
            if (pRay.Intersect(fPlane, out aHitDistance))
            {
                if (BBVector3.Dot(fPlane.Normal, pRay.Direction) >= 0)
                {
                    pRay = new BBRay(pRay.Origin + pRay.Direction * aHitDistance, pRay.Direction);
                }
                else
                {
                    aHitDistance = pInitialSelectedRay.DistanceFromBeginning(pRay.Origin + pRay.Direction * aHitDistance);
                    if (pClosestFlipPlaneHit > aHitDistance)
                    {
                        pClosestFlipPlaneHit = aHitDistance;
                    }
                }
            }
            else if (BBVector3.Dot(fPlane.Normal, pRay.Direction) < 0)
            {
                pClosestFlipPlaneHit = 0;
            }
            return pRay;
        }

        /// <summary>
        /// Returns the absolute dot product scaled by the normal's length, which is the distance
        /// along a unit normal; a centre 2 units from the model centre along that normal gives 2.
        /// </summary>
        internal double ProjectPoint(BBVector3 pNormal, BBVector3 pCenterCurrent, APart3D pModel)
        {
            BBVector3 aCenterToPlane = pCenterCurrent - pModel.Center;
            return (pNormal * BBVector3.Dot(pNormal, aCenterToPlane)).Length();
        }

        /// <summary>
        /// Signed offset as a percent of half the bounding diagonal; half-diagonal 5 with the
        /// centre 2 units along the normal gives 40, and 2 units the other way gives -40. A
        /// zero-size model divides by zero, producing infinity or NaN.
        /// </summary>
        internal double GetPercentDisplacement(BBVector3 pNormal, BBVector3 pCenterCurrent, APart3D pModel)
        {
            double aProjectionNormalizedFactor = GetModelRadius(pModel);
            double aProjectedDistanceToAxis = ProjectPoint(pNormal, pCenterCurrent, pModel);
            double aPercentage = aProjectedDistanceToAxis / aProjectionNormalizedFactor;
            BBVector3 aCenterToPlane = pCenterCurrent - pModel.Center;
            if (BBVector3.Dot(aCenterToPlane, pNormal) < 0)
            {
                aPercentage = -aPercentage;
            }
            return aPercentage * 100;
        }

        /// <summary>
        /// Half the bounding box diagonal; a 6 by 8 by 0 box has diagonal 10 and gives 5.
        /// </summary>
        internal double GetModelRadius(APart3D pModel)
        {
            BBVector3 aModelCenter = pModel.Center;
            BBVector3 aCornerMin, aCornerMax;
            pModel.GetBoundingLimits(out aCornerMin, out aCornerMax);
            return (BBVector3.Distance(aCornerMax, aCornerMin)) / 2;
        }

        /// <summary>
        /// Unsigned distance of the plane centre from the model centre along the plane normal.
        /// </summary>
        internal double GetPlaneDisplacement(APart3D pModel)
        {
            return ProjectPoint(-this.GetNormal(), this.fCenter, pModel);
        }

        /// <summary>
        /// A null model gives 1; otherwise the signed percent offset along the negated normal.
        /// </summary>
        internal double GetModelSize(APart3D pModel)
        {
            if (pModel == null)
            {
                return 1;
            }
            return GetPercentDisplacement(-this.GetNormal(), this.fCenter, pModel);
        }

        /// <summary>
        /// Only records the percent matching the current centre; the centre itself does not move.
        /// </summary>
        internal void SnapToPoint(BBVector3 pNormal, APart3D pModel)
        {
            float aPercentageDisplacement = (float)GetPercentDisplacement(pNormal, this.fCenter, pModel);
            SetPlaneOffset(aPercentageDisplacement);
        }

        /// <summary>
        /// Pulls a plane lying farther than the model radius back onto the model's bounding sphere
        /// on the same side; with radius 5 and the centre 7 units out, it ends 5 units out with an
        /// offset of ±100.
        /// </summary>
        public void SnapToMaxOffset(APart3D pParts)
        {
            float aModelSize = (float)GetModelRadius(pParts);
            if (GetPlaneDisplacement(pParts) > aModelSize)
            {
                // The sign of the percent chooses the side; subtracting the normal moves along the
                // negated normal, the positive offset direction.
                float aValue = GetModelSize(pParts) < 0 ? -1 : 1;
                SetPositionedCenter(pParts.Center - this.fPlane.Normal * aModelSize * aValue, pParts, false);
                this.RecalculatePlane();
            }
        }

        /// <summary>
        /// Limits a drag translation so the plane offset stays within ±100 percent of the model
        /// radius, then applies it. The in-plane part of the translation is always kept, the caller
        /// sees the adjusted translation through the ref, and fPlane is not rebuilt here.
        /// </summary>
        internal void ProjectTranslation(ref BBVector3 pTranslation, APart3D pModel)
        {
            float aMaxOffset = (float)GetModelRadius(pModel);
            BBVector3 aPlaneNormal = -this.GetNormal();

            BBVector3 aProjectedVector = aPlaneNormal * BBVector3.Dot(aPlaneNormal, pTranslation);
            BBVector3 aRemainderVector = pTranslation - aProjectedVector;

            // Length of the normal part as a fraction of the radius, negative when it points
            // against the negated normal.
            float aPercentageDisplacement = ((float)aProjectedVector.Length()) / aMaxOffset;
            if (BBVector3.Dot(aProjectedVector, aPlaneNormal) < 0)
            {
                aPercentageDisplacement = -aPercentageDisplacement;
            }

            // The recorded percent as a fraction, so 80 becomes 0.8.
            float aOriginalOffset = fCurrentOffset / 100;
            // the total displacement of the cutting plane
            float aTotalDisplacement = aOriginalOffset + aPercentageDisplacement;
            // positive displacement confounds
            if (aTotalDisplacement > 1.0f)
            {
                // if original displacement is outside of 100% and less than the new total displacement
                if (aOriginalOffset > 1.0f)
                {
                    // Already beyond 1 and moving further out: the normal part is dropped and the
                    // offset stays where it was; moving back toward 1 is allowed unchanged.
                    if (aOriginalOffset < aTotalDisplacement)
                    {
                        pTranslation = pTranslation - aProjectedVector;
                        aTotalDisplacement = aOriginalOffset;
                    }
                }
                else
                {
                    aTotalDisplacement = 1;
                    // Scales the normal part so it ends exactly at 1: starting at 0.8 with a step
                    // of 0.5, the factor is 0.2 / 0.5 = 0.4.
                    pTranslation = aRemainderVector + (float)((aTotalDisplacement - aOriginalOffset) / aPercentageDisplacement) * aProjectedVector;
                }
            }
            // negative displacement confounds
            if (aTotalDisplacement < -1.0f)
            {
                // Mirror of the positive case: starting at -0.8 with a step of -0.5, the total
                // -1.3 becomes -1 and the factor is again 0.4.
                if (aOriginalOffset > aTotalDisplacement)
                {
                    // if original displacement is outside of 100% and greater than the new total displacement
                    if (aOriginalOffset < -1.0f)
                    {
                        if (aOriginalOffset > aTotalDisplacement)
                        {
                            pTranslation = pTranslation - aProjectedVector;
                            aTotalDisplacement = aOriginalOffset;
                        }
                    }
                    else
                    {
                        aTotalDisplacement = -1;
                        pTranslation = aRemainderVector + (float)((aTotalDisplacement - aOriginalOffset) / aPercentageDisplacement) * aProjectedVector;
                    }
                }
            }
            // The clamped total is recorded as a percent and the adjusted translation is added to
            // the centre.
            SetPlaneOffset(aTotalDisplacement * 100);
            this.fCenter += pTranslation;
        }

        /// <summary>
        /// With no cached plane mesh this returns null and leaves the distance at float.MaxValue;
        /// otherwise it returns the mesh's closest part to the ray.
        /// </summary>
        internal APart3D HitTestPlaneSelected(View3DSelectRay pRay, out double pDistance)
        {
            pDistance = float.MaxValue;
            APart3D aPlanePart = fCrossSectionManager.GetInteraction("SECTIONPLANE" + fIndex);
            if (aPlanePart != null)
            {
                aPlanePart = aPlanePart.FindClosestPart(pRay, false, out pDistance);
            }
            return aPlanePart;
        }

        /// <summary>
        /// Only existing handles can be hit; this plane is returned on a hit, otherwise null.
        /// </summary>
        internal SectionPlane HitTest(RenderState3D pRenderState, Point pPoint, bool pIsInit)
        {
            if (this.fPlaneHandlesTransformer != null && this.fPlaneHandlesTransformer.HitTest(pRenderState, pPoint, pIsInit))
            {
                return this;
            }
            return null;
        }
        /// <summary>
        /// The mouse step goes to the handles first, then fPlane is rebuilt from whatever centre
        /// and rotation the plane then holds, and it is reapplied with interactions skipped during
        /// the drag.
        /// </summary>
        internal void SetManipulation(List<APart3D> pModel, Point pPointPrevious, Point pPointCurrent, RenderState3D pRenderState)
        {
            if (this.fPlaneHandlesTransformer != null)
            {
                this.fPlaneHandlesTransformer.SetManipulation(pRenderState, pPointPrevious, pPointCurrent);
                this.RecalculatePlane();
                this.SetClipPlanes(pModel, true);
            }
        }
        /// <summary>
        /// Ends the drag, notifies the manager for this index, and reapplies the plane without
        /// skipping interactions.
        /// </summary>
        internal void ReleaseManipulation(List<APart3D> pModel)
        {
            if (this.fPlaneHandlesTransformer != null)
            {
                this.fPlaneHandlesTransformer.ReleaseManipulation();
                fCrossSectionManager.SetPlaneIntersection(fIndex);
                this.SetClipPlanes(pModel, false);
            }
        }

        /// <summary>
        /// Finds tilt angles that make the plane's normal match pNormal and stores them in both
        /// this plane and the model tree tab. It returns false and changes nothing when that tab is
        /// missing or no candidate fits.
        /// </summary>
        public bool SetPlaneNormal(BBVector3 pNormal)
        {
            DockTabModel3DTree aModelTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (aModelTree == null)
            {
                return false;
            }

            float aRadiansToDegrees = 180 / (float)Math.PI;
            BBVector3 aCuttingPlaneOriginalNormal = new BBVector3(-1, 0, 0);
            float aOriginalRotateY = 0;
            float aOriginalRotateZ = 0;

            // identify original normal vector created from rotation parameters
            BBVector3 aOriginalAxis = BBVector3.UnitX, aRotatedAxis = BBVector3.UnitY, aDisplacementAxis = BBVector3.UnitZ;
            // The base normal, the axis of the second tilt (aRotatedAxis), the axis of the first
            // tilt (aOriginalAxis) and the facing axis (aDisplacementAxis) are taken from the null
            // slot of fRotation.
            if (!this.fRotation[0].HasValue)
            {
                aCuttingPlaneOriginalNormal = new BBVector3(-1, 0, 0);
                aOriginalAxis = BBVector3.UnitY;
                aRotatedAxis = BBVector3.UnitZ;
                aDisplacementAxis = BBVector3.UnitX;
            }
            else if (!this.fRotation[1].HasValue)
            {
                aCuttingPlaneOriginalNormal = new BBVector3(0, -1, 0);
                aOriginalAxis = BBVector3.UnitX;
                aRotatedAxis = BBVector3.UnitZ;
                aDisplacementAxis = BBVector3.UnitY;
            }
            else if (!this.fRotation[2].HasValue)
            {
                aCuttingPlaneOriginalNormal = new BBVector3(0, 0, -1);
                aOriginalAxis = BBVector3.UnitX;
                aRotatedAxis = BBVector3.UnitY;
                aDisplacementAxis = BBVector3.UnitZ;
            }

            // calculates the Z rotational displacement of the new normal
            BBVector3 aNormalOnRotTopPlane = pNormal - (aRotatedAxis * BBVector3.Dot(pNormal, aRotatedAxis));
            // A squared length of 0.0001 or less means pNormal lies almost along the rotated axis,
            // and the angle then stays 0.
            if (aNormalOnRotTopPlane.LengthSquared() > 0.0001)
            {
                aNormalOnRotTopPlane.Normalize();

                // A projection already parallel or antiparallel to the base normal leaves the
                // angle at 0. Otherwise the dot product is clamped into Acos's domain of -1 to 1,
                // and the sign of the cross product with the rotated axis gives the direction.
                if (Math.Abs(BBVector3.Dot(aNormalOnRotTopPlane, aCuttingPlaneOriginalNormal)) < 0.999999)
                {
                    aOriginalRotateZ = (float)Math.Acos(Math.Min(1, Math.Max(-1, BBVector3.Dot(aNormalOnRotTopPlane, aDisplacementAxis))));
                    if (BBVector3.Dot(BBVector3.Cross(aNormalOnRotTopPlane, aDisplacementAxis), aRotatedAxis) > 0)
                    {
                        aOriginalRotateZ = -aOriginalRotateZ;
                    }
                }
            }

            // calculate the new normal axis of the X and Y axis
            BBMatrix44 aRotMatrix;
            // The first result turns the axes about Z for X and Y planes and about Y for Z planes,
            // and the first tilt is then measured about the turned axis.
            if (!this.fRotation[0].HasValue)
            {
                aRotMatrix = BBMatrix44.RotationZ(aOriginalRotateZ);
            }
            else if (!this.fRotation[1].HasValue)
            {
                aRotMatrix = BBMatrix44.RotationZ(aOriginalRotateZ);
            }
            else
            {
                aRotMatrix = BBMatrix44.RotationY(aOriginalRotateZ);
            }
            BBVector3 aNewOriginAxis = BBVector3.TransformNormal(aOriginalAxis, ref aRotMatrix);
            BBVector3 aNewDisplacementAxis = BBVector3.TransformNormal(aDisplacementAxis, ref aRotMatrix);
            BBVector3 aCurvePlaneOriginalNormal = BBVector3.TransformNormal(aCuttingPlaneOriginalNormal, ref aRotMatrix);

            // calculates the X rotational displacement of the new normal
            BBVector3 aNormalOnRotFrontPlane = pNormal - (aNewOriginAxis * BBVector3.Dot(pNormal, aNewOriginAxis));
            if (aNormalOnRotFrontPlane.LengthSquared() > 0.0001)
            {
                float aDotPoductReslt = (float)BBVector3.Dot(aNormalOnRotFrontPlane, aCurvePlaneOriginalNormal);
                if (Math.Abs(aDotPoductReslt) < 0.999999)
                {
                    aNormalOnRotFrontPlane.Normalize();
                    aOriginalRotateY = (float)Math.Acos(Math.Min(1, Math.Max(-1, BBVector3.Dot(aNormalOnRotFrontPlane, aNewDisplacementAxis))));

                    if (BBVector3.Dot(BBVector3.Cross(aNormalOnRotFrontPlane, aNewDisplacementAxis), aNewOriginAxis) > 0)
                    {
                        aOriginalRotateY = -aOriginalRotateY;
                    }
                }
                else
                {
                    // A projection nearly parallel to the turned base normal gives π, and a nearly
                    // antiparallel one gives 0.
                    aOriginalRotateY = aDotPoductReslt > 0 ? (float)Math.PI : 0;
                }
            }

            // determines if the calculated displacement of the original normal produces the vector opposite to the new normal
            BBMatrix44 aOriginalRotMatrix = this.GetTiltMatrixRadians(aOriginalRotateY, aOriginalRotateZ);
            // The candidate is accepted only when the tilted base normal points opposite pNormal,
            // within a squared tolerance of 0.001.
            if ((BBVector3.TransformNormal(aCuttingPlaneOriginalNormal, ref aOriginalRotMatrix) + pNormal).LengthSquared() < 0.001)
            {
                // On a flipped plane the first tilt gets an extra π and is brought back within ±π.
                if (this.fFlipped)
                {
                    aOriginalRotateY += (float)Math.PI;
                    if (aOriginalRotateY > Math.PI)
                    {
                        aOriginalRotateY -= (float)Math.PI * 2;
                    }
                    else if (aOriginalRotateZ < -Math.PI)
                    {
                        aOriginalRotateY += (float)Math.PI * 2;
                    }
                }
                // Both stored tilts and the tree's tilt fields are updated inside BeginLoad and
                // EndLoad. With pRotateLocal false, fPlane, clip planes and handles are not
                // touched here, and the null model is never used.
                aModelTree.BeginLoad();
                this.SetPlaneRotationY(null, aOriginalRotateZ * aRadiansToDegrees, false);
                aModelTree.SetCrossSectionTilt2(aOriginalRotateZ * aRadiansToDegrees);
                this.SetPlaneRotationX(null, aOriginalRotateY * aRadiansToDegrees, false);
                aModelTree.SetCrossSectionTilt1(aOriginalRotateY * aRadiansToDegrees);
                aModelTree.EndLoad();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks existing handles to refresh their position; without handles nothing happens.
        /// </summary>
        internal void RefreshHandlesOrigin()
        {
            if (fPlaneHandlesTransformer != null)
            {
                fPlaneHandlesTransformer.UpdatePosition();
            }
        }
        /// <summary>
        /// Sets the centre and records its matching percent along the negated normal. fPlane is not
        /// rebuilt here, so callers such as SnapToMaxOffset call RecalculatePlane afterwards.
        /// </summary>
        internal void SetPositionedCenter(BBVector3 pCenter, APart3D pPart, bool pUpdateHandles = true)
        {
            this.fCenter = pCenter;
            this.SnapToPoint(-this.GetNormal(), pPart);
            if (pUpdateHandles && fPlaneHandlesTransformer != null)
            {
                fPlaneHandlesTransformer.SetPositionCenter(pCenter);
            }
        }

        /// <summary>
        /// Asks existing handles to refresh which of them are visible.
        /// </summary>
        internal void RefreshHandlersVisibility()
        {
            if (fPlaneHandlesTransformer != null)
            {
                fPlaneHandlesTransformer.UpdateVisibleHandles();
            }
        }

        /// <summary>
        /// Changes no rotation or flip flag; it marks the plane dirty, drops the handles and runs
        /// SetPlane for the part.
        /// </summary>
        internal void FlipPlane(APart3D pPart, bool pSkipInteraction = false)
        {
            this.ReleaseParts();
            this.SetPlane(pPart, pSkipInteraction);
        }

        /// <summary>
        /// Radius is the larger distance from pDisplacement to the two bound corners of the plane
        /// mesh under pMatrix, or 0 when no mesh is cached.
        /// </summary>
        internal void GetBoundingBox(BBMatrix44 pMatrix, BBVector3 pDisplacement, out double pRadius)
        {
            pRadius = 0;
            APart3D aPlanePart = fCrossSectionManager.GetInteraction("SECTIONPLANE" + fIndex);
            if (aPlanePart == null)
            {
                return;
            }
            BBVector3 aPartUpperBounds, aPartLowerBounds;
            aPlanePart.GetBoundingLimits(pMatrix, out aPartUpperBounds, out aPartLowerBounds);
            pRadius = Math.Max(BBVector3.Distance(aPartUpperBounds, pDisplacement), BBVector3.Distance(aPartLowerBounds, pDisplacement));
        }

        internal CrossSection3D SaveValues()
        {
            // The rotation array is passed as is, not copied. Colours that are switched off are
            // saved as transparent, because transparency is what marks them off on reload.
            CrossSection3D aCrossSection = new CrossSection3D(this.fCenter, this.fRotation, this.fIndex);
            // Transparency is saved as the stored fraction, not the percent from GetTransparency,
            // matching what the loading constructor assigns.
            aCrossSection.Transparency = this.fTransparency;
            aCrossSection.PlaneColor = this.GetPlaneColor();
            aCrossSection.BorderColor = this.GetBorderColor();
            aCrossSection.ClipObjects = this.fClipModel;
            aCrossSection.BorderHidden = this.fBorderHidden;
            aCrossSection.DisplayIntersection = this.fDisplayIntersection;
            return aCrossSection;
        }
        #endregion
    }
}
