/*
 * Defines edits that can be applied to blocks of a U3D model, each held as a small object. The
 * edit records which block it targets and the old and new values, and its Do method writes the new
 * value into a given block. Most Do methods first unwrap a U3DBlockModifierChain: element 0 holds
 * the node or mesh, and element 1 of the declaration list holds the shading modifier. Blocks of
 * any other shape are silently left unchanged.
 */
using System;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Base of all edits; the caller resolves BlockPointer to a block and passes that block to Do.
    /// </summary>
    public abstract class U3DBlockChange
    {
        /// <summary>
        /// Identifies the target block; the Do methods here work only on the block argument and
        /// never read this field.
        /// </summary>
        public readonly U3DBlockPointer BlockPointer;

        public abstract void Do(U3DBlock block);

        public U3DBlockChange(U3DBlockPointer blockPointer)
        {
            BlockPointer = blockPointer;
        }
    }

    public class U3DNameChange : U3DBlockChange
    {
        public readonly string OldName;
        public readonly string NewName;

        public U3DNameChange(U3DBlockPointer blockPointer, string oldName, string newName) : base(blockPointer)
        {
            OldName = oldName;
            NewName = newName;
        }

        /// <summary>
        /// Writes only NewName; OldName is stored with the edit but Do does not compare against it.
        /// </summary>
        public override void Do(U3DBlock block)
        {
            block.SetName(NewName);
        }
    }

    public class U3DParentNameChange : U3DBlockChange
    {
        public readonly string OldName;
        public readonly string NewName;

        public U3DParentNameChange(U3DBlockPointer blockPointer, string oldName, string newName) : base(blockPointer)
        {
            OldName = oldName;
            NewName = newName;
        }

        public override void Do(U3DBlock block)
        {
            // A modifier chain is replaced by its first element, so the rename reaches the node
            // that the chain wraps.
            if (block is U3DBlockModifierChain)
            {
                block = (block as U3DBlockModifierChain)[0];
            }

            var node = block as U3DBlockNode;
            if (node == null)
            {
                return;
            }

            // Only the first parent whose name equals OldName is renamed; if no parent matches, or
            // the block is not a U3DBlockNode, nothing changes.
            int index = node.ParentNodes.FindIndex(parent => parent.Name == OldName);
            if (index == -1)
            {
                return;
            }

            node.ParentNodes[index].Name = NewName;
        }
    }

    public class U3DMetadataChange : U3DBlockChange
    {
        public readonly string Key;
        public readonly string OldValue;
        public readonly string NewValue;

        public U3DMetadataChange(U3DBlockPointer blockPointer, string key, string oldValue, string newValue) :
            base(blockPointer)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockModifierChain)
            {
                block = (block as U3DBlockModifierChain)[0];
            }

            U3DMetaData metaData;

            // A block with no metadata first gets a new U3DMetaData built around an empty
            // RHAdobeMetaDataDict, so that the lookup below has a collection to search.
            if (block.MetaData == null)
            {
                U3DMetaData blockMetaData = new U3DMetaData(new U3DMetaData.RHAdobeMetaDataDict(""));
                block.AddMetaData(blockMetaData);
            }
            // The value is written only if an "RHAdobeMeta" entry exists; the indexer assignment
            // adds Key when it is absent and overwrites it otherwise.
            if (block.MetaData.TryGetValue("RHAdobeMeta", out metaData))
            {
                string value;
                metaData.RHAdobeMetaData.TryGetValue(Key, out value);
                metaData.RHAdobeMetaData[Key] = NewValue;
            }
        }
    }

    public class U3DShadingModifierShaderNameChange : U3DBlockChange
    {
        public readonly int ShaderIndex;
        public readonly string OldName;
        public readonly string NewName;

        public U3DShadingModifierShaderNameChange(U3DBlockPointer pointer, int shaderIndex, string oldName, string newName) : base(pointer)
        {
            ShaderIndex = shaderIndex;
            OldName = oldName;
            NewName = newName;
        }

        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockModifierChain)
            {
                // The shading modifier is expected at index 1 of the chain's declaration list;
                // blocks that are not chains are ignored.
                var shader = ((block as U3DBlockModifierChain).U3DModifierDeclarationList[1] as U3DBlockShadingModifier);
                int counter = 0;

                // ShaderIndex counts across all shader-name lists as if they were joined. Example:
                // list sizes 2 and 3 with ShaderIndex 3: the first list gives 3 >= 2, so counter
                // becomes 2. The second gives 3 < 5, so element 1 of that list is renamed. An
                // index past the total changes nothing.
                foreach (var materialNames in shader.Shaders)
                {
                    if (ShaderIndex >= counter + materialNames.Count)
                    {
                        counter += materialNames.Count;
                    }
                    else
                    {
                        materialNames[ShaderIndex - counter] = NewName;
                        break;
                    }
                }
            }
        }
    }

    public class U3DShadingModifierAttributesChange : U3DBlockChange
    {
        public readonly ShaderAttribFlags OldValue;
        public readonly ShaderAttribFlags NewValue;

        public U3DShadingModifierAttributesChange(U3DBlockPointer pointer, ShaderAttribFlags oldValue, ShaderAttribFlags newValue) : base(pointer)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override void Do(U3DBlock block)
        {
            // Replaces the whole attribute flag set with NewValue rather than merging it with the
            // current flags.
            if (block is U3DBlockModifierChain)
            {
                ((block as U3DBlockModifierChain).U3DModifierDeclarationList[1] as U3DBlockShadingModifier).Attributes = NewValue;
            }
        }
    }

    public class AddShadingModifierChange : U3DBlockChange
    {
        private readonly string _shaderName;
        private readonly ShaderAttribFlags _shaderAttribFlags;

        public AddShadingModifierChange(U3DBlockPointer blockPointer, string shaderName, ShaderAttribFlags shaderAttribFlags) : base(blockPointer)
        {
            _shaderName = shaderName;
            _shaderAttribFlags = shaderAttribFlags;
        }

        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockModifierChain)
            {
                var blockModifierChain = block as U3DBlockModifierChain;

                // The new shading modifier is built from the chain's Name plus the given shader
                // name and flags, then appended to the end of the declaration list.
                var newShader = new U3DBlockShadingModifier(blockModifierChain.Name, _shaderName, _shaderAttribFlags);
                blockModifierChain.U3DModifierDeclarationList.Add(newShader);
            }
        }
    }

    public class U3DModelNodeResourceNameChange : U3DBlockChange
    {
        public readonly string OldValue;
        public readonly string NewValue;

        public U3DModelNodeResourceNameChange(U3DBlockPointer pointer, string oldValue, string newValue) : base(pointer)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override void Do(U3DBlock block)
        {
            // Sets the resource name on the model node at index 0 of the chain; any other block is
            // left unchanged.
            if (block is U3DBlockModifierChain)
            {
                ((block as U3DBlockModifierChain).U3DModifierDeclarationList[0] as U3DBlockModelNode).ResourceName = NewValue;
            }
        }
    }

    public class U3DShadingModifierBlockNameChange : U3DBlockChange
    {
        public readonly string OldValue;
        public readonly string NewValue;

        public U3DShadingModifierBlockNameChange(U3DBlockPointer pointer, string oldValue, string newValue) : base(pointer)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override void Do(U3DBlock block)
        {
            // Renames the shading modifier block at index 1 of the chain, not the chain itself.
            if (block is U3DBlockModifierChain)
            {
                ((block as U3DBlockModifierChain).U3DModifierDeclarationList[1] as U3DBlockShadingModifier).SetName(NewValue);
            }
        }
    }

    public class RemoveVertexColorsChange : U3DBlockChange
    {
        public RemoveVertexColorsChange(U3DBlockPointer blockPointer) : base(blockPointer)
        {
        }

        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockModifierChain)
            {
                // The chain is swapped for its first declaration, so the type checks below test
                // the wrapped geometry block.
                block = (block as U3DBlockModifierChain).U3DModifierDeclarationList[0];
            }
            if (block is U3DBlockCLODMesh)
            {
                ChangeCLODMesh(block);
            }
            else if (block is U3DBlockCLODMeshContinuation)
            {
                var continuation = block as U3DBlockCLODMeshContinuation;
                continuation.RemoveVertexColors();
                // For CLOD continuations the continuation drops its own colors and then the mesh
                // it belongs to is cleared as well, so the two stay consistent.
                ChangeCLODMesh(continuation.CLODMesh);
            }
            else if (block is U3DBlockCLODMeshProgressiveContinuation)
            {
                var continuation = block as U3DBlockCLODMeshProgressiveContinuation;
                continuation.RemoveVertexColors();
                ChangeCLODMesh(continuation.CLODMesh);
            }
            else if (block is U3DBlockRightHemisphere)
            {
                (block as U3DBlockRightHemisphere).RemoveVertexColors();
            }
            else if (block is U3DBlockLineSet)
            {
                var lineSet = block as U3DBlockLineSet;

                // Line and point sets get the same treatment as CLOD meshes: both color counts go
                // to zero and every shading description loses its attribute flags.
                lineSet.LineSetDescription.DiffuseColorCount = 0;
                lineSet.LineSetDescription.SpecularColorCount = 0;

                foreach (var shadingDescription in lineSet.LineSetDescription.ShadingDescriptions)
                {
                    shadingDescription.Attributes = U3DShadingDescription.ShadingFlags.None;
                }
            }
            else if (block is U3DBlockLineSetContinuation)
            {
                (block as U3DBlockLineSetContinuation).RemoveVertexColors();
            }
            else if (block is U3DBlockPointSet)
            {
                var lineSet = block as U3DBlockPointSet;

                lineSet.PointSetDescription.DiffuseCount = 0;
                lineSet.PointSetDescription.SpecularCount = 0;

                foreach (var shadingDescription in lineSet.PointSetDescription.ShadingDescriptions)
                {
                    shadingDescription.Attributes = U3DShadingDescription.ShadingFlags.None;
                }
            }
            else if (block is U3DBlockPointSetContinuation)
            {
                (block as U3DBlockPointSetContinuation).RemoveVertexColors();
            }
        }

        /// <summary>
        /// Sets the mesh description's diffuse and specular color counts to zero and resets each
        /// shading description's flags to None.
        /// </summary>
        private static void ChangeCLODMesh(U3DBlock block)
        {
            var mesh = block as U3DBlockCLODMesh;
            mesh.MeshDescription.DiffuseColorCount = 0;
            mesh.MeshDescription.SpecularColorCount = 0;

            foreach (var shadingDescription in mesh.MeshDescription.ShadingDescriptions)
            {
                shadingDescription.Attributes = U3DShadingDescription.ShadingFlags.None;
            }
        }
    }
}
