/*
 * Parses new object blocks and new object type declarations. U3DBlockNewObject reads a name and a
 * chain index, then calls GetResource for a node with that name. U3DBlockNewObjectType reads a
 * declaration field by field: name, modifier type, a fixed-size extension ID, the declaration
 * block type, a count-prefixed list of continuation block types, a vendor name, count-prefixed
 * information URLs and a final information string. U3DExtensionID reads its record directly
 * through the read methods of the block that owns it.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.U3D.Blocks
{
	internal class U3DBlockNewObject : U3DBlock
	{
		private uint m_uiChainIndex;
		
		public U3DBlockNewObject(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
			base(pU3DFile, pType, pU3DReader)
		{
		}
		
		protected override void ParseData()
        {
			this.Name = this.ReadString();
			this.m_uiChainIndex = this.ReadU32();

            m_oU3DFile.GetResource(U3DResourceType.Node, this.Name);
		}
		
		public override String ToString()
		{
			return "Block NewObject";
		}
	}
	
	public class U3DExtensionID {
		private uint m_uiManufacturerID;
		private uint m_uiExtensionID;
		private uint m_uiExtensionRevision;
		private uint m_uiDateReleased_Year;
		private uint m_uiDateReleased_Month;
		private uint m_uiDateReleased_Day;
		private uint m_uiDateReleased_Hour;
		private uint m_uiDateReleased_Minute;
		private uint m_uiDateReleased_Second;
		private uint m_uiDateReleased_Hundredths;
		private uint m_uiDateReleased_Reserved;
		
		/// <summary>
		/// Reads one U32, two U16 and eight U8 values, 16 bytes in total, in this fixed order, and
		/// widens each value into a uint field.
		/// </summary>
		public U3DExtensionID(U3DBlockNewObjectType pU3DBlock) {
			this.m_uiManufacturerID = pU3DBlock.ReadU32();
			this.m_uiExtensionID = pU3DBlock.ReadU16();
			this.m_uiExtensionRevision = pU3DBlock.ReadU16();
			this.m_uiDateReleased_Year = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Month = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Day = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Hour = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Minute = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Second = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Hundredths = pU3DBlock.ReadU8();
			this.m_uiDateReleased_Reserved = pU3DBlock.ReadU8();
		}
	}
	
	public class U3DBlockNewObjectType : U3DBlock
	{
		public uint ModifierType;
		public U3DExtensionID ExtensionID;
		public uint NewDeclarationBlockType;
		public uint ContinuationBlockTypeCount;
		public uint[] NewContinuationBlockType;
		public string ExtensionVendorName;
		public uint ExtensionURLCount;
		public string[] ExtensionInformationURL;
		public string ExtensionInformationString;
		
		public U3DBlockNewObjectType(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) :
			base(pU3DFile, pType, pU3DReader)
		{
		}
		
		protected override void ParseData()
		{
			this.Name = this.ReadString();
			ModifierType = ReadU32();
			ExtensionID = new U3DExtensionID(this);
			NewDeclarationBlockType = ReadU32();
			ContinuationBlockTypeCount = ReadU32();
			List<uint> oContinuationTypes = new List<uint>();
			// The count read just before this loop sets the number of entries, and a count of zero
			// gives an empty array instead of null.
			for (uint i = 0; i < this.ContinuationBlockTypeCount; i++) {
				oContinuationTypes.Add(ReadU32());
			}
			NewContinuationBlockType = oContinuationTypes.ToArray();
			ExtensionVendorName = ReadString();
			ExtensionURLCount = ReadU32();
			List<string> oURLs = new List<string>();
			// Each URL is a separate string read, so the reader must be positioned exactly on the
			// first one when ExtensionURLCount is read.
			for (uint i = 0; i < this.ExtensionURLCount; i++) {
				oURLs.Add(ReadString());
			}
			ExtensionInformationURL = oURLs.ToArray();
			ExtensionInformationString = ReadString();
		}
		
		public override String ToString()
		{
			return "Block NewObjectType";
		}
	}
}
