/*
 * Turns the material of one AutoCAD entity into U3D resources for a model node: a material
 * resource holding its colors, a lit texture shader and, when the material carries an image file
 * map, a texture resource built from that image. AttachShaderModifier runs the steps in order: it
 * resolves and clones the material, attaches property metadata, picks a texture channel, computes
 * colors, then registers or reuses a material resource and shader. The caller's materials and
 * shadersList dictionaries persist across calls, so entities with equal colors or materials share
 * one resource. The returned matrix carries any mapper transform found for the texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.GraphicsInterface;
using UTILS = Autodesk.AutoCAD.ApplicationServices;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Acad21Addin.Properties;
using System.Drawing;
using System.Drawing.Imaging;


namespace Mirilix.Acad21Addin
{
	/// <summary>
	/// Each instance reads materials and layers from the database given to the constructor and
	/// keeps no other state between calls.
	/// </summary>
	public class TextureGenerator
	{
		//Reference to the database where the object is saved

		private Autodesk.AutoCAD.DatabaseServices.Database _db;
		/// <summary>
		/// Roots used when a texture path is not under the shared materials folder; on a 64-bit OS
		/// the (x86) root is chosen.
		/// </summary>
		private const string START_PATH_X32 = "C:\\Program Files";
		private const string START_PATH_X64 = "C:\\Program Files (x86)";
		/// <summary>
		/// Subfolders tried in this order after the chosen root, each followed by the texture's
		/// source file name; the first existing file wins.
		/// </summary>
		private const string TEXTURE_PATH_1 = "\\Common Files\\Autodesk Shared\\Materials\\Textures\\1\\Mats\\";
		private const string TEXTURE_PATH_2 = "\\Common Files\\Autodesk Shared\\Materials\\Textures\\2\\Mats\\";
		private const string TEXTURE_PATH_3 = "\\Common Files\\Autodesk Shared\\Materials\\Textures\\3\\Mats\\";
		/// <summary>
		/// A source path containing this text is loaded as given, without searching the folders
		/// above.
		/// </summary>
		private const string AUTODESK_SHARED_FOLDER = "Autodesk Shared\\Materials";

		public TextureGenerator(Autodesk.AutoCAD.DatabaseServices.Database database)
		{
			_db = database;
		}

		/// <summary>
		/// Create and attach to modelNode newly generated LitTexture ShaderResource.
		/// If the entity's material has texture map this method will also set U3D texture
		/// resource. 
		/// </summary>
		/// <param name="entity">Current entity. Node created from this entity.</param>
		/// <param name="modelNode">Node to which the new generated LitTexture ShaderResource will be attached.</param>
		/// <param name="materials">BBColor4s of materials. Used to avoid duplicate materials</param>
		public Matrix3d AttachShaderModifier(U3DFile u3d, int counter, Entity entity,
												U3DBlockModelNode modelNode,
												Dictionary<string, BBColor4> materials, 
												ref int position, 
												ref bool hasTexture,
												ref Dictionary<string, string> shadersList,
												ref U3DMetaData metaData)
		{
			Mapper mapper = null;
			MaterialTexture imageTexture = null;
			// These defaults are kept when no mapper applies: the inherited projection later maps
			// to planar texture mode, and the default-constructed matrix is returned unchanged.
			Projection projection = Projection.InheritProjection;
			Matrix3d transform = new Matrix3d();

			using Material material = GetMaterialFromLayer(entity, null);
            
            // Block references and proxies get no metadata here; they also take their own color
            // path in GetMaterialColor.
            if (!(entity is BlockReference) && !(entity is ProxyEntity))
                AttachMetadataToModelNode(modelNode, material, entity);
            

			// Texture lookup is skipped for the material whose name equals the global material
			// resource string, leaving imageTexture null and hasTexture false.
			if (material.Name != Resources.STR_MATERIALTYPE_GLOBAL)
			{
				imageTexture = GetImageTexture(material, ref mapper);
			}

			// Create material resource
			U3DBlockMaterialResource ambMatRes = U3DBlockMaterialResource.GetDefault(u3d);
			string matResName = material.Name;
			// Colors must be written before AddMaterialResource runs, because it deduplicates by
			// the diffuse color set here.
			GetMaterialColor(entity, material, imageTexture, ambMatRes);

			// The returned name may differ from the material's own: it can carry a counter suffix
			// or be an existing entry's key when colors match.
			matResName = AddMaterialResource(u3d, counter, materials, material, ambMatRes, matResName);
            
			// Create shader modifier
			U3DBlockLitTextureShader textureShader = U3DBlockLitTextureShader.GetDefault(u3d);
			// The shader is named after the node, so a newly registered shader takes the name of
			// the first node that used its material.
			textureShader.SetName(modelNode.Name);

			if (imageTexture != null)
			{
				// Only this call can set hasTexture to true or change the returned transform;
				// projection is passed by value, so its updated value stays inside
				// ProcessImageTexture.
				transform = ProcessImageTexture(u3d, entity, out hasTexture, imageTexture, projection, transform, mapper, material, textureShader);
			}
			else
			{
				hasTexture = false;
			}

			// Set shader
			string shaderName = SetShader(u3d, shadersList, textureShader, matResName);
			

			// shaderName may belong to a shader registered for an earlier node; then this node
			// shares it and the new textureShader is not added to the palette.
			modelNode.SetShadingModifier(shaderName, ShaderAttribFlags.BaseDifTextureOpacity);
			u3d.NodePalette.Add(modelNode.Name, modelNode);
			return transform;
		}

		/// <summary>
		/// Returns the shader name for a material name. The first use of a material registers
		/// textureShader and maps the material to its name; later uses return the mapped name.
		/// Example: nodes A then B with material Brick both get shader A. If no palette shader
		/// carries the material name, the node's own name comes back without registration.
		/// </summary>
		private string SetShader(U3DFile u3d, Dictionary<string, string> shadersList, U3DBlockLitTextureShader textureShader, string materialName)
		{
			textureShader.SetMaterialName(materialName);
			string shaderName = textureShader.Name;

			// dont set another shader modifier with the same resource
			if (!shadersList.ContainsKey(textureShader.MaterialName))
			{
				u3d.LitTextureShaderResourcePalette.Add(textureShader.Name, textureShader);
				shadersList.Add(textureShader.MaterialName, textureShader.Name);
			}
			else
			{
				foreach (U3DBlockLitTextureShader u3dlt in u3d.LitTextureShaderResourcePalette.Values.Cast<U3DBlockLitTextureShader>().Where(item => item.MaterialName == materialName))
				{
					shaderName = shadersList[u3dlt.MaterialName];
					break;
				}
			}
			return shaderName;
		}

		/// <summary>
		/// The entity's mapper supplies the projection, and its transform only for cylinder or
		/// sphere; a mapper from the material channel then overrides the transform. A
		/// NullReferenceException while reading these is logged, and processing continues with the
		/// values set so far.
		/// </summary>
		private Matrix3d ProcessImageTexture(U3DFile u3d, Entity entity, out bool hasTexture, MaterialTexture imageTexture, Projection projection, Matrix3d transform, Mapper mapper, Material material, U3DBlockLitTextureShader textureShader)
		{
			if (imageTexture is ImageTexture)
			{
				try
				{
					if (entity.MaterialMapper != null)
					{
						projection = entity.MaterialMapper.Projection;
						if (projection == Projection.Cylinder || projection == Projection.Sphere)
						{
							transform = entity.MaterialMapper.Transform;
						}
					}
					if (mapper != null)
					{
						transform = mapper.Transform;
					}
				}
				catch (NullReferenceException nullRef)
				{
					SelviDex.PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "No transformation matrix for this material!", nullRef);
				}
				ImageFileTexture imageFileTexture = (ImageFileTexture)imageTexture;
				// An empty source file name yields no texture information and hasTexture false.
				if (imageFileTexture.SourceFileName != "")
				{
					// Eight texture slots are allocated, but only the first is filled.
					U3DTextureInformation[] u3dTexInfo = new U3DTextureInformation[8];

					u3dTexInfo[0] = BuildU3DTextureInformation(u3d, imageFileTexture, material, projection);
					textureShader.SetTextureInformation(u3dTexInfo);
					hasTexture = true;
				}
				else
				{
					hasTexture = false;
				}
			}
			else
			{
				hasTexture = false;
			}
			return transform;
		}

		/// <summary>
		/// Returns the material resource name to reference. An unseen material name registers the
		/// resource in both materials and the palette. When the name exists and the diffuse color
		/// is new, the counter is appended (Brick with counter 7 gives Brick7). When the color is
		/// already stored, the key of the first entry with that color is reused, whichever material
		/// it came from, and nothing is added.
		/// </summary>
		private string AddMaterialResource(U3DFile u3d, int counter, Dictionary<string, BBColor4> materials, Material material, U3DBlockMaterialResource materialResource, string matResName)
		{
			if (materials.ContainsKey(material.Name))
			{
				if (!materials.ContainsValue(materialResource.DiffuseColor))
				{
					matResName = material.Name + counter;
					materialResource.SetName(matResName);
					materials.Add(matResName, materialResource.DiffuseColor);
					u3d.MaterialResourcePalette.Add(materialResource.Name, materialResource);
				}
				else
				{
					foreach (var item in materials.Where(item => item.Value.Equals(materialResource.DiffuseColor)))
					{
						matResName = item.Key;
						break;
					}
				}
			}
			else
			{
				materialResource.SetName(matResName);
				materials.Add(matResName, materialResource.DiffuseColor);
				u3d.MaterialResourcePalette.Add(materialResource.Name, materialResource);
			}
			return matResName;
		}

		/// <summary>
		/// Resolves the entity's material, following the layer's material when the entity's is
		/// ByLayer. The result is cloned so it stays usable after the transaction closes, and the
		/// caller disposes the clone. The incoming material argument is overwritten.
		/// </summary>
		private Material GetMaterialFromLayer(Entity entity, Material material)
		{
			using (var entityMaterialIdTran = (OpenCloseTransaction)_db.TransactionManager.StartOpenCloseTransaction())
			{
				material = entityMaterialIdTran.GetObject(entity.MaterialId, OpenMode.ForRead) as Material;
				if (material.Name == "ByLayer")
				{
					LayerTableRecord layer = entityMaterialIdTran.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
					material = entityMaterialIdTran.GetObject(layer.MaterialId, OpenMode.ForRead) as Material;
				}
				material = material?.Clone() as Material;
			}
			return material;
		}

		/// <summary>
		/// Add to nodeModel model metadata with element properties
		/// </summary>
		private void AttachMetadataToModelNode(U3DBlockModelNode modelNode, Material material, Entity entity)
		{
			// The projection property stays empty when the entity has no mapper.
			string s = string.Empty;
			if(entity.MaterialMapper != null)
			{
				s = entity.MaterialMapper.Projection.ToString();
			}
            ElementData elementData = new ElementData
            {
                Properties = new Dictionary<string, string>
                {
                    {"Layer", entity.Layer},
                    {"Material name", material.Name},
                    {"Material projection", s},
                    {"Material description", material.Description},
                    {"Color", entity.Color.ColorNameForDisplay},
                    {"Color method", entity.Color.ColorMethod.ToString()},
                    {"Color description", entity.Color.Description},
                    {"Collision type", entity.CollisionType.ToString()},
                }
            };
            // Builds elementData.Metadata from Properties, which the next line wraps for the node.
            elementData.GenerateMetadata();
			U3DMetaData u3dMetadata = new U3DMetaData(elementData.Metadata);
			modelNode.AddMetaData(u3dMetadata);
		}

		private MaterialTexture GetImageTexture(Material material, ref Mapper mapper)
		{
			MaterialTexture texture = null;
			// The switch compares the whole flag value, so only a value equal to one listed
			// channel picks that channel; anything else falls back to the diffuse map. The chosen
			// channel's mapper is passed back and can override the transform in
			// ProcessImageTexture.
			switch (material.ChannelFlags)
			{
				case ChannelFlags.UseBump:
					texture = material.Bump.Texture;
					mapper = material.Bump.Mapper;
					break;
				case ChannelFlags.UseDiffuse:
					texture = material.Diffuse.Map.Texture;
					mapper = material.Diffuse.Map.Mapper;
					break;
				case ChannelFlags.UseOpacity:
					texture = material.Opacity.Map.Texture;
					mapper = material.Opacity.Map.Mapper;
					break;
				case ChannelFlags.UseSpecular:
					texture = material.Specular.Map.Texture;
					mapper = material.Specular.Map.Mapper;
					break;
				case ChannelFlags.UseReflection:
					texture = material.Reflection.Texture;
					mapper = material.Reflection.Mapper;
					break;
				case ChannelFlags.UseRefraction:
					texture = material.Refraction.Map.Texture;
					mapper = material.Refraction.Map.Mapper;
					break;
				default:
					texture = material.Diffuse.Map.Texture;
					mapper = material.Diffuse.Map.Mapper;
					break;
			}
			return texture;
		}

		private U3DTextureInformation BuildU3DTextureInformation(U3DFile pFile, ImageFileTexture texture, Material material, Projection projection)
		{
			string filePath = texture.SourceFileName;
			// Keeps the text after the last backslash, e.g. C:\tex\brick.jpg gives brick.jpg; with
			// no backslash the whole path is kept. This name keys the texture palette.
			string fileName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
			U3DBlockTextureResource textureResource = U3DBlockTextureResource.GetDefault(pFile);
			textureResource.SetName(fileName);

			// This buffer stays as the payload when no candidate file exists or loading throws
			// ArgumentException.
			byte[] bitmap = new byte[4096];
			try
			{
				if (texture.SourceFileName.Contains(AUTODESK_SHARED_FOLDER))
				{
					bitmap = GenerateBitmap(texture.SourceFileName);
				}
				else
				{
					string programFilesFolder = Environment.Is64BitOperatingSystem ? START_PATH_X64 : START_PATH_X32;
					string textureSource1 = programFilesFolder + TEXTURE_PATH_1 + texture.SourceFileName;
					string textureSource2 = programFilesFolder + TEXTURE_PATH_2 + texture.SourceFileName;
					string textureSource3 = programFilesFolder + TEXTURE_PATH_3 + texture.SourceFileName;
					if (File.Exists(textureSource1))
					{
						bitmap = GenerateBitmap(textureSource1);
					}
					else if (File.Exists(textureSource2))
					{
						bitmap = GenerateBitmap(textureSource2);
					}
					else if (File.Exists(textureSource3))
					{
						bitmap = GenerateBitmap(textureSource3);
					}
				}
			}
			catch (ArgumentException aex)
			{
				// Bitmap throws ArgumentException for a missing or unreadable image; the exception
				// is logged and the default buffer is kept. Other exception types propagate after
				// the finally block.
				SelviDex.PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Missing path of texture image!", aex);
			}
			finally
			{
				// Runs even after a logged failure, so a continuation is always attached; a file
				// name already in the palette keeps its first resource, and this one is not added.
				U3DBlockTextureContinuation continuation = new U3DBlockTextureContinuation(pFile, fileName, bitmap);
				textureResource.SetContinuation(continuation);
				if (!pFile.TextureResourcePalette.ContainsKey(fileName))
					pFile.TextureResourcePalette.Add(fileName, textureResource);
			}
			U3DTextureInformation texInfo = new U3DTextureInformation(fileName);
			SetTextureInfo(ref texInfo, material, projection);
			return texInfo;
		}

		/// <summary>
		/// Re-encodes any readable image file as PNG bytes held in memory.
		/// </summary>
		private byte[] GenerateBitmap(string textureSource)
		{
			using (var ms = new MemoryStream())
			{
				using (var bitmap = new Bitmap(textureSource))
				{
					bitmap.Save(ms, ImageFormat.Png);
					return ms.ToArray();
				}
			}
		}

		/// <summary>
		/// Blend is always decal. The projection picks the texture mode, and projections not listed
		/// leave the mode unchanged. The blend constant comes from the bump blend factor, whichever
		/// channel supplied the texture.
		/// </summary>
		private void SetTextureInfo(ref U3DTextureInformation textureInfo, Material material, Projection projection)
		{
			textureInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.Decal;
			switch (projection)
			{
				case Projection.Box:
					textureInfo.TextureMode = U3DTextureInformation.TextureModeType.Planar;
					break;
				case Projection.Cylinder:
					textureInfo.TextureMode = U3DTextureInformation.TextureModeType.SphereMap;
					break;
				case Projection.InheritProjection:
					textureInfo.TextureMode = U3DTextureInformation.TextureModeType.Planar;
					break;
				case Projection.Planar:
					textureInfo.TextureMode = U3DTextureInformation.TextureModeType.Cubic;
					break;
				case Projection.Sphere:
					textureInfo.TextureMode = U3DTextureInformation.TextureModeType.SphericalReflectionMap;
					break;
			}
			textureInfo.BlendConstant = (float)material.Bump.BlendFactor;
		}

		/// <summary>
		/// Writes diffuse, ambient and specular colors, opacity and reflectivity into
		/// materialResource, scaling color components from 0–255 to 0–1. Diffuse starts at mid-grey
		/// 0.5 and is replaced depending on whether the material is named, whether the entity is a
		/// block reference or proxy, and whether the entity color is by layer or by block.
		/// </summary>
		private void GetMaterialColor(Entity entity, Material material, MaterialTexture imageTexture, U3DBlockMaterialResource materialResource)
		{
			float colorR = 0.5f;
			float colorG = 0.5f;
			float colorB = 0.5f;

			string imageName = "";
			// Only image file textures yield a name; a non-empty name sends the last branch below
			// straight to the entity's own color value.
			try
			{
				if (imageTexture != null)
				{
					ImageFileTexture imageFileTexture = imageTexture as ImageFileTexture;
					if (imageFileTexture != null)
					{
						imageName = imageFileTexture.SourceFileName;
					}
				}
			}
			catch (NullReferenceException nullRef)
			{
				SelviDex.PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Source file name does not exist!", nullRef);
			}
			// Named materials take their color from the material: specular when the channel flag
			// is exactly specular, otherwise diffuse; e.g. a red component of 200 becomes 200 /
			// 255 ≈ 0.784.
			if (material.Name != "ByLayer" && material.Name != "Global" && material.Name != "ByBlock")
			{
				ChannelFlags mapType = material.ChannelFlags;

				switch (mapType)
				{
					case ChannelFlags.UseSpecular:
						colorR = material.Specular.Color.Color.Red / 255f;
						colorG = material.Specular.Color.Color.Green / 255f;
						colorB = material.Specular.Color.Color.Blue / 255f;
						break;
					default:
						colorR = material.Diffuse.Color.Color.Red / 255f;
						colorG = material.Diffuse.Color.Color.Green / 255f;
						colorB = material.Diffuse.Color.Color.Blue / 255f;
						break;
				}
				// Pure black falls back to the color built from the diffuse color index combined
				// with the entity's color method.
				if (colorR == 0 && colorG == 0 && colorB == 0)
				{
					Autodesk.AutoCAD.Colors.Color acadColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(entity.Color.ColorMethod, material.Diffuse.Color.Color.ColorIndex);
					colorR = acadColor.ColorValue.R / (float)255;
					colorG = acadColor.ColorValue.G / (float)255;
					colorB = acadColor.ColorValue.B / (float)255;
				}
			}
			else if (entity is BlockReference || entity is ProxyEntity)
			{
				// Block references and proxies use the layer color when their color is ByLayer,
				// otherwise their own color.
				if (entity.Color.IsByLayer)
				{
					using (Transaction entityLayerTran = new OpenCloseTransaction())
					{
						LayerTableRecord entityLayer = entityLayerTran.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
						colorR = entityLayer.Color.ColorValue.R / (float)255;
						colorG = entityLayer.Color.ColorValue.G / (float)255;
						colorB = entityLayer.Color.ColorValue.B / (float)255;
					}
				}
				else
				{
					colorR = entity.Color.ColorValue.R / (float)255;
					colorG = entity.Color.ColorValue.G / (float)255;
					colorB = entity.Color.ColorValue.B / (float)255;
				}
			}
			else
			{
				// Do not override color when material has texture
				if (imageName == "" && entity.Color.ColorNameForDisplay.ToLower() == "bylayer" || imageName == "" && entity.Color.ColorNameForDisplay.ToLower() == "byblock")
				{
					using (Transaction entityLayerTran = new OpenCloseTransaction())
					{
						switch (entity.Color.ColorMethod)
						{
							case Autodesk.AutoCAD.Colors.ColorMethod.ByLayer:
								LayerTableRecord entityLayer = entityLayerTran.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
								colorR = entityLayer.Color.ColorValue.R / (float)255;
								colorG = entityLayer.Color.ColorValue.G / (float)255;
								colorB = entityLayer.Color.ColorValue.B / (float)255;
								break;
							case Autodesk.AutoCAD.Colors.ColorMethod.ByBlock:
							case Autodesk.AutoCAD.Colors.ColorMethod.ByColor:
								colorR = entity.Color.ColorValue.R / (float)255;
								colorG = entity.Color.ColorValue.G / (float)255;
								colorB = entity.Color.ColorValue.B / (float)255;
								break;
						}
					}
				}
				else
				{
					colorR = entity.Color.ColorValue.R / (float)255;
					colorG = entity.Color.ColorValue.G / (float)255;
					colorB = entity.Color.ColorValue.B / (float)255;
				}
			}

			float[] realColors = new float[] { colorR, colorG, colorB };
			// Ambient and specular always come from the material, whatever diffuse source was
			// chosen above.
			float[] ambientColors = new float[] { material.Ambient.Color.Red / 255f, material.Ambient.Color.Green / 255f, material.Ambient.Color.Blue / 255f };
			float[] specularColors = new float[] { material.Specular.Color.Color.Red / 255f, material.Specular.Color.Color.Green / 255f, material.Specular.Color.Color.Blue / 255f };
			// The material's opacity percentage is copied as a float without rescaling.
			materialResource.Opacity = (float)material.Opacity.Percentage;
			materialResource.DiffuseColor = new BBColor4(realColors[0], realColors[1], realColors[2]);
			materialResource.AmbientColor = new BBColor4(ambientColors[0], ambientColors[1], ambientColors[2]);
			materialResource.SpecularColor = new BBColor4(specularColors[0], specularColors[1], specularColors[2]);
			materialResource.Reflectivity = (float)material.Reflectivity;
		}
	}
}
