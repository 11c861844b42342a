/*
 * Represents a light node block: a node name, its parent entries and the name of the light
 * resource it uses. ParseData and WriteData both handle the name, then the parents through the
 * base node, then the resource name, and that order defines the binary layout. The string
 * constructor fixes the block type, adds one parent with an empty name and precomputes m_iDataSize
 * with GetSize.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockLightNode : U3DBlockNode
    {
        private string m_sResourceName;

        public string ResourceName
        {
            get
            {
                return m_sResourceName;
            }
            set
            {
                m_sResourceName = value;
            }
        }

        public U3DBlockLightNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader, string name) :
            base(pU3DFile, pType, pU3DReader)
        {
            this.Name = name;
            this.ResourceName = String.Empty;

        }

        public static U3DBlockLightNode GetDefault(U3DFile pU3DFile)
        {
            // Goes through the three-argument constructor, which sets neither Name nor
            // ResourceName.
            return new U3DBlockLightNode(pU3DFile, BLOCK_Light_Node, null);
        }

        public U3DBlockLightNode(string name, string resourceName) :
            base(0xFFFFFF23)
        {
            this.Name = name;
            this.ResourceName = resourceName;
            U3DParentNode parentNode = new U3DParentNode("");
            this.SetParentNode(parentNode);
            this.m_iDataSize = this.GetSize();
        }

        /// <summary>
        /// Adds 2 length bytes plus one per character for the name and for the resource name, then
        /// a fixed 8 bytes and each parent's size; name "L" and resource "R" with no parents give
        /// 2+1+2+1+8 = 14.
        /// </summary>
        public int GetSize()
        {
            int size = 2;
            if (this.Name != null)
                size += this.Name.Length;
            size += 2;
            if (this.ResourceName != null)
                size += this.ResourceName.Length;
            size += 4;
            size += 4; // extra 32 bits
            if (this.ParentNodes != null)
            {
                foreach (U3DParentNode parentnode in this.ParentNodes)
                {
                    size += parentnode.GetSize();
                }
            }

            return size;
        }

        public U3DBlockLightNode(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {

        }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            this.ParseParents();
            // The resource name comes after the parents in the stream, not next to the node name.
            this.ResourceName = this.ReadString();
        }

        protected override void WriteData()
        {
            this.WriteString(this.Name);
            this.WriteParents();
            this.WriteString(this.ResourceName);
        }

        public override string ToString()
        {
            return "Block LightNode";
        }
    }
}
