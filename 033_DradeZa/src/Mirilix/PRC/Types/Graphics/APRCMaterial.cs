/*
 * Base for materials, with a factory that reads a type tag and dispatches to the generic-material
 * or texture-application reader. The abstract BuildShader turns a material into a Direct3D shader,
 * with transparency defaulting to 1.
 */
using DradeZa.PDFGraphics3D;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Graphics
{
    public abstract class APRCMaterial : PRCDataType
    {
        #region Constructor

        public APRCMaterial(uint pType)
            : base(pType, true)
        {
        }

        #endregion

        #region Methods

        internal static APRCMaterial ReadMaterial(PRCReader a)
        {
            uint type = a.ReadUnsignedInteger();
            switch (type)
            {
                case (uint)PRCType.GenericMaterial:
                    // The tag has already been read at this point, and false is passed to each
                    // reader along with the stream; any other tag gives null.
                    return PRCGenericMaterial.ReadGenericMaterial(a, false);
                case (uint)PRCType.TextureApplication:
                    return PRCTextureApplication.ReadTextureApplication(a, false);
                default:
                    return null;
            }
        }

        internal abstract void Write(PRCWriter pWriter);

        internal abstract Shader3D BuildShader(Device pDevice, float pTransparency = 1f);

        #endregion
    }
}
