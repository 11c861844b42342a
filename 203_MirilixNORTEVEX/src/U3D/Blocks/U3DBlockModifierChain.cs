/*
 * Represents a modifier chain block, a named container of nested modifier declaration blocks.
 * ParseData reads the name, the chain type and the attribute flags, then a bounding sphere and box
 * as the flags select, padding to 4 bytes, a count, and that many nested blocks through
 * U3DBlock.ParseBlock. WriteData emits the same layout and writes each listed block with
 * WriteBlock. Enumeration, an indexer and Length all read the same list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    public class U3DBlockModifierChain : U3DBlock, IEnumerable<U3DBlock>, System.Collections.IEnumerable
    {
        /// <summary>
        /// The chain kind is stored as a 32-bit value, and a chain built in code keeps the default,
        /// TYPE_NODE (0).
        /// </summary>
        private enum ModifierChainType : uint
        {
            TYPE_NODE = 0,
            TYPE_MODEL_RESOURCE,
            TYPE_TEXTURE_RESOURCE
        };

        /// <summary>
        /// Bit flags saying which bounding volumes follow the attribute field. Both bits may be
        /// set, in which case the sphere is read and written before the box.
        /// </summary>
        [Flags]
        private enum AttributeBoundingType : uint
        {
            SPHERE = 1,
            BOX = 2
        };

        private Mirilix.NORTEVEX.U3D.Blocks.U3DBlockModifierChain.ModifierChainType mType;
        private Mirilix.NORTEVEX.U3D.Blocks.U3DBlockModifierChain.AttributeBoundingType mAttributes;
        private U3DBoundingSphere mSphere;
        private U3DBoundingBox mBox;
        /// <summary>
        /// Nested declaration blocks, kept in file order. The field initializer runs before any
        /// constructor body, so ComputeDataSize in the constructors sees an empty list rather than
        /// null.
        /// </summary>
        private List<U3DBlock> mModifierDeclarationList = new List<U3DBlock>();

        public List<U3DBlock> U3DModifierDeclarationList
        {
            get
            {
                return mModifierDeclarationList;
            }
            set
            {
                mModifierDeclarationList = value;
            }
        }


        public U3DBlockModifierChain(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }


        /// <summary>
        /// The size computed here covers an empty chain. After adding declarations to
        /// U3DModifierDeclarationList, call ComputeDataSize again, or the stored size will not
        /// include them.
        /// </summary>
        public U3DBlockModifierChain() : base(Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.BLOCK_Modifier_Chain)
        {
            // Set data size
            ComputeDataSize();
        }

        public U3DBlockModifierChain(String name) : base(Mirilix.NORTEVEX.U3D.Blocks.U3DBlock.BLOCK_Modifier_Chain)
        {
            this.Name = name;
            //Set Data size
            ComputeDataSize();
        }

        /// <summary>
        /// Recomputes m_iDataSize from the name, the two 32-bit fields, padding to a multiple of 4,
        /// the count and each block's Size. For name "Chain": 2+5 = 7, plus 8 gives 15, padding of
        /// 1 gives 16, and the count gives 20, plus the blocks. No sphere or box bytes are counted,
        /// which matches chains built here because mAttributes stays 0.
        /// </summary>
        public void ComputeDataSize()
        {
            m_iDataSize = 2;
            if (!String.IsNullOrEmpty(this.Name))
            {
                m_iDataSize += this.Name.Length;
            }
            m_iDataSize += 4;
            m_iDataSize += 4;
            int alignmentByte = m_iDataSize % 4;
            if (alignmentByte > 0)
            {
                m_iDataSize += 4 - alignmentByte;
            }
            m_iDataSize += 4;
            if (U3DModifierDeclarationList != null)
            {
                foreach (U3DBlock aBlock in U3DModifierDeclarationList)
                {
                    m_iDataSize += (int)(aBlock.Size);                
                }
            }
        }

        public void SetDataSize(int dataSize)
        {
            m_iDataSize = dataSize;
        }

        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32((uint)mType);
            WriteU32((uint)mAttributes);

            //Write Attribute
            if ((mAttributes & AttributeBoundingType.SPHERE) == AttributeBoundingType.SPHERE)
            {
                mSphere.Write(this);
            }
            if ((mAttributes & AttributeBoundingType.BOX) == AttributeBoundingType.BOX)
            {
                mBox.Write(this);
            }
            
        
            //Align 4 byte
            WriteAlignTo4Byte();
            
            #region Modifier Declarations
            // A null list is written as a zero count followed by no blocks.
            uint aCount = 0;
            if (U3DModifierDeclarationList != null)
            {
                aCount = (uint) U3DModifierDeclarationList.Count;
            }
            WriteU32(aCount);
            for (int i = 0; i < aCount; i++)
            {
                U3DModifierDeclarationList[i].WriteBlock(this);
            }
            #endregion
        }

        protected override void ParseData()
        {
            Name = ReadString();
            mType = (ModifierChainType) ReadU32();
            mAttributes = (AttributeBoundingType) ReadU32();

            // Attributes
            if ((mAttributes & AttributeBoundingType.SPHERE) == AttributeBoundingType.SPHERE)
            {
                mSphere = new U3DBoundingSphere(this);
            }
            else
            {
                mSphere = null;
            }
            if ((mAttributes & AttributeBoundingType.BOX) == AttributeBoundingType.BOX)
            {
                mBox = new U3DBoundingBox(this);
            }
            else
            {
                mBox = null;
            }

            //Align 4 byte
            AlignTo4Byte();
            // Modifier Declarations
            uint aModifierCount = ReadU32();
            // The list is replaced rather than appended to, so parsing discards any declarations
            // that were set earlier.
            U3DModifierDeclarationList = new List<U3DBlock>();
            for (uint i = 0; i < aModifierCount; i++)
            {
                U3DBlock aBlock = U3DBlock.ParseBlock(m_oU3DFile, this);
                if (aBlock != null)
                {
                    // Extension type declarations are parsed, which moves the reader past them,
                    // but are kept out of the list. The list can therefore end up shorter than the
                    // count read.
                    if (!(aBlock is U3DBlockNewObjectType))
                    {
                        U3DModifierDeclarationList.Add(aBlock);
                    }

                    // Line sets and point sets are also passed to the file through ApplyResoucre,
                    // in addition to being listed.
                    if (aBlock is U3DBlockLineSet || aBlock is U3DBlockPointSet)
                    {
                        m_oU3DFile.ApplyResoucre(aBlock);
                    }
                }
            }
        }

        public override String ToString()
        {
            StringBuilder extraInfo = new StringBuilder();
            foreach (U3DBlock aBlock in U3DModifierDeclarationList)
            {  
                extraInfo.Append(", ");
                extraInfo.Append(aBlock.ToString());
            }
            return "Block ModifierChain: " + U3DModifierDeclarationList.Count.ToString() + " " + extraInfo.ToString();
        }

        public IEnumerator<U3DBlock> GetEnumerator()
        {
            for (int i = 0; i < U3DModifierDeclarationList.Count; i++)
            {
                yield return U3DModifierDeclarationList[i];
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < U3DModifierDeclarationList.Count; i++)
            {
                yield return U3DModifierDeclarationList[i];
            }
        }

        /// <summary>
        /// An index past the end returns null instead of throwing, but a negative index still
        /// throws from List. The setter is private, so callers cannot replace entries through the
        /// indexer.
        /// </summary>
        public U3DBlock this[int pIndex]
        {
            private set
            {
                U3DModifierDeclarationList[pIndex] = value;
            }
            get
            {
                if (U3DModifierDeclarationList.Count > pIndex)
                {
                    return U3DModifierDeclarationList[pIndex];
                }
                return null;
            }
        }

        public int Length
        {
            get
            {
                return U3DModifierDeclarationList.Count;
            }
        }
    }
}
