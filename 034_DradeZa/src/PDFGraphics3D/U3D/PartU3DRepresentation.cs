/*
 * Tracks the U3D blocks behind one part: its model node, an optional shading modifier, the model
 * resource with its continuation blocks, and the shaders it uses. Each constructor raises
 * ReferenceCount on the model resource and on each shader, so the counts show how many parts share
 * them. RemoveVertexColors uses that count to choose between editing the resource in place and
 * cloning it. Every edit is recorded on Editor.CurrentFileChange as a block change. When a shared
 * object is swapped, paired do and undo actions move the reference counts and the stored pointer
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;

namespace DradeZa.PDFGraphics3D.U3D
{
  public class PartU3DRepresentation
  {
    public readonly U3DFileEditor Editor;

    public readonly string Name;

    public readonly U3DBlockPointer ModelNodePointer;

    public readonly U3DBlockPointer ShadingModifierPointer;

    /// <summary>
    /// Replaced only by the do and undo actions that RemoveVertexColors registers.
    /// </summary>
    public U3DBlockPointer ModelResourcePointer { get; private set; }

    /// <summary>
    /// Filled by the CLOD mesh, line set and point set constructors. The right hemisphere
    /// constructor leaves it empty, so vertex color removal there touches only the main block.
    /// </summary>
    public readonly List<U3DBlockPointer> ModelResourceContinuationPointers = new List<U3DBlockPointer>();

    public readonly List<ShaderU3DRepresentation> ShaderRepresentations;

    /// <summary>
    /// Set to Mesh, Line or Point by the constructor, and passed as the attributes of any shading
    /// modifier that AddShadingModifier adds.
    /// </summary>
    private readonly ShaderAttribFlags _shaderAttribFlags;

    public PartU3DRepresentation(
      U3DFileEditor editor,
      U3DBlockModelNode modelNode,
      U3DBlockRightHemisphere meshBlock,
      List<ShaderU3DRepresentation> shaderRepresentations)
    {
      this._shaderAttribFlags = ShaderAttribFlags.Mesh;
      this.Editor = editor;
      this.Name = meshBlock.Name;
      this.ModelNodePointer = modelNode.Pointer;
      // ShadingModifierPointer stays null when the node has no shading modifier.
      if (modelNode.ShadingModifier != null)
        this.ShadingModifierPointer = modelNode.ShadingModifier.Pointer;
      this.ModelResourcePointer = meshBlock.Pointer;
      // The count records how many parts use this resource. RemoveVertexColors edits the block in
      // place only when the count is 1.
      ++this.ModelResourcePointer.ReferenceCount;
      this.ShaderRepresentations = shaderRepresentations;
      // This constructor iterates the list without a null check, so it needs a non-null shader
      // list.
      foreach (ShaderU3DRepresentation shaderRepresentation in shaderRepresentations)
        ++shaderRepresentation.ReferenceCount;
    }

    public PartU3DRepresentation(
      U3DFileEditor editor,
      U3DBlockModelNode modelNode,
      U3DBlockCLODMesh meshBlock,
      List<ShaderU3DRepresentation> shaderRepresentations)
    {
      this._shaderAttribFlags = ShaderAttribFlags.Mesh;
      this.Editor = editor;
      this.Name = meshBlock.Name;
      this.ModelNodePointer = modelNode.Pointer;
      if (modelNode.ShadingModifier != null)
        this.ShadingModifierPointer = modelNode.ShadingModifier.Pointer;
      this.ModelResourcePointer = meshBlock.Pointer;
      ++this.ModelResourcePointer.ReferenceCount;
      // The continuation blocks are collected so that vertex color removal reaches every block of
      // the mesh.
      this.ModelResourceContinuationPointers.AddRange(meshBlock.CLODMeshBaseContinuations.Select<AU3DBlockCLODMeshBaseContinuation, U3DBlockPointer>((Func<AU3DBlockCLODMeshBaseContinuation, U3DBlockPointer>) (block => block.Pointer)));
      this.ShaderRepresentations = shaderRepresentations;
      // A null shader list is stored as-is and no shader counts change.
      if (shaderRepresentations == null)
        return;
      foreach (ShaderU3DRepresentation shaderRepresentation in shaderRepresentations)
        ++shaderRepresentation.ReferenceCount;
    }

    public PartU3DRepresentation(
      U3DFileEditor editor,
      U3DBlockModelNode modelNode,
      U3DBlockLineSet lineBlock,
      List<ShaderU3DRepresentation> shaderRepresentations)
    {
      this._shaderAttribFlags = ShaderAttribFlags.Line;
      this.Editor = editor;
      this.Name = lineBlock.Name;
      this.ModelNodePointer = modelNode.Pointer;
      if (modelNode.ShadingModifier != null)
        this.ShadingModifierPointer = modelNode.ShadingModifier.Pointer;
      this.ModelResourcePointer = lineBlock.Pointer;
      ++this.ModelResourcePointer.ReferenceCount;
      this.ModelResourceContinuationPointers.AddRange(lineBlock.Continuations.Select<U3DBlockLineSetContinuation, U3DBlockPointer>((Func<U3DBlockLineSetContinuation, U3DBlockPointer>) (block => block.Pointer)));
      this.ShaderRepresentations = shaderRepresentations;
      if (shaderRepresentations == null)
        return;
      foreach (ShaderU3DRepresentation shaderRepresentation in shaderRepresentations)
        ++shaderRepresentation.ReferenceCount;
    }

    public PartU3DRepresentation(
      U3DFileEditor editor,
      U3DBlockModelNode modelNode,
      U3DBlockPointSet pointBlock,
      List<ShaderU3DRepresentation> shaderRepresentations)
    {
      this._shaderAttribFlags = ShaderAttribFlags.Point;
      this.Editor = editor;
      this.Name = pointBlock.Name;
      this.ModelNodePointer = modelNode.Pointer;
      if (modelNode.ShadingModifier != null)
        this.ShadingModifierPointer = modelNode.ShadingModifier.Pointer;
      this.ModelResourcePointer = pointBlock.Pointer;
      ++this.ModelResourcePointer.ReferenceCount;
      // A point set adds exactly one continuation pointer.
      this.ModelResourceContinuationPointers.Add(pointBlock.PointSetContinuation.Pointer);
      this.ShaderRepresentations = shaderRepresentations;
      if (shaderRepresentations == null)
        return;
      foreach (ShaderU3DRepresentation shaderRepresentation in shaderRepresentations)
        ++shaderRepresentation.ReferenceCount;
    }

    /// <summary>
    /// Swaps the shader at one slot of the shading modifier. An index outside the list is ignored
    /// and no change is recorded.
    /// </summary>
    public void ChangeShader(int index, ShaderU3DRepresentation newShaderRep)
    {
      if (index < 0 || index >= this.ShaderRepresentations.Count)
        return;
      ShaderU3DRepresentation oldRep = this.ShaderRepresentations[index];
      this.ShaderRepresentations[index] = newShaderRep;
      // Records that the shading modifier's slot at index now names the new shader.
      U3DShadingModifierShaderNameChange shaderNameChange = new U3DShadingModifierShaderNameChange(this.ShadingModifierPointer, index, oldRep.Name, newShaderRep.Name);
      this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) shaderNameChange);
      // The reference moves from the old shader to the new one only when the change is done; undo
      // moves it back and restores the slot.
      this.Editor.CurrentFileChange.AddDoAction((Action) (() =>
      {
        --oldRep.ReferenceCount;
        ++newShaderRep.ReferenceCount;
        this.ShaderRepresentations[index] = newShaderRep;
      }));
      this.Editor.CurrentFileChange.AddUndoAction((Action) (() =>
      {
        --newShaderRep.ReferenceCount;
        ++oldRep.ReferenceCount;
        this.ShaderRepresentations[index] = oldRep;
      }));
    }

    /// <summary>
    /// The caller supplies the old value so the recorded change can be reversed. Nothing in this
    /// object changes here.
    /// </summary>
    public void ChangeShadingModifierAttributes(ShaderAttribFlags oldValue, ShaderAttribFlags newValue)
    {
      U3DShadingModifierAttributesChange attributesChange = new U3DShadingModifierAttributesChange(this.ShadingModifierPointer, oldValue, newValue);
      this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) attributesChange);
    }

    public void ChangeShadingModifierBlockName(string oldValue, string newValue)
    {
      U3DShadingModifierBlockNameChange nameChange = new U3DShadingModifierBlockNameChange(this.ShadingModifierPointer, oldValue, newValue);
      this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) nameChange);
    }

    /// <summary>
    /// Points the model node at a different model resource by name.
    /// </summary>
    private void ChangeModelResource(string oldName, string newName)
    {
      U3DModelNodeResourceNameChange resourceNameChange = new U3DModelNodeResourceNameChange(this.ModelNodePointer, oldName, newName);
      this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) resourceNameChange);
    }

    /// <summary>
    /// Three cases. If a colorless copy already exists, it is reused. If this part is the only
    /// user, colors are stripped in place. Otherwise the resource is cloned and the clone is
    /// stripped. For example, with a count of 3, the clone is used and the do action lowers the old
    /// count to 2.
    /// </summary>
    public void RemoveVertexColors()
    {
      U3DBlockPointer oldResource = this.ModelResourcePointer;
      U3DBlockPointer newResource;
      // The editor hands back the colorless resource made by an earlier call, so parts that share
      // a resource do not each create a new copy.
      if (this.Editor.ModelResourceHasAlreadyHadVertexColorsRemoved(this.ModelResourcePointer))
      {
        newResource = this.Editor.GetColorlessModelResource(this.ModelResourcePointer);
      }
      else
      {
        // With a single user, the resource and every continuation block are stripped in place, and
        // newResource equals oldResource.
        if (this.ModelResourcePointer.ReferenceCount == 1U)
        {
          newResource = oldResource;
          RemoveVertexColorsChange removeVertexColorsChange = new RemoveVertexColorsChange(this.ModelResourcePointer);
          this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) removeVertexColorsChange);
          foreach (U3DBlockPointer resourceContinuationPointer in this.ModelResourceContinuationPointers)
          {
            RemoveVertexColorsChange removeVertexColorsChange2 = new RemoveVertexColorsChange(resourceContinuationPointer);
            this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) removeVertexColorsChange2);
          }
        }
        else
        {
          U3DBlockPointer clone = this.Editor.CloneModelResourcePointer(this.ModelResourcePointer);
          newResource = clone;
          // The clone is registered in the model palette under its own name, so the node's
          // resource name change can find it.
          this.Editor.Skeleton.ModelPalette.Add(clone.Name, clone);
          RemoveVertexColorsChange removeVertexColorsChange = new RemoveVertexColorsChange(clone);
          this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) removeVertexColorsChange);
          // The clone's own continuation pointers are stripped, not this part's list, which still
          // refers to the shared original.
          foreach (U3DBlockPointer continuationPointer in clone.ContinuationPointers)
          {
            RemoveVertexColorsChange removeVertexColorsChange2 = new RemoveVertexColorsChange(continuationPointer);
            this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) removeVertexColorsChange2);
          }
        }
      }
      // A reference comparison. On the in-place path no rename or count change is needed.
      if ((object) oldResource == (object) newResource)
        return;
      this.ChangeModelResource(oldResource.Name, newResource.Name);
      // Do and undo each release the current resource's count before swapping the pointer and
      // counting the new one, which keeps counts balanced across repeated undo and redo.
      this.Editor.CurrentFileChange.AddDoAction((Action) (() =>
      {
        --this.ModelResourcePointer.ReferenceCount;
        this.ModelResourcePointer = newResource;
        ++this.ModelResourcePointer.ReferenceCount;
      }));
      this.Editor.CurrentFileChange.AddUndoAction((Action) (() =>
      {
        --this.ModelResourcePointer.ReferenceCount;
        this.ModelResourcePointer = oldResource;
        ++this.ModelResourcePointer.ReferenceCount;
      }));
    }

    /// <summary>
    /// Records a new shading modifier on the model node that names the given shader, flagged for
    /// this part's kind. ShadingModifierPointer is not updated and the shader's count is not
    /// raised.
    /// </summary>
    public void AddShadingModifier(ShaderU3DRepresentation shaderRepresentation)
    {
      AddShadingModifierChange shadingModifierChange = new AddShadingModifierChange(this.ModelNodePointer, shaderRepresentation.Name, this._shaderAttribFlags);
      this.Editor.CurrentFileChange.AddBlockChange((U3DBlockChange) shadingModifierChange);
    }
  }
}
