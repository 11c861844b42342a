/*
 * Holds a modifier chain block: a name, a chain type, optional bounding sphere and box, and a list
 * of nested modifier blocks. WriteData writes these fields in order, pads to a 4-byte boundary and
 * then writes each modifier as a complete block. ParseData reads the same layout, parses each
 * nested block through U3DBlock.ParseBlock and also passes line set and point set blocks to the
 * file. ComputeDataSize derives the data size from the name and the current list, and the class
 * enumerates and indexes that list directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Mirilix.Framework;

namespace Mirilix.U3D.Blocks
{
	public class U3DBlockModifierChain : U3DBlock, IEnumerable<U3DBlock>
	{
        /// <summary>
        /// The two bits can be set together, and each set bit adds its structure after the
        /// attribute word, sphere first and then box.
        /// </summary>
        [Flags]
        private enum AttributeBoundingType : uint
        {
            SPHERE = 0x1,
            BOX = 0x2
        }

        private enum ModifierChainType: uint{
			TYPE_NODE = 0x0,
			TYPE_MODEL_RESOURCE = 0x1,
			TYPE_TEXTURE_RESOURCE = 0x2
		}

		private ModifierChainType m_eChainType;
        private AttributeBoundingType m_eAttributeBounding;
        private U3DExtTypes.U3DBoundingSphere m_oBoundingSphere;
        private U3DExtTypes.U3DBoundingBox m_oBoundingBox;
		
		/// <summary>
		/// Starts as an empty list, so a chain built in code has zero modifiers until blocks are
		/// added.
		/// </summary>
		private List<U3DBlock> u3dModifierDeclarationList = new List<U3DBlock>();
		
		public List<U3DBlock> U3DModifierDeclarationList {
			get {
				return u3dModifierDeclarationList;
			}
			set {
				u3dModifierDeclarationList = value;
			}
		}
		
		public U3DBlockModifierChain(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
			base(pU3DFile, pType, pU3DReader)
		{
		}
		
		/// <summary>
		/// The size is computed from the list as it is at construction; after adding modifiers,
		/// call ComputeDataSize again or set the value through SetDataSize.
		/// </summary>
		public U3DBlockModifierChain() : base((uint)BLOCK_Modifier_Chain) {
			this.ComputeDataSize();
		}
		
		public U3DBlockModifierChain(string name) : base((uint)BLOCK_Modifier_Chain) {
			this.Name = name;
			this.ComputeDataSize();
		}
		
		/// <summary>
		/// Counts 2 plus the name length, 8 for the chain type and bounding words, pads to a
		/// multiple of 4, then adds 4 for the modifier count and each modifier's Size; for name
		/// "Chain" that is 2+5+8 = 15, padded to 16, plus 4 = 20 before modifiers.
		/// </summary>
		public void ComputeDataSize()
		{
			this.m_iDataSize = 2;

			if (!string.IsNullOrEmpty(this.Name)) {
				this.m_iDataSize += this.Name.Length;
			}

			this.m_iDataSize += 4 + 4;
			int align = this.m_iDataSize % 4;
			if (align > 0) {
				this.m_iDataSize += 4 - align;
			}
			
			this.m_iDataSize += 4;

			if (this.U3DModifierDeclarationList != null) {
				foreach(U3DBlock modifierBlock in this.U3DModifierDeclarationList) {
					this.m_iDataSize += modifierBlock.Size;
				}
			}
		}
		
		public void SetDataSize(int dataSize) {
			this.m_iDataSize = dataSize;
		}

		protected override void WriteData()
		{
			this.WriteString(this.Name);
			this.WriteU32((uint)this.m_eChainType);
			this.WriteU32((uint)this.m_eAttributeBounding);
			// Each optional structure is written only when its flag is set, in the same order
			// ParseData reads them.
			if ((this.m_eAttributeBounding & AttributeBoundingType.SPHERE) == AttributeBoundingType.SPHERE)
			{
				this.m_oBoundingSphere.Write(this);				
			}
            if ((this.m_eAttributeBounding & AttributeBoundingType.BOX) == AttributeBoundingType.BOX)
            {
                this.m_oBoundingBox.Write(this);
            }
            // Padding comes before the modifier count, matching AlignTo4Byte in ParseData and the
            // padding step in ComputeDataSize.
            this.WriteAlignTo4Byte();

			int modifierCount = 0;
            if (this.U3DModifierDeclarationList != null)
            {
                modifierCount = this.U3DModifierDeclarationList.Count;
            }
			
			this.WriteU32((uint)modifierCount);
			for (int i = 0; i < modifierCount; i++) {
				// Each modifier is written as a full nested block through WriteBlock, not just as
				// its data.
				this.U3DModifierDeclarationList[i].WriteBlock(this);
			}
		}

		protected override void ParseData()
		{
			this.Name = this.ReadString();
			this.m_eChainType = (ModifierChainType)ReadU32();
            this.m_eAttributeBounding = (AttributeBoundingType)ReadU32();
            // A flag that is not set leaves the matching field null, so stale bounding data from
            // an earlier parse does not remain.
            if ((this.m_eAttributeBounding & AttributeBoundingType.SPHERE) == AttributeBoundingType.SPHERE)
            {
                this.m_oBoundingSphere = new U3DExtTypes.U3DBoundingSphere(this);
            }
			else
			{
				this.m_oBoundingSphere = null;
			}

            if ((this.m_eAttributeBounding & AttributeBoundingType.BOX) == AttributeBoundingType.BOX)
            {
                this.m_oBoundingBox = new U3DExtTypes.U3DBoundingBox(this);
            }
            else
            {
                this.m_oBoundingBox = null;
            }
			this.AlignTo4Byte();
			
			uint modifierCount = this.ReadU32();
			// A new list replaces any existing one, so a second parse does not append to the
			// first.
			this.U3DModifierDeclarationList = new List<U3DBlock>();
			for (uint i = 0; i < modifierCount; i++) {
				U3DBlock block = U3DBlock.ParseBlock(m_oU3DFile,this);
				// ParseBlock results of null are dropped, so the list can end up shorter than
				// modifierCount.
				if (block != null) {
					this.U3DModifierDeclarationList.Add(block);
                    if ((block is U3DBlockLineSet) || (block is U3DBlockPointSet))
                    {
                        m_oU3DFile.AAA_blockPart3D(block);
                    }
				}
			}
		}
		
		public override String ToString()
		{
			StringBuilder oStrBuilder = new StringBuilder();
			// Each entry is prefixed with ", ", so two entries A and B give "Block ModifierChain:
			// 2 , A, B".
			foreach (U3DBlock oBlock in this.U3DModifierDeclarationList) {
				oStrBuilder.Append(", ");
				oStrBuilder.Append(oBlock.ToString());
			}
			
			return "Block ModifierChain: " + this.U3DModifierDeclarationList.Count + " " + oStrBuilder.ToString();
		}
		
	    #region implement IEnumerable
	    /// <summary>
	    /// Reads the property on every step, so the enumeration follows whatever list
	    /// U3DModifierDeclarationList holds at that moment.
	    /// </summary>
	    public IEnumerator<U3DBlock> GetEnumerator() {
	    	for (int i = 0;i < this.U3DModifierDeclarationList.Count;i++) {
	    		yield return this.U3DModifierDeclarationList[i];
	    	}
	    }
	    
		IEnumerator IEnumerable.GetEnumerator() {
	    	for (int i = 0;i < this.U3DModifierDeclarationList.Count;i++) {
	    		yield return this.U3DModifierDeclarationList[i];
	    	}
	    }
	    
	    public int Length {
	    	get {
	    		return this.U3DModifierDeclarationList.Count;
	    	}
	    }
	    
	    public U3DBlock this[int pIndex] {
	    	get {
	    		// An index at or past the end returns null, but a negative index reaches the list
	    		// indexer and throws.
	    		if (this.U3DModifierDeclarationList.Count <= pIndex) {
	    			return null;
	    		}
	    		return this.U3DModifierDeclarationList[pIndex];
	    	}
	    	private set {
	    		this.U3DModifierDeclarationList[pIndex] = value;
	    	}
	    }
	    #endregion
	}
}
