/*
 * Groups the material, lit texture shader and texture resource blocks of one shader and counts how
 * many parts use it. It builds block changes for the material color, the material name and the
 * texture blend functions. These changes are returned to the caller rather than queued.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using U3DExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3D.U3D
{
  public class ShaderU3DRepresentation
  {
    public readonly U3DBlockPointer MaterialBlockPointer;

    public readonly U3DBlockPointer LitTextureShaderBlockPointer;

    public readonly List<U3DBlockPointer> TextureResourceBlockPointers;

    public readonly U3DFileEditor Editor;

    public readonly string Name;

    /// <summary>
    /// Starts at zero. PartU3DRepresentation constructors and ChangeShader actions raise and lower
    /// it.
    /// </summary>
    public int ReferenceCount;

    public ShaderU3DRepresentation(
      U3DFileEditor editor,
      string name,
      U3DBlockPointer materialResource,
      U3DBlockPointer litTextureShader = null,
      List<U3DBlockPointer> texturePointers = null)
    {
      this.Editor = editor;
      this.Name = name;
      this.MaterialBlockPointer = materialResource;
      // A null material, shader or texture list is allowed and is simply not counted.
      if (this.MaterialBlockPointer != null)
        ++this.MaterialBlockPointer.ReferenceCount;
      this.LitTextureShaderBlockPointer = litTextureShader;
      if (this.LitTextureShaderBlockPointer != null)
        ++this.LitTextureShaderBlockPointer.ReferenceCount;
      this.TextureResourceBlockPointers = texturePointers;
      if (this.TextureResourceBlockPointers == null)
        return;
      foreach (U3DBlockPointer resourceBlockPointer in this.TextureResourceBlockPointers)
        ++resourceBlockPointer.ReferenceCount;
    }

    /// <summary>
    /// The change is only built, not added to the editor; the caller decides when to record it.
    /// </summary>
    public U3DBlockChange GetMaterialColorChange(BBColor4 oldColor, BBColor4 newColor)
    {
      MaterialColorChange materialColorChange = new MaterialColorChange(this.MaterialBlockPointer);
      materialColorChange.OldColor = oldColor;
      materialColorChange.NewColor = newColor;
      return (U3DBlockChange) materialColorChange;
    }

    public U3DBlockChange GetMaterialChange(string newMaterialName)
    {
      // The change targets the lit texture shader block, which names the material. The old name
      // comes from the current material block.
      MaterialChange materialChange = new MaterialChange(this.LitTextureShaderBlockPointer);
      materialChange.OldMaterialName = this.MaterialBlockPointer.Name;
      materialChange.NewMaterialName = newMaterialName;
      return (U3DBlockChange) materialChange;
    }

    /// <summary>
    /// Builds one change per texture item of the shader, in list order. Each change uses the item's
    /// index and current blend function and moves it to the same new function. No texture items
    /// gives an empty list.
    /// </summary>
    public List<TextureItemBlendFunctionChange> GetTextureBlendFunctionChange(
      Shader3D shader,
      TextureBlendFunction blendFunction)
    {
      List<TextureItemBlendFunctionChange> blendFunctionChangeList = new List<TextureItemBlendFunctionChange>();
      U3DExtTypes.U3DTextureInformation.BlendFunctionType u3dBlendFunction = Shader3D.ConvertFromBlendFunction(blendFunction);
      for (int i = 0; i < shader.TextureItemList.Count; ++i)
      {
        U3DExtTypes.U3DTextureInformation.BlendFunctionType fromBlendFunction = Shader3D.ConvertFromBlendFunction(shader.TextureItemList[i].BlendFunction);
        TextureItemBlendFunctionChange blendFunctionChange = new TextureItemBlendFunctionChange(this.LitTextureShaderBlockPointer, i, fromBlendFunction, u3dBlendFunction);
        blendFunctionChangeList.Add(blendFunctionChange);
      }
      return blendFunctionChangeList;
    }
  }
}
