/*
 * Represents a blend surface swept from three curves and converts it directly into a Direct3D
 * mesh. ReadFromFile reads the common header, a transformation, a UV parameterization and three
 * curve pointers resolved through the topology context. BuildPart samples a square grid over the u
 * and v ranges. At each v, the offset from the center curve to the origin curve is rotated about
 * the tangent direction by the angle u. The resulting points are triangulated slice by slice and
 * written into a 32-bit indexed mesh that holds positions and normals.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Curve;
using Mirilix.PRC.Types.ASM;
using Mirilix.Util._3D;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.Surface {
    /// <summary>
    /// PRC:Surface:SurfaceBlend01
    /// </summary>
    public class PRCSurfaceBlend01 : APRCSurface {
        private PRCSurfaceTransformation m_oTransformation;
        private PRCSurfaceUVParameterization m_oUVParameterization;
        private APRCCurve m_oCenterCurve;     // m_pcenter_curve
        private APRCCurve m_oOriginCurve;     // m_porigin_curve
        private APRCCurve m_oTangentCurve;    // m_ptangent_curve

        /// <summary>
        /// PRC:Surface:SurfaceBlend01:Transformation
        /// </summary>
        public PRCSurfaceTransformation Transformation {
            get { return m_oTransformation; }
            private set { m_oTransformation = value; }
        }

        /// <summary>
        /// PRC:Surface:SurfaceBlend01:UVParameterization
        /// </summary>
        public PRCSurfaceUVParameterization UVParameterization {
            get { return m_oUVParameterization; }
            private set { m_oUVParameterization = value; }
        }

        /// <summary>
        /// PRC:Surface:SurfaceBlend01:CenterCurve
        /// </summary>
        public APRCCurve CenterCurve {
            get { return m_oCenterCurve; }
            private set { m_oCenterCurve = value; }
        }

        /// <summary>
        /// PRC:Surface:SurfaceBlend01:OriginCurve
        /// </summary>
        public APRCCurve OriginCurve {
            get { return m_oOriginCurve; }
            private set { m_oOriginCurve = value; }
        }

        /// <summary>
        /// PRC:Surface:SurfaceBlend01:TangentCurve
        /// </summary>
        public APRCCurve TangentCurve {
            get { return m_oTangentCurve; }
            private set { m_oTangentCurve = value; }
        }

        public PRCSurfaceBlend01() : base( TYPE_SURFACE_BLEND01 ) {
        }

        internal static PRCSurfaceBlend01 ReadFromFile( PRCReader a, PRCTopoContext b, bool bReadEntityTypeFirst = true ) {
            a.Indent( "SurfaceBlend01" );
            PRCSurfaceBlend01 surf = new PRCSurfaceBlend01();
            surf.ReadBase( a );
            surf.Transformation = PRCSurfaceTransformation.ReadFromFile( a, false );
            surf.UVParameterization = PRCSurfaceUVParameterization.ReadFromFile( a, true );
            // Each pointer may be inline or a reference; the resolved curve is kept rather than
            // the pointer, in the order center, origin, tangent.
            surf.CenterCurve = PRCPtrCurve.ReadFromFile( a, b ).GetActualEntity( b );
            surf.OriginCurve = PRCPtrCurve.ReadFromFile( a, b ).GetActualEntity( b );
            surf.TangentCurve = PRCPtrCurve.ReadFromFile( a, b ).GetActualEntity( b );
            a.Dedent( "SurfaceBlend01" );
            return surf;
        }

        internal APart3D BuildPart( Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, byte pSideToDraw ) {
            APRCCurve ocurve = CenterCurve;
            APRCCurve rcurve = OriginCurve;
            // Without a tangent curve, the derivative of the origin curve supplies the rotation
            // axis.
            APRCCurve rhcurve = ( TangentCurve == null ) ? rcurve.GetDerivativeCurve() : TangentCurve;

            // try to do appropriate # of slices to make things approximate..
            int maxslices = 50;
            // For a NURBS center curve, the grid size follows the control polygon length: one
            // slice per 2 units, with at least 5. A length of 30 gives 15 slices and a length of 4
            // gives 5. Other curve types keep 50.
            if ( ocurve is PRCCurveNURBS ) {
                PRCCurveNURBS nurbs = (PRCCurveNURBS) ocurve;

                // arc length of the control polygon
                float arcLength = 0.0f;
                for ( int i = 0 ; i < nurbs.ControlPointCount - 1 ; i++ ) {
                    arcLength += ( nurbs.ControlPoints[ i ].pqb() - nurbs.ControlPoints[ i + 1 ].pqb() ).Length();
                }

                // len of section should be approx 2 pts (range 5 to 2)
                maxslices = (int) Math.Max( arcLength / 2.0f, 5 );
            }

            List<PositionColored> vertices = new List<PositionColored>();
            List<Vector3> normals = new List<Vector3>();
            List<int> indices = new List<int>();

            // These ranges drive the sampling: u is used as a rotation angle in radians and v as
            // the parameter along all three curves.
            Vector2 ustartend = (Vector2) UVParameterization.Get_UStart_UEnd();
            Vector2 vstartend = (Vector2) UVParameterization.Get_VStart_VEnd();

            double ulength = ustartend.Y - ustartend.X;
            double vlength = vstartend.Y - vstartend.X;

            // The float counters run from 0 to maxslices inclusive, giving maxslices + 1 samples
            // in each direction and (maxslices + 1)^2 vertices, stored with slice (u) as the outer
            // index.
            for ( float slice = 0 ; slice <= maxslices ; slice++ ) {
                double t1 = ustartend.X + slice * ulength / maxslices;

                for ( float stack = 0 ; stack <= maxslices ; stack++ ) {
                    double t2 = vstartend.X + stack * vlength / maxslices;

                    // With offset d and unit axis a, the point is center + d cos u + (a × d) sin
                    // u. This rotates d about a when d is perpendicular to a, and u = 0 gives the
                    // origin curve point itself.
                    Vector3 sectionOffset = (Vector3) ( OriginCurve.GetPoint( t2 ) - CenterCurve.GetPoint( t2 ) );
                    Vector3 rotVector = (Vector3) rhcurve.GetPoint( t2 );
                    rotVector.Normalize();
                    Vector3 crossVector = Vector3.Cross( rotVector, sectionOffset );
                    Vector3 b =
                        Vector3.Multiply( sectionOffset, (float) Math.Cos( t1 ) ) +
                        Vector3.Multiply( crossVector, (float) Math.Sin( t1 ) );

                    Vector3 cyllocation = (Vector3) ( CenterCurve.GetPoint( t2 ) + b );

                    // add this vertex to our list of vertices!
                    vertices.Add( new PositionColored( cyllocation ) );

                    // normal lies in the straight ahead direction....
                    b.Normalize();
                    // The normal is the rotated offset, pointing away from the center curve.
                    normals.Add( b );
                }
            }

            // create the indices for our normal and vertex lists...

            // count our faces - it's based on the slices and stacks exactly, just double it (?  yes, as verified)
            // slices = maxslices + 1
            // stacks = maxslices + 1
            // number of shared points is slices-1 * stacks-1 = maxslices * maxslices
            // total vertices is (maxslices+1) * (maxslices+1) = maxslices^2 + 2*maxslices + 1
            int faceCount = 0;
            // Vertex i is (slice, stack) with i = slice*(maxslices+1) + stack. Each quad uses i
            // and i+1 in one slice and the two matching vertices of the next slice. The loop stops
            // before the last slice and skips the last stack of each slice, which has no i+1
            // neighbour. For maxslices 5 there are 36 vertices, and i runs from 0 to 29 without 5,
            // 11, 17, 23 and 29. That gives 25 quads and 50 faces, which is 2*maxslices^2.
            for ( int i = 0 ; i < vertices.Count - maxslices - 1 ; i++ ) {
                if ( i % ( maxslices + 1 ) == maxslices ) continue;
                indices.Add( i );
                indices.Add( i + 1 );
                indices.Add( i + 2 + maxslices );
                indices.Add( i );
                indices.Add( i + 2 + maxslices );
                indices.Add( i + 1 + maxslices );
                faceCount += 2;
            }

            // The vertex layout is position then normal, matching the write order below. Use32Bit
            // matches the uint values written to the index buffer.
            VertexFormat flags = VertexFormat.Position | VertexFormat.Normal;
            MeshFlags mflags = MeshFlags.Managed | MeshFlags.Use32Bit;

            SlimDX.Direct3D9.Mesh oMesh = new Mesh( pDevice, faceCount, vertices.Count, mflags, flags );
            DataStream d;

            // vertices
            d = oMesh.LockVertexBuffer( LockFlags.None );
            // The writes must follow the declared layout: a Vector3 position, then a Vector3
            // normal for the same index.
            for ( int i = 0 ; i < vertices.Count ; i++ ) {
                d.Write( vertices[ i ].Position );
                d.Write( normals[ i ] );
            }
            d.Close();
            oMesh.UnlockVertexBuffer();

            // indices
            d = oMesh.LockIndexBuffer( LockFlags.None );
            foreach ( int index in indices ) {
                uint _index = (uint) index;
                d.Write( _index );
            }
            d.Close();
            oMesh.UnlockIndexBuffer();

            List<Shader3D> gss = new List<Shader3D>( 1 );
            gss.Add( pShader );
            // The mesh is always drawn from both sides, with the caller's shader and parent
            // matrix.
            return new Part3DMesh( pAnnotation3D, "blend01", oMesh, pParentMatrix, ModelVisible.FrontAndBack, gss );
        }

        internal override PRCVector3d GetPoint( double pU, double pV ) {
            throw new NotImplementedException();
        }

        internal override bool UIsPeriodic() {
            throw new NotImplementedException();
        }

        internal override bool VIsPeriodic() {
            throw new NotImplementedException();
        }

        internal override UVPair Parameterize( PRCVector3d pPoint ) {
            throw new NotImplementedException();
        }

        internal override PRCVector3d GetNormal( double pU, double pV ) {
            throw new NotImplementedException();
        }

        internal override void AddToMesh( MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace ) {
            throw new NotImplementedException();
        }


    }
}
