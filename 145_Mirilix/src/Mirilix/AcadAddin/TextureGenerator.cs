/*
 * Turns AutoCAD material, layer and colour data into U3D material, texture and shader resources
 * for export. The lookup methods find the material for an entity or AEC object and return a
 * detached clone. GetImageTexture picks one channel's texture and mapper, and the
 * ProcessImageTexture methods choose the mapping transform. Through SetTexture and
 * BuildU3DTextureInformation, they find the image on the preference search path, re-encode it as
 * PNG and register it in the file's texture palette. The colour methods fill a material resource's
 * colours and opacity. AddMaterialResource and AttachShaderModifier register resources in the U3D
 * palettes, using dictionaries the caller keeps between calls so that each name or colour is added
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Plugin.Localization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace Mirilix.AcadAddin
{
    public class TextureGenerator
    {
        /// <summary>
        /// Database used by both material lookup methods. GetCurrentLayer opens layers through
        /// HostApplicationServices.WorkingDatabase instead.
        /// </summary>
        private readonly Database _db;
        /// <summary>
        /// Material and colour names compared by the colour and material methods; BY_BLOCK and
        /// GLOBAL serve the same purpose.
        /// </summary>
        private const string BY_LAYER = "ByLayer";
        /// <summary>
        /// System variable read by SetElementOpacity; a value of 1 lets layer transparency feed
        /// into opacity.
        /// </summary>
        private const string TRANSPARENCY_DISPLAY = "TRANSPARENCYDISPLAY";
        /// <summary>
        /// FILES and TEXTURE_MAP_PATH are the property names read by late binding from the
        /// application preferences.
        /// </summary>
        private const string FILES = "Files";
        private const string TEXTURE_MAP_PATH = "TextureMapPath";
        /// <summary>
        /// Material name that GetMaterialColorAEC treats like a missing name, falling back to the
        /// entity colour.
        /// </summary>
        private const string STANDARD = "Standard";
        private const string BY_BLOCK = "ByBlock";
        private const string GLOBAL = "Global";

        public TextureGenerator(Database database)
        {
            _db = database;
        }

        public Material GetMaterialFromAECObject(AECObject aecObject)
        {
            // Sources are tried in priority order: the override material name, then the material
            // name, then MaterialId, then the layer's material. Each later step runs only while
            // material is still null.
            Material material = null;
            var materialName = string.Empty;

            using (OpenCloseTransaction transaction = _db.TransactionManager.StartOpenCloseTransaction())
            {
                // A non-empty override name wins over the regular material name; if both are empty
                // the dictionary scan is skipped.
                materialName = !string.IsNullOrEmpty(aecObject.OverrideMaterialName)
                    ? aecObject.OverrideMaterialName : aecObject.MaterialName;

                if (!string.IsNullOrEmpty(materialName))
                {
                    // Linear scan of the material dictionary by exact, case-sensitive name; the
                    // first match ends the loop.
                    foreach (DBDictionaryEntry entry in (DBDictionary)transaction.GetObject(_db.MaterialDictionaryId, OpenMode.ForRead))
                    {
                        var currentMaterial = (Material)transaction.GetObject(entry.Value, OpenMode.ForRead);
                        if (currentMaterial.Name == materialName)
                        {
                            material = currentMaterial;
                            break;
                        }
                    }
                }

                if (material == null)
                {
                    if (!aecObject.MaterialId.IsNull)
                    {
                        material = transaction.GetObject(aecObject.MaterialId, OpenMode.ForRead) as Material;
                    }
                }

                // Last resort: the layer's material. This assumes LayerId opens as a
                // LayerTableRecord, or the MaterialId access throws.
                if (material == null)
                {
                    LayerTableRecord layerTableRecord =
                        transaction.GetObject(aecObject.LayerId, OpenMode.ForRead) as LayerTableRecord;
                    material = transaction.GetObject(layerTableRecord.MaterialId, OpenMode.ForRead) as Material;
                }
                // The clone is made inside the transaction so the caller gets a copy that is not
                // resident in the database and does not depend on the closed transaction; null
                // stays null.
                material = material?.Clone() as Material;
            }
            return material;
        }

        public void AttachShaderModifier(U3DFile u3d, string materialName, U3DBlockLitTextureShader textureShader,
            U3DBlockModelNode modelNode, ref Dictionary<string, string> shadersList)
        {
            // Resolves the shader name to use, which may be the name of a shader registered
            // earlier for the same material, then binds it to the node and registers the node.
            var shaderName = SetShader(u3d, shadersList, textureShader, materialName);
            modelNode.SetShadingModifier(shaderName, ShaderAttribFlags.DirectionNormalMask);
            // Dictionary.Add throws if a node with the same name is already in the palette.
            u3d.NodePalette.Add(modelNode.Name, modelNode);
        }

        private string SetShader(U3DFile u3d, Dictionary<string, string> shadersList,
            U3DBlockLitTextureShader textureShader, string materialName)
        {
            // The material name is set first because the shadersList key below is read back from
            // the shader.
            textureShader.SetMaterialName(materialName);

            var shaderName = textureShader.Name;
            // shadersList maps material name to shader name. The first shader seen for a material
            // is added to the palette. Later shaders for that material are not added, and the
            // caller receives the name of the earlier one.
            if (!shadersList.ContainsKey(textureShader.MaterialName))
            {
                u3d.LitTextureShaderResourcePalette.Add(textureShader.Name, textureShader);
                shadersList.Add(textureShader.MaterialName, textureShader.Name);
            }
            else
            {
                // Takes the first palette shader whose MaterialName equals materialName and
                // returns the shader name stored for it. If none matches, the new shader's own
                // name is returned even though it was not registered.
                foreach (U3DBlockLitTextureShader shader in u3d.LitTextureShaderResourcePalette.Values.Cast<U3DBlockLitTextureShader>().
                    Where(item => item.MaterialName == materialName))
                {
                    shaderName = shadersList[shader.MaterialName];
                    break;
                }
            }

            return shaderName;
        }

        public Matrix3d ProcessImageTextureAEC(U3DFile u3d, out bool hasTexture, MaterialTexture imageTexture, Projection projection, Matrix3d transform, Mapper mapper, Material material, U3DBlockLitTextureShader textureShader)
        {
            // Only image textures are processed; for any other texture kind, transform is returned
            // unchanged and hasTexture is false.
            if (imageTexture is ImageTexture)
            {
                // A mapper taken from the material replaces the incoming transform. Unlike
                // ProcessImageTexture, the entity's own mapper is never used here.
                if (mapper != null)
                {
                    transform = mapper.Transform;
                }

                hasTexture = SetTexture(u3d, imageTexture, projection, material, textureShader);
            }
            else
            {
                hasTexture = false;
            }

            return transform;
        }

        public Matrix3d ProcessImageTexture(U3DFile u3d, Entity entity, out bool hasTexture, MaterialTexture imageTexture, Projection projection, Matrix3d transform, Mapper mapper, Material material, U3DBlockLitTextureShader textureShader)
        {
            if (imageTexture is ImageTexture)
            {
                try
                {
                    // For cylinder and sphere projection the entity's mapper transform is used
                    // first. A mapper from the material, if present, then overrides it.
                    if (projection == Projection.Cylinder || projection == Projection.Sphere)
                    {
                        // Reading MaterialMapper on an entity without one throws
                        // NullReferenceException. That exception is caught below, and transform
                        // keeps its incoming value.
                        var _ = entity.MaterialMapper.Transform;
                        transform = entity.MaterialMapper.Transform;
                    }

                    if (mapper != null)
                    {
                        transform = mapper.Transform;
                    }
                }
                catch (NullReferenceException exception)
                {
                    // After the error is logged the texture is still set, using whatever transform
                    // was reached.
                    SelviDex.PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name +
                                       "()", "No transformation matrix for this material!", exception);
                }

                hasTexture = SetTexture(u3d, imageTexture, projection, material, textureShader);
            }
            else
            {
                hasTexture = false;
            }

            return transform;
        }

        private bool SetTexture(U3DFile u3d, MaterialTexture imageTexture, Projection projection, Material material, U3DBlockLitTextureShader textureShader)
        {
            bool hasTexture;
            // A direct cast, so any MaterialTexture that is not an ImageFileTexture throws
            // InvalidCastException here.
            var texture = (ImageFileTexture)imageTexture;

            // An empty file name means no texture. The shader is left untouched and false is
            // returned.
            if (texture.SourceFileName != "")
            {
                // The shader receives an array of eight texture slots. Only slot 0 is filled, so
                // the texture is the first layer and the other slots stay null.
                var textureInfo = new U3DTextureInformation[8];
                textureInfo[0] = BuildU3DTextureInformation(u3d, texture, material, projection);

                // attach texture to shader
                textureShader.SetTextureInformation(textureInfo);
                hasTexture = true;
            }
            else
            {
                hasTexture = false;
            }

            return hasTexture;
        }

        public string AddMaterialResource(U3DFile u3d, int counter, 
            Dictionary<string, BBColor4> materials,
            Material material,
            U3DBlockMaterialResource materialResource,
            string materialName)
        {
            // materials maps resource name to diffuse colour across calls. A known name with a new
            // colour gets a numbered variant. A known name with an existing colour reuses an
            // earlier resource. An unknown name is registered as passed in.
            if (materials.ContainsKey(material.Name))
            {
                // ContainsValue checks every entry, not just the one with the same name. Example:
                // "Brick" exists as red, and a new "Brick" is blue with counter 3. It becomes
                // "Brick3" and is added. A second blue "Brick" would then reuse "Brick3".
                if (!materials.ContainsValue(materialResource.DiffuseColor))
                {
                    // multiple material with the same name but a different diffuse color
                    materialName = material.Name + counter;
                    materialResource.SetName(materialName);
                    materials.Add(materialName, materialResource.DiffuseColor);

                    u3d.MaterialResourcePalette.Add(materialResource.Name, materialResource);
                }
                else
                {
                    // Returns the key of the first entry with an equal diffuse colour. That entry
                    // can belong to a differently named material with the same colour.
                    foreach (var entry in materials.Where(item =>
                        item.Value.Equals(materialResource.DiffuseColor)))
                    {
                        materialName = entry.Key;
                        break;
                    }
                }
            }
            else
            {
                // Names the resource with the caller's materialName, which need not equal
                // material.Name, while the lookup above used material.Name.
                materialResource.SetName(materialName);
                materials.Add(materialName, materialResource.DiffuseColor);

                u3d.MaterialResourcePalette.Add(materialResource.Name, materialResource);
            }

            return materialName;
        }

        /// <summary>
        ///  Method to retrieve underlying material from the layer
        /// </summary>
        public Material GetMaterialFromLayer(Entity entity)
        {
            // Entities set to ByLayer are resolved to the layer's material, and any other material
            // is returned as is. Either way the result is a detached clone.
            Material material = null;
            using (OpenCloseTransaction transaction = _db.TransactionManager.StartOpenCloseTransaction())
            {
                // Open Material of the Entity
                material = transaction.GetObject(entity.MaterialId, OpenMode.ForRead) as Material;

                // Assumes MaterialId opens as a Material; otherwise material is null and reading
                // Name throws.
                if (material.Name == BY_LAYER)
                {
                    // Open layer
                    LayerTableRecord layerTableRecord =
                        transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;

                    // Open material of a layer
                    material = transaction.GetObject(layerTableRecord.MaterialId, OpenMode.ForRead) as Material;
                }
                material = material?.Clone() as Material;
            }
            return material;
        }

        /// <summary>
        /// Method to attach meta data to a model node
        /// </summary>
        public void AttachMetadataToModelNode(U3DBlockModelNode modelNode, Material material, Entity entity)
        {
            // The projection entry is left empty when the entity has no material mapper.
            var mapper = string.Empty;

            if (entity.MaterialMapper != null)
            {
                mapper = entity.MaterialMapper.Projection.ToString();
            }

            // The keys are localized labels, so the metadata property names depend on the active
            // language. The values come straight from the entity and the material.
            var metaData = new U3DMetaData(
                new ElementData()
                {
                    Properties = new Dictionary<string, string>
                    {
                        {CoreLoc.Translated.STR_LAYER, entity.Layer},
                        {CoreLoc.Translated.STR_MATERIAL, material.Name},
                        {CoreLoc.Translated.STR_MATERIAL_PROJECTION, mapper},
                        {CoreLoc.Translated.STR_MATERIAL_DESCRIPTION, material.Description},
                        {CoreLoc.Translated.StrBlendModeColor, entity.Color.ColorNameForDisplay},
                        {CoreLoc.Translated.STR_COLOR_METHOD, entity.Color.ColorMethod.ToString()},
                        {CoreLoc.Translated.STR_COLOR_DESCRIPTION, entity.Color.Description},
                        {CoreLoc.Translated.STR_COLLISION_TYPE, entity.CollisionType.ToString()}
                    }
                }.GenerateMetadata());

            modelNode.AddMetaData(metaData);
        }

        /// <summary>
        /// Method to retrieve image texture
        /// </summary>
        public MaterialTexture GetImageTexture(Material material, ref Mapper mapper)
        {
            // Exact match on the flag value. A material using several channels at once matches no
            // single case and falls to the diffuse default. mapper is overwritten in every branch.
            switch (material.ChannelFlags)
            {
                case ChannelFlags.UseBump:
                    // Bump and Reflection expose Texture and Mapper directly, while the other
                    // channels go through their Map property.
                    var returnMaterial = material.Bump.Texture;
                    mapper = material.Bump.Mapper;
                    return returnMaterial;

                case ChannelFlags.UseDiffuse:
                    returnMaterial = material.Diffuse.Map.Texture;
                    mapper = material.Diffuse.Map.Mapper;
                    return returnMaterial;

                case ChannelFlags.UseOpacity:
                    returnMaterial = material.Opacity.Map.Texture;
                    mapper = material.Opacity.Map.Mapper;
                    return returnMaterial;

                case ChannelFlags.UseSpecular:
                    returnMaterial = material.Specular.Map.Texture;
                    mapper = material.Specular.Map.Mapper;
                    return returnMaterial;

                case ChannelFlags.UseReflection:
                    returnMaterial = material.Reflection.Texture;
                    mapper = material.Reflection.Mapper;
                    return returnMaterial;

                case ChannelFlags.UseRefraction:
                    returnMaterial = material.Refraction.Map.Texture;
                    mapper = material.Refraction.Map.Mapper;
                    return returnMaterial;

                default:
                    returnMaterial = material.Diffuse.Map.Texture;
                    mapper = material.Diffuse.Map.Mapper;
                    return returnMaterial;
            }
        }

        /// <summary>
        /// Method to construct u3d texture information
        /// </summary>
        private U3DTextureInformation BuildU3DTextureInformation(U3DFile pFile, ImageFileTexture texture,
            Material material, Projection projection)
        {
            var tmSource = texture.SourceFileName;
            // Keeps the text after the last backslash, e.g. "C:\maps\brick.jpg" gives "brick.jpg".
            // With no backslash, LastIndexOf returns -1 and the whole string is kept. This name is
            // the palette key and the resource name.
            var sourceFileName = tmSource.Substring(tmSource.LastIndexOf('\\') + 1);
            // Used as the image data when no file is found or loading fails, since the finally
            // block always builds the continuation from this variable.
            var bitmapArray = new byte[4096];

            var textureResourceBlock = U3DBlockTextureResource.GetDefault(pFile);
            textureResourceBlock.SetName(sourceFileName);

            try
            {
                // Search path
                var searchPath = GetTextureMapSearchPath();
                // Each semicolon-separated directory is tried in order, and the first existing
                // file wins. Example: "C:\tex;D:\maps" tries "C:\tex\brick.jpg", then
                // "D:\maps\brick.jpg". An empty search path yields one candidate, "\brick.jpg".
                var splitSearchPaths = searchPath.Split(';').ToList();
                var imageFileExist = false;

                foreach (var tmPath in splitSearchPaths)
                {
                    // generate texture path
                    var usedPath = tmPath + @"\" + sourceFileName;

                    // Check if the Image File Exist
                    if (File.Exists(usedPath))
                    {
                        bitmapArray = GenerateBitmap(usedPath);
                        imageFileExist = true;
                        break;
                    }
                }

                if (!imageFileExist)
                {
                    // Thrown only to reach the catch below, where it is logged as a missing
                    // texture and not rethrown.
                    throw new FileNotFoundException("Search path: " + searchPath);
                }
            }
            catch (Exception exception)
            {
                var callerName = "AcadAddin." + GetType().Name + "." + MethodBase.GetCurrentMethod().Name;
                if (exception is FileNotFoundException)
                {
                    SelviDex.PushbuttonPub.log.Err(callerName,"Missing texture image " + sourceFileName + "!", exception);
                }
                else
                {
                    SelviDex.PushbuttonPub.log.Err(callerName, "Can't create texture image from " + sourceFileName + "!", exception);
                }
            }
            finally
            {
                // Runs whether or not loading succeeded, so a texture resource always exists under
                // this name. Missing images therefore fall back to the default buffer.
                var textureContinuation = new U3DBlockTextureContinuation(pFile, sourceFileName,
                    bitmapArray);
                textureResourceBlock.SetContinuation(textureContinuation);

                // The first resource registered for a file name is kept, and later textures with
                // the same file name reuse it. A new continuation is still built for the block
                // that is not added.
                if (!pFile.TextureResourcePalette.ContainsKey(sourceFileName))
                {
                    pFile.TextureResourcePalette.Add(sourceFileName, textureResourceBlock);
                }
            }

            // Texture information refers to the texture resource by the same file name used as the
            // palette key.
            var textureInformation = new U3DTextureInformation(sourceFileName);
            SetTextureInfo(ref textureInformation, material, projection);

            return textureInformation;
        }

        /// <summary>
        /// Method to read the texture map search path from the application preferences
        /// </summary>
        private string GetTextureMapSearchPath()
        {
            var searchPath = "";

            try
            {
                // Preferences is a COM object, so Files and TextureMapPath are read by
                // reflection-based late binding instead of typed members.
                object preferences = Application.Preferences;
                object files = preferences.GetType().InvokeMember(FILES, BindingFlags.GetProperty, null, preferences, new object[0]);

                try
                {
                    object textureMapPath = files.GetType().InvokeMember(TEXTURE_MAP_PATH, BindingFlags.GetProperty, null, files, new object[0]);
                    searchPath = textureMapPath.ToString();

                    // TextureMapPath is released only when it is a COM object; a plain string
                    // needs no release.
                    if (textureMapPath.GetType().IsCOMObject)
                    {
                        Marshal.ReleaseComObject(textureMapPath);
                    }
                }
                finally
                {
                    // The finally block releases the Files COM object even if reading
                    // TextureMapPath fails.
                    Marshal.ReleaseComObject(files);
                }
            }
            catch (Exception exception)
            {
                // On failure the error is logged and an empty path is returned, so the caller
                // still searches once.
                SelviDex.PushbuttonPub.log.Err("AcadAddin." + GetType().Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Can't get Texture Map Search Path from Preferences!", exception);
            }

            return searchPath;
        }

        /// <summary>
        /// Loads the texture image and returns it encoded as PNG
        /// </summary>
        private byte[] GenerateBitmap(string textureSource)
        {
            byte[] bitmapArray;

            // Any format that GDI+ can open is re-encoded as PNG into memory. The array is taken
            // before the bitmap is disposed.
            using (var m = new MemoryStream())
            {
                using (var bitmap = new Bitmap(textureSource))
                {
                    bitmap.Save(m, ImageFormat.Png);
                    bitmapArray = m.ToArray();
                }
            }

            return bitmapArray;
        }

        /// <summary>
        /// Method to set up u3d texture information
        /// </summary>
        private void SetTextureInfo(ref U3DTextureInformation textureInfo, Material material, Projection projection)
        {
            textureInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.Blend;

            // Box and inherited projection both map to tri-planar mode. A projection not listed
            // keeps the mode set by the U3DTextureInformation constructor.
            switch (projection)
            {
                case Projection.Box:
                    textureInfo.TextureMode = U3DTextureInformation.TextureModeType.TriPlanar;
                    break;

                case Projection.Cylinder:
                    textureInfo.TextureMode = U3DTextureInformation.TextureModeType.TM_CYLINDRICAL;
                    break;

                case Projection.InheritProjection:
                    textureInfo.TextureMode = U3DTextureInformation.TextureModeType.TriPlanar;
                    break;

                case Projection.Planar:
                    textureInfo.TextureMode = U3DTextureInformation.TextureModeType.TM_PLANAR;
                    break;

                case Projection.Sphere:
                    textureInfo.TextureMode = U3DTextureInformation.TextureModeType.TM_SPHERICAL;
                    break;
            }

            // The blend constant always comes from the bump channel's blend factor, whatever
            // channel supplied the texture.
            textureInfo.BlendConstant = (float)material.Bump.BlendFactor;
        }

        public void GetMaterialColorAEC(Material material, 
            U3DBlockMaterialResource materialResource, 
            System.Drawing.Color entityColor, 
            string currentMaterialName,
            ObjectId layerId)
        {
            Color color = new Color();

            // A missing name or "Standard" uses the entity colour. Otherwise the material colour
            // is used only when the diffuse colour method is Override.
            if (!string.IsNullOrEmpty(currentMaterialName) && currentMaterialName != STANDARD)
            {
                Autodesk.AutoCAD.Colors.EntityColor entityColorTextureSourceColor = new Autodesk.AutoCAD.Colors.EntityColor();

                if (material.Diffuse.Color.Method == Method.Override)
                {
                    // Materials whose channel flag is exactly UseSpecular take the specular
                    // colour; all others take the diffuse colour.
                    if (material.ChannelFlags == ChannelFlags.UseSpecular)
                    {
                        entityColorTextureSourceColor = material.Specular.Color.Color;
                    }
                    else
                    {
                        entityColorTextureSourceColor = material.Diffuse.Color.Color;
                    }

                    // ACI colours are rebuilt from their index, and true colours from their RGB
                    // parts.
                    if (entityColorTextureSourceColor.IsByAci)
                    {
                        // For ACI colours the index is taken from ColorIndex.
                        color = Color.FromColorIndex(entityColorTextureSourceColor.ColorMethod, entityColorTextureSourceColor.ColorIndex);
                    }
                    else
                    {
                        color = Color.FromRgb(entityColorTextureSourceColor.Red, entityColorTextureSourceColor.Green, entityColorTextureSourceColor.Blue);
                    }
                }
                else
                {
                    color = Color.FromRgb(entityColor.R, entityColor.G, entityColor.B);
                }
            }
            else
            {
                color = Color.FromRgb(entityColor.R, entityColor.G, entityColor.B);
            }

            // Opacity is set before the diffuse colour; neither depends on the other.
            SetElementOpacity(material, materialResource, layerId);
            // Bytes are scaled to 0..1, e.g. 128 becomes about 0.502.
            materialResource.DiffuseColor = new BBColor4(color.Red / 255.0f, color.Green / 255.0f, color.Blue / 255.0f);
            materialResource.Reflectivity = (float)material.Reflectivity;
        }

        private void SetElementOpacity(Material material, U3DBlockMaterialResource materialResource, ObjectId layerId)
        {
            // Maps percentage p to (p + 0.9) / 1.9. For example, 1.0 gives 1.0 and 0.0 gives about
            // 0.474, so full transparency never reaches zero opacity.
            materialResource.Opacity = (float)(material.Opacity.Percentage + 0.9) / 1.9f;

            // With transparency display on (value 1) and the layer using alpha transparency, the
            // layer's alpha replaces the 0.9 offset. Example: alpha 127 and percentage 0.9 give
            // (0.498 + 0.9) / 1.9 ≈ 0.736.
            if (Convert.ToInt32(Application.GetSystemVariable(TRANSPARENCY_DISPLAY)) == 1)
            {
                // The clone returned by GetCurrentLayer is disposed by this using declaration at
                // the end of the block.
                using var entityLayer = GetCurrentLayer(layerId);

                if (entityLayer.Transparency.IsByAlpha)
                {
                    materialResource.Opacity = ((entityLayer.Transparency.Alpha / 255f) + (float)material.Opacity.Percentage) / 1.9f;
                }
            }
        }

        private LayerTableRecord GetCurrentLayer(ObjectId layerId)
        {
            LayerTableRecord record;
            using (var transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
            {
                // Cloned so the record can be read after the transaction closes. If the id does
                // not open as a LayerTableRecord, the as cast yields null.
                record = transaction.GetObject(layerId, OpenMode.ForRead).Clone() as LayerTableRecord;
            }

            return record;
        }

        public void GetMaterialColor(Entity entity, Material material, MaterialTexture imageTexture, U3DBlockMaterialResource materialResource)
        {
            // Defaults to mid-grey, 0.5 per channel. This is kept when none of the branches below
            // assigns a colour.
            float materialDiffuseRed = 0.5f;
            float materialDiffuseGreen = 0.5f;
            float materialDiffuseBlue = 0.5f;
            var sourceFileName = "";

            try
            {
                // Only an image file texture supplies a file name. Any other texture leaves it
                // empty, which selects the entity-colour logic further down.
                if (imageTexture != null)
                {
                    if (imageTexture is ImageFileTexture imageFileTexture)
                    {
                        sourceFileName = imageFileTexture.SourceFileName;
                    }
                }
            }
            catch (NullReferenceException exception)
            {
                SelviDex.PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Source file name does not exist!", exception);
            }

            // Named materials supply their own colour. ByLayer, Global and ByBlock materials
            // instead take the colour from the entity or its layer.
            if (material.Name != BY_LAYER && material.Name != GLOBAL && material.Name != BY_BLOCK)
            {
                if (material.ChannelFlags == ChannelFlags.UseSpecular)
                {
                    materialDiffuseRed = material.Specular.Color.Color.Red / 255.0f;
                    materialDiffuseGreen = material.Specular.Color.Color.Green / 255.0f;
                    materialDiffuseBlue = material.Specular.Color.Color.Blue / 255.0f;
                }
                else
                {
                    materialDiffuseRed = material.Diffuse.Color.Color.Red / 255.0f;
                    materialDiffuseGreen = material.Diffuse.Color.Color.Green / 255.0f;
                    materialDiffuseBlue = material.Diffuse.Color.Color.Blue / 255.0f;
                }

                // A pure black result is treated as unset. The colour is rebuilt from the diffuse
                // ACI index, combined with the entity's colour method.
                if (materialDiffuseRed == 0.0f && materialDiffuseGreen == 0.0f && materialDiffuseBlue == 0.0f)
                {
                    var entityColor = Color.FromColorIndex(entity.Color.ColorMethod, material.Diffuse.Color.Color.ColorIndex);
                    materialDiffuseRed = entityColor.ColorValue.R / 255.0f;
                    materialDiffuseGreen = entityColor.ColorValue.G / 255.0f;
                    materialDiffuseBlue = entityColor.ColorValue.B / 255.0f;
                }
            }
            else if (entity is BlockReference || entity is ProxyEntity)
            {
                if (entity.Color.IsByLayer)
                {
                    // This transaction is used only to open the layer record for its colour.
                    using (Transaction transaction = new OpenCloseTransaction())
                    {
                        LayerTableRecord layerTableRecord =
                            transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;

                        materialDiffuseRed = layerTableRecord.Color.ColorValue.R / 255.0f;
                        materialDiffuseGreen = layerTableRecord.Color.ColorValue.G / 255.0f;
                        materialDiffuseBlue = layerTableRecord.Color.ColorValue.B / 255.0f;
                    }
                }
                else
                {
                    materialDiffuseRed = entity.Color.ColorValue.R / 255.0f;
                    materialDiffuseGreen = entity.Color.ColorValue.G / 255.0f;
                    materialDiffuseBlue = entity.Color.ColorValue.B / 255.0f;
                }
            }
            else
            {
                // Without a texture file, ByLayer or ByBlock entities resolve their colour by
                // colour method. With a texture file, or with an explicit colour, the entity's
                // colour value is used directly.
                if (sourceFileName == "")
                {
                    if (entity.Color.ColorNameForDisplay.ToLower() == BY_LAYER.ToLower() ||
                        entity.Color.ColorNameForDisplay.ToLower() == BY_BLOCK.ToLower())
                    {
                        using (Transaction transaction = new OpenCloseTransaction())
                        {
                            // Only ByLayer, ByBlock and ByColor are handled. Any other colour
                            // method leaves the 0.5 grey default.
                            switch (entity.Color.ColorMethod)
                            {
                                case Autodesk.AutoCAD.Colors.ColorMethod.ByLayer:
                                    LayerTableRecord layerTableRecord =
                                        transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;

                                    materialDiffuseRed = layerTableRecord.Color.ColorValue.R / 255.0f;
                                    materialDiffuseGreen = layerTableRecord.Color.ColorValue.G / 255.0f;
                                    materialDiffuseBlue = layerTableRecord.Color.ColorValue.B / 255.0f;
                                    break;

                                case Autodesk.AutoCAD.Colors.ColorMethod.ByBlock:
                                case Autodesk.AutoCAD.Colors.ColorMethod.ByColor:

                                    materialDiffuseRed = entity.Color.ColorValue.R / 255.0f;
                                    materialDiffuseGreen = entity.Color.ColorValue.G / 255.0f;
                                    materialDiffuseBlue = entity.Color.ColorValue.B / 255.0f;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        materialDiffuseRed = entity.Color.ColorValue.R / 255.0f;
                        materialDiffuseGreen = entity.Color.ColorValue.G / 255.0f;
                        materialDiffuseBlue = entity.Color.ColorValue.B / 255.0f;
                    }
                }
                else
                {
                    materialDiffuseRed = entity.Color.ColorValue.R / 255.0f;
                    materialDiffuseGreen = entity.Color.ColorValue.G / 255.0f;
                    materialDiffuseBlue = entity.Color.ColorValue.B / 255.0f;
                }
            }

            // Ambient and specular colours always come from the material, even when the diffuse
            // colour came from the entity or its layer.
            var materialAmbientRed = material.Ambient.Color.Red / 255.0f;
            var materialAmbientGreen = material.Ambient.Color.Green / 255.0f;
            var materialAmbientBlue = material.Ambient.Color.Blue / 255.0f;
            var materialSpecularRed = material.Specular.Color.Color.Red / 255.0f;
            var materialSpecularGreen = material.Specular.Color.Color.Green / 255.0f;
            var materialSpecularBlue = material.Specular.Color.Color.Blue / 255.0f;

            // Unlike SetElementOpacity, the opacity percentage is used here as is, without
            // rescaling.
            materialResource.Opacity = (float)material.Opacity.Percentage;
            materialResource.DiffuseColor = new BBColor4(materialDiffuseRed, materialDiffuseGreen, materialDiffuseBlue);
            materialResource.AmbientColor = new BBColor4(materialAmbientRed, materialAmbientGreen, materialAmbientBlue);
            materialResource.SpecularColor = new BBColor4(materialSpecularRed, materialSpecularGreen, materialSpecularBlue);
            materialResource.Reflectivity = (float)material.Reflectivity;
        }
    }
}
