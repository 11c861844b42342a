/*
 * Reads several PRC topology entities from a PRCReader and turns them into renderable 3D parts.
 * Each static Read can first check a leading type word, then reads its fields in stream order
 * between matching Indent and Dedent calls. The compressed single-wire body reads its curve
 * through a TopoBodyData built from the topology context and its own tolerance, and BuildPart
 * samples that curve into colored line vertices. The wire edge resolves its curve through the
 * context, then builds a part or samples points, honoring an optional trim interval. TopoBodyData
 * holds the vertices and curves that compressed geometry refers to by index.
 */
using System.Collections.Generic;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.RI;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.PRC.Types.Unit;
using SlimDX;


namespace Mirilix.PRC.Types.Topology
{
    //**************************************************
    public class PRCTopoSingleWireBodyCompress : APRCTopoBody
    {
        //**************************************************
        private double m_dCurveTolerance;

        /// <summary>
        /// Set only by Read; a body made with the public constructor has no curve, and BuildPart
        /// then returns null.
        /// </summary>
        private APRCCompressedCurve m_oCurve;

        public double CurveTolerance
        {
            get { return m_dCurveTolerance; }
            private set { m_dCurveTolerance = value; }
        }

        public APRCCompressedCurve Curve
        {
            get { return m_oCurve; }
            private set { m_oCurve = value; }
        }

        //**************************************************
        public PRCTopoSingleWireBodyCompress()
            : base(155)
        {
        }

        //**************************************************
        internal static PRCTopoSingleWireBodyCompress Read(PRCReader pPdfFile, PRCTopoContext pContext, bool pReadWord = true)
        {
            // Callers that already consumed the type word pass false; otherwise a word other than
            // 155 returns null, and that word has still been consumed from the reader.
            if (pReadWord)
            {
                if (pPdfFile.ReadUnsignedInteger() != 155)
                {
                    return null;
                }
            }

            PRCTopoSingleWireBodyCompress oBody = new PRCTopoSingleWireBodyCompress();
            oBody.Context = pContext;
            pPdfFile.Indent("TopoSingleWireBodyCompress");
            oBody.ReadBase(pPdfFile, pContext);

            // The fields must be read in exactly this order because the reader is sequential.
            oBody.CurveTolerance = pPdfFile.ReadDouble("CurveTolerance");

            // The two-argument TopoBodyData starts with empty vertex and curve lists and a
            // reference bit count of 0.
            TopoBodyData oData = new TopoBodyData(pContext, oBody.CurveTolerance);

            oBody.Curve = APRCCompressedCurve.Read(pPdfFile, oData, false, false, false, true);

            pPdfFile.Dedent("TopoSingleWireBodyCompress");
            return oBody;
        }

        //**************************************************
        internal override APart3D BuildPart(Part3DData pData, APRCRepresentationItem pParentRI, PRCProductOccurrence pParentPO)
        {
            if (this.Curve == null)
            {
                return null;
            }

            //build name
            string szName = BaseTopology != null ? BaseTopology.Name : "node";
            // Joins the display name with the parent representation item's UID and then the
            // product occurrence's UID, so the same topology placed under different parents gets
            // distinct node names.
            string szNodeName = szName + "." + pParentRI.GetUID() + pParentPO.GetUID();

            //find shader
            Shader3D sh = pData.GetShader();

            //convert shader to shared vertex shader
            int argb;
            // Without a shader the lines are white; the color is packed once as ARGB and repeated
            // on every vertex.
            if (sh != null)
            {
                Color4 pdfColor = sh.GetColor();
                argb = pdfColor.ToArgb();
            }
            else
            {
                argb = new Color4(1, 1, 1).ToArgb();
            }

            //discretize curve
            List<PRCVector3d> aPoints = this.Curve.GetPoints();

            //convert to vertex array
            List<PositionColored> aVertices = new List<PositionColored>();

            // Each sampled point becomes one vertex in the same order; Part3DLines receives them
            // as an array together with the parent transform.
            for (int i = 0; i < aPoints.Count; i++)
                aVertices.Add(new PositionColored((Vector3)aPoints[i], argb));

            return new Part3DLines(pData.ParentDevice, pData.ParentAnnotation, szName, szNodeName, aVertices.ToArray(), pData.ParentTransform);
        }
    }
    //**************************************************
    public class PRCTopoUniqueVertex : APRCTopo
    {
        //**************************************************
        private PRCBaseTopology m_oBaseTopo;

        private PRCVector3d m_oPosition;

        /// <summary>
        /// Tolerance is meaningful only when this is true; otherwise it stays 0.
        /// </summary>
        private bool m_bHasTolerance;

        private double m_dTolerance;

        public PRCBaseTopology BaseTopology
        {
            get { return m_oBaseTopo; }
            private set { m_oBaseTopo = value; }
        }

        public PRCVector3d Position
        {
            get { return m_oPosition; }
            private set { m_oPosition = value; }
        }

        public bool HasTolerance
        {
            get { return m_bHasTolerance; }
            private set { m_bHasTolerance = value; }
        }

        public double Tolerance
        {
            get { return m_dTolerance; }
            private set { m_dTolerance = value; }
        }

        //**************************************************
        public PRCTopoUniqueVertex()
            : base(144, false)
        {
        }

        /// <summary>
        /// Builds a vertex in code rather than from a stream; BaseTopology stays null and there is
        /// no tolerance.
        /// </summary>
        public PRCTopoUniqueVertex(PRCVector3d pPosition)
            : base(144, false)
        {
            this.Position = pPosition;
            this.HasTolerance = false;
        }

        //**************************************************
        internal static PRCTopoUniqueVertex Read(PRCReader pPdfFile, bool pReadWord = true)
        {
            // Same optional type-word check as the other readers, expecting 144.
            if (pReadWord)
            {
                if (pPdfFile.ReadUnsignedInteger() != 144)
                {
                    return null;
                }
            }

            pPdfFile.Indent("TopoUniqueVertex");
            PRCTopoUniqueVertex oVertex = new PRCTopoUniqueVertex();

            oVertex.BaseTopology = PRCBaseTopology.Read(pPdfFile);
            oVertex.Position = PRCVector3d.Read(pPdfFile, "Position");

            oVertex.HasTolerance = pPdfFile.ReadBoolean("HasTolerance");
            // The tolerance double is present in the stream only after a true flag.
            if (oVertex.HasTolerance)
            {
                oVertex.Tolerance = pPdfFile.ReadDouble("Tolerance");
            }
            pPdfFile.Dedent("TopoUniqueVertex");
            return oVertex;
        }
    }

    //**************************************************
    public class PRCTopoWireEdge : APRCTopo
    {
        //**************************************************
        private PRCBaseTopology m_oBaseTopo;

        private APRCCurve m_oCurve;

        /// <summary>
        /// IntervalMin and IntervalMax are read only when this is true and stay 0 otherwise.
        /// </summary>
        private bool m_bCurveTrimInterval;

        private double m_dIntervalMin;

        private double m_dIntervalMax;

        //**************************************************
        public PRCBaseTopology BaseTopology
        {
            get { return m_oBaseTopo; }
            private set { m_oBaseTopo = value; }
        }

        public APRCCurve Curve
        {
            get { return m_oCurve; }
            private set { m_oCurve = value; }
        }

        public bool CurveTrimInterval
        {
            get { return m_bCurveTrimInterval; }
            private set { m_bCurveTrimInterval = value; }
        }

        public double IntervalMin
        {
            get { return m_dIntervalMin; }
            private set { m_dIntervalMin = value; }
        }

        public double IntervalMax
        {
            get { return m_dIntervalMax; }
            private set { m_dIntervalMax = value; }
        }

        //**************************************************
        public PRCTopoWireEdge()
            : base(145)
        {
        }

        //**************************************************
        internal static PRCTopoWireEdge Read(PRCReader pPdfFile, PRCTopoContext pContext, bool pReadWord = true)
        {
            if (pReadWord)
            {
                if (pPdfFile.ReadUnsignedInteger() != 145)
                {
                    return null;
                }
            }

            pPdfFile.Indent("TopoWireEdge");
            PRCTopoWireEdge oWireEdge = new PRCTopoWireEdge();

            oWireEdge.BaseTopology = PRCBaseTopology.Read(pPdfFile);
            // The curve is stored in the stream as a reference and is resolved through pContext
            // immediately.
            oWireEdge.Curve = PRCPtrCurve.Read(pPdfFile, pContext).GetEntity(pContext);

            oWireEdge.CurveTrimInterval = pPdfFile.ReadBoolean("CurveTrimInterval");
            if (oWireEdge.CurveTrimInterval)
            {
                oWireEdge.IntervalMin = pPdfFile.ReadDouble("IntervalMin");
                oWireEdge.IntervalMax = pPdfFile.ReadDouble("IntervalMax");
            }
            pPdfFile.Dedent("TopoWireEdge");
            return oWireEdge;
        }

        //**************************************************
        internal APart3D BuildPart(Part3DData pData)
        {
            // A trimmed edge is built from its interval and gets no shader color; an untrimmed
            // edge takes the shader color, or white when there is no shader.
            if (CurveTrimInterval == true)
                return Curve.BuildPart(pData.ParentDevice, pData.ParentAnnotation, IntervalMin, IntervalMax);

            Shader3D oShader = pData.GetShader();
            Color4 sh = oShader != null ? oShader.GetColor() : new Color4(1, 1, 1);

            return Curve.BuildPart(pData.ParentDevice, pData.ParentAnnotation, sh);
        }

        //**************************************************
        internal List<PRCVector3d> Discretize(double dMini, double dRMax)
        {
            // An edge without a curve yields an empty list.
            if (this.Curve == null)
            {
                return new List<PRCVector3d>();
            }

            // dMini and dRMax go straight to the curve's adaptive sampler, which is restricted to
            // the trim interval when there is one.
            if (this.CurveTrimInterval == true)
            {
                return this.Curve.GetPointsAdaptive(dMini, dRMax, this.IntervalMin, this.IntervalMax);
            }
            else
            {
                return this.Curve.GetPointsAdaptive(dMini, dRMax);
            }
        }

        /// <summary>
        /// Returns the single curve point at parameter pResult, ignoring the trim interval, or Zero
        /// when there is no curve.
        /// </summary>
        internal PRCVector3d Discretize(double pResult)
        {
            if (this.Curve == null)
                return PRCVector3d.Zero;

            return this.Curve.GetPoint(pResult);
        }

        //**************************************************
        internal PRCVector3d DiscretizeFirst()
        {
            if (this.Curve == null)
            {
                return PRCVector3d.Zero;
            }

            // Start and end points come from the whole curve, not from the trim interval.
            return this.Curve.GetStartPoint();
        }

        //**************************************************
        internal PRCVector3d DiscretizeLast()
        {
            if (this.Curve == null)
            {
                return PRCVector3d.Zero;
            }

            return this.Curve.GetEndPoint();
        }
    }

    //**************************************************
    public class TopoBodyData
    {
        //**************************************************
        private PRCTopoContext m_oContext;

        /// <summary>
        /// Both kinds of adder write to this one list, so the indices returned by AddIsoVertex and
        /// AddAnaVertex share the single numbering that GetVertex reads.
        /// </summary>
        private List<PRCVector3d> m_aAnaVertices;

        private List<APRCCompressedCurve> m_aAnaCurves;

        /// <summary>
        /// Next slot for AddIsoVertex to fill: 0 with preallocated slots, -1 in the two-argument
        /// constructor.
        /// </summary>
        private int m_iIsoVertexIndex;

        private int m_iIsoCurveIndex;

        //**************************************************
        private uint m_uiReferenceBitCount;

        public uint ReferenceBitCount
        {
            get { return m_uiReferenceBitCount; }
            private set { m_uiReferenceBitCount = value; }
        }

        //**************************************************
        private double m_dCompressedTolerance;

        public double CompressedTolerance
        {
            get { return m_dCompressedTolerance; }
            private set { m_dCompressedTolerance = value; }
        }

        //**************************************************
        public double Tolerance
        {
            // Tolerance and Grandularity come from the topology context, while CompressedTolerance
            // is given per body.
            get { return m_oContext.Tolerance; }
        }

        //**************************************************
        public double Grandularity
        {
            get { return m_oContext.Grandularity; }
        }

        //**************************************************
        public TopoBodyData(PRCTopoContext pContext, double pCompressedTolerance, uint pReferenceBitCount, int pIsoVertexCount, int pIsoCurveCount)
        {
            // Preallocates pIsoVertexCount default vertices and pIsoCurveCount null curves so
            // AddIsoVertex and AddIsoCurve can fill them in order, while AddAnaVertex and
            // AddAnaCurve append after them; with 3 iso vertices, AddIsoVertex returns 0, 1 and 2,
            // and a following AddAnaVertex returns 3.
            m_oContext = pContext;

            m_aAnaVertices = new List<PRCVector3d>(pIsoVertexCount);
            for (int i = 0; i < pIsoVertexCount; i++)
            {
                m_aAnaVertices.Add(new PRCVector3d());
            }
            m_aAnaCurves = new List<APRCCompressedCurve>(pIsoCurveCount);
            for (int i = 0; i < pIsoCurveCount; i++)
            {
                m_aAnaCurves.Add(null);
            }
            m_iIsoCurveIndex = 0;
            m_iIsoVertexIndex = 0;

            this.CompressedTolerance = pCompressedTolerance;
            this.ReferenceBitCount = pReferenceBitCount;
        }

        //**************************************************
        public TopoBodyData(PRCTopoContext pContext, double pCompressedTolerance)
        {
            m_oContext = pContext;

            m_aAnaVertices = new List<PRCVector3d>();
            m_aAnaCurves = new List<APRCCompressedCurve>();
            m_iIsoCurveIndex = -1;
            m_iIsoVertexIndex = -1;

            this.CompressedTolerance = pCompressedTolerance;
            this.ReferenceBitCount = 0;
        }

        //**************************************************
        public int AddIsoVertex(PRCVector3d pVertex)
        {
            // The post-increment writes the current slot and then advances, so the returned index
            // is the slot just written; list indexing does not grow the list, so at most the
            // preallocated count of calls fit.
            m_aAnaVertices[m_iIsoVertexIndex++] = pVertex;
            return m_iIsoVertexIndex - 1;
        }

        //**************************************************
        public int AddAnaVertex(PRCVector3d pVertex)
        {
            m_aAnaVertices.Add(pVertex);
            return m_aAnaVertices.Count - 1;
        }

        //**************************************************
        public int AddIsoCurve(APRCCompressedCurve pCurve)
        {
            m_aAnaCurves[m_iIsoCurveIndex++] = pCurve;
            return m_iIsoCurveIndex - 1;
        }

        //**************************************************
        public int AddAnaCurve(APRCCompressedCurve pCurve)
        {
            m_aAnaCurves.Add(pCurve);
            return m_aAnaCurves.Count - 1;
        }

        //**************************************************
        public PRCVector3d GetVertex(uint pIndex)
        {
            // The uint index is cast to int for list indexing and must be below the number of
            // vertices preallocated or added.
            return m_aAnaVertices[(int)pIndex];
        }

        //**************************************************
        public APRCCompressedCurve GetCurve(uint pIndex)
        {
            return m_aAnaCurves[(int)pIndex];
        }
    }
}
