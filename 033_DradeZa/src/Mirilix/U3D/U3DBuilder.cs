using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

using Mirilix.Framework;
using Mirilix.Framework.View.BB3D.Renderers;
using Mirilix.Framework.View.BB3D;


using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;

namespace Mirilix.U3D
{
    /// <summary>
    /// Contains methods for converting U3D Blocks into PDF's Parts and Models
    /// </summary>
    public class U3DBuilder
    {
        #region Attributes

        private U3DFile _file;
        private A3DRenderer _renderer;
        private Annotation3D _annotation3D;

        #endregion

        #region Public Attributes

        /// <summary>Dictionary of Part3DMesh for all CLODMesh Blocks</summary>
        public Dictionary<U3DBlockCLODMesh, Part3DMesh> MeshDictionary;
        /// <summary>Dictionary of A3DTexture for all TextureResource Blocks</summary>
        public Dictionary<U3DBlockTextureResource, A3DTexture> TextureDictionary;
        /// <summary>Dictionary of Part3DPoint for all PointSet Blocks</summary>
        public Dictionary<U3DBlockPointSet, Part3DPoint> PointSetDictionary;
        /// <summary>Dictionary of Part3DLines for all LineSet Blocks</summary>
        public Dictionary<U3DBlockLineSet, Part3DLines> LineSetDictionary;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pFile">U3D File</param>
        /// <param name="pRenderer">Renderer used to Build ARenderModel objects</param>
        /// <param name="pAnnotation3D">Annotaion3D object linked to all of the models built by this object</param>
        public U3DBuilder(U3DFile pFile, A3DRenderer pRenderer, Annotation3D pAnnotation3D)
        {
            _file = pFile;
            _renderer = pRenderer;
            _annotation3D = pAnnotation3D;

            MeshDictionary = new Dictionary<U3DBlockCLODMesh, Part3DMesh>();
            TextureDictionary = new Dictionary<U3DBlockTextureResource, A3DTexture>();
            PointSetDictionary = new Dictionary<U3DBlockPointSet, Part3DPoint>();
            LineSetDictionary = new Dictionary<U3DBlockLineSet, Part3DLines>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Build the entire Part Tree for this U3D File
        /// </summary>
        /// <param name="pLoadCanceled">Determine if builidng the Tree was cancled - Not Implemented</param>
        /// <returns>PDF Part Tree built from the U3D</returns>
        public APart3D BuildModel(ref bool pLoadCanceled)
        {
            // Every timer started here is ended before return, including when no starting node is
            // found.
            PDFUtil.Report.TimerStart("U3D Build Time");

            // Child lists are cleared first so building the model again does not add each child
            // twice.
            foreach (U3DBlockNode node in _file.NodePalette.Values)
                node.ResetChildren();

            U3DBlockNode parent;
            foreach (U3DBlockNode node in _file.NodePalette.Values)
            {
                if (node == null)
                    continue;
                foreach (U3DParentNode parentNode in node.ParentNodes)
                {
                    // Parent names missing from the palette are skipped, leaving that node without
                    // this parent.
                    if (parentNode == null || !_file.NodePalette.TryGetValue(parentNode.Name, out parent))
                        continue;

                    parent.AddChildNode(node);
                }
            }

            //Build a starting node
            U3DBlockNode startingNode;
            APart3D model = null;

            // The node with an empty name is taken as the scene root.
            if (_file.NodePalette.TryGetValue(String.Empty, out startingNode))
            {
                #region Prc Special - fixes error in export to u3d added by expert3d
                // An empty root falls back to the node named "PDF3D Scene"; if that is missing
                // too, startingNode is null and no model is built.
                if (startingNode.ChildernCount() == 0)
                    _file.NodePalette.TryGetValue("PDF3D Scene", out startingNode);
                #endregion

                if (startingNode != null)
                    model = BuildModel(startingNode, String.Empty, BBMatrix44.Identity);
            }

            PDFUtil.Report.TimerEnd("U3D Build Time");
            return model;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Recursively runs through a tree of Nodes and builds the node and any child nodes
        /// </summary>
        /// <param name="pNode">Node to start building from</param>
        /// <param name="pParentName">string name of the parent node</param>
        /// <param name="pMatrix44">Transformation Matrix to be applied</param>
        /// <returns>APart3D object built from pNode</returns>
        private APart3D BuildModel(U3DBlockNode pNode, string pParentName, BBMatrix44 pMatrix44)
        {
            // transform accumulates from root to leaf: the local matrix from the matching parent
            // entry is multiplied in front of the inherited transform.
            BBMatrix44 transform = pMatrix44;
            BBMatrix44 matrix44 = BBMatrix44.Identity;

            // A node can list several parents; only the entry for the parent reached on this path
            // supplies the local matrix, and none found means identity.
            foreach (U3DParentNode parentNode in pNode.ParentNodes)
            {
                if (parentNode != null && parentNode.Name == pParentName)
                {
                    matrix44 = parentNode.Matrix;
                    transform = matrix44 * transform;

                    break;
                }
            }

            List<APart3D> models = new List<APart3D>();
            if (pNode is U3DBlockModelNode)
            {
                APart3D model = BuildModel(pNode as U3DBlockModelNode, transform);
                if (model != null)
                {
                    // Parts with a zero bounding diameter are disposed and left out, except point
                    // sets, which are kept anyway.
                    if (model.BoundingDiameter > 0 || model is Part3DPoint)
                    {
                        models.Add(model);
                    }
                    else
                    {
                        model.Dispose();
                    }
                }
            }
            else if (pNode is U3DBlockLightNode)
            {
                Light3D light = BuildModel(pNode as U3DBlockLightNode, transform);

                _annotation3D.AddLight(light);
            }

            //Cycle through the children and add the objects from each.
            foreach (U3DBlockNode node in pNode.ChildrenNodes)
            {
                if (node == null)
                    continue;
                var model = BuildModel(node, pNode.Name, transform);
                if (model != null)
                    models.Add(model);
            }

            // A node with no surviving model and no surviving children yields null, so empty
            // branches are pruned from the tree.
            if (models.Count > 0)
                return new Part3DGroup(_renderer, _annotation3D, pNode.Name, models, transform) { MetaData = pNode.MetaData };

            return null;
        }

        /// <summary>
        /// Build the Mesh for the U3D Block Model Node
        /// </summary>
        /// <param name="pU3DBlockModelNode">Model Node where the resource to build the mesh from is pointed</param>
        /// <param name="pMatrix44">Transformation Matrix to be applied</param>
        /// <returns>Part3DMesh containing a mesh representing the resource within pU3DModelNode</returns>
        private APart3D BuildModel(U3DBlockModelNode pU3DBlockModelNode, BBMatrix44 pMatrix44)
        {
            U3DBlock resource = _file.GetResource(U3DResourceType.Model, pU3DBlockModelNode.ResourceName);
            List<Shader3D> shaderList = null;

            if (pU3DBlockModelNode.ShadingModifier != null)
            {
                shaderList = BuildModel(pU3DBlockModelNode.ShadingModifier);
            }

            //Handle Meshes
            if (resource is U3DBlockCLODMesh)
            {
                U3DBlockCLODMesh mesh = resource as U3DBlockCLODMesh;

                //Check to see if any of the ShadingDescriptions are LitTextureShaders
                if (mesh.MeshDescription.ShadingDescriptions != null)
                {
                    //If there are more shading descriptions found than the number of shading modifiers
                    //then that modifier will not be leveraged, rebuild the shading list to match
                    if (shaderList == null || mesh.MeshDescription.ShadingDescriptions.Count != shaderList.Count)
                    {
                        if (mesh.MeshDescription.ShadingDescriptions.Where(a => a.OriginalShadingID >= 0 && a.OriginalShadingID < _file.LitTextureShaderResourcePalette.Count).Count() > 0)
                        {
                            int offset = 0;

                            //If the material shading is included in the list, there must be and offset
                            if (mesh.MeshDescription.ShadingDescriptions.Any(a => a.OriginalShadingID == 0))
                                offset++;

                            shaderList = new List<Shader3D>();

                            foreach (U3DShadingDescription shaderDescription in mesh.MeshDescription.ShadingDescriptions)
                            {
                                if (shaderDescription.OriginalShadingID >= 0 && shaderDescription.OriginalShadingID + offset < _file.LitTextureShaderResourcePalette.Count)
                                    shaderList.Add(BuildModel(_file.LitTextureShaderResourcePalette.ElementAt((int)shaderDescription.OriginalShadingID + offset).Value as U3DBlockLitTextureShader));
                            }
                        }
                    }
                }

                CLODMeshBuilder meshBuilder = new CLODMeshBuilder(this, mesh);
                return meshBuilder.BuildMesh(_renderer, _annotation3D, pMatrix44, pU3DBlockModelNode.Visibility, shaderList);
            }
            else if (resource is U3DBlockLineSet)
            {
                LineSetBuilder lsBuilder = new LineSetBuilder(this, resource as U3DBlockLineSet);
                return lsBuilder.BuildLineSet(_renderer, _annotation3D, pMatrix44, pU3DBlockModelNode.Visibility, shaderList);
            }
            //Handle Point Sets
            else if (resource is U3DBlockPointSet)
            {
                return BuildPointSet(resource as U3DBlockPointSet, pMatrix44, pU3DBlockModelNode.Visibility, shaderList);
            }

            return null;
        }

        /// <summary>
        /// Builds a Point Set Object from the U3D
        /// </summary>
        /// <param name="pU3DBlockPointSet">Point Set from the u3d that is going to be converted</param>
        /// <param name="pMatrix44">Trasnformation matrix that should be applied</param>
        /// <returns>Part3DMesh object containing a point set representing the U3DPointSet</returns>
        private APart3D BuildPointSet(U3DBlockPointSet pU3DBlockPointSet, BBMatrix44 pMatrix44, U3DBlock.ModelVisible pModelVisible, List<Shader3D> pShaderList)
        {
            Part3DPoint pointSet = null;

            if (PointSetDictionary.TryGetValue(pU3DBlockPointSet, out pointSet))
            {
                if (pointSet.Disposed)
                    pointSet = null;

                if (pointSet != null)
                    return pointSet = pointSet.ConvertMatRendererToMatAnnoRender(_renderer, pMatrix44, pModelVisible);
            }

            // Sized from PointCount in the description; the loop below also stops at the smallest
            // of the other counts, so extra slots stay default.
            PositionColored[] positionColors = new PositionColored[pU3DBlockPointSet.PointSetDescription.PointCount];

            int headColor = Color.Black.ToArgb();
            if (pShaderList != null && pShaderList.Count > 0)
                headColor = pShaderList[0].GetDiffuseColor(1).ToArgb();

            int pointCount = pU3DBlockPointSet.Points == null ? 0 : pU3DBlockPointSet.Points.Count();
            int positionCount = pU3DBlockPointSet.Positions == null ? 0 : pU3DBlockPointSet.Positions.Count();
            int diffuseColorCount = pU3DBlockPointSet.DiffuseColors == null ? 0 : pU3DBlockPointSet.DiffuseColors.Count();

            for (int index = 0; index < pU3DBlockPointSet.PointCount && index < positionColors.Length && index < pointCount && index < positionCount; index++)
            {
                int pointColor = headColor;
                if (pU3DBlockPointSet.Points[index].HasDiffuse && IsInRange(pU3DBlockPointSet.Points[index].DiffuseIndex, diffuseColorCount))
                    pointColor = pU3DBlockPointSet.DiffuseColors[pU3DBlockPointSet.Points[index].DiffuseIndex].ToArgb();
                positionColors[index] = new PositionColored(pU3DBlockPointSet.Positions[index], pointColor);
            }

            //Dispose of any Shader Colors
            if (pShaderList != null && pShaderList.Count > 0)
            {
                foreach (Shader3D shader3D in pShaderList)
                    shader3D.Dispose();
                pShaderList.Clear();
            }

            pointSet = new Part3DPoint(_renderer, _annotation3D, pU3DBlockPointSet.Name, positionColors, pMatrix44, pModelVisible);
            PointSetDictionary[pU3DBlockPointSet] = pointSet;

            return pointSet;
        }

        private static bool IsInRange(long pIndex, int pCount)
        {
            return pIndex >= 0 && pIndex < pCount;
        }

        /// <summary>
        /// Constructs a Light3D Object from the U3D Light Node and Resource
        /// </summary>
        /// <param name="pU3DBlockLightNode">U3d Light node being built</param>
        /// <param name="pMatrix44">Transformation Matrix to be applied</param>
        /// <returns>Light3D object built from U3D</returns>
        private Light3D BuildModel(U3DBlockLightNode pU3DBlockLightNode, BBMatrix44 pMatrix44)
        {
            U3DBlockLightResource lightResource = _file.GetResource(U3DResourceType.Light, pU3DBlockLightNode.ResourceName) as U3DBlockLightResource;

            if (lightResource != null)
            {
                var light = BuildModel(lightResource);
                // Direction is the fixed vector (1,1,1) passed through the node transform, not a
                // value read from the light resource.
                light.Direction = BBVector3.TransformNormal(new BBVector3(1.0, 1.0, 1.0), pMatrix44);
                return light;
            }

            // A light node without a light resource still adds a grey ambient light of 0.7.
            PDFUtil.Report.MsgSilent("U3D", "Used Default Artwork Light");
            return new Light3D() { Ambient = new BBColor4(0.7f, 0.7f, 0.7f) };
        }

        /// <summary>
        /// Constructs a Light3D Object from the U3D Light Resource
        /// </summary>
        /// <param name="pU3DBlockLightResource">Light Resource from the U3D</param>
        /// <returns>Light3D object built from U3D</returns>
        private Light3D BuildModel(U3DBlockLightResource pU3DBlockLightResource)
        {
            switch (pU3DBlockLightResource.LightType)
            {
                // Ambient light is given zero diffuse so it adds only ambient colour, while its
                // type stays Directional.
                case U3DBlockLightResource.LightTypeEnum.Ambient:
                    return new Light3D()
                    {
                        Ambient = pU3DBlockLightResource.Color * pU3DBlockLightResource.Intensity,
                        Diffuse = new BBColor4(0, 0, 0),
                        Type = Light3D.LightType.Directional
                    };

                case U3DBlockLightResource.LightTypeEnum.Directional:
                case U3DBlockLightResource.LightTypeEnum.Spot:
                default:
                    BBColor4 color = pU3DBlockLightResource.Color;

                    return new Light3D()
                    {
                        Diffuse = color * pU3DBlockLightResource.Intensity,
                        Specular = color * pU3DBlockLightResource.Intensity,
                        Type = Light3D.LightType.Directional
                    };
            }
        }

        /// <summary>
        /// Builds a List<Shader3D> from a U3DBlockShadingModifier
        /// </summary>
        /// <param name="pU3DBlockShadingModifier">U3DBlockShading Modifier containing shader resource information</param>
        /// <returns>List<Shader3D> containing the shaders defined in the ShadingModifier</returns>
        private List<Shader3D> BuildModel(U3DBlockShadingModifier pU3DBlockShadingModifier)
        {
            List<Shader3D> shaderList = new List<Shader3D>();

            foreach (var shadingAttribute in pU3DBlockShadingModifier.Shaders)
            {
                foreach (string name in shadingAttribute)
                {
                    U3DBlock block = _file.GetShaderResource(name);

                    if (block is U3DBlockMaterialResource)
                        shaderList.Add(new Shader3D(BuildModel(block as U3DBlockMaterialResource)));

                    else if (block is U3DBlockLitTextureShader)
                        shaderList.Add(BuildModel(block as U3DBlockLitTextureShader));

                    //Not sure if this at all possible. No reference from UIM or Adobe about the need to do this
                    else if (block is U3DBlockTextureResource)
                        Redline.DoMessageDebug("Texture Resource Found");

                    else
                        Redline.DoMessageDebug("Invalid Texture Shader");
                }
            }

            return shaderList;
        }

        /// <summary>
        /// Builds a Material3D object from the U3DBlockMaterialResource
        /// </summary>
        /// <param name="pU3DBLockMaterialResource">Material U3D Block</param>
        /// <returns>Material3D object built with color information from pU3DBlockMaterialResource</returns>
        private Material3D BuildModel(U3DBlockMaterialResource pU3DBLockMaterialResource)
        {
            return new Material3D()
            {
                Ambient = pU3DBLockMaterialResource.AmbientColor,
                Diffuse = pU3DBLockMaterialResource.DiffuseColor,
                Emissive = pU3DBLockMaterialResource.EmissiveColor,
                Specular = pU3DBLockMaterialResource.SpecularColor,
                Power = Math.Max(2, pU3DBLockMaterialResource.Reflectivity * 128f)
            };
        }

        /// <summary>
        /// Builds a Shader3D object from the U3DBlockLitTextureShader
        /// </summary>
        /// <param name="pU3DBlockLitTextureShader">U3D BlockLitTextureShader Object</param>
        /// <returns>Shader3D object built from pU3DBlockLitTextureShader</returns>
        private Shader3D BuildModel(U3DBlockLitTextureShader pU3DBlockLitTextureShader)
        {
            Shader3D shader3D = null;

            U3DBlock block = _file.GetShaderMaterialResource(pU3DBlockLitTextureShader.MaterialName);

            if (block is U3DBlockMaterialResource)
                shader3D = new Shader3D(BuildModel(block as U3DBlockMaterialResource));
            else
            {
                shader3D = new Shader3D();
                Redline.DoMessageDebug("LitTextureShader no material found, using default");
            }

            bool textureTransparecy;
            // Only the first eight texture slots are read.
            for (int i = 0; i < 8; i++)
            {
                var textureInfo = pU3DBlockLitTextureShader.TextureInformation[i];
                if (textureInfo == null)
                    continue;

                var textureResource = _file.GetShaderTextureResource(textureInfo.Name) as U3DBlockTextureResource;

                if (textureResource != null)
                    shader3D.Texture(i, BuildModel(textureResource, out textureTransparecy), textureTransparecy, textureInfo);
            }

            return shader3D;
        }


        /// <summary>
        /// Builds an A3DTexture object from the U3DBlockTextureResource
        /// </summary>
        /// <param name="pU3DBlockTextureResource">TextureResource to be build to an A3DTexture</param>
        /// <param name="pIsTransparent">Bool returned by reference to indicate if the block has transparency in the image</param>
        /// <returns>A3DTexture object built using data from the TextureResource</returns>
        private A3DTexture BuildModel(U3DBlockTextureResource pU3DBlockTextureResource, out bool pIsTransparent)
        {
            // Starts from the block's flag; a 32bpp ARGB image below can turn it true, and on a
            // cache hit this is all that is returned.
            pIsTransparent = pU3DBlockTextureResource.HasTransparency;

            try
            {

                A3DTexture tex;
                if (TextureDictionary.TryGetValue(pU3DBlockTextureResource, out tex))
                    return tex;

                if(pU3DBlockTextureResource.TextureContinuation != null)
                { 

                    using (MemoryStream mImage = new MemoryStream(pU3DBlockTextureResource.TextureContinuation.ImageData))
                    using (Bitmap bmp = new Bitmap(mImage))
                    using (MemoryStream ms = new MemoryStream())
                    {
                    // The image is rotated 180 degrees and flipped horizontally before being saved
                    // as PNG for the renderer.
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                    bmp.Save(ms, ImageFormat.Png);

                    if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                        pIsTransparent = pU3DBlockTextureResource.HasTransparency = true;

                    bmp.Dispose();

                    byte[] imageBytes = ms.ToArray();

                    tex = _renderer.Factory.CreateTexture(imageBytes);
                    TextureDictionary.Add(pU3DBlockTextureResource, tex);

                    ms.Dispose();
                    return tex;
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            // Null is returned when there is no continuation image data or decoding fails; callers
            // must allow for a missing texture.
            return null;
        }

        #endregion
    }
}
