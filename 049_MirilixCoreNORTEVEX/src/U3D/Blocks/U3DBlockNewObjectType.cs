/*
 * Reads and writes a block that declares a new object type: its name, modifier type, 16-byte
 * extension identifier, declaration and continuation block types, vendor name, information URLs
 * and an information string. U3DExtensionID holds the identifier as one U32, two U16 values and
 * eight bytes, in the field order of a GUID. InitializeRightHemisphereType fills a fixed preset.
 * When a parsed block matches that preset, ParseData stores its declaration block type on the
 * file.
 */
using System;
using System.Collections.Generic;
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DExtensionID
    {
        private uint IDA;
        private UInt16 IDB;
        private UInt16 IDC;
        private byte IDD0;
        private byte IDD1;
        private byte IDD2;
        private byte IDD3;
        private byte IDD4;
        private byte IDD5;
        private byte IDD6;
        private byte IDD7;

        /// <summary>
        /// Reads the sixteen bytes in the order WriteData writes them, so the two stay in step.
        /// </summary>
        public U3DExtensionID(U3DBlockNewObjectType pU3DBlock)
        {
            this.IDA = pU3DBlock.ReadU32();
            this.IDB = pU3DBlock.ReadU16();
            this.IDC = pU3DBlock.ReadU16();
            this.IDD0 = pU3DBlock.ReadU8();
            this.IDD1 = pU3DBlock.ReadU8();
            this.IDD2 = pU3DBlock.ReadU8();
            this.IDD3 = pU3DBlock.ReadU8();
            this.IDD4 = pU3DBlock.ReadU8();
            this.IDD5 = pU3DBlock.ReadU8();
            this.IDD6 = pU3DBlock.ReadU8();
            this.IDD7 = pU3DBlock.ReadU8();
        }

        public U3DExtensionID()
        { }

        /// <summary>
        /// Returns a new instance on each get, so callers cannot change a shared preset.
        /// </summary>
        public static U3DExtensionID RightHemisphere
        {
            get
            {
                return new U3DExtensionID()
                {
                    IDA = 0x96a804a6, 
                    IDB = 0x3fb9,
                    IDC = 0x43c5, 
                    IDD0 = 178, IDD1 = 223, IDD2 = 42, IDD3 = 49, IDD4 = 181, IDD5 = 86, IDD6 = 147, IDD7 = 64
                };
            }
        }

        /// <summary>
        /// Writes the parts in the same order the reading constructor uses.
        /// </summary>
        public void WriteData(U3DBlock pU3DBlock)
        {
            pU3DBlock.WriteU32(this.IDA);
            pU3DBlock.WriteU16(this.IDB);
            pU3DBlock.WriteU16(this.IDC);
            pU3DBlock.WriteU8(this.IDD0);
            pU3DBlock.WriteU8(this.IDD1);
            pU3DBlock.WriteU8(this.IDD2);
            pU3DBlock.WriteU8(this.IDD3);
            pU3DBlock.WriteU8(this.IDD4);
            pU3DBlock.WriteU8(this.IDD5);
            pU3DBlock.WriteU8(this.IDD6);
            pU3DBlock.WriteU8(this.IDD7);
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

        public U3DBlockNewObjectType(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        { 
            ;
        }
        
        /// <summary>
        /// Keeps the file reference that InitializeRightHemisphereType needs to read
        /// RightHemisphereType.
        /// </summary>
        public U3DBlockNewObjectType(U3DFile pFile): base(U3DBlock.BLOCK_NEW_OBJECT_TYPE)
        {
            this.m_oU3DFile = pFile;
        }

        /// <summary>
        /// Copies the file's current RightHemisphereType into NewDeclarationBlockType, so that
        /// value has to be set before this runs. The name and vendor strings here are exactly what
        /// IsRightHemisphereType checks.
        /// </summary>
        public void InitializeRightHemisphereType()
        {
            Name = "RHAdobeMeshResource";
            ModifierType = 1;
            ExtensionID = U3DExtensionID.RightHemisphere;
            NewDeclarationBlockType = m_oU3DFile.RightHemisphereType;
            ContinuationBlockTypeCount = 0;
            NewContinuationBlockType = new uint[0];
            ExtensionVendorName = "Right Hemisphere Adobe Systems";
            ExtensionURLCount = 0;
            ExtensionInformationURL = new string[0];
            ExtensionInformationString = "version 1.0";
        }

        protected override void ParseData()
        {
            long beginPos = this.m_oBinaryReader.BaseStream.Position;
            this.Name = this.ReadString();
            this.ModifierType = this.ReadU32();

            // Extension ID
            ExtensionID = new U3DExtensionID(this);

            // Declaration block type.
            this.NewDeclarationBlockType = this.ReadU32();

            // Each counted list is read as a count followed by that many entries, so a count of 0
            // gives an empty array and not null.
            this.ContinuationBlockTypeCount = this.ReadU32();
            List<uint> continuationBlockTypes = new List<uint>();
            for (uint i = 0; i < this.ContinuationBlockTypeCount; i++)
            {
                continuationBlockTypes.Add(this.ReadU32());
            }
            this.NewContinuationBlockType = continuationBlockTypes.ToArray();
            this.ExtensionVendorName = this.ReadString();
            this.ExtensionURLCount = this.ReadU32();
            List<string> informationURLs = new List<string>();
            for (uint i = 0; i < this.ExtensionURLCount; i++)
            {
                informationURLs.Add(this.ReadString());
            }
            this.ExtensionInformationURL = informationURLs.ToArray();

            this.ExtensionInformationString = this.ReadString();

            // Runs only after both strings are read, because the check compares Name and
            // ExtensionVendorName.
            if (IsRightHemisphereType)
                m_oU3DFile.RightHemisphereType = NewDeclarationBlockType;
        }

        protected override void WriteData()
        {
            this.WriteString(this.Name);
            this.WriteU32(this.ModifierType);

            // Extension ID
            ExtensionID.WriteData(this);

            // Declaration block type.
            this.WriteU32(this.NewDeclarationBlockType);

            // The stored counts drive the loops, not the array lengths, so each array must hold at
            // least as many entries as its count.
            this.WriteU32(this.ContinuationBlockTypeCount);
            for (uint i = 0; i < this.ContinuationBlockTypeCount; i++)
            {
                this.WriteU32(this.NewContinuationBlockType[i]);
            }

            this.WriteString(this.ExtensionVendorName);
            this.WriteU32(this.ExtensionURLCount);
            for (int i = 0; i < this.ExtensionURLCount; i++)
            {
                this.WriteString(this.ExtensionInformationURL[i]);
            }

            this.WriteString(this.ExtensionInformationString);

        }

        /// <summary>
        /// True only when both strings match the preset exactly, using ordinal, case-sensitive
        /// comparison.
        /// </summary>
        public bool IsRightHemisphereType
        {
            get
            {
                return Name == "RHAdobeMeshResource" && ExtensionVendorName == "Right Hemisphere Adobe Systems";
            }
        }


        // ====================================================================
        // OVERRIDE METHODS
        // ====================================================================
        public override string ToString()
        {
            return "Block NewObjectType";
        }
    }
}
