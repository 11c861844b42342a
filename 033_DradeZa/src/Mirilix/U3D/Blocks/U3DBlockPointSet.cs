/*
 * Holds a point set resource block and turns it into a point part for PDF rendering. ParseData
 * reads the name, attributes and description, then allocates the position, normal, color, point
 * and texture coordinate arrays at the sizes given in the description, with every fill counter at
 * zero. After that it reads the quality factors and inverse quantization, skips three U32 values
 * and reads the skeleton description. newMergePart3D reuses a cached Part3DPoint while it is live
 * and belongs to the same device, and otherwise builds a new one from newPositionColored.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;

using slimdx = SlimDX;
using d3dd = SlimDX.Direct3D9;

namespace Mirilix.U3D.Blocks
{
    internal class U3DBlockPointSet : U3DBlock
    {
        #region Properties

        private uint m_uiPointSetAttributes;

        private U3DExtTypes.U3DPointSetDescription m_oPointSetDescription;
        public U3DExtTypes.U3DPointSetDescription PointSetDescription
        {
            get { return m_oPointSetDescription; }
            private set { m_oPointSetDescription = value; }
        }

        public slimdx.Vector3[] Positions;
        public uint PositionCount;

        public slimdx.Vector3[] Normals;
        public uint NormalCount;

        public slimdx.Color4[] DiffuseColors;
        public uint DiffuseCount;

        public slimdx.Color4[] SpecularColors;
        public uint SpecularCount;

        public U3DExtTypes.U3DPointInfo[] Points;
        public uint PointCount;

        public U3DExtTypes.U3DTextureCoord[] TexCoords;
        public uint TexCount;	

        private U3DExtTypes.U3DQualityFactors m_oQualityFactors;
        public U3DExtTypes.U3DQualityFactors QualityFactors
        {
            get { return m_oQualityFactors; }
            private set { m_oQualityFactors = value; }
        }

        private U3DExtTypes.U3DInverseQuantization m_oInverseQuantizationValues;
        public U3DExtTypes.U3DInverseQuantization InverseQuantizationValues
        {
            get { return m_oInverseQuantizationValues; }
            private set { m_oInverseQuantizationValues = value; }
        }

        private U3DExtTypes.U3DSkeletonDescription m_oSkeletonData;

        // PDF-specific
        private DradeZa.PDFGraphics3D.Part3DPoint m_oPart3d = null;
        #endregion

        public U3DBlockPointSet(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                this.Name = string.Empty;
                this.m_uiPointSetAttributes = 0;
                this.PointSetDescription = new U3DExtTypes.U3DPointSetDescription();
                this.QualityFactors = new U3DExtTypes.U3DQualityFactors();
                this.InverseQuantizationValues = new U3DExtTypes.U3DInverseQuantization();
                this.m_oSkeletonData = new U3DExtTypes.U3DSkeletonDescription();
            }
        }

        protected override void ParseData()
        {
            this.Name = ReadString();
            this.m_uiPointSetAttributes = ReadU32();

            this.PointSetDescription = new U3DExtTypes.U3DPointSetDescription(this);
            // The arrays only get their capacity here, and none is filled in ParseData, so each
            // matching count field stays at 0 after parsing.
            this.Positions = new slimdx.Vector3[this.PointSetDescription.PositionCount];
            this.PositionCount = 0;
            this.Normals = new slimdx.Vector3[this.PointSetDescription.NormalCount];
            this.NormalCount = 0;
            this.DiffuseColors = new slimdx.Color4[this.PointSetDescription.DiffuseCount];
            this.DiffuseCount = 0;
            this.SpecularColors = new slimdx.Color4[this.PointSetDescription.SpecularCount];
            this.SpecularCount = 0;
            this.Points = new U3DExtTypes.U3DPointInfo[this.PointSetDescription.PointCount];
            this.PointCount = 0;
            this.TexCoords = new U3DExtTypes.U3DTextureCoord[this.PointSetDescription.TexCoordCount];
            this.TexCount = 0;

            this.QualityFactors = new U3DExtTypes.U3DQualityFactors(this);
            this.InverseQuantizationValues = new U3DExtTypes.U3DInverseQuantization(this);

            // These three U32 values are read only to move past them and are not kept.
            this.ReadU32();
            this.ReadU32();
            this.ReadU32();

            this.m_oSkeletonData = new U3DExtTypes.U3DSkeletonDescription(this);
        }

        public override String ToString()
        {
            return "Block PointSet: " + this.Name;
        }

        // PDF
        internal DradeZa.PDFGraphics3D.APart3D newMergePart3D(slimdx.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnot, slimdx.Matrix pBaseTransform, DradeZa.PDFGraphics3D.ModelVisible pVisible, List<DradeZa.PDFGraphics3D.Shader3D> shaders)
        {
            // The cached part is dropped if it has been disposed or was created on another device,
            // so a part is never reused across devices.
            if (this.m_oPart3d != null)
            {
                if (this.m_oPart3d.Disposed)
                {
                    this.m_oPart3d = null;
                }
                else if (this.m_oPart3d.Device != pDevice)
                {
                    this.m_oPart3d = null;
                }

                if (this.m_oPart3d != null)
                {
                    // The merged part returned by the cached part replaces the cache, and on this
                    // path the shaders list is not touched.
                    return this.m_oPart3d = this.m_oPart3d.newMergePart3D(pDevice,pBaseTransform,pVisible);
                }
            }

            // Builds a new part from the colored points and caches it for the next call.
            return this.m_oPart3d = new DradeZa.PDFGraphics3D.Part3DPoint(pDevice, pAnnot, this.Name, this.newPositionColored(pDevice, shaders), pBaseTransform, pVisible);
        }

        private DradeZa.PDFGraphics3D.PositionColored[] newPositionColored(d3dd.Device pDevice, List<DradeZa.PDFGraphics3D.Shader3D> shaders)
        {
            // The array has PointSetDescription.PointCount entries, but the loop below fills only
            // the first PointCount; with 10 and 4, entries 4 to 9 keep default values.
            DradeZa.PDFGraphics3D.PositionColored[] pts = new DradeZa.PDFGraphics3D.PositionColored[this.PointSetDescription.PointCount];
            int color = System.Drawing.Color.Black.ToArgb();
            if (shaders != null && shaders.Count > 0)
            {
                // Only the first shader supplies the default color, taken from newARGB1f(1f);
                // without shaders the default stays black.
                int shaderColor = shaders[0].newARGB1f(1f).ToArgb();
                color = shaderColor;
            }
            // A point that has its own diffuse color uses the color at its DiffuseIndex in place
            // of the default.
            for (int i = 0; i < this.PointCount; i++)
            {
                int pointColor = color;
                if (this.Points[i].HasDiffuse)
                {
                    pointColor = this.DiffuseColors[this.Points[i].DiffuseIndex].ToArgb();
                }
                pts[i] = new DradeZa.PDFGraphics3D.PositionColored(this.Positions[i], pointColor);
            }

            // Every shader is disposed and the caller's list is emptied, so the same shaders
            // cannot be used again after this call.
            if (shaders != null && shaders.Count > 0)
            {
                foreach (DradeZa.PDFGraphics3D.Shader3D shader in shaders)
                {
                    shader.dispose();
                }
                shaders.Clear();
            }
            return pts;
        }
    }
}
