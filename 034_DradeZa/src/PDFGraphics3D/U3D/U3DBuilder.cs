/*
 * Converts a parsed U3D file into a renderable scene graph of parts, shaders, materials, textures
 * and lights for one renderer and one 3D annotation. BuildScene first links the file's node
 * palette into a parent/child tree and picks a root. It then walks that tree recursively with
 * BlockNode_BuildParts, which sends model nodes to the mesh, line-set and point-set builders and
 * light nodes to the light builders. Meshes, textures, materials, shaders and point sets are
 * cached in dictionaries keyed by block or name, so a resource referenced several times is built
 * once and shared or cloned. Each built part, group and shader is registered with a U3DFileEditor
 * representation. When the document's version is below 16.5, the whole build runs inside one
 * editor file change that patches shading-modifier attributes and names. ReloadScene reattaches an
 * already built SceneData to this builder's renderer instead of rebuilding the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using U3DBlocks = Mirilix.Core.NORTEVEX.U3D.Blocks;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.U3D
{
    /// <summary>
    /// All caches live on the instance and are keyed by blocks of m_oFile, so an instance serves a
    /// single file and renderer.
    /// </summary>
    public class U3DBuilder
    {
        /// <summary>
        /// Name of the node used as the root when the empty-named node exists but has no children.
        /// </summary>
        private const string KEY_PDF3D_SCENE = "PDF3D Scene";
        
        /// <summary>
        /// Created in the constructor over the file skeleton; every representation registered
        /// during a build is attached to this editor.
        /// </summary>
        private U3DFileEditor _editor;
        public U3DFileEditor Editor
        {
            get { return _editor; }
        }

        #region Caches
        U3DFile m_oFile;
        A3DRenderer m_oRenderer;
        private Annotation3D m_oAnnotation3D;
        /// <summary>
        /// Keyed by the resource block; BuildMesh hands a cached mesh to later references and drops
        /// entries whose mesh has been disposed.
        /// </summary>
        public Dictionary<U3DBlock, A3DMesh> MeshDict = new Dictionary<U3DBlock, A3DMesh>();
        /// <summary>
        /// An entry is added only after the image data has been decoded and a texture created, so
        /// failed decodes are retried on the next request.
        /// </summary>
        public Dictionary<U3DBlockTextureResource, A3DTexture> TextureDictionary;
        /// <summary>
        /// Keyed by shader name and shared by ShadingModifier_BuildShader3D and
        /// LitTextureShader_GetShader; it is handed to SceneData and exposed by GetShaders.
        /// </summary>
        private Dictionary<string, Shader3D> _shader3DDict = new Dictionary<string, Shader3D>();

        /// <summary>
        /// Keeps one Material3D per material resource block, even when several shaders reference
        /// the same material.
        /// </summary>
        private Dictionary<U3DBlockMaterialResource, Material3D> _materialDict = new Dictionary<U3DBlockMaterialResource, Material3D>();

        /// <summary>
        /// PointSet_BuildPart clones a cached part for repeated point sets instead of converting
        /// the points again.
        /// </summary>
        public Dictionary<U3DBlockPointSet, Part3DPoint> PointSetDictionary;
        public Dictionary<U3DBlockLineSet, Part3DLines> LineSetDictionary;
        #endregion
        
        /// <summary>
        /// Computed once in the constructor; true only when the document version is known and below
        /// 16.5.
        /// </summary>
        private readonly bool _fixBrokenShadingModifiers;

        public U3DBuilder(U3DFile pFile, A3DRenderer pRenderer, Annotation3D pAnnotation3D)
        {
            m_oFile = pFile;
            m_oRenderer = pRenderer;
            m_oAnnotation3D = pAnnotation3D;
            // Runs after m_oAnnotation3D is assigned because the check reads that annotation's
            // document.
            _fixBrokenShadingModifiers = DetermineIfWeNeedToFixShadingModifiers();

            _editor = new U3DFileEditor(m_oFile.Skeleton, m_oAnnotation3D);

            this.TextureDictionary = new Dictionary<U3DBlockTextureResource, A3DTexture>();
            this.PointSetDictionary = new Dictionary<U3DBlockPointSet, Part3DPoint>();
            this.LineSetDictionary = new Dictionary<U3DBlockLineSet, Part3DLines>();
        }

        private bool DetermineIfWeNeedToFixShadingModifiers()
        {
            RevuVersion version = RevuVersion.FromDocument(m_oAnnotation3D.Document);
            // A document whose version cannot be determined is left unpatched.
            if (version == null) return false;
            return version < new RevuVersion(16, 5);
        }

        /// <summary>
        /// The loop works by part type. Mesh parts look up their resource by ResourceName and get a
        /// mesh from BuildMesh, which may reuse a cached one. Line and point parts only bind to
        /// this renderer. After that, every texture item of every shader is bound to a cached or
        /// freshly decoded texture.
        /// </summary>
        internal void ReloadScene(SceneData sceneData, ref bool loadCanceled)
        {
            sceneData.Renderers.Add(m_oRenderer);
            if (sceneData.PartTree != null)
            {
                foreach (APart3D part in sceneData.PartTree.AllParts)
                {
                    if (part is Part3DMesh)
                    {
                        Part3DMesh partMesh = part as Part3DMesh;
                        U3DBlock pResource = m_oFile.ModelResourcePalette[part.ResourceName];
                        string partName;
                        A3DMesh mesh;
                        // The part's own shader list is passed, so a freshly built mesh uses the
                        // shaders the part already holds.
                        BuildMesh(pResource, part.ShaderList, out partName, out mesh);
                        partMesh.AddMesh(m_oRenderer, mesh);
                    }
                    else if (part is Part3DLines)
                    {
                        (part as Part3DLines).InitRenderer(m_oRenderer);
                    }
                    else if (part is Part3DPoint)
                    {
                        (part as Part3DPoint).InitRenderer(m_oRenderer);
                    }
                }

                foreach (Shader3D shader in sceneData.ShaderDict.Values)
                {
                    if (shader.TextureItemList != null)
                    {
                        foreach (TextureItem textureItem in shader.TextureItemList)
                        {
                            U3DBlockTextureResource textureResource = m_oFile.GetShaderTextureResource(textureItem.ResourceName) as U3DBlockTextureResource;
                            
                            // this will try to find the texture and set it if found
                            bool explicitTransparency;
                            textureItem.SetTexture(TextureResource_GetTexture(textureResource, out explicitTransparency));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: child links are rebuilt first, then a root is chosen, then parts are
        /// built. Any shading-modifier patches are bracketed in a single editor change. Returns
        /// null when no root is found or when every node turned out empty.
        /// </summary>
        internal SceneData BuildScene(ref bool pLoadCanceled)
        {
            PDFUtil.Report.TimerStart("U3D Build Time");

            // clear all nodes that already have children
            foreach (U3DBlockNode node in m_oFile.NodePalette.Values)
                node.ResetChildren();

            // build a heiarchy out of nodes
            U3DBlockNode parentBlockNode = null;
            // A node is added under every listed parent that resolves in the palette, so a node
            // with two parents appears twice in the tree and is built once per path.
            foreach (U3DBlockNode node in m_oFile.NodePalette.Values)
            {
                if (node != null)
                {
                    foreach (U3DBlocks.U3DExtTypes.U3DParentNode parentInstance in node.ParentNodes)
                    {
                        if (parentInstance != null && m_oFile.NodePalette.TryGetValue(parentInstance.Name, out parentBlockNode))
                            parentBlockNode.AddChildNode(node);
                    }
                }
            }

            // get the root node and begin building everything
            U3DBlockNode rootNode = null;
            // Root search order: the empty-named node, then the "PDF3D Scene" node, then the
            // topmost ancestor of the first node with children. The fallbacks only run when an
            // empty-named node exists; otherwise rootNode stays null.
            if (m_oFile.NodePalette.TryGetValue(string.Empty, out rootNode))
            {
                if (rootNode.ChildernCount() == 0)
                {
                    m_oFile.NodePalette.TryGetValue(KEY_PDF3D_SCENE, out rootNode);
                }

                // some legacy revu files do not have a root node. If we can't find one, try to find the topmost node
                if (rootNode == null || rootNode.ChildernCount() == 0)
                {
                    // Climbs from the first node that has children. Each step moves to the first
                    // parent that resolves in the palette; the lambda's out argument sets
                    // parentBlockNode. The climb stops when no parent resolves.
                    rootNode = m_oFile.NodePalette.Values.FirstOrDefault(x => x.ChildernCount() > 0);
                    if (rootNode != null)
                    {
                        //find the topmost node
                        while (rootNode.ParentNodes.Count > 0)
                        {
                            if (
                                rootNode.ParentNodes.FirstOrDefault(
                                    parent => parent != null && m_oFile.NodePalette.TryGetValue(parent.Name, out parentBlockNode)) ==
                                null) break;
                            rootNode = parentBlockNode;
                        }
                    }
                }
            }
            
            // Opening one file change here means every call to TryFixBrokenShadingModifiers during
            // the recursive build lands in the same change, which is applied by Do() afterwards.
            if (_fixBrokenShadingModifiers) _editor.BeginFileChange("Fix Bad Shading Modifiers");
            
            SceneNode scene = null;
            if (rootNode != null)
                scene = BlockNode_BuildParts(rootNode, string.Empty, BBMatrix44.Identity);
            
            if (_fixBrokenShadingModifiers) _editor.EndFileChange().Do();

            PDFUtil.Report.TimerEnd("U3D Build Time");

            if (scene == null) return null;
            else return new SceneData(scene, _shader3DDict, m_oRenderer);
        }

        /// <summary>
        /// Returns a SceneNode only when the node or one of its descendants holds a part. The
        /// accumulated transform is passed down so that every part and light is built in scene
        /// space.
        /// </summary>
        private SceneNode BlockNode_BuildParts(U3DBlockNode pRoot, string parentName, BBMatrix44 parentTransform)
        {
            BBMatrix44 transform = parentTransform;

            // find the parent node
            foreach (U3DBlocks.U3DExtTypes.U3DParentNode parentNode in pRoot.ParentNodes)
            {
                // Only the first ParentNodes entry whose name matches the parent being walked is
                // used. Example: a node listed under parents A and B gets A's matrix when reached
                // through A and B's matrix when reached through B.
                if (parentNode != null && parentNode.Name == parentName)
                {
                    // The node's own matrix for this parent is multiplied onto the transform
                    // accumulated from above.
                    transform = parentNode.Matrix * transform;
                    break;
                }
            }

            SceneNode sceneNode = new SceneNode(m_oAnnotation3D.Scene, pRoot.Name, transform);

            if (pRoot is U3DBlockModelNode)
            {
                U3DBlockModelNode pModelNode = pRoot as U3DBlockModelNode;
                APart3D pPart = ModelNode_BuildPart(pModelNode, transform);
                if (pPart != null)
                {
                    // Parts whose bounding box has zero diameter are disposed and not attached,
                    // unless they are point parts.
                    if (pPart.LocalBB.Diameter > 0 || pPart is Part3DPoint) sceneNode.SetPart(pPart);
                    else pPart.Dispose();
                }
            }
            else if (pRoot is U3DBlockLightNode)
            {
                // A light node replaces the accumulated transform with its first parent's matrix
                // alone, and that replaced transform is also what its children inherit below.
                if (pRoot.ParentNodes != null && pRoot.ParentNodes.Count() > 0)
                    transform = pRoot.ParentNodes[0].Matrix;
                Light3D light = LightNode_BuildLight(pRoot as U3DBlockLightNode, transform);
                // Lights are added to the scene's artwork rather than to the scene node, so a
                // light node with no part-bearing children is dropped from the tree.
                if (m_oAnnotation3D.Scene != null) m_oAnnotation3D.Scene.AddLightArtWork(light);
            }

            List<SceneNode> childrenList = new List<SceneNode>();
            if (pRoot.ChildrenNodes == null) return null;
            foreach (U3DBlockNode childNode in pRoot.ChildrenNodes)
            {
                if (childNode != null)
                {
                    SceneNode childSceneNode = BlockNode_BuildParts(childNode, pRoot.Name, transform);
                    if (childSceneNode != null)
                        childrenList.Add(childSceneNode);
                }
            }

            // A node is kept when it has a part or at least one surviving child; only kept nodes
            // get metadata and a group representation.
            if (childrenList.Count > 0 || sceneNode.Part != null)
            {
                sceneNode.AddChildren(childrenList);
                sceneNode.MetaData = pRoot.MetaData;
                _editor.RegisterFileRepresentation(sceneNode, new PartGroupU3DRepresentation(_editor, pRoot));

                return sceneNode;
            }
            else
                return null;
        }

        /// <summary>
        /// Shaders come from the node's shading modifier, or are rebuilt from the mesh's shading
        /// descriptions. The part is then built by block type and registered with the editor. Any
        /// exception is reported and yields null, and block types other than the four handled here
        /// also yield null.
        /// </summary>
        private APart3D ModelNode_BuildPart(U3DBlockModelNode pModelNode, BBMatrix44 pParentTransform)
        {

            U3DBlock pBlock = m_oFile.GetResource(U3DResourceType.ModelRes, pModelNode.ResourceName);
            List<Shader3D> shaderList = null;

            U3DBlockShadingModifier shadingModifier = pModelNode.ShadingModifier;
            bool hasShadingModifier = shadingModifier != null;

            if (hasShadingModifier)
            {
                shaderList = ShadingModifier_BuildShader3D(shadingModifier);
            }

            // If the rendering mesh shaders count doesn't match the shading desc count, then revert to shading desc:
            //   it's a broken file, or its metadata is inconsistently stored these days.  And some attribute bits are stored in the desc.
            if (pBlock is U3DBlockCLODMesh)
            {
                U3DBlockCLODMesh clodMesh = pBlock as U3DBlockCLODMesh;

                if (clodMesh.MeshDescription.ShadingDescriptions != null)
                {
                    // The rebuild runs when there is no modifier or when the counts differ, and
                    // only if at least one description ID falls inside the lit-texture shader
                    // palette.
                    if (!hasShadingModifier || (clodMesh.MeshDescription.ShadingDescriptions.Count != shaderList.Count))
                    {
                        if (clodMesh.MeshDescription.ShadingDescriptions.Any(
                            desc => desc.OriginalShadingID < m_oFile.LitTextureShaderResourcePalette.Count)
                            )
                        {
                            // this file looks broken in two ways.  not enough materials, and also too many shading descriptions.
                            // the extras have zeroed bits and show up as shader[0]
                            
                            var hasZeroesShader = false;
                            // A description with ID 0 marks the extra zeroed entries. In that
                            // case, IDs are shifted by one so that palette entry 0 is skipped.
                            if (clodMesh.MeshDescription.ShadingDescriptions.Any(desc => desc.OriginalShadingID == 0))
                            {
                                hasZeroesShader = true;
                            }

                            shaderList = new List<Shader3D>();
                            foreach (U3DBlocks.U3DExtTypes.U3DShadingDescription shadingDesc in clodMesh.MeshDescription.ShadingDescriptions)
                            {
                                // Worked example with a palette of 3: with a zero ID present, only
                                // IDs below 2 are accepted and ID 0 maps to index 1, ID 1 to index
                                // 2. Without one, IDs 0 to 2 map directly. Descriptions out of
                                // range are skipped, so the list can be shorter than the
                                // descriptions.
                                if (shadingDesc.OriginalShadingID < (m_oFile.LitTextureShaderResourcePalette.Count - (hasZeroesShader ? 1 : 0)))
                                {
                                    var offset = hasZeroesShader ? 1 : 0;
                                    var index = (int)shadingDesc.OriginalShadingID + offset;
                                    // Selection is by position, so it depends on the palette's
                                    // enumeration order.
                                    U3DBlockLitTextureShader litTexShader = m_oFile.LitTextureShaderResourcePalette.ElementAt(index).Value as U3DBlockLitTextureShader;
                                    
                                    Shader3D shader = LitTextureShader_GetShader(litTexShader);
                                    shaderList.Add(shader);
                                }
                            }
                        }
                    }
                }
            }

            // Only shaders that already have a registered editor representation are passed to the
            // part representation; shaders without one are filtered out.
            var shaderFileRepresentation = (shaderList == null 
                ? null
                : shaderList.Select<Shader3D, ShaderU3DRepresentation>(s => _editor.GetFileRepresentation(s)).Where(rep => rep != null).ToList());
            try
            {
                if (pBlock is U3DBlockCLODMesh || pBlock is U3DBlockRightHemisphere)
                {
                    string partName;
                    A3DMesh mesh;
                    BuildMesh(pBlock, shaderList, out partName, out mesh);
                    // BuildMesh leaves the mesh null when the builder produced nothing, and the
                    // model node then gets no part.
                    if (mesh == null)
                        return null;
                    Part3DMesh concreteMeshPart = new Part3DMesh(m_oAnnotation3D.Scene, partName, mesh, (ModelVisible)pModelNode.Visibility, shaderList);
                    concreteMeshPart.ResourceName = pBlock.Name;
                    
                    PartU3DRepresentation partRep = null;
                    if (pBlock is U3DBlockCLODMesh) partRep = new PartU3DRepresentation(_editor, pModelNode, pBlock as U3DBlockCLODMesh, shaderFileRepresentation);
                    else if (pBlock is U3DBlockRightHemisphere) partRep = new PartU3DRepresentation(_editor, pModelNode, pBlock as U3DBlockRightHemisphere, shaderFileRepresentation);

                    _editor.RegisterFileRepresentation(concreteMeshPart, partRep);
                    
                    // The attribute flag passed matches the part kind, so a mesh part requires the
                    // Mesh bit on its modifier, a line set the Line bit and a point set the Point
                    // bit.
                    TryFixBrokenShadingModifiers(pModelNode, hasShadingModifier, shadingModifier, partRep,
                        ShaderAttribFlags.Mesh);

                    return concreteMeshPart;
                }
                if (pBlock is U3DBlockLineSet)
                {
                    APart3D pLinePart = new LineSetBuilder(this, pBlock as U3DBlockLineSet).BuildPart(m_oRenderer, m_oAnnotation3D, (ModelVisible)pModelNode.Visibility, shaderList);
                    var partRep = new PartU3DRepresentation(_editor, pModelNode, pBlock as U3DBlockLineSet, shaderFileRepresentation);
                    _editor.RegisterFileRepresentation(pLinePart, partRep);
                    
                    TryFixBrokenShadingModifiers(pModelNode, hasShadingModifier, shadingModifier, partRep,
                        ShaderAttribFlags.Line);

                    return pLinePart;
                }
                if (pBlock is U3DBlockPointSet)
                {
                    APart3D pPointPart = PointSet_BuildPart(pBlock as U3DBlockPointSet, pModelNode.Visibility, shaderList);
                    var partRep = new PartU3DRepresentation(_editor, pModelNode, pBlock as U3DBlockPointSet, shaderFileRepresentation);
                    _editor.RegisterFileRepresentation(pPointPart, partRep);
                    
                    TryFixBrokenShadingModifiers(pModelNode, hasShadingModifier, shadingModifier, partRep,
                        ShaderAttribFlags.Point);

                    return pPointPart;
                }
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return null;
        }

        /// <summary>
        /// Acts only during a patching build and only when the node has a modifier. It adds the
        /// part kind's bit when it is missing, for example Attributes without Mesh becomes
        /// Attributes | Mesh. It also renames the modifier block to the model node's name. Both
        /// edits are recorded through the part representation inside the file change opened by
        /// BuildScene.
        /// </summary>
        private void TryFixBrokenShadingModifiers(U3DBlockModelNode pModelNode, bool hasShadingModifier,
            U3DBlockShadingModifier shadingModifier, PartU3DRepresentation fileRepresentation, ShaderAttribFlags shaderAttribFlag)
        {
            if (_fixBrokenShadingModifiers && hasShadingModifier)
            {
                if (!shadingModifier.Attributes.HasFlag(shaderAttribFlag))
                {
                    fileRepresentation.ChangeShadingModifierAttributes(shadingModifier.Attributes,
                        shadingModifier.Attributes | shaderAttribFlag);
                }
                if (!String.Equals(shadingModifier.Name, pModelNode.Name))
                {
                    fileRepresentation.ChangeShadingModifierBlockName(shadingModifier.Name, pModelNode.Name);
                }
            }
        }

        /// <summary>
        /// The first request builds and caches a mesh. Later requests for the same block get the
        /// cached mesh with a name such as "Name-Clone(n)", where n comes from the annotation's
        /// clone counter. A cached mesh is returned as built, so the shaderList of a later call is
        /// not applied to it.
        /// </summary>
        private void BuildMesh(U3DBlock declaration, List<Shader3D> shaderList, out string partName, out A3DMesh mesh)
        {
            // If we see this USED block already, ensure that it's not disposed in the meantime...
            partName = declaration.Name;
            if (MeshDict.TryGetValue(declaration, out mesh))
            {
                // A mesh disposed since it was cached is removed and rebuilt, so callers never
                // receive a disposed mesh.
                if (mesh.Disposed)
                {
                    MeshDict.Remove(declaration);
                    mesh = null;
                }
                if (mesh != null)
                {
                    partName += "-Clone(" + m_oAnnotation3D.GetNextCloneIndex() + ")";
                    return;
                }
            }

            if (declaration is U3DBlockCLODMesh)
            {
                CLODMeshBuilder meshBuilder = new CLODMeshBuilder((U3DBlockCLODMesh)declaration);
                mesh = meshBuilder.BuildMesh(m_oRenderer.Factory, shaderList);
            }
            else if (declaration is U3DBlockRightHemisphere)
            {
                RightHemisphereBuilder meshBuilder = new RightHemisphereBuilder((U3DBlockRightHemisphere)declaration);
                mesh = meshBuilder.BuildMesh(m_oRenderer.Factory, shaderList);
            }
            
            // Nothing is cached when no mesh was built, for example for block types other than the
            // two handled above.
            if (mesh == null)
                return;
            
            MeshDict.Add(declaration, mesh);
        }

        /// <summary>
        /// A cached part is cloned only while it still has renderers; otherwise the point set is
        /// converted again. The new part then overwrites the dictionary entry through the indexer,
        /// so no duplicate-key error occurs.
        /// </summary>
        private APart3D PointSet_BuildPart(U3DBlockPointSet pPointSet, U3DBlock.ModelVisible pVisibility, List<Shader3D> pShaderList)
        {
            // check that a point set element with the same blockname hasn't already been created
            Part3DPoint part = null;
            if (PointSetDictionary.TryGetValue(pPointSet, out part))
            {
                if (!part.Renderers.Any()) part = null;
                if (part != null)
                {
                    return part.Clone(m_oRenderer, (ModelVisible)pVisibility);
                }
            }
            // Convert Points to concrete Point implementation
            PositionColored[] points = new PositionColored[pPointSet.PointSetDescription.PointCount];

            // Points default to black. A non-empty shader list replaces that with the first
            // shader's colour from GetColor(1.0f), and a point's own diffuse colour overrides
            // both.
            int staticPointColor = BBColor.Black.ToArgb();

            //if there is a shader list, use the 0th element as the static colour for all the points
            if (pShaderList != null && pShaderList.Count > 0)
            {
                staticPointColor = pShaderList[0].GetColor(1.0f).ToArgb();
            }

            for (int i = 0; i < pPointSet.PointCount; i++)
            {
                // Check for diffuse color
                int pointColor = staticPointColor;
                // The point's DiffuseIndex selects from the point set's DiffuseColors table.
                if (pPointSet.Points[i].HasDiffuse) pointColor = pPointSet.DiffuseColors[(int)pPointSet.Points[i].DiffuseIndex].ToArgb();
                points[i] = new PositionColored(pPointSet.Positions[i], pointColor);
            }

            // Create and Return Part
            part = new Part3DPoint(
                m_oRenderer,
                pPointSet.Name,
                points,
                (ModelVisible)pVisibility,
                pShaderList);

            PointSetDictionary[pPointSet] = part;
            return part;
        }

        /// <summary>
        /// The light direction is the default direction (0,0,-1) transformed as a normal by the
        /// node transform and then normalised; with the identity matrix it stays (0,0,-1). A
        /// missing light resource is logged and yields a plain ambient light of 0.7 grey.
        /// </summary>
        private Light3D LightNode_BuildLight(U3DBlockLightNode pLightNode, BBMatrix44 pParentTransform)
        {
            U3DBlockLightResource lightRes = m_oFile.GetResource(U3DResourceType.LightRes, pLightNode.ResourceName) as U3DBlockLightResource;
            if (lightRes != null)
            {
                Light3D pLight = LightResource_BuildLight(lightRes);
                pLight.Direction = BBVector3.Normalize(BBVector3.TransformNormal(new BBVector3(0, 0, -1), pParentTransform));
                return pLight;
            }
            PDFUtil.Report.Msg("U3D", "Used Default Artwork Light");
            return new Light3D {Ambient = new BBColor4(0.7f,0.7f,0.7f)};
        }

        /// <summary>
        /// Every light type comes back as a directional Light3D. Ambient resources set only the
        /// ambient colour to colour times intensity, with black diffuse. Every other type sets
        /// diffuse and specular to colour times intensity, so a colour of 1 with intensity 0.5
        /// gives 0.5.
        /// </summary>
        private Light3D LightResource_BuildLight(U3DBlockLightResource pLightResource)
        {
            switch (pLightResource.LightType)
            {
                case U3DBlockLightResource.LightTypeEnum.Ambient:
                    return new Light3D
                    {
                        Ambient = pLightResource.Color*pLightResource.Intensity,
                        Diffuse = new BBColor4(0f, 0f, 0f),
                        Type = Light3D.LightType.Directional
                    }; 
                case U3DBlockLightResource.LightTypeEnum.Point:
                case U3DBlockLightResource.LightTypeEnum.Directional:
                case U3DBlockLightResource.LightTypeEnum.Spot:
                default:
                    var diffuse = pLightResource.Color;
                    return new Light3D
                    {
                        Diffuse = diffuse * pLightResource.Intensity,
                        Specular = diffuse * pLightResource.Intensity,
                        Type = Light3D.LightType.Directional
                    };
            }
        }

        /// <summary>
        /// Flattens the modifier's nested name lists into one ordered list. Each name is resolved
        /// first from the cache, then as a material resource or a lit texture shader from the file.
        /// Texture resources and unknown blocks fall back to a default shader, which is not stored
        /// in _shader3DDict here.
        /// </summary>
        private List<Shader3D> ShadingModifier_BuildShader3D(U3DBlockShadingModifier pShadingModifier)
        {
            
            // make a list of returned shaders
            List<Shader3D> shaderList = new List<Shader3D>();

            foreach (List<string> shaderNames in pShadingModifier.Shaders)
            {
                // check if shader exists already
                foreach (string shaderName in shaderNames)
                {
                    Shader3D pNewShader;
                    if (!_shader3DDict.TryGetValue(shaderName, out pNewShader))
                    {
                        // find the shader in the file shader palette
                        U3DBlock pShaderBlock = m_oFile.GetShaderResource(shaderName);
                        if (pShaderBlock is U3DBlockMaterialResource)
                        {
                            U3DBlockMaterialResource pMaterialResource = pShaderBlock as U3DBlockMaterialResource;
                            pNewShader = new Shader3D(MaterialResource_GetMaterial(pMaterialResource), shaderName);

                            // A shader built straight from a material records only the material
                            // pointer; it has no lit-shader or texture pointers.
                            ShaderU3DRepresentation fileRepresentation = new ShaderU3DRepresentation(_editor, shaderName,
                                pMaterialResource.Pointer, null, null);
                            _editor.RegisterFileRepresentation(pNewShader, fileRepresentation);
                            
                            _shader3DDict.Add(shaderName, pNewShader);
                        }
                        else if (pShaderBlock is U3DBlockLitTextureShader)
                        {
                            U3DBlockLitTextureShader pLitTextureShader = pShaderBlock as U3DBlockLitTextureShader;
                            pNewShader = LitTextureShader_GetShader(pLitTextureShader);
                        }
                        else if (pShaderBlock is U3DBlockTextureResource)
                        {
                            m_oAnnotation3D.Document.Documents.DoDebug("Texture Resource Found");
                        }
                        else
                        {
                            m_oAnnotation3D.Document.Documents.DoDebug("Invalid Texture Shader");
                        }
                    }

                    // if shader is null, create a default shader
                    if (pNewShader == null)
                        pNewShader = Shader3D.GetDefault(shaderName);

                    shaderList.Add(pNewShader);
                }
            }
            return shaderList;
        }

        /// <summary>
        /// Maps "Revu legacy" reflectivity (0..1) to Material3D.Power (whatever it may be). 
        /// Note these are linear functions, in fact reversible, 
        /// however the constant and the plane were (re-)acquired empirically. 
        /// We also do some thresholded mapping.
        /// </summary>
        public static float MaterialReflectivityToPower(float reflectivity)
        {
            // Linear scale with a floor at zero: reflectivity 0.5 gives power 64, and any negative
            // reflectivity gives 0.
            return Math.Max(0, reflectivity * 128);
        }

        /// <summary>
        /// See <see cref="MaterialReflectivityToPower"/>
        /// </summary>
        public static float PowerToMaterialReflectivity(float power)
        {
            // Inverse of the scale without clamping: power 64 gives 0.5, so non-negative
            // reflectivities round-trip exactly.
            return power/128f;
        }

        private Material3D MaterialResource_GetMaterial(U3DBlockMaterialResource pMaterialResource)
        {
            // Repeated calls for the same resource block return the same Material3D instance.
            if (!_materialDict.TryGetValue(pMaterialResource, out var pMaterial))
            {
                pMaterial = new Material3D
                {
                    Ambient = pMaterialResource.AmbientColor,
                    Diffuse = pMaterialResource.DiffuseColor,
                    Emissive = pMaterialResource.EmissiveColor,
                    Specular = pMaterialResource.SpecularColor,
                    Power = MaterialReflectivityToPower(pMaterialResource.Reflectivity)
                };

                _materialDict.Add(pMaterialResource, pMaterial);
            }
            return pMaterial;
        }

        /// <summary>
        /// Cached by the lit shader's name. The shader takes the referenced material, or falls back
        /// to a default shader when none is found. It then loads textures from the eight texture
        /// slots, keeping each slot index. Non-default texture pointers are collected for the
        /// shader's file representation.
        /// </summary>
        private Shader3D LitTextureShader_GetShader(U3DBlockLitTextureShader pLitTextureShader)
        {
            Shader3D pNewShader = null;
            if (!_shader3DDict.TryGetValue(pLitTextureShader.Name, out pNewShader))
            {
                // find the material resource block
                U3DBlockMaterialResource pMaterialResource = m_oFile.GetShaderMaterialResource(pLitTextureShader.MaterialName) as U3DBlockMaterialResource;
                if (pMaterialResource != null)
                {
                    pNewShader = new Shader3D(MaterialResource_GetMaterial(pMaterialResource), pLitTextureShader.Name);

                }
                else
                {
                    pNewShader = new Shader3D(pLitTextureShader.Name);
                    m_oAnnotation3D.Document.Documents.DoDebug("LitTextureShader no material found, using default");
                }
                List<U3DBlockPointer> textureDeclarationIDs = new List<U3DBlockPointer>();
                // The loop reads exactly eight slots, so TextureInformation must hold at least
                // eight entries; empty slots are null and skipped.
                for (int i = 0; i < 8; i++)
                {
                    var textInfo = pLitTextureShader.TextureInformation[i];
                    if (textInfo != null)
                    {
                        // get texture resource
                        U3DBlockTextureResource textureResource = m_oFile.GetShaderTextureResource(textInfo.Name) as U3DBlockTextureResource;
                        if (textureResource != null)
                        {
                            // The image format comes from the first compression entry of the
                            // texture resource.
                            var format = textureResource.ImageCompressionFormats.First().CompressionType.ToPDFImageFormat();

                            // load the image and create the texture
                            bool explicitTransparency;
                            pNewShader.AddTexture(i, TextureResource_GetTexture(textureResource, out explicitTransparency), explicitTransparency, textInfo, format);
                            if (!textureResource.IsDefault)
                                textureDeclarationIDs.Add(textureResource.Pointer);
                        }
                    }
                }
                // make representation
                U3DBlockPointer materialDeclarationId = null;
                if (pMaterialResource != null) materialDeclarationId = pMaterialResource.Pointer;

                _editor.RegisterFileRepresentation(pNewShader, new ShaderU3DRepresentation(_editor, pLitTextureShader.Name, materialDeclarationId, pLitTextureShader.Pointer, textureDeclarationIDs));

                _shader3DDict.Add(pLitTextureShader.Name, pNewShader);
            }
            return pNewShader;
        }

        /// <summary>
        /// The transparency flag starts from the resource's flag. A cached texture is returned
        /// directly; otherwise the continuation's image data is decoded, flipped vertically,
        /// re-encoded as PNG and turned into a renderer texture. Returns null when there is no
        /// continuation data or when decoding throws, in which case the error is reported.
        /// </summary>
        private A3DTexture TextureResource_GetTexture(U3DBlockTextureResource pTextureResource, out bool pHasTransparency)
        {
            pHasTransparency = pTextureResource.HasTransparency;
            try
            {
                A3DTexture pTexture;
                if (TextureDictionary.TryGetValue(pTextureResource, out pTexture))
                    return pTexture;

                if (pTextureResource.TextureContinuation != null)
                {
                    using (MemoryStream inStream = new MemoryStream(pTextureResource.TextureContinuation.ImageData))
                    using (PDFBitmapGDI bmp = new PDFBitmapGDI(
                            new Bitmap(inStream)
                        ))
                    using (MemoryStream outStream = new MemoryStream())
                    {
                        
                        // Flipping happens before encoding, so the texture's rows are stored in
                        // reverse order of the source image.
                        bmp.FlipVertical();
                        bmp.Save(outStream, PDFImageFormat.Png);
                        // The decoded transparency is written back to the resource as well, so
                        // later cache hits report it through the flag read at the top of this
                        // method.
                        if (bmp.HasTransparency) pHasTransparency = pTextureResource.HasTransparency = true;
                        
                        bmp.Dispose();

                        byte[] imageData = outStream.ToArray();

                        pTexture = m_oRenderer.Factory.CreateTexture(imageData);
                        TextureDictionary.Add(pTextureResource, pTexture);
                        
                        outStream.Dispose();
                        return pTexture;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }
        
        /// <summary>
        /// Returns the dictionary's live value collection, so shaders added by later builds appear
        /// in an enumeration taken afterwards.
        /// </summary>
        public IEnumerable<Shader3D> GetShaders()
        {
            return _shader3DDict.Values;
        }
    }
}
