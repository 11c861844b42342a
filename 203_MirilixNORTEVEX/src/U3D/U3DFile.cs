using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;

using Mirilix.Core.Utilities.IO;

using Mirilix.Core.Utilities;
#if BB_API
using BB = Mirilix.Core.Utilities;
#endif

namespace Mirilix.NORTEVEX.U3D
{
    /// <summary>
    /// Base interface class for reading and writing U3D files
    /// </summary>
    public class U3DFile : IU3DReader, IU3DWriter
    {
        #region Variables
        private string _FileName;

        //Input
        private BinaryReader _Reader;
        private BinaryWriter _Writer;
        #region Maps
        private U3DBlockHeader _Header;
        private Dictionary<string, U3DBlockNode> _NodePalette;
        private Dictionary<string, U3DBlockViewNode> _ViewNodePalette;
        private Dictionary<string, U3DBlock> _ResourceModelMap;
        private Dictionary<string, U3DBlock> _ResourceLightMap;
        private Dictionary<string, U3DBlock> _ResourceTextureMap;
        private Dictionary<string, U3DBlock> _ResourceLitTextureShaderMap;
        private Dictionary<string, U3DBlock> _ResourceMaterialMap;
        private Dictionary<string, U3DBlock> _ResourceMotionMap;

        private uint _RightHemiType;

        public uint RightHemisphereType
        {
            get { return _RightHemiType; }
            set { _RightHemiType = value; }
        }

        public Dictionary<string, U3DBlockNode> NodePalette
        {
            get { return _NodePalette; }
        }

        public Dictionary<string, U3DBlockViewNode> ViewNodePalette
        {
            get { return _ViewNodePalette; }
        }

        public Dictionary<string, U3DBlock> ModelResourcePalette
        {
            get { return _ResourceModelMap; }
        }

        public Dictionary<string, U3DBlock> TextureResourcePalette
        {
            get { return _ResourceTextureMap; }
        }

        public Dictionary<string, U3DBlock> LitTextureShaderResourcePalette
        {
            get { return _ResourceLitTextureShaderMap; }
        }

        public Dictionary<string, U3DBlock> MaterialResourcePalette
        {
            get { return _ResourceMaterialMap; }
        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Creates a blank U3D_File with defualt objects
        /// </summary>
        public U3DFile()
        {
            _Header = new U3DBlockHeader();
            _ResourceModelMap = new Dictionary<string, U3DBlock>();
            _ResourceModelMap.Add(string.Empty, U3DBlockCLODMesh.GetDefault(null));
            _ResourceLightMap = new Dictionary<string, U3DBlock>();
            _ResourceLightMap.Add(string.Empty, U3DBlockLightResource.GetDefault(null));
            _ResourceTextureMap = new Dictionary<string, U3DBlock>();
            _ResourceTextureMap.Add(string.Empty, U3DBlockTextureResource.GetDefault(null));
            _ResourceMaterialMap = new Dictionary<string, U3DBlock>();
            _ResourceMaterialMap.Add(string.Empty, U3DBlockMaterialResource.GetDefault(null));
            _ResourceLitTextureShaderMap = new Dictionary<string, U3DBlock>();
            _ResourceLitTextureShaderMap.Add(string.Empty, U3DBlockLitTextureShader.GetDefault(null));
            _ResourceMotionMap = new Dictionary<string, U3DBlock>();
            _ResourceMotionMap.Add(string.Empty, U3DBlockMotionResource.GetDefault(null));
            _NodePalette = new Dictionary<string, U3DBlockNode>();
            _ViewNodePalette = new Dictionary<string, U3DBlockViewNode>();

            RightHemisphereType = 0;
        }

        /// <summary>
        /// Loads the U3D file with the Filename provided
        /// </summary>
        /// <param name="pFileName">the path to a U3D file</param>
        public U3DFile(string pFileName)
        {
            _FileName = pFileName;
            FileStream FS = System.IO.File.Open(_FileName, FileMode.Open, FileAccess.Read, FileShare.Read);

            _Reader = new BinaryReader(FS, UnicodeEncoding.UTF8);
            try
            {
                privLoad();
            }
            finally
            {
                _Reader.Close();
            }
        }

        /// <summary>
        /// Loads the U3D file stream provided
        /// </summary>
        /// <param name="pStream">stream containing a valid U3D file</param>
        public U3DFile(System.IO.Stream pStream, ref bool pLoadCanceled)
        {
            if (pLoadCanceled) { return; }

            // The seeking to read the blocks is too complex for the pdftron stream to work efficiently
            // Therfore we will copy the pdftron stream to our optimized stream for reading
            BBMemoryStream MS = BBMemoryStream.ToBBMemoryStream(pStream);
            try
            {
                _Reader = new BinaryReader(MS, UnicodeEncoding.UTF8);
                privLoad(ref pLoadCanceled);
            }
            finally
            {
                if (_Reader != null)
                {
                    _Reader.Close();
                }
            }
        }
        #endregion
        #region Write
        /// <summary>
        /// Writes this U3D to the Filename provided
        /// </summary>
        /// <param name="pFileName">Filename to write this U3D to</param>
        public void WriteToFile(string pFileName)
        {
            FileStream FS = System.IO.File.Open(pFileName, FileMode.Create, FileAccess.Write, FileShare.Write);
            _Writer = new BinaryWriter(FS, UnicodeEncoding.UTF8);
            try
            {
                privWrite();
            }
            finally
            {
                _Writer.Close();
            }
        }

        /// <summary>
        /// Writes this U3D to the Stream provided
        /// </summary>
        /// <param name="pStream">the output U3D Stream</param>
        public void WriteToStream(System.IO.Stream pStream)
        {
            MemoryStream MS = new MemoryStream();
            _Writer = new BinaryWriter(MS, UnicodeEncoding.UTF8);
            privWrite();
            _Writer.Flush();
            MS.WriteTo(pStream);
            _Writer.Close();
        }

        /// <summary>
        /// Writes the U3D. Uses flags to reduce Model data if necessay.
        /// </summary>
        private void privWrite()
        {
            Logging.TimerStart("U3D Serialize Time");

            _Header.WriteBlock(this);

            // Write ViewNodes
            foreach (string Key in _ViewNodePalette.Keys)
            {
                U3DBlockViewNode V = _ViewNodePalette[Key];
                if (string.IsNullOrEmpty(V.Name))
                {
                    continue;
                }

                U3DBlockModifierChain C = new U3DBlockModifierChain(V.Name);
                System.Collections.Generic.List<U3DBlock> Def = new System.Collections.Generic.List<U3DBlock>();
                Def.Add(V);
                C.U3DModifierDeclarationList = Def;
                C.ComputeDataSize();
                C.WriteBlock(this);
            }

            // Write Nodes
            foreach (string Key in _NodePalette.Keys)
            {
                U3DBlockNode Node = _NodePalette[Key];
                if (string.IsNullOrEmpty(Node.Name))
                {
                    continue;
                }

                U3DBlockModifierChain Chain = new U3DBlockModifierChain(Node.Name);
                List<U3DBlock> def = new List<U3DBlock>();
                def.Add(Node);
                if (Node.ShadingModifier != null)
                {
                    def.Add(Node.ShadingModifier);
                    Chain.U3DModifierDeclarationList = def;
                }
                Chain.U3DModifierDeclarationList = def;
                Chain.ComputeDataSize();
                Chain.WriteBlock(this);
            }

            // Write Lit Texture Shaders
            foreach (string Key in _ResourceLitTextureShaderMap.Keys)
            {
                U3DBlock D = _ResourceLitTextureShaderMap[Key];
                if (string.IsNullOrEmpty(D.Name))
                {
                    continue;
                }
                D.WriteBlock(this);
            }

            // Write Models
            foreach (string Key in _ResourceModelMap.Keys)
            {
                U3DBlock resource = _ResourceModelMap[Key];
                if (string.IsNullOrEmpty(resource.Name))
                {
                    continue;
                }

                U3DBlockModifierChain C = new U3DBlockModifierChain(resource.Name);
                List<U3DBlock> def = new List<U3DBlock>();
                def.Add(resource);
                C.U3DModifierDeclarationList = def;
                C.ComputeDataSize();
                C.WriteBlock(this);

                // CLOD Mesh
                if (resource is U3DBlockCLODMesh)
                {
                    if (((U3DBlockCLODMesh)resource).CLODMeshBaseContinuation != null)
                    {
                        ((U3DBlockCLODMesh)resource).CLODMeshBaseContinuation.WriteBlock(this);
                    }
                }

                // Line Set
                if (resource is U3DBlockLineSet)
                {
                    if (((U3DBlockLineSet)resource).GetContinuations() != null)
                    {
                        List<U3DBlockLineSetContinuation> LSC = ((U3DBlockLineSet)resource).GetContinuations();
                        foreach (U3DBlockLineSetContinuation U in LSC)
                        {
                            U.WriteBlock(this);
                        }
                    }
                }

                // Points
                if (resource is U3DBlockPointSet)
                {
                    if (((U3DBlockPointSet)resource).PointSetContinuation != null)
                    {
                        ((U3DBlockPointSet)resource).PointSetContinuation.WriteBlock(this);
                    }
                }
            }

            //Write Textures
            foreach (string Key in _ResourceTextureMap.Keys)
            {
                U3DBlock Texture = _ResourceTextureMap[Key];
                if (string.IsNullOrEmpty(Texture.Name))
                {
                    continue;
                }

                U3DBlockModifierChain C = new U3DBlockModifierChain(Texture.Name);
                System.Collections.Generic.List<U3DBlock> Def = new System.Collections.Generic.List<U3DBlock>();
                Def.Add(Texture);
                C.U3DModifierDeclarationList = Def;
                C.ComputeDataSize();
                C.WriteBlock(this);
                if (Texture is U3DBlockTextureResource && (Texture as U3DBlockTextureResource).TextureContinuation != null)
                {
                    (Texture as U3DBlockTextureResource).TextureContinuation.WriteBlock(this);
                }
            }

            // Write Lights
            foreach (string Key in _ResourceLightMap.Keys)
            {
                U3DBlock Light = _ResourceLightMap[Key];
                if (string.IsNullOrEmpty(Light.Name))
                {
                    continue;
                }

                Light.WriteBlock(this);
            }

            // Write Materials
            foreach (string Key in _ResourceMaterialMap.Keys)
            {
                U3DBlock Material = _ResourceMaterialMap[Key];
                if (string.IsNullOrEmpty(Material.Name))
                {
                    continue;
                }

                Material.WriteBlock(this);
            }

            //Update header's filesize
            long FileSize = _Writer.BaseStream.Length;

            _Header.FileSize = (ulong)FileSize;
            _Writer.Seek(0, SeekOrigin.Begin);
            _Header.WriteBlock(this);

            Logging.TimerEnd("U3D Serialize Time");
        }
        #endregion
        #region Parse
        /// <summary>
        /// Parses U3d Data From Reader Stream without a cancel flag
        /// </summary>
        private void privLoad()
        {
            bool b = false;
            privLoad(ref b);
        }

        /// <summary>
        /// Parses U3d Data From Reader Stream
        /// </summary>
        private void privLoad(ref bool CancleLoad)
        {
            if (CancleLoad) { return; }
            Logging.TimerStart("U3D Parse Time");
            _NodePalette = new Dictionary<string, U3DBlockNode>();
            U3DBlockNode World = U3DBlockGroupNode.privParse(this);
            _NodePalette.Add(string.Empty, World);
            _NodePalette.Add("PDF3D Scene", World);
            // the "" is the DEFAULT resources that all other resources build on.
            _ResourceModelMap = new Dictionary<string, U3DBlock>();
            _ResourceModelMap.Add(string.Empty, U3DBlockCLODMesh.GetDefault(this));
            _ResourceLightMap = new Dictionary<string, U3DBlock>();
            _ResourceLightMap.Add(string.Empty, U3DBlockLightResource.GetDefault(this));
            _ResourceTextureMap = new Dictionary<string, U3DBlock>();
            _ResourceTextureMap.Add(string.Empty, U3DBlockTextureResource.GetDefault(this));
            _ResourceMaterialMap = new Dictionary<string, U3DBlock>();
            _ResourceMaterialMap.Add(string.Empty, U3DBlockMaterialResource.GetDefault(this));
            _ResourceLitTextureShaderMap = new Dictionary<string, U3DBlock>();
            _ResourceLitTextureShaderMap.Add(string.Empty, U3DBlockLitTextureShader.GetDefault(this));
            _ResourceMotionMap = new Dictionary<string, U3DBlock>();
            _ResourceMotionMap.Add(string.Empty, U3DBlockMotionResource.GetDefault(this));
            _ViewNodePalette = new Dictionary<string, U3DBlockViewNode>();

            if (CancleLoad) { return; }
            _Header = U3DBlock.ParseBlock(this, this) as U3DBlockHeader;
            if (_Header != null)
            {
                //update the length to be the remaining length
                int Length = (int)_Reader.BaseStream.Length - _Header.Size;
                while (Length > 3 && !CancleLoad)
                {
                    U3DBlock NewBlock = U3DBlock.ParseBlock(this, this);
                    if (NewBlock != null)
                    {
                        Length -= NewBlock.Size;
                        privAdd(NewBlock);
                    }
                    else
                    {
                        Logging.Err("U3D", "Parsed Null Block!");
                        #if !BB_API
                        System.Diagnostics.Debug.Assert(false);
                        #endif
                        break;
                    }
                }
            }
            Logging.TimerEnd("U3D Parse Time");
        }

        internal void privAdd(U3DBlock Block)
        {
            if (Block is U3DBlockModifierChain && (Block as U3DBlockModifierChain).Length >= 1)
            {
                U3DBlockModifierChain Chain = Block as U3DBlockModifierChain;
                Block = Chain[0];
                if (Chain.Length > 1)
                {
                    if (Block is U3DBlockNode)
                    {
                        for (int i = 1; i < Chain.Length; i++)
                        {
                            if (Chain[i] != null)
                            { (Block as U3DBlockNode).AddModifier(Chain[i] as U3DBlockModifier); }
                        }
                    }
                    else if (!(Block is U3DBlockLineSet) && !(Block is U3DBlockPointSet))
                    {
                        Logging.DoMessageDebug("First Node not a U3DBlockNode");
                    }
                }
            }
            if (Block is U3DBlockGroupNode)
            {
                _NodePalette[Block.Name] = Block as U3DBlockNode;
                return;
            }
            else if (Block is U3DBlockLightNode)
            {
                _NodePalette[Block.Name] = Block as U3DBlockNode;
                return;
            }
            else if (Block is U3DBlockModelNode)
            {
                _NodePalette[Block.Name] = Block as U3DBlockNode;
                return;
            }
            else if (Block is U3DBlockCLODMesh)
            {
                _ResourceModelMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockLineSet)
            {
                _ResourceModelMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockPointSet)
            {
                _ResourceModelMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockRightHemisphere)
            {
                _ResourceModelMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockLightResource)
            {
                _ResourceLightMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockTextureResource)
            {
                _ResourceTextureMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockMaterialResource)
            {
                _ResourceMaterialMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockLitTextureShader)
            {
                _ResourceLitTextureShaderMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockMotionResource)
            {
                _ResourceMotionMap[Block.Name] = Block;
                return;
            }
            else if (Block is U3DBlockViewNode)
            {
                _ViewNodePalette[Block.Name] = Block as U3DBlockViewNode;
                return;
            }
            else if (Block is U3DBlockViewResource)
            {
                return;
            }
            else if (Block is U3DBlockPriority)
            {
                return;
            }
            else if ((Block is U3DBlockCLODMeshContinuation)
                || (Block is U3DBlockCLODMeshProgressiveContinuation)
                || (Block is U3DBlockTextureContinuation)
                || (Block is U3DBlockLineSetContinuation)
                || (Block is U3DBlockPointSetContinuation))
            {
                // already parsed inline
                return;
            }
            else
            {
                Logging.DoMessageDebug("Unknown Block found!");
            }
        }
        #endregion
        #region Model Access
        /// <summary>
        /// Gets a Block reference from us given a type and key
        /// </summary>
        /// <param name="pResType">the type of resource</param>
        /// <param name="pKey">the name of the resource</param>
        /// <returns>a matching U3D</returns>
        public U3DBlock GetResource(U3DResourceType pResType, string pKey)
        {
            U3DBlock OUT = null;

            switch (pResType)
            {
                case U3DResourceType.Node:
                    U3DBlockNode Node = null;
                    _NodePalette.TryGetValue(pKey, out Node);
                    OUT = Node;
                    break;

                case U3DResourceType.ModelRes:
                    _ResourceModelMap.TryGetValue(pKey, out OUT);
                    break;

                case U3DResourceType.LightRes:
                    _ResourceLightMap.TryGetValue(pKey, out OUT);
                    break;

                case U3DResourceType.TextureRes:
                    _ResourceTextureMap.TryGetValue(pKey, out OUT);
                    break;

                case U3DResourceType.LitTextureRes:
                    _ResourceLitTextureShaderMap.TryGetValue(pKey, out OUT);
                    break;

                case U3DResourceType.MaterialRes:
                    _ResourceMaterialMap.TryGetValue(pKey, out OUT);
                    break;

                case U3DResourceType.MotionRes:
                    _ResourceMotionMap.TryGetValue(pKey, out OUT);
                    break;
            }

            if (OUT is U3DBlockModifierChain)
            {
                Logging.DoMessageDebug("U3DBlockModifierChain in resource");
                OUT = (OUT as U3DBlockModifierChain)[0];
            }

            return OUT;
        }

        /// <summary>
        /// Gets the shader resource with the given name, searching the LitTexture, Material and Texture resources in that order
        /// </summary>
        /// <param name="pShaderResName">Name of the LitTexture, Material, or Texture Resource</param>
        /// <returns>the matching resource, or null</returns>
        public U3DBlock GetShaderResource(string pShaderResName)
        {
            U3DBlock OUT = null;
            //  Get ShaderResources
            if (!_ResourceLitTextureShaderMap.TryGetValue(pShaderResName, out OUT) &&
                !_ResourceMaterialMap.TryGetValue(pShaderResName, out OUT))
            {
                _ResourceTextureMap.TryGetValue(pShaderResName, out OUT);
            }

            return OUT;
        }

        public U3DBlock GetShaderMaterialResource(string pShaderResName)
        {
            U3DBlock OUT = null;
            _ResourceMaterialMap.TryGetValue(pShaderResName, out OUT);

            return OUT;
        }

        public U3DBlock GetShaderTextureResource(string pShaderResName)
        {
            U3DBlock OUT = null;
            _ResourceTextureMap.TryGetValue(pShaderResName, out OUT);

            return OUT;
        }
        #endregion
        #region Reader interface
        /// <summary>
        /// base U3D Reader function to read a byte
        /// </summary>
        /// <returns>the byte read</returns>
        public Byte ReadU8()
        { return _Reader.ReadByte(); }

        /// <summary>
        /// base U3D Reader function to read a U16
        /// </summary>
        /// <returns>the U16 read</returns>
        public UInt16 ReadU16()
        { return _Reader.ReadUInt16(); }

        /// <summary>
        /// base U3D Reader function to read a U32
        /// </summary>
        /// <returns>the U32 read</returns>
        public UInt32 ReadU32()
        { return _Reader.ReadUInt32(); }

        /// <summary>
        /// base U3D Reader function to read a U64
        /// </summary>
        /// <returns>the U64 read</returns>
        public UInt64 ReadU64()
        { return _Reader.ReadUInt64(); }

        /// <summary>
        /// base U3D Reader function to read a I16
        /// </summary>
        /// <returns>the I16 read</returns>
        public Int16 ReadI16()
        { return _Reader.ReadInt16(); }

        /// <summary>
        /// base U3D Reader function to read a I32
        /// </summary>
        /// <returns>the I32 read</returns>
        public Int32 ReadI32()
        { return _Reader.ReadInt32(); }

        /// <summary>
        /// base U3D Reader function to read a I64
        /// </summary>
        /// <returns>the I64 read</returns>
        public Int64 ReadI64()
        { return _Reader.ReadInt64(); }

        /// <summary>
        /// base U3D Reader function to read a F32
        /// </summary>
        /// <returns>the F32 read</returns>
        public Single ReadF32()
        { return _Reader.ReadSingle(); }

        /// <summary>
        /// base U3D Reader function to read a F64
        /// </summary>
        /// <returns>the F64 read</returns>
        public Double ReadF64()
        { return _Reader.ReadDouble(); }


        public byte[] ReadBytes(int pCount)
        {
            Stream BaseStream = _Reader.BaseStream;
            if (pCount > 0 && BaseStream.CanSeek)
            {
                long Remaining = BaseStream.Length - BaseStream.Position;
                if (pCount > Remaining)
                { pCount = (int)Math.Max(0, Remaining); }
            }
            return _Reader.ReadBytes(pCount);
        }

        /// <summary>
        /// Read a length prefixed string from file
        /// Note that string in U3D are not null terminated
        /// http://xml.coverpages.org/u3d2v01-20070604.pdf Section 7.2.1
        /// </summary>
        /// <returns>the read string</returns>
        public string ReadString()
        {
            UInt16 StringLength = ReadU16();
            if (StringLength > 0)
            { 
                // Always set an encoding otherwise it is likely that a default
                // encoder will be used that alters the string in an irrevsible way
                return Encoding.UTF8.GetString(_Reader.ReadBytes(StringLength));
            }
            return string.Empty;
        }

        public string ReadString(out UInt16 pLength)
        {
            pLength = ReadU16();
            if (pLength > 0)
            { return Encoding.UTF8.GetString(_Reader.ReadBytes(pLength)); }
            return string.Empty;
        }

        public void AlignTo4Byte()
        {
            int Alignment = (int)_Reader.BaseStream.Position % 4;
            if (Alignment > 0)
            { _Reader.ReadBytes((4 - Alignment)); }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Gets all view nodes of this U3D
        /// </summary>
        /// <returns>the view nodes</returns>
        public U3DBlockViewNode[] GetViews()
        {
            return new List<U3DBlockViewNode>(_ViewNodePalette.Values).ToArray();
        }

        /// <summary>
        /// Releases all parsed data of this U3D
        /// </summary>
        public void Clear()
        {
            _Reader = null;
            _Header = null;
            if (_ResourceLightMap != null)
            {
                _ResourceLightMap.Clear();
            }
            _ResourceLightMap = null;
            if (_ResourceLitTextureShaderMap != null)
            {
                _ResourceLitTextureShaderMap.Clear();
            }
            _ResourceLitTextureShaderMap = null;
            if (_ResourceMaterialMap != null)
            {
                _ResourceMaterialMap.Clear();
            }
            _ResourceMaterialMap = null;
            if (_ResourceModelMap != null)
            {
                _ResourceModelMap.Clear();
            }
            _ResourceModelMap = null;
            if (_ResourceMotionMap != null)
            {
                _ResourceMotionMap.Clear();
            }
            _ResourceMotionMap = null;
            if (_NodePalette != null)
            {
                _NodePalette.Clear();
            }
            _NodePalette = null;
            if (_ResourceTextureMap != null)
            {
                _ResourceTextureMap.Clear();
            }
            _ResourceTextureMap = null;
            if (_ViewNodePalette != null)
            {
                _ViewNodePalette.Clear();
            }
            _ViewNodePalette = null;
            System.GC.Collect();
        }
        #endregion
        #region Writer interface
        /// <summary>
        /// base U3D Writer function to write a byte
        /// </summary>
        public virtual void WriteU8(Byte u8)
        { _Writer.Write(u8); }

        /// <summary>
        /// base U3D Writer function to write a U16
        /// </summary>
        public virtual void WriteU16(UInt16 u16)
        { _Writer.Write(u16); }

        /// <summary>
        /// base U3D Writer function to write a U32
        /// </summary>
        public virtual void WriteU32(UInt32 u32)
        { _Writer.Write(u32); }

        /// <summary>
        /// base U3D Writer function to write a U64
        /// </summary>
        public virtual void WriteU64(UInt64 u64)
        { _Writer.Write(u64); }

        /// <summary>
        /// base U3D Writer function to write a I16
        /// </summary>
        public virtual void WriteI16(Int16 i16)
        { _Writer.Write(i16); }

        /// <summary>
        /// base U3D Writer function to write a I32
        /// </summary>
        public virtual void WriteI32(Int32 i32)
        { _Writer.Write(i32); }

        /// <summary>
        /// base U3D Writer function to write a I64
        /// </summary>
        public virtual void WriteI64(Int64 i64)
        { _Writer.Write(i64); }

        /// <summary>
        /// base U3D Writer function to write a F32
        /// </summary>
        public virtual void WriteF32(Single f32)
        { _Writer.Write(f32); }

        /// <summary>
        /// base U3D Writer function to write a F64
        /// </summary>
        public virtual void WriteF64(Double f64)
        { _Writer.Write(f64); }

        public virtual void WriteBytes(byte[] byteArray)
        { _Writer.Write(byteArray); }

        /// <summary>
        /// Write a length prefixed string to file
        /// </summary>
        /// <param name="inputString">the string to write</param>
        public virtual void WriteString(string inputString)
        {
            UInt16 StringLength = 0;
            byte[] StringBytes = null;
            if (!string.IsNullOrEmpty(inputString))
            {
                StringBytes = Encoding.UTF8.GetBytes(inputString);
                StringLength = (UInt16)StringBytes.Length;
            }
            WriteU16(StringLength);
            if (StringLength > 0)
            { _Writer.Write(StringBytes); }
        }

        public virtual void WriteAlignTo4Byte()
        {
            int Alignment = (int)_Writer.BaseStream.Position % 4;
            if (Alignment > 0)
            {
                byte[] Padding = new byte[4 - Alignment];
                _Writer.Write(Padding);
            }
        }
        #endregion
    }
}
