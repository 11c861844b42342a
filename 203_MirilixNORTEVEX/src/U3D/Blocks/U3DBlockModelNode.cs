/*
 * Models a model-node block. ParseData reads the name, the parent list, the resource name and a
 * 32-bit visibility value, and WriteData emits the same fields in the same order. The builder
 * constructor fills in defaults and stores the result of GetSize in m_iDataSize. GetSize must
 * therefore count exactly the bytes WriteData produces, so a change to field order or layout has
 * to be made in both places.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    public class U3DBlockModelNode : U3DBlockNode
    {
        private String mResourceName;
        private Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.ModelVisible mVisibility;

        public String ResourceName
        {
            get
            {
                return mResourceName;
            }
            set
            {
                mResourceName = value;
            }
        }

        public Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.ModelVisible Visibility
        {
            get
            {
                return mVisibility;
            }
            set
            {
                mVisibility = value;
            }
        }

        public U3DBlockModelNode(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }



        /// <summary>
        /// Builds a node for writing, with visibility Front and a single parent whose name is
        /// empty. Set the name and parent before GetSize runs, because the size is fixed here and
        /// is not recomputed when properties change later.
        /// </summary>
        public U3DBlockModelNode(String name, String resourceName) : base(Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.BLOCK_Model_Node)
        {
            // Set name
            Name = name;

            // Set visibility
            mVisibility = Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.ModelVisible.Front;

            // Set Resource Name
            mResourceName = resourceName;

            //Set Parents
            U3DParentNode parent = new U3DParentNode("");
            SetParentNode(parent);

            // Set Data Size
            m_iDataSize = GetSize();
        }

        protected override void ParseData()
        {
            // Set name
            Name = ReadString();

            //Parse Parents
            ParseParents();

            // Set Resource Name
            mResourceName = ReadString();
            
            //Set visibility
            mVisibility = (Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.ModelVisible) ReadU32();
        }

        /// <summary>
        /// Sums the serialized size: a 2-byte length prefix plus the characters of each string, two
        /// 4-byte fields, and each parent's own size. For name "Box", resource "Mesh" and one
        /// parent of size p, this gives 2+3+2+4+4+4 = 19, plus p.
        /// </summary>
        public int GetSize()
        {
            int size = 2;
            if (Name != null)
            {
                size = size + Name.Length;
            }
            size = size + 2;
            if (mResourceName != null)
            {
                size = size + mResourceName.Length;
            }
            size = size + 4;
            size = size + 4;
            if (ParentNodes != null)
            {
                foreach (U3DParentNode aNode in ParentNodes)
                {
                    size = size + aNode.GetSize();
                }
            }
            return size;
        }

        protected override void WriteData()
        {
            // Write the Name data
            WriteString(Name);

            //Parent List
            WriteParents();
            // Write the Resource Name
            WriteString(mResourceName);

            //Write the modelVisible
            WriteU32((uint)mVisibility);
        }

        public override String ToString()
        {
            return "Block ModelNode";
        }
    }
}
