/*
 * Holds what a part needs to draw: device, annotation, name and parent transform, plus a shader
 * source. The source is either a shader given directly or PRC graphics information with a topology
 * context. GetShader returns the direct shader when there is one. Otherwise it asks the graphics
 * information for its next shader, using the context's file structure and the device.
 */
using SlimDX;
using SlimDX.Direct3D9;

using PRCTopoContext = Mirilix.PRC.Types.Topology.PRCTopoContext;
using PRCGraphicsInformation = Mirilix.PRC.Content.Data.PRCGraphicsInformation;

using Mirilix.Util;
using DradeZa.Annotations;
using Mirilix.Framework.View;

namespace DradeZa.PDFGraphics3D {
    public class Part3DData {
        public Device ParentDevice;
        public Annotation3D ParentAnnotation;
        public string Name;
        public Matrix ParentTransform;
        private Shader3D m_oShader;
        private PRCGraphicsInformation m_oGraphics;
        private PRCTopoContext m_oContext;

        public Part3DData(Device pDevice, Annotation3D pAnnotation, string pName, Matrix pParentTransform, Shader3D pShader) {
            ParentDevice = pDevice;
            ParentAnnotation = pAnnotation;
            Name = pName;
            ParentTransform = pParentTransform;
            m_oShader = pShader;

            m_oGraphics = null;
            m_oContext = null;

        }

        /// <summary>
        /// Leaves the shader null, so every GetShader call takes the graphics path.
        /// </summary>
        public Part3DData(Device pDevice, Annotation3D pAnnotation, string pName, Matrix pParentTransform, PRCGraphicsInformation pGraphics, PRCTopoContext pContext) {
            ParentDevice = pDevice;
            ParentAnnotation = pAnnotation;
            Name = pName;
            ParentTransform = pParentTransform;

            m_oShader = null;
            m_oGraphics = pGraphics;
            m_oContext = pContext;
        }

        public Shader3D GetShader() {
            if (m_oShader != null) {
                return m_oShader;
            }

            // This is asked again on every call, since the result is not stored.
            return m_oGraphics.GetNextShader(m_oContext.FileStructure, ParentDevice);
        }
    }
}
