/*
 * Builds and manages triangle-mesh parts for a 3D annotation view, each holding one A3DMesh per
 * renderer in a dictionary keyed by that renderer. Static factories turn primitives, packed mesh
 * bytes, text bitmaps and section planes into parts; every factory wraps a mesh plus a shader list
 * into the constructor, which stores the mesh under its own renderer and computes bounding boxes
 * at once. Drawing, picking, outline drawing and U3D export read the mesh for the relevant
 * renderer, and picking and cross-sections also read the bounding boxes. Intersect cuts the mesh
 * with a plane into a group of cap mesh and intersection lines and keeps that group as a linked
 * part, so FindClosestPart can send clicks on the cap back to this part. ReleaseGraphics removes a
 * renderer's mesh; the part counts as disposed only once all meshes are gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using SWF = System.Windows.Forms;
using SD = System.Drawing;
using SDI = System.Drawing.Imaging;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.BooleanOps;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.BB3D.Renderers;
using DradeZa.Annotations;
using Mirilix.U3D;


namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// Creates the Indexed Mesh for Renderers. 
    /// </summary>
    public class Part3DMesh : APart3D
    {
        /// <summary>
        /// One mesh per renderer; the constructor adds the first entry and InitRenderer adds
        /// clones, so ComputeBoundingBox, Intersect, FindClosestPart and BuildU3D, which take the
        /// first value, need at least one entry.
        /// </summary>
        private Dictionary<A3DRenderer, A3DMesh> m_oMeshes;
        /// <summary>
        /// Group built by the last successful Intersect call; FindClosestPart asks it first, and
        /// DeapplyFriend clears it.
        /// </summary>
        protected APart3D m_oFriend;

        /// <summary>
        /// Lists exactly the renderers that currently hold a mesh for this part, so it shrinks as
        /// ReleaseGraphics removes entries.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<A3DRenderer> Renderers
        {
            get
            {
                return m_oMeshes.Keys;
            }
        }
        #region Create Methods
        /// <summary>
        /// Cylinder from the factory, colored by a single shader whose material uses pColor for
        /// ambient and diffuse; front faces only and no annotation.
        /// </summary>
        public static Part3DMesh CreateCylinder(A3DFactory pFactory, string pName, BBMatrix44 pPosition, float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack, System.Drawing.Color pColor)
        {
            A3DMesh oPartMesh = pFactory.CreateCylinder(pRadiusStart, pRadiusEnd, pLength, pSlice, pStack);

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));
            return new Part3DMesh(null, pName, oPartMesh, pPosition, ModelVisible.Front, oShaderList);
        }

        /// <summary>
        /// Same material setup as CreateCylinder, around a factory sphere of pRadius with pSlice by
        /// pStack divisions.
        /// </summary>
        public static Part3DMesh CreateSphere(A3DFactory pFactory, string pName, BBMatrix44 pPosition, float pRadius, int pSlice, int pStack, System.Drawing.Color pColor)
        {
            A3DMesh oPartMesh = pFactory.CreateSphere(pRadius, pSlice, pStack);

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));

            return new Part3DMesh(null, pName, oPartMesh, pPosition, ModelVisible.Front, oShaderList);
        }

        /// <summary>
        /// Returns a group, not a single mesh: a half-transparent box mesh of side 2*pHalfWidth
        /// plus a line part tracing its 12 edges, all colored from pColor.
        /// </summary>
        public static APart3D CreateCube(A3DRenderer pRenderer, string pName, BBMatrix44 pPosition, float pHalfWidth, BBColor4 pColor)
        {
            // Alpha is forced to 0.5 before pColor is used, so the material, the emissive term and
            // every edge vertex share the same transparency whatever alpha the caller passed.
            pColor.Alpha = 0.5f;

            A3DMesh oPartMesh = pRenderer.Factory.CreateBox(pHalfWidth * 2, pHalfWidth * 2, pHalfWidth * 2);

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            oMaterial3D.Specular = Color.White;
            // Emissive at half the base color keeps the box visible when it is poorly lit; Power
            // 120 with white specular gives a tight highlight.
            oMaterial3D.Emissive = pColor * 0.5f;
            oMaterial3D.Power = 120;

            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));

            List<APart3D> oParts = new List<APart3D>(2);
            oParts.Add(new Part3DMesh(null, pName + "Mesh", oPartMesh, pPosition, ModelVisible.Front, oShaderList));

            float f = pHalfWidth;
            // Line vertices are consumed in pairs, so 24 positions give 12 segments: entries 0 to
            // 7 are the four edges parallel to X, 8 to 15 those parallel to Y, 16 to 23 those
            // parallel to Z.
            PositionColored[] aPosition = new PositionColored[24];
            aPosition[0] = new PositionColored(new BBVector3(f, f, f), pColor);
            aPosition[1] = new PositionColored(new BBVector3(-f, f, f), pColor);
            aPosition[2] = new PositionColored(new BBVector3(f, -f, f), pColor);
            aPosition[3] = new PositionColored(new BBVector3(-f, -f, f), pColor);
            aPosition[4] = new PositionColored(new BBVector3(f, f, -f), pColor);
            aPosition[5] = new PositionColored(new BBVector3(-f, f, -f), pColor);
            aPosition[6] = new PositionColored(new BBVector3(f, -f, -f), pColor);
            aPosition[7] = new PositionColored(new BBVector3(-f, -f, -f), pColor);

            aPosition[8] = new PositionColored(new BBVector3(f, f, f), pColor);
            aPosition[9] = new PositionColored(new BBVector3(f, -f, f), pColor);
            aPosition[10] = new PositionColored(new BBVector3(-f, f, f), pColor);
            aPosition[11] = new PositionColored(new BBVector3(-f, -f, f), pColor);
            aPosition[12] = new PositionColored(new BBVector3(f, f, -f), pColor);
            aPosition[13] = new PositionColored(new BBVector3(f, -f, -f), pColor);
            aPosition[14] = new PositionColored(new BBVector3(-f, f, -f), pColor);
            aPosition[15] = new PositionColored(new BBVector3(-f, -f, -f), pColor);

            aPosition[16] = new PositionColored(new BBVector3(f, f, f), pColor);
            aPosition[17] = new PositionColored(new BBVector3(f, f, -f), pColor);
            aPosition[18] = new PositionColored(new BBVector3(-f, f, f), pColor);
            aPosition[19] = new PositionColored(new BBVector3(-f, f, -f), pColor);
            aPosition[20] = new PositionColored(new BBVector3(f, -f, f), pColor);
            aPosition[21] = new PositionColored(new BBVector3(f, -f, -f), pColor);
            aPosition[22] = new PositionColored(new BBVector3(-f, -f, f), pColor);
            aPosition[23] = new PositionColored(new BBVector3(-f, -f, -f), pColor);
            
            oParts.Add(new Part3DLines(pRenderer, null, pName + "Lines", aPosition, pPosition));

            return new Part3DGroup(pRenderer, null, pName, oParts, pPosition);
        }

        /// <summary>
        /// Shiny sphere: like CreateSphere but at 0.7 alpha, with white specular, power 120 and
        /// emissive at half the color; the double radius is narrowed to float for the factory.
        /// </summary>
        public static Part3DMesh CreateSphereShiny(A3DRenderer pRenderer, string pName, BBMatrix44 pPosition, double pRadius, int pSlice, int pStack, BBColor4 pColor)
        {
            pColor.Alpha = 0.7f;

            A3DMesh oPartMesh = pRenderer.Factory.CreateSphere((float)pRadius, pSlice, pStack);

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            oMaterial3D.Specular = Color.White;
            oMaterial3D.Emissive = pColor * 0.5f;
            oMaterial3D.Power = 120;

            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));

            return new Part3DMesh(null, pName, oPartMesh, pPosition, ModelVisible.Front, oShaderList);
        }

        /// <summary>
        /// Decodes pMeshData with ReadMeshData into positions and triangle indices, then has the
        /// renderer's factory build the mesh; malformed bytes throw from the reader before any mesh
        /// is made.
        /// </summary>
        public static Part3DMesh CreateMesh(A3DRenderer pRenderer, string pName, BBMatrix44 pPosition, byte[] pMeshData, System.Drawing.Color pColor)
        {
            BBVector3[] aVertices;
            int[] aIndices;
            ReadMeshData(pMeshData, out aVertices, out aIndices);

            A3DMesh oPartMesh = pRenderer.Factory.CreateMesh(aVertices, aIndices);

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));

            return new Part3DMesh(null, pName, oPartMesh, pPosition, ModelVisible.Front, oShaderList);
        }

        /// <summary>
        /// Convenience overload with no annotation; the System.Drawing color goes into the BBColor4
        /// parameter of the full overload.
        /// </summary>
        public static Part3DMesh CreateText(A3DRenderer pRenderer, string pName, BBMatrix44 pPosition, Font pFont, string pText, System.Drawing.Color pColor)
        {
            return CreateText(pRenderer, null, pName, pPosition, pFont, pText, pColor);
        }

        /// <summary>
        /// Renders pText into a transparent bitmap, uploads it as a texture and maps it on a flat
        /// quad lying in the local XY plane facing +Z, sized from the bitmap's pixel size.
        /// </summary>
        public static Part3DMesh CreateText(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, BBMatrix44 pPosition, Font pFont, string pText, BBColor4 pColor)
        {         
            //A texture is effectively an unlit mesh with either trilinear or isotrpic mapping.
            Font oFont = new Font(pFont.Name, pFont.Size * 10, pFont.Style, pFont.Unit);
            // A throwaway 1x1 bitmap only supplies a Graphics to measure the string with the
            // enlarged font, so the real bitmap can be sized before drawing.
            Bitmap testBmp = new Bitmap(1, 1);
            Graphics testGfx = Graphics.FromImage(testBmp);
            SizeF measureSize = testGfx.MeasureString(pText, oFont);
            testBmp.Dispose();
            testGfx.Dispose();
            // The +1 on each side covers the fractional part the int cast drops; a measured 200.4
            // by 50.7 gives a 201 by 51 pixel bitmap.
            Bitmap oTextBmp = new Bitmap((int)measureSize.Width + 1, (int)measureSize.Height + 1);
            Graphics gfx = Graphics.FromImage(oTextBmp);
            gfx.Clear(Color.Transparent);            
            // The brush takes pColor's ARGB, so the glyph pixels carry the text color and alpha
            // while the cleared background stays transparent.
            Brush oBrush = new SolidBrush(System.Drawing.Color.FromArgb(pColor.ToArgb()));
            gfx.DrawString(pText, oFont, oBrush, 0, 0);
            gfx.Save();
            oBrush.Dispose();
            gfx.Dispose();
            oFont.Dispose();

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            
            List<Shader3D> oShaderList = new List<Shader3D>();
            Shader3D oTextShader = new Shader3D(oMaterial3D);
            ImageConverter converter = new ImageConverter();
            // Encodes the finished bitmap into an image byte array, the form the texture factory
            // takes; the bitmap must still be alive here, which is why it is disposed only after
            // the mesh is built.
            byte[] oImageBytes = (byte[])converter.ConvertTo(oTextBmp, typeof(byte[]));
            // The texture goes into slot 0 of the single text shader and its texture information
            // carries pName.
            oTextShader.SetTexture(0, pRenderer.Factory.CreateTexture(oImageBytes), true, new U3DTextureInformation(pName));
            oShaderList.Add(oTextShader);           

            //create a 2D quad for our text so we can apply our image
            List<BBVector3> oPositionList = new List<BBVector3>(4);
            List<BBVector3> oNormalList = new List<BBVector3>(4);
            List<double> oTexList = new List<double>(12);
            List<uint> oIndexList = new List<uint>(6);

            // _ -> 3 ==========2________ 
            //     |           |          |
            //     |           |          |
            //  -> 0 ================= 1 <-

            oPositionList.Add(BBVector3.Zero);                                        //0
            // Pixels are scaled by 1/100 to world units, so the 201 by 51 bitmap above becomes a
            // quad 2.01 wide and 0.51 high with its lower-left corner at the local origin.
            oPositionList.Add(new BBVector3(oTextBmp.Width / 100f, 0, 0));          //1
            oPositionList.Add(new BBVector3(oTextBmp.Width / 100f, oTextBmp.Height / 100f, 0));    //2
            oPositionList.Add(new BBVector3(0, oTextBmp.Height / 100f, 0));    //3

            // All four normals point along +Z, matching the quad's facing, so lighting treats it
            // as one flat face.
            oNormalList.Add(BBVector3.UnitZ);
            oNormalList.Add(BBVector3.UnitZ);
            oNormalList.Add(BBVector3.UnitZ);
            oNormalList.Add(BBVector3.UnitZ);

            // Two values per vertex in vertex order: (0,1), (1,1), (1,0), (0,0); the bottom
            // corners take v = 1 and the top corners v = 0, so the image's top row lands on the
            // top edge of the quad and the text reads upright.
            oTexList.Add(0);
            oTexList.Add(1);
            oTexList.Add(1);
            oTexList.Add(1);
            oTexList.Add(1);
            oTexList.Add(0);
            oTexList.Add(0);
            oTexList.Add(0);

            // Two triangles 0-1-2 and 0-2-3 split the quad along its 0-2 diagonal, both wound
            // counter-clockwise when seen from +Z so the front face faces the normal.
            oIndexList.Add(0);
            oIndexList.Add(1);
            oIndexList.Add(2);
            oIndexList.Add(0);
            oIndexList.Add(2);
            oIndexList.Add(3);

            // oTexList holds two values per vertex, matching the single 2 passed in the next
            // argument.
            A3DMesh oPartMesh = pRenderer.Factory.CreateMeshPNT(
                        oPositionList, oNormalList, oTexList, new List<uint>(1) { 2 }, oIndexList.ToArray(), null);

            oTextBmp.Dispose();

            return new Part3DMesh(pAnnotation3D, pName, oPartMesh, pPosition, ModelVisible.Front, oShaderList);
        }

        /// <summary>
        /// Produces two parts for a section plane: a double-sided square face of half-size
        /// pPlaneSize and a separate line part for its border, both already in world coordinates
        /// and hence given identity matrices.
        /// </summary>
        internal static void CreateSectionPlane(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, BBVector3 pPosition, SectionPlane pSectionPlane, float pPlaneSize, BBColor4 pColor, BBColor4 pBorderColor
            , out Part3DMesh oFrame, out Part3DLines oGizmoLines)
        {
            BBVector3 v1planePosition = pPosition;
            BBPlane plane = pSectionPlane.Plane;

            BBVector3 v1origin = v1planePosition;
            // The segment runs from pPosition one normal length along the plane normal, and its
            // intersection with the plane becomes the center of the square.
            BBVector3 v1endpoint = v1planePosition + plane.Normal;

            BBVector3 v1planeIntersect;
            BBPlane.Intersects(plane, v1origin, v1endpoint, out v1planeIntersect);

            // Rotating first and then translating to the intersection point places corners given
            // as (plus or minus size, plus or minus size, 0) on the plane around that center.
            BBMatrix44 m1rotationMatrix = pSectionPlane.GetRotationMatrix() * BBMatrix44.Translation(v1planeIntersect);

            BBVector3 v1p1 = BBVector3.TransformCoordinate(new BBVector3(pPlaneSize, pPlaneSize, 0), m1rotationMatrix);
            BBVector3 v1p2 = BBVector3.TransformCoordinate(new BBVector3(-pPlaneSize, pPlaneSize, 0), m1rotationMatrix);
            BBVector3 v1p3 = BBVector3.TransformCoordinate(new BBVector3(-pPlaneSize, -pPlaneSize, 0), m1rotationMatrix);
            BBVector3 v1p4 = BBVector3.TransformCoordinate(new BBVector3(pPlaneSize, -pPlaneSize, 0), m1rotationMatrix);

            // Eight entries make four segments, each corner repeated as the end of one edge and
            // the start of the next, closing the loop from p4 back to p1.
            PositionColored[] aPosition = new PositionColored[8];
            aPosition[0] = new PositionColored(v1p1, pBorderColor);
            aPosition[1] = new PositionColored(v1p2, pBorderColor);
            aPosition[2] = new PositionColored(v1p2, pBorderColor);
            aPosition[3] = new PositionColored(v1p3, pBorderColor);
            aPosition[4] = new PositionColored(v1p3, pBorderColor);
            aPosition[5] = new PositionColored(v1p4, pBorderColor);
            aPosition[6] = new PositionColored(v1p4, pBorderColor);
            aPosition[7] = new PositionColored(v1p1, pBorderColor);

            oGizmoLines = new Part3DLines(pRenderer, pAnnotation3D, pName, aPosition, BBMatrix44.Identity);

            //Create Gizmo
            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pColor;
            oMaterial3D.Diffuse = pColor;
            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));

            List<BBVector3> oPositionList = new List<BBVector3>(4) { v1p1, v1p2, v1p3, v1p4 };
            // Two triangles over the four corners split along the p1-p3 diagonal; FrontAndBack
            // visibility below keeps the face visible from either side of the plane.
            List<int> oIndexList = new List<int>(6) { 0, 1, 2, 0, 2, 3 };
            A3DMesh oMesh = pRenderer.Factory.CreateMesh(oPositionList, oIndexList);

            oFrame = new Part3DMesh(pAnnotation3D, pName, oMesh, BBMatrix44.Identity, ModelVisible.FrontAndBack, oShaderList);
        }

        /// <summary>
        /// Builds a flat rectangle in the z = 0 plane with corners taken from the X and Y of
        /// pViewOrgin and pPosition, plus an optional border, returned as one group with identity
        /// matrices.
        /// </summary>
        internal static APart3D CreateXPlane(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, BBPlane pBBPlane, BBVector3 pPosition, BBVector3 pViewOrgin, BBColor4 pFaceColor, bool pDrawBorder, BBColor4 pBorderColor)
        {            
            List<APart3D> oGroup = new List<APart3D>();
            
            // Corners go round the rectangle in order: view origin, then pPosition's X at the
            // origin's Y, then pPosition, then the origin's X at pPosition's Y; any Z on the
            // inputs is discarded.
            BBVector3 v1endpoint = new BBVector3(pViewOrgin.X, pViewOrgin.Y, 0);
            BBVector3 v2endpoint = new BBVector3(pPosition.X, pViewOrgin.Y, 0);
            BBVector3 v3endpoint = new BBVector3(pPosition.X, pPosition.Y, 0);
            BBVector3 v4endpoint = new BBVector3(pViewOrgin.X, pPosition.Y, 0);

            // The border is a line list of four segments, repeating each corner so consecutive
            // pairs trace the edges and the last pair closes back to the first corner.
            if (pDrawBorder)
            {
                PositionColored[] aPosition = new PositionColored[8];
                aPosition[0] = new PositionColored(v1endpoint, pBorderColor);
                aPosition[1] = new PositionColored(v2endpoint, pBorderColor);
                aPosition[2] = new PositionColored(v2endpoint, pBorderColor);
                aPosition[3] = new PositionColored(v3endpoint, pBorderColor);
                aPosition[4] = new PositionColored(v3endpoint, pBorderColor);
                aPosition[5] = new PositionColored(v4endpoint, pBorderColor);
                aPosition[6] = new PositionColored(v4endpoint, pBorderColor);
                aPosition[7] = new PositionColored(v1endpoint, pBorderColor);
                oGroup.Add(new Part3DLines(pRenderer, pAnnotation3D, pName, aPosition, BBMatrix44.Identity));
            }

            Material3D oMaterial3D = new Material3D();
            oMaterial3D.Ambient = pFaceColor;
            oMaterial3D.Diffuse = pFaceColor;
            List<Shader3D> oShaderList = new List<Shader3D>();
            oShaderList.Add(new Shader3D(oMaterial3D));
            
            PositionColored[] aPositions = new PositionColored[] 
            { 
                new PositionColored(v1endpoint, pFaceColor), 
                new PositionColored(v2endpoint, pFaceColor), 
                new PositionColored(v3endpoint, pFaceColor), 
                new PositionColored(v4endpoint, pFaceColor) 
            };
            // Same two-triangle split as the section plane, drawn on both sides since the viewer
            // may be on either side of the rectangle.
            int[] aIndices = new int[] { 0, 1, 2, 0, 2, 3 };
            A3DMesh oMesh = pRenderer.Factory.CreateMesh(aPositions, aIndices);
            oGroup.Add(new Part3DMesh(pAnnotation3D, pName, oMesh, BBMatrix44.Identity, ModelVisible.FrontAndBack, oShaderList));

            return new Part3DGroup(pRenderer, pAnnotation3D, "plane group", oGroup, BBMatrix44.Identity);
        }
        #endregion

        /// <summary>
        /// Uses pName for both the display name and the internal name.
        /// </summary>
        public Part3DMesh(Annotation3D pAnnotation3D, string pName, A3DMesh pPartMesh, BBMatrix44 pPosition, ModelVisible pModelVisible, List<Shader3D> pShaderList)
            : this(pAnnotation3D, pName, pName, pPartMesh, pPosition, pModelVisible, pShaderList)
        {
        }

        public Part3DMesh(Annotation3D pAnnotation3D, string pName, string pInternalName, A3DMesh pPartMesh, BBMatrix44 pPosition, ModelVisible pModelVisible, List<Shader3D> pShaderList) : base(pAnnotation3D, pName, pInternalName, pPosition, pModelVisible, pShaderList)
        {
            m_oMeshes = new Dictionary<A3DRenderer, A3DMesh>();

            // The first mesh is keyed by the renderer it reports itself, so a part is always born
            // with exactly one renderer entry.
            m_oMeshes.Add(pPartMesh.Renderer, pPartMesh);

            // Bounds are computed at construction from that first mesh and the base position, so
            // callers get valid local and world boxes right away.
            ComputeBoundingBox();
        }
        /// <summary>
        /// Makes a new part that shares this part's mesh for pDestRenderer, creating that mesh
        /// first through InitRenderer if this part has none for that renderer yet.
        /// </summary>
        internal Part3DMesh ApplyShader(A3DRenderer pDestRenderer, string pName, BBMatrix44 pPosition, ModelVisible pModelVisible, List<Shader3D> pShaderList)
        {
            A3DMesh oNewMesh;
            if (!m_oMeshes.TryGetValue(pDestRenderer, out oNewMesh))
            {
                InitRenderer(pDestRenderer);
                // The new part receives this same A3DMesh instance, so both parts reference one
                // mesh object and releasing graphics on either disposes it for both.
                oNewMesh = m_oMeshes[pDestRenderer];
            }

            // With no shader list given, the new part gets clones of this part's shaders, so later
            // edits to its materials do not reach this part; an explicit list is used as passed.
            if (pShaderList == null && m_oShaderList != null)
            {
                pShaderList = new List<Shader3D>();
                foreach (Shader3D oShader in m_oShaderList)
                {
                    pShaderList.Add(oShader.Clone());
                }
            }

            return new Part3DMesh(m_oAnnotation3D, pName, oNewMesh, pPosition, pModelVisible, pShaderList);
        }

        /// <summary>
        /// True only when every per-renderer mesh has been released through ReleaseGraphics and the
        /// base part also reports disposed.
        /// </summary>
        public override bool Disposed
		{
			get
			{
                return m_oMeshes.Count == 0 && base.Disposed;
			}
		}

		//IBBDisposable
		public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Disposes the mesh held for pRenderer unless it is already disposed and removes its entry
        /// before letting the base release its own resources; a renderer with no entry only reaches
        /// the base call.
        /// </summary>
        public override void ReleaseGraphics(A3DRenderer pRenderer)
        {
            A3DMesh oRemoveMesh = null;
            if (m_oMeshes.TryGetValue(pRenderer, out oRemoveMesh))
            {
                if (!oRemoveMesh.Disposed)
                {
                    oRemoveMesh.Dispose();
                }
                m_oMeshes.Remove(oRemoveMesh.Renderer);
            }
            base.ReleaseGraphics(pRenderer);
        }

        public override int CountDrawableParts()
        {
            return 1;
        }

        /// <summary>
        /// Builds an axis-aligned box from the first mesh's vertices twice: in mesh space for the
        /// local box and after the position matrix for the world box and center.
        /// </summary>
        public override void ComputeBoundingBox()
        {
            A3DMesh oMesh = m_oMeshes.Values.First();

            BBVector3[] aMesh = oMesh.GetBBVertices();
            // An empty mesh leaves every bounding field as it was, so a part with no vertices
            // keeps any earlier or default bounds.
            if (aMesh.Length > 0)
            {
                BBMatrix44 oCTM = m_oPartInfo.PositionMatrix;
                BBVector3[] aCTMMesh = BBVector3.TransformCoordinate(aMesh, ref oCTM);
                
                // Starting min at MaxValue and max at MinValue lets the first vertex set both; for
                // vertices (0,0,0) and (2,1,3) with a translation of (10,0,0) the local box is
                // (0,0,0) to (2,1,3), the world box (10,0,0) to (12,1,3) and the center
                // (11,0.5,1.5).
                BBVector3 oLocalMin = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);
                BBVector3 oLocalMax = new BBVector3(float.MinValue, float.MinValue, float.MinValue);
                BBVector3 oWorldMin = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);
                BBVector3 oWorldMax = new BBVector3(float.MinValue, float.MinValue, float.MinValue);

                for (int i = 0; i < aMesh.Length; i++)
                {
                    oLocalMin = BBVector3.Minimize(oLocalMin, aMesh[i]);
                    oLocalMax = BBVector3.Maximize(oLocalMax, aMesh[i]);
                    oWorldMin = BBVector3.Minimize(oWorldMin, aCTMMesh[i]);
                    oWorldMax = BBVector3.Maximize(oWorldMax, aCTMMesh[i]);
                }

                // Corner order matters: pairs 0-4, 1-5, 2-6 and 3-7 are opposite corners of the
                // box, the four space diagonals that Intersect's quick bounds test walks.
                m_oLocalBoundingVertices = new BBVector3[8];
                m_oBoundingVertices = new PositionColored[8];

                m_oLocalBoundingVertices[0] = new BBVector3(oLocalMin.X, oLocalMin.Y, oLocalMin.Z);
                m_oLocalBoundingVertices[1] = new BBVector3(oLocalMin.X, oLocalMin.Y, oLocalMax.Z);
                m_oLocalBoundingVertices[2] = new BBVector3(oLocalMax.X, oLocalMin.Y, oLocalMax.Z);
                m_oLocalBoundingVertices[3] = new BBVector3(oLocalMax.X, oLocalMin.Y, oLocalMin.Z);
                m_oLocalBoundingVertices[4] = new BBVector3(oLocalMax.X, oLocalMax.Y, oLocalMax.Z);
                m_oLocalBoundingVertices[5] = new BBVector3(oLocalMax.X, oLocalMax.Y, oLocalMin.Z);
                m_oLocalBoundingVertices[6] = new BBVector3(oLocalMin.X, oLocalMax.Y, oLocalMin.Z);
                m_oLocalBoundingVertices[7] = new BBVector3(oLocalMin.X, oLocalMax.Y, oLocalMax.Z);

                // Called once the local corners exist and before the world box is stored;
                // Intersect later reads the m_oBoundingVertices array allocated just above.
                ProcessBoundingPosition();

                m_oCenter = (oWorldMin + oWorldMax) / 2;

                m_oLocalBB = new BBBoundingBox(oLocalMin, oLocalMax);
                m_oWorldBB = new BBBoundingBox(oWorldMin, oWorldMax);
            }
        }

        //A3DModel3D
        public override void Draw(int pPass, RenderState3D pRenderState)
        {
            A3DMesh oPartMesh;
            // Draws nothing for a renderer this part has no mesh for, and nothing when the render
            // mode override takes the pass.
            if (!m_oMeshes.TryGetValue(pRenderState.Renderer, out oPartMesh))
            {
                return;
            }

            if (oPartMesh == null || CheckOverrideRenderMode(pPass, pRenderState))
                return;

            // Culling happens before any state change: parts outside the view volume, or too small
            // on screen when the pixel-size test is on, return without touching lighting or
            // visibility.
            if (pRenderState.ViewVolumePlanes != null)
            {
                if (!IntersectsViewVolume(pRenderState.ViewVolumePlanes, true))
                    return;
            }

            if (pRenderState.DoPixelSizeTest)
            {
                if (CheckProjectedSizeIsSmall(pRenderState.CameraWorldPos, pRenderState.CameraWorldDir,
                    pRenderState.Projection.ClipNear, pRenderState.Projection.ClipFar,
                    pRenderState.PixelWidthMin, pRenderState.PixelWidthMax))
                {
                    return;
                }
            }

            // The selection shader is updated on every drawn pass; the highlight and selection
            // cross-section run only while the selected pass is rendering a selected part.
            UpdateSelectionShader(pPass, pRenderState);
            if (m_oPartInfo.Selected && pRenderState.RenderingSelected)
            {
                if (pRenderState.DoCrossSection)
                {
                    pRenderState.CrossSectionManager.ActivateSelection(pRenderState.Renderer);
                }
                
                SelectionHighlight(pPass, pRenderState);
            }
                     
            // A hidden or not-visible part still activates the cross-section for selected parts
            // before leaving, so sectioning state stays in step with drawn parts.
            if (!m_oPartInfo.VisibleOverride)
            {
                if (m_oPartInfo.Selected && pRenderState.DoCrossSection)
                {
                    pRenderState.CrossSectionManager.Activate(pRenderState.Renderer);
                }
                return;
            }
            ModelVisible oModelVisible = m_eModelVisible;
            if (oModelVisible == ModelVisible.NotVisible)
            {
                if (m_oPartInfo.Selected && pRenderState.RenderingSelected && pRenderState.DoCrossSection)
                    pRenderState.CrossSectionManager.Activate(pRenderState.Renderer);
                return;
            }

            // Ignoring diffuse switches off directional lights and sets white ambient for this
            // draw only; the matching block at the end restores the lights, and no return lies
            // between the two, so both must stay paired.
            if (m_oPartInfo.IgnoreDiffuse)
            {
                if (!Selected || !pRenderState.RenderingSelected)
                {
                    pRenderState.Renderer.Lighting.DisableDirectionalLights();
                    pRenderState.Renderer.Lighting.SetAmbientLight(Color.White.ToArgb());
                }
            }
            // The double-sided preference overrides the part's own visibility for this draw
            // without changing the stored m_eModelVisible.
            if (PreferenceKeg.Annotation3DDoubleSidedRendering)
            {
                oModelVisible = ModelVisible.FrontAndBack;
            }
            pRenderState.Renderer.SetModelVisibility(oModelVisible);

            // In bounding-box-only mode an unselected part draws its box on pass 1 alone, which
            // keeps the box from being drawn once per pass.
            if (!m_oPartInfo.Selected || !pRenderState.RenderingSelected)
            {
                if (m_oPartInfo.DrawBoundingBoxOnly && pPass == 1)
                    DrawBoundingBox(false, pRenderState);
            }

            // The bounding mesh mode wins over the full mesh; the full mesh with the part's
            // position and shaders is drawn only when neither bounding mode is set.
            if (m_oPartInfo.DrawBoundingMeshOnly)
            {
                DrawBoundingBoxMesh(pRenderState, pRenderState.FaceColor);
            }
            else if (!m_oPartInfo.DrawBoundingBoxOnly)
            {
                oPartMesh.Draw(m_oPartInfo.PositionMatrix, m_oShaderList, pRenderState);
            }

            if (m_oPartInfo.Selected && pRenderState.RenderingSelected && pRenderState.DoCrossSection)
                pRenderState.CrossSectionManager.Activate(pRenderState.Renderer);

            if (m_oPartInfo.IgnoreDiffuse)
            {
                if (!Selected || !pRenderState.RenderingSelected)
                {
                    pRenderState.Renderer.Lighting.EnableDirectionalLights();
                    pRenderState.Renderer.Lighting.SetAmbientLight(A3DLighting.AMBIENT_LIGHT);
                }
            }
        }
        /// <summary>
        /// Picks this part when the select ray hits its mesh closer than the mouse distance limit,
        /// reporting the hit distance; otherwise it returns null, except that a right click on a
        /// selected part falls back to the base result.
        /// </summary>
        internal override APart3D FindClosestPart(View3DSelectRay pViewSelectRay, bool pRightClick, out double pDistance)
        {
            APart3D oClosestPart = null;

            // A hit on a mesh inside the linked cross-section group, such as its cap, is reported
            // as this part, so clicking a section cap picks the part that was cut.
            if (m_oFriend != null)
            {
                oClosestPart = m_oFriend.FindClosestPart(pViewSelectRay, pRightClick, out pDistance);
                if (oClosestPart != null && oClosestPart is Part3DMesh)
                    return this;
            }
            
            oClosestPart = base.FindClosestPart(pViewSelectRay, pRightClick, out pDistance);

            if (oClosestPart != null)
            {
                // In bounding-only modes the base hit is enough, since there is no drawn mesh to
                // test the ray against.
                if (m_oPartInfo.DrawBoundingBoxOnly || m_oPartInfo.DrawBoundingMeshOnly)
                    return this;

                BBRay oSelectRay = pViewSelectRay.SelectRay(m_oPartInfo.Selected);

                //Inverse the position matrix to get the ray in the object's space 
                //This will allow us to do simple AABB test. 
                BBMatrix44 oCTM = m_oPartInfo.PositionMatrix;
                oCTM.Invert();
                BBVector3 oLocalOrg = BBVector3.TransformCoordinate(oSelectRay.Origin, oCTM);
                BBVector3 oLocalDir = BBVector3.TransformNormal(oSelectRay.Direction, oCTM);
                oLocalDir.Normalize();
                BBRay oLocalRay = new BBRay(oLocalOrg, oLocalDir);
                
                A3DMesh oPartMesh = m_oMeshes.Values.First();
                float fDistance;                
                if (oPartMesh != null && oPartMesh.Intersects(oLocalRay, out fDistance))
                {
                    // The local hit point is mapped back through the position matrix and measured
                    // in world space, so scaling in the matrix does not distort the comparison
                    // with the mouse distance.
                    BBVector3 oWorldPos = BBVector3.TransformCoordinate(oLocalOrg + (oLocalDir * fDistance), m_oPartInfo.PositionMatrix);
                    double fDis = BBVector3.Distance(oSelectRay.Origin, oWorldPos);
                    if (pViewSelectRay.DisFromOriginToMouse(m_oPartInfo.Selected) > fDis)
                    {
                        // Records the world and local hit points as document tags when a core
                        // instance exists.
                        if (Redline.Core != null)
                        {
                            Redline.Core.Documents.SaveTag("WorldPos", oWorldPos.ToString());
                            Redline.Core.Documents.SaveTag("LocalPos", (oLocalOrg + (oLocalDir * fDistance)).ToString());
                        }

                        pDistance = pViewSelectRay.DistFromOriginToPoint(oWorldPos);
                        return this;
                    }
                }

                // A miss reports MaxValue as distance unless this is a right click on a selected
                // part, which keeps the base distance.
                if (!pRightClick || !Selected)
                    pDistance = float.MaxValue;
            }

            if (!pRightClick || !Selected)
                return null;

            return oClosestPart;
        }
        /// <summary>
        /// Returns a new matrix with the same sixteen components as pM.
        /// </summary>
        public BBMatrix44 ConvertMatrix(BBMatrix44 pM)
        {
            return new BBMatrix44()
            {
                M11 = pM.M11,
                M12 = pM.M12,
                M13 = pM.M13,
                M14 = pM.M14,
                M21 = pM.M21,
                M22 = pM.M22,
                M23 = pM.M23,
                M24 = pM.M24,
                M31 = pM.M31,
                M32 = pM.M32,
                M33 = pM.M33,
                M34 = pM.M34,
                M41 = pM.M41,
                M42 = pM.M42,
                M43 = pM.M43,
                M44 = pM.M44,
            };
        }

        /// <summary>
        /// Cuts the mesh with pPlane and returns a group holding a cap face, intersection lines or
        /// both, or null when neither is requested, the plane misses the bounds or nothing is
        /// produced.
        /// </summary>
        internal override APart3D Intersect(BBPlane pPlane, Color pColor, bool pAddIntersectionLines, bool pAddSectionCaps)
        {
            if (!pAddIntersectionLines && !pAddSectionCaps)
                return null;
            
            // Popping the stack yields the renderer whose mesh is cut and which builds the
            // results; the rest are popped later to initialize the group. An empty mesh dictionary
            // makes Pop throw.
            Stack<A3DRenderer> oRenderers = new Stack<A3DRenderer>(Renderers);
            A3DRenderer oRenderer = oRenderers.Pop();
            A3DMesh oUnsectionMesh = m_oMeshes[oRenderer];
            
            // Carries the same normal and distance as pPlane; the vertices below are fetched
            // already transformed by the position matrix, so plane and vertices are in one space.
            BBPlane oPlaneInLocalSpace = new BBPlane(new BBVector3(pPlane.Normal.X, pPlane.Normal.Y, pPlane.Normal.Z), pPlane.Distance);

            //QUICK BOUNDS TEST (to avoid having to traverse the mesh if we don't have to)
            BBVector3 vIntersect;
            // A plane that cuts the box must separate some corner from its opposite corner, so
            // checking the four space diagonals finds every cut without walking the triangles.
            if (IntersectsBetween(pPlane, m_oBoundingVertices[0].Position, m_oBoundingVertices[4].Position, out vIntersect) ||
                IntersectsBetween(pPlane, m_oBoundingVertices[1].Position, m_oBoundingVertices[5].Position, out vIntersect) ||
                IntersectsBetween(pPlane, m_oBoundingVertices[2].Position, m_oBoundingVertices[6].Position, out vIntersect) || 
                IntersectsBetween(pPlane, m_oBoundingVertices[3].Position, m_oBoundingVertices[7].Position, out vIntersect))
            {
                //Apply matrix transform to pass in world space
                BBVector3[] aMesh = oUnsectionMesh.GetBBVertices(true, m_oPartInfo.PositionMatrix);
                int[] aIndices = oUnsectionMesh.GetIndices();

                int iLimit = aIndices.Length;
                List<PositionColored> aLines = new List<PositionColored>();

                List<BBVector3> aVertices = new List<BBVector3>();
                LoopBuilder oLoops = new LoopBuilder(aVertices);

                BBVector3 p1, p2, p3, t1, t2, t3;

                int iARGBColor = pColor.ToArgb();

                // Indices are read three at a time as triangles, so their count must be a multiple
                // of three or the reads run past the end.
                int i = 0;
                while (i < iLimit)
                {
                    p1 = aMesh[aIndices[i++]];
                    p2 = aMesh[aIndices[i++]];
                    p3 = aMesh[aIndices[i++]];

                    // Each edge is tested as a bounded segment; a plane crossing a triangle cuts
                    // two of its three edges.
                    bool b1 = IntersectsBetween(oPlaneInLocalSpace, p1, p2, out t1);
                    bool b2 = IntersectsBetween(oPlaneInLocalSpace, p2, p3, out t2);
                    bool b3 = IntersectsBetween(oPlaneInLocalSpace, p3, p1, out t3);

                    // If the plane crosses through two of the three sides, make a line segment out of the two intersection points and output it.
                    IndexedLineSegment oLineSeg = null;

                    // Segment direction follows the side of the vertex the two cut edges share,
                    // which keeps loops consistently wound for LoopBuilder; with edges p1-p2 and
                    // p2-p3 cut and p2 on the positive side the segment runs t1 to t2, otherwise
                    // t2 to t1. When all three edges report a hit, the p1-p2 and p2-p3 pair is
                    // taken.
                    if (b1)
                    {
                        if (b2)
                        {
                            if (BBPlane.DotCoordinate(oPlaneInLocalSpace, p2) > 0)
                            {
                                oLineSeg = oLoops.AddLineSegment(t1, t2);
                            }
                            else
                            {
                                oLineSeg = oLoops.AddLineSegment(t2, t1);
                            }
                        }
                        else if (b3)
                        {
                            if (BBPlane.DotCoordinate(oPlaneInLocalSpace, p1) > 0)
                            {
                                oLineSeg = oLoops.AddLineSegment(t3, t1);
                            }
                            else
                            {
                                oLineSeg = oLoops.AddLineSegment(t1, t3);
                            }
                        }
                    }
                    else if (b2)
                    {
                        if (BBPlane.DotCoordinate(oPlaneInLocalSpace, p3) > 0)
                        {
                            oLineSeg = oLoops.AddLineSegment(t2, t3);
                        }
                        else
                        {
                            oLineSeg = oLoops.AddLineSegment(t3, t2);
                        }
                    }

                    if (oLineSeg != null)
                    {
                        // Lines keep the segment endpoints as LoopBuilder returned them, two
                        // vertices per segment, in the requested color.
                        aLines.Add(new PositionColored(oLineSeg.Start.Position, iARGBColor));
                        aLines.Add(new PositionColored(oLineSeg.End.Position, iARGBColor));
                    }
                }

                List<APart3D> oGroup = new List<APart3D>(2);

                //Add Face
                if (pAddSectionCaps)
                {
                    // Caps are built only for single-sided parts; a part already drawn front and
                    // back has its inside visible and gets no cap.
                    if (m_eModelVisible == ModelVisible.Front || m_eModelVisible == ModelVisible.Back)
                    {
                        if (oLoops.CompletedLoops.Count > 0)
                        {
                            // Completed loops are converted from IndexHouse entries to plain
                            // indices into aVertices, which LoopBuilder filled while segments were
                            // added.
                            List<List<int>> aLoops = new List<List<int>>(oLoops.CompletedLoops.Count);
                            foreach (List<IndexHouse> aLoop in oLoops.CompletedLoops)
                            {
                                List<int> aNewLoop = new List<int>(aLoop.Count);
                                foreach (IndexHouse h in aLoop)
                                {
                                    aNewLoop.Add(h.Value);
                                }
                                aLoops.Add(aNewLoop);
                            }

                            // The cap is moved along the plane normal by 1/2500 of the largest
                            // loop diameter; a loop 50 units across gives an offset of 0.02.
                            BBVector3 v3Offset = (oPlaneInLocalSpace.Normal * Math.Sqrt(oLoops.MaxDiameterSquared) / 2500);
                            List<int> oJoinedLoop = Mirilix.NORTEVEX.Meshing.PlaneBuilder.Triangulate(aVertices, aLoops, true, false);

                            if (oJoinedLoop.Count > 0)
                            {
                                A3DMesh oCrossPartMesh = CreateMeshAndCalculateNormals(oRenderer.Factory, aVertices, oJoinedLoop, v3Offset);

                                // Shaders that manipulate back faces are replaced by plain white
                                // for the cap, while the others are reused as the same instances.
                                List<Shader3D> aShaders = new List<Shader3D>(m_oShaderList.Count);
                                foreach (Shader3D oShader in m_oShaderList)
                                {
                                    if (oShader.GetBackfaceManipulation() > 0)
                                        aShaders.Add(new Shader3D(new BBColor3(1, 1, 1), 1.0f)); //use white for the cap
                                    else
                                        aShaders.Add(oShader);
                                }

                                Part3DMesh oCrossSection = new Part3DMesh(null, "xPlane", oCrossPartMesh, BBMatrix44.Identity, ModelVisible.Front, aShaders);

                                if (oCrossSection != null)
                                    oGroup.Add(oCrossSection);
                            }
                        }
                    }
                }

                //Add Line
                if (pAddIntersectionLines && aLines.Count > 0 && aLines.Count % 2 == 0)
                {
                    Part3DLines oIntersectionLines = new Part3DLines(oRenderer, null, "xLines", aLines.ToArray(), BBMatrix44.Identity);
                    oGroup.Add(oIntersectionLines);
                }

                if (oGroup.Count > 0)
                {
                    Part3DGroup oNewPartGroup = new Part3DGroup(oRenderer, null, "xGroup", oGroup, BBMatrix44.Identity);                    
                    // The group built for one renderer is initialized for every other renderer
                    // this part has, so the section appears in each view.
                    while (oRenderers.Count > 0)
                    {
                        oNewPartGroup.InitRenderer(oRenderers.Pop());
                    }
                    // The link runs both ways: the group learns this part through ApplyFriend and
                    // this part keeps the group for picking.
                    oNewPartGroup.ApplyFriend(this);

                    m_oFriend = oNewPartGroup;
                    return oNewPartGroup;
                }
            }
            return null;
        }

        private double MeshSpread(List<BBVector3> pPoints, List<int> pIndices)
        {
            BBVector3 min = new BBVector3(double.MaxValue, double.MaxValue, double.MaxValue);
            BBVector3 max = new BBVector3(double.MinValue, double.MinValue, double.MinValue);
            foreach(int i in pIndices)
            {
                max = BBVector3.Maximize(max, pPoints[i]);
                min = BBVector3.Minimize(min, pPoints[i]);
            }
            return (max - min).LengthSquared();
        }

        /// <summary>
        /// Tests the plane against the line through pStart and pEnd, then rejects a hit lying
        /// outside the segment on any axis; start (0,0,0), end (1,0,0) and plane x = 2 give a point
        /// at x = 2 with both ends below it, so the result is false.
        /// </summary>
        public static bool IntersectsBetween(BBPlane pPlane, BBVector3 pStart, BBVector3 pEnd, out BBVector3 pTest)
        {
            if (BBPlane.Intersects(pPlane, pStart, pEnd, out pTest))
            {
                if ((pStart.X > pTest.X && pEnd.X > pTest.X) || (pStart.X < pTest.X && pEnd.X < pTest.X))
                    return false;

                if ((pStart.Y > pTest.Y && pEnd.Y > pTest.Y) || (pStart.Y < pTest.Y && pEnd.Y < pTest.Y))
                    return false;

                if ((pStart.Z > pTest.Z && pEnd.Z > pTest.Z) || (pStart.Z < pTest.Z && pEnd.Z < pTest.Z))
                    return false;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the link to the section group, so picks no longer pass through it.
        /// </summary>
        internal void DeapplyFriend()
        {
            m_oFriend = null;
        }

        /// <summary>
        /// Same as the overload below with no offset.
        /// </summary>
        public static A3DMesh CreateMeshAndCalculateNormals(A3DFactory pFactory, List<BBVector3> pPoints, List<int> pIndices)
        {
            return CreateMeshAndCalculateNormals(pFactory, pPoints, pIndices, BBVector3.Zero);
        }

        /// <summary>
        /// Turns an indexed triangle list over pPoints into a position-and-normal mesh, compacting
        /// the referenced points, shifting them by pOffset and computing per-corner normals that
        /// may split a vertex into copies.
        /// </summary>
        public static A3DMesh CreateMeshAndCalculateNormals(A3DFactory pFactory, List<BBVector3> pPoints, List<int> pIndices, BBVector3 pOffset)
        {
            int iTriangleCount = pIndices.Count / 3;

            uint iUniqueIndex = 0;
            ulong iHashKey;
            Dictionary<ulong, uint> uniqueList = new Dictionary<ulong, uint>();
            // Interleaved buffer: vertex k's position sits at 2k and its normal at 2k + 1, which
            // is why every later access multiplies by two.
            List<BBVector3> aVertices = new List<BBVector3>();
            List<uint> aIndices = new List<uint>();

            // INIT VERTICES AND INDICES LIST
            foreach (int iIndex in pIndices)
            {
                // Each source index is renumbered in first-use order; pIndices 5, 7, 9, 5, 9, 2
                // become vertices 0 to 3 and indices 0, 1, 2, 0, 2, 3, and only referenced points
                // are copied.
                iHashKey = (ulong)iIndex;
                if (!uniqueList.ContainsKey(iHashKey))
                {
                    uniqueList[iHashKey] = iUniqueIndex++;
                    aVertices.Add((pPoints[iIndex]) + pOffset);//VERTEXINDEX
                    aVertices.Add(BBVector3.Zero);//NORMALINDEX
                }

                aIndices.Add(uniqueList[iHashKey]);
            }

            //CREATE SHARED CORNERS
            int vertexLimit = uniqueList.Count;
            // The dictionary is only needed for renumbering, so it is cleared once the vertex
            // count is known.
            uniqueList.Clear();
            SharedCorner[] aSharedCornerList = new SharedCorner[vertexLimit];
            for (int i = 0; i < vertexLimit; i++)
            {
                aSharedCornerList[i] = new SharedCorner(i);
            }

            BBVector3 v1, v2, v3;
            
            //Calculate all vertex normals
            int i1, i2, i3, iStart;
            float fAngleWeight = 0.9f;
            for (int i = 0; i < iTriangleCount; i ++)
            {
                iStart = i * 3;
                i1 = (int)aIndices[iStart];
                i2 = (int)aIndices[iStart + 1];
                i3 = (int)aIndices[iStart + 2];
 
                // The face normal is the normalized, negated cross product of the two edges from
                // the triangle's second corner to its first and third corners.
                v1 = aVertices[i2 * 2] - aVertices[i1 * 2];
                v2 = aVertices[i2 * 2] - aVertices[i3 * 2];
                v3 = -BBVector3.Cross(v1, v2);
                v3.Normalize();

                // Each corner passes its index buffer slot and the face normal, with weight 0.9,
                // to the shared-corner record of its vertex, which later decides which corners
                // share a normal.
                aSharedCornerList[i1].VertexNormal(iStart, v3, fAngleWeight);
                aSharedCornerList[i2].VertexNormal(iStart + 1, v3, fAngleWeight);
                aSharedCornerList[i3].VertexNormal(iStart + 2, v3, fAngleWeight);
            }
            
            //Calculate Shared normals
            foreach (SharedCorner p in aSharedCornerList)
            {
                // The first group's normal goes into the vertex's own slot; every further group in
                // the chain gets a copy of the position appended with its own normal, and its
                // corners' index slots are redirected to that copy, so one point can carry several
                // normals.
                aVertices[p.OriginalVBIndex * 2 + 1] = p.Normal;
                SharedCorner pNext = p.GetSharedcornerFriend();
                while (pNext != null)
                {
                    int i4 = aVertices.Count / 2;
                    aVertices.Add(aVertices[pNext.OriginalVBIndex * 2]);
                    aVertices.Add(pNext.Normal);

                    foreach (SharedCorner.Corner c in pNext.Corners)
                    {
                        aIndices[c.IBIndex] = (uint)i4;
                    }
                    pNext = pNext.GetSharedcornerFriend();
                }
            }
            
            // The index list is passed as an array and the interleaved list as the vertex data.
            return pFactory.CreateMeshPN(aVertices, aIndices.ToArray(), null);
            }

        /// <summary>
        /// Clones the first stored mesh for pRenderer and initializes every shader for it;
        /// Dictionary.Add throws if pRenderer already has a mesh.
        /// </summary>
        internal override void InitRenderer(A3DRenderer pRenderer)
        {
            A3DMesh oCopyMesh = m_oMeshes.Values.FirstOrDefault();
            m_oMeshes.Add(pRenderer, oCopyMesh.Clone(pRenderer));

            foreach (Shader3D oShader in m_oShaderList)
            {
                oShader.Init(pRenderer);
            }
        }
        //IBBU3DBlock
        public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
        {
            // The node is named after the parent when there is one, while the mesh resource always
            // uses the part's own name.
            string sName = m_sName;
            string sPartName = m_sName;
            if (m_oParent != null)
            {
                sName = m_oParent.Name;
            }

            //are we already mapped
            if(pBuilder.File.ModelResourcePalette.ContainsKey(sPartName))
            {
                return null;
            }

            PlaneIntersectionType ePlaneIntersect = PlaneIntersectionType.Front;
            List<BBPlane> aPlanesTime = new List<BBPlane>(6);
            if (pBuilder.HasCrossSections)
            {
                // Cross-section planes are moved into the part's space with the inverse of its
                // transform, so they can be tested against untransformed mesh data.
                BBMatrix44 mat = GetTransformMatrix();
                mat.Invert();

                foreach (BBPlane oPlane in pBuilder.CrossSections)
                {
                    aPlanesTime.Add(BBPlane.Transform(oPlane, mat));
                }

                ePlaneIntersect = CheckIntersectWithPlanes(aPlanesTime);

                // A part entirely on the back side of the planes is cut away completely and
                // produces no node.
                if(ePlaneIntersect == PlaneIntersectionType.Back)
                {
                    return null;
                }
            }

            //Model Node
            U3DBlockModelNode oNode = new U3DBlockModelNode(sName, sPartName);

            // Maps the part's visibility to the U3D enum, NotVisible becoming None.
            switch (m_eModelVisible)
            {
                case ModelVisible.FrontAndBack:
                    oNode.Visibility = U3DBlock.ModelVisible.FrontAndBack;
                    break;
                case ModelVisible.Front:
                    oNode.Visibility = U3DBlock.ModelVisible.Front;
                    break;
                case ModelVisible.Back:
                    oNode.Visibility = U3DBlock.ModelVisible.Back;
                    break;
                case ModelVisible.NotVisible:
                    oNode.Visibility = U3DBlock.ModelVisible.None;
                    break;
            }

            //Mesh
            U3DBlockCLODMesh oPartMesh = (U3DBlockCLODMesh)U3DBlockCLODMesh.GetDefault((U3DFile)null);
            oPartMesh.SetName(sPartName);

            //shading
            List<string> aShaderIDStrings = new List<string>(m_oShaderList.Count);
            // Each shader writes itself to the builder and returns its ID; those IDs name the
            // shading modifier and index ShaderIndexDict below.
            foreach (Shader3D oShader in m_oShaderList)
            {
                aShaderIDStrings.Add(oShader.BuildU3D(pBuilder));
            }
            if (aShaderIDStrings.Count > 0)
            {
                U3DBlockShadingModifier oShaderModifier =
                    new U3DBlockShadingModifier("shaderModifier_" + sName, aShaderIDStrings);

                oNode.ShadingModifier = oShaderModifier;
            }

            // Get the A3DMesh render
            A3DMesh iPartMesh = m_oMeshes.Values.First();
            if (iPartMesh == null)
            {
                return null;
            }

            //build the shading desc structs 
            for (int i = 0; i < aShaderIDStrings.Count; i++)
            {
                U3DShadingDescription oShadingDesc = new U3DShadingDescription();

                if (iPartMesh.HasDiffuse)
                {
                    oShadingDesc.Attributes |= U3DShadingDescription.ShadingFlags.DIFFUSE;
                }

                if (iPartMesh.HasSpecular)
                {
                    oShadingDesc.Attributes |= U3DShadingDescription.ShadingFlags.SPECULAR;
                }

                if (iPartMesh.HasTexture)
                {
                    oShadingDesc.TextureCoordDimensions.Add(2);
                }

                oShadingDesc.OriginalShadingID = pBuilder.ShaderIndexDict[aShaderIDStrings[i]];
                oPartMesh.AddShadingDescription(oShadingDesc);
            }

            BBVector3[] aVertices;
            BBVector3[] aNorms;
            BBColor4[] aDiffuse;
            BBColor4[] aSpec;
            U3DTextureCoord[] aMapCoords;

            U3DBaseFace[] aFaces = iPartMesh.GetU3DFaces(oPartMesh, out aVertices, out aNorms, out aDiffuse, out aSpec, out aMapCoords);

            
            //build continuation
            if (pBuilder.HasCrossSections && ePlaneIntersect == PlaneIntersectionType.Intersecting)
            {
                BooleanOps.Context.Subtract(oPartMesh.MeshDescription.ShadingDescriptions, 
                    ref aFaces, ref aVertices, ref aNorms, ref aDiffuse, ref aSpec, ref aMapCoords, aPlanesTime);
            }

            oPartMesh.CLODMeshBaseContinuation = new U3DBlockCLODMeshContinuation(oPartMesh, sPartName, aVertices, aNorms, aFaces, aDiffuse, aSpec, aMapCoords);
            // The resource is registered under the part name here, which the palette check at the
            // top uses to skip it on later calls.
            pBuilder.File.ModelResourcePalette.Add(sPartName, oPartMesh);

            //Build users meta
            BuildMetaData(oNode);

            {
                //check to see if this node is in the parent already..
                U3DBlockNode oTempNode;
                // A node already stored under sName is left in place; otherwise this node is
                // added.
                if(!pBuilder.File.NodePalette.TryGetValue(sName, out oTempNode))
                {
                    //no add the resource mapping...
                    pBuilder.File.NodePalette.Add(sName, oNode);
                    oTempNode = oNode; //we'll need this for the rest
                }
            }

            // When the parent cannot be built, the entry for sName is removed from the node
            // palette and nothing is returned.
            if (!BuildU3DParent(pBuilder, oNode))
            {
                pBuilder.File.NodePalette.Remove(sName);
                return null;
            }

            return oNode;
        }

        /// <summary>
        /// Draws the outline buffer of the mesh for the current renderer at the part's position; a
        /// renderer without a mesh draws nothing.
        /// </summary>
        internal void DrawOutline(RenderState3D pRenderState)
        {
            A3DMesh oPartMesh;
            if (m_oMeshes.TryGetValue(pRenderState.Renderer, out oPartMesh))
            {
                oPartMesh.DrawOutlineBuffer(pRenderState, m_oPartInfo.PositionMatrix);
            }
        }

        /// <summary>
        /// Layout read with BinaryReader's little-endian encoding: an Int32 vertex count, three
        /// doubles per vertex, an Int32 index count and that many Int32 indices; 3 vertices take 4
        /// + 72 bytes before the index count.
        /// </summary>
        private static void ReadMeshData(byte[] pMeshData, out BBVector3[] oPositionArray, out int[] oIndexArray)
        {
            BinaryReader oPositionReader = new BinaryReader(new MemoryStream(pMeshData));
            int iPositionCount = oPositionReader.ReadInt32();
            oPositionArray = new BBVector3[iPositionCount];
            for (int i = 0; i < iPositionCount; i++)
            {
                // Arguments are evaluated left to right, so the three reads fill X, Y and Z in
                // that order.
                oPositionArray[i] = new BBVector3(oPositionReader.ReadDouble(), oPositionReader.ReadDouble(), oPositionReader.ReadDouble());
            }

            // The count variable is reused for the index count; data ending early throws
            // EndOfStreamException from the reader.
            iPositionCount = oPositionReader.ReadInt32();
            oIndexArray = new int[iPositionCount];
            for (int i = 0; i < iPositionCount; i++)
            {
                oIndexArray[i] = oPositionReader.ReadInt32();
            }
            oPositionReader.Close();
        }    
    }
}
