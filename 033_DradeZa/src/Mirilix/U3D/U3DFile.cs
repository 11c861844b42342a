/*
 * Reads a U3D byte stream into palettes of blocks keyed by block name, and writes those palettes
 * back out as a U3D stream. Parsing creates fresh palettes and reads the header block. It then
 * keeps calling U3DBlock.ParseBlock with this object as the reader until the header's byte budget
 * is spent, and SortBlock files each block under its Name by type. Writing emits the header, then
 * view nodes and nodes wrapped in modifier chains, then resources, and finally seeks back to
 * rewrite the header with the real length. Blocks read and write themselves by calling back into
 * the Read* and Write* methods here, so _reader or _writer must be open while that runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Mirilix.Utilities.IO;
using SlimDX;
using DradeZa.Util;
using Mirilix.Framework;
using Mirilix.U3D.Blocks.U3DExtTypes;

namespace Mirilix.U3D
{
    using Blocks;
    /// <summary>
    /// Each palette maps a block name to its block, and the empty-string key of every resource
    /// palette holds a default block. Assigning by indexer means a later block with the same name
    /// replaces an earlier one instead of throwing.
    /// </summary>
    public class U3DFile : IU3DReader, IU3DWriter
    {
        private string _filename = null;

        /// <summary>
        /// _reader is set only while a constructor parses, and _writer only by WriteToFile and
        /// WriteToStream. Each Read* or Write* method fails if its stream has not been set.
        /// </summary>
        private BinaryReader _reader = null;
        private BinaryWriter _writer = null;

        private U3DBlockHeader _fileHeader = null;      // File Header

        private Dictionary<string, U3DBlockNode> _nodeBlocks = null;
        private Dictionary<string, U3DBlockViewNode> _viewNodeBlocks = null;
        private Dictionary<string, U3DBlock> _modelRes = null;
        private Dictionary<string, U3DBlock> _lightRes = null;
        private Dictionary<string, U3DBlock> _textureRes = null;
        private Dictionary<string, U3DBlock> _litShaderRes = null;
        private Dictionary<string, U3DBlock> _materialRes = null;
        private Dictionary<string, U3DBlock> _motionRes = null;

        #region Public Properties

        public Dictionary<string, U3DBlockNode> NodePalette
        {
            get { return _nodeBlocks; }                        
        }

        public Dictionary<string, U3DBlockViewNode> ViewNodePalette
        {
            get { return _viewNodeBlocks; }
        }

        public Dictionary<string, U3DBlock> ModelResourcePalette
        {
            get { return _modelRes; }
        }

        public Dictionary<string, U3DBlock> LitTextureShaderResourcePalette
        {
            get { return _litShaderRes; }                        
        }

        public Dictionary<string, U3DBlock> MaterialResourcePalette
        {
            get { return _materialRes; }                        
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Builds empty palettes for a file that will be written rather than read. Each resource
        /// palette gets its default under the empty key from GetDefault(null). The node palette
        /// gets no entry, so BuildScene on such an instance finds no root and returns null.
        /// </summary>
        public U3DFile()
        {
            _fileHeader = new U3DBlockHeader();

            _modelRes = new Dictionary<string, U3DBlock>();
            _modelRes.Add(string.Empty, U3DBlockCLODMesh.GetDefault(null));

            _lightRes = new Dictionary<string, U3DBlock>();
            _lightRes.Add(string.Empty, U3DBlockLightResource.GetDefault(null));

            _textureRes = new Dictionary<string, U3DBlock>();
            _textureRes.Add(string.Empty, U3DBlockTextureResource.GetDefault(null));

            _materialRes = new Dictionary<string, U3DBlock>();
            _materialRes.Add(string.Empty, U3DBlockMaterialResource.GetDefault(null));

            _litShaderRes = new Dictionary<string, U3DBlock>();
            _litShaderRes.Add(string.Empty, U3DBlockLitTextureShader.GetDefault(null));

            _motionRes = new Dictionary<string, U3DBlock>();
            _motionRes.Add(string.Empty, U3DBlockMotionResource.GetDefault(null));
            _nodeBlocks = new Dictionary<string, U3DBlockNode>();
            
            _viewNodeBlocks = new Dictionary<string, U3DBlockViewNode>();
        }

        public U3DFile(string pFileName)
        {
            _filename = pFileName;

            // The file is opened read-only while still sharing reads. If Parse throws, the finally
            // block still closes the reader, and with it the file stream, before the exception
            // propagates.
            FileStream lfileStream = File.Open(_filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            _reader = new BinaryReader(lfileStream, UnicodeEncoding.UTF8);

            try
            {
                this.Parse();
            }
            finally
            {
                _reader.Close();
            }
        }

        public U3DFile(Stream pStream, ref bool pLoadCanceled)
        {
            // If the load is already cancelled, nothing is created and every palette stays null,
            // so the palette properties return null.
            if (pLoadCanceled) return;

            BBMemoryStream lStream = BBMemoryStream.ToBBMemoryStream(pStream);

            try
            {
                _reader = new BinaryReader(lStream, UnicodeEncoding.UTF8);

                this.Parse(ref pLoadCanceled);

            }
            finally
            {
                // The null check covers the case where the BinaryReader constructor threw before
                // _reader was assigned.
                if (_reader != null)
                    _reader.Close();
            }
        }
        #endregion

        #region Public Methods
        public void WriteToFile(string pFileName)
        {
            // FileMode.Create truncates an existing file. Closing the writer in finally also
            // closes the file stream, even if Write throws.
            FileStream lfileStream = File.Open(pFileName, FileMode.Create, FileAccess.Write, FileShare.Write);
            _writer = new BinaryWriter(lfileStream, UnicodeEncoding.UTF8);
            try
            {
                this.Write();
            }
            finally
            {
                _writer.Close();
            }
        }

        public void WriteToStream(Stream pStream)
        {
            // Write seeks back to offset 0 to rewrite the header, so output goes to a seekable
            // MemoryStream first. That lets pStream itself be a forward-only stream.
            MemoryStream lStream = new MemoryStream();
            _writer = new BinaryWriter(lStream, UnicodeEncoding.UTF8);
            this.Write();
            // Flush pushes any bytes the writer still buffers into lStream before WriteTo copies
            // the whole buffer. Closing the writer afterwards closes only lStream, not pStream.
            _writer.Flush();
            lStream.WriteTo(pStream);
            _writer.Close();
        }
        #endregion

        #region Private Methods
        private void Write()
        {
            PDFUtil.Report.TimerStart("U3D Serialize Time");

            // This first header is written before the file size is known. It reserves the space
            // that the rewrite at the end overwrites.
            _fileHeader.WriteBlock(this);
            foreach (string lView in _viewNodeBlocks.Keys)
            {
                U3DBlockViewNode lViewNode = _viewNodeBlocks[lView];
                // Blocks with a null or empty Name are skipped here and in every loop below.
                if (!string.IsNullOrEmpty(lViewNode.Name))
                {
                    // Each view node is written inside its own modifier chain named after the
                    // node, with the node as the only declaration. ComputeDataSize must run before
                    // WriteBlock so that the chain's size reflects its contents.
                    U3DBlockModifierChain lViewModifierChain = new U3DBlockModifierChain(lViewNode.Name);
                    List<U3DBlock> lViews = new List<U3DBlock>();
                    lViews.Add(lViewNode);

                    lViewModifierChain.U3DModifierDeclarationList = lViews;

                    lViewModifierChain.ComputeDataSize();
                    lViewModifierChain.WriteBlock(this);
                }
            }
            
            foreach (string lModelK in _nodeBlocks.Keys)
            {
                U3DBlockNode lModelNode = _nodeBlocks[lModelK];
                if (!string.IsNullOrEmpty(lModelNode.Name))
                {
                    U3DBlockModifierChain lModelModifierChain = new U3DBlockModifierChain(lModelNode.Name);
                    List<U3DBlock> lModels = new List<U3DBlock>();
                    lModels.Add(lModelNode);
                    // When a shading modifier exists, it follows the node in the same chain, which
                    // is the layout SortBlock attaches back onto the node when parsing.
                    if (lModelNode.ShadingModifier != null)
                    {
                        lModels.Add(lModelNode.ShadingModifier);
                        lModelModifierChain.U3DModifierDeclarationList = lModels;
                    }

                    lModelModifierChain.U3DModifierDeclarationList = lModels;

                    lModelModifierChain.ComputeDataSize();
                    lModelModifierChain.WriteBlock(this);
                }
            }

            foreach (string lShaderk in _litShaderRes.Keys)
            {
                U3DBlock lLitShader = _litShaderRes[lShaderk];
                if (!string.IsNullOrEmpty(lLitShader.Name))
                {
                    lLitShader.WriteBlock(this);
                }
            }

            foreach (string lModelResK in _modelRes.Keys)
            {
                U3DBlock lModelRes = _modelRes[lModelResK];
                if (!string.IsNullOrEmpty(lModelRes.Name))
                {
                    // Each model resource is wrapped in a chain the same way. Its continuation
                    // blocks are written right after that chain as separate top-level blocks, the
                    // CLOD base continuation first or the line-set continuations in list order.
                    U3DBlockModifierChain lLinesetModifier = new U3DBlockModifierChain(lModelRes.Name);
                    List<U3DBlock> lLineSets = new List<U3DBlock>();
                    lLineSets.Add(lModelRes);
                    lLinesetModifier.U3DModifierDeclarationList = lLineSets;

                    lLinesetModifier.ComputeDataSize();
                    lLinesetModifier.WriteBlock(this);

                    // write the resource continuations
                    if (lModelRes is U3DBlockCLODMesh)
                    {
                        if (((U3DBlockCLODMesh)(lModelRes)).CLODMeshBaseContinuation != null)
                            ((U3DBlockCLODMesh)(lModelRes)).CLODMeshBaseContinuation.WriteBlock(this);
                    }

                    if (lModelRes is U3DBlockLineSet)
                    {
                        if (((U3DBlockLineSet)(lModelRes)).GetContinuations() != null)
                        {
                            List<U3DBlockLineSetContinuation> _LineSetCont = ((U3DBlockLineSet)(lModelRes)).GetContinuations();
                            if (_LineSetCont != null)
                                foreach (U3DBlockLineSetContinuation lLineSetC in _LineSetCont)
                                {
                                    lLineSetC.WriteBlock(this);
                                }
                        }
                    }
                }
            }

            foreach (string lTextureK in _textureRes.Keys)
            {
                U3DBlock lTexture = _textureRes[lTextureK];
                if (!string.IsNullOrEmpty(lTexture.Name))
                {
                    lTexture.WriteBlock(this);
                }
            }
            
            foreach (string lLightResK in _lightRes.Keys)
            {
                U3DBlock lLightRes = _lightRes[lLightResK];
                if (!string.IsNullOrEmpty(lLightRes.Name))
                {                   
                    lLightRes.WriteBlock(this);
                }
            }

            foreach (string lMaterialk in _materialRes.Keys)
            {
                U3DBlock lMaterial = _materialRes[lMaterialk];
                if (!string.IsNullOrEmpty(lMaterial.Name))
                {
                    lMaterial.WriteBlock(this);

                }
            }


            //update the header
            long fileLength = _writer.BaseStream.Length;
            // By now the stream length is the total byte count of every block written. The header
            // is rewritten at offset 0 with that size, overwriting the first copy in place, so
            // both writes must take the same number of bytes.
            _fileHeader.FileSize = (ulong)fileLength;
            _writer.Seek(0, SeekOrigin.Begin);
            _fileHeader.WriteBlock(this);
            PDFUtil.Report.TimerEnd("U3D Serialize Time");
        }

        private void Parse()
        {
            // The local flag is never set, so this overload always parses to the end of the data.
            bool lLoadCanceled = false;
            Parse(ref lLoadCanceled);
        }

        private void Parse(ref bool pLoadCanceled)
        {
            if (pLoadCanceled) return;
            
            PDFUtil.Report.TimerStart("U3D Parse Time");

            _nodeBlocks = new Dictionary<string, U3DBlockNode>();
            // A single dummy group node is registered under both the empty key and "PDF3D Scene".
            // A parsed block named "PDF3D Scene" replaces the second entry only. BuildScene uses
            // the empty-key entry as root unless it has no children.
            U3DBlockNode dummyRoot = U3DBlockGroupNode.GetDefault(this);
            _nodeBlocks.Add(string.Empty, dummyRoot);
            _nodeBlocks.Add("PDF3D Scene", dummyRoot);

            _modelRes = new Dictionary<string, U3DBlock>();
            // Defaults are built with GetDefault(this) here, whereas the parameterless constructor
            // passes null.
            _modelRes.Add(string.Empty, U3DBlockCLODMesh.GetDefault(this));

            _lightRes = new Dictionary<string, U3DBlock>();
            _lightRes.Add(string.Empty, U3DBlockLightResource.GetDefault(this));

            _textureRes = new Dictionary<string, U3DBlock>();
            _textureRes.Add(string.Empty, U3DBlockTextureResource.GetDefault(this));
            
            _materialRes = new Dictionary<string, U3DBlock>();
            _materialRes.Add(string.Empty, U3DBlockMaterialResource.GetDefault(this));


            _litShaderRes = new Dictionary<string, U3DBlock>();
            _litShaderRes.Add(string.Empty, U3DBlockLitTextureShader.GetDefault(this));


            _motionRes = new Dictionary<string, U3DBlock>();
            _motionRes.Add(string.Empty, U3DBlockMotionResource.GetDefault(this));

            _viewNodeBlocks = new Dictionary<string, U3DBlockViewNode>();

            if (pLoadCanceled) return;

            // The first block is expected to be the header. If ParseBlock returns anything else,
            // the cast yields null and no further blocks are read.
            _fileHeader = U3DBlock.ParseBlock(this, this) as U3DBlockHeader;

            if (_fileHeader != null)
            {
                int vBytesLeft = 0;

                // Trust the header's file size unless it is far smaller than the actual stream;
                // otherwise read up to the actual end of the stream.
                if (_fileHeader.FileSize * 10UL > (ulong) _reader.BaseStream.Length)
                {
                    vBytesLeft = (int) _fileHeader.FileSize - _fileHeader.Size;
                }
                else
                {
                    vBytesLeft = (int) _reader.BaseStream.Length - _fileHeader.Size;
                }

                // Each parsed block's Size is subtracted from the budget. The loop ends once the
                // budget reaches zero or below, when the load is cancelled, or when a block fails
                // to parse.
                while (vBytesLeft > 0 && !pLoadCanceled)
                {
                    U3DBlock lBlock = U3DBlock.ParseBlock(this, this);
                    if (lBlock != null)
                    {
                        vBytesLeft -= lBlock.Size;
                        this.SortBlock(lBlock);
                    }
                    else
                    {
                        // Blocks already sorted before the failure stay in their palettes.
                        PDFUtil.Report.Err("U3D", "Parsed Null Block!");
                        break;
                    }
                }
            }

            PDFUtil.Report.TimerEnd("U3D Parse Time");
        }

        internal void SortBlock(U3DBlock lBlock)
        {
            // A chain with at least one entry is replaced by its first declaration. When that
            // first entry is a node, the remaining non-null entries are attached to it as
            // modifiers, which is how a node comes to carry its shading modifier. A chain with no
            // entries is tested against the type list below as it stands.
            if (lBlock is U3DBlockModifierChain && ((lBlock as U3DBlockModifierChain).Length >= 1))
            {
                U3DBlockModifierChain lvchain = lBlock as U3DBlockModifierChain;
                lBlock = lvchain[0];

                if (lvchain.Length > 1)
                {
                    if (lBlock is U3DBlockNode)
                    {
                        for (int i = 1; i < lvchain.Length; i++)
                        {
                            if (lvchain[i] != null)
                                (lBlock as U3DBlockNode).AttachModifier(lvchain[i] as U3DBlockModifier);
                        }
                    }
                    else if (lBlock is U3DBlockLineSet)
                    {

                    }
                    else
                    {
                        Redline.DoMessageDebug("First Node not a U3DBlockNode");
                    }                    
                }
            }
            // Group, light and model nodes go to the node palette, and CLOD meshes, line sets and
            // point sets go to the model palette. View resources, priority blocks and
            // continuations are recognised but not stored anywhere.
            if (lBlock is U3DBlockGroupNode)
            {
                _nodeBlocks[lBlock.Name] = lBlock as U3DBlockNode;
            }
            else if (lBlock is U3DBlockLightNode)
            {
                _nodeBlocks[lBlock.Name] = lBlock as U3DBlockNode;
            }
            else if (lBlock is U3DBlockModelNode)
            {
                _nodeBlocks[lBlock.Name] = lBlock as U3DBlockNode;
            }
            else if (lBlock is U3DBlockCLODMesh)
            {
                _modelRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockLineSet)
            {
                _modelRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockPointSet)
            {
                _modelRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockLightResource)
            {
                _lightRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockTextureResource)
            {
                _textureRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockMaterialResource)
            {
                _materialRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockLitTextureShader)
            {
                _litShaderRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockMotionResource)
            {
                _motionRes[lBlock.Name] = lBlock;
            }
            else if (lBlock is U3DBlockViewNode)
            {
                _viewNodeBlocks[lBlock.Name] = lBlock as U3DBlockViewNode;
            }
            else if (lBlock is U3DBlockViewResource)
            {
            }
            else if (lBlock is U3DBlockPriority)
            {
            }

            //Continuations
            else if (lBlock is U3DBlockCLODMeshContinuation)
            {
            }
            else if (lBlock is U3DBlockCLODMeshProgressiveContinuation)
            {
            }
            else if (lBlock is U3DBlockTextureContinuation)
            {
            }
            else if (lBlock is U3DBlockLineSetContinuation)
            {}
            else if (lBlock is U3DBlockPointSetContinuation)
            {
            }
            else
            {
                Redline.DoMessageDebug("Unknown Block found!");
            }
        }

        #endregion

        #region Resource Methods

        /// <summary>
        /// Gets a named resource from the appropriate resource library within the U3D file.
        /// </summary>
        /// <param name="pResType">Type of resource to search for (i.e. ModelRes, TextureRes, etc.)</param>
        /// <param name="pKey">Name of the resource to get.</param>
        /// <returns></returns>
        public U3DBlock GetResource(U3DResourceType pResType, string pKey)
        {
            U3DBlock lBlock = null;

            // A missing key, or a resource type with no case here, leaves lBlock null. A null pKey
            // makes TryGetValue throw ArgumentNullException.
            switch (pResType)
            {
                case U3DResourceType.Node:
                    U3DBlockNode vNodeBlock = null;
                    _nodeBlocks.TryGetValue(pKey, out vNodeBlock);
                    lBlock = (U3DBlockNode) vNodeBlock;
                    break;
                case U3DResourceType.ModelRes:
                    _modelRes.TryGetValue(pKey, out lBlock);
                    break;
                case U3DResourceType.LightRes:
                    _lightRes.TryGetValue(pKey, out lBlock);
                    break;
                case U3DResourceType.TextureRes:
                    _textureRes.TryGetValue(pKey, out lBlock);
                    break;
                case U3DResourceType.LitTextureRes:
                    _litShaderRes.TryGetValue(pKey, out lBlock);
                    break;
                case U3DResourceType.MaterialRes:
                    _materialRes.TryGetValue(pKey, out lBlock);
                    break;
                case U3DResourceType.MotionRes:
                    _motionRes.TryGetValue(pKey, out lBlock);
                    break;
            }

            // If a modifier chain was stored as a resource, its first declaration is returned
            // instead.
            if (lBlock is U3DBlockModifierChain)
            {
                Redline.DoMessageDebug("U3DBlockModifierChain in resource");
                lBlock = ((U3DBlockModifierChain) lBlock)[0];
            }
           
            return lBlock;
        }

        /// <summary>
        /// Gets a lit texture shader, material or texture resource block by name.
        /// </summary>
        /// <param name="pKey">Name of shader resource to get.</param>
        /// <returns></returns>
        internal U3DBlock GetShaderResource(string pKey)
        {
            U3DBlock lBlock = null;
            // Palettes are searched in the order lit texture shader, then material, then texture.
            // A name present in more than one resolves to the earliest, and the empty key always
            // returns the lit shader default while the palettes hold their defaults.
            if (_litShaderRes.TryGetValue(pKey, out lBlock))
            {
            }
            else if (_materialRes.TryGetValue(pKey, out lBlock))
            {
            }
            else
                _textureRes.TryGetValue(pKey, out lBlock);

            return lBlock;
        }

        /// <summary>
        /// Gets a material resource block by name.
        /// </summary>
        /// <param name="pKey">Name of material resource to get.</param>
        /// <returns></returns>
        internal U3DBlock GetMaterialResource(string pKey){            
                U3DBlock vBlock=null;
                // Returns null when no material has that name. GetTextureResource below works the
                // same way on the texture palette.
                _materialRes.TryGetValue(pKey, out vBlock);
                return vBlock;            
        }

        /// <summary>
        /// Gets a texture resource block by name.
        /// </summary>
        /// <param name="pKey">Name of texture resource to get.</param>
        /// <returns></returns>
        internal U3DBlock GetTextureResource(string pKey){
            U3DBlock vBlock = null;
            _textureRes.TryGetValue(pKey, out vBlock);
            return vBlock;           
        }
        #endregion

        #region Reader Overrides
        /// <summary>
        /// Each Read* method passes straight through to BinaryReader, which reads little-endian and
        /// throws EndOfStreamException when the stream ends mid-value.
        /// </summary>
        public byte ReadU8()
        {
            return _reader.ReadByte();
        }

        public ushort ReadU16()
        {
            return _reader.ReadUInt16();
        }

        public uint ReadU32()
        {
            return _reader.ReadUInt32();
        }

        public ulong ReadU64()
        {
            return _reader.ReadUInt64();
        }

        public short ReadI16()
        {
            return _reader.ReadInt16();
        }

        public int ReadI32()
        {
            return _reader.ReadInt32();
        }

        public long ReadI64()
        {
            return _reader.ReadInt64();
        }

        public float ReadF32()
        {
            return _reader.ReadSingle();
        }

        public double ReadF64()
        {
            return _reader.ReadDouble();
        }

        /// <summary>
        /// At the end of the stream, BinaryReader.ReadBytes returns fewer than pCount bytes instead
        /// of throwing.
        /// </summary>
        public byte[] ReadBytes(int pCount)
        {
            return _reader.ReadBytes(pCount);
        }

        /// <summary>
        /// Strings are stored as a 16-bit little-endian byte count followed by that many UTF-8
        /// bytes, with no terminator. For example, "abc" is stored as 03 00 then three bytes. A
        /// count of 0 yields the empty string.
        /// </summary>
        public string ReadString()
        {
            ushort vCount = ReadU16();
            if (vCount > 0)
                return Encoding.UTF8.GetString(_reader.ReadBytes(vCount));
            else
                return string.Empty;
        }

        public String ReadString(out ushort pLength)
        {
            // pLength receives the UTF-8 byte count read from the stream, which can differ from
            // the character count of the returned string.
            pLength = ReadU16();
            if (pLength > 0)
                return Encoding.UTF8.GetString(_reader.ReadBytes(pLength));
            else
                return string.Empty;
        }

        public void AlignTo4Byte()
        {
            // Alignment is measured from the start of the stream. At position 6, 6 % 4 = 2, so 2
            // bytes are skipped to reach 8. At position 8 nothing is skipped.
            int vByteUnalligned = (int)_reader.BaseStream.Position % 4;
            if(vByteUnalligned > 0)
                _reader.ReadBytes(4 - vByteUnalligned);
        }


        #endregion

        #region Factory Methods

        internal DradeZa.PDFGraphics3D.APart3D BuildScene(SlimDX.Direct3D9.Device pParentDevice, DradeZa.Annotations.Annotation3D pParentAnnot, ref bool pLoadCanceled)
        {
            PDFUtil.Report.TimerStart("U3D Build Time");

            // Every node's child list is reset before the parent links are rebuilt below, so the
            // links come only from this pass.
            foreach (U3DBlockNode lNode in _nodeBlocks.Values)
            {
                lNode.ResetChildren();
            }

            U3DBlockNode lCurrNode = null;
            foreach (U3DBlockNode lNode in _nodeBlocks.Values)
            {
                if (lNode != null)
                {
                    // Each node is added as a child of every parent it names that exists in the
                    // node palette. Parent names with no matching palette entry are ignored.
                    foreach (U3DParentNode lpNode in lNode.ParentNodes)
                    {
                        if (lpNode != null)
                        {
                            if (_nodeBlocks.TryGetValue(lpNode.Name, out lCurrNode))
                            {
                                lCurrNode.AddChildNode(lNode);
                            }
                        }
                    }
                }
            }
            
            U3DBlockNode lRootNode = null;
            // A palette built by the parameterless constructor has no empty-key node, so this
            // lookup fails and the method returns null.
            if (_nodeBlocks.TryGetValue(string.Empty, out lRootNode))
            {
                // If the empty-key root has no children, the "PDF3D Scene" entry is used instead.
                // TryGetValue sets lRootNode to null when that key is missing, and the null check
                // below handles that.
                if (lRootNode.ChildernCount() == 0)
                    _nodeBlocks.TryGetValue("PDF3D Scene", out lRootNode);
                if (lRootNode != null)
                {
                    DradeZa.PDFGraphics3D.APart3D su3d = lRootNode.BuildParts(pParentDevice, pParentAnnot, string.Empty, Matrix.Identity);
                    PDFUtil.Report.TimerEnd("U3D Build Time");
                    return su3d;
                }
            }            
            // The build timer is ended on the no-root path as well as after a successful build.
            PDFUtil.Report.TimerEnd("U3D Build Time");
            return null;
        }
        #endregion

        #region Oblimotion



        internal Matrix GetSceneMatrix(string pKey)
        {
            // Only the last backslash-separated part of pKey is used as the view name, so
            // "A\B\Cam" looks up "Cam". An unknown name or a view node with no parents throws
            // inside the try block. The error is reported and the identity matrix is returned.
            string[] lViewElements = pKey.Split('\\');
            int lViewElement = 1;
            if (lViewElements != null && lViewElements.Length > 0)
            {
                try
                {
                    U3DBlockViewNode lviewnode = _viewNodeBlocks[lViewElements[lViewElements.Length - lViewElement]];
                    if (lviewnode != null)
                    {
                        return lviewnode.ParentNodes[0].Matrix;
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
            }

            return Matrix.Identity;
        }

        internal U3DBlockViewNode[] GetViews()
        {
            // Returns a snapshot in dictionary enumeration order, so later changes to the palette
            // do not show up in the array.
            return new List<U3DBlockViewNode>(this._viewNodeBlocks.Values).ToArray();
        }



        #endregion

        #region Memory management
        /// <summary>
        /// Drops the reader reference without closing it, then clears and nulls all eight palettes.
        /// After this call the palette properties return null, and any method that touches a
        /// palette throws. GC.Collect then forces an immediate collection.
        /// </summary>
        internal void Free()
        {
            _reader = null;
            _fileHeader = null;

            if (_lightRes != null)
                _lightRes.Clear();
            _lightRes = null;

            if (_litShaderRes != null)
                _litShaderRes.Clear();
            _litShaderRes = null;

            if (_materialRes != null)
                _materialRes.Clear();
            _materialRes = null;

            if (_modelRes != null)
                _modelRes.Clear();
            _modelRes = null;

            if (_motionRes != null)
                _motionRes.Clear();
            _motionRes = null;

            if (_nodeBlocks != null)
                _nodeBlocks.Clear();
            _nodeBlocks = null;

            if (_textureRes != null)
                _textureRes.Clear();
            _textureRes = null;

            if (_viewNodeBlocks != null)
                _viewNodeBlocks.Clear();
            _viewNodeBlocks = null;

            GC.Collect();
        }
        #endregion

        #region Writer Overrides
        /// <summary>
        /// The Write* methods are virtual so a subclass can redirect output. The base versions
        /// write little-endian through _writer, which only WriteToFile and WriteToStream set.
        /// </summary>
        public virtual void WriteU8(byte u8)
        {
            _writer.Write(u8);
        }

        public virtual void WriteU16(ushort u16)
        {            
            _writer.Write(u16);
        }

        public virtual void WriteU32(uint u32)
        {
            _writer.Write(u32);
        }

        public virtual void WriteU64(ulong u64)
        {
            _writer.Write(u64);
        }

        public virtual void WriteI16(short i16)
        {
            _writer.Write(i16);
        }

        public virtual void WriteI32(int i32)
        {
            _writer.Write(i32);
        }

        public virtual void WriteI64(long i64)
        {
            _writer.Write(i64);
        }

        public virtual void WriteF32(float f32)
        {
            _writer.Write(f32);
        }

        public virtual void WriteF64(double f64)
        {
            _writer.Write(f64);
        }

        /// <summary>
        /// Writes the raw bytes only, with no length prefix, so the reader must already know the
        /// count.
        /// </summary>
        public virtual void WriteBytes(byte[] byteArray)
        {
            _writer.Write(byteArray);
        }

        public virtual void WriteString(string inputString)
        {
            //Write 16Bit count
            ushort length = 0;
            byte[] bytes = null;
            // Null and empty strings both produce a count of 0 with no bytes after it, and
            // ReadString turns that back into string.Empty. The count is the UTF-8 byte length, so
            // "abc" writes 3 followed by three bytes.
            if (!string.IsNullOrEmpty(inputString))
            {
                bytes = Encoding.UTF8.GetBytes(inputString);
                length = (ushort)bytes.Length;
            }
            WriteU16(length);
            //write the UTF-8 bytes
            if (length > 0)
            {
                _writer.Write(bytes);
            }

        }

        public virtual void WriteAlignTo4Byte()
        {
            // This mirrors AlignTo4Byte with zero padding. At position 5, 5 % 4 = 1, so 3 zero
            // bytes are written to reach 8.
            int vByteUnalligned = (int)_writer.BaseStream.Position % 4;
            if (vByteUnalligned > 0)
            {
                byte[] vBytes = new byte[4 - vByteUnalligned];
                _writer.Write(vBytes);
            }
        }
        #endregion
    }
}
