using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.Fonts;
using Mirilix.Framework;
using Mirilix.Framework.BB3D;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.View;
using DradeZa.View.Widgets;
using Mirilix.Properties;
using Mirilix.Util._3D;

namespace DradeZa.PDFGraphics3D
{
    public class View3D
    {

        #region Variables

        /// <summary>
        /// Stands in for a server-assigned ID of 0. Plain 0 in m_RemoteID means "no remote ID", so
        /// a real 0 needs a distinct value. int.MinValue is used for this.
        /// </summary>
        private const int FLAG_NULL_REMOTE_ID = int.MinValue;

        /// <summary>
        /// The encapsulating 3D Annotation.
        /// </summary>
        private Annotation3D m_Annotation3D;

        /// <summary>
        /// PDF Dictionary Representation
        /// </summary>
        private PDFDictionary m_Dict;

        /// <summary>
        /// The Name of the View that is shown in the ViewSelection Dropdown
        /// </summary>
        private string m_ExternalName;

        /// <summary>
        /// Internal Name of the View. Used only to unique identify the view, not seen by the end users.
        /// </summary>
        private string m_InternalName;

        /// <summary>
        /// The Backing mode of the View.
        /// </summary>
        private View3DEnum m_Mode;

        /// <summary>
        /// Signals the AR to the View has a Projection Settings
        /// </summary>
        private bool m_HasProjection;

        /// <summary>
        /// Signals the AR to the View has a Background Setings
        /// </summary>
        private bool m_HasBackground;

        /// <summary>
        /// Signals the AR to the View has a RenderMode Setings
        /// </summary>
        private bool m_HasRenderMode;

        /// <summary>
        /// Signals the AR to the View has a Lightening Setings
        /// </summary>
        private bool m_HasLighting;

        /// <summary>
        /// Signals the view has a ViewNode Dictionary
        /// </summary>
        private bool m_HasViewNodes;

        /// <summary>
        /// Signals if the user can reset all nodes that are not visible by default.
        /// </summary>
        private bool m_HasViewArrayReset;

        /// <summary>
        /// Projection Settings
        /// </summary>
        private Projection3D m_Projection;

        /// <summary>
        /// Background Settings
        /// </summary>
        private Background3D m_Background;

        /// <summary>
        /// RenderMode Settings
        /// </summary>
        private RenderMode3D m_RenderMode;

        /// <summary>
        /// Lighting Settings
        /// </summary>
        private Lighting3D m_Lighting;

        /// <summary>
        /// Signals that the AR has CrossSection Setings
        /// </summary>
        private bool m_HasCrossSection;

        /// <summary>
        /// CrossSection State
        /// </summary>
        private List<CrossSection3D> m_CrossSections;

        /// <summary>
        /// DataStudio ViewNode Dictionary
        /// </summary>
        private Dictionary<string, ViewNode3D> m_ViewNodeDict;

        /// <summary>
        /// A viewnode id to try to restore when given a U3D. Likely all the camera data is missing and we can only get this.
        /// </summary>
        private string m_U3DPath;

        /// <summary>
        /// Camera transform for the 3D view.
        /// </summary>
        private BBMatrix44 m_CameraView;

        /// <summary>
        /// DataStudio view orbit distance.
        /// </summary>
        private float m_CenterOfOrbitDistance;

        public BBMatrix44 ViewProjection;

        /// <summary>
        /// The Center has been commputed for this rotation
        /// </summary>
        private bool m_CenterComputed;

        /// <summary>
        /// Computed Mid point of the line of sight within 4 rotations.
        /// Used for depiciting the rotation.
        /// </summary>
        private BBVector3 m_IndicatorCenter;

        /// <summary>
        /// keeps track if the AR has send the 3Dview to the Plugin
        /// </summary>
        private bool m_RemoteAddSuccess;

        /// <summary>
        /// Remote ID of the view.
        /// </summary>
        private int m_RemoteID;

        /// <summary>
        /// Remote IDs keyed by internal name. The map is static, so it is shared by every View3D in
        /// the process. Entries are written by SetRemoteID and read back when a view is loaded from
        /// a dictionary of a remote document.
        /// </summary>
        private static Dictionary<string, int> s_RemoteIDs = new Dictionary<string, int>();

        #endregion

        #region AR Only

        /// <summary>
        /// Signals that the view should be checked for possibley Microstation bug.
        /// </summary>
        public bool DoMicrostationCheck
        {
            get;
            private set;
        }

        /// <summary>
        /// The cross section list.
        /// </summary>
        public IReadOnlyList<CrossSection3D> CrossSectionList => m_CrossSections;

        /// <summary>
        /// a extra reder setting to get around a Data studio 11.8 bug. There clip planes are inverted.
        /// Insted of C2W 10 .. 5000 we get C2W -10 .. -5000.
        /// This will allow the render to flip the Clip sign. 
        /// </summary>
        public float ProjectionClipNear => m_Projection.ClipNear;

        /// <summary>
        /// a extra reder setting to get around a Data studio 11.8 bug. There clip planes are inverted.
        /// Insted of C2W 10 .. 5000 we get C2W -10 .. -5000.
        /// This will allow the render to flip the Clip sign. 
        /// </summary>
        public float ProjectionClipFar => m_Projection.ClipFar;

        /// <summary>
        /// DataStudio ViewNode Dictionary
        /// </summary>
        public Dictionary<string, ViewNode3D> ViewNodeDict => m_ViewNodeDict;

        /// <summary>
        /// Center of orbit for display markup indicator.
        /// </summary>
        public BBVector3 MarkupIndicatorPosition
        {
            get => m_IndicatorCenter;
        }

        #endregion Ar Only

        #region CTOR

        /// <summary>
        /// Simple constructor to create something but not fill it in could be used when the indicator
        /// is empty or a failure has occured.
        /// </summary>
        /// <param name="pAnnotation3D"></param>
        private View3D(Annotation3D pAnnotation3D)
        {
            m_U3DPath = null;
            m_Annotation3D = pAnnotation3D;
            m_CameraView = BBMatrix44.Identity;
            m_ExternalName = null;
            m_InternalName = PDFUtil.BuildUniqueID();
            m_Mode = View3DEnum.None;
            m_CenterOfOrbitDistance = 0f;

            m_Projection = null;
            m_HasViewArrayReset = false;
            m_HasCrossSection = false;
            DoMicrostationCheck = false;
            m_RemoteID = 0;
        }

        /// <summary>
        /// This is the ctor for any new view.added by the suer from PDF document viewer
        /// </summary>
        /// <param name="pAnnotation3D">the annotation that owns the view</param>
        /// <param name="pExternalName">the external name name</param>
        public View3D(Annotation3D pAnnotation3D, string pExternalName)
        {
            m_U3DPath = null;
            m_Annotation3D = pAnnotation3D;
            m_CameraView = BBMatrix44.Identity;
            m_ExternalName = pExternalName;
            m_InternalName = null;
            m_Mode = View3DEnum.None;
            m_CenterOfOrbitDistance = 0f;

            //Backing
            m_Projection = new Projection3D(m_Annotation3D, this, Projection3D.ProjectionTypeEnum.Perspective);
            m_Background = new Background3D(m_Annotation3D);
            m_Lighting = new Lighting3D(m_Annotation3D);
            m_RenderMode = new RenderMode3D(m_Annotation3D);
            m_HasViewArrayReset = false;
            m_HasCrossSection = false;

            DoMicrostationCheck = false;
            m_RemoteID = 0;
            BuildDictionary(true);
        }

        /// <summary>
        /// New 3D View add from the DataSTuido panel.
        /// </summary>
        /// <param name="pBB3DControl">the control</param>
        /// <param name="pAnnotation3D">the annotation</param>
        /// <param name="pView3DData">the view data</param>
        public View3D(BB3DControl pBB3DControl, Annotation3D pAnnotation3D, View3DData pView3DData, Color pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            m_U3DPath = null;
            m_Annotation3D = pAnnotation3D;
            m_CameraView = BBMatrix44.Identity;
            m_ExternalName = pView3DData.Name;
            m_CameraView = pView3DData.Camera;
            m_CameraView.Invert();
            // The inverted camera is turned by π around yaw (Y) to match this renderer's facing.
            // The same turn is applied to U3D view nodes in ResolveU3DView and in the U3D
            // constructor.
            m_CameraView *= BBMatrix44.RotationYawPitchRoll((float) Math.PI, 0, 0);

            m_InternalName = null;
            m_Mode = View3DEnum.C2W;
            m_CenterOfOrbitDistance = 0f;

            m_HasProjection = true;
            m_Projection = new Projection3D(m_Annotation3D, this, pView3DData);

            m_HasBackground = true;
            m_Background = new Background3D(m_Annotation3D);
            m_Background.Color = pBackground;

            m_HasLighting = true;
            m_Lighting = new Lighting3D(m_Annotation3D);
            m_Lighting.LightingType = pLighting;

            m_HasRenderMode = true;
            m_RenderMode = new RenderMode3D(m_Annotation3D);
            m_RenderMode.RenderModeType = pRenderMode;

            m_HasViewArrayReset = false;
            m_HasCrossSection = false;

            // Computed after the camera matrix is final, because the distance depends on it.
            m_CenterOfOrbitDistance = (float) pBB3DControl.CommandCenter.ComputeCenterOfOrbitDistance(pBB3DControl.Renderer, m_CameraView);

            m_RemoteID = 0;
            DoMicrostationCheck = false;
            // Camera resources named "camera_revit" are zoomed to fit the parts at scale 1.0 and
            // replace the computed projection.
            if (pView3DData.ResourceName == "camera_revit")
            {
                SnapToControl(pBB3DControl, 1.0f); //Revit Ortho View
            }
            BuildDictionary(true);
        }

        /// <summary>
        /// New 3D View add from the Redline panel. This is simular to the DataSTuido except we take
        /// the Bounding box of all the geometry and snap the view.
        /// </summary>
        /// <param name="pBB3DControl">the control</param>
        /// <param name="pAnnotation3D">the annotation</param>
        /// <param name="pView3DAddType">the view type</param>
        public View3D(BB3DControl pBB3DControl, Annotation3D pAnnotation3D, View3DAddType pView3DAddType, Color pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            if (pBB3DControl == null)
            {
                Redline.DoMessageDebug("view.constructor: control null");
            }
            if (pAnnotation3D == null)
            {
                Redline.DoMessageDebug("view.constructor: annotation null");
            }
            m_U3DPath = null;
            m_Annotation3D = pAnnotation3D;
            m_CameraView = BBMatrix44.Identity;

            //Default Front Isometric
            BBVector3 xCenter = pBB3DControl.CommandCenter.PartGroup.Center;
            BBVector3 xPos = xCenter;
            BBVector3 xUp = xCenter;
            float xDist = 1000.0f;
            float xScale = 1.25f;

            switch (pView3DAddType)
            {
                case View3DAddType.Front_Orthoginal:
                case View3DAddType.Front_Perspective:
                // Unknown add types fall back to the front view.
                default:
                    xPos.Y -= xDist;
                    xUp = BBVector3.UnitZ;
                    m_ExternalName = Resources.StrFront;
                    break;

                case View3DAddType.Back_Orthoginal:
                case View3DAddType.Back_Perspective:
                    xPos.Y -= xDist;
                    xUp = -BBVector3.UnitZ;
                    m_ExternalName = Resources.StrBack;
                    break;

                case View3DAddType.Left_Orthoginal:
                case View3DAddType.Left_Perspective:
                    xPos.Y -= xDist;
                    xUp = BBVector3.UnitX;
                    m_ExternalName = Resources.StrLeft;
                    break;

                case View3DAddType.Right_Orthoginal:
                case View3DAddType.Right_Perspective:
                    xPos.Y -= xDist;
                    xUp = -BBVector3.UnitX;
                    m_ExternalName = Resources.StrRight;
                    break;

                case View3DAddType.Top_Orthoginal:
                case View3DAddType.Top_Perspective:
                    xPos.Z += xDist;
                    xUp = BBVector3.UnitY;
                    m_ExternalName = Resources.StrTop;
                    break;

                case View3DAddType.Bottom_Orthoginal:
                case View3DAddType.Bottom_Perspective:
                    xPos.Z -= xDist;
                    xUp = -BBVector3.UnitY;
                    m_ExternalName = Resources.StrBottom;
                    break;

                case View3DAddType.Iso_Orthoginal:
                case View3DAddType.Iso_Perspective:
                    xPos.Y -= xDist;
                    // The iso camera sits 1000 in front (−Y) and 200 above (1000 / 5) the parts
                    // center. Its up vector is skewed instead of axis-aligned, and it uses scale
                    // 1.0 instead of 1.25.
                    xPos.Z += xDist / 5f;
                    xUp = new BBVector3(1, 0.20f, 0.45f);
                    xScale = 1.0f;
                    m_ExternalName = Resources.StrIso;
                    break;
            }

            m_ExternalName = pAnnotation3D.EscapeSpecialAuthorizedChars(m_ExternalName);

            // This value is overwritten just below. The distance that is kept comes from
            // ComputeCenterOfOrbitDistance and then SnapToControl.
            m_CenterOfOrbitDistance = xDist;
            m_CameraView = BBMatrix44.LookAtLH(xPos, xCenter, xUp);
            m_CameraView.Invert();

            m_InternalName = null;
            m_Mode = View3DEnum.C2W;
            m_CenterOfOrbitDistance = 0f;

            //Backing
            m_HasProjection = true;
            Projection3D.ProjectionTypeEnum xProject = Projection3D.ProjectionTypeEnum.Perspective;
            switch (pView3DAddType)
            {
                case View3DAddType.Front_Orthoginal:
                case View3DAddType.Top_Orthoginal:
                case View3DAddType.Left_Orthoginal:
                case View3DAddType.Iso_Orthoginal:
                case View3DAddType.Right_Orthoginal:
                case View3DAddType.Back_Orthoginal:
                case View3DAddType.Bottom_Orthoginal:
                    xProject = Projection3D.ProjectionTypeEnum.Orthographic;
                    break;
            }
            m_Projection = new Projection3D(m_Annotation3D, this, xProject);

            m_HasBackground = true;
            m_Background = new Background3D(m_Annotation3D);
            m_Background.Color = pBackground;

            m_HasLighting = true;
            m_Lighting = new Lighting3D(m_Annotation3D);
            m_Lighting.LightingType = pLighting;

            m_HasRenderMode = true;
            m_RenderMode = new RenderMode3D(m_Annotation3D);
            m_RenderMode.RenderModeType = pRenderMode;

            m_HasViewArrayReset = false;
            m_HasCrossSection = false;

            m_CenterOfOrbitDistance = (float) pBB3DControl.CommandCenter.ComputeCenterOfOrbitDistance(pBB3DControl.Renderer, m_CameraView);

            //Now we do 2 trnaform steps. One the we get the view matrix and center of orbit from the GUI control.
            SnapToControl(pBB3DControl, xScale);

            DoMicrostationCheck = false;
            BuildDictionary(true);
            m_RemoteID = 0;
        }

        /// <summary>
        /// Works on a clone of the control's render state so the live view is not disturbed.
        /// ZoomToParts(null, pScale) fits all parts, and a scale above 1 leaves a margin; for
        /// example, 1.25 is used for the axis views.
        /// </summary>
        private void SnapToControl(BB3DControl pControl, float pScale)
        {
            //Controller is sloppy. We look to get the view WS matrix
            RenderState3D xState = pControl.CommandCenter.RenderState.Clone();
            xState.SetView(this);
            xState.Renderer = pControl.Renderer;
            xState.ZoomToParts(null, pScale);
            m_CameraView = xState.View;
            m_CenterOfOrbitDistance = xState.CenterOfOrbitDistance;
            m_Projection = new Projection3D(this, xState);
        }

        /// <summary>
        /// DataStudio View Contstructor
        /// </summary>
        /// <param name="pAnnotation3D">the annotation</param>
        /// <param name="pViewNode">the view node</param>
        public View3D(Annotation3D pAnnotation3D, U3DBlockViewNode pViewNode) : this(pAnnotation3D)
        {
            m_U3DPath = null;
            m_Annotation3D = pAnnotation3D;
            m_CameraView = BBMatrix44.Identity;
            m_ExternalName = null;
            m_InternalName = ((U3DBlock) pViewNode).Name;
            m_Mode = View3DEnum.U3D;
            // Takes the view node's first parent transform as its placement, so a node with no
            // parents throws. The rest of the node hierarchy is not composed in.
            m_CameraView = ((U3DBlockNode) pViewNode).ParentNodes[0].Matrix;
            m_CameraView.Invert();
            m_CameraView *= BBMatrix44.RotationYawPitchRoll((float) Math.PI, 0, 0);
            // Removes a mirroring left in the matrix after the inversion and the π turn.
            if (MatrixUtil.NegativelyScaled(m_CameraView))
            {
                m_CameraView *= BBMatrix44.Scaling(-1, 1, 1);
            }

            m_HasProjection = true;
            m_Projection = new Projection3D(pAnnotation3D, this, pViewNode);
            m_HasBackground = false;
            m_HasRenderMode = false;
            m_HasLighting = false;
            m_HasViewNodes = false;
            m_Background = new Background3D(m_Annotation3D);
            m_Lighting = new Lighting3D(m_Annotation3D);
            m_RenderMode = new RenderMode3D(m_Annotation3D);
            m_RemoteID = 0;
            // Marks the indicator center stale, so it is recomputed against the new camera.
            ResetIndicatorPosition();
        }

        /// <summary>
        /// Create the view from a PDFDictionaryStream
        /// </summary>
        /// <param name="pAnnotation3D">the annotation</param>
        /// <param name="pDict">the dictionary</param>
        internal View3D(Annotation3D pAnnotation3D, PDFDictionary pDict) : this(pAnnotation3D)
        {
            // m_Dict has to be set before Load. The chained this(pAnnotation3D) constructor never
            // assigns m_Dict.
            m_Dict = pDict; //Must Be Set Here. Won't work in this(pAnnotation3D) 
            m_RemoteID = 0;
            Load(pDict);
            if (m_Annotation3D.Document.IsRemote)
            {
                // Leaves m_RemoteID at 0 when the internal name has no entry, because TryGetValue
                // writes default(int) on a miss. Load must run first, since it sets
                // m_InternalName.
                s_RemoteIDs.TryGetValue(m_InternalName, out m_RemoteID);
            }
            DoMicrostationCheck = true;
        }

        /// <summary>
        /// Create the view from a remote View Collection Selection
        /// </summary>
        /// <param name="pAnnotation3D">the annotation</param>
        /// <param name="pRemoteID">the PDFServer ID</param>
        /// <param name="pStrDict">the dictionary</param>
        public View3D(Annotation3D pAnnotation3D, int pRemoteID, string pStrDict) : this(pAnnotation3D)
        {
            m_Dict = PDFObject.ParseData(pStrDict) as PDFDictionary;
            Load(m_Dict);
            SetRemoteID(pRemoteID);
        }

        /// <summary>
        /// Create by using a collection of visable parts to create the view node dictionary
        /// </summary>
        /// <param name="pRenderState">the render state</param>
        /// <param name="pParts">the parts</param>
        public View3D(RenderState3D pRenderState, IEnumerable<APart3D> pParts) : this(pRenderState.Owner.Annotation3D)
        {
            m_ExternalName = pRenderState.CurrentView.ExternalName;
            m_InternalName = pRenderState.CurrentView.InternalName;
            m_Mode = View3DEnum.C2W;
            m_CameraView = pRenderState.View;
            m_CenterOfOrbitDistance = pRenderState.CenterOfOrbitDistance;

            m_HasProjection = true;
            m_Projection = new Projection3D(this, pRenderState);

            m_HasLighting = true;
            m_Lighting = new Lighting3D(m_Annotation3D, pRenderState.LightingMode);

            m_HasRenderMode = true;
            m_RenderMode = pRenderState.CurrentView.RenderMode.Clone(m_Annotation3D);
            m_RenderMode.RenderModeType = pRenderState.RenderMode;

            m_HasBackground = true;
            m_Background = pRenderState.CurrentView.m_Background.Clone(m_Annotation3D);
            m_Background.Color = pRenderState.BackgroundColor;

            m_CrossSections = new List<CrossSection3D>(6);
            // The assignment inside the condition also sets m_HasCrossSection. Planes are
            // converted only while sectioning is enabled; otherwise the list stays empty.
            if (m_HasCrossSection = pRenderState.CrossSectionManager.IsCrossSectionEnabled)
            {
                foreach (SectionPlane xSection in pRenderState.CrossSectionManager.SectionPlaneList)
                {
                    m_CrossSections.Add(xSection.ToCrossSection3D());
                }
            }

            m_ViewNodeDict = pRenderState.BuildViewNodeDict(pParts);
            // The flag follows what BuildViewNodeDict returns, so it is set only when at least one
            // part had overrides.
            m_HasViewNodes = m_ViewNodeDict.Count > 0;
            m_HasViewArrayReset = true;
        }
        #endregion

        #region instant methods
        internal bool HasXRefPtr(PDFXRefPtr pPtr)
        {
            return XRefPtr != null && XRefPtr.Equals(pPtr);
        }

        /// <summary>
        /// Make a copy of the view
        /// </summary>
        /// <param name="pKeepRemoteID">copy the remote id to the new view</param>
        /// <returns></returns>
        internal View3D Copy(bool pKeepRemoteID = true)
        {
            return Copy(null, pKeepRemoteID);
        }

        /// <summary>
        /// Make a copy of the view
        /// </summary>
        /// <param name="pNewParts">the apart3d used for the view node</param>
        /// <param name="pKeepRemoteID">copy the remote id to the new view</param>
        /// <returns></returns>
        internal View3D Copy(APart3D pNewParts, bool pKeepRemoteID = true)
        {
            View3D xView = new View3D(m_Annotation3D);
            xView.m_Dict = m_Dict;
            xView.m_ExternalName = m_ExternalName;
            xView.m_InternalName = m_InternalName;
            xView.m_Mode = m_Mode;
            xView.m_CameraView = m_CameraView;
            xView.m_CenterOfOrbitDistance = m_CenterOfOrbitDistance;
            xView.m_U3DPath = m_U3DPath;

            xView.m_HasProjection = m_HasProjection;
            if (m_Projection != null)
            {
                xView.m_Projection = m_Projection.Clone(m_Annotation3D, xView);
            }
            xView.m_HasBackground = m_HasBackground;
            if (m_Background != null)
            {
                xView.m_Background = m_Background.Clone(m_Annotation3D);
            }
            xView.m_HasRenderMode = m_HasRenderMode;
            if (m_RenderMode != null)
            {
                xView.m_RenderMode = m_RenderMode.Clone(m_Annotation3D);
            }
            xView.m_HasLighting = m_HasLighting;
            if (m_Lighting != null)
            {
                xView.m_Lighting = m_Lighting.Clone(m_Annotation3D);
            }
            xView.m_HasViewNodes = m_HasViewNodes;
            xView.m_HasCrossSection = m_HasCrossSection;
            // Cross sections are cloned one by one. A null list stays null.
            xView.m_CrossSections = m_CrossSections?.Select(o => o.Clone()).ToList();
            if (m_HasViewNodes)
            {
                // Unless pNewParts is given, the view-node dictionary is shared by reference
                // between source and copy.
                xView.m_ViewNodeDict = m_ViewNodeDict;
                if (pNewParts != null)
                {
                    // The copy gets its own rebuilt dictionary; the source view keeps its own.
                    xView.m_ViewNodeDict = BuildViewNodeDict(pNewParts);
                }
            }
            xView.m_HasViewArrayReset = m_HasViewArrayReset;

            // Forces the copy to recompute the indicator center on its next UpdateCenter.
            xView.m_CenterComputed = false;

            // Without pKeepRemoteID the copy keeps 0 and counts as unregistered.
            if (pKeepRemoteID)
            {
                xView.m_RemoteID = m_RemoteID;
            }

            return xView;
        }

        public string GetDataStudio()
        {
            // Rebuilds with pNew true, which gives the view a new internal name and dictionary
            // every time it is called.
            BuildDictionary(true);
            var x = PDFDictionary.CopyResolved(m_Annotation3D.Document, m_Dict);
            string xStrDict = x.ToPDFString();
            return xStrDict;
        }

        public string GetDataExport()
        {
            var x = PDFDictionary.CopyResolved(m_Annotation3D.Document, m_Dict);
            string xStrDict = x.ToPDFString();
            return xStrDict;
        }

        #endregion


        #region Instant Methods DataStudio

        /// <summary>
        /// Load the view from its PDF dictionary
        /// </summary>
        /// <param name="pDict">the dictionary</param>
        private void Load(PDFDictionary pDict)
        {
            if (pDict != null && pDict.KeyCount() != 0 && m_Annotation3D != null)
            {
                Document xDoc = m_Annotation3D.Document;
                if (xDoc == null)
                    return;

                //Name
                PDFString xName = xDoc.Resolve(pDict["XN"]) as PDFString;
                if (xName != null)
                {
                    PDFTextString xDecName = new PDFTextString(xName);
                    m_ExternalName = xDecName.Value;
                }
                else
                {
                    m_ExternalName = Resources.StrDefault;
                }

                //Internal
                PDFString xInternal = xDoc.Resolve(pDict["IN"]) as PDFString;
                if (xInternal != null)
                {
                    PDFTextString xDecInternal = new PDFTextString(xInternal);
                    m_InternalName = xDecInternal.Value;
                }
                else
                {
                    m_InternalName = PDFUtil.BuildUniqueID();
                }

                //Mode
                PDFName xMode = xDoc.Resolve(pDict["MS"]) as PDFName;
                if (xMode != null)
                {
                    switch (xMode.Value)
                    {
                        case "M":
                            m_Mode = View3DEnum.C2W;
                            break;

                        case "U3D":
                            m_Mode = View3DEnum.U3D;
                            break;
                    }
                }

                PDFNumber xOrthoScale = null;
                
                // Only C2W and U3D are handled; every other mode, including None, falls to the U3D
                // branch. "MS" values other than "M" and "U3D" leave m_Mode unchanged.
                switch (m_Mode)
                {
                    case View3DEnum.C2W:
                        {
                            PDFArray xC2W = xDoc.Resolve(pDict["C2W"]) as PDFArray;
                            if (xC2W != null)
                            {
                                m_CameraView = BBMatrix44.Identity;
                                // The indices follow the 12-number layout written by
                                // BuildDictionary. An array shorter than 12, or an entry that is
                                // not a PDFNumber, throws here.
                                m_CameraView.M11 = (xC2W[0] as PDFNumber).ValueFloat;
                                m_CameraView.M12 = (xC2W[1] as PDFNumber).ValueFloat;
                                m_CameraView.M13 = (xC2W[2] as PDFNumber).ValueFloat;

                                m_CameraView.M21 = (xC2W[3] as PDFNumber).ValueFloat;
                                m_CameraView.M22 = (xC2W[4] as PDFNumber).ValueFloat;
                                m_CameraView.M23 = (xC2W[5] as PDFNumber).ValueFloat;

                                m_CameraView.M31 = (xC2W[6] as PDFNumber).ValueFloat;
                                m_CameraView.M32 = (xC2W[7] as PDFNumber).ValueFloat;
                                m_CameraView.M33 = (xC2W[8] as PDFNumber).ValueFloat;

                                m_CameraView.M41 = (xC2W[9] as PDFNumber).ValueFloat;
                                m_CameraView.M42 = (xC2W[10] as PDFNumber).ValueFloat;
                                m_CameraView.M43 = (xC2W[11] as PDFNumber).ValueFloat;
                            }
                            // The inversion runs even when C2W is missing. In that case
                            // m_CameraView keeps whatever the chained constructor set, which is
                            // Identity, and Identity inverts to itself.
                            m_CameraView.Invert();
                            // If the stored matrix mirrors the scene, this flips X back so the
                            // camera is not left with a mirrored basis.
                            if (MatrixUtil.NegativelyScaled(m_CameraView))
                            {
                                m_CameraView *= BBMatrix44.Scaling(-1, 1, 1);
                            }

                            xOrthoScale = xDoc.Resolve(pDict["CO"]) as PDFNumber;
                        }
                        break;

                    case View3DEnum.U3D:
                    default:
                        {
                            PDFObject xU3DPath = xDoc.Resolve(pDict["U3DPath"]);
                            string xStrPath = "";
                            if (xU3DPath is PDFArray)
                            {
                                PDFArray xU3DPathARray = xU3DPath as PDFArray;
                                for (int i = 0; i < xU3DPathARray.Length; ++i)
                                {
                                    PDFString xStrPathObj = xDoc.Resolve(xU3DPathARray[i]) as PDFString;
                                    if (xStrPathObj != null)
                                    {
                                        // Each path segment is prefixed with a backslash, so the
                                        // result starts with a separator. For example, the array
                                        // ["A","B"] gives "\A\B". GetViewNodeMatrix uses only the
                                        // last segment.
                                        xStrPath += @"\" + xStrPathObj.Value;
                                    }
                                }
                            }
                            else if (xU3DPath is PDFString)
                            {
                                PDFTextString xStrPathObj = new PDFTextString(xU3DPath as PDFString);
                                xStrPath += @"\" + xStrPathObj.Value;
                            }
                            //if path is empty we need some path;
                            if (string.IsNullOrEmpty(xStrPath))
                            {
                                //Try to fall back to the name if we only have a view.
                                xStrPath = m_ExternalName == "Default" ? "DefaultView" : m_ExternalName;
                            }
                            m_U3DPath = xStrPath;
                            m_CameraView = BBMatrix44.Identity;
                            xOrthoScale = xDoc.Resolve(pDict["CO"]) as PDFNumber;
                        }
                        break;
                }

                if (xOrthoScale != null)
                {
                    m_CenterOfOrbitDistance = xOrthoScale.ValueFloat;
                }

                //Projections
                PDFDictionary xProjectDict = xDoc.Resolve(pDict["P"]) as PDFDictionary;
                // The Has* flags record whether the key was present. The backing objects are built
                // even when it is absent (with a null dictionary), so the getters never return
                // null after Load.
                m_HasProjection = xProjectDict != null;
                m_Projection = new Projection3D(m_Annotation3D, this, xProjectDict);

                //Background
                PDFDictionary xBackDict = xDoc.Resolve(pDict["BG"]) as PDFDictionary;
                m_HasBackground = xBackDict != null;
                m_Background = new Background3D(m_Annotation3D, xBackDict);

                //Render Mode
                PDFDictionary xRenderModeDict = xDoc.Resolve(pDict["RM"]) as PDFDictionary;
                m_HasRenderMode = xRenderModeDict != null;
                m_RenderMode = new RenderMode3D(m_Annotation3D, xRenderModeDict);

                //LightMode
                PDFDictionary xLightingDict = xDoc.Resolve(pDict["LS"]) as PDFDictionary;
                m_HasLighting = xLightingDict != null;
                m_Lighting = new Lighting3D(m_Annotation3D, xLightingDict);

                //Cross Section
                PDFArray xSectionArray = xDoc.Resolve(pDict["SA"]) as PDFArray;
                // The assignment inside the condition also sets m_HasCrossSection. Each section
                // gets its list position as its index. A null entry is still passed on as a null
                // dictionary.
                if (m_HasCrossSection = xSectionArray != null)
                {
                    m_CrossSections = new List<CrossSection3D>(xSectionArray.Length);
                    foreach (PDFObject xSectionObj in xSectionArray)
                    {
                        PDFDictionary xSectionDict = xDoc.Resolve(xSectionObj) as PDFDictionary;
                        m_CrossSections.Add(new CrossSection3D(xDoc, xSectionDict, m_CrossSections.Count));
                    }
                }

                //NA - Array of all the critical nodes. Either the selected or the once deemed critical such as a Part with a Selection
                PDFArray xShowNodesArray = xDoc.Resolve(pDict["NA"]) as PDFArray;
                // Nodes are keyed by name, so a later entry with a duplicate name replaces an
                // earlier one. Entries that don't resolve to a dictionary are skipped. NR is read
                // only when NA is present.
                if (m_HasViewNodes = xShowNodesArray != null)
                {
                    m_ViewNodeDict = new Dictionary<string, ViewNode3D>();
                    foreach (PDFObject xNaObj in xShowNodesArray)
                    {
                        PDFDictionary xNaDict = xDoc.Resolve(xNaObj) as PDFDictionary;
                        if (xNaDict != null)
                        {
                            ViewNode3D xNode = ViewNode3D.FromDictionary(m_Annotation3D, xNaDict);
                            if (xNode != null)
                                m_ViewNodeDict[xNode.Name] = xNode;
                        }
                    }
                    //NR - Bool which states if we want want all nodes to revert to its default state when camera is restored. 
                    PDFBool r = xDoc.Resolve(pDict["NR"]) as PDFBool;
                    if (r != null)
                        m_HasViewArrayReset = r.Value;
                }

            }
        }

        /// <summary>
        /// After we have add the U3D File to the Document
        /// We need to finsh look at the view matrix and set trans to the place where the node is
        /// </summary>
        /// <param name="pU3DFile">the U3D file</param>
        internal void ResolveU3DView(U3DFile pU3DFile)
        {
            if (!string.IsNullOrEmpty(m_U3DPath))
            {
                // Replaces the placeholder Identity from Load with the view node's transform,
                // using the same invert, π turn and un-mirror steps as the U3D constructor.
                // Clearing the path makes a second call do nothing.
                m_CameraView = GetViewNodeMatrix(pU3DFile, m_U3DPath);
                m_CameraView.Invert();
                m_CameraView *= BBMatrix44.RotationYawPitchRoll((float) Math.PI, 0, 0);
                if (MatrixUtil.NegativelyScaled(m_CameraView))
                {
                    m_CameraView *= BBMatrix44.Scaling(-1, 1, 1);
                }
                m_U3DPath = null;
                ResetIndicatorPosition();
            }
        }

        /// <summary>
        /// From a U3D file and a path string extract and give the matrix transform.
        /// Note we don't match the complete hiracal transform. This is only we used to put the 
        /// orbit in the sweet spot.
        /// </summary>
        /// <param name="pU3DFile">the u3d</param>
        /// <param name="pPath">the path</param>
        /// <returns></returns>
        internal BBMatrix44 GetViewNodeMatrix(U3DFile pU3DFile, string pPath)
        {
            string[] xPathPath = pPath.Split('\\');
            int xIndex = 1;
            if (xPathPath != null && xPathPath.Length > 0)
            {
                try
                {
                    // Looks up only the last path segment, so the node name must be unique in
                    // ViewNodePalette. A lookup failure is reported and Identity is returned.
                    U3DBlockViewNode xViewNode = pU3DFile.ViewNodePalette[xPathPath[xPathPath.Length - xIndex]];
                    if (xViewNode != null)
                    {
                        return ((U3DBlockNode) xViewNode).ParentNodes[0].Matrix;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }
            return BBMatrix44.Identity;
        }

        internal void ReportCameraView()
        {
            PDFUtil.Report.MsgSilent("3DView", MatrixUtil.ToDebugString(m_CameraView));
        }

        #endregion

        #region Properties

        public Annotation3D Annotation3D
        {
            get { return m_Annotation3D; }
        }

        /// <summary>
        /// If the view is an indrect object we give the object number
        /// else return -1
        /// </summary>
        public int ID
        {
            get
            {
                // -1 means the dictionary is direct or missing, with no object number yet.
                if (m_Dict == null || m_Dict.GetXRefPtr() == null)
                    return -1;
                return m_Dict.GetXRefPtr().Index;
            }
        }

        /// <summary>
        /// Return the PDF dictionary of the view
        /// </summary>
        internal PDFDictionary Dict
        {
            get { return m_Dict; }
        }

        internal PDFXRefPtr XRefPtr
        {
            get
            {
                if (m_Dict == null)
                    return null;
                return m_Dict.GetXRefPtr();
            }
        }

        /// <summary>
        /// this forces the view to be updated on a save
        /// </summary>
        internal bool UpdateNames()
        {
            if (m_Annotation3D != null && m_Dict != null)
            {
                Document xDoc = m_Annotation3D.Document;
                if (xDoc == null)
                    return false;
                xDoc.MarkModified(m_Dict.PDFXRefPtrRoot);

                //Type 
                m_Dict["Type"] = new PDFName("3DView", false);

                //External Name
                PDFTextString xEncExternal = new PDFTextString(m_ExternalName);
                m_Dict["XN"] = xEncExternal.Encode();

                //Internal Name
                if (string.IsNullOrEmpty(m_InternalName))
                {
                    m_InternalName = PDFUtil.BuildUniqueID();
                }
                PDFTextString xEncInternal = new PDFTextString(m_InternalName);
                m_Dict["IN"] = xEncInternal.Encode();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Create a new PDF Dictionary or update the exting dictionary
        /// </summary>
        /// <returns>the dict</returns>
        internal PDFDictionary BuildDictionary(bool pNew)
        {
            // pNew drops the current dictionary and gives the view a fresh internal name, so the
            // saved object is new and not tied to an earlier ID. Otherwise the existing object is
            // marked modified and updated in place.
            if (pNew)
            {
                m_Dict = null;
            }

            if (m_Annotation3D != null)
            {
                if (pNew || m_Dict == null)
                {
                    m_Dict = new PDFDictionary();
                    if (pNew)
                    {
                        m_InternalName = PDFUtil.BuildUniqueID();
                    }
                }
                else
                {
                    m_Annotation3D.Document?.MarkModified(m_Dict.PDFXRefPtrRoot);
                }

                Document xDoc = m_Annotation3D.Document;
                if (xDoc == null)
                    return null;

                PDFDictionary xDict = null;
                //Projections
                if (m_Projection != null)
                {
                    xDict = m_Projection.ToDictionary();
                    if (xDict != null)
                    {
                        m_Dict["P"] = xDict;
                    }
                }

                //Type 
                m_Dict["Type"] = new PDFName("3DView", false);

                //External Name
                if (m_ExternalName == null)
                {
                    // A null name becomes empty before encoding, and the field stays ""
                    // afterwards.
                    m_ExternalName = "";
                }
                PDFTextString xEncExternal = new PDFTextString(m_ExternalName);
                m_Dict["XN"] = xEncExternal.Encode();

                //Internal Name
                if (string.IsNullOrEmpty(m_InternalName))
                {
                    m_InternalName = PDFUtil.BuildUniqueID();
                }
                PDFTextString xEncInternal = new PDFTextString(m_InternalName);
                m_Dict["IN"] = xEncInternal.Encode();

                //Casting Mode
                m_Mode = View3DEnum.C2W;
                m_Dict["MS"] = new PDFName("M", false);

                //Camera origin (C2W)
                BBMatrix44 xC2W = m_CameraView;
                // m_CameraView holds world-to-camera, but the dictionary stores camera-to-world
                // (C2W). The copy is inverted before writing, and Load inverts it back. BBMatrix44
                // is a value type here, so inverting the local copy leaves m_CameraView unchanged.
                xC2W.Invert();
                PDFArray xMatrixArray = new PDFArray();
                // C2W is written as 12 numbers, row by row: three rotation rows (M11..M33), then
                // the translation row (M41..M43). The fourth column is not stored, and Load
                // rebuilds it from Identity.
                xMatrixArray.Add(new PDFNumber(xC2W.M11));
                xMatrixArray.Add(new PDFNumber(xC2W.M12));
                xMatrixArray.Add(new PDFNumber(xC2W.M13));

                xMatrixArray.Add(new PDFNumber(xC2W.M21));
                xMatrixArray.Add(new PDFNumber(xC2W.M22));
                xMatrixArray.Add(new PDFNumber(xC2W.M23));

                xMatrixArray.Add(new PDFNumber(xC2W.M31));
                xMatrixArray.Add(new PDFNumber(xC2W.M32));
                xMatrixArray.Add(new PDFNumber(xC2W.M33));

                xMatrixArray.Add(new PDFNumber(xC2W.M41));
                xMatrixArray.Add(new PDFNumber(xC2W.M42));
                xMatrixArray.Add(new PDFNumber(xC2W.M43));
                m_Dict["C2W"] = xMatrixArray;

                //Orhtographic Scale
                m_Dict["CO"] = new PDFNumber(m_CenterOfOrbitDistance);

                //Background
                if (m_HasBackground)
                {
                    xDict = m_Background.ToDictionary();
                    if (xDict != null)
                    {
                        m_Dict["BG"] = xDict;
                    }
                }

                //RenderMode
                if (m_HasRenderMode)
                {
                    xDict = m_RenderMode.ToDictionary();
                    if (xDict != null)
                    {
                        m_Dict["RM"] = xDict;
                    }
                }

                //Lightening
                if (m_HasLighting)
                {
                    xDict = m_Lighting.ToDictionary();
                    if (xDict != null)
                    {
                        m_Dict["LS"] = xDict;
                    }
                }

                //CrossSecion 
                if (m_HasCrossSection)
                {
                    PDFArray xSectionArray = new PDFArray();
                    foreach (CrossSection3D xSection in m_CrossSections)
                    {
                        xDict = xSection.ToDictionary();
                        if (xDict != null)
                        {
                            xSectionArray.Add(xDict);
                        }
                    }
                    if (xSectionArray.Length > 0)
                    {
                        m_Dict["SA"] = xSectionArray;
                    }
                }
                else if (m_Dict.ContainsKey("SA"))
                {
                    m_Dict.Remove("SA");
                }

                //DataStudio ViewNodes NA
                {
                    PDFArray xActiveNodesArray = new PDFArray();
                    if (m_HasViewNodes)
                    {
                        foreach (var xKeyValue in m_ViewNodeDict)
                        {
                            xActiveNodesArray.Add(xKeyValue.Value.ToDictionary());
                        }
                    }
                    // NA is written as an empty array when there are no view nodes. NR is always
                    // written as true, whatever m_HasViewArrayReset holds.
                    m_Dict["NA"] = xActiveNodesArray;
                    m_Dict["NR"] = new PDFBool(true);
                }
            }
            return m_Dict;
        }


        /// <summary>
        /// For each part, its parent is used when there is one. Only nodes with overrides are kept,
        /// and a parent shared by several parts is entered once, keyed by name.
        /// </summary>
        private Dictionary<string, ViewNode3D> BuildViewNodeDict(APart3D pParts)
        {
            Dictionary<string, ViewNode3D> xVidate = new Dictionary<string, ViewNode3D>();
            foreach (APart3D xPart in pParts)
            {
                APart3D xNode = xPart;
                if (xPart.Parent != null)
                {
                    xNode = xPart.Parent;
                }
                if (xNode.HasOverrides)
                {
                    ViewNode3D xViewNode = new ViewNode3D(xNode);
                    xVidate[xViewNode.Name] = xViewNode;
                }
            }
            return xVidate;
        }

        /// <summary>
        /// Document viewer external name
        /// </summary>
        public string ExternalName
        {
            get { return m_ExternalName; }
            set { m_ExternalName = value; }
        }

        /// <summary>
        /// Internal Name Not user modifible
        /// </summary>
        public string InternalName
        {
            get { return m_InternalName; }
        }

        public Color BackgroundColor
        {
            get { return m_Background.Color; }
            set { m_Background.Color = value; }
        }

        public Color BackgroundColorForClear
        {
            get
            {
                if (m_Annotation3D.TranparentBackground)
                {
                    return Color.Transparent;
                }
                return m_Background.Color;
            }
        }

        public bool BackgroundExtenedArea
        {
            get { return m_Background.ExtendedArea; }
        }

        /// <summary>
        /// Projection Setings
        /// </summary>
        public Projection3D Projection3D
        {
            get { return m_Projection; }
        }

        /// <summary>
        /// Lighting Setings
        /// </summary>
        public Lighting3D Lighting
        {
            get { return m_Lighting; }
        }

        /// <summary>
        /// RenderMode Settings.
        /// </summary>
        public RenderMode3D RenderMode
        {
            get { return m_RenderMode; }
        }

        /// <summary>
        /// The world to Camera Transform
        /// </summary>
        public BBMatrix44 CameraView
        {
            get { return m_CameraView; }
        }

        /// <summary>
        /// How far away should the look at point should be placed.
        /// Used with the Ortho Scale.
        /// </summary>
        public float CenterOfOrbitDistance
        {
            get { return m_CenterOfOrbitDistance; }
        }

        /// <summary>
        /// Scale of Ortho View.
        /// </summary>
        public float OrthoginalScale
        {
            get { return m_Projection.OrthographicBindingScale; }
        }

        /// <summary>
        /// Has custom Background settings 
        /// </summary>
        public bool HasBackground3D
        {
            get { return m_HasBackground; }
            set { m_HasBackground = value; }
        }

        /// <summary>
        /// Has custem Cross Section Settings
        /// </summary>
        public bool HasCrossSection
        {
            get { return m_HasCrossSection; }
            set { m_HasCrossSection = value; }
        }

        /// <summary>
        /// Has custem Lightning Setting
        /// </summary>
        public bool HasLighting
        {
            get { return m_HasLighting; }
            set { m_HasLighting = value; }
        }

        /// <summary>
        /// Has custom Projection Setting
        /// </summary>
        public bool HasProjection
        {
            get { return m_HasProjection; }
            set { m_HasProjection = value; }
        }
        /// <summary>
        /// Has custom Render Mode
        /// </summary>
        public bool HasRenderMode
        {
            get { return m_HasRenderMode; }
            set { m_HasRenderMode = value; }
        }

        /// <summary>
        /// Has a ViewNode Dictionary with a least one ViewNode
        /// </summary>
        public bool HasViewNodes
        {
            get { return m_HasViewNodes; }
            set { m_HasViewNodes = value; }
        }

        /// <summary>
        /// Signals if the the the user can reset all nodes that have are not visable by default.
        /// </summary>
        public bool HasViewArrayReset
        {
            get { return m_HasViewArrayReset; }
            set { m_HasViewArrayReset = value; }
        }

        /// <summary>
        /// keeps track if the AR has send the 3Dview to the Plugin
        /// </summary>
        public bool RemoteAddSuccess
        {
            get { return m_RemoteAddSuccess; }
            set { m_RemoteAddSuccess = value; }
        }

        #endregion

        #region Method

        public void ResetIndicatorPosition()
        {
            m_CenterComputed = false;
        }

        /// <summary>
        /// Get center position of rotation indicator. This center position will change base on the magnitude of the rotate.
        /// The range for the magnitude value is from [0,4].
        /// Operation is expensive so the center will be cached and reset when model data or camera view is updated.
        /// </summary>
        public void UpdateCenter()
        {
            // The result is cached until ResetIndicatorPosition clears the flag. Callers must
            // reset it after moving the camera.
            if (!m_CenterComputed)
            {
                BBMatrix44 xC2W = m_CameraView;
                xC2W.Invert();

                // The indicator sits short of the orbit center by twice the preferred size, but by
                // no more than 10% of the distance. For example, size 5 at distance 1000 gives
                // min(10, 100) = 10, so the point is at z = 990.
                float xIndicatorSize = Math.Min(PreferenceKeg.Annotation3DMarkupIndicatorSize * 2f, m_CenterOfOrbitDistance * 0.1f);
                // The point is built in camera space, (0, 0, z), and moved to world space with the
                // camera-to-world matrix.
                m_IndicatorCenter = BBVector3.TransformCoordinate(new BBVector3(0, 0, m_CenterOfOrbitDistance - xIndicatorSize), ref xC2W);
                m_CenterComputed = true;
            }
        }

        public float FieldOfViewDegrees
        {
            get { return m_Projection.FieldOfViewDegrees; }
            set { m_Projection.FieldOfViewDegrees = value; }
        }

        internal PDFXRefPtr EnsureXRefPtr()
        {
            // Registers the dictionary as an indirect object on first use, so other objects can
            // point to this view.
            if (m_Dict != null && m_Dict.GetXRefPtr() == null) m_Annotation3D.Document.AddObject(m_Dict);
            return XRefPtr;
        }

        internal bool HasMarkups() => m_Annotation3D.Page.AnnotationsWithRemote.OfType<AnnotationMarkup>().Any(o => o.InAnnotation3DViewByID(m_Annotation3D, this));

        public int GetRemoteID() => m_RemoteID;

        public void SetRemoteID(int pViewID)
        {
            // A server ID of 0 is stored as FLAG_NULL_REMOTE_ID, because 0 in m_RemoteID means "no
            // remote ID". The view then still counts as registered, and CheckRemoteID(0) can match
            // it. The value is also recorded under m_InternalName in s_RemoteIDs, so a view
            // rebuilt later from its dictionary gets the same ID back.
            m_RemoteID = pViewID == 0 ? FLAG_NULL_REMOTE_ID : pViewID;
            s_RemoteIDs[m_InternalName] = m_RemoteID;
        }

        public void ClearRemoteID() => m_RemoteID = 0;

        /// <summary>
        /// Matches when both IDs are equal and nonzero. A query for 0 matches only a view whose
        /// server ID was 0 (held as FLAG_NULL_REMOTE_ID); it never matches a view with no ID
        /// (m_RemoteID == 0).
        /// </summary>
        public bool CheckRemoteID(int pRemoteID) => m_RemoteID != 0 && m_RemoteID == pRemoteID || pRemoteID == 0 && m_RemoteID == FLAG_NULL_REMOTE_ID;

        public bool IsValidRemoteID() => m_RemoteID != 0;

        internal bool IsNamed(string pName)
        {
            return m_InternalName == pName || m_ExternalName == pName;
        }

        #endregion

        #region Instant Methods

        #region XML In/Out

        internal void WriteXml(XmlTextWriter pWriter)
        {
            pWriter.WriteElementString("ID", m_Annotation3D.ID.ToString());
            // Saves the resolved dictionary as zipped hex. Unlike GetDataStudio, it does not
            // rebuild first, so unsaved changes are left out.
            pWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(GetDataExport()));
        }

        internal void SetDisplaySettings(Color pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
        {
            m_Background.Color = pBackground;
            // Writes straight into m_Dict and needs it to be non-null. The Has* flags are left
            // unchanged.
            m_Dict["BG"] = m_Background.ToDictionary();
            m_Lighting.LightingType = pLighting;
            m_Dict["LS"] = m_Lighting.ToDictionary();
            m_RenderMode.RenderModeType = pRenderMode;
            m_Dict["RM"] = m_RenderMode.ToDictionary();
        }

        internal void SetCenterOfOrbitDistance(float pDistance)
        {
            m_CenterOfOrbitDistance = pDistance;
            // Rewrites the existing dictionary in place (pNew false), so the internal name and
            // object are kept.
            BuildDictionary(false);
        }


        #endregion

        #endregion

        #region static methods

        private enum View3DEnum
        {
            None,
            C2W,
            U3D,
        }
        #endregion
    }
}
