/*
 * Holds a material name together with its U3D lit texture shader block and the matrix used to
 * transform its texture coordinates, all set by the constructor.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks;

using Autodesk.AutoCAD.Geometry;

namespace Mirilix.AcadAddin
{
    public class MaterialInfo
    {
        public string MaterialName { get; set; }
        public U3DBlockLitTextureShader TextureShader { get; set; }
        public Matrix3d TextureTransformation { get; set; }

        public MaterialInfo(string materialName, U3DBlockLitTextureShader textureShader, Matrix3d textureTransformation)
        {
            this.MaterialName = materialName;
            this.TextureShader = textureShader;
            this.TextureTransformation = textureTransformation;
        }
    }
}
