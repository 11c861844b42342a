namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
#if USING_BBU
using System;
using System.Collections.Generic;

using Mirilix.Core.NORTEVEX.Meshing;
#endif

    public abstract class APRCCompressedCurve
    {
        public uint Type { get; private set; }

        public BBVector3 Start
        {
            get
            {
                return this.m_oStartEndData.Start;
            }
            set
            {
                this.m_oStartEndData.Start = value;
                this.OnSetStartPoint();
            }
        }

        public BBVector3 End
        {
            get
            {
                return this.m_oStartEndData.End;
            }
            set
            {
                this.m_oStartEndData.End = value;
                this.OnSetEndPoint();
            }
        }

        protected PRCStartEndData m_oStartEndData { get; set; }

        public bool OrientationWithSurface;

        public APRCCompressedCurve(uint pType)
        {
            this.Type = pType;
        }

        internal abstract APRCCompressedCurve GetReversedClone();

        internal abstract APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart);

        internal abstract double GetLength();

        internal static APRCCompressedCurve Read(PRCReader prcReader, TopoBodyData pBodyData, bool pCurveTrimmingFace, bool pCompressedIsoSpline, bool pIsIsoFace, bool pOrientationWithSurface)
        {
            uint type = prcReader.ReadCompressedEntityType();
            
            switch (type)
            {
                case 0:
                    return PRCCompressedLine.Read(prcReader, pBodyData, pCurveTrimmingFace, pIsIsoFace, pOrientationWithSurface);
                case 1:
                    return PRCCompressedCircle.Read(prcReader, pBodyData, pCurveTrimmingFace, pCompressedIsoSpline, pIsIsoFace, pOrientationWithSurface);
                case 2:
                    return PRCCompressedBSplineHermite.Read(prcReader, pBodyData, pCurveTrimmingFace, pIsIsoFace, pOrientationWithSurface);
                case 13:
                    return PRCCompositeCurve.Read(prcReader, pBodyData, pCurveTrimmingFace, pCompressedIsoSpline, pIsIsoFace, pOrientationWithSurface);
                case 12:
                default:
                    prcReader.WriteString("compressed curve type: " + type + "=> null");
                    return null;
            }
        }

        internal abstract List<BBVector3> GetPoints(bool pReverse = false);

        internal List<int> GetPoints(MeshInformation pMeshInfo, bool pReverse = false)
        {
            List<int> oPoints = new List<int>();
            List<BBVector3> oPointArray = this.GetPoints();
            for (int i = 0; i < oPointArray.Count; ++i)
            {
                oPoints.Add(pMeshInfo.AddVertex(oPointArray[i]));
            }

            if (pReverse)
            {
                oPoints.Reverse();
            }
            return oPoints;
        }

        protected virtual void OnSetStartPoint() { }

        protected virtual void OnSetEndPoint() { }

        internal abstract BBVector3 GetEndTangent();

        internal abstract BBVector3 GetStartTangent();
    }
}
