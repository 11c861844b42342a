using System;
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Description of the data necessary to described the normal form of a cylinder
    /// (the axis of the cylinder is the z axis, the parameterisation is
    /// x = origin.x + locationOnAxis.x/sin(theta)*cos(phi)
    /// y = origin.y + locationOnAxis.x/sin(theta)*sin(phi)
    /// z = origin.z + locationOnAxis.y
    /// </summary>
    public class PRCAnaCylinder : APRCCompressedFace
    {
        public static int m_iAnaCylinderCount = 0;
        public PRCContentCompressedAnaFace Boundary { get; private set; }
        public BBVector3 AxisPoint { get; private set; }
        public BBVector3 AxisDirection { get; private set; }
        public PRCAnaCylinder(PRCCompressedShell pShell):base(AnaCylinder, pShell)
        {
            Boundary = null;
        }

        internal static new PRCAnaCylinder Read(PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if(pReadType)
            {
                if (AnaCylinder != prcReader.ReadCompressedEntityType())
                    return null;
            }
            prcReader.Indent("AnaCylinder");
            PRCAnaCylinder face = new PRCAnaCylinder(pShell);
            face.m_iCount = m_iAnaCylinderCount++;
            face.Boundary = PRCContentCompressedAnaFace.Read(prcReader, pShell.CyrariaData.BodyData, false);
            
            face.AxisPoint = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance).Position;
            face.AxisDirection = PRCCompressedPoint.Read(prcReader, pShell.CyrariaData.CompressedTolerance).Position;
            face.AxisDirection.Normalize();
            prcReader.Dedent("AnaCylinder");
            return face;
        }
    }
}
