/*
 * Reads a U3D binary stream into per-kind dictionaries of blocks keyed by name, writes those
 * dictionaries back out as blocks, patches a parsed stream using recorded block changes, and
 * converts the dictionaries to and from JSON. Parsing walks the stream block by block, registering
 * each block's start offset in a skeleton and routing the block through AddBlock into a palette.
 * This object is passed as the reader to block parsing and as the writer to WriteBlock, so block
 * classes read and write every primitive value through it. Serialization writes a placeholder
 * header, then the palettes in a fixed order wrapped in modifier chains, then rewrites the header
 * with the final length. ApplyChanges uses the skeleton to copy untouched blocks byte for byte and
 * to re-serialize only changed or new ones. The reader and writer live in shared fields, so only
 * one read or write pass may run at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Implements both reader and writer interfaces over its own BinaryReader and BinaryWriter
    /// fields, so each block's parse and write code calls back into this object for every primitive
    /// value.
    /// </summary>
    public class U3DFile: IU3DReader, IU3DWriter
    {
        /// <summary>
        /// Opens output files in WriteToFile; it is set only by the constructors that chain to the
        /// factory-only constructor.
        /// </summary>
        private readonly IFileSourceFactory _fileSourceFactory;
        /// <summary>
        /// Second key under which Parse stores the default group node, alongside the empty key;
        /// both keys share one node instance until a parsed block with this name replaces it.
        /// </summary>
        private const String KEY_PDF3D_SCENE = "PDF3D Scene";
        private String m_sFileName;
        private BinaryReader m_oBinaryReader;
        private BinaryWriter m_oBinaryWriter; 
        /// <summary>
        /// Null until first read or set; the getter then allocates a value once through
        /// GetNewObjectBlockType and keeps returning it.
        /// </summary>
        private uint? _rightHemisphereType;
        /// <summary>
        /// Counter behind GetNewObjectBlockType; each allocation increments it, and nothing resets
        /// it for the life of the instance.
        /// </summary>
        private uint m_iNewObjectTypeCount;
        private U3DBlockHeader m_oBlockHeader;
        private Dictionary<String, U3DBlockNode> m_oNodePalette;
        private Dictionary<String, U3DBlockViewNode> m_oViewNodePalette;
        private Dictionary<String, U3DBlock> m_oModelResourcePalette;
        private Dictionary<String, U3DBlock> m_oLightResourcePalette;
        private Dictionary<String, U3DBlock> m_oTextureResourcePalette;
        private Dictionary<String, U3DBlock> m_oLitTextureShaderResourcePalette;
        private Dictionary<String, U3DBlock> m_oMaterialResourcePalette;
        private Dictionary<String, U3DBlock> m_oMotionResourcePalette;
        /// <summary>
        /// Reset at the start of each Serialize so that only the first right-hemisphere model
        /// written in a pass carries a new object type declaration.
        /// </summary>
        private bool _rightHemsisphereTypeBlockWritten = false;
        /// <summary>
        /// Example: on a new instance with no value set, the first read allocates 256 and later
        /// reads keep returning 256; a setter call or the skeleton constructor replaces it without
        /// touching the counter.
        /// </summary>
        public uint RightHemisphereType {
            get {
                if (_rightHemisphereType == null) {
                    _rightHemisphereType = GetNewObjectBlockType();
                }
                return _rightHemisphereType.Value;
            }
            set {
                _rightHemisphereType = value;
            }
        }
        /// <summary>
        /// These properties return the live dictionaries, so entries callers add or remove are what
        /// Serialize, ToJSON and the lookups see; the motion palette has no such property.
        /// </summary>
        public Dictionary<String, U3DBlockNode> NodePalette { get { return m_oNodePalette; } }
        public Dictionary<String, U3DBlockViewNode> ViewNodePalette { get { return m_oViewNodePalette; } }
        public Dictionary<String, U3DBlock> ModelResourcePalette { get { return m_oModelResourcePalette; } }
        public Dictionary<String, U3DBlock> LightResourcePalette { get { return m_oLightResourcePalette; } }
        public Dictionary<String, U3DBlock> TextureResourcePalette { get { return m_oTextureResourcePalette; } }
        public Dictionary<String, U3DBlock> LitTextureShaderResourcePalette { get { return m_oLitTextureShaderResourcePalette; } }
        public Dictionary<String, U3DBlock> MaterialResourcePalette { get { return m_oMaterialResourcePalette; } }

        /// <summary>
        /// The chained constructor first installs a header built with a null scaling factor; this
        /// body then replaces it with one built from the given factor.
        /// </summary>
        public U3DFile(IFileSourceFactory fileSourceFactory, double unitsScalingFactor)
            : this(fileSourceFactory)
        {
            m_oBlockHeader = new U3DBlockHeader(unitsScalingFactor);
        }

        public bool WriteExtraFace = true;

        /// <summary>
        /// Each resource palette starts with one default block under the empty key, and ToJSON
        /// skips empty keys, so these defaults never reach JSON output. The node and view palettes
        /// start empty here, while Parse also seeds the node palette with a default group node.
        /// </summary>
        public U3DFile(IFileSourceFactory fileSourceFactory)
        {
            _fileSourceFactory = fileSourceFactory;
            if (m_oBlockHeader == null)
            {
                m_oBlockHeader = new U3DBlockHeader(null);
            }
            m_oModelResourcePalette = new Dictionary<String, U3DBlock>();
            m_oModelResourcePalette.Add(String.Empty, U3DBlockCLODMesh.GetDefault(null));
            m_oLightResourcePalette = new Dictionary<String, U3DBlock>();
            m_oLightResourcePalette.Add(String.Empty, U3DBlockLightResource.GetDefault(null));
            m_oTextureResourcePalette = new Dictionary<String, U3DBlock>();
            m_oTextureResourcePalette.Add(String.Empty, U3DBlockTextureResource.GetDefault(null));
            m_oMaterialResourcePalette = new Dictionary<String, U3DBlock>();
            m_oMaterialResourcePalette.Add(String.Empty, U3DBlockMaterialResource.GetDefault(null));
            m_oLitTextureShaderResourcePalette = new Dictionary<String, U3DBlock>();
            m_oLitTextureShaderResourcePalette.Add(String.Empty, U3DBlockLitTextureShader.GetDefault(null));
            m_oMotionResourcePalette = new Dictionary<String, U3DBlock>();
            m_oMotionResourcePalette.Add(String.Empty, U3DBlockMotionResource.GetDefault(null));
            m_oNodePalette = new Dictionary<String, U3DBlockNode>();
            m_oViewNodePalette = new Dictionary<string, U3DBlockViewNode>();
        }


        /// <summary>
        /// Builds an in-memory model around an existing skeleton, so ApplyChanges can later patch
        /// the stream that skeleton describes; the right-hemisphere type is taken from the skeleton
        /// instead of being allocated.
        /// </summary>
        public U3DFile(IFileSourceFactory fileSourceFactory, U3DFileSkeleton skeleton) : this(fileSourceFactory)
        {
            _skeleton = skeleton;
            RightHemisphereType = _skeleton.RightHemisphereType;
        }

        /// <summary>
        /// Parses the whole file during construction and disposes the reader in finally, which also
        /// closes the opened file stream even when parsing throws.
        /// </summary>
        public U3DFile(IFileSourceFactory fileSourceFactory, String pFileName)
        {
            m_sFileName = pFileName;
            var fileStream = fileSourceFactory.Create(m_sFileName).OpenFile(BBFileMode.Open);
            m_oBinaryReader = new BinaryReader(fileStream, Encoding.UTF8);
            try
            {
                Parse();
            }
            finally
            {
                m_oBinaryReader.Dispose();
            }
        }

        /// <summary>
        /// When the load is already canceled the constructor returns before parsing, leaving the
        /// header and every palette unset. Parse checks the flag before rebuilding the palettes and
        /// again before each block.
        /// </summary>
        public U3DFile(Stream pStream, ref bool pLoadCanceled)
        {
            if (pLoadCanceled)
            {
                return;
            }
            // The input is converted to a BBMemoryStream before a reader is wrapped around it;
            // disposing the reader in finally also disposes that converted stream.
            var inStream = BBMemoryStream.ToBBMemoryStream(pStream);
            try
            {
                m_oBinaryReader = new BinaryReader(inStream, Encoding.UTF8);
                Parse(ref pLoadCanceled);
            }
            finally
            {
                if (m_oBinaryReader != null)
                {
                    m_oBinaryReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates or overwrites the target file; the writer is disposed in finally, so the file is
        /// closed even when serialization throws.
        /// </summary>
        public void WriteToFile(String pFileName)
        {
            var fileStream = _fileSourceFactory.Create(pFileName).OpenFile(BBFileMode.Create);
            m_oBinaryWriter = new BinaryWriter(fileStream, Encoding.UTF8);
            try
            {
                Serialize();
            }
            finally
            {
                m_oBinaryWriter.Dispose();
            }
        }

        /// <summary>
        /// incrementValue is passed to Serialize as the number of written blocks per progress step,
        /// so with the default of 0 the callback is never incremented; see ChangeProgress. An abort
        /// requested through the callback stops writing early.
        /// </summary>
        public void WriteToFile(String pFileName, IProgressCallback callback, double overallProgress, double incrementValue = 0)
        {
            var fileStream = _fileSourceFactory.Create(pFileName).OpenFile(BBFileMode.Create);
            m_oBinaryWriter = new BinaryWriter(fileStream, Encoding.UTF8);
            try
            {
                Serialize(callback, incrementValue);
            }
            finally
            {
                m_oBinaryWriter.Dispose();
            }
        }

        public void WriteToStream(Stream pStream)
        {
            // The writer is created with leaveOpen true, so the caller's stream stays open.
            // Serialize takes FileSize from the stream's whole length and rewrites the header at
            // absolute offset 0, so the stream is expected to be empty, seekable and positioned at
            // its start.
            m_oBinaryWriter = new BinaryWriter(pStream, Encoding.UTF8, true);
            Serialize();
            m_oBinaryWriter.Dispose();
        }

        private void Serialize()
        {
            Serialize(null, 0);
        }

        /// <summary>
        /// Writes the palettes in a fixed order: views, nodes, lit texture shaders, models,
        /// textures, lights, materials; the motion palette is not written. Entries whose block name
        /// is null or empty are skipped, whatever their key. counter and multiplier are shared
        /// across all palettes, so progress steps count written blocks over the whole file rather
        /// than per palette.
        /// </summary>
        private void Serialize(IProgressCallback callback, double saveProgressMax)
        {
            Logging.TimerStart("U3D Serialize Time");

            // Initialize the flag on each serialize
            _rightHemsisphereTypeBlockWritten = false;

            // This first header write only reserves its bytes at the start of the stream; its
            // FileSize is corrected at the end.
            m_oBlockHeader.WriteBlock(this);
            int counter = 1, multiplier = 1;
            foreach (var viewNodeKey in m_oViewNodePalette.Keys)
            {
                var viewNode = m_oViewNodePalette[viewNodeKey];
                if (!String.IsNullOrEmpty(viewNode.Name))
                {
                    SerializeViewBlock(viewNode);
                    // An abort returns at once and skips the final header rewrite, so the stream
                    // ends with the placeholder header's FileSize and a partial block list.
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            foreach (var nodeKey in m_oNodePalette.Keys)
            {
                var node = m_oNodePalette[nodeKey];
                if (!String.IsNullOrEmpty(node.Name))
                {
                    SerializeNodeBlock(node);
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            foreach (var litTextureShaderKey in m_oLitTextureShaderResourcePalette.Keys)
            {
                var litTextureShader = m_oLitTextureShaderResourcePalette[litTextureShaderKey];
                if (!String.IsNullOrEmpty(litTextureShader.Name))
                {
                    litTextureShader.WriteBlock(this);
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            // SerializeModelBlock also writes each model's continuation blocks right after its
            // chain, so models and their continuations stay contiguous.
            foreach (var modelKey in m_oModelResourcePalette.Keys)
            {
                var model = m_oModelResourcePalette[modelKey];
                if (!String.IsNullOrEmpty(model.Name))
                {
                    SerializeModelBlock(model);
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            foreach (var textureKey in m_oTextureResourcePalette.Keys)
            {
                var texture = m_oTextureResourcePalette[textureKey];
                if (!String.IsNullOrEmpty(texture.Name))
                {
                    SerializeTextureBlock(texture);
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            foreach (var lightKey in m_oLightResourcePalette.Keys)
            {
                var light = m_oLightResourcePalette[lightKey];
                if (!String.IsNullOrEmpty(light.Name))
                {
                    light.WriteBlock(this);
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            foreach (var materialKey in m_oMaterialResourcePalette.Keys)
            {
                var material = m_oMaterialResourcePalette[materialKey];
                if (!String.IsNullOrEmpty(material.Name))
                {
                    material.WriteBlock(this);
                    if (callback != null && callback.IsAborting)
                    {
                        return;
                    }
                    ChangeProgress(callback, saveProgressMax, ref counter, ref multiplier);
                }
            }
            // Now we need to force a set of the FileSize to the U3DBlock. To do this we need to determine how big our current file is.
            // By current file I don't mean it as serialized. I mean before serialization the file size is not known.

            long iOurCurrentFileLen = this.m_oBinaryWriter.BaseStream.Length;

            // The rewrite overwrites the placeholder in place, so the header must serialize to the
            // same number of bytes both times. Example: with a 36-byte header and 964 bytes of
            // blocks, FileSize becomes 1000 and only bytes 0 to 35 are rewritten.
            m_oBlockHeader.FileSize = (ulong)iOurCurrentFileLen;
            m_oBinaryWriter.Seek(0, SeekOrigin.Begin);
            m_oBlockHeader.WriteBlock(this);

            Logging.TimerEnd("U3D Serialize Time");
        }

        // Special writer because node takes a lot to write from parse. With this One we can add more custom settings to our
        // Node. 
        private void SerializeViewBlock(U3DBlock viewNode)
        {
            // Each view is written as a one-element modifier chain named after the view.
            var newModifierChain = new U3DBlockModifierChain(viewNode.Name);
            var viewModifierList = new List<U3DBlock>();
            viewModifierList.Add(viewNode);

            newModifierChain.U3DModifierDeclarationList = viewModifierList;
            newModifierChain.WriteBlock(this);
        }

        /// <summary>
        /// Writes the texture inside a one-element chain named after it, then its continuation
        /// block, if any, directly after the chain.
        /// </summary>
        private void SerializeTextureBlock(U3DBlock block)
        {
            var newModifierChain = new U3DBlockModifierChain(block.Name);
            var textureModifierList = new List<U3DBlock>();
            textureModifierList.Add(block);

            newModifierChain.U3DModifierDeclarationList = textureModifierList;
            newModifierChain.WriteBlock(this);
            if (block is U3DBlockTextureResource && (block as U3DBlockTextureResource).TextureContinuation != null)
            {
                (block as U3DBlockTextureResource).TextureContinuation.WriteBlock(this);
            }
        }

        // Special writer because node takes a lot to write from parse. With this One we can add more custom settings to our
        // Node.
        private void SerializeNodeBlock(U3DBlock block)
        {
            // Chain order is the node first, then its shading modifier when one is set; on parse,
            // AddBlock attaches every chain element after the first back to the node as a
            // modifier.
            var node = block as U3DBlockNode;
            var newModifierChain = new U3DBlockModifierChain(node.Name);
            var myNodeModifierList = new List<U3DBlock>();
            myNodeModifierList.Add(node);
            if (node.ShadingModifier != null)
            {
                myNodeModifierList.Add(node.ShadingModifier);
                newModifierChain.U3DModifierDeclarationList = myNodeModifierList;
            }

            newModifierChain.U3DModifierDeclarationList = myNodeModifierList;
            newModifierChain.WriteBlock(this);
        }

        private void SerializeModelBlock(U3DBlock block)
        {
            var newModifierChain = new U3DBlockModifierChain(block.Name);
            var modelModifierList = new List<U3DBlock>();

            // Only the first right-hemisphere model in a pass gets the new object type declaration
            // on its chain; the flag keeps later right-hemisphere models from repeating it.
            if (block is U3DBlockRightHemisphere && !_rightHemsisphereTypeBlockWritten)
            {
                var newBlockType = new U3DBlockNewObjectType(this);
                newBlockType.InitializeRightHemisphereType();
                newModifierChain.NewObjectType = newBlockType;
                _rightHemsisphereTypeBlockWritten = true;
            }
            modelModifierList.Add(block);
            newModifierChain.U3DModifierDeclarationList = modelModifierList;
            newModifierChain.WriteBlock(this);
            // Continuations are written immediately after their base model's chain: all CLOD mesh
            // base continuations in list order, every line set continuation, or the single point
            // set continuation.
            if (block is U3DBlockCLODMesh)
            {
                foreach (var continuation in (block as U3DBlockCLODMesh).CLODMeshBaseContinuations)
                {
                    continuation.WriteBlock(this);
                }
            }
            if (block is U3DBlockLineSet && (block as U3DBlockLineSet).GetContinuations() != null)
            {
                foreach (var lineSetContinuation in (block as U3DBlockLineSet).GetContinuations())
                {
                    lineSetContinuation.WriteBlock(this);
                }
            }
            if (block is U3DBlockPointSet && (block as U3DBlockPointSet).PointSetContinuation != null)
            {
                (block as U3DBlockPointSet).PointSetContinuation.WriteBlock(this);
            }
        }

        /// <summary>
        /// Calls Increment once each time counter reaches the next multiple of saveProgressMax,
        /// truncated to an int. Example with 2.5: thresholds are (int)2.5 = 2, (int)5.0 = 5 and
        /// (int)7.5 = 7, so increments fire at blocks 2, 5 and 7. With 0 the threshold is always 0
        /// while counter starts at 1, so it never fires and a null callback is never touched.
        /// </summary>
        private void ChangeProgress(IProgressCallback callback, double saveProgressMax, ref int counter, ref int multiplier)
        {
            if (counter == (int)(saveProgressMax * multiplier))
            {
                callback.Increment(1);
                multiplier++;
            }
            counter++;
        }

        private void Parse()
        {
            var temp = false;
            Parse(ref temp);
        }

        /// <summary>
        /// Set by Parse and by the skeleton constructor; it records each parsed block's byte
        /// offset, which ApplyChanges needs to copy or re-parse blocks from the original stream.
        /// </summary>
        private U3DFileSkeleton _skeleton;
        public U3DFileSkeleton Skeleton {
            get { return _skeleton; } 
        }
        /// <summary>
        /// This method will parse the U3D File from this.m_sFileName.
        /// </summary>
        /// <param name="pLoadCanceled"></param>
        private void Parse(ref bool pLoadCanceled)
        {
            // A canceled load returns before any palette is rebuilt, leaving the existing fields
            // untouched.
            if (pLoadCanceled)
            {
                return;
            }
            // Every palette is rebuilt from scratch with a default block under the empty key, and
            // GetDefault here receives this file. The node palette also maps KEY_PDF3D_SCENE to
            // the same default group node, which a parsed block of that name replaces through
            // AddBlock.
            _skeleton = new U3DFileSkeleton();
            Logging.TimerStart("U3D Parse Time");
            m_oNodePalette = new Dictionary<String, U3DBlockNode>();
            U3DBlockNode oDefaultNode = U3DBlockGroupNode.GetDefault(this);
            m_oNodePalette.Add(String.Empty, oDefaultNode);
            m_oNodePalette.Add(KEY_PDF3D_SCENE, oDefaultNode);
            m_oModelResourcePalette = new Dictionary<String, U3DBlock>();
            m_oModelResourcePalette.Add(String.Empty, U3DBlockCLODMesh.GetDefault(this));
            m_oLightResourcePalette = new Dictionary<String, U3DBlock>();
            m_oLightResourcePalette.Add(String.Empty, U3DBlockLightResource.GetDefault(this));
            m_oTextureResourcePalette = new Dictionary<String, U3DBlock>();
            m_oTextureResourcePalette.Add(String.Empty, U3DBlockTextureResource.GetDefault(this));
            m_oMaterialResourcePalette = new Dictionary<String, U3DBlock>();
            m_oMaterialResourcePalette.Add(String.Empty, U3DBlockMaterialResource.GetDefault(this));
            m_oLitTextureShaderResourcePalette = new Dictionary<String, U3DBlock>();
            m_oLitTextureShaderResourcePalette.Add(String.Empty, U3DBlockLitTextureShader.GetDefault(this));
            m_oMotionResourcePalette = new Dictionary<String, U3DBlock>();
            m_oMotionResourcePalette.Add(String.Empty, U3DBlockMotionResource.GetDefault(this));
            m_oViewNodePalette = new Dictionary<string, U3DBlockViewNode>();

            U3DBlock pBlock;
            if (pLoadCanceled)
            {
                return;
            }
            // The header's start offset is captured before parsing so the skeleton can later seek
            // back to it.
            var position = m_oBinaryReader.BaseStream.Position;
            // If the first block is not a header the cast yields null, the block loop is skipped,
            // and the palettes hold only their defaults.
            m_oBlockHeader = U3DBlock.ParseBlock(this, this) as U3DBlockHeader;   // Parse our header
            if (m_oBlockHeader != null)
            {
                _skeleton.RegisterBlock(position, m_oBlockHeader);
                // bytesLeft counts down by each block's Size. Example: a 1000-byte stream with a
                // 36-byte header starts at 964; after blocks of 400 and 560 it is 4, so one more
                // block is tried, while at 3 or fewer the remaining bytes are left unread.
                var bytesLeft = (int)m_oBinaryReader.BaseStream.Length - m_oBlockHeader.Size;  // Try to detect unparsed bytes.
                while (bytesLeft > 3 && !pLoadCanceled)
                {
                    position = m_oBinaryReader.BaseStream.Position;
                    // Each block is registered at its start offset before AddBlock runs, and
                    // parsing stops at the first null block, keeping everything parsed so far.
                    pBlock = U3DBlock.ParseBlock(this, this);
                    if (pBlock != null)
                    {
                        _skeleton.RegisterBlock(position, pBlock);
                        bytesLeft = bytesLeft - pBlock.Size;
                        AddBlock(pBlock);
                    }
                    else
                    {
                        Logging.Err("U3D", "Parsed Null Block!");
                        break;
                    }
                }
            }
            Logging.TimerEnd("U3D Parse Time");
        }

        ///AddBlock will place a U3dBlock in the correct spot depending on the type.
        internal void AddBlock(U3DBlock pBlock)
        {
            // A modifier chain with at least one element is replaced by its first element, which
            // is what gets stored; a chain of length zero is routed on as the chain itself.
            if (pBlock is U3DBlockModifierChain && ((pBlock as U3DBlockModifierChain).Length >= 1))
            {
                U3DBlockModifierChain oModifierChain = pBlock as U3DBlockModifierChain;
                pBlock = oModifierChain[0];
                if (oModifierChain.Length > 1)
                {
                    // For a node, every later non-null chain element is attached to it as a
                    // modifier, so those elements stay reachable once the chain is dropped. Line
                    // and point sets may carry extra elements without a log message; for any
                    // non-node first element the extras are not attached to anything here.
                    if (pBlock is U3DBlockNode)
                    {
                        for (int index = 1; index < oModifierChain.Length; index++)
                        {
                            if (oModifierChain[index] != null)
                            {
                                (pBlock as U3DBlockNode).AddModifier(oModifierChain[index] as U3DBlockModifier);
                            }
                        }
                    }
                    else if (!(pBlock is U3DBlockLineSet || pBlock is U3DBlockPointSet))
                    {
                        Logging.DoMessageDebug("First Node not a U3DBlockNode");
                    }
                }
            }
            // Blocks are stored by name with indexer assignment, so a later block of the same kind
            // and name replaces an earlier one, including a default stored under the empty key or
            // the PDF3D scene key.
            if (pBlock is U3DBlockGroupNode)
            {
                m_oNodePalette[pBlock.Name] = pBlock as U3DBlockNode;
            }
            else if (pBlock is U3DBlockLightNode)
            {
                m_oNodePalette[pBlock.Name] = pBlock as U3DBlockNode;
            }
            else if (pBlock is U3DBlockModelNode)
            {
                m_oNodePalette[pBlock.Name] = pBlock as U3DBlockNode;
            }
            else if (pBlock is U3DBlockCLODMesh)
            {
                m_oModelResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockLineSet)
            {
                m_oModelResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockPointSet)
            {
                m_oModelResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockRightHemisphere)
            {
                m_oModelResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockLightResource)
            {
                m_oLightResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockTextureResource)
            {
                m_oTextureResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockMaterialResource)
            {
                m_oMaterialResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockLitTextureShader)
            {
                m_oLitTextureShaderResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockMotionResource)
            {
                m_oMotionResourcePalette[pBlock.Name] = pBlock;
            }
            else if (pBlock is U3DBlockViewNode)
            {
                m_oViewNodePalette[pBlock.Name] = pBlock as U3DBlockViewNode;
            }
            else if (pBlock is U3DBlockViewResource ||
                     pBlock is U3DBlockPriority ||
                     pBlock is U3DBlockCLODMeshContinuation ||
                     pBlock is U3DBlockCLODMeshProgressiveContinuation ||
                     pBlock is U3DBlockTextureContinuation ||
                     pBlock is U3DBlockLineSetContinuation ||
                     pBlock is U3DBlockPointSetContinuation)
            { 
            }
            else
            {
                // Only kinds outside every branch above reach here; view resources, priorities and
                // continuation blocks are accepted silently by the empty branch and stored in no
                // palette, though Parse has already registered them in the skeleton.
                Logging.DoMessageDebug("Unknown Block found!");
            }
        }

        /// <summary>
        /// This method will return a U3dBlock based on the resource type and key.
        /// </summary>
        /// <param name="pResType"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public U3DBlock GetResource(U3DResourceType pResType, String pKey)
        {
            // A key not found leaves resource null, and a resource type outside the listed cases
            // also returns null. A null key makes TryGetValue throw ArgumentNullException. If a
            // stored value is a modifier chain, its first element is returned instead of the
            // chain.
            U3DBlock resource = null;

            switch (pResType)
            {
                case U3DResourceType.Node:
                    m_oNodePalette.TryGetValue(pKey, out var node);
                    resource = node;
                    break;
                case U3DResourceType.ModelRes:
                    m_oModelResourcePalette.TryGetValue(pKey, out var modelResource);
                    resource = modelResource;
                    break;
                case U3DResourceType.LightRes:
                    m_oLightResourcePalette.TryGetValue(pKey, out var lightResource);
                    resource = lightResource;
                    break;
                case U3DResourceType.TextureRes:
                    m_oTextureResourcePalette.TryGetValue(pKey, out var textureResource);
                    resource = textureResource;
                    break;
                case U3DResourceType.LitTextureRes:
                    m_oLitTextureShaderResourcePalette.TryGetValue(pKey, out resource);
                    break;
                case U3DResourceType.MaterialRes:
                    m_oMaterialResourcePalette.TryGetValue(pKey, out resource);
                    break;
                case U3DResourceType.MotionRes:
                    m_oMotionResourcePalette.TryGetValue(pKey, out resource);
                    break;
            }
            if (resource is U3DBlockModifierChain)
            {
                Logging.DoMessageDebug("U3DBlockModifierChain in resource");
                resource = (resource as U3DBlockModifierChain)[0];
            }

            return resource;
        }

        /// <summary>
        /// This method will return a U3dBlock based on the shader resource name.
        /// </summary>
        /// <param name="pShaderResName"></param>
        /// <returns></returns>
        public U3DBlock GetShaderResource(String pShaderResName)
        {
            // Looks in the lit texture shader, material and texture palettes in that order and
            // returns the first hit; a failed TryGetValue sets resource to null, so the result is
            // null when no palette holds the name.
            U3DBlock resource = null;
            if (!m_oLitTextureShaderResourcePalette.TryGetValue(pShaderResName, out resource) &&
                !m_oMaterialResourcePalette.TryGetValue(pShaderResName, out resource))
            {
                 m_oTextureResourcePalette.TryGetValue(pShaderResName, out resource);
            }

            return resource;
        }

        /// <summary>
        /// This method will return a U3dBlock based on the shader resource name.
        /// </summary>
        /// <param name="pShaderResName"></param>
        /// <returns></returns>
        public U3DBlock GetShaderMaterialResource(String pShaderResName)
        {
            // Unlike GetShaderResource, only the material palette is searched; the result is null
            // when the name is absent.
            U3DBlock resource = null;
            m_oMaterialResourcePalette.TryGetValue(pShaderResName, out resource);

            return resource;
        }

        /// <summary>
        /// This method will return a U3dBlock based on the shader resource name.
        /// </summary>
        /// <param name="pShaderResName"></param>
        /// <returns></returns>
        public U3DBlock GetShaderTextureResource(String pShaderResName)
        {
            // Only the texture palette is searched; the result is null when the name is absent.
            U3DBlock resource = null;
            m_oTextureResourcePalette.TryGetValue(pShaderResName, out resource);

            return resource;
        }

        /// <summary>
        /// The primitive readers delegate to BinaryReader, which reads little-endian values and
        /// throws EndOfStreamException when the stream runs out mid-value.
        /// </summary>
        public byte ReadU8()
        {
            return this.m_oBinaryReader.ReadByte();
        }

        public ushort ReadU16()
        {
            return this.m_oBinaryReader.ReadUInt16();
        }

        public UInt32 ReadU32()
        {
            return this.m_oBinaryReader.ReadUInt32();
        }

        public UInt64 ReadU64()
        {
            return this.m_oBinaryReader.ReadUInt64();
        }

        public short ReadI16()
        {
            return this.m_oBinaryReader.ReadInt16();
        }

        public int ReadI32()
        {
            return this.m_oBinaryReader.ReadInt32();
        }

        public long ReadI64()
        {
            return this.m_oBinaryReader.ReadInt64();
        }
       
        public float ReadF32()
        {
            return this.m_oBinaryReader.ReadSingle();
        }

        public double ReadF64()
        {
            return this.m_oBinaryReader.ReadDouble();
        }
                   
        /// <summary>
        /// Returns fewer than pCount bytes instead of throwing when the stream ends early.
        /// </summary>
        public byte[] ReadBytes(int pCount)
        {
            return this.m_oBinaryReader.ReadBytes(pCount);
        }

        /// <summary>
        /// The 16-bit prefix counts bytes, not characters; the slice is decoded by a second
        /// BinaryReader using UTF-8, asking for as many characters as bytes, and decoding ends at
        /// the slice's end. Example: prefix 2 followed by the two UTF-8 bytes of 'é' yields one
        /// character. NUL characters at either end are trimmed.
        /// </summary>
        public String ReadString()
        {
            var length = (int)ReadU16();
            // A ushort is never negative, so this only catches a zero prefix, which consumes no
            // further bytes.
            if (length <= 0)
            {
                return String.Empty;
            }
            var ms = new MemoryStream(m_oBinaryReader.ReadBytes(length));
            var br = new BinaryReader(ms);
            return new String(br.ReadChars(length)).Trim('\0');
        }
        
        /// <summary>
        /// Same decoding as ReadString, but the raw byte prefix is reported through pLength, so a
        /// caller can account for 2 + pLength bytes consumed.
        /// </summary>
        public String ReadString(out UInt16 pLength)
        {
            pLength = (UInt16)ReadU16();
            if (pLength <= 0)
            {
                return String.Empty;
            }
            var ms = new MemoryStream(m_oBinaryReader.ReadBytes(pLength));
            var br = new BinaryReader(ms);
            return new String(br.ReadChars(pLength)).Trim('\0');
        }
        
        public void  AlignTo4Byte()
        {
            // Pads by the absolute stream position. Example: at position 13, 13 % 4 = 1, so 3
            // bytes are skipped and reading resumes at 16; at 16 nothing is read.
            var padding = (int)m_oBinaryReader.BaseStream.Position % 4;
            if (padding > 0)
            {
                m_oBinaryReader.ReadBytes(4 - padding);
            }
        }

        /// <summary>
        /// Returns a new array, so changing it does not change the palette; element order is the
        /// dictionary's enumeration order.
        /// </summary>
        public U3DBlockViewNode[] GetViews() {
            return new List<U3DBlockViewNode>(m_oViewNodePalette.Values).ToArray();
        }

        /// <summary>
        /// The reader is dropped without being disposed, and every palette is emptied and set to
        /// null, so lookups, GetViews, Serialize and ToJSON hit null palettes afterwards; no public
        /// member rebuilds them. GC.Collect then forces a full collection right away.
        /// </summary>
        public void Clear()
        {
            m_oBinaryReader = null;
            m_oBlockHeader = null;
            if (m_oLightResourcePalette != null)
            {
                m_oLightResourcePalette.Clear();
            }
            m_oLightResourcePalette = null;
            if (m_oLitTextureShaderResourcePalette != null)
            {
                m_oLitTextureShaderResourcePalette.Clear();
            }
            m_oLitTextureShaderResourcePalette = null;
            if (m_oMaterialResourcePalette != null)
            {
                m_oMaterialResourcePalette.Clear();
            }
            m_oMaterialResourcePalette = null;
            if (m_oModelResourcePalette != null)
            {
                m_oModelResourcePalette.Clear();
            }
            m_oModelResourcePalette = null;
            if (m_oMotionResourcePalette != null)
            {
                m_oMotionResourcePalette.Clear();
            }
            m_oMotionResourcePalette = null;
            if (m_oNodePalette != null)
            {
                m_oNodePalette.Clear();
            }
            m_oNodePalette = null;
            if (m_oTextureResourcePalette != null)
            {
                m_oTextureResourcePalette.Clear();
            }
            m_oTextureResourcePalette = null;
            if (m_oViewNodePalette != null)
            {
                m_oViewNodePalette.Clear();
            }
            m_oViewNodePalette = null;
            GC.Collect();
        }

        /// <summary>
        /// Being virtual, each writer can be overridden; the base versions write straight to the
        /// current BinaryWriter in little-endian order.
        /// </summary>
        public virtual void WriteU8(byte u8)
        {
            m_oBinaryWriter.Write(u8);
        }

        public virtual void WriteU16(ushort u16)
        {
            m_oBinaryWriter.Write(u16);
        }

        public virtual void WriteU32(uint u32)
        {
            m_oBinaryWriter.Write(u32);
        }

        public virtual void WriteU64(ulong u64)
        {
            m_oBinaryWriter.Write(u64);
        }

        public virtual void WriteI16(short i16)
        {
            m_oBinaryWriter.Write(i16);
        }

        public virtual void WriteI32(int i32)
        {
            m_oBinaryWriter.Write(i32);
        }

        public virtual void WriteI64(long i64)
        {
            m_oBinaryWriter.Write(i64);
        }

        public virtual void WriteF32(float f32)
        {
            m_oBinaryWriter.Write(f32);
        }

        public virtual void WriteF64(double f64)
        {
            m_oBinaryWriter.Write(f64);
        }

        /// <summary>
        /// Writes the whole array with no length prefix, so the reading side must know the count.
        /// </summary>
        public virtual void WriteBytes(byte[] byteArray)
        {
            m_oBinaryWriter.Write(byteArray);
        }

        public virtual void WriteBytes(byte[] byteBuffer, int index, int count)
        {
            m_oBinaryWriter.Write(byteBuffer, index, count);
        }

        /// <summary>
        /// The prefix is the UTF-8 byte count, capped by the ushort cast. Null and empty strings
        /// both write a zero length and no characters.
        /// </summary>
        public virtual void WriteString(String inputString)
        {
            // The characters go through the writer's UTF-8 encoding, so the bytes written match
            // the prefix. Example: 'é' gets prefix 2 followed by its two bytes, which ReadString
            // decodes back to one character.
            var length = (UInt16)(0);
            if (!String.IsNullOrEmpty(inputString))
            {
                length = (UInt16)Encoding.UTF8.GetByteCount(inputString);
            }
            WriteU16(length);
            if (length > 0)
            {
                m_oBinaryWriter.Write(inputString.ToCharArray());
            }
        }

        public virtual void WriteAlignTo4Byte()
        {
            int padding;
            // Pads with zero bytes up to the next multiple of 4 of the absolute stream position.
            // Example: at position 10, 10 % 4 = 2, so 2 zero bytes are written and the position
            // becomes 12.
            padding = (int)(m_oBinaryWriter.BaseStream.Position % 4);
            if (padding > 0)
            {
                var nullBuffer = new byte[4 - padding];
                m_oBinaryWriter.Write(nullBuffer);
            }
        }

        /// <summary>
        /// Rebuilds the stream from currentStream into outStream using the skeleton's pointers:
        /// unchanged blocks are copied byte for byte, changed ones are re-parsed, edited and
        /// rewritten, and new ones are serialized from memory. A skeleton is required, so the
        /// instance must come from Parse or the skeleton constructor. outStream should start empty,
        /// since FileSize comes from its whole length and the header is rewritten at offset 0.
        /// </summary>
        public void ApplyChanges(Stream currentStream, MemoryStream outStream)
        {
            var inStream = BBMemoryStream.ToBBMemoryStream(currentStream);
            m_oBinaryReader = new BinaryReader(inStream, Encoding.UTF8);
            m_oBinaryWriter = new BinaryWriter(outStream, Encoding.UTF8);
            // Header placeholder, overwritten at the end once the output length is known.
            m_oBlockHeader.WriteBlock(this);
            // Categories follow Serialize's order. ToList takes a snapshot of each palette, so
            // re-registering a new block during the loop does not alter the collection being
            // enumerated.
            foreach (var viewPointer in _skeleton.ViewNodePalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, viewPointer, SerializeViewBlock);
            }
            foreach (var nodePointer in _skeleton.NodePalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, nodePointer, SerializeNodeBlock);
            }
            foreach (var shaderPointer in _skeleton.ShaderPalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, shaderPointer);
            }
            foreach (var modelPointer in _skeleton.ModelPalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, modelPointer, SerializeModelBlock);
            }
            foreach (var texturePointer in _skeleton.TexturePalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, texturePointer, SerializeTextureBlock);
            }
            foreach (var lightPointer in _skeleton.LightPalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, lightPointer);
            }
            foreach (var materialPointer in _skeleton.MaterialPalette.Values.ToList())
            {
                ApplyBlockChangesToStream(outStream, materialPointer);
            }
            // Pointers in the skeleton's continuation list are handled last, after every palette.
            foreach (var orphanPointer in _skeleton.Continuations)
            {
                ApplyBlockChangesToStream(outStream, orphanPointer);
            }
            //match writeToStream
            var iLength = m_oBinaryWriter.BaseStream.Length;
            m_oBlockHeader.FileSize = (ulong)iLength;
            m_oBinaryWriter.Seek(0, SeekOrigin.Begin);
            m_oBlockHeader.WriteBlock(this);
            // Pointer offsets now refer to outStream, so a later ApplyChanges must pass the stream
            // just written as currentStream; clearing the changes makes that pass copy blocks
            // unchanged unless new changes are recorded.
            Skeleton.ClearChanges();
        }

        /// <summary>
        /// Handles one pointer in three ways, recording the output position first so the pointer
        /// can be moved to it afterwards. The serializer is used only for new blocks; changed
        /// blocks are written by their own WriteBlock, and any serializer passed for them is
        /// ignored.
        /// </summary>
        private void ApplyBlockChangesToStream(MemoryStream outStream, U3DBlockPointer blockPointer,
            Action<U3DBlock> serializer = null)
        {
            var currentOffset = outStream.Position;
            // New block: pending changes are applied to the in-memory block, it is written, and it
            // is re-registered in the skeleton at its output offset.
            if (blockPointer is U3DNewBlockPointer)
            {
                var newBlock = (blockPointer as U3DNewBlockPointer).NewBlock;
                if (_skeleton.BlockChanges.TryGetValue(blockPointer, out var changes))
                {
                    foreach (var change in changes)
                    {
                        change.Do(newBlock);
                    }
                }
                if (serializer != null)
                {
                    serializer(newBlock);
                } else
                {
                    newBlock.WriteBlock(this);
                }
                _skeleton.UnregisterBlock(newBlock);
                _skeleton.RegisterBlock(currentOffset, newBlock);
            }else if (_skeleton.BlockChanges.TryGetValue(blockPointer, out var blockChanges))
            {
                // Changed block: re-parse it from its original offset in the input stream, using
                // the reader on currentStream rather than the output.
                m_oBinaryReader.BaseStream.Seek(blockPointer.ByteOffset, SeekOrigin.Begin);
                var block = U3DBlock.ParseBlock(this, this);
                String addedModelName = null;
                U3DBlock previousModel = null;
                var hadPreviousModel = false;
                // A parsed model chain is put into the model palette under its name through
                // AddBlock while its continuations are parsed and the changes run, and the earlier
                // entry under that name is remembered for restoring.
                if (block is U3DBlockModifierChain)
                {
                    var modifierChain = block as U3DBlockModifierChain;
                    if (modifierChain[0] is U3DBlockCLODMesh || modifierChain[0] is U3DBlockLineSet || modifierChain[0] is U3DBlockPointSet)
                    {
                        addedModelName = modifierChain[0].Name;
                        hadPreviousModel = m_oModelResourcePalette.TryGetValue(addedModelName, out previousModel);
                        AddBlock(block);
                    }
                }
                // Continuations with recorded changes are parsed now; unchanged ones map to null
                // and are copied raw later, keeping the pointer order.
                var continuationBlocks = new Dictionary<U3DBlockPointer, U3DBlock>();
                foreach (var continuationPointer in blockPointer.ContinuationPointers)
                {
                    if(_skeleton.BlockChanges.ContainsKey(continuationPointer)){
                        m_oBinaryReader.BaseStream.Seek(continuationPointer.ByteOffset, SeekOrigin.Begin);
                        var continuationBlock = U3DBlock.ParseBlock(this, this);
                        continuationBlocks.Add(continuationPointer,continuationBlock);
                    }
                    else
                    {
                        continuationBlocks.Add(continuationPointer, null);
                    }
                }
                // The pointer's name wins over the parsed one, so renames recorded on pointers
                // reach the output for the block and for each parsed continuation.
                if(blockPointer.Name != block.Name){
                    block.SetName(blockPointer.Name);
                }
                foreach(var keyValue in continuationBlocks){
                    if (keyValue.Value != null && keyValue.Key.Name != keyValue.Value.Name){
                        keyValue.Value.SetName(keyValue.Key.Name);
                    }
                }
                foreach (var change in blockChanges)
                {
                    change.Do(block);
                }
                // The edited block is written first, then each continuation directly after it, so
                // every continuation follows its base block in the output.
                block.WriteBlock(this);
                foreach(var keyValue in continuationBlocks){
                    var localContinuationPointer = keyValue.Key;
                    var localContinuationBlock = keyValue.Value;
                    var continuationOffset = outStream.Position;
                    if(localContinuationBlock != null){
                        if (_skeleton.BlockChanges.TryGetValue(localContinuationPointer, out var continuationBlockChanges))
                        {
                            foreach (var change in continuationBlockChanges)
                            {
                                change.Do(localContinuationBlock);
                            }
                        }
                        localContinuationBlock.WriteBlock(this);
                        // A re-serialized continuation can change length, so its pointer size is
                        // updated; raw copies keep their recorded size.
                        localContinuationPointer.Size = localContinuationBlock.Size;
                    }
                    else
                    {
                        m_oBinaryReader.BaseStream.Seek(localContinuationPointer.ByteOffset, SeekOrigin.Begin);
                        var copyBytes = m_oBinaryReader.ReadBytes(localContinuationPointer.Size);
                        outStream.Write(copyBytes, 0, localContinuationPointer.Size);
                    }
                    // Every continuation pointer now refers to its position in the output stream.
                    localContinuationPointer.ByteOffset = continuationOffset;
                }
                // The temporary model entry added above is removed, or the entry it replaced is
                // restored, once the block has been written.
                if (addedModelName != null)
                {
                    if (hadPreviousModel)
                    {
                        m_oModelResourcePalette[addedModelName] = previousModel;
                    }
                    else
                    {
                        m_oModelResourcePalette.Remove(addedModelName);
                    }
                }
                // The base pointer is renamed in the skeleton and moved to its output offset with
                // the size of the block just written.
                Skeleton.TryChangeBlockPointerName(blockPointer,block.Name);
                blockPointer.ByteOffset = currentOffset;
                blockPointer.Size = block.Size;
            }
            else
            {
                // Unchanged block: copy its bytes from the input, then handle each continuation
                // pointer recursively, so a changed continuation of an unchanged block is still
                // re-parsed and rewritten. The base pointer's size stays as copied.
                m_oBinaryReader.BaseStream.Seek(blockPointer.ByteOffset, SeekOrigin.Begin);
                var copyBytes = m_oBinaryReader.ReadBytes(blockPointer.Size);
                outStream.Write(copyBytes,0,blockPointer.Size);
                foreach (var contPointer in blockPointer.ContinuationPointers)
                {
                    ApplyBlockChangesToStream(outStream, contPointer);
                }
                blockPointer.ByteOffset = currentOffset;
            }
        }

        /// <summary>
        /// Writes one JSON object: the header's properties, then one named object per palette keyed
        /// by palette key. Empty keys are skipped, so defaults under the empty key never appear,
        /// while an entry under the PDF3D scene key does. Section names must match the strings
        /// FromJSON reads. The stream writer is disposed in finally even if a block's ToJSON
        /// throws.
        /// </summary>
        public void ToJSON(IFileSource source)
        {
            var writer = source.CreateStreamWriter();
            var jsonWriter = new JsonTextWriter(writer);
            jsonWriter.Formatting = Formatting.Indented;
            try
            {
                jsonWriter.WriteStartObject();
                m_oBlockHeader.ToJSON(jsonWriter);
                jsonWriter.WritePropertyName("Node Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oNodePalette.Where(kvp=>!String.IsNullOrEmpty(kvp.Key))){
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("Model Resource Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oModelResourcePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("Material Resource Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oMaterialResourcePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("Texture Resource Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oTextureResourcePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("Lit Texture Shader Resource Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oLitTextureShaderResourcePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("View Node Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oViewNodePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("Light Resource Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oLightResourcePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WritePropertyName("Motion Resource Palette");
                jsonWriter.WriteStartObject();
                foreach (var keyValue in m_oMotionResourcePalette.Where(kvp => !String.IsNullOrEmpty(kvp.Key)))
                {
                    var node = keyValue.Value;
                    jsonWriter.WritePropertyName(keyValue.Key);
                    node.ToJSON(jsonWriter);
                }
                jsonWriter.WriteEndObject();
                jsonWriter.WriteEndObject();
            }
            finally
            {
                writer.Dispose();
            }
        }

        /// <summary>
        /// Reads the header, node, model, material, texture, lit texture shader and view sections;
        /// light and motion sections are not read. Each read section must exist, since an absent
        /// one casts to null and the foreach throws. Entries are added with Add, so a key already
        /// present, such as the empty key of a default resource, throws ArgumentException.
        /// </summary>
        public static U3DFile FromJSON(IFileSourceFactory fileSourceFactory, String jsonString)
        {
            var main = JObject.Parse(jsonString);
            var newFile = new U3DFile(fileSourceFactory);
            newFile.WriteExtraFace = false;
            newFile.m_oBlockHeader.ParseJson((JObject)main["Header"]);
            foreach (KeyValuePair<String,JToken> keyValue in (JObject)main["Node Palette"]){
                var newNode = (JObject)keyValue.Value;
                // Type is compared with the full type name from ToString, for example
                // Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockGroupNode; only group and model nodes
                // are rebuilt, and entries of any other type are skipped without an error.
                var name = (String)newNode["Type"];
                U3DBlockNode newBlock = null;
                if (String.Equals(name, typeof(U3DBlockGroupNode).ToString()))
                {
                    newBlock = U3DBlockGroupNode.GetDefault(newFile);
                }
                else if (String.Equals(name, typeof(U3DBlockModelNode).ToString()))
                {
                    newBlock = new U3DBlockModelNode(null, null); // No name or resource for now.
                }
                if (newBlock != null)
                {
                    newBlock.ParseJson(newNode);
                    newFile.m_oNodePalette.Add(keyValue.Key, newBlock);
                }
            }

            foreach (KeyValuePair<String, JToken> keyValue in (JObject)main["Model Resource Palette"])
            {
                var newNode = (JObject)keyValue.Value;
                var name = (String)newNode["Type"];
                U3DBlock newBlock = null;
                // Only CLOD meshes are rebuilt; model entries of any other type in the JSON are
                // skipped.
                if (String.Equals(name, typeof(U3DBlockCLODMesh).ToString()))
                {
                    newBlock = U3DBlockCLODMesh.GetDefault(newFile);
                }
                if (newBlock != null)
                {
                    newBlock.ParseJson(newNode);
                    newFile.m_oModelResourcePalette.Add(keyValue.Key, newBlock);
                }
            }

            foreach (KeyValuePair<String, JToken> keyValue in (JObject)main["Material Resource Palette"])
            {
                var palleteNode = (JObject)keyValue.Value;
                // Material, texture, lit texture shader and view entries carry no type check; each
                // starts from a default block and takes its fields from the JSON.
                var newResource = U3DBlockMaterialResource.GetDefault(newFile);
                newResource.ParseJson(palleteNode);
                newFile.m_oMaterialResourcePalette.Add(keyValue.Key, newResource);
            }

            foreach (KeyValuePair<String, JToken> keyValue in (JObject)main["Texture Resource Palette"])
            {
                var palleteNode = (JObject)keyValue.Value;
                var newResource = U3DBlockTextureResource.GetDefault(newFile);
                newResource.ParseJson(palleteNode);
                newFile.m_oTextureResourcePalette.Add(keyValue.Key, newResource);
            }

            foreach (KeyValuePair<String, JToken> keyValue in (JObject)main["Lit Texture Shader Resource Palette"])
            {
                var newNode = (JObject)keyValue.Value;
                var newBlock = U3DBlockLitTextureShader.GetDefault(newFile);
                newBlock.ParseJson(newNode);
                newFile.m_oLitTextureShaderResourcePalette.Add(keyValue.Key, newBlock);
            }

            foreach (KeyValuePair<String, JToken> keyValue in (JObject)main["View Node Palette"])
            {
                var newNode = (JObject)keyValue.Value;
                var newBlock = new U3DBlockViewNode(null, null); // No name or resource for now.
                newBlock.ParseJson(newNode);
                newFile.m_oViewNodePalette.Add(keyValue.Key, newBlock);
            }

            return newFile;
        }

        /// <summary>
        /// Returns 256 plus the current count and then increments it, so successive calls on one
        /// instance give 256, 257, 258.
        /// </summary>
        private uint GetNewObjectBlockType()
        {
            return (uint)256 + m_iNewObjectTypeCount++;
        }
    }
}
