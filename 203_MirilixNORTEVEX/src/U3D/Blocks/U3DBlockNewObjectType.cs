/*
 * Reads an extension type declaration block. ParseData takes the name, a modifier type and a
 * fixed-layout extension identifier. It then reads the block type that new declarations will use,
 * a counted list of continuation block types, the vendor name, a counted list of information URLs
 * and a final information string. When both name and vendor match the literals checked at the end,
 * the declaration block type is stored on the owning file.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
    #region U3D_Extension ID
    /// <summary>
    /// Read field by field in constructor order: one 32-bit value, two 16-bit values and eight
    /// single bytes, 16 bytes in all.
    /// </summary>
    public class U3DExtensionID
    {
        private uint mCompanyID;
        private uint mType;
        private uint mMajorVersion;
        private uint mMinorVersion;
        private uint mByteOrder;
        private uint mReserved1;
        private uint mReserved2;
        private uint mReserved3;
        private uint mReserved4;
        private uint mReserved5;
        private uint mReserved6;

        /// <summary>
        /// Consumes bytes from the given block's reader, so it must be constructed exactly where
        /// ParseData creates it, right after the modifier type.
        /// </summary>
        public U3DExtensionID(U3DBlockNewObjectType pU3DBlock)
        {
            mCompanyID = pU3DBlock.ReadU32();
            mType = pU3DBlock.ReadU16();
            mMajorVersion = pU3DBlock.ReadU16();
            mMinorVersion = pU3DBlock.ReadU8();
            mByteOrder = pU3DBlock.ReadU8();
            mReserved1 = pU3DBlock.ReadU8();
            mReserved2 = pU3DBlock.ReadU8();
            mReserved3 = pU3DBlock.ReadU8();
            mReserved4 = pU3DBlock.ReadU8();
            mReserved5 = pU3DBlock.ReadU8();
            mReserved6 = pU3DBlock.ReadU8();
        }

    }
    #endregion

    public class U3DBlockNewObjectType : U3DBlock
    {
        // New Object
        public uint ModifierType;
        public U3DExtensionID ExtensionID;
        public uint NewDeclarationBlockType;

        //Continuation
        public uint ContinuationBlockTypeCount;
        public uint[] NewContinuationBlockType;

        // Extension
        public String ExtensionVendorName;
        public uint ExtensionURLCount;
        public String[] ExtensionInformationURL;
        public String ExtensionInformationString;

        public U3DBlockNewObjectType(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        protected override void ParseData()
        {
            long startPos = m_oBinaryReader.BaseStream.Position;
            //New Object Type
            Name = ReadString();
            ModifierType = ReadU32();
            ExtensionID = new U3DExtensionID(this);
            NewDeclarationBlockType = ReadU32();
            ContinuationBlockTypeCount = ReadU32();
            // Each count drives a loop of reads, and a count of 0 yields an empty array rather
            // than null.
            List<uint> aContinuationTypes = new List<uint>();
            for (uint i = 0; i < ContinuationBlockTypeCount; i++)
            {
                aContinuationTypes.Add(ReadU32());
            }
            NewContinuationBlockType = aContinuationTypes.ToArray();
            //Extension
            ExtensionVendorName = ReadString();
            ExtensionURLCount = ReadU32();
            List<String> aInformationURLs = new List<String>();
            for (uint i = 0; i < ExtensionURLCount; ++i)
            {
                aInformationURLs.Add(ReadString());
            }
            ExtensionInformationURL = aInformationURLs.ToArray();
            ExtensionInformationString = ReadString();

            long endPos = m_oBinaryReader.BaseStream.Position;
            
            // Check for Right Hemisphere block
            if (this.Name == "RHAdobeMeshResource" && this.ExtensionVendorName == "Right Hemisphere Adobe Systems")
            {
                // Reached only when name and vendor exactly equal the case-sensitive literals
                // checked above; any other declaration leaves the file unchanged.
                m_oU3DFile.RightHemisphereType = this.NewDeclarationBlockType;
            }
        }

        public override String ToString()
        {
            return "Block NewObjectType";
        }
    }
}
