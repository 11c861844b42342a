/*
 * Builds SharpDX-backed meshes, line sets, point sets and textures, and passes the renderer given
 * to the constructor to every object it creates. Some mesh overloads pass their buffers straight
 * through. Others reshape them first: ints become uint indices or BBColor4 colors, flat double
 * texture coordinates become BBVector2 pairs, interleaved position/normal lists are split, and
 * missing normals are averaged from the faces. The cylinder, sphere and torus builders lay out
 * rings of vertices with per-vertex normals, stitch neighbouring rings into triangles and close
 * each ring with a seam quad. SplitVertexBufferByCorners is a static helper whose output uses the
 * interleaved layout that CreateMeshPN reads.
 */
namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
    using Mirilix.NORTEVEX;
    using Mirilix.Framework.View.BB3D.Renderers;
    using SharpDX;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds no state beyond the renderer; each Create call builds a new object and returns it as
    /// the abstract base type.
    /// </summary>
    public class SharpDXFactory : A3DFactory
    {
        #region Properties

        /// <summary>
        /// Exposes the constructor's renderer through the base type; it is the same instance handed
        /// to every object this factory creates.
        /// </summary>
        public override A3DRenderer Renderer
        {
            get
            {
                return _pRenderer;
            }
        }

        #endregion Properties

        #region Constructors

        public SharpDXFactory(SharpDXRenderer pRenderer)
        {
            _pRenderer = pRenderer;
        }

        #endregion Constructors

        #region Fields

        /// <summary>
        /// Assigned only in the constructor and forwarded unchanged to each SharpDX object built
        /// below.
        /// </summary>
        private SharpDXRenderer _pRenderer;

        #endregion Fields

        /// <summary>
        /// Gives each corner group of a vertex its own normal and duplicates the vertex where more
        /// than one group is needed. The output holds two entries per vertex, position then normal,
        /// so vertex k sits at slot 2k and its normal at 2k+1, which is the layout CreateMeshPN
        /// splits. pIndexBuffer is rewritten in place so that corners reported as friends point at
        /// the new copies; its length, and so the triangle count, stays the same.
        /// </summary>
        internal static void SplitVertexBufferByCorners(List<BBVector3> pVertexBuffer, ref uint[] pIndexBuffer, out List<BBVector3> oNewVertexBuffer)
        {
            int pTotalVertexCount = pVertexBuffer.Count;
            // Integer division drops any trailing one or two indices that do not form a full
            // triangle.
            int n_fTriangles = pIndexBuffer.Length / 3;
            // One SharedCorner per input vertex, indexed by vertex number, so every index-buffer
            // value must be below pVertexBuffer.Count.
            SharedCorner[] aSharedCorners = new SharedCorner[pTotalVertexCount];
            int i;
            for (i = 0; i < pTotalVertexCount; i++)
            {
                aSharedCorners[i] = new SharedCorner(i);
            }
            // Starts with each position followed by a zero placeholder normal; the pass over
            // aSharedCorners overwrites every placeholder.
            oNewVertexBuffer = new List<BBVector3>();
            foreach (BBVector3 vert in pVertexBuffer)
            {
                oNewVertexBuffer.Add(vert);
                oNewVertexBuffer.Add(BBVector3.Zero);
            }
            int A, B, C, ibi;
            BBVector3 a, b, n;
            for (i = 0; i < n_fTriangles; i++)
            {
                ibi = i * 3;
                A = (int)pIndexBuffer[ibi];
                B = (int)pIndexBuffer[ibi + 1];
                C = (int)pIndexBuffer[ibi + 2];

                // Reading positions at B*2 and so on works because only the even slots hold
                // positions at this point; the copies are appended later.
                a = oNewVertexBuffer[B * 2] - oNewVertexBuffer[A * 2];
                b = oNewVertexBuffer[B * 2] - oNewVertexBuffer[C * 2];
                // -(B-A)×(B-C) equals (B-A)×(C-B), which points the same way as the (B-A)×(C-A)
                // used in CalculateNormals, so both methods orient a face the same way for a given
                // winding.
                n = -BBVector3.Cross(a, b);
                n.Normalize();
                // Each corner is registered under its index-buffer position rather than its vertex
                // number, so that slot can be retargeted later; the meaning of 0.9f lies in
                // SharedCorner.
                aSharedCorners[A].AddCorner(ibi, n, 0.9f);
                aSharedCorners[B].AddCorner(ibi + 1, n, 0.9f);
                aSharedCorners[C].AddCorner(ibi + 2, n, 0.9f);
            }

            // Runs only after every triangle is registered, because each vertex's normal and
            // friend list depend on all of its corners.
            foreach (var item in aSharedCorners)
            {
                //Origninal corner gets normal as well
                oNewVertexBuffer[item.OriginalVBIndex * 2 + 1] = item.Normal;

                //while friends get a new corner
                for (var f = item.GetSharedcornerFriend(); f != null; f = f.GetSharedcornerFriend())
                {
                    // Taken before the two Adds, so it is the pair index of the copy: with 10
                    // entries in the list, the copy becomes vertex 5 at slots 10 and 11.
                    var newVBIndex = oNewVertexBuffer.Count / 2;

                    // The copy takes the friend's original position, so the split leaves the
                    // geometry unchanged and only the normals differ.
                    oNewVertexBuffer.Add(oNewVertexBuffer[f.OriginalVBIndex * 2]);
                    oNewVertexBuffer.Add(f.Normal);
                    pTotalVertexCount++;

                    // Every index-buffer slot recorded on this friend now refers to the copy,
                    // which detaches those triangles from the original vertex.
                    foreach (var friendcorners in f.Corners)
                    {
                        pIndexBuffer[friendcorners.IBIndex] = (uint)newVBIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Produces one smooth normal per vertex: each triangle adds its unit face normal to its
        /// three corners, and each sum is then divided by the number of triangles that touched that
        /// vertex. The mean is not normalized again, so where faces disagree it is shorter than
        /// one; two perpendicular unit normals average to a length of about 0.707.
        /// </summary>
        private List<BBVector3> CalculateNormals(List<BBVector3> pVertxBuffer, uint[] pIndexBuffer)
        {
            //create temp normals and weights
            BBVector3[] tempNormals = new BBVector3[pVertxBuffer.Count];
            int[] tempWeights = new int[pVertxBuffer.Count];

            int A, B, C;
            BBVector3 a, b, n;
            //go through triangles and set normals
            for (int i = 0; i < pIndexBuffer.Length; i += 3)
            {
                A = (int)pIndexBuffer[i];
                B = (int)pIndexBuffer[i + 1];
                C = (int)pIndexBuffer[i + 2];
                // Both edges start at A; normalizing them first changes only the length of their
                // cross product, not its direction, and the Normalize that follows resets the
                // length anyway.
                a = BBVector3.Normalize(pVertxBuffer[B] - pVertxBuffer[A]);
                b = BBVector3.Normalize(pVertxBuffer[C] - pVertxBuffer[A]);
                n = BBVector3.Cross(a, b);
                n.Normalize();
                // A vertex shared by several triangles gets one contribution per triangle, and a
                // vertex listed twice in one triangle is counted twice.
                tempNormals[A] += n;
                tempNormals[B] += n;
                tempNormals[C] += n;
                tempWeights[A]++;
                tempWeights[B]++;
                tempWeights[C]++;
            }

            //calculate verage normals
            List<BBVector3> nrmls = new List<BBVector3>(pVertxBuffer.Count);
            // Keeps the input order, so normal i belongs to position i.
            for (int i = 0; i < pVertxBuffer.Count; i++)
                nrmls.Add(tempNormals[i] / (double)tempWeights[i]);
            return nrmls;
        }

        /// <summary>
        /// Passes both buffers through unchanged and leaves normals and colors to SharpDXMesh.
        /// </summary>
        public override A3DMesh CreateMesh(List<BBVector3> pVertexBuffer, List<int> pIndexBuffer)
        {
            return new SharpDXMesh(_pRenderer, pVertexBuffer, pIndexBuffer);
        }

        public override A3DMesh CreateMesh(BBVector3[] pVertexBuffer, int[] pIndexBuffer)
        {
            return new SharpDXMesh(_pRenderer, pVertexBuffer, pIndexBuffer);
        }

        /// <summary>
        /// Splits the coloured vertices into a position list and a color list of equal length,
        /// computes smooth normals with CalculateNormals, and hands all three to CreateMeshPND.
        /// </summary>
        public override A3DMesh CreateMesh(Containers.PositionColored[] pVertexBuffer, int[] pIndexBuffer)
        {
            var vbSize = pVertexBuffer.Length;
            var fSize = pIndexBuffer.Length / 3;
            var _vb = new List<BBVector3>(vbSize);
            var _vl = new List<int>(vbSize);
            // The int indices are cast to uint once, and the same array serves both the normal
            // calculation and the mesh.
            var uib = pIndexBuffer.Select(g => (uint)g).ToArray();

            foreach (var item in pVertexBuffer)
            {
                _vb.Add(item.Position);
                _vl.Add(item.DiffuseColor);
            }

            var _nb = CalculateNormals(_vb, uib);
            var _nm = CreateMeshPND(_vb, _nb, _vl, uib);
            return _nm;
        }

        /// <summary>
        /// Expects the interleaved list written by SplitVertexBufferByCorners: even indices are
        /// positions and odd indices are normals. With an odd count, the position list ends up one
        /// entry longer than the normal list.
        /// </summary>
        public override A3DMesh CreateMeshPN(List<BBVector3> pVertexBuffer, uint[] pIndexBuffer, uint[] pAttibuteBuffer = null)
        {
            var idxSize = pIndexBuffer.Length / 3;
            var vbSize = pVertexBuffer.Count / 2;

            var positionBuffer = pVertexBuffer.Where((t, i) => (i % 2) == 0).ToList();
            var normalBuffer = pVertexBuffer.Where((t, i) => (i % 2) == 1).ToList();
            return new SharpDXMesh(_pRenderer, positionBuffer, normalBuffer, pIndexBuffer, pAttibuteBuffer);
        }

        /// <summary>
        /// Only the first entry of pTextureDimensions is checked. When it is 2, the flat double
        /// list is read as u,v pairs; otherwise, including when the list is empty, the texture
        /// coordinates are dropped and a position/normal mesh is built.
        /// </summary>
        public override A3DMesh CreateMeshPNT(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<double> pTextureCoordBuffer, List<uint> pTextureDimensions, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                //create a vector2 array instead of double
                List<BBVector2> l_vVector2 = new List<BBVector2>(pTextureCoordBuffer.Count / 2);
                // Steps by two and reads i+1, so the list needs an even count or the List indexer
                // throws on the last pair; the doubles are narrowed to float.
                for (int i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    l_vVector2.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }
                return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, l_vVector2, pIndexBuffer, pAttributeBuffer);
            }
            else
            {
                return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, pIndexBuffer, pAttributeBuffer);
            }
        }

        /// <summary>
        /// Follows the same texture rule as CreateMeshPNT, with each int diffuse color converted
        /// through the BBColor4 constructor.
        /// </summary>
        public override A3DMesh CreateMeshPNTD(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<double> pTextureCoordBuffer, List<uint> pTextureDimensions, List<int> pDiffuseColorBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                //create a vector2 array instead of double
                List<BBVector2> l_vVector2 = new List<BBVector2>(pTextureCoordBuffer.Count / 2);
                for (int i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    l_vVector2.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }
                return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, l_vVector2, pDiffuseColorBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pIndexBuffer, pAttributeBuffer);
            }
            else
            {
                return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, pDiffuseColorBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pIndexBuffer, pAttributeBuffer);
            }
        }

        /// <summary>
        /// Like CreateMeshPNTD, plus a specular list converted to BBColor4 the same way; both color
        /// lists are built in either branch.
        /// </summary>
        public override A3DMesh CreateMeshPNTDS(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<double> pTextureCoordBuffer, List<uint> pTextureDimensions, List<int> pDiffuseColorBuffer, List<int> pSpecularColorbuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                //create a vector2 array instead of double
                List<BBVector2> l_vVector2 = new List<BBVector2>(pTextureCoordBuffer.Count / 2);
                for (int i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    l_vVector2.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }
                return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, l_vVector2, pDiffuseColorBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pSpecularColorbuffer.Select((a) => { return new BBColor4(a); }).ToList(), pIndexBuffer, pAttributeBuffer);
            }
            else
            {
                return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, pDiffuseColorBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pSpecularColorbuffer.Select((a) => { return new BBColor4(a); }).ToList(), pIndexBuffer, pAttributeBuffer);
            }
        }

        /// <summary>
        /// Converts the int diffuse colors to BBColor4 and passes the other buffers as given.
        /// </summary>
        public override A3DMesh CreateMeshPND(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<int> pDiffuseBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, pDiffuseBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pIndexBuffer, pAttributeBuffer);
        }

        /// <summary>
        /// Converts both the diffuse and the specular int lists to BBColor4; positions, normals and
        /// indices go through unchanged.
        /// </summary>
        public override A3DMesh CreateMeshPNDS(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<int> pDiffuseBuffer, List<int> pSpecularBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            return new SharpDXMesh(_pRenderer, pPositionBuffer, pNormalBuffer, pDiffuseBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pSpecularBuffer.Select((a) => { return new BBColor4(a); }).ToList(), pIndexBuffer, pAttributeBuffer);
        }

        /// <summary>
        /// Builds an open tube along Z with no end caps, made of pStack+1 rings of pSlice vertices
        /// each. Ring 0 sits at z = -pLength/2 with radius pRadiusStart, the last ring at
        /// +pLength/2 with pRadiusEnd, and vertex (ring i, column j) has index i*pSlice + j. pStack
        /// must be positive because t divides by it, and pSlice must be at least 2 because the seam
        /// uses a value that is set only inside the j &gt; 0 branch.
        /// </summary>
        public override A3DMesh CreateCylinder(float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack)
        {
            var vbuffer = new List<BBVector3>(pSlice * (pStack + 1));
            var nbuffer = new List<BBVector3>(pSlice * (pStack + 1));
            var ibuffer = new List<int>(pSlice * pStack * 12);
            int bottomRingFirstIdx = 0;

            for (int i = 0; i <= pStack; i++)
            {
                for (int j = 0; j < pSlice; j++)
                {
                    var t = i / (double)pStack;
                    // Linear blend: with pStack = 4, ring 1 has t = 0.25, radius 0.75*start +
                    // 0.25*end, and z = -pLength/4.
                    var rad = (1 - t) * pRadiusStart + t * pRadiusEnd;
                    var len = (1 - t) * (-pLength / 2) + t * pLength / 2;

                    var s = j / (double)pSlice * 2 * Math.PI;
                    var p = new BBVector3(Math.Cos(s) * rad, Math.Sin(s) * rad, len);
                    vbuffer.Add(p);
                    // The normal depends only on the angle, so it is the same on every ring and
                    // stays in the XY plane whatever the taper.
                    nbuffer.Add(new BBVector3(Math.Cos(s), Math.Sin(s), 0));

                    // The quad between columns j-1 and j of rings i-1 and i is emitted once vertex
                    // (i, j) exists. With pSlice = 4 and (i, j) = (1, 1), the current index is 5
                    // and the triangles are (0, 5, 4) and (0, 1, 5). Taking edges from the first
                    // corner, both face outward, matching the radial normals.
                    if (i > 0 && j > 0)
                    {
                        // After the inner loop this holds the last vertex of ring i, index
                        // i*pSlice + pSlice - 1, and the seam step below relies on that.
                        bottomRingFirstIdx = vbuffer.Count - 1;
                        ibuffer.Add(bottomRingFirstIdx - 1 - pSlice);
                        ibuffer.Add(bottomRingFirstIdx);
                        ibuffer.Add(bottomRingFirstIdx - 1);

                        ibuffer.Add(bottomRingFirstIdx - 1 - pSlice);
                        ibuffer.Add(bottomRingFirstIdx - pSlice);
                        ibuffer.Add(bottomRingFirstIdx);
                    }
                }

                // Closes the ring between the last column and column 0, which are separate
                // vertices; with pSlice = 4 and i = 1 the variable is 7, giving triangles (3, 4,
                // 7) and (3, 0, 4).
                if (i > 0)
                {
                    ibuffer.Add(bottomRingFirstIdx - pSlice);
                    ibuffer.Add(bottomRingFirstIdx - pSlice + 1);
                    ibuffer.Add(bottomRingFirstIdx);

                    ibuffer.Add(bottomRingFirstIdx - pSlice);
                    ibuffer.Add(bottomRingFirstIdx - pSlice - pSlice + 1);
                    ibuffer.Add(bottomRingFirstIdx - pSlice + 1);
                }
            }
            return new SharpDXMesh(_pRenderer, vbuffer, nbuffer, ibuffer);
        }

        /// <summary>
        /// Uses the cylinder's ring layout and stitching, with the same limits on pStack and
        /// pSlice, but places ring i at angle t*pi from the -Z pole. Ring 0 and ring pStack
        /// therefore shrink to a single point (to within rounding at the +Z end), and one triangle
        /// of each quad touching a pole has zero area.
        /// </summary>
        public override A3DMesh CreateSphere(float pRadius, int pSlice, int pStack)
        {
            var vbuffer = new List<BBVector3>(pSlice * (pStack + 1));
            var nbuffer = new List<BBVector3>(pSlice * (pStack + 1));
            var ibuffer = new List<int>(pSlice * pStack * 12);
            int bottomRingFirstIdx = 0;

            for (int i = 0; i <= pStack; i++)
            {
                var t = i / (double)pStack;
                // Height runs from -pRadius at t = 0 to +pRadius at t = 1; with pStack = 2, the
                // middle ring has a height of about 0 and the full radius pRadius.
                var height = pRadius * -Math.Cos(t * Math.PI);
                var rad = pRadius * Math.Sin(t * Math.PI);
                for (int j = 0; j < pSlice; j++)
                {
                    var s = j / (double)pSlice * 2 * Math.PI;
                    var p = new BBVector3(Math.Cos(s) * rad, Math.Sin(s) * rad, height);
                    vbuffer.Add(p);
                    // The sphere is centred at the origin, so the normalized position is the
                    // outward normal.
                    nbuffer.Add(BBVector3.Normalize(p));

                    if (i > 0 && j > 0)
                    {
                        bottomRingFirstIdx = vbuffer.Count - 1;
                        ibuffer.Add(bottomRingFirstIdx - 1 - pSlice);
                        ibuffer.Add(bottomRingFirstIdx);
                        ibuffer.Add(bottomRingFirstIdx - 1);

                        ibuffer.Add(bottomRingFirstIdx - 1 - pSlice);
                        ibuffer.Add(bottomRingFirstIdx - pSlice);
                        ibuffer.Add(bottomRingFirstIdx);
                    }
                }

                if (i > 0)
                {
                    ibuffer.Add(bottomRingFirstIdx - pSlice);
                    ibuffer.Add(bottomRingFirstIdx - pSlice + 1);
                    ibuffer.Add(bottomRingFirstIdx);

                    ibuffer.Add(bottomRingFirstIdx - pSlice);
                    ibuffer.Add(bottomRingFirstIdx - pSlice - pSlice + 1);
                    ibuffer.Add(bottomRingFirstIdx - pSlice + 1);
                }
            }
            return new SharpDXMesh(_pRenderer, vbuffer, nbuffer, ibuffer);
        }

        /// <summary>
        /// Each face gets its own four vertices, 24 in all, so corners are not shared and every
        /// face keeps a flat normal. For positive widths, each face lists its corners so that (v1 -
        /// v0) × (v2 - v0) points along that face's normal; for the right face this gives
        /// (4·posy·posz, 0, 0). Every face becomes two triangles, (k, k+1, k+2) and (k, k+2, k+3).
        /// </summary>
        public override A3DMesh CreateBox(float pWidthX, float pWidthY, float pWidthZ)
        {
            var vbuffer = new List<BBVector3>(24);
            var nbuffer = new List<BBVector3>(24);
            var ibuffer = new List<int>(36);

            // Half extents, so the box is centred at the origin and spans ±posx, ±posy and ±posz.
            var posx = pWidthX / 2.0f;
            var posy = pWidthY / 2.0f;
            var posz = pWidthZ / 2.0f;

            //right side
            vbuffer.Add(new BBVector3(posx, -posy, posz));
            vbuffer.Add(new BBVector3(posx, -posy, -posz));
            vbuffer.Add(new BBVector3(posx, posy, -posz));
            vbuffer.Add(new BBVector3(posx, posy, posz));
            nbuffer.Add(BBVector3.UnitX);
            nbuffer.Add(BBVector3.UnitX);
            nbuffer.Add(BBVector3.UnitX);
            nbuffer.Add(BBVector3.UnitX);
            ibuffer.AddRange(new List<int>() { 0, 1, 2, 0, 2, 3 });

            //top
            vbuffer.Add(new BBVector3(posx, posy, posz));
            vbuffer.Add(new BBVector3(posx, posy, -posz));
            vbuffer.Add(new BBVector3(-posx, posy, -posz));
            vbuffer.Add(new BBVector3(-posx, posy, posz));
            nbuffer.Add(BBVector3.UnitY);
            nbuffer.Add(BBVector3.UnitY);
            nbuffer.Add(BBVector3.UnitY);
            nbuffer.Add(BBVector3.UnitY);
            ibuffer.AddRange(new List<int>() { 4, 5, 6, 4, 6, 7 });

            //front
            vbuffer.Add(new BBVector3(-posx, -posy, posz));
            vbuffer.Add(new BBVector3(posx, -posy, posz));
            vbuffer.Add(new BBVector3(posx, posy, posz));
            vbuffer.Add(new BBVector3(-posx, posy, posz));
            nbuffer.Add(BBVector3.UnitZ);
            nbuffer.Add(BBVector3.UnitZ);
            nbuffer.Add(BBVector3.UnitZ);
            nbuffer.Add(BBVector3.UnitZ);
            ibuffer.AddRange(new List<int>() { 8, 9, 10, 8, 10, 11 });

            //left
            vbuffer.Add(new BBVector3(-posx, -posy, -posz));
            vbuffer.Add(new BBVector3(-posx, -posy, posz));
            vbuffer.Add(new BBVector3(-posx, posy, posz));
            vbuffer.Add(new BBVector3(-posx, posy, -posz));
            nbuffer.Add(-BBVector3.UnitX);
            nbuffer.Add(-BBVector3.UnitX);
            nbuffer.Add(-BBVector3.UnitX);
            nbuffer.Add(-BBVector3.UnitX);
            ibuffer.AddRange(new List<int>() { 12, 13, 14, 12, 14, 15 });

            //bottom
            vbuffer.Add(new BBVector3(posx, -posy, -posz));
            vbuffer.Add(new BBVector3(posx, -posy, posz));
            vbuffer.Add(new BBVector3(-posx, -posy, posz));
            vbuffer.Add(new BBVector3(-posx, -posy, -posz));
            nbuffer.Add(-BBVector3.UnitY);
            nbuffer.Add(-BBVector3.UnitY);
            nbuffer.Add(-BBVector3.UnitY);
            nbuffer.Add(-BBVector3.UnitY);
            ibuffer.AddRange(new List<int>() { 16, 17, 18, 16, 18, 19 });

            //back
            vbuffer.Add(new BBVector3(posx, -posy, -posz));
            vbuffer.Add(new BBVector3(-posx, -posy, -posz));
            vbuffer.Add(new BBVector3(-posx, posy, -posz));
            vbuffer.Add(new BBVector3(posx, posy, -posz));
            nbuffer.Add(-BBVector3.UnitZ);
            nbuffer.Add(-BBVector3.UnitZ);
            nbuffer.Add(-BBVector3.UnitZ);
            nbuffer.Add(-BBVector3.UnitZ);
            ibuffer.AddRange(new List<int>() { 20, 21, 22, 20, 22, 23 });

            return new SharpDXMesh(_pRenderer, vbuffer, nbuffer, ibuffer);
        }

        /// <summary>
        /// Generates pRings+1 rings around the Z axis with pSides vertices each. The last ring, at
        /// g = 2π, repeats ring 0's positions, so the loop around the main circle closes through
        /// duplicate vertices while the loop around the tube closes with the seam triangles.
        /// pOuterRadius is the distance from the origin to the tube centre and pInnerRadius is the
        /// tube radius; as with the cylinder, pRings must be positive and pSides at least 2.
        /// </summary>
        public override A3DMesh CreateTorus(float pInnerRadius, float pOuterRadius, int pSides, int pRings)
        {
            var vbuffer = new List<BBVector3>(pSides * pRings);
            var nbuffer = new List<BBVector3>(pSides * pRings);
            var ibuffer = new List<int>(pSides * pRings * 6);
            int bottomRingFirstIdx = 0;

            for (int i = 0; i <= pRings; i++)
            {
                double t = ((double)i / pRings);
                double g = t * 2 * Math.PI;

                for (int j = 0; j < pSides; j++)
                {
                    double s = ((double)j / pSides);
                    double r = s * 2 * Math.PI;

                    // For pOuterRadius 3 and pInnerRadius 1, g = 0 and r = 0 give (4, 0, 0), the
                    // outermost point.
                    double x = (Math.Cos(g) * (pOuterRadius + Math.Cos(r) * pInnerRadius));
                    double y = (Math.Sin(g) * (pOuterRadius + Math.Cos(r) * pInnerRadius));
                    double z = Math.Sin(r) * pInnerRadius;
                    BBVector3 p = new BBVector3(x, y, z);
                    vbuffer.Add(p);

                    // c is the tube centre at this ring's angle, so p - c points straight out of
                    // the tube surface.
                    BBVector3 c = new BBVector3(Math.Cos(g) * pOuterRadius, Math.Sin(g) * pOuterRadius, 0);
                    nbuffer.Add(BBVector3.Normalize(p - c));

                    // Uses the cylinder's index arithmetic with pSides in place of pSlice, but
                    // every triangle here, seam included, lists its corners in the opposite order.
                    if (i > 0 && j > 0)
                    {
                        bottomRingFirstIdx = vbuffer.Count - 1;
                        ibuffer.Add(bottomRingFirstIdx - 1 - pSides);
                        ibuffer.Add(bottomRingFirstIdx - 1);
                        ibuffer.Add(bottomRingFirstIdx);

                        ibuffer.Add(bottomRingFirstIdx - 1 - pSides);
                        ibuffer.Add(bottomRingFirstIdx);
                        ibuffer.Add(bottomRingFirstIdx - pSides);
                    }
                }

                if (i > 0)
                {
                    ibuffer.Add(bottomRingFirstIdx - pSides);
                    ibuffer.Add(bottomRingFirstIdx);
                    ibuffer.Add(bottomRingFirstIdx - pSides + 1);

                    ibuffer.Add(bottomRingFirstIdx - pSides);
                    ibuffer.Add(bottomRingFirstIdx - pSides + 1);
                    ibuffer.Add(bottomRingFirstIdx - pSides - pSides + 1);
                }
            }
            return new SharpDXMesh(_pRenderer, vbuffer, nbuffer, ibuffer);
        }

        /// <summary>
        /// Wraps each coloured vertex in SharpDXPositionColored and passes pIsLineStrip through to
        /// SharpDXLines.
        /// </summary>
        public override A3DLines CreateLines(Containers.PositionColored[] pVertices, bool pIsLineStrip = false)
        {
            return new SharpDXLines(_pRenderer, pVertices.Select(a => new SharpDXPositionColored(a)).ToArray(), pIsLineStrip);
        }

        /// <summary>
        /// Indexed variant; it and the short overload differ only in the index element type handed
        /// to SharpDXLines.
        /// </summary>
        public override A3DLines CreateLines(Containers.PositionColored[] pVertices, int[] pIndices)
        {
            return new SharpDXLines(_pRenderer, pVertices.Select(a => new SharpDXPositionColored(a)).ToArray(), pIndices);
        }

        public override A3DLines CreateLines(Containers.PositionColored[] pVertices, short[] pIndices)
        {
            return new SharpDXLines(_pRenderer, pVertices.Select(a => new SharpDXPositionColored(a)).ToArray(), pIndices);
        }

        /// <summary>
        /// Wraps each vertex in the same way as the line overloads and builds an unindexed point
        /// set.
        /// </summary>
        public override A3DPoints CreatePoints(Containers.PositionColored[] pVertices)
        {
            return new SharpDXPoints(_pRenderer, pVertices.Select(a => new SharpDXPositionColored(a)).ToArray());
        }

        /// <summary>
        /// Passes the byte array unchanged to SharpDXTexture along with the renderer.
        /// </summary>
        public override A3DTexture CreateTexture(byte[] pBytes)
        {
            return new SharpDXTexture(_pRenderer, pBytes);
        }
    }
}
