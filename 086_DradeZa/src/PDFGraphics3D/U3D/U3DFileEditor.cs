/*
 * Records edits to a U3D file skeleton that backs a 3D annotation, so that each edit can be
 * applied and undone later. The editor maps scene shaders, parts and groups to their U3D block
 * representations. Edit methods turn one scene-level change into block changes, new blocks and
 * paired do/undo actions, all added to the current file change. A caller must call BeginFileChange
 * before any edit, because the edit methods use that change without a null check. EndFileChange
 * hands the change back, and CreateTransaction applies an edit action inside a document
 * transaction. Disposal removes shader, material and model blocks that no longer have references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix;

namespace DradeZa.PDFGraphics3D.U3D
{
    public class U3DFileEditor : IDisposable
    {
        /// <summary>
        /// Holds the shader, material, texture and model palettes. New names are checked against
        /// these palettes, and do/undo actions add or remove entries in them.
        /// </summary>
        public readonly U3DFileSkeleton Skeleton;

        private readonly Annotation3D _annotation3D;

        private bool _disposed = false;

        /// <summary>
        /// Null outside a BeginFileChange/EndFileChange pair; every edit method below adds to it
        /// directly.
        /// </summary>
        private U3DFileChange _currentFileChange = null;
        internal U3DFileChange CurrentFileChange => _currentFileChange;

        internal Scene3D Scene => _annotation3D.Scene;
        internal SceneData SceneData => Scene.SceneData;


        #region U3D File Shading Information

        /// <summary>
        /// Uses a value comparer, so a newly built shader with the same values as a registered one
        /// finds that registered instance and reuses its blocks instead of creating duplicates.
        /// </summary>
        private Dictionary<Shader3D, Shader3D> _existingShaderLookupDictionary =
            new(new Shader3D.ValueComparer());
            
        /// <summary>
        /// Also compared by value, so shaders whose materials are equal share one material resource
        /// block.
        /// </summary>
        private Dictionary<Material3D, U3DBlockPointer> _materialLookupDictionary =
            new(new Material3D.ValueComparer());

        private Dictionary<string, U3DBlockPointer> _textureLookupDictionary =
            new();

        /// <summary>
        /// These three maps use the key types' default equality, unlike the two value-compared
        /// lookups above.
        /// </summary>
        private Dictionary<Shader3D, ShaderU3DRepresentation> _shaderRepresentations =
            new();

        private Dictionary<APart3D, PartU3DRepresentation> _partRepresentations =
            new();

        private Dictionary<SceneNode, PartGroupU3DRepresentation> _groupRepresentations =
            new();

        #endregion

        public U3DFileEditor(U3DFileSkeleton skeleton, Annotation3D annot3D)
        {
            Skeleton = skeleton;
            _annotation3D = annot3D;
        }

        /// <summary>
        /// The finalizer runs the same cleanup as Dispose, since Dispose(bool) does not branch on
        /// its argument.
        /// </summary>
        ~U3DFileEditor() => Dispose(false);
        
        /// <summary>
        /// The _disposed guard makes repeat calls do nothing.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            
            foreach (var kvp in _existingShaderLookupDictionary)
            {
                kvp.Key?.Dispose();
                kvp.Value?.Dispose();
            }
            
            // Must run before the representation maps are cleared, because it walks
            // _shaderRepresentations to find unreferenced blocks.
            CleanSkeletonOfUnusedBlocks();

            foreach (var kvp in _shaderRepresentations)
            {
                kvp.Key?.Dispose();
            }
            _shaderRepresentations.Clear();

            foreach (var kvp in _partRepresentations)
            {
                kvp.Key?.Dispose();
            }
            _partRepresentations.Clear();

            foreach (var kvp in _groupRepresentations)
            {
                kvp.Key?.Dispose();
            }
            _groupRepresentations.Clear();
            
            Skeleton.ClearChanges();

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        #region Transaction Handling

        /// <summary>
        /// Replaces any open change without returning it. The name later becomes the document
        /// transaction name.
        /// </summary>
        public void BeginFileChange(string name)
        {
            _currentFileChange = new U3DFileChange(Skeleton, name);
        }

        /// <summary>
        /// Returns null when no change is open; edits fail after this until the next
        /// BeginFileChange.
        /// </summary>
        public U3DFileChange EndFileChange()
        {
            var change = _currentFileChange;
            _currentFileChange = null;

            return change;
        }

        /// <summary>
        /// Opens a document transaction named after the action's file change, applies the action
        /// once, and closes the transaction. The returned transaction carries the given visibility.
        /// </summary>
        public DocumentTransaction CreateTransaction(AU3DEditAction editAction, bool isVisible = true)
        {
            var t = _annotation3D.Document.TransactionStart(editAction.FileChange.Name);
            t.Visible = isVisible;

            // Applied between TransactionStart and TransactionEnd so that the edit is recorded
            // inside this transaction.
            _annotation3D.Document.Edit3D(_annotation3D, editAction).Redo();

            _annotation3D.Document.TransactionEnd();

            return t;
        }

        #endregion

        #region U3D File Representation Handling

        public bool TryFindMatchingShader(Shader3D shader, out Shader3D existingShader)
        {
            return _existingShaderLookupDictionary.TryGetValue(shader, out existingShader);
        }

        /// <summary>
        /// Dictionary.Add throws if the same shader key is registered twice. For the value lookups,
        /// the first registration wins: the ContainsKey guards keep earlier shader, material and
        /// texture entries.
        /// </summary>
        public void RegisterFileRepresentation(Shader3D shader3D, ShaderU3DRepresentation fileRepresentation)
        {
            _shaderRepresentations.Add(shader3D, fileRepresentation);
            
            if (!_existingShaderLookupDictionary.ContainsKey(shader3D))
                _existingShaderLookupDictionary.Add(shader3D, shader3D);

            var material = shader3D.GetMaterial();
            if (!_materialLookupDictionary.ContainsKey(material))
                _materialLookupDictionary.Add(material, fileRepresentation.MaterialBlockPointer);

            // Textures are optional; a texture name already in the lookup keeps its earlier
            // pointer.
            if (fileRepresentation.TextureResourceBlockPointers != null)
            {
                foreach (var texturePointer in fileRepresentation.TextureResourceBlockPointers)
                {
                    if (!_textureLookupDictionary.ContainsKey(texturePointer.Name))
                        _textureLookupDictionary.Add(texturePointer.Name, texturePointer);
                }
            }
        }
        
        /// <summary>
        /// Add throws if this part is already registered.
        /// </summary>
        public void RegisterFileRepresentation(APart3D part, PartU3DRepresentation fileRepresentation)
        {
            _partRepresentations.Add(part, fileRepresentation);
        }
        
        public void RegisterFileRepresentation(SceneNode group, PartGroupU3DRepresentation fileRepresentation)
        {
            _groupRepresentations.Add(group, fileRepresentation);
        }

        /// <summary>
        /// Returns null for an unregistered shader; callers such as ChangeShaderColor use the
        /// result without a check.
        /// </summary>
        public ShaderU3DRepresentation GetFileRepresentation(Shader3D shader)
        {
            ShaderU3DRepresentation representation = null;
            _shaderRepresentations.TryGetValue(shader, out representation);

            return representation;
        }
        
        public PartGroupU3DRepresentation GetFileRepresentation(SceneNode group)
        {
            PartGroupU3DRepresentation representation = null;
            _groupRepresentations.TryGetValue(group, out representation);

            return representation;
        }

        public PartU3DRepresentation GetFileRepresentation(APart3D part)
        {
            PartU3DRepresentation representation = null;
            _partRepresentations.TryGetValue(part, out representation);

            return representation;
        }

        #endregion

        #region Group Editing

        /// <summary>
        /// For each leaf part, vertex colors are removed first. A part with no shaders gets a new
        /// shader built from the color. Otherwise each shader is cloned, recolored and swapped in
        /// at the same index, so the part's shader count stays the same.
        /// </summary>
        public void SetPartColor(SceneNode group, BBColor color)
        {
            foreach (var leafPart in group.LeafParts)
            {
                // Scrap any vertex colors on the way up
                if (leafPart.HasVertexColors)
                    ProcessVertexColors(leafPart, color);

                if (leafPart.ShaderList == null || leafPart.ShaderList.Count == 0)
                {
                    Shader3D shader = new Shader3D(color);
                    AddShaderToPart(leafPart, shader);
                }
                else
                {
                    for (int i = 0; i < leafPart.ShaderList.Count; i++)
                    {
                        Shader3D oldShader = leafPart.ShaderList[i];

                        // Cloning leaves the old shader untouched, so undo can put it back and
                        // other parts that share it keep their color.
                        Shader3D newShader = oldShader.Clone();
                        newShader.SetColor(color.ToBBColor4());

                        if (newShader.TextureItemList != null)
                        {
                            foreach (var texItem in newShader.TextureItemList)
                            {
                                // Every texture's blend is switched to Multiple, so the texture
                                // combines with the new color instead of hiding it.
                                texItem.BlendFunction = TextureBlendFunction.Multiple;
                            }
                        }
                        
                        SetPartShader(leafPart, i, newShader);  
                    }
                }
            }
        }

        #endregion

        #region U3D File Blocks

        /// <summary>
        /// Returns the registered shader when one with equal values exists. Otherwise it reuses or
        /// creates a material block, collects pointers for already known textures, names the shader
        /// if needed, creates the shader block and registers everything.
        /// </summary>
        private Shader3D AddShader(Shader3D shader)
        {
            if (TryFindMatchingShader(shader, out var existingShader))
            {
                return existingShader;
            }
            
            var material = shader.GetCurrentMaterial();
            if (!_materialLookupDictionary.TryGetValue(material, out U3DBlockPointer materialResourcePointer))
            {
                materialResourcePointer = CreateMaterialResourceBlock(material);
            }
            
            List<U3DBlockPointer> textureResourcePointers = null;
            // The is-var pattern always matches, so only the null check decides. Texture names not
            // yet in the lookup are left out of the pointer list, but the full TextureItemList
            // still goes to the block. Example: items A and B with only A known gives a
            // one-pointer list.
            if (shader.TextureItemList is var textureItems && textureItems != null)
            {
                textureResourcePointers = new List<U3DBlockPointer>();
                foreach (TextureItem texIem in textureItems)
                {
                    if (_textureLookupDictionary.TryGetValue(texIem.ResourceName, out var texPointer))
                    {
                        textureResourcePointers.Add(texPointer);
                    }
                }
            }

            if (shader.Name == null)
            {
                shader.Name = GetUniqueShaderName();
            }
            
            var newItemPointer = CreateLitTextureShaderBlock(shader.Name, materialResourcePointer, shader.TextureItemList);

            // Added at once rather than through a do action, and Add throws if a shader with this
            // name is already in the dictionary.
            SceneData.ShaderDict.Add(shader.Name, shader);
            
            var fileRepresentation = new ShaderU3DRepresentation(this, newItemPointer.Name, materialResourcePointer, newItemPointer, textureResourcePointers);
            RegisterFileRepresentation(shader, fileRepresentation);
            
            return shader;
        }
        /// <summary>
        /// Builds a default lit texture shader block that names its material by the material
        /// block's name. The block is queued as a new block, and its palette entry is deferred to
        /// the do action.
        /// </summary>
        private U3DBlockPointer CreateLitTextureShaderBlock(string name, U3DBlockPointer existingMaterialResource, IReadOnlyList<TextureItem> textureItems)
        {
            var litTextureShaderBlock = U3DBlockLitTextureShader.GetDefault(null);
            
            litTextureShaderBlock.SetName(name);
            litTextureShaderBlock.SetMaterialName(existingMaterialResource.Name);

            if (textureItems != null)
            {
                // Eight slots, filled from index 0 in texture order; slots past the item count
                // stay null.
                U3DTextureInformation[] textureInformations = new U3DTextureInformation[8];
                for (int i = 0; i < textureItems.Count; i++)
                {
                    var texItem = textureItems[i];
                    textureInformations[i] = new U3DTextureInformation(texItem.ResourceName)
                    {
                        BlendFunction = Shader3D.ConvertFromBlendFunction(texItem.BlendFunction),
                        BlendConstant = texItem.BlendConstant,
                    };
                }
                
                litTextureShaderBlock.SetTextureInformation(textureInformations);
            }

            var newBlockPointer = Skeleton.CreateNewBlockPointer(litTextureShaderBlock);
            // Links the pointer and the block both ways before the block is queued.
            litTextureShaderBlock.SetBlockPointer(newBlockPointer);

            _currentFileChange.NewBlocks.Add(litTextureShaderBlock);

            // The palette entry appears only when the change is applied and is removed again on
            // undo.
            _currentFileChange.AddDoAction(() =>
            {
                Skeleton.ShaderPalette.Add(name, newBlockPointer);
            });

            _currentFileChange.AddUndoAction(() =>
            {
                Skeleton.ShaderPalette.Remove(name);
            });

            return newBlockPointer;
        }

        private int _lastSavedModelCounter = -1;
        /// <summary>
        /// Continues from the last suffix returned, whatever the base name. Example: the counter is
        /// -1 and the palette holds modelResource_0, so modelResource_0 is tried, then
        /// modelResource_1 is returned and the counter becomes 1. A caller-given base such as an
        /// existing name gets the suffix appended directly.
        /// </summary>
        public string GetUniqueModelResourceName(string baseName = null)
        {
            baseName = baseName ?? "modelResource_";

            int suffixNumber = _lastSavedModelCounter + 1;
            string uniqueName = baseName + suffixNumber;

            while (Skeleton.ModelPalette.ContainsKey(uniqueName))
            {
                uniqueName = baseName + (++suffixNumber);
            }

            _lastSavedModelCounter = suffixNumber;
            return uniqueName;
        }

        private int _lastSavedShaderCounter = -1;
        /// <summary>
        /// Checks only ShaderPalette. Palette entries arrive in deferred do actions, so the
        /// advancing counter is what keeps consecutive names distinct before the change is applied.
        /// </summary>
        public string GetUniqueShaderName()
        {
            string baseName = "shader_";

            int suffixNumber = _lastSavedShaderCounter + 1;
            string uniqueName = baseName + suffixNumber;

            while (Skeleton.ShaderPalette.ContainsKey(uniqueName))
            {
                uniqueName = baseName + (++suffixNumber);
            }

            _lastSavedShaderCounter = suffixNumber;
            return uniqueName;
        }

        private int _lastSavedMaterialCounter = -1;
        /// <summary>
        /// Picks a name free in the shader, material and texture palettes, then copies the
        /// material's colors into a new material block. Example: with material_0 taken in any
        /// palette and the counter at -1, material_1 is used.
        /// </summary>
        private U3DBlockPointer CreateMaterialResourceBlock(Material3D material)
        {
            string baseName = "material_";
            
            int suffixNumber = _lastSavedMaterialCounter + 1;
            string uniqueName = baseName + suffixNumber;

            while (Skeleton.ShaderPalette.ContainsKey(uniqueName) // Ensure the uniqueName doesn't exist in any of the three Dictionaries
                   || Skeleton.MaterialPalette.ContainsKey(uniqueName)
                   || Skeleton.TexturePalette.ContainsKey(uniqueName))
            {
                uniqueName = baseName + (++suffixNumber);
            }
            _lastSavedMaterialCounter = suffixNumber;

            var materialResource = U3DBlockMaterialResource.GetDefault(null);
            materialResource.SetName(uniqueName);
            materialResource.AmbientColor = material.Ambient;
            materialResource.DiffuseColor = material.Diffuse;
            materialResource.SpecularColor = material.Specular;
            materialResource.EmissiveColor = material.Emissive;
            // The material's power is converted to the block's reflectivity by the builder helper.
            materialResource.Reflectivity = U3DBuilder.PowerToMaterialReflectivity(material.Power);

            var newBlockPointer = Skeleton.CreateNewBlockPointer(materialResource);
            materialResource.SetBlockPointer(newBlockPointer);

            // The lookup entry is added at once, outside the do/undo actions, so later shaders
            // with an equal material reuse this block.
            _materialLookupDictionary.Add(material, newBlockPointer);
            _currentFileChange.NewBlocks.Add(materialResource);
            
            _currentFileChange.AddDoAction(() =>
            {
                Skeleton.MaterialPalette.Add(uniqueName, newBlockPointer);
            });

            _currentFileChange.AddUndoAction(() =>
            {
                Skeleton.MaterialPalette.Remove(uniqueName);
            });
            
            return newBlockPointer;
        }

        #endregion

        #region U3D File Editing
        
        /// <summary>
        /// Two paths, decided by how many references the shader's material block has.
        /// </summary>
        public void ChangeShaderColor(Shader3D shader, BBColor4 color)
        {
            var oldColor = shader.GetColor();
            var representation = GetFileRepresentation(shader);

            var p = representation.MaterialBlockPointer;
            
            // With one reference, the material block is edited in place through a color body
            // change, and the shader's own color follows in do/undo.
            if (p.ReferenceCount == 1)
            {
                // material is unique to most likely this shader, we don't need to create a new one
                var bodyChange = representation.GetMaterialColorChange(oldColor, color);
                _currentFileChange.AddBlockChange(bodyChange);

                _currentFileChange.AddDoAction(() =>
                {
                    shader.SetColor(color);
                });
            
                _currentFileChange.AddUndoAction(() =>
                {
                    shader.SetColor(oldColor);
                });
            }
            else
            {
                // Material used in multiple places, we can't change the fundamental material, have to create a new one
                var oldMaterial = shader.GetMaterial();
                var material = oldMaterial.Clone();
                material.Diffuse = color;
                // The indexer throws if the old material was never put in the lookup.
                var oldMaterialResource = _materialLookupDictionary[oldMaterial];

                if (!_materialLookupDictionary.TryGetValue(material, out var newMaterialResource))
                {
                    newMaterialResource = CreateMaterialResourceBlock(material);
                }

                var change = representation.GetMaterialChange(newMaterialResource.Name);
                
                // we can just make a material name change here
                _currentFileChange.AddBlockChange(change);

                _currentFileChange.AddDoAction(() =>
                {
                    // Reference counts move between the old and new material blocks only when the
                    // change is applied, and move back on undo.
                    oldMaterialResource.ReferenceCount--;
                    newMaterialResource.ReferenceCount++;
                    
                    shader.SetMaterial(material);
                });
                
                _currentFileChange.AddUndoAction(() =>
                {
                    oldMaterialResource.ReferenceCount++;
                    newMaterialResource.ReferenceCount--;
                    
                    shader.SetMaterial(oldMaterial);
                });
            }
        }
        
        /// <summary>
        /// The representation yields one change per affected texture item; each gets its own
        /// do/undo pair keyed by that item's index.
        /// </summary>
        public void ChangeShaderTextureBlendFunction(Shader3D shader, TextureBlendFunction blendFunction)
        {
            var representation = GetFileRepresentation(shader);
            var changes = representation.GetTextureBlendFunctionChange(shader, blendFunction);
            
            foreach (TextureItemBlendFunctionChange change in changes)
            {
                _currentFileChange.AddBlockChange(change);

                _currentFileChange.AddDoAction(() =>
                {
                    shader.TextureItemList[change.Index].BlendFunction =
                        Shader3D.ConvertBlendFunction(change.NewBlendFunctionType);
                });

                _currentFileChange.AddUndoAction(() =>
                {
                    shader.TextureItemList[change.Index].BlendFunction =
                        Shader3D.ConvertBlendFunction(change.OldBlendFunctionType);
                });
            }
        }
        
        /// <summary>
        /// Resolves the shader to a registered instance, creating blocks if needed. The shading
        /// modifier is added to the part's blocks at once; the reference count and the part's
        /// shader list change only in do/undo.
        /// </summary>
        private void AddShaderToPart(APart3D part, Shader3D shader)
        {
            Shader3D existingShader = null;
            if (!TryFindMatchingShader(shader, out existingShader))
            {
                existingShader = AddShader(shader);
            }

            var representation = GetFileRepresentation(part);

            var shaderRepresentation = GetFileRepresentation(existingShader);
            representation.AddShadingModifier(shaderRepresentation);

            _currentFileChange.AddDoAction(() =>
            {
                shaderRepresentation.ReferenceCount++;
                
                part.AddShader(existingShader);
            });

            _currentFileChange.AddUndoAction(() =>
            {
                shaderRepresentation.ReferenceCount--;
                
                part.RemoveShader(existingShader);
            });
        }
        
        /// <summary>
        /// The old shader is captured before the swap so undo can restore it. A part without a
        /// shading modifier gets a new one; otherwise the entry at the index is changed.
        /// </summary>
        private void SetPartShader(APart3D part, int index, Shader3D shader)
        {
            Shader3D existingShader = null;
            if (!TryFindMatchingShader(shader, out existingShader))
            {
                existingShader = AddShader(shader);
            }

            var oldShader = part.ShaderList[index];
            
            var representation = GetFileRepresentation(part);
            var shaderRepresentation = GetFileRepresentation(existingShader);

            if (representation.ShadingModifierPointer == null)
            {
                representation.AddShadingModifier(shaderRepresentation);
            }
            else
            {
                representation.ChangeShader(index, shaderRepresentation);
            }
            
            _currentFileChange.AddDoAction(() =>
            {
                part.ShaderList[index] = existingShader;
            });
            
            _currentFileChange.AddUndoAction(() =>
            {
                part.ShaderList[index] = oldShader;
            });
        }

        /// <summary>
        /// The file-side vertex color removal is recorded now. The scene part is recolored with the
        /// given color only on do, and undo restores its vertex colors.
        /// </summary>
        public void ProcessVertexColors(APart3D part, BBColor color)
        {
            var representation = GetFileRepresentation(part);
            representation.RemoveVertexColors();
            
            _currentFileChange.AddDoAction(() =>
            {
                part.RemoveVertexColors(color);
            });
            
            _currentFileChange.AddUndoAction(() =>
            {
                part.RestoreVertexColors();
            });
        }

        /// <summary>
        /// Acts only when the group has a metadata entry under that key with a non-null inner
        /// dictionary; otherwise nothing is recorded.
        /// </summary>
        public void SetPartMetadata(SceneNode group, string key, string value)
        {
            if (group.MetaData.TryGetValue("RHAdobeMeta", out var metaData)
                && metaData.RHAdobeMetaData != null)
            {
                // Old Value will only exist if the key already exists
                if (!metaData.RHAdobeMetaData.TryGetValue(key, out var oldValue))
                    oldValue = "";
                
                var representation = GetFileRepresentation(group);
                var change = representation.GetMetadataChange(key, oldValue, value);
                _currentFileChange.AddBlockChange(change);

                _currentFileChange.AddDoAction(() =>
                {
                    metaData.RHAdobeMetaData[key] = value;
                });
            
                _currentFileChange.AddUndoAction(() =>
                {
                    // An empty old value, whether the key was missing or stored empty, makes undo
                    // remove the key instead of restoring it.
                    if (string.IsNullOrEmpty(oldValue))
                    {
                        metaData.RHAdobeMetaData.Remove(key);
                    }
                    else
                    {
                        metaData.RHAdobeMetaData[key] = oldValue;
                    }
                });
            }
        }

        /// <summary>
        /// Renames the group's node and records a parent-name change on each child's node, so
        /// children stay linked to the renamed parent.
        /// </summary>
        public void SetPartName(SceneNode group, string newName)
        {
            var oldName = group.Name;
            var representation = GetFileRepresentation(group);
            
            var nameChange = representation.GetNameChange(oldName, newName);
            _currentFileChange.AddBlockChange(nameChange);
            
            foreach (var child in group.Children)
            {
                var parentNameChange = GetFileRepresentation(child).GetParentNameChange(oldName, newName);
                _currentFileChange.AddBlockChange(parentNameChange);
            }
            
            _currentFileChange.AddDoAction(() =>
            {
                @group.SetName(newName);
            });
            
            _currentFileChange.AddUndoAction(() =>
            {
                @group.SetName(oldName);
            });
        }

        /// <summary>
        /// Maps an original model resource pointer to its clone; presence in this map is what
        /// ModelResourceHasAlreadyHadVertexColorsRemoved reports.
        /// </summary>
        private Dictionary<U3DBlockPointer, U3DBlockPointer> _clonedModelResourcePointers = new();

        /// <summary>
        /// The clone points at the same byte offset and size under a new unique name derived from
        /// the original name. Its continuation pointers are copied with that same name. Add throws
        /// if the same original is cloned twice, and the clone is not put in ModelPalette here.
        /// </summary>
        public U3DBlockPointer CloneModelResourcePointer(U3DBlockPointer modelResourcePointer)
        {
            var uniqueName = GetUniqueModelResourceName(modelResourcePointer.Name);
            var clonedPointer = new U3DBlockPointer(Skeleton, uniqueName, modelResourcePointer.ByteOffset, modelResourcePointer.Size);
            _clonedModelResourcePointers.Add(modelResourcePointer, clonedPointer);

            foreach (var continuationPointer in modelResourcePointer.ContinuationPointers)
            {
                var clonedContinuationPointer = new U3DBlockPointer(Skeleton, uniqueName, continuationPointer.ByteOffset, continuationPointer.Size);
                
                clonedPointer.ContinuationPointers.Add(clonedContinuationPointer);
            }

            return clonedPointer;
        }

        public bool ModelResourceHasAlreadyHadVertexColorsRemoved(U3DBlockPointer modelResourcePointer)
        {
            return _clonedModelResourcePointers.ContainsKey(modelResourcePointer);
        }
        
        /// <summary>
        /// Returns null when the pointer was never cloned.
        /// </summary>
        public U3DBlockPointer GetColorlessModelResource(U3DBlockPointer modelResourcePointer)
        {
            _clonedModelResourcePointers.TryGetValue(modelResourcePointer, out var newModelResourcePointer);
            return newModelResourcePointer;
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// For each shader representation with no references, the counts on its shader and material
        /// blocks drop by one, and a block whose count reaches zero leaves its palette.
        /// </summary>
        public void CleanSkeletonOfUnusedBlocks()
        {
            foreach (var representation in _shaderRepresentations.Values.Where(r => r.ReferenceCount == 0))
            {
                if (representation.LitTextureShaderBlockPointer != null)
                {
                    representation.LitTextureShaderBlockPointer.ReferenceCount--;

                    if (representation.LitTextureShaderBlockPointer.ReferenceCount == 0)
                        Skeleton.ShaderPalette.Remove(representation.LitTextureShaderBlockPointer.Name);
                }
                
                if (representation.MaterialBlockPointer != null)
                {
                    representation.MaterialBlockPointer.ReferenceCount--;

                    if (representation.MaterialBlockPointer.ReferenceCount == 0)
                        Skeleton.MaterialPalette.Remove(representation.MaterialBlockPointer.Name);
                }
            }
            
            // ToList takes a snapshot, because removing from a dictionary while enumerating it
            // throws.
            foreach (var kvp in Skeleton.ModelPalette.Where(kvp => kvp.Value.ReferenceCount == 0).ToList())
            {
                Skeleton.ModelPalette.Remove(kvp.Key);
            }
        }

        #endregion
    }

    /// <summary>
    /// Wraps one scene node's U3D node block and builds change objects against its pointer; it does
    /// not apply them itself.
    /// </summary>
    public class PartGroupU3DRepresentation
    {
        public readonly U3DBlockPointer NodePointer;
        public readonly U3DFileEditor Editor;
        public readonly string Name;
        
        public PartGroupU3DRepresentation(U3DFileEditor editor, U3DBlockNode node)
        {
            Editor = editor;
            NodePointer = node.Pointer;
            // Captured once at construction; SetPartName does not update it.
            Name = node.Name;
        }

        public U3DBlockChange GetMetadataChange(string key, string oldValue, string value)
        {
            return new U3DMetadataChange(NodePointer, key, oldValue, value);
        }
        
        public U3DBlockChange GetNameChange(string oldName, string newName)
        {
            return new U3DNameChange(NodePointer, oldName, newName);
        }
        
        public U3DBlockChange GetParentNameChange(string oldName, string newName)
        {
            return new U3DParentNameChange(NodePointer, oldName, newName);
        }
    }
}
