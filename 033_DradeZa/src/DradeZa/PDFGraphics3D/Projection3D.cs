/*
 * Holds the projection settings of a 3D view and converts them to and from a PDF projection
 * dictionary. The settings are the orthographic or perspective type, the clipping style with its
 * near and far planes, a field of view kept in radians, and a diameter-distance value with its
 * binding type and scale. Each constructor fills every field from one source: fixed defaults, a
 * U3D view node, view data, a render state, or a dictionary parsed by LoadFromDictionary after the
 * defaults are set. ToDictionary builds a fresh dictionary from the fields and caches it. Clone
 * copies every setting and either shares or clones that cached dictionary.
 */
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using System;

namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// A value holder with no validation: any constructor or property can leave, for example, an
    /// orthographic type paired with a perspective-sized field of view, and ToDictionary writes
    /// whatever the fields hold.
    /// </summary>
    public class Projection3D
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection3D"/> class.
        /// </summary>
        public Projection3D(Annotation3D pAnnotation3D, View3D pView3D, ProjectionTypeEnum pProjectionType)
        {
            // Annotation and view are stored as given, without null checks; a null annotation only
            // makes LoadFromDictionary and ToDictionary do nothing.
            m_Annotation3D = pAnnotation3D;
            m_View3D = pView3D;
            m_ProjectionType = pProjectionType;
            m_ClippingStyle = ClippingStyleEnum.Automatic;
            m_ClipFar = CLIP_FAR;
            m_ClipNear = CLIP_NEAR;
            m_NoClipFar = false;
            // The default field of view depends on the type: orthographic gets π/6 (30°) and
            // perspective gets π/8 (22.5°).
            switch (m_ProjectionType)
            {
                case ProjectionTypeEnum.Orthographic:
                    m_FieldOfView = (float)Math.PI / 6.0f;
                    break;
                case ProjectionTypeEnum.Perspective:
                    m_FieldOfView = (float)Math.PI / 8.0f;
                    break;
            }
            // A zero distance with type Height means ToDictionary writes PS as the name H rather
            // than as a number.
            m_DiameterDistance = 0.0f;
            m_DiameterDistanceType = OrthographicBindingEnum.Height;
            m_OrthographicBindingScale = 4.0f;
            m_OrthographicBinding = OrthographicBindingEnum.Absolute;
        }

        public OrthographicBindingEnum OrthographicBinding
        {
            get { return m_OrthographicBinding; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection3D"/> class.
        /// </summary>
        public Projection3D(Annotation3D pAnnotation3D, View3D pView3D, Mirilix.NORTEVEX.U3D.Blocks.U3DBlockViewNode pViewNode)
        {
            m_Annotation3D = pAnnotation3D;
            m_View3D = pView3D;
            // Bit 0x02 of the attributes picks orthographic, and any other value gives
            // perspective; for example, Attributes = 3 gives orthographic here and Height binding
            // further down.
            if ((pViewNode.Attributes & 0x02) > 0)
                m_ProjectionType = ProjectionTypeEnum.Orthographic;
            else
                m_ProjectionType = ProjectionTypeEnum.Perspective;
            m_ClippingStyle = ClippingStyleEnum.Automatic;
            // The clip planes come from the node instead of the CLIP_NEAR and CLIP_FAR defaults.
            m_ClipFar = pViewNode.FarClip;
            m_ClipNear = pViewNode.NearClip;
            m_NoClipFar = false;
            switch (m_ProjectionType)
            {
                case ProjectionTypeEnum.Orthographic:
                    m_FieldOfView = (float)Math.PI / 6.0f;
                    break;
                case ProjectionTypeEnum.Perspective:
                    // The node's field of view is read as degrees and turned into radians; for
                    // example, 45 becomes π/4 ≈ 0.785.
                    m_FieldOfView = (float)(pViewNode.FieldOFView * Math.PI / 180.0);
                    break;
            }
            m_DiameterDistance = 0.0f;
            m_DiameterDistanceType = OrthographicBindingEnum.Height;
            m_OrthographicBindingScale = 4.0f;
            m_OrthographicBinding = OrthographicBindingEnum.Absolute;
            // Bit 0x01 switches the binding from the Absolute default to Height, whatever the
            // projection type.
            if ((pViewNode.Attributes & 0x01) > 0)
                m_OrthographicBinding = OrthographicBindingEnum.Height;
            // The scale is the reciprocal of the orthographic height, so a height of 2 gives 0.5.
            // A height of 0 gives float infinity, not an exception. Perspective views keep the
            // default scale of 4.
            if (m_ProjectionType == ProjectionTypeEnum.Orthographic)
                m_OrthographicBindingScale = 1.0f / pViewNode.OrthographicHeight;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection3D"/> class.
        /// </summary>
        public Projection3D(Annotation3D pAnnotation3D, View3D pView3D, View3DData pViewData)
        {
            m_Annotation3D = pAnnotation3D;
            m_View3D = pView3D;
            // The steps and bit tests are the same as in the U3D view node constructor, applied to
            // the fields of View3DData.
            if ((pViewData.Attributes & 0x02) > 0)
                m_ProjectionType = ProjectionTypeEnum.Orthographic;
            else
                m_ProjectionType = ProjectionTypeEnum.Perspective;
            m_ClippingStyle = ClippingStyleEnum.Automatic;
            m_ClipFar = pViewData.FarClip;
            m_ClipNear = pViewData.NearClip;
            m_NoClipFar = false;
            switch (m_ProjectionType)
            {
                case ProjectionTypeEnum.Orthographic:
                    m_FieldOfView = (float)Math.PI / 6.0f;
                    break;
                case ProjectionTypeEnum.Perspective:
                    m_FieldOfView = (float)(pViewData.FieldOfView * Math.PI / 180.0);
                    break;
            }
            m_DiameterDistance = 0.0f;
            m_DiameterDistanceType = OrthographicBindingEnum.Height;
            m_OrthographicBindingScale = 4.0f;
            m_OrthographicBinding = OrthographicBindingEnum.Absolute;
            if ((pViewData.Attributes & 0x01) > 0)
                m_OrthographicBinding = OrthographicBindingEnum.Height;
            if (m_ProjectionType == ProjectionTypeEnum.Orthographic)
                m_OrthographicBindingScale = 1.0f / pViewData.OrthographicHeight;
        }

        public Projection3D(View3D pView3D, Mirilix.Framework.View.BB3D.RenderState3D pRenderState)
        {
            // The annotation is taken from the render state rather than passed in, and every
            // projection setting is copied from its Projection.
            m_Annotation3D = pRenderState.cvz.Annotation3D;
            m_View3D = pView3D;
            m_ProjectionType = pRenderState.Projection.Type;
            m_ClippingStyle = pRenderState.Projection.ClippingStyle;
            m_ClipFar = pRenderState.Projection.ClipFar;
            m_ClipNear = pRenderState.Projection.ClipNear;
            m_NoClipFar = pRenderState.Projection.NoFarClip;
            m_FieldOfView = pRenderState.Projection.FieldOfViewAngle;
            // The diameter distance always starts at 0 here; only the adjustment below can change
            // it.
            m_DiameterDistance = 0.0f;
            m_DiameterDistanceType = pRenderState.Projection.DiameterDistanceType;
            m_OrthographicBindingScale = pRenderState.Projection.OrthographicBindingScale;
            m_OrthographicBinding = pRenderState.Projection.OrthographicBindingType;
            // The adjustment applies only when the render state's current view is orthographic but
            // the copied projection is not. In that case, a binding other than Height or Min
            // forces PS to the number 1. For example, with Width binding, ToDictionary then writes
            // PS 1.
            switch (pRenderState.CurrentView.Projection3D.ProjectionType)
            {
                case ProjectionTypeEnum.Orthographic:
                    if (m_ProjectionType != ProjectionTypeEnum.Orthographic)
                    {
                        switch (m_OrthographicBinding)
                        {
                            case OrthographicBindingEnum.Height:
                            case OrthographicBindingEnum.Min:
                                break;
                            default:
                                m_DiameterDistance = 1.0f;
                                m_DiameterDistanceType = OrthographicBindingEnum.None;
                                break;
                        }
                    }
                    break;
            }
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// Chaining to the perspective defaults gives every field a value first, so the dictionary
        /// only overrides the keys it actually contains. The source dictionary is cached as
        /// m_Dictionary.
        /// </summary>
        internal Projection3D(Annotation3D pAnnotation3D, View3D pView3D, PDFDictionary pDict)
            : this(pAnnotation3D, pView3D, ProjectionTypeEnum.Perspective)
        {
            m_Dictionary = pDict;
            LoadFromDictionary(pDict);
        }

        /// <summary>
        /// Clones this object, directing it to the new hosts.
        /// </summary>
        internal Projection3D Clone(Annotation3D pAnnotation3D, View3D pView3D)
        {
            // The new instance starts with its constructor defaults, and the assignments below
            // then overwrite every setting with this object's values.
            Projection3D projection3D = new Projection3D(pAnnotation3D, pView3D, m_ProjectionType);

            projection3D.m_ProjectionType = m_ProjectionType;
            projection3D.m_ClippingStyle = m_ClippingStyle;
            projection3D.m_ClipFar = m_ClipFar;
            projection3D.m_ClipNear = m_ClipNear;
            projection3D.m_FieldOfView = m_FieldOfView;
            projection3D.m_DiameterDistance = m_DiameterDistance;
            projection3D.m_DiameterDistanceType = m_DiameterDistanceType;
            projection3D.m_OrthographicBindingScale = m_OrthographicBindingScale;
            projection3D.m_OrthographicBinding = m_OrthographicBinding;
            projection3D.m_NoClipFar = m_NoClipFar;
            // The dictionary object is shared when the clone stays on the same annotation. A
            // different annotation gets a deep clone; when that clone is not a PDFDictionary, the
            // cast gives null. A null dictionary stays null.
            if (m_Annotation3D == pAnnotation3D)
                projection3D.m_Dictionary = m_Dictionary;
            else if (m_Dictionary != null)
                projection3D.m_Dictionary = m_Dictionary.Clone() as PDFDictionary;
            return projection3D;
        }

        /// <summary>
        /// Initializes this object with parameters from a dictionary.
        /// </summary>
        private void LoadFromDictionary(PDFDictionary pDict)
        {
            // Without a document nothing is read and the constructor defaults stay. Each key is
            // resolved through PDFOpenIfReference, so both direct values and indirect references
            // are accepted.
            if (pDict != null && m_Annotation3D != null && m_Annotation3D.Document != null)
            {
                Document pDoc = m_Annotation3D.Document;
                PDFName pName = pDoc.PDFOpenIfReference(pDict["Subtype"]) as PDFName;

                if (pName != null)
                {
                    // Unrecognised subtype names leave the type unchanged. A recognised one also
                    // resets the field of view to that type's default, which a later FOV key can
                    // still override.
                    switch (pName.Value)
                    {
                        case "O":
                            m_ProjectionType = ProjectionTypeEnum.Orthographic;
                            m_FieldOfView = (float)Math.PI / 6.0f;
                            break;
                        case "P":
                            m_ProjectionType = ProjectionTypeEnum.Perspective;
                            m_FieldOfView = (float)Math.PI / 8.0f;
                            break;
                    }
                }
                pName = pDoc.PDFOpenIfReference(pDict["CS"]) as PDFName;
                if (pName != null)
                {
                    switch (pName.Value)
                    {
                        case "ANF":
                            m_ClippingStyle = ClippingStyleEnum.Automatic;
                            break;
                        case "XNF":
                            m_ClippingStyle = ClippingStyleEnum.Explicit;
                            break;
                    }
                }
                // A missing or non-numeric F key marks the far plane as absent, and m_ClipFar
                // keeps its previous value.
                PDFNumber pNum = pDoc.PDFOpenIfReference(pDict["F"]) as PDFNumber;
                if (pNum != null)
                    m_ClipFar = pNum.ValueFloat;
                else
                    m_NoClipFar = true;
                // Infinite or NaN far values are treated like a missing key: the flag is set but
                // the value is kept, and ToDictionary then omits F.
                if (float.IsInfinity(m_ClipFar) || float.IsNaN(m_ClipFar))
                    m_NoClipFar = true;
                pNum = pDoc.PDFOpenIfReference(pDict["N"]) as PDFNumber;
                if (pNum != null)
                    m_ClipNear = pNum.ValueFloat;
                // A non-finite near value, or one from an earlier assignment, falls back to
                // CLIP_NEAR (1). A missing N key keeps the default.
                if (float.IsInfinity(m_ClipNear) || float.IsNaN(m_ClipNear))
                    m_ClipNear = CLIP_NEAR;
                pNum = pDoc.PDFOpenIfReference(pDict["FOV"]) as PDFNumber;
                // A zero FOV is ignored so the type's default stays. Other values are degrees, so
                // 30 becomes π/6 ≈ 0.524.
                if (pNum != null && pNum.ValueFloat != 0.0f)
                    m_FieldOfView = pNum.ValueFloat * (float)(Math.PI / 180.0);
                // PS may be a number, which sets the distance and type None, or a name, which only
                // changes the type and keeps the previous distance. Any other object is ignored.
                PDFObject pObj = pDoc.PDFOpenIfReference(pDict["PS"]);
                if (pObj is PDFNumber)
                {
                    m_DiameterDistance = (pObj as PDFNumber).ValueFloat;
                    m_DiameterDistanceType = OrthographicBindingEnum.None;
                }
                else if (pObj is PDFName)
                {
                    switch ((pObj as PDFName).Value)
                    {
                        case "W":
                            m_DiameterDistanceType = OrthographicBindingEnum.Width;
                            break;
                        case "H":
                            m_DiameterDistanceType = OrthographicBindingEnum.Height;
                            break;
                        case "Min":
                            m_DiameterDistanceType = OrthographicBindingEnum.Min;
                            break;
                        case "Max":
                            m_DiameterDistanceType = OrthographicBindingEnum.Max;
                            break;
                        case "Absolute":
                            m_DiameterDistanceType = OrthographicBindingEnum.Absolute;
                            break;
                    }
                }
                // OS is stored as-is, unlike the view-node constructors, which take a reciprocal
                // of a height.
                pNum = pDoc.PDFOpenIfReference(pDict["OS"]) as PDFNumber;
                if (pNum != null)
                    m_OrthographicBindingScale = pNum.ValueFloat;
                // Unknown OB names leave the Absolute default from the constructor in place.
                pName = pDoc.PDFOpenIfReference(pDict["OB"]) as PDFName;
                if (pName != null)
                {
                    switch (pName.Value)
                    {
                        case "W":
                            m_OrthographicBinding = OrthographicBindingEnum.Width;
                            break;
                        case "H":
                            m_OrthographicBinding = OrthographicBindingEnum.Height;
                            break;
                        case "Min":
                            m_OrthographicBinding = OrthographicBindingEnum.Min;
                            break;
                        case "Max":
                            m_OrthographicBinding = OrthographicBindingEnum.Max;
                            break;
                        case "Absolute":
                            m_OrthographicBinding = OrthographicBindingEnum.Absolute;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Converts this object to a dictionary.
        /// </summary>
        internal PDFDictionary ToDictionary()
        {
            // Every call discards the cached dictionary and builds a new one. When there is no
            // document the method returns null and the cache is left null.
            m_Dictionary = null;
            if (m_Annotation3D != null && m_Annotation3D.Document != null)
            {
                Document pDoc = m_Annotation3D.Document;

                m_Dictionary = new PDFDictionary();
                // Only the key that belongs to the type is written: OS for orthographic, or FOV in
                // degrees for perspective. For example, π/8 is written as 22.5.
                switch (m_ProjectionType)
                {
                    case ProjectionTypeEnum.Orthographic:
                        m_Dictionary["Subtype"] = new PDFName("O", false);
                        m_Dictionary["OS"] = new PDFNumberTiny(m_OrthographicBindingScale);
                        break;
                    case ProjectionTypeEnum.Perspective:
                        m_Dictionary["Subtype"] = new PDFName("P", false);
                        m_Dictionary["FOV"] = new PDFNumber(m_FieldOfView * (float)(180.0 / Math.PI));
                        break;
                }
                // Automatic clipping writes no CS, F or N keys, so clip values only survive a
                // round trip under Explicit clipping.
                switch (m_ClippingStyle)
                {
                    case ClippingStyleEnum.Explicit:
                        m_Dictionary["CS"] = new PDFName("XNF", false);
                        // F is skipped when the far plane is marked absent, which is how
                        // LoadFromDictionary recognises it again.
                        if (!m_NoClipFar)
                            m_Dictionary["F"] = new PDFNumber(m_ClipFar);
                        m_Dictionary["N"] = new PDFNumber(m_ClipNear);
                        break;
                    case ClippingStyleEnum.Automatic:
                        break;
                }
                // Type None writes the stored distance as a number, and the named types write
                // their names. Absolute has no case, so PS is left out.
                switch (m_DiameterDistanceType)
                {
                    case OrthographicBindingEnum.None:
                        m_Dictionary["PS"] = new PDFNumber(m_DiameterDistance);
                        break;
                    case OrthographicBindingEnum.Width:
                        m_Dictionary["PS"] = new PDFName("W", false);
                        break;
                    case OrthographicBindingEnum.Height:
                        m_Dictionary["PS"] = new PDFName("H", false);
                        break;
                    case OrthographicBindingEnum.Min:
                        m_Dictionary["PS"] = new PDFName("Min", false);
                        break;
                    case OrthographicBindingEnum.Max:
                        m_Dictionary["PS"] = new PDFName("Max", false);
                        break;
                }
                // None is written as W. Absolute has no case, so no OB key is written for the
                // default binding.
                switch (m_OrthographicBinding)
                {
                    case OrthographicBindingEnum.None:
                    case OrthographicBindingEnum.Width:
                        m_Dictionary["OB"] = new PDFName("W", false);
                        break;
                    case OrthographicBindingEnum.Height:
                        m_Dictionary["OB"] = new PDFName("H", false);
                        break;
                    case OrthographicBindingEnum.Min:
                        m_Dictionary["OB"] = new PDFName("Min", false);
                        break;
                    case OrthographicBindingEnum.Max:
                        m_Dictionary["OB"] = new PDFName("Max", false);
                        break;
                }
            }
            return m_Dictionary;
        }

        #endregion Internal Methods

        #region Public Properties

        public enum ProjectionTypeEnum
        {
            Orthographic,
            Perspective
        }

        /// <summary>
        /// Changing the type here, or through SetProjectionType, does not reset the field of view
        /// to the new type's default.
        /// </summary>
        public ProjectionTypeEnum ProjectionType
        {
            get { return m_ProjectionType; }
            set { m_ProjectionType = value; }
        }

        public enum ClippingStyleEnum
        {
            Explicit,
            Automatic
        }

        public ClippingStyleEnum ClippingStyle
        {
            get { return m_ClippingStyle; }
        }

        public float ClipFar
        {
            get { return m_ClipFar; }
        }

        public float ClipNear
        {
            get { return m_ClipNear; }
        }

        public enum OrthographicBindingEnum
        {
            None,
            Width,
            Height,
            Min,
            Max,
            Absolute
        }

        public OrthographicBindingEnum DiameterDistanceType
        {
            get { return m_DiameterDistanceType; }
        }

        public float OrthographicBindingScale
        {
            get { return m_OrthographicBindingScale; }
        }

        public bool NoClipFar
        {
            get { return m_NoClipFar; }
        }

        public void SetProjectionType(ProjectionTypeEnum pType)
        {
            m_ProjectionType = pType;
        }

        /// <summary>
        /// Converts between the radian field and degrees; for example, setting 90 stores π/2 ≈
        /// 1.571.
        /// </summary>
        public float FieldOfViewDegrees
        {
            get { return (float)(m_FieldOfView * 180.0f / Math.PI); }
            set { m_FieldOfView = (float)(value * Math.PI / 180.0); }
        }

        /// <summary>
        /// Returns the stored radians widened to double, with no conversion to degrees.
        /// </summary>
        public double FieldOfView
        {
            get { return m_FieldOfView; }
        }

        #endregion Public Properties

        #region Public Members

        public const float UCS_GRID_SIZE = 400f;
        public const float UCS_GRID_OFFSET = 25f;

        /// <summary>
        /// Defaults for the clip planes: the fixed-default constructor uses both, and
        /// LoadFromDictionary falls back to CLIP_NEAR for non-finite near values.
        /// </summary>
        public const float CLIP_NEAR = 1f;
        public const float CLIP_FAR = 100000f;

        #endregion Public Members

        #region Private Members

        private Annotation3D m_Annotation3D;
        private View3D m_View3D;
        /// <summary>
        /// The dictionary last loaded from or generated by ToDictionary; Clone either shares or
        /// clones it.
        /// </summary>
        private PDFDictionary m_Dictionary;
        private ProjectionTypeEnum m_ProjectionType;
        private ClippingStyleEnum m_ClippingStyle;
        /// <summary>
        /// m_ClipFar is written out only when m_NoClipFar is false.
        /// </summary>
        private float m_ClipFar;
        private float m_ClipNear;
        /// <summary>
        /// In radians; the dictionaries, the U3D constructors and FieldOfViewDegrees all use
        /// degrees.
        /// </summary>
        private float m_FieldOfView;
        private bool m_NoClipFar;
        /// <summary>
        /// Meaningful only when m_DiameterDistanceType is None; otherwise PS is written as a name.
        /// </summary>
        private float m_DiameterDistance;
        private OrthographicBindingEnum m_DiameterDistanceType;
        /// <summary>
        /// Written as OS only for orthographic projections.
        /// </summary>
        private float m_OrthographicBindingScale;
        private OrthographicBindingEnum m_OrthographicBinding;

        #endregion Private Members
    }
}
