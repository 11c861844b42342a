/*
 * Serializes a U3D modifier chain block: a name, a chain type, optional bounding volumes and a
 * counted list of child blocks. WriteData and ParseData use the same field order, so a chain that
 * is written can be parsed back. While parsing, a U3DBlockNewObjectType child is held apart in
 * NewObjectType, and every other child goes into U3DModifierDeclarationList. On writing, that
 * block goes back in front of the list and is counted with it. Enumeration, Length, the indexer,
 * SetName and ToString cover only U3DModifierDeclarationList.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Block = Mirilix.Core.NORTEVEX.U3D.Blocks;
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Enumerating a chain yields only U3DModifierDeclarationList entries, in list order;
    /// NewObjectType is never yielded.
    /// </summary>
    public class U3DBlockModifierChain : U3DBlock, IEnumerable<U3DBlock>, IEnumerable
    {
        /// <summary>
        /// Parsing casts the raw U32 straight to this enum without a range check, so values other
        /// than 0, 1 or 2 are kept as they are and written back unchanged.
        /// </summary>
        private enum ModifierChainType : uint
        {
            TYPE_NODE = 0,
            TYPE_MODEL_RESOURCE = 1,
            TYPE_TEXTURE_RESOURCE = 2
        }

        /// <summary>
        /// Bit flags: 1 marks a bounding sphere, 2 a bounding box, and 3 marks both, in which case
        /// the sphere comes first in the data.
        /// </summary>
        [Flags]
        private enum AttributeBoundingType : uint
        {
            SPHERE = 1,
            BOX = 2
        }
        
        private ModifierChainType Type
        {
            get;
            set;
        }
        
        private AttributeBoundingType Attributes
        {
            get;
            set;
        }

        private Block.U3DExtTypes.U3DBoundingSphere BoundingSphere
        {
            get;
            set;
        }

        private Block.U3DExtTypes.U3DBoundingBox BoundingBox
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null after the parameterless and name constructors until it is assigned or
        /// ParseData runs; Length, WriteData and ToString treat null as empty.
        /// </summary>
        public List<U3DBlock> U3DModifierDeclarationList
        {
            get;
            set;
        }

        /// <summary>Adobe 3D tool defined block</summary>
        public U3DBlockNewObjectType NewObjectType
        {
            get; set;
        }

        /// <summary>
        /// Used when reading from a file; the fields stay unset until ParseData fills them.
        /// </summary>
        public U3DBlockModifierChain(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            ;
        }

        /// <summary>U3DBlockModifierChain Constructor</summary>
        public U3DBlockModifierChain() : base(U3DBlock.BLOCK_MODIFIER_CHAIN)
        {
            ;
        }

        /// <summary>
        /// Sets only the chain's own Name; children added later are not renamed.
        /// </summary>
        public U3DBlockModifierChain(string name) : base(U3DBlock.BLOCK_MODIFIER_CHAIN)
        {
            this.Name = name;
        }

        /// <summary>
        /// Directly sets the data size. This is necessary to duplicate a ModifierBlock
        /// </summary>
        public void SetDataSize(int dataSize)
        {
            // Stores the value as given, with no check against what WriteData would produce.
            this.m_iDataSize = dataSize;
        }


        /// <summary>
        /// Renames the chain and every declaration block in turn, so all of them carry the new
        /// name; NewObjectType keeps its own name.
        /// </summary>
        public override void SetName(string name)
        {
            this.Name = name;
            foreach (U3DBlock block in this)
            {
                block.SetName(name);
            }
        }
        
        /// <summary>
        /// The order here must match ParseData: name, type, attributes, sphere if bit 1, box if bit
        /// 2, padding, count, then the blocks.
        /// </summary>
        protected override void WriteData()
        {
            this.WriteString(this.Name);
            this.WriteU32((uint)this.Type);
            this.WriteU32((uint)this.Attributes);

            if ((this.Attributes & AttributeBoundingType.SPHERE) == AttributeBoundingType.SPHERE)
            {
                this.BoundingSphere.Write(this);
            }

            if ((this.Attributes & AttributeBoundingType.BOX) == AttributeBoundingType.BOX)
            {
                this.BoundingBox.Write(this);
            }

            // Pads to a 4-byte boundary before the count, as ParseData does before reading it.
            this.WriteAlignTo4Byte();
            // The count covers NewObjectType as well: one new-object block plus three declarations
            // gives 4.
            int size = 0;
            if (NewObjectType != null)
                size++;

            if (U3DModifierDeclarationList != null)
                size += U3DModifierDeclarationList.Count;

            this.WriteU32((uint)size);

            // NewObjectType is always written first, whatever its place in the chain when it was
            // parsed.
            if (NewObjectType != null)
                NewObjectType.WriteBlock(this);

            if (U3DModifierDeclarationList != null)
                foreach (var declaration in U3DModifierDeclarationList)
                    declaration.WriteBlock(this);
        }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            this.Type = (ModifierChainType)this.ReadU32();
            this.Attributes = (AttributeBoundingType)this.ReadU32();

            if ((this.Attributes & AttributeBoundingType.SPHERE) == AttributeBoundingType.SPHERE) 
            {
                this.BoundingSphere = new Block.U3DExtTypes.U3DBoundingSphere(this);
            }
            else
            {
                this.BoundingSphere = null;
            }

            if ((this.Attributes & AttributeBoundingType.BOX) == AttributeBoundingType.BOX) 
            {
                this.BoundingBox = new Block.U3DExtTypes.U3DBoundingBox(this);
            }
            else 
            {
                this.BoundingBox = null;
            }

            // Skips the padding that WriteData inserts, so the count is read from a 4-byte
            // boundary.
            this.AlignTo4Byte();
            uint modifierCount = this.ReadU32();

            // create a new item container for the items
            this.U3DModifierDeclarationList = new System.Collections.Generic.List<U3DBlock>();

            for (uint i = 0; i < modifierCount; i++)
            {
                // Each child is parsed as a full block from this block's stream; a null result is
                // dropped and is not counted in the list.
                U3DBlock block = U3DBlock.ParseBlock(this.m_oU3DFile, this);
                if (block == null) continue;
                
                // A second U3DBlockNewObjectType replaces the first one. Line sets and point sets
                // are also added to the file's block collection, besides being kept in the list.
                if (block is U3DBlockNewObjectType)
                    this.NewObjectType = block as U3DBlockNewObjectType;
                else
                    this.U3DModifierDeclarationList.Add(block);

                //This otherwise should fail
                if (block is U3DBlockLineSet || block is U3DBlockPointSet)
                    this.m_oU3DFile.AddBlock(block);
            }
        }

        /// <summary>
        /// For two children A and B this gives "Block ModifierChain: 2 , A, B", with a leading
        /// separator before the first child.
        /// </summary>
        public override string ToString()
        {
            StringBuilder retval = new StringBuilder();
            foreach (U3DBlock block in this)
            {
                retval.Append(", ");
                retval.Append(block.ToString());
            }
            return "Block ModifierChain: " + this.Length.ToString() + " " + retval.ToString();
        }

        /// <summary>
        /// Iterates by index up to Length, so a null list yields nothing.
        /// </summary>
        public IEnumerator<U3DBlock> GetEnumerator()
        {
            // Logic to control what is returned
            for (int i = 0; i < this.Length; i++)
            {
                yield return this.U3DModifierDeclarationList[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Logic to control what is returned
            for (int i = 0; i < this.Length; i++)
            {
                yield return this.U3DModifierDeclarationList[i];
            }
        }



        public int Length { get { return this.U3DModifierDeclarationList == null ? 0 : this.U3DModifierDeclarationList.Count; } }
        /// <summary>
        /// An index at or past Length returns null instead of throwing; the setter is private, so
        /// callers can only read.
        /// </summary>
        public U3DBlock this[int pIndex]
        {
            get
            {
                if (this.Length <= pIndex)
                {
                    return null;
                }

                return this.U3DModifierDeclarationList[pIndex];
            }

            private set { this.U3DModifierDeclarationList[pIndex] = value; }
        } // operator index
    } // U3DBlockModifierChain
} // namespace
