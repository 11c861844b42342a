/*
 * Holds the projection settings of a 3D view (orthographic or perspective type, clipping style and
 * planes, field of view, and two binding settings) and converts them to and from a PDF projection
 * dictionary. Constructors fill the fields from fixed defaults, from a U3D view node, from view
 * data, from explicit values, or from an existing dictionary, which first takes the perspective
 * defaults and then lets Parse overwrite whatever entries are present. The field of view is kept
 * in radians internally and written in degrees. BuildNew rebuilds the dictionary from the fields,
 * and Clone copies every field to a new object bound to another annotation and view.
 */
using System;

using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Core.NORTEVEX.U3D.Blocks;

namespace DradeZa.PDFGraphics3D
{
    public class Projection3D
    {
        #region Constants

        public const float UCS_GRID_SIZE = 400.0f;
        public const float UCS_GRID_OFFSET = 25.0f;
        /// <summary>
        /// Default near plane, and the value Parse falls back to when the dictionary gives an
        /// infinite or NaN near distance.
        /// </summary>
        public const float CLIP_NEAR = 1.0f;
        /// <summary>
        /// Default far plane; Parse keeps it when the far entry is absent, but then marks the far
        /// plane as unused.
        /// </summary>
        public const float CLIP_FAR = 100000f;
        private const string KEY_SUBTYPPE = "Subtype";
        private const string KEY_CS = "CS";
        private const string KEY_F = "F";
        private const string KEY_N = "N";
        private const string KEY_FOV = "FOV";
        private const string KEY_PS = "PS";
        private const string KEY_OS = "OS";
        private const string KEY_OB = "OB";
        //values
        private const string VALUE_SUBTYPE_O = "O";
        private const string VALUE_SUBTYPE_P = "P";
        private const string VALUE_CS_XNF = "XNF";
        private const string VALUE_CS_ANF = "ANF";
        private const string VALUE_OB_W = "W";
        private const string VALUE_OB_H = "H";
        private const string VALUE_OB_MIN = "Min";
        private const string VALUE_OB_MAX = "Max";
        private const string VALUE_OB_ABSOLUTE = "Absolute";

        #endregion

        #region Property Variables

        private Annotation3D m_oAnnotation3D;
        private View3D m_oView3D;
        private PDFDictionary m_oDict;
        private ProjectionTypeEnum m_eProjectionType;
        private ClippingStyleEnum m_eClippingStyle;
        private float m_fFarClipPlane;
        private float m_fNearClipPlane;
        /// <summary>
        /// Always in radians; FieldOfViewDegrees and BuildNew convert to degrees.
        /// </summary>
        private float m_fFieldOfViewAngle;
        /// <summary>
        /// When true, BuildNew omits the far plane even for explicit clipping.
        /// </summary>
        private Boolean m_bNoFarClip;
        /// <summary>
        /// Only written when m_eDiameterDistanceType is None, as the numeric PS entry.
        /// </summary>
        private float m_fDiameterDistance;
        /// <summary>
        /// Read from and written to the PS entry; None stands for a numeric value held in
        /// m_fDiameterDistance, and Absolute writes no PS entry.
        /// </summary>
        private OrthographicBindingEnum m_eDiameterDistanceType;
        /// <summary>
        /// Written as the OS entry, and only for orthographic projection.
        /// </summary>
        private float m_fOrthographicBindingScale;
        /// <summary>
        /// Written as the OB entry; None and Width both produce W, and Absolute produces no entry.
        /// </summary>
        private OrthographicBindingEnum m_eOrthographicBinding;
        #endregion

        #region Property Methods

        public enum ProjectionTypeEnum
        {
            Orthographic = 0,
            Perspective = 1
        }

        public enum ClippingStyleEnum
        {
            Explicit = 0,
            Automatic = 1
        }

        /// <summary>
        /// Shared by both binding settings; the names map to W, H, Min, Max and Absolute, and None
        /// has no name of its own.
        /// </summary>
        public enum OrthographicBindingEnum
        {
            None,
            Width,
            Height,
            Min,
            Max,
            Absolute
        }


        public OrthographicBindingEnum OrthographicBinding { get { return m_eOrthographicBinding; } }

        public ClippingStyleEnum ClippingStyle { get { return m_eClippingStyle; } }

        public OrthographicBindingEnum DiameterDistanceType { get { return m_eDiameterDistanceType; } }

        public Boolean NoClipFar { get { return m_bNoFarClip; } }




        #endregion

        #region Constructors

        /// <summary>
        /// Fixed defaults: automatic clipping, near 1 and far 100000, PS Height, OS 4 and OB
        /// Absolute. The field of view depends on type: 30° for orthographic is about 0.5236 rad,
        /// 22.5° for perspective about 0.3927 rad.
        /// </summary>
        public Projection3D(Annotation3D pAnnotation3D, View3D pView3D, ProjectionTypeEnum pProjectionType)
        {
            m_oAnnotation3D = pAnnotation3D;
            m_oView3D = pView3D;
            m_eProjectionType = pProjectionType;
            m_eClippingStyle = ClippingStyleEnum.Automatic;
            m_fFarClipPlane = CLIP_FAR;
            m_fNearClipPlane = CLIP_NEAR;
            m_bNoFarClip = false;

            switch (m_eProjectionType)
            {
                case ProjectionTypeEnum.Orthographic: { m_fFieldOfViewAngle = 30.0f * ((float)Math.PI / 180.0f); } break;
                case ProjectionTypeEnum.Perspective: { m_fFieldOfViewAngle = 22.5f * ((float)Math.PI / 180.0f); } break;
            }
            m_fDiameterDistance = 0;
            m_eDiameterDistanceType = OrthographicBindingEnum.Height;
            m_fOrthographicBindingScale = 4.0f;
            m_eOrthographicBinding = OrthographicBindingEnum.Absolute;
        }

        public Projection3D(Annotation3D pAnnotation3D, View3D pView3D, U3DBlockViewNode pViewNode)
        {
            m_oAnnotation3D = pAnnotation3D;
            m_oView3D = pView3D;

            // The bit with value 2 in Attributes selects orthographic; when it is clear the
            // projection is perspective.
            if ((pViewNode.Attributes & 2u) > 0)
            {
                m_eProjectionType = ProjectionTypeEnum.Orthographic;
            }
            else
            {
                m_eProjectionType = ProjectionTypeEnum.Perspective;
            }
            m_eClippingStyle = ClippingStyleEnum.Automatic;
            m_fFarClipPlane = (float)pViewNode.FarClip;
            m_fNearClipPlane = (float)pViewNode.NearClip;
            m_bNoFarClip = false;

            switch (m_eProjectionType)
            {
                case ProjectionTypeEnum.Orthographic: { m_fFieldOfViewAngle = 30.0f * ((float)Math.PI / 180.0f); } break;
                // The node gives degrees; e.g. 45 becomes about 0.7854 rad. Orthographic ignores
                // the node's angle and uses 30°.
                case ProjectionTypeEnum.Perspective: { m_fFieldOfViewAngle = (float)((pViewNode.FieldOFView) * (Math.PI / 180.0f)); } break;
            }

            m_fDiameterDistance = 0;
            m_eDiameterDistanceType = OrthographicBindingEnum.Height;
            m_fOrthographicBindingScale = 4.0f;
            m_eOrthographicBinding = OrthographicBindingEnum.Absolute;


            // The bit with value 1 switches the binding from the Absolute default to Height.
            if ((pViewNode.Attributes & 1u) > 0)
            {
                m_eOrthographicBinding = OrthographicBindingEnum.Height;
            }

            if (m_eProjectionType == ProjectionTypeEnum.Orthographic)
            {
                // The scale is the reciprocal of the node's orthographic height, e.g. a height of
                // 50 gives 0.02, replacing the default 4.
                m_fOrthographicBindingScale = 1.0f / pViewNode.OrthographicHeight;
            }
        }

        /// <summary>
        /// Same rules as the U3D view node constructor, reading the same properties from view data.
        /// </summary>
        public Projection3D(Annotation3D pAnnotation3D, View3D pView3D, View3DData pViewData)
        {
            m_oAnnotation3D = pAnnotation3D;
            m_oView3D = pView3D;

            if ((pViewData.Attributes & 2u) > 0)
            {
                m_eProjectionType = ProjectionTypeEnum.Orthographic;
            }
            else
            {
                m_eProjectionType = ProjectionTypeEnum.Perspective;
            }
            m_eClippingStyle = ClippingStyleEnum.Automatic;
            m_fFarClipPlane = (float)pViewData.FarClip;
            m_fNearClipPlane = (float)pViewData.NearClip;
            m_bNoFarClip = false;

            switch (m_eProjectionType)
            {
                case ProjectionTypeEnum.Orthographic: { m_fFieldOfViewAngle = 30.0f * ((float)Math.PI / 180.0f); } break;
                case ProjectionTypeEnum.Perspective: { m_fFieldOfViewAngle = (float)((pViewData.FieldOfView) * (Math.PI / 180.0f)); } break;
            }

            m_fDiameterDistance = 0;
            m_eDiameterDistanceType = OrthographicBindingEnum.Height;
            m_fOrthographicBindingScale = 4.0f;
            m_eOrthographicBinding = OrthographicBindingEnum.Absolute;


            if ((pViewData.Attributes & 1u) > 0)
            {
                m_eOrthographicBinding = OrthographicBindingEnum.Height;
            }

            if (m_eProjectionType == ProjectionTypeEnum.Orthographic)
            {
                m_fOrthographicBindingScale = 1.0f / pViewData.OrthographicHeight;
            }
        }

        /// <summary>
        /// Takes every setting from the caller except the PS distance, which starts at 0;
        /// pOriginalProjectionType is only used for the adjustment below.
        /// </summary>
        public Projection3D(View3D pView3D,
                            Annotation3D pAnnotation3D,
                            ProjectionTypeEnum pProjectionType,
                            ClippingStyleEnum pClippingStyle,
                            float pClipNear,
                            float pClipFar,
                            Boolean pNoFarClip,
                            float pFieldOfViewAngle,
                            OrthographicBindingEnum pDiameterDistanceType,
                            float pOrthographicBindingScale,
                            OrthographicBindingEnum pOrthographicBinding,
                            ProjectionTypeEnum pOriginalProjectionType)
        {
            m_oView3D = pView3D;
            m_oAnnotation3D = pAnnotation3D;
            m_eProjectionType = pProjectionType;
            m_eClippingStyle = pClippingStyle;

            m_fNearClipPlane = pClipNear;
            m_fFarClipPlane = pClipFar;
            m_bNoFarClip = pNoFarClip;
            m_fFieldOfViewAngle = pFieldOfViewAngle;
            m_fDiameterDistance = 0;
            m_eDiameterDistanceType = pDiameterDistanceType;
            m_fOrthographicBindingScale = pOrthographicBindingScale;
            m_eOrthographicBinding = pOrthographicBinding;

            // When an orthographic view becomes non-orthographic and the binding is neither Height
            // nor Min, PS becomes the number 1.0, so BuildNew writes PS 1.0 instead of the name
            // passed in pDiameterDistanceType; e.g. binding Absolute gives PS 1.0, while binding
            // Height keeps the name.
            if (pOriginalProjectionType == ProjectionTypeEnum.Orthographic)
            {
                if ((m_eProjectionType != ProjectionTypeEnum.Orthographic)
                    && (m_eOrthographicBinding != OrthographicBindingEnum.Height)
                    && (m_eOrthographicBinding != OrthographicBindingEnum.Min))
                {
                    m_fDiameterDistance = 1.0f;
                    m_eDiameterDistanceType = OrthographicBindingEnum.None;
                }
            }
        }

        /// <summary>
        /// Starts from the perspective defaults, so every entry missing from pDict keeps its
        /// default value.
        /// </summary>
        internal Projection3D(Annotation3D pAnnotation3D, View3D pView3D, PDFDictionary pDict) : this(pAnnotation3D, pView3D, ProjectionTypeEnum.Perspective)
        {
            m_oDict = pDict;

            Parse(pDict);
        }

        /// <summary>
        /// Starts from the fixed defaults for the current type and then overwrites every setting,
        /// so the result doesn't depend on those defaults. The view is taken from pView3D. For the
        /// same annotation the dictionary object is shared by reference; otherwise it is cloned
        /// when present.
        /// </summary>
        internal Projection3D Clone(Annotation3D pAnnotation3D, View3D pView3D)
        {
            Projection3D oP3D = new Projection3D(pAnnotation3D, pView3D, m_eProjectionType);
            oP3D.m_eProjectionType = this.m_eProjectionType;
            oP3D.m_eClippingStyle = this.m_eClippingStyle;
            oP3D.m_fFarClipPlane = this.m_fFarClipPlane;
            oP3D.m_fNearClipPlane = this.m_fNearClipPlane;
            oP3D.m_fFieldOfViewAngle = this.m_fFieldOfViewAngle;
            oP3D.m_fDiameterDistance = this.m_fDiameterDistance;
            oP3D.m_eDiameterDistanceType = this.m_eDiameterDistanceType;
            oP3D.m_fOrthographicBindingScale = this.m_fOrthographicBindingScale;
            oP3D.m_eOrthographicBinding = this.m_eOrthographicBinding;
            oP3D.m_bNoFarClip = this.m_bNoFarClip;
            //if flag is set, don't copy dictionary
            if (m_oAnnotation3D == pAnnotation3D) { oP3D.m_oDict = this.m_oDict; }
            //otherwise clone dictionary
            else if (m_oDict != null) { oP3D.m_oDict = this.m_oDict.Clone() as PDFDictionary; }
            return oP3D;
        }

        private void Parse(PDFDictionary pDict)
        {
            // Nothing is read without a dictionary, an annotation and its Document; each entry
            // passes through GetXRefItem, and values of an unexpected type fail the as cast and
            // are skipped.
            if ((pDict == null) || (m_oAnnotation3D == null)) { return; }

            Document oDoc = m_oAnnotation3D.Document;
            if (oDoc == null) { return; }

            PDFName oSubtype = oDoc.GetXRefItem(pDict[KEY_SUBTYPPE]) as PDFName;
            if (oSubtype != null)
            {
                // A recognised Subtype also resets the field of view to that type's default; this
                // runs before the FOV entry is read, so an explicit FOV wins.
                switch (oSubtype.Value)
                {
                    case VALUE_SUBTYPE_O:
                        {
                            m_eProjectionType = ProjectionTypeEnum.Orthographic;
                            m_fFieldOfViewAngle = 30.0f * ((float)Math.PI / 180.0f);
                        }
                        break;
                    case VALUE_SUBTYPE_P:
                        {
                            m_eProjectionType = ProjectionTypeEnum.Perspective;
                            m_fFieldOfViewAngle = 22.5f * ((float)Math.PI / 180.0f);
                        }
                        break;
                }
            }

            PDFName oCS = oDoc.GetXRefItem(pDict[KEY_CS]) as PDFName;
            if (oCS != null)
            {
                // Unrecognised names leave the Automatic default.
                switch (oCS.Value)
                {
                    case VALUE_CS_ANF:
                        {
                            m_eClippingStyle = ClippingStyleEnum.Automatic;
                        }
                        break;
                    case VALUE_CS_XNF:
                        {
                            m_eClippingStyle = ClippingStyleEnum.Explicit;
                        }
                        break;
                }
            }

            // An absent or non-numeric far entry keeps the stored far value but marks it as
            // unused, so BuildNew won't write it.
            PDFNumber oFar = oDoc.GetXRefItem(pDict[KEY_F]) as PDFNumber;
            if (oFar != null)
            {
                m_fFarClipPlane = oFar.ValueFloat;
            }
            else
            {
                m_bNoFarClip = true;
            }
            // An infinite or NaN far value also counts as no far plane, while the value itself is
            // kept.
            if (float.IsInfinity(m_fFarClipPlane) || float.IsNaN(m_fFarClipPlane)) { m_bNoFarClip = true; }

            PDFNumber oNear = oDoc.GetXRefItem(pDict[KEY_N]) as PDFNumber;
            if (oNear != null)
            {
                m_fNearClipPlane = oNear.ValueFloat;
            }

            // Non-finite near values fall back to CLIP_NEAR rather than disabling the near plane.
            if (float.IsInfinity(m_fNearClipPlane) || float.IsNaN(m_fNearClipPlane)) { m_fNearClipPlane = CLIP_NEAR; }

            PDFNumber oFOV = oDoc.GetXRefItem(pDict[KEY_FOV]) as PDFNumber;
            if (oFOV != null)
            {
                // A zero FOV is ignored, keeping the type default; other values are degrees, e.g.
                // 30 becomes about 0.5236 rad.
                if (oFOV.ValueFloat != 0)
                {
                    m_fFieldOfViewAngle = oFOV.ValueFloat * ((float)Math.PI / 180.0f);
                }
            }

            // PS may be a number or a name: a number selects the None type with that distance, a
            // name selects a binding, and an unrecognised name or any other type keeps Height.
            PDFObject oDistanceOrType = oDoc.GetXRefItem(pDict[KEY_PS]);
            if (oDistanceOrType is PDFNumber)
            {
                m_fDiameterDistance = (oDistanceOrType as PDFNumber).ValueFloat;
                m_eDiameterDistanceType = OrthographicBindingEnum.None;
            }
            else if (oDistanceOrType is PDFName)
            {
                switch ((oDistanceOrType as PDFName).Value)
                {
                    case VALUE_OB_W:
                        {
                            m_eDiameterDistanceType = OrthographicBindingEnum.Width;
                        }
                        break;
                    case VALUE_OB_H:
                        {
                            m_eDiameterDistanceType = OrthographicBindingEnum.Height;
                        }
                        break;
                    case VALUE_OB_MIN:
                        {
                            m_eDiameterDistanceType = OrthographicBindingEnum.Min;
                        }
                        break;
                    case VALUE_OB_MAX:
                        {
                            m_eDiameterDistanceType = OrthographicBindingEnum.Max;
                        }
                        break;
                    case VALUE_OB_ABSOLUTE:
                        {
                            m_eDiameterDistanceType = OrthographicBindingEnum.Absolute;
                        }
                        break;
                }
            }

            // OS is read regardless of projection type.
            PDFNumber oOSNum = oDoc.GetXRefItem(pDict[KEY_OS]) as PDFNumber;
            if (oOSNum != null)
            {
                m_fOrthographicBindingScale = oOSNum.ValueFloat;
            }

            // Unrecognised OB names keep the Absolute default.
            PDFName oOBName = oDoc.GetXRefItem(pDict[KEY_OB]) as PDFName;
            if (oOBName != null)
            {
                switch (oOBName.Value)
                {
                    case VALUE_OB_W:
                        {
                            m_eOrthographicBinding = OrthographicBindingEnum.Width;
                        }
                        break;
                    case VALUE_OB_H:
                        {
                            m_eOrthographicBinding = OrthographicBindingEnum.Height;
                        }
                        break;
                    case VALUE_OB_MIN:
                        {
                            m_eOrthographicBinding = OrthographicBindingEnum.Min;
                        }
                        break;
                    case VALUE_OB_MAX:
                        {
                            m_eOrthographicBinding = OrthographicBindingEnum.Max;
                        }
                        break;
                    case VALUE_OB_ABSOLUTE:
                        {
                            m_eOrthographicBinding = OrthographicBindingEnum.Absolute;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from the current fields, replacing any dictionary held before;
        /// it returns null when there is no annotation or its Document is null.
        /// </summary>
        internal PDFDictionary BuildNew()
        {
            m_oDict = null;
            if (m_oAnnotation3D != null)
            {
                if (m_oAnnotation3D.Document == null) { return null; }

                m_oDict = new PDFDictionary();
                switch (m_eProjectionType)
                {
                    case ProjectionTypeEnum.Orthographic:
                        {
                            m_oDict[KEY_SUBTYPPE] = new PDFName(VALUE_SUBTYPE_O, false);
                            // Orthographic writes the OS scale and no FOV.
                            m_oDict[KEY_OS] = new PDFNumberTiny(m_fOrthographicBindingScale);
                        }
                        break;
                    case ProjectionTypeEnum.Perspective:
                        {
                            m_oDict[KEY_SUBTYPPE] = new PDFName(VALUE_SUBTYPE_P, false);
                            // Perspective writes FOV in degrees, 57.29578 being 180/π; e.g. 0.3927
                            // rad gives about 22.5. OS isn't written.
                            m_oDict[KEY_FOV] = new PDFNumberFloat(m_fFieldOfViewAngle * 57.29578f);
                        }
                        break;
                }

                switch (m_eClippingStyle)
                {
                    // Automatic clipping writes no CS, F or N entries, so the clip distances are
                    // not stored.
                    case ClippingStyleEnum.Automatic:
                        {
                        }
                        break;
                    case ClippingStyleEnum.Explicit:
                        {
                            m_oDict[KEY_CS] = new PDFName(VALUE_CS_XNF, false);
                            // The far plane is left out when it was marked as unused.
                            if (!m_bNoFarClip) { m_oDict[KEY_F] = new PDFNumberFloat(m_fFarClipPlane); }
                            m_oDict[KEY_N] = new PDFNumberFloat(m_fNearClipPlane);
                        }
                        break;
                }

                // Absolute has no case here, so it writes no PS entry; None writes the numeric
                // distance.
                switch (m_eDiameterDistanceType)
                {
                    case OrthographicBindingEnum.None:
                        {
                            m_oDict[KEY_PS] = new PDFNumberFloat(m_fDiameterDistance);
                        }
                        break;
                    case OrthographicBindingEnum.Width:
                        {
                            m_oDict[KEY_PS] = new PDFName(VALUE_OB_W, false);
                        }
                        break;
                    case OrthographicBindingEnum.Height:
                        {
                            m_oDict[KEY_PS] = new PDFName(VALUE_OB_H, false);
                        }
                        break;
                    case OrthographicBindingEnum.Min:
                        {
                            m_oDict[KEY_PS] = new PDFName(VALUE_OB_MIN, false);
                        }
                        break;
                    case OrthographicBindingEnum.Max:
                        {
                            m_oDict[KEY_PS] = new PDFName(VALUE_OB_MAX, false);
                        }
                        break;
                }

                switch (m_eOrthographicBinding)
                {
                    // None has no name of its own and is written as W.
                    case OrthographicBindingEnum.None:
                    case OrthographicBindingEnum.Width:
                        {
                            m_oDict[KEY_OB] = new PDFName(VALUE_OB_W, false);
                        }
                        break;
                    case OrthographicBindingEnum.Height:
                        {
                            m_oDict[KEY_OB] = new PDFName(VALUE_OB_H, false);
                        }
                        break;
                    case OrthographicBindingEnum.Min:
                        {
                            m_oDict[KEY_OB] = new PDFName(VALUE_OB_MIN, false);
                        }
                        break;
                    case OrthographicBindingEnum.Max:
                        {
                            m_oDict[KEY_OB] = new PDFName(VALUE_OB_MAX, false);
                        }
                        break;
                    // Absolute writes no OB entry.
                    case OrthographicBindingEnum.Absolute:
                        {
                        }
                        break;
                }
            }

            return m_oDict;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Changing the type here or through SetProjectionType leaves the field of view and OS
        /// scale as they were.
        /// </summary>
        public ProjectionTypeEnum ProjectionType { get { return m_eProjectionType; } set { m_eProjectionType = value; } }
        public float ClipFar { get { return m_fFarClipPlane; } }
        public float ClipNear { get { return m_fNearClipPlane; } }
        public float OrthographicBindingScale { get { return m_fOrthographicBindingScale; } }

        #endregion

        #region Methods

        public void SetProjectionType(ProjectionTypeEnum pType)
        {
            m_eProjectionType = pType;
        }

        /// <summary>
        /// Converts the stored radians to and from degrees; e.g. setting 45 stores about 0.7854.
        /// </summary>
        public float FieldOfViewDegrees
        {
            get
            {
                return (float)((m_fFieldOfViewAngle * 180.0f) / Math.PI);
            }
            set
            {
                m_fFieldOfViewAngle = (float)((value * Math.PI) / 180);
            }
        }

        /// <summary>
        /// Returns the angle in radians, widened to double.
        /// </summary>
        public double FieldOfView
        {
            get
            {
                return m_fFieldOfViewAngle;
            }
        }

        internal void SetView(View3D pView3D)
        {
            m_oView3D = pView3D;
        }
        #endregion
    }
}
