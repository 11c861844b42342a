// SharpDXShaderBank: the set of compiled Direct3D 11 shaders (model shaders per vertex layout PN, PND, PNDS,
// PNT, PNTD, PNTDS, the line shader, their outline and point forms, and the feature-level-9 variants) that
// ASharpDXRenderer and its meshes bind. The compiled shader blobs are not part of this build: each member that
// needs the shaders throws NotSupportedException naming them, so a 3D view that reaches the Direct3D device
// fails there.
using System;
using SharpDX.Direct3D11;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXShaderBank : IDisposable
    {
        /// <summary>The shader sets, named by the vertex layout they read (P position, N normal,
        /// T texture coordinates, D diffuse colour, S specular colour) and the line shader.</summary>
        public enum ShaderType
        {
            Line,
            ModelPN,
            ModelPND,
            ModelPNDS,
            ModelPNT,
            ModelPNTD,
            ModelPNTDS
        }

        private const string MissingShaders =
            "The compiled Direct3D 11 shaders of the 3D renderer (SharpDXShaderBank: the model, line, outline and point shaders and their feature-level-9 forms) are not part of this build.";

        private Device m_oDevice;

        public SharpDXShaderBank(Device pDevice)
        {
            m_oDevice = pDevice;
        }

        internal void Initialize()
        {
            throw new NotSupportedException(MissingShaders);
        }

        internal void InitializeFL9()
        {
            throw new NotSupportedException(MissingShaders);
        }

        internal void LockShaders()
        {
            throw new NotSupportedException(MissingShaders);
        }

        internal void UnlockShaders()
        {
            throw new NotSupportedException(MissingShaders);
        }

        internal void SetShader(DeviceContext pContext, ShaderType pType)
        {
            throw new NotSupportedException(MissingShaders);
        }

        internal void SwitchToOutlineShader(DeviceContext pContext, ShaderType pType)
        {
            throw new NotSupportedException(MissingShaders);
        }

        internal void SetPointShader(DeviceContext pContext, ShaderType pType)
        {
            throw new NotSupportedException(MissingShaders);
        }

        public void Dispose()
        {
            m_oDevice = null;
        }
    }
}
