/*
 * Defines the shared base for drawable parts of a 3D scene: it holds a part's shader list, its
 * local and world bounding boxes, and per-renderer GPU buffers for drawing the box as lines or as
 * a translucent mesh. A part is attached to a SceneNode through SetParent, and most members read
 * that node for position, visibility, selection and render-mode overrides, so they expect a parent
 * to be set first. Shader changes (selection, transparency, color override) each end in
 * CheckTransparency, which keeps the transparency flag used for drawing in step with the shaders
 * and the node's override mode. Ray picking, plane clipping, depth sorting, U3D export of the
 * parent chain and disposal of renderer resources are built on the same bounding data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// Abstract scene part that is both comparable, for depth sorting, and enumerable: by default
    /// it enumerates only itself, so derived parts can yield their descendants and callers can
    /// treat single parts and groups alike.
    /// </summary>
    [DebuggerDisplay("APart3D ({m_sResourceName})")]
    public abstract class APart3D : IComparable<APart3D>, IEnumerable<APart3D>
    {
        #region Fields

        /// <summary>
        /// Resource name; it is also the default node name used by the single-argument
        /// CreateParentNode.
        /// </summary>
        protected string m_sResourceName;

        protected Scene3D m_oScene;

        protected SceneNode m_oParent;

        /// <summary>
        /// Box around the part's own vertices before any transform; built by InitializeBoundingBox
        /// and used for ray tests, plane tests and the bounding-box buffers.
        /// </summary>
        protected BBBoundingBox m_oLocalBB;

        /// <summary>
        /// Local box transformed by the parent node's position; rebuilt by UpdateBB and used for
        /// picking distances and sort info.
        /// </summary>
        protected BBBoundingBox m_oWorldBB;

        /// <summary>
        /// ARGB line color last used to build each renderer's bounding buffers, so DrawBoundingBox
        /// can tell when a color change needs the buffers rebuilt.
        /// </summary>
        protected Dictionary<A3DRenderer, int> m_oBoundingColorDict;

        /// <summary>
        /// Per-renderer line buffers of the bounding box; its keys double as the list of renderers
        /// this part has graphics on, exposed through Renderers.
        /// </summary>
        protected Dictionary<A3DRenderer, A3DLines> m_oBoundingLinesDict;

        /// <summary>
        /// Per-renderer triangle mesh of the bounding box, built alongside the lines.
        /// </summary>
        protected Dictionary<A3DRenderer, A3DMesh> m_oBoundingMeshDict;

        protected ModelVisible m_eModelVisible;

        /// <summary>
        /// May be null for parts other than Part3DMesh, or after RemoveShader empties it; every
        /// shader method here checks for null first.
        /// </summary>
        protected List<Shader3D> m_oShaderList;

        /// <summary>
        /// Fallback sort key used by CompareTo when sort info is missing; starts at -1.
        /// </summary>
        protected float m_fZDepth;

        /// <summary>
        /// Cached result of CheckTransparency; read through HasTransparency.
        /// </summary>
        protected bool m_bHasTransparency;

        /// <summary>
        /// Screen-space sort data built by BuildSortInfo; null until then, which makes CompareTo
        /// fall back to m_fZDepth.
        /// </summary>
        private Part3DSortInfo m_oPart3DSortInfo;

        protected bool _disposed;

        #endregion

        #region Methods

        public abstract Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockNode BuildU3D(U3DFileBuilder pBuilder);

        #region Drawing
        public abstract void Draw(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false);
        #endregion

        #region Vertices
        public abstract IEnumerable<BBVector3> GetLocalVertices();
        
        #endregion Vertices

        internal abstract void InitRenderer(A3DRenderer pRenderer);

        #region Color
        public abstract bool HasVertexColors
        {
            get;
        }

        public abstract void RemoveVertexColors(BBColor replacingColor);

        public abstract void RestoreVertexColors();
#endregion
        #endregion

        #region Properties
        #region General

        internal Scene3D Scene
        {
            get { return m_oScene; }
        }

        public Annotation3D Annotation
        {
            get { return m_oScene.Annotation3D; }
        }

        public Document Document
        {
            get { return Annotation.Document; }
        }
        public BBBoundingBox LocalBB
        {
            get
            {
                return m_oLocalBB;
            }
        }

        public BBBoundingBox WorldBB
        {
            get
            {
                return m_oWorldBB;
            }
        }

        public List<Shader3D> ShaderList
        {
            get { return m_oShaderList; }
        }

        #endregion General

        #endregion Properties

        #region Contructors

        /// <summary>
        /// Stores the scene, name and visibility; a Part3DMesh created without shaders gets a list
        /// holding the default shader, while other part types keep a null list. The three
        /// per-renderer dictionaries always start empty, so graphics exist only after a renderer
        /// draws the part.
        /// </summary>
        public APart3D(Scene3D pScene, string pResourceName, ModelVisible pModelVisible, List<Shader3D> pShaderList = null)
        {
            m_oScene = pScene;
            m_sResourceName = pResourceName;
            m_eModelVisible = pModelVisible;
            m_fZDepth = -1;
            m_oShaderList = pShaderList;

            if (m_oShaderList == null && this is Part3DMesh)
            {
                m_oShaderList = new List<Shader3D>();
                m_oShaderList.Add(Shader3D.GetDefault());
            }

            #region Setup Bounding/Selection Objects

            m_oBoundingLinesDict = new Dictionary<A3DRenderer, A3DLines>();
            m_oBoundingMeshDict = new Dictionary<A3DRenderer, A3DMesh>();

            #endregion Setup Bounding/Selection Objects

            m_oBoundingColorDict = new Dictionary<A3DRenderer, int>();
        }

        /// <summary>
        /// Puts every shader into or out of selection coloring for this pass and then refreshes the
        /// transparency flag. A shader gets the selection color only when the parent is selected,
        /// selected parts are being rendered (or allowNonActiveSelection is set), the preference
        /// color's ARGB is not 0x00FFFFFF, and this is not pass 2 of SolidWireframe mode; in every
        /// other case it falls through to ResetSelection.
        /// </summary>
        protected void UpdateSelectionShader(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false)
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D shader in m_oShaderList)
                {

                    if (m_oParent.Selected && (pRenderState.RenderingSelected || allowNonActiveSelection))
                    {
                        if (APreferences.Keg.Annotation3DSelectionColor.ToArgb() != 0x00FFFFFF)
                        {
                            if (pPass != 2 || pRenderState.RenderMode != RenderMode3D.RenderModeEnum.SolidWireframe)
                            {
                                // We're explicitly setting Diffuse so dont check for override in here
                                shader.ColorSelection(APreferences.Keg.Annotation3DSelectionColor);
                                // Skips the reset below for this shader, since it has just been
                                // colored.
                                continue;
                            }
                        }
                    }
                    shader.ResetSelection();
                }
                CheckTransparency();
            }
        }

        /// <summary>
        /// Recomputes m_bHasTransparency. With a parent, the ViewGlass, Xray, TransparentWireframe
        /// and Transparent override modes force it true and any other mode sets it false; without a
        /// parent the previous value is kept. If the flag is still false, it becomes true when any
        /// shader reports transparency.
        /// </summary>
        internal void CheckTransparency()
        {
            if (m_oParent != null)
            {
                RenderMode3D.RenderModeEnum overrideMode = m_oParent.OverrideRenderMode;
                switch (overrideMode)
                {
                    case RenderMode3D.RenderModeEnum.ViewGlass:
                    case RenderMode3D.RenderModeEnum.Xray:
                    case RenderMode3D.RenderModeEnum.TransparentWireframe:
                    case RenderMode3D.RenderModeEnum.Transparent:
                        m_bHasTransparency = true;
                        break;
                    default:
                        m_bHasTransparency = false;
                        break;
                }
            }

            if (!m_bHasTransparency && m_oShaderList != null)
            {
                foreach (Shader3D shader in m_oShaderList)
                {
                    m_bHasTransparency |= shader.HasTransparency();
                }
            }
        }

        #endregion Contructors
        #region IDisposable

        /// <summary>
        /// Finalizer path: Dispose(false) only marks the part disposed and releases no renderer
        /// graphics, since those are released only on the disposing path.
        /// </summary>
        ~APart3D()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the graphics of every renderer the part has bounding lines for; the _disposed
        /// flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            
            if (disposing)
            {
                // The keys are copied to a list first because ReleaseGraphics removes entries from
                // the dictionary behind Renderers, and changing a Dictionary while enumerating its
                // keys throws.
                foreach (A3DRenderer renderer in Renderers.ToList())
                {
                    ReleaseGraphics(renderer);
                }
            }

            _disposed = true;
        }
        #endregion IDisposable

        #region Vertex Data Creation

        /// <summary>
        /// Frees everything tied to one renderer: each shader's graphics, the bounding lines and
        /// mesh, and the stored color. Remove does nothing for a key that is absent, so calling
        /// this for a renderer the part never drew on is harmless.
        /// </summary>
        public virtual void ReleaseGraphics(A3DRenderer pRenderer)
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D currShader in m_oShaderList)
                {
                    currShader.ReleaseGraphics(pRenderer);
                }
            }
            if (m_oBoundingLinesDict.TryGetValue(pRenderer, out A3DLines lines))
            {
                lines.Dispose();
            }
            m_oBoundingLinesDict.Remove(pRenderer);

            if (m_oBoundingMeshDict.TryGetValue(pRenderer, out A3DMesh mesh))
            {
                mesh.Dispose();
            }
            m_oBoundingMeshDict.Remove(pRenderer);
            m_oBoundingColorDict.Remove(pRenderer);
        }
        #endregion

        #region Accessors

        // To support decendants enumerating themselves without having to implement each
        public virtual IEnumerator<APart3D> GetEnumerator()
        {
            yield return this;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion Accessors

        #region Mutators

        public string ResourceName
        {
            get { return m_sResourceName; }
            set { m_sResourceName = value; }
        }

        /// <summary>
        /// Only renderers that have bounding lines built are listed; a renderer that drew the part
        /// without ever building its box is not included.
        /// </summary>
        public virtual IEnumerable<A3DRenderer> Renderers => m_oBoundingLinesDict.Keys;
        
        public BBVector3 Center
        {
            get
            {
                return m_oWorldBB.Center;
            }
        }

        public SceneNode Parent
        {
            get
            {
                return m_oParent;
            }
        }

        /// <summary>
        /// The parent must be stored before UpdateBB, which reads the parent's position to compute
        /// the world box; the accurate mode uses every vertex, and the transparency check picks up
        /// the new node's override mode.
        /// </summary>
        public virtual void SetParent(SceneNode parent)
        {
            m_oParent = parent;
            this.UpdateBB(BBUpdateMode.Accurate);
            CheckTransparency();
        }

        /// <summary>
        /// Uses the resource name as both the display and internal name of the new node.
        /// </summary>
        public SceneNode CreateParentNode( BBMatrix44 positionMatrix)
        {
            return CreateParentNode(m_sResourceName, positionMatrix);
        }

        public SceneNode CreateParentNode(string name, BBMatrix44 positionMatrix)
        {
            return CreateParentNode(name, name, positionMatrix);
        }

        /// <summary>
        /// Creates a node at the given position and attaches this part to it through SetPart.
        /// </summary>
        public SceneNode CreateParentNode(string name, string internalName, BBMatrix44 positionMatrix)
        {
            SceneNode parentNode = new SceneNode(m_oScene, name, internalName, positionMatrix);
            parentNode.SetPart(this);
            return parentNode;
        }

        /// <summary>
        /// Also true when the parent draws only its bounding mesh; reading it needs a parent to be
        /// set.
        /// </summary>
        internal bool HasTransparency
        {
            get
            {
                return m_bHasTransparency || m_oParent.DrawBoundingMeshOnly;
            }
        }
        #endregion Mutators

        #region Shader Updating

        /// <summary>
        /// Applies the same transparency factor to every shader and then recomputes the flag, so a
        /// factor that makes a shader transparent is reflected in HasTransparency at once.
        /// </summary>
        public virtual void SetTransparency(float pFactor)
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D shader in m_oShaderList)
                {
                    shader.SetTransparency(pFactor);
                }
                CheckTransparency();
            }
        }

        public virtual void ResetTransparency()
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D shader in m_oShaderList)
                {
                    shader.ResetTransparency();
                }
                CheckTransparency();
            }
        }

        public virtual void SetColorOverride(BBColor pOverideColor)
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D s in m_oShaderList)
                {
                    s.ColorOverride(pOverideColor);
                }
                CheckTransparency();
            }
        }

        public virtual void ResetColorOverride()
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D s in m_oShaderList)
                {
                    s.ResetOverride();
                }
                CheckTransparency();
            }
        }
        #endregion Shader Updating

        //This expects the first renderer pass to be setup
        protected bool CheckOverrideRenderMode(int pPass, RenderState3D pRenderState)
        {
            RenderMode3D.RenderModeEnum renderMode = m_oParent.OverrideRenderMode;
            if (m_oParent.ForceTransparent)
            {
                renderMode = RenderMode3D.RenderModeEnum.Transparent;
            }
            if (pPass == 1 && renderMode != RenderMode3D.RenderModeEnum.None)
            {
                RenderMode3D.RenderModeEnum oldRenderMode = pRenderState.RenderMode;
                bool oldForceTransparent = m_oParent.ForceTransparent;
                RenderMode3D.RenderModeEnum oldOverrideMode = m_oParent.OverrideRenderMode;

                pRenderState.RenderMode = renderMode;
                m_oParent.ForceTransparent = false;
                m_oParent.OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                try
                {
                    //Pass one
                    pRenderState.CurrentRenderer.UpdateRenderModePass1(m_oParent, pRenderState);
                    this.Draw(1, pRenderState);

                    bool doSecondPass = pRenderState.CurrentRenderer.UpdateRenderModePass2(m_oParent, pRenderState);
                    if (doSecondPass)
                        this.Draw(2, pRenderState);

                    //Restore to the original renderer
                    pRenderState.RenderMode = oldRenderMode;
                    m_oParent.OverrideRenderMode = oldOverrideMode;
                    pRenderState.CurrentRenderer.UpdateRenderModePass1(m_oParent, pRenderState);
                }
                finally
                {
                    m_oParent.OverrideRenderMode = oldOverrideMode;
                    m_oParent.ForceTransparent = oldForceTransparent;
                    pRenderState.RenderMode = oldRenderMode;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears every shader override; when pResetOverrides is set, ResetColorOverride then runs
        /// the same reset again and also refreshes the transparency flag.
        /// </summary>
        public virtual void Reset(bool pResetOverrides, bool pUpdateBB = true)
        {
            if (m_oShaderList != null)
            {
                foreach (Shader3D s in m_oShaderList)
                {
                   s.ResetOverride(); 
                }
            }
            if (pResetOverrides)
            {
                this.ResetColorOverride();
            }
        }

        #region Drawing

        /// <summary>
        /// Draws the selected-color bounding box on pass 1 only, when the parent asks for a box and
        /// the show-box preference is on. Any shader without a selection material turns the box
        /// off, so one uncolored shader is enough to hide it.
        /// </summary>
        internal void TryDrawBB(int pPass, RenderState3D pRenderState)
        {
            bool shouldDrawBB = m_oParent.DrawBoundingBox;
            //Only show the bounding box if there are shaders on the part that having a color selection
            if (m_oShaderList != null)
            {
                foreach (Shader3D shader in m_oShaderList)
                {
                    if (!shader.m_oSelectionMaterial.HasValue)
                    {
                        shouldDrawBB = false;
                    }
                }
            }
            if (shouldDrawBB && pPass == 1 && APreferences.Keg.Annotation3DShowBBox == true)
            {
                //Pass nulls in as a pRenderState would cause a NullReferenceException
                DrawBoundingBox(true, pRenderState);
            }
        }

        /// <summary>
        /// Grows a box over every local vertex, starting from inverted extremes; if
        /// GetLocalVertices yields nothing, the box keeps min at MaxValue and max at MinValue.
        /// </summary>
        protected void InitializeBoundingBox()
        {

            BBVector3 min = BBVector3.MaxValue;
            BBVector3 max = BBVector3.MinValue;

            foreach (BBVector3 v in GetLocalVertices())
            {
                min = BBVector3.Minimize(min, v);
                max = BBVector3.Maximize(max, v);
            }

            m_oLocalBB = new BBBoundingBox(min, max);
        }

        /// <summary>
        /// Updates the selected bounding box buffers with the given factory
        /// </summary>
        /// <param name="pFactory"></param>
        /// <param name="pLineColor"></param>
        protected void UpdateBoundingBoxBuffers(A3DFactory pFactory, BBColor pLineColor)
        {
            // Dictionary.Add below throws on an existing key, so any old line buffer for this
            // renderer is disposed and removed first.
            if (m_oBoundingLinesDict.TryGetValue(pFactory.Renderer, out A3DLines lines))
            {
                lines.Dispose();
                m_oBoundingLinesDict.Remove(pFactory.Renderer);
            }

            // The box corners are colored with the requested line color and joined by the fixed
            // line index table.
            PositionColored[] boundingBox = m_oLocalBB.Vertices
                .Select(v => new PositionColored(v, pLineColor))
                .ToArray();
            m_oBoundingLinesDict.Add(pFactory.Renderer, pFactory.CreateLines(boundingBox, BBBoundingBox.BOUNDING_BOX_INDEXES));
            // Records the color so later draws can detect a color change.
            m_oBoundingColorDict[pFactory.Renderer] = pLineColor.ToArgb();

            //Set the vertex/face mesh buffers
            List<BBVector3> vertexList = new List<BBVector3>(8);
            foreach (PositionColored v in boundingBox)
            {
                vertexList.Add(v.Position);
            }

            List<int> indexList = new List<int>(12);
            foreach (short index in BBBoundingBox.BOUNDING_BOX_FACE_INDEXES)
            {
                indexList.Add(index);
            }

            if (m_oBoundingMeshDict.TryGetValue(pFactory.Renderer, out A3DMesh mesh))
            {
                mesh.Dispose();
                m_oBoundingMeshDict.Remove(pFactory.Renderer);
            }
            m_oBoundingMeshDict.Add(pFactory.Renderer, Part3DMesh.CreateMeshAndCalculateNormals(pFactory, vertexList, indexList));
        }

        protected void DrawBoundingBox(bool pIsSelected, RenderState3D pRenderState)
        {
            // A selected box uses the preference box color; otherwise the render state's line
            // color, or black when no render state is given.
            BBColor lineColor = pIsSelected ? APreferences.Keg.Annotation3DBBoxColor : (pRenderState != null ? pRenderState.LineColor : BBColor.Black);

            // Buffers are rebuilt only when this renderer has no lines yet, has no stored color,
            // or was built with another color, so a repeated draw in the same color reuses them.
            if ((!m_oBoundingLinesDict.ContainsKey(pRenderState.CurrentRenderer) || !m_oBoundingColorDict.TryGetValue(pRenderState.CurrentRenderer, out int currentColor) || 
                currentColor != lineColor.ToArgb()))
            {
                UpdateBoundingBoxBuffers(pRenderState.CurrentRenderer.Factory, lineColor);
            }

            if ( m_oBoundingLinesDict.TryGetValue(pRenderState.CurrentRenderer, out A3DLines lines))
            {
                // The local-space lines are placed with the parent node's position.
                lines.Draw(m_oParent.GetPosition(), false);
            }
        }
        /// <summary>
        /// Draws the box as a translucent solid. Missing buffers are built first with the current
        /// line color. A new shader is made on every call from the given color, or from the
        /// selection color while the parent is selected and selected parts are being rendered, and
        /// its transparency is set to 0.25.
        /// </summary>
        protected void DrawBoundingBoxMesh(RenderState3D pRenderState, BBColor pMeshColor)
        {
            if (!m_oBoundingMeshDict.ContainsKey(pRenderState.CurrentRenderer))
            {
                BBColor lineColor = m_oParent.Selected ? APreferences.Keg.Annotation3DBBoxColor : pRenderState.LineColor;
                UpdateBoundingBoxBuffers(pRenderState.CurrentRenderer.Factory, lineColor);
            }

            Material3D shaderMat = new Material3D();
            shaderMat.Diffuse = new BBColor4(pMeshColor.ToArgb());

            if (m_oParent.Selected && pRenderState.RenderingSelected)
            {
                shaderMat.Diffuse = new BBColor4(APreferences.Keg.Annotation3DSelectionColor.ToArgb());
            }

            Shader3D boundingMeshShader = new Shader3D(shaderMat);
            boundingMeshShader.SetTransparency(0.25f);
            
            if (m_oBoundingMeshDict.TryGetValue(pRenderState.CurrentRenderer, out A3DMesh mesh))
            {
                mesh.Draw(m_oParent.GetPosition(), new List<Shader3D>(1) { boundingMeshShader }, pRenderState);
            }
        }
       #endregion
        
        #region Z-Sorting
        /// <summary>
        /// Captures sort data from the current world box and view-projection matrix; it must be
        /// rebuilt after either changes to keep ordering correct.
        /// </summary>
        public void BuildSortInfo(BBMatrix44 viewProjection)
        {
            m_oPart3DSortInfo = new Part3DSortInfo(viewProjection, m_oWorldBB);
        }

        /// <summary>
        /// Any object that is not a part sorts before this one (returns -1).
        /// </summary>
        public int CompareTo(object other)
        {
            if (other is APart3D)
                return CompareTo((APart3D)other);
            else
                return -1;
        }

        /// <summary>
        /// Uses the sort info when both parts have it. Otherwise the operands are swapped, which
        /// sorts by descending z-depth: with this part at 5 and the other at 2, 2.CompareTo(5) is
        /// -1, so this part comes first.
        /// </summary>
        public int CompareTo(APart3D pOther)
        {
            if (m_oPart3DSortInfo != null && pOther.m_oPart3DSortInfo != null)
            {
                return m_oPart3DSortInfo.Compare(pOther.m_oPart3DSortInfo);
            }

            return pOther.m_fZDepth.CompareTo(m_fZDepth);
        }
        #endregion Z-Sorting

        #region Selection

        public enum BBUpdateMode
        {
            Quick,
            Accurate
        }

        /// <summary>
        /// Returns this part when the ray hits it within the select ray's current maximum distance,
        /// reporting the select ray's total distance to the hit point. Hidden parts, parts whose
        /// parent is hidden and parts in the ignore set return null with a distance of
        /// double.MaxValue, as do misses and hits that are too far.
        /// </summary>
        public virtual APart3D FindClosestPart(View3DSelectRay pViewSelectRay, bool pRightClick, out double pDistance, HashSet<APart3D> pToIgnore = null)
        {
            pDistance = double.MaxValue;
            if (m_eModelVisible == ModelVisible.NotVisible || !m_oParent.Visible)
                return null;

            if (pToIgnore != null && pToIgnore.Contains(this))
                return null;

            // The ray used depends on whether the parent is selected.
            BBRay r = pViewSelectRay.GetRay(this.m_oParent.Selected);
            if (Intersects(r, out pDistance))
            {
                // Converts the distance along the ray into a hit point and lets the select ray
                // measure its total distance to it.
                pDistance =  pViewSelectRay.GetTotalDistance(r.Origin + r.Direction * pDistance);

                // Compare distance to the closest part found thus far
                if (pViewSelectRay.GetMaxDistance(m_oParent.Selected) > pDistance)
                {
                    return this;
                }
            }

            pDistance = double.MaxValue;
            return null;
        }
        
        public bool Intersects(BBRay ray)
        {
            double distance;
            return Intersects(ray, out distance);
        }

        /// <summary>
        /// Tests the ray against the bounding box, should be used for quickly checking for intersections
        /// </summary>
        public virtual bool Intersects(BBRay ray, out double distance)
        {
            distance = double.MaxValue;

            if (m_eModelVisible == ModelVisible.NotVisible || !m_oParent.Visible)
                return false;

            // The origin uses TransformCoordinate so the inverse translation applies, while the
            // direction uses TransformNormal, which ignores translation.
            BBMatrix44 transform = BBMatrix44.Invert(m_oParent.GetPosition());

            BBRay adjustedRay = new BBRay(
                BBVector3.TransformCoordinate(ray.Origin, ref transform),
                BBVector3.TransformNormal(ray.Direction, ref transform));

            double boundingBoxDistance;
            if (adjustedRay.Intersect(m_oLocalBB, out boundingBoxDistance))
            {
                if (m_oLocalBB.Contains(adjustedRay.Origin))
                {
                    distance = 0;
                    return true;
                }

                bool intersected = false;

                // Walks the 36 face indexes three at a time, one triangle per step, keeping the
                // smallest hit distance.
                for (int i = 0; i < 36; i += 3)
                {
                    List<BBVector3> worldVertices = m_oWorldBB.Vertices.ToList();

                    double collistionDistance;
                    if (ray.Intersect(worldVertices[BBBoundingBox.BOUNDING_BOX_FACE_INDEXES[i]],
                        worldVertices[BBBoundingBox.BOUNDING_BOX_FACE_INDEXES[i + 1]], worldVertices[BBBoundingBox.BOUNDING_BOX_FACE_INDEXES[i + 2]],
                        out collistionDistance))
                    {
                        if (collistionDistance < distance)
                        {
                            intersected = true;
                            distance = collistionDistance;
                        }
                    }
                }
                return intersected;
            }
            return false;
        }

        #endregion Selection

        #region Clipping

        /// <summary>
        /// Base parts produce no section geometry for a cutting plane; derived parts can override
        /// to return one.
        /// </summary>
        internal virtual SceneNode Intersect(BBPlane pPlane, BBColor pColor, bool pAddIntersectionLines, bool pAddSectionCaps)
        {
            return null;
        }

        #endregion Clipping

        #region Parent Node

        /// <summary>
        /// A plain part is its own only leaf.
        /// </summary>
        public virtual IEnumerable<APart3D> GetLeafParts()
        {
            return new List<APart3D>(1) {this};
        }

        /// <summary>
        /// Recomputes the world box by transforming vertices with the parent's position: Quick uses
        /// the 8 local-box corners, Accurate uses every local vertex and falls back to the corners
        /// if that returns null. For example, a unit box from (0,0,0) to (1,1,1) under a
        /// translation of (2,0,0) gives a world box from (2,0,0) to (3,1,1).
        /// </summary>
        public virtual void UpdateBB(BBUpdateMode updateMode, bool pPropagateUpTree = true)
        {
            BBMatrix44 part3dTransform = m_oParent.GetPosition();
            IEnumerable<BBVector3> vertices;
            switch (updateMode)
            {
                case BBUpdateMode.Quick:
                    vertices = m_oLocalBB.Vertices;
                    break;
                case BBUpdateMode.Accurate:
                    vertices = this.GetLocalVertices() ?? m_oLocalBB.Vertices;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("updateMode", updateMode, null);
            }




            BBVector3 newMachineMin = BBVector3.MaxValue;
            BBVector3 newMachineMax = BBVector3.MinValue;

            foreach (BBVector3 v in vertices)
            {

                BBVector3 transformedVertex = BBVector3.TransformCoordinate(v, ref part3dTransform);

                newMachineMin = BBVector3.Minimize(newMachineMin, transformedVertex);
                newMachineMax = BBVector3.Maximize(newMachineMax, transformedVertex);
            }

            // The box is replaced, and the parent told to update, only when the min or max
            // actually changed, so an unchanged part stops the walk up the tree.
            if (!BBVector3.Equals(newMachineMin, m_oWorldBB.Minimum) || !BBVector3.Equals(newMachineMax, m_oWorldBB.Maximum))
            {
                m_oWorldBB = new BBBoundingBox(newMachineMin, newMachineMax);
                if (pPropagateUpTree && Parent != null)
                {
                    Parent.UpdateBB(updateMode, true);
                }
            }
        }

        #endregion Parent Node

        #region Export

        /// <summary>
        /// Exports the parent node's metadata and, when that node has its own parent, links the
        /// model node to it with a relative matrix. Equal matrices give identity; otherwise the
        /// relative matrix is the part matrix times the inverse of the parent matrix. With the
        /// parent translated by (1,0,0) and the part by (3,0,0), the result is a translation of
        /// (2,0,0). Returns false only when the parent matrix has a zero determinant and cannot be
        /// inverted.
        /// </summary>
        protected bool BuildU3DParent(U3DFileBuilder pBuilder, Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockModelNode newModelNode)
        {
            if (m_oParent != null)
            {
                //Add the metadata
                m_oParent.BuildMetaData(newModelNode);

                //If we has a parent
                if (m_oParent.Parent != null)
                {
                    string parentName = m_oParent.Parent.Name;

                    Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode newParentNode = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode(parentName);

                    //We need to calculate the transformation between us and the parent node and save it as the matrix

                    BBMatrix44 parentMatrix = m_oParent.Parent.GetPosition();
                    BBMatrix44 partMatrix = m_oParent.GetPosition();

                    if (parentMatrix == partMatrix)
                    {
                        newParentNode.Matrix = BBMatrix44.Identity;
                    }
                    else if (parentMatrix.Determinant() != 0)// If we can calculate an inverse
                    {
                        newParentNode.Matrix = partMatrix * BBMatrix44.Invert(parentMatrix);
                    }
                    else // This should never happen because they should already be checked
                    {
                        return false;
                    }

                    //Start Building the node if it does not currently exist
                    if (pBuilder.File.GetResource(Mirilix.Core.NORTEVEX.U3D.U3DResourceType.Node, parentName) == null)
                        m_oParent.Parent.BuildU3D(pBuilder);

                    newModelNode.SetParentNode(newParentNode);
                }
            }
            return true;
        }


        #endregion Export
        #region Clipping

        /// <summary>
        /// Classifies the local box against every plane. An intersecting plane returns Intersecting
        /// at once; otherwise a box behind any plane gives Back, and Front needs every plane in
        /// front. The loop keeps going after a Back, so planes [Back, Intersecting] still give
        /// Intersecting, and an empty list gives Front.
        /// </summary>
        protected PlaneIntersectionType CheckIntersectWithPlanes(List<BBPlane> pPlanes)
        {
            bool shouldDraw = true;

            BBBoundingBox localBB = new BBBoundingBox(m_oLocalBB.Minimum, m_oLocalBB.Maximum);

            foreach (BBPlane plane in pPlanes)
            {
                switch (BBPlane.Intersects(plane, localBB))
                {
                    case PlaneIntersectionType.Back:
                        shouldDraw = false;
                        break;
                    case PlaneIntersectionType.Intersecting:
                        return PlaneIntersectionType.Intersecting;
                    case PlaneIntersectionType.Front:
                        continue;
                }
            }
            if (shouldDraw)
                return PlaneIntersectionType.Front;
            else
                return PlaneIntersectionType.Back;
        }

        #endregion
        #region Shader Data

        /// <summary>
        /// Uses the diffuse color of the first shader; null when there is no list or it is empty.
        /// </summary>
        public virtual BBColor4? GetDisplayColor()
        {
            if (ShaderList != null)
            {
                Shader3D s = ShaderList.FirstOrDefault();
                if (s is not null)
                {
                    return s.GetMaterial().Diffuse;
                }
            }
            return null;
        }

        #endregion Shader Data 

        #region Shader List Methods
        /// <summary>
        /// Creates the list lazily, since parts other than meshes can start with none.
        /// </summary>
        public void AddShader(Shader3D shader)
        {
            if (m_oShaderList == null)
            {
                m_oShaderList = new List<Shader3D>();
            }

            m_oShaderList.Add(shader);
        }


        /// <summary>
        /// An emptied list is set back to null, so shader operations then skip this part until
        /// AddShader creates a new list.
        /// </summary>
        public void RemoveShader(Shader3D shader)
        {
            if (m_oShaderList == null)
                return;

            if (m_oShaderList.Contains(shader))
                m_oShaderList.Remove(shader);

            if (m_oShaderList.Count == 0)
                m_oShaderList = null;
        }
        #endregion Shader List Methods
    }
}
