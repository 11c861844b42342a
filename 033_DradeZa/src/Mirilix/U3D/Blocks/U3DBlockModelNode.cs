/*
 * Holds a model node block that refers to a model resource by name and stores a visibility value.
 * ParseData and WriteData use the same field order: name, parent list, resource name, then
 * visibility as a U32. A node is either parsed from a reader or built in code with a single
 * parent, and in the second case GetSize sets the data size. newMergePart3D looks up the named
 * resource and hands the visibility, plus any shaders from the shading modifier, to the mesh, line
 * set or point set it finds.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework;

using slimdx = SlimDX;
using d3dd = SlimDX.Direct3D9;

	namespace Mirilix.U3D.Blocks
{
    public class U3DBlockModelNode : U3DBlockNode
	{
		private string m_oResourceName = null;
        private DradeZa.PDFGraphics3D.ModelVisible m_eVisible;
		
		
		public string ResourceName
		{
			get
			{
				return this.m_oResourceName;
			}
			set
			{
				this.m_oResourceName = value;
			}
		}
		
		public U3DBlockModelNode( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
			base( pU3DFile, pType, pU3DReader)
		{
		}

        /// <summary>
        /// Builds a node with Front visibility and one parent whose name is empty, and sets that
        /// parent before GetSize so the parent's size is counted.
        /// </summary>
        public U3DBlockModelNode(string name, string resourceName)
            : base((uint)BLOCK_Model_Node)
        {
            this.Name = name;
            this.m_eVisible = DradeZa.PDFGraphics3D.ModelVisible.Front;
            this.m_oResourceName = resourceName;

            U3DExtTypes.U3DParentNode oParent = new U3DExtTypes.U3DParentNode("");
            this.SetParentNode(oParent);

            this.m_iDataSize = GetSize();
        }

		/// <summary>
		/// The reads must stay in the same order as the writes in WriteData, or every field after
		/// the first mismatch is read from the wrong bytes.
		/// </summary>
		protected override void ParseData()
        {
			this.Name = ReadString();
            this.ParseParents();
			this.m_oResourceName = ReadString();
			this.m_eVisible = (DradeZa.PDFGraphics3D.ModelVisible)ReadU32();
		}
        	
		/// <summary>
		/// Counts 2 plus the character count for each string and two fixed 4-byte terms, then adds
		/// each parent's own size; for name "Box", resource "BoxRes" and one parent of size P, the
		/// result is 2+3+2+6+4+4+P = 21+P.
		/// </summary>
		public int GetSize() {
			int size = 2;
			if (this.Name != null) {
				size += this.Name.Length;
			}
			size += 2;
			if (this.m_oResourceName != null) {
				size += this.m_oResourceName.Length;
			}
			size += 4;
			size += 4;
			if (this.ParentNodes != null) {
				foreach (U3DExtTypes.U3DParentNode oParent in this.ParentNodes) {
					size += oParent.GetSize();
				}
			}
			
			return size;
		}
		
		protected override void WriteData()
		{
			this.WriteString(this.Name);
            this.WriteParents();
			this.WriteString(this.m_oResourceName);
			this.WriteU32((uint)m_eVisible);
		}
		
		public override String ToString()
		{
			return "Block ModelNode";
		}

        // PDF
        internal DradeZa.PDFGraphics3D.APart3D newMergePart3D( slimdx.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnot, SlimDX.Matrix pBaseTransform)
        {
            // The name is looked up among model resources only; if the result is none of the three
            // block types tested below, including when nothing is found, the method returns null.
            U3DBlock oBlock = this.m_oU3DFile.GetResource(U3DResourceType.ModelRes,this.m_oResourceName);
            List<DradeZa.PDFGraphics3D.Shader3D> shaders = null;
            // Without a shading modifier, shaders stays null and is passed on as null.
            if (this.m_oShadingModifier != null)
            {
                shaders = this.m_oShadingModifier.newMergePart3D(pDevice);
            }
            if (oBlock is U3DBlockCLODMesh)
            {
                return (oBlock as U3DBlockCLODMesh).newMergePart3D(pDevice, pAnnot, pBaseTransform, this.m_eVisible, shaders);
            }
            else if (oBlock is U3DBlockLineSet)
            {
                return (oBlock as U3DBlockLineSet).newMergePart3D(pDevice, pAnnot, pBaseTransform, this.m_eVisible, shaders);
            }
            else if (oBlock is U3DBlockPointSet)
            {
                return (oBlock as U3DBlockPointSet).newMergePart3D(pDevice, pAnnot, pBaseTransform, this.m_eVisible, shaders);
            }
            return null;
        }
    }
}
