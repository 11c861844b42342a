/*
 * Keeps the vertex and curve tables that compressed topology reading fills, along with the
 * tolerances that reading needs; Tolerance and Grandularity come from the context. The
 * five-argument constructor pre-sizes both tables with placeholders that AddIsoVertex and
 * AddIsoCurve overwrite in order. The two-argument constructor starts with empty tables, which
 * AddAnaVertex and AddAnaCurve append to. Each add returns the index of the slot it used, which
 * GetVertex and GetCurve take to look entries up.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.Utilities;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.PRC.Types.Topology {
    public class TopoBodyData {
        private PRCTopoContext _context;
        private List<BBVector3> _isoVertices;
        private List<APRCCompressedCurve> _isoCurves;
        private int _isoVectorIndex;
        private int _isoCurveIndex;

        public uint ReferenceBitCount { get; private set; }
        public double CompressedTolerance { get; private set; }
        public double Tolerance {
            get { return _context.Tolerance; }
        }
        public double Grandularity {
            get { return _context.Grandularity; }
        }
        public TopoBodyData(PRCTopoContext pContext, double pCompressedTolerance, uint pReferenceBitCount,
            int pIsoVertexCount, int pIsoCurveCount) {
            _context = pContext;
            _isoVertices = new List<BBVector3>(pIsoVertexCount);
            // Placeholders make Count equal pIsoVertexCount, which the indexed writes in
            // AddIsoVertex need; setting the capacity alone would leave the list empty.
            for (int i = 0; i < pIsoVertexCount; i++) _isoVertices.Add(new BBVector3());

            _isoCurves = new List<APRCCompressedCurve>(pIsoCurveCount);
            for (int i = 0; i < pIsoCurveCount; i++) _isoCurves.Add(null);

            _isoCurveIndex = 0;
            _isoVectorIndex = 0;

            this.CompressedTolerance = pCompressedTolerance;
            ReferenceBitCount = pReferenceBitCount;
        }

        public TopoBodyData(PRCTopoContext pContext, double pCompressedTolerance) {
            _context = pContext;
            _isoVertices = new List<BBVector3>();
            _isoCurves = new List<APRCCompressedCurve>();

            _isoCurveIndex = -1;
            _isoVectorIndex = -1;

            this.CompressedTolerance = pCompressedTolerance;
            ReferenceBitCount = 0;
        }

        public int AddIsoVertex(BBVector3 pVertex) {
            // The post-increment writes slot n and leaves the index at n+1, so the method returns
            // n; e.g. the third call writes and returns 2, and a call past the pre-sized count
            // throws.
            _isoVertices[_isoVectorIndex++] = pVertex;
            return _isoVectorIndex - 1;
        }

        public int AddAnaVertex(BBVector3 pVertex) {
            _isoVertices.Add(pVertex);
            return _isoVertices.Count - 1;
        }
        public int AddIsoCurve(APRCCompressedCurve pCurve) {
            _isoCurves[_isoCurveIndex++] = pCurve;
            return _isoCurveIndex - 1;
        }

        public int AddAnaCurve(APRCCompressedCurve pCurve) {
            _isoCurves.Add(pCurve);
            return _isoCurves.Count - 1;
        }
        public BBVector3 GetVertex(uint pIndex) {
            return _isoVertices[(int)pIndex];
        }
        public APRCCompressedCurve GetCurve(uint pIndex) {
            return _isoCurves[(int)pIndex];
        }
    }
}
