using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX.U3D.Blocks;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Tracks where each block sits in the written file and indexes blocks by name per palette,
    /// plus the change records applied on top of that layout.
    /// </summary>
    public class U3DFileSkeleton
    {
        public uint RightHemisphereType;

        /// <param name="oldSkeleton">Skeleton of the original state of the file we want to write over.</param>
        /// <returns>True iff the current skeleton agrees with the original file skeleton.</returns>
        public bool AgreesWith(U3DFileSkeleton oldSkeleton)
        {
            //Check that meta data (for now just right hemisphere type) matches
            if (RightHemisphereType != oldSkeleton.RightHemisphereType)
                return false;
            // Continuations are compared in order, so the same set of texture continuations in a
            // different order does not agree.
            if (Continuations.Count != oldSkeleton.Continuations.Count)
                return false;
            // Index i lines up with the old list, which is safe because the counts were checked
            // equal just above.
            if (Continuations.Where((t, i) => !t.AgreesWith(oldSkeleton.Continuations[i])).Any())
                return false;
            //Check that our palettes agree
            if (NodePalette.Count != oldSkeleton.NodePalette.Count || ModelPalette.Count != oldSkeleton.ModelPalette.Count ||
                MaterialPalette.Count != oldSkeleton.MaterialPalette.Count || TexturePalette.Count != oldSkeleton.TexturePalette.Count ||
                ShaderPalette.Count != oldSkeleton.ShaderPalette.Count || ViewNodePalette.Count != oldSkeleton.ViewNodePalette.Count ||
                LightPalette.Count != oldSkeleton.LightPalette.Count)
                return false;
            foreach (var pair in NodePalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.NodePalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            foreach (var pair in ModelPalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.ModelPalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            foreach (var pair in MaterialPalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.MaterialPalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            foreach (var pair in TexturePalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.TexturePalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            foreach (var pair in ShaderPalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.ShaderPalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            foreach (var pair in ViewNodePalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.ViewNodePalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            foreach (var pair in LightPalette)
            {
                string id = pair.Key;
                U3DBlockPointer pointer = pair.Value;
                U3DBlockPointer otherPointer;
                if (!oldSkeleton.LightPalette.TryGetValue(id, out otherPointer) || !pointer.AgreesWith(otherPointer))
                    return false;
            }
            return true;
        }

        public readonly List<U3DBlockPointer> BlockPointers = new List<U3DBlockPointer>();
        public readonly List<U3DFileChange> FileChanges = new List<U3DFileChange>();
        /// <summary>
        /// Keyed by pointer reference, so pointers for the same block are only merged when they are
        /// the same object.
        /// </summary>
        public readonly Dictionary<U3DBlockPointer, HashSet<U3DBlockChange>> BlockChanges =
            new Dictionary<U3DBlockPointer, HashSet<U3DBlockChange>>();

        public readonly Dictionary<string, U3DBlockPointer> NodePalette = new Dictionary<string, U3DBlockPointer>();
        public readonly Dictionary<string, U3DBlockPointer> ModelPalette = new Dictionary<string, U3DBlockPointer>();
        public readonly Dictionary<string, U3DBlockPointer> MaterialPalette = new Dictionary<string, U3DBlockPointer>();
        public readonly Dictionary<string, U3DBlockPointer> TexturePalette = new Dictionary<string, U3DBlockPointer>();
        public readonly Dictionary<string, U3DBlockPointer> ShaderPalette = new Dictionary<string, U3DBlockPointer>();
        public readonly Dictionary<string, U3DBlockPointer> ViewNodePalette = new Dictionary<string, U3DBlockPointer>();
        public readonly Dictionary<string, U3DBlockPointer> LightPalette = new Dictionary<string, U3DBlockPointer>();
        public readonly List<U3DBlockPointer> Continuations = new List<U3DBlockPointer>();

        #region MODIFING_THE_FILE_SKELETON
        /// <summary>
        /// Record the addition of a change to this file.
        /// </summary>
        public void AddFileChange(U3DFileChange fileChange)
        {
            FileChanges.Add(fileChange);
            foreach (U3DBlockChange blockChange in fileChange.BlockChanges)
            {
                HashSet<U3DBlockChange> changes;
                if (!BlockChanges.TryGetValue(blockChange.BlockPointer, out changes))
                {
                    changes = new HashSet<U3DBlockChange>();
                    BlockChanges.Add(blockChange.BlockPointer, changes);
                }

                changes.Add(blockChange);
            }
        }

        /// <summary>
        /// Record the removal of a change to this file.
        /// </summary>
        public void RemoveFileChange(U3DFileChange fileChange)
        {
            FileChanges.Remove(fileChange);
            foreach (U3DBlockChange blockChange in fileChange.BlockChanges)
            {
                HashSet<U3DBlockChange> changes;
                if (!BlockChanges.TryGetValue(blockChange.BlockPointer, out changes))
                {
                    continue;
                }

                changes.Remove(blockChange);
            }
        }

        /// <summary>
        /// Clears all the changes to this skeleton without the use of the fileChanges.
        /// Undoing them would bring the file back to its initial state.
        /// </summary>
        public void ClearChanges()
        {
            FileChanges.Clear();
            BlockChanges.Clear();
        }

        /// <summary>
        /// Unregisters a block from this file skeleton.
        /// </summary>
        public void UnregisterBlock(U3DBlock block)
        {
            U3DBlockPointer pointer = block.Pointer;
            BlockPointers.Remove(pointer);
            if (block is U3DBlockModifierChain)
                block = (block as U3DBlockModifierChain).U3DModifierDeclarationList[0];
            // Dispatch order must match RegisterBlock so each block type is removed from the same
            // palette it was added to.
            if (block is U3DBlockGroupNode)
                NodePalette.Remove(block.Name);
            else if (block is U3DBlockModelNode)
                NodePalette.Remove(block.Name);
            else if (block is U3DBlockLightNode)
                NodePalette.Remove(block.Name);
            else if (block is U3DBlockCLODMesh)
                ModelPalette.Remove(block.Name);
            else if (block is U3DBlockCLODMeshContinuation)
            {
                var meshCont = block as U3DBlockCLODMeshContinuation;
                meshCont.CLODMesh.Pointer.ContinuationPointers.Remove(meshCont.Pointer);
            }
            else if (block is U3DBlockCLODMeshProgressiveContinuation)
            {
                var meshCont = block as U3DBlockCLODMeshProgressiveContinuation;
                meshCont.CLODMesh.Pointer.ContinuationPointers.Remove(meshCont.Pointer);
            }
            else if (block is U3DBlockRightHemisphere)
                ModelPalette.Remove(block.Name);
            else if (block is U3DBlockLineSet)
                ModelPalette.Remove(block.Name);
            else if (block is U3DBlockLineSetContinuation)
            {
                var lineSetCont = block as U3DBlockLineSetContinuation;
                lineSetCont.LineSet.Pointer.ContinuationPointers.Remove(lineSetCont.Pointer);
            }
            else if (block is U3DBlockPointSet)
                ModelPalette.Remove(block.Name);
            else if (block is U3DBlockPointSetContinuation)
            {
                var pointSetCont = block as U3DBlockPointSetContinuation;
                pointSetCont.PointSet.Pointer.ContinuationPointers.Remove(pointSetCont.Pointer);
            }
            else if (block is U3DBlockTextureResource)
                TexturePalette.Remove(block.Name);
            else if (block is U3DBlockTextureContinuation)
                Continuations.Remove(pointer);
            else if (block is U3DBlockMaterialResource)
                MaterialPalette.Remove(block.Name);
            else if (block is U3DBlockLitTextureShader)
                ShaderPalette.Remove(block.Name);
            else if (block is U3DBlockViewNode)
                ViewNodePalette.Remove(block.Name);
            else if (block is U3DBlockLightResource)
                LightPalette.Remove(block.Name);
        }


        /// <summary>
        /// Records offset in file and sets up base meta data for the given block.
        /// Call this after the block is written to the given streamPosition.
        /// </summary>
        /// <param name="streamPosition">The current write position in the file</param>
        /// <param name="block">The U3D block that was written at the stream position</param>
        public void RegisterBlock(long streamPosition, U3DBlock block)
        {
            int size = block.Size;
            var blockPointer = CreateBlockPointer(block, streamPosition, size);
            // The pointer is set on the block before the palette dispatch, because continuation
            // branches read it back through the block.
            block.SetBlockPointer(blockPointer);
            BlockPointers.Add(blockPointer);
            if (block is U3DBlockModifierChain)
            {
                U3DBlockModifierChain chain = block as U3DBlockModifierChain;
                foreach (var b in chain.U3DModifierDeclarationList)
                {
                    //Associate all the declaration blocks of the chain with its U3D block
                    b.SetBlockPointer(blockPointer);
                }
                //Use first block in a model chain to count as agent block for the entire chain.
                block = chain.U3DModifierDeclarationList[0];
            }

            // Palette assignment uses the indexer, so a later block with the same name replaces
            // the earlier pointer instead of throwing.
            if (block is U3DBlockGroupNode)
                NodePalette[block.Name] = blockPointer;
            else if (block is U3DBlockModelNode)
                NodePalette[block.Name] = blockPointer;
            else if (block is U3DBlockLightNode)
                NodePalette[block.Name] = blockPointer;
            else if (block is U3DBlockCLODMesh)
                ModelPalette[block.Name] = blockPointer;
            else if (block is U3DBlockCLODMeshContinuation)
            {
                var meshCont = block as U3DBlockCLODMeshContinuation;
                meshCont.CLODMesh.Pointer.ContinuationPointers.Add(meshCont.Pointer);
            }
            else if (block is U3DBlockCLODMeshProgressiveContinuation)
            {
                var meshCont = block as U3DBlockCLODMeshProgressiveContinuation;
                meshCont.CLODMesh.Pointer.ContinuationPointers.Add(meshCont.Pointer);
            }
            else if (block is U3DBlockRightHemisphere)
            {
                ModelPalette[block.Name] = blockPointer;
                // Taken from the block's file, not the block; a later new-object-type block can
                // still override it below.
                RightHemisphereType = block.File.RightHemisphereType;
            }
            else if (block is U3DBlockLineSet)
                ModelPalette[block.Name] = blockPointer;
            else if (block is U3DBlockLineSetContinuation)
            {
                var lineSetCont = block as U3DBlockLineSetContinuation;
                lineSetCont.LineSet.Pointer.ContinuationPointers.Add(lineSetCont.Pointer);
            }
            else if (block is U3DBlockPointSet)
                ModelPalette[block.Name] = blockPointer;
            else if (block is U3DBlockPointSetContinuation)
            {
                var pointSetCont = block as U3DBlockPointSetContinuation;
                pointSetCont.PointSet.Pointer.ContinuationPointers.Add(pointSetCont.Pointer);
            }
            else if (block is U3DBlockTextureResource)
                TexturePalette[block.Name] = blockPointer;
            else if (block is U3DBlockTextureContinuation)
                Continuations.Add(blockPointer);
            else if (block is U3DBlockMaterialResource)
                MaterialPalette[block.Name] = blockPointer;
            else if (block is U3DBlockLitTextureShader)
                ShaderPalette[block.Name] = blockPointer;
            else if (block is U3DBlockViewNode)
                ViewNodePalette[block.Name] = blockPointer;
            else if (block is U3DBlockLightResource)
                LightPalette[block.Name] = blockPointer;

            // Checked separately from the chain above, so it applies even when a block matched one
            // of the palette cases.
            if (block is U3DBlockNewObjectType)
            {
                U3DBlockNewObjectType newTypeBlock = block as U3DBlockNewObjectType;
                if (newTypeBlock.IsRightHemisphereType)
                    RightHemisphereType = newTypeBlock.NewDeclarationBlockType;
            }
        }

        private U3DBlockPointer CreateBlockPointer(U3DBlock block, long streamPosition, int size)
        {
            return new U3DBlockPointer(this, block.Name, streamPosition, size);
        }

        /// <summary>
        /// Creates a block pointer that does not match a currently existing block.
        /// It will not act upon the file skeleton until it is registered to a file through the file changes.
        /// </summary>
        /// <param name="newBlock">The new block that the pointer will point to once one is registered.</param>
        /// <returns>A block pointer that does not actually point at any bytes, but instead will at some point wrap a new block.</returns>
        public U3DBlockPointer CreateNewBlockPointer(U3DBlock newBlock)
        {
            U3DBlockPointer blockPointer = new U3DNewBlockPointer(this, newBlock);
            return blockPointer;
        }

        /// <summary>
        /// Attempts to change the name of a block pointer.
        /// An alternative to doing this outside the File Skeleton, as the name is also a key in many
        /// internally kept dictionaries.
        /// </summary>
        /// <param name="blockPointer">The pointer that we want to change the name of.</param>
        /// <param name="newName">New name for the block pointer.</param>
        public void TryChangeBlockPointerName(U3DBlockPointer blockPointer, string newName)
        {
            string originalName = blockPointer.Name;
            if (originalName == newName)
                return;
            blockPointer.Name = newName;
            //Try to change name in the dictionaries that use the name as the key.
            _ = RenamePaletteKey(NodePalette, originalName, newName, blockPointer)
                || RenamePaletteKey(ModelPalette, originalName, newName, blockPointer)
                || RenamePaletteKey(TexturePalette, originalName, newName, blockPointer)
                || RenamePaletteKey(MaterialPalette, originalName, newName, blockPointer)
                || RenamePaletteKey(ShaderPalette, originalName, newName, blockPointer)
                || RenamePaletteKey(ViewNodePalette, originalName, newName, blockPointer)
                || RenamePaletteKey(LightPalette, originalName, newName, blockPointer);
        }

        private static bool RenamePaletteKey(Dictionary<string, U3DBlockPointer> palette, string originalName,
            string newName, U3DBlockPointer blockPointer)
        {
            U3DBlockPointer existing;
            if (!palette.TryGetValue(originalName, out existing) || !ReferenceEquals(existing, blockPointer))
                return false;
            palette.Remove(originalName);
            palette.Add(newName, blockPointer);
            return true;
        }
        #endregion
    }
}
