/*
 * Turns a parsed PRC model file into a tree of 3D scene nodes for a renderer. BuildScene walks
 * each root product occurrence, descends through son occurrences, prototypes and part definitions,
 * and turns representation items into meshes built either from tessellations or from compressed
 * B-rep bodies, adding markup (PMI) groups beside the geometry. World transforms and inherited
 * line-style indices are passed down the recursion as arguments. The renderer, the annotation, the
 * mesh, shader and texture caches and the cycle guard live in fields that exist only during one
 * BuildScene call. Styles become Shader3D objects built from the file's global colours or
 * materials, with renderer textures cached per texture definition. Errors in a root, a
 * representation item or a markup entity are caught so the rest of the scene still builds, and a
 * ref cancellation flag is checked between roots, sons and items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.Meshing;
using DradeZa.Util;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.BB3D.Renderers;
using Mirilix.NORTEVEX.PRC;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.Geometry;
using Mirilix.NORTEVEX.PRC.Content.Tessellation;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.ASM;
using Mirilix.NORTEVEX.PRC.Types.Graphics;
using Mirilix.NORTEVEX.PRC.Types.Markup;
using Mirilix.NORTEVEX.PRC.Types.RI;
using Mirilix.NORTEVEX.PRC.Types.Tess;
using DradeZa.PDFGraphics3D;
using DradeZa.Annotations;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using System.IO;

using BBColor3 = Mirilix.NORTEVEX.BBColor3;

namespace Mirilix.PRC
{
    /// <summary>
    /// Holds one PRCFile and builds scene trees from it. Each BuildScene call recreates the
    /// per-build state, so builds on one instance share no caches, but m_TessCount is not reset
    /// between them.
    /// </summary>
    class PRCSceneBuilder
    {
        /// <summary>
        /// Source model; its root product occurrences are the entry points of BuildScene, and it is
        /// the only state the constructor sets.
        /// </summary>
        PRCFile m_File;
        /// <summary>
        /// Renderer whose Factory creates meshes and textures. It is set at the start of BuildScene
        /// and cleared at its end, so BuildMeshFromMeshInfo and GetBB3DTexture only work while a
        /// build is running.
        /// </summary>
        A3DRenderer m_R;
        Annotation3D m_Ann;

        /// <summary>
        /// Builds meshes from 3D tessellations for Build3DTess; recreated for each build with the
        /// current renderer and annotation.
        /// </summary>
        Tess3DBuilder m_T3DB;

        /// <summary>
        /// Contains mappings of body->mesh for reuse as well
        /// as triangle attribute to shader information
        /// </summary>
        Dictionary<APRCTopoBody, A3DMesh> m_BodyToMesh;
        /// <summary>
        /// Filled together with m_BodyToMesh in BuildBrepscene. The key is the body object alone,
        /// so later uses of a body get the mesh and styles of its first build, whatever their own
        /// Part3DData carries.
        /// </summary>
        Dictionary<APRCTopoBody, List<Shader3D>> m_BodyToShaders;


        /// <summary>
        /// texture definitions are referenced often
        /// and are expensive to create
        /// So this mapping is for texture definition
        /// reuse on materials that might use the same
        /// texture
        /// filling and emptying this cache should 
        /// be really easy
        /// </summary>
        Dictionary<PRCTextureDefinition, A3DTexture> m_Textures;

        /// <summary>
        /// Product occurrences on the path currently being built,
        /// so that an occurrence is never entered again below itself
        /// </summary>
        HashSet<PRCProductOccurrence> m_OccurrencePath;

        internal static StreamWriter WriteLocal;

        internal PRCSceneBuilder(PRCFile pFile)
        {
            this.m_File = pFile;
        }

        /// <summary>
        /// Returns one Part3DGroup with an empty name and identity transform, holding one subtree
        /// per root occurrence that built. Returns null when terminate is already set or is set
        /// before a later root starts; terminate is passed by reference so the recursive builders
        /// can stop early.
        /// </summary>
        internal APart3D BuildScene(A3DRenderer pRenderer, Annotation3D annotation, ref Boolean terminate)
        {
            if (terminate) return null;

            m_R = pRenderer;
            m_Ann = annotation;
            // Fresh caches for each build: meshes, shaders and textures are keyed by objects of
            // this file, and the cycle guard starts empty.
            m_T3DB = new Tess3DBuilder(m_R, m_Ann);
            m_BodyToMesh = new Dictionary<APRCTopoBody, A3DMesh>();
            m_BodyToShaders = new Dictionary<APRCTopoBody, List<Shader3D>>();
            m_Textures = new Dictionary<PRCTextureDefinition, A3DTexture>();
            m_OccurrencePath = new HashSet<PRCProductOccurrence>();

            List<APart3D> roots = new List<APart3D>();
            String rootName = "";
			
			for (int i = 0; i < m_File.ModelFile.RootProductOccurrences.Count; i++)
			{
				if (terminate) return null;

				APart3D root = null;
				// Cleared for each root because an exception thrown deep in the recursion skips
				// the Remove calls that normally pop occurrences off the path.
				m_OccurrencePath.Clear();
				try
                {
					PRCProductOccurrence occurrence = m_File.ModelFile.GetRootProductOccurrence(i);
					// Roots start from the identity transform and line-style index -1, meaning
					// nothing is inherited. This five-argument call resolves to the overload that
					// wraps the result in a group named after the occurrence.
					root = BuildProductOccurrence(occurrence, BBMatrix44.Identity, -1, ref terminate, null);
				}
				catch (Exception e)
                {
                    // A failing root is reported and skipped; the remaining roots are still built.
                    PDFUtil.Report.MsgSilent("PRC: failed to build filestructure " + i + ": " + e.Message);
                }
				if (root != null)
				{
					roots.Add(root);
				}
			}

            Part3DGroup node = new Part3DGroup(m_R, m_Ann, rootName, roots, BBMatrix44.Identity);
            // Build state is released after each build, so the caches do not outlive it and the
            // next BuildScene starts from scratch.
            m_R = null;
            m_Ann = null;
            m_T3DB = null;
            m_Textures = null;
            m_BodyToShaders = null;
            m_BodyToMesh = null;
            m_OccurrencePath = null;
            return node;
        }

        /// <summary>
        /// Wraps the built nodes in a group with the occurrence's name and internal name, carrying
        /// pParentTransform, the transform before this occurrence's own matrix. Because instance is
        /// false here, any prototype chain restarts at this occurrence.
        /// </summary>
        private APart3D BuildProductOccurrence(PRCProductOccurrence pProdOcc, BBMatrix44 pParentTransform, int pParentLineStyleIndex, ref Boolean p_Cancel, PRCProductOccurrence parentOccurence = null)
        {
            List<APart3D> nodes = BuildProductOccurrence(pProdOcc, pParentTransform, pParentLineStyleIndex, ref p_Cancel, parentOccurence, false);

            Part3DGroup parent = new Part3DGroup(m_R, m_Ann, pProdOcc.GetName(), pProdOcc.GetInternalName(), nodes, pParentTransform);
            return parent;
        }

        /// <summary>
        /// Builds all part definitions under pProdOcc and returns them
        /// </summary>
        /// <param name="pProdOcc">The ProductOccurrence whose parts will be built</param>
        /// <param name="pParentTransform">pParentTransform's world transformation</param>
        /// <param name="pParentLineStyleIndex">pParentTransform's LineStyleIndex</param>
        /// <param name="p_Cancel">Will tell us when to stop</param>
        private List<APart3D> BuildProductOccurrence(PRCProductOccurrence pProdOcc, BBMatrix44 pParentTransform, int pParentLineStyleIndex, ref Boolean p_Cancel, PRCProductOccurrence parentOccurence = null, Boolean instance = false)
        {
            List<APart3D> nodes = new List<APart3D>();
            // HashSet.Add returns false when the occurrence is already on the current path. A son
            // or prototype reference leading back to an ancestor therefore yields an empty list
            // instead of unbounded recursion.
            if (!m_OccurrencePath.Add(pProdOcc))
            {
                // the occurrence refers back to itself - stop here
                return nodes;
            }
            String name = pProdOcc.GetName();
            // The occurrence's own line style wins over the inherited one. Only the prototype
            // branch passes this value on; the son and part branches pass pParentLineStyleIndex.
            int newLinestyle = pParentLineStyleIndex;
            if (pProdOcc.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle != -1)
            {
                newLinestyle = pProdOcc.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
            }
            BBMatrix44 newTransform = pParentTransform;
            BBMatrix44 matProdOccLocal = pProdOcc.GetTransform();
            // Three cases, checked in order: sons without a part, a part, or only a prototype
            // reference. An occurrence matching none of them yields an empty list.
            if (pProdOcc.ReferencesOfProductOccurrence.SonProductOccurrenceCount > 0
                && pProdOcc.ReferencesOfProductOccurrence.IndexPart == -1)
            {
                // The local matrix is multiplied on the left of the accumulated matrix, so the
                // order is local * parent * grandparent and so on.
                newTransform = matProdOccLocal * newTransform;
                BuildProductOccurrenceSubNodes(pProdOcc, newTransform, nodes, pParentLineStyleIndex, ref p_Cancel);
            }
            else if (pProdOcc.ReferencesOfProductOccurrence.IndexPart != -1)
            {
                newTransform = matProdOccLocal * newTransform;
                // IndexPart selects a part definition in this occurrence's own file structure
                // tree.
                PRCPartDefinition pPartDef = pProdOcc.FileStructureTree.PartDefinitions[pProdOcc.ReferencesOfProductOccurrence.IndexPart];
                if (pPartDef.RepresentationItems.Count > 0)
                {
                    // Inside a prototype chain, parts are attributed to the instancing occurrence
                    // rather than to the prototype.
                    List<APart3D> p3d = BuildPartDefinition(pPartDef, newTransform, pParentLineStyleIndex, instance ? parentOccurence : pProdOcc, ref p_Cancel);
                    nodes.AddRange(p3d);
                }
                else
                {
                    // Sons are built only when the part has no representation items. When it has
                    // items, the sons of this occurrence are not visited.
                    BuildProductOccurrenceSubNodes(pProdOcc, newTransform, nodes, pParentLineStyleIndex, ref p_Cancel);
                }
            }
            else if (pProdOcc.ReferencesOfProductOccurrence.IndexPrototype != -1)
            {
                // Prototype instances use Location rather than GetTransform. Without a location,
                // the parent transform is passed on unchanged.
                if (pProdOcc.HasLocation)
                {
                    newTransform = pProdOcc.Location * newTransform;
                }
                PRCProductOccurrence pPrototype = pProdOcc.GetPrototype();
                // A prototype that cannot be resolved leaves this occurrence with no nodes.
                if (pPrototype != null)
                {
                    // Recursing with instance true keeps the outermost instancing occurrence as
                    // parent. For A -> prototype P -> prototype Q, parts of Q are built with A as
                    // parent, so two occurrences sharing P give their parts different unique id
                    // strings.
                    List<APart3D> p3d = BuildProductOccurrence(pPrototype, newTransform, newLinestyle, ref p_Cancel, instance ? parentOccurence : pProdOcc, true);
                    nodes.AddRange(p3d);
                }
            }

            // Popping the occurrence limits the guard to the current path, so an occurrence reused
            // in several sibling branches is still built each time. This also runs after a cancel,
            // since the son loop returns normally.
            m_OccurrencePath.Remove(pProdOcc);
            return nodes;
        }

        /// <summary>
        /// Looks up each son by index in this occurrence's file structure tree, builds it as its
        /// own group with this occurrence as parent, and appends it to pNode. On cancellation it
        /// stops and leaves the sons built so far in pNode; the returned matrix is newTransform
        /// unchanged.
        /// </summary>
        private BBMatrix44 BuildProductOccurrenceSubNodes(PRCProductOccurrence pProdOcc, BBMatrix44 newTransform, List<APart3D> pNode, int pParentLinestyleIndex, ref Boolean p_Cancel)
        {
            for (Int32 i = 0; i < pProdOcc.ReferencesOfProductOccurrence.SonProductOccurrenceCount; ++i)
            {
                if (p_Cancel)
                {
                    return newTransform;
                }
                PRCProductOccurrence pSonOccurrence = pProdOcc.FileStructureTree.ProductOccurrences[(Int32)pProdOcc.ReferencesOfProductOccurrence.SonProductOccurrenceIndexes[i]];
                APart3D p3d = BuildProductOccurrence(pSonOccurrence, newTransform, pParentLinestyleIndex, ref p_Cancel, pProdOcc);
                if (p3d != null)
                {
                    pNode.Add(p3d);
                }
            }

            return newTransform;
        }

        /// <summary>
        /// Builds every representation item of the part, then adds a markup group. All items share
        /// pParentTransform and the resolved line-style index, while pPartDefParent only feeds the
        /// unique id strings of the built groups.
        /// </summary>
        private List<APart3D> BuildPartDefinition(PRCPartDefinition pPartDef, BBMatrix44 pParentTransform, Int32 pParentLinestyleIndex, PRCProductOccurrence pPartDefParent, ref Boolean p_Cancel)
        {
            // partID holds the line-style index handed to every item: the part's own, otherwise
            // the inherited one.
            int partID = pParentLinestyleIndex;

            if (pPartDef.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle != -1)
            {
                // if this node has a valid linestyle, we use it instead from the parentnode
                partID = pPartDef.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
            }

            List<APart3D> nodes = new List<APart3D>(pPartDef.RepresentationItems.Count);

            // Build representation items
            for (Int32 i = 0; i < pPartDef.RepresentationItems.Count; ++i)
            {
                // Cancellation discards the items built so far and returns an empty list.
                if (p_Cancel)
                {
                    return new List<APart3D>();
                }
                APRCRepresentationItem pRepItem = pPartDef.RepresentationItems[i];
                try
                {
                    // An exception from one item is reported and drops only that item. This covers
                    // NotImplementedException for unsupported item types and InvalidCastException
                    // for other body types.
                    APart3D p3d = BuildRepresentationItem(pRepItem, pParentTransform, partID, pPartDefParent);
                    if (p3d != null)
                    {
                        nodes.Add(p3d);
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.MsgSilent("Error building part definition: " + e.Message);
                }
            }
            // A cancel raised during the last item is caught here as well, so no markup is built
            // for a cancelled part.
            if (p_Cancel) return new List<APart3D>();

            // Here we build PMIs..
            APart3D markupNode = BuildMarkupItem(pPartDef.MarkupData, pParentTransform);
            if (markupNode != null)
            {
                nodes.Add(markupNode);
            }

            return nodes;
        }

        /// <summary>
        /// Dispatches on the runtime type, testing PRCPolyCyrariaModel first. Any other type throws
        /// NotImplementedException, which BuildPartDefinition catches.
        /// </summary>
        private APart3D BuildRepresentationItem(APRCRepresentationItem pRepItem, BBMatrix44 pParentTransform, Int32 pParentLineStyleIndex, PRCProductOccurrence pProdOccParent)
        {
            if (pRepItem is PRCPolyCyrariaModel)
            {
                return (BuildPolyCyrariaModel(pRepItem as PRCPolyCyrariaModel, pParentTransform, pParentLineStyleIndex, pProdOccParent));
            }
            else if (pRepItem is PRCCyrariaModel)
            {
                return (BuildCyrariaModel(pRepItem as PRCCyrariaModel, pParentTransform, pParentLineStyleIndex, pProdOccParent));
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Builds a tessellation-only item: it composes the local coordinate system, chooses a
        /// style list, builds the tessellation and wraps the result in a group.
        /// </summary>
        private APart3D BuildPolyCyrariaModel(PRCPolyCyrariaModel pPolyCyrariaModel, BBMatrix44 pParentTransform, int pParentLineStyleIndex, PRCProductOccurrence pProdOccParent)
        {
            // calculate current node's world transform
            BBMatrix44 newTransform = pParentTransform;
            if (pPolyCyrariaModel.LocalCoordSystemIndex != -1)
            {
                // Local coordinate systems are global to the file structure. The matrix goes on
                // the left of the parent transform, just as occurrence matrices do.
                newTransform = pPolyCyrariaModel.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[pPolyCyrariaModel.LocalCoordSystemIndex].GetMatrix() * newTransform;
            }

            // calculate current node's lindstyle index
            // if node's has valid linestyle, we use it 
            // otherwise inherit from tree
            int lineStyleIndex = pPolyCyrariaModel.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
            // styleList stays null when neither the item nor its ancestors carry a line style.
            // Build3DTess then uses only the styles found on the tessellation faces.
            List<Int32> styleList = null;
            if (lineStyleIndex != -1)
            {
                styleList = new List<int>(1);
                styleList.Add(lineStyleIndex);
            }
            else if (pParentLineStyleIndex != -1)
            {
                styleList = new List<int>(1);
                styleList.Add(pParentLineStyleIndex);
            }

            string name = pPolyCyrariaModel.ContentPRCBaseWithGraphics.ContentPRCBase.Name;

            // refrain from adding nodes with no visual info..
            APRCTessBase tess = pPolyCyrariaModel.FileStructure.FileStructureTessellation.Tessellations[pPolyCyrariaModel.TessIndex];
            // A missing tessellation is an error on this path, and BuildPartDefinition reports it.
            // BuildCyrariaModel instead falls back to its body.
            if (tess == null)
            {
                throw new Exception("null tessellation data - can't build " + name);
            }

			ModelVisible side = ModelVisible.FrontAndBack;
			// Closed tessellations show only front faces; open ones are visible from both sides.
			if (pPolyCyrariaModel.HasClosedTesselation)
			{
				side = ModelVisible.Front;
			}

			APart3D node = BuildTessascene(tess, name, newTransform, side, styleList);

            List<APart3D> innerparentchildren = new List<APart3D>(1);
            // When the tessellation builds no node, the group is still created, just with no
            // children.
            if (node != null)
            {
                innerparentchildren.Add(node);
            }

            // create and populate the node based on all info we gathered
			string innerParentName = name;
			if (innerParentName == null)
			{
				innerParentName = "node";
			}

            // The second name is the item name + "." + the item's unique id string + the parent
            // occurrence's unique id string. BuildProductOccurrence always supplies a non-null
            // parent. With the instancing occurrence as parent, the same item gets different
            // strings under different instances.
            Part3DGroup innerparent = new Part3DGroup(m_R, m_Ann, innerParentName, innerParentName + "." + pPolyCyrariaModel.GetUniqueIdString() + pProdOccParent.GetUniqueIdString(), innerparentchildren, newTransform);
            return innerparent;
        }

        /// <summary>
        /// Builds sub tree if file is cyraria model
        /// </summary>
        private APart3D BuildCyrariaModel(PRCCyrariaModel pCyrariaModel, BBMatrix44 pParentTransform, int pParentLineStyleIndex, PRCProductOccurrence pPartDefParent)
        {
            // calculate current node's world transform
            BBMatrix44 newTransform = pParentTransform;
            if (pCyrariaModel.LocalCoordSystemIndex != -1)
            {
                // Matrix from rcs
                newTransform = pCyrariaModel.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[pCyrariaModel.LocalCoordSystemIndex].GetMatrix() * newTransform;
            }

            string name = pCyrariaModel.ContentPRCBaseWithGraphics.ContentPRCBase.Name;
			if (name == null)
			{
				name = "node";
			}

            // TessIndex -1 means there is no tessellation; a null tessellation entry also falls
            // through to the body.
            if (pCyrariaModel.TessIndex != -1)
            {
                // calculate current node's lindstyle index
                // if node's has valid linestyle, we use it 
                // otherwise inherit from tree
                int lineStyleIndex = pCyrariaModel.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
                List<Int32> styleList = null;
                if (lineStyleIndex != -1)
                {
                    styleList = new List<Int32>(1) { lineStyleIndex };
                }
                else if (pParentLineStyleIndex != -1)
                {
                    styleList = new List<Int32>(1) { pParentLineStyleIndex };
                }

                // refrain from adding nodes with no visual info...
                APRCTessBase tess = pCyrariaModel.FileStructure.FileStructureTessellation.Tessellations[pCyrariaModel.TessIndex];
                if (tess != null)
                {
                    // On this path both sides are always shown, because no closed-tessellation
                    // flag is read, unlike the poly model path.
                    return BuildTessascene(tess, name, newTransform, ModelVisible.FrontAndBack, styleList);
                }
            }

            if (pCyrariaModel.HasBody)
            {
                // A body needs the exact geometry section. Its absence is thrown as an error and
                // reported by BuildPartDefinition.
                if (pCyrariaModel.FileStructure.FileStructureGeometry.ExactGeometry == null)
                {
                    throw new Exception("null exact geometry in brepmodel buildpart");
                }

                // TopoIndex selects the topology context and BodyIndex a body within it; a null
                // context or body yields no node.
                PRCTopoContext context = pCyrariaModel.FileStructure.FileStructureGeometry.ExactGeometry.TopoContexts[pCyrariaModel.TopoIndex];

                if (context == null) return null;

                // The context's scale factor is put in front of the accumulated transform as a
                // uniform scale. For example, factor 0.001 scales 1000 to 1 along each axis.
                newTransform = BBMatrix44.Scaling(context.ScaleFactor, context.ScaleFactor, context.ScaleFactor) * newTransform;

                APRCTopoBody body = context.Bodies[pCyrariaModel.BodyIndex];

                if (body == null)
                {
                    return null;
                }

                // if the model is part of a structure with extra geometry, 
                // pull out the RGBA for each face and add color to the info
                if (pParentLineStyleIndex == -1 && pCyrariaModel.FileStructure.FileStructureExtraGeometry.ContextCount > 0 
                    && pCyrariaModel.FileStructure.FileStructureExtraGeometry.Contexts[pCyrariaModel.TopoIndex].ContextGraphics.TreatTypeCount > 0)
                {
                    PRCExtraGeometry extrageo = pCyrariaModel.FileStructure.FileStructureExtraGeometry.Contexts[pCyrariaModel.TopoIndex];

                    PRCGraphicsInformation info = extrageo.ContextGraphics.GraphicInformation[pCyrariaModel.BodyIndex];
                    // The graphics information object comes from the file's extra geometry rather
                    // than being created here, and it is reset before it is handed on.
                    info.Reset();

					// The body must be a compressed topology body. Any other body type throws
					// InvalidCastException, which BuildPartDefinition reports.
					return BuildBrepscene((PRCTopoCyrariaDataCompress)body, new Part3DData(name, newTransform, info, context), pCyrariaModel, pPartDefParent);
                }

                // alteredpartid is a line-style index; it is -1 when neither the item nor its
                // ancestors supply one.
                int alteredpartid = pCyrariaModel.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
                if (alteredpartid == -1 && pParentLineStyleIndex != -1)
                {
                    alteredpartid = pParentLineStyleIndex;
                }

				return BuildBrepscene((PRCTopoCyrariaDataCompress)body, new Part3DData(name, newTransform, alteredpartid), pCyrariaModel, pPartDefParent);
            }
            return null;
        }

        /// <summary>
        /// Meshes a compressed B-rep body and returns a group with one mesh leaf. Once a body has a
        /// cached mesh, later calls reuse it under their own transform and names.
        /// </summary>
        private APart3D BuildBrepscene(PRCTopoCyrariaDataCompress pBody, Part3DData pCyrariaData, APRCRepresentationItem pRepItem, PRCProductOccurrence pPartDefParent)
        {
            string name = pCyrariaData.Name;
            if (name == null)
            {
                // A null name falls back to the body's base topology name, then to "node".
                name = (pBody.BaseTopology != null && pBody.BaseTopology.Name != null) ? pBody.BaseTopology.Name : "node";
            }

            string parentName = name + "." + pRepItem.GetUniqueIdString() + pPartDefParent.GetUniqueIdString();

            // Lets not allocate resources for a mesh which has already been built
            A3DMesh reuseMesh;
            List<Shader3D> shadersInfo;
            if (m_BodyToMesh.TryGetValue(pBody, out reuseMesh) && m_BodyToShaders.TryGetValue(pBody, out shadersInfo))
            {
                // On reuse, the leaf gets the Duplicate results of the cached shaders, whereas the
                // first build passes the cached list itself.
                List<Shader3D> shaders = new List<Shader3D>(shadersInfo.Count);
                foreach (Shader3D shader in shadersInfo)
                {
                    shaders.Add(shader.Duplicate());
                }

                List<APart3D> leaves = new List<APart3D>(1);
                // Only the name, id string and transform come from this call; the mesh and shaders
                // come from the body's first build.
                leaves.Add(new Part3DMesh(m_Ann, name, parentName, reuseMesh, pCyrariaData.ParentTransform, ModelVisible.Front, shaders));

                return new Part3DGroup(m_R, m_Ann, name, parentName, leaves, pCyrariaData.ParentTransform);
            }

            // generate compressed mesh
            MeshInformation compMeshInfo = new MeshInformation(pBody.Context.Tolerance);
            {
                if (pBody.IsSingleShell)
                {
                    compMeshInfo.AddCompressedShell(pBody.CompressedShell, pCyrariaData);
                }
                else
                {
                    compMeshInfo.AddCompressedConnexes(pBody.CompressedConnexes, pCyrariaData);
                }
                
                reuseMesh = BuildMeshFromMeshInfo(compMeshInfo);
                // A body that produces no triangles is not cached, so each later use meshes it
                // again and again gets null.
                if (reuseMesh == null)
                {
                    return null;
                }

                m_BodyToMesh.Add(pBody, reuseMesh);

                // Each entry of StyleIndexList indexes the file's global styles and becomes one
                // shader, in list order.
                shadersInfo = compMeshInfo.StyleIndexList.Select(i => GetStyle(pBody.FileStructure.FileStructureGlobals.GlobalData.Styles[i])).ToList();
                m_BodyToShaders.Add(pBody, shadersInfo);
            }
            
            List<APart3D> leaves2 = new List<APart3D>(1);
            leaves2.Add(new Part3DMesh(m_Ann, name, parentName, reuseMesh, pCyrariaData.ParentTransform, ModelVisible.Front, shadersInfo));

            return new Part3DGroup(m_R, m_Ann, name, parentName, leaves2, pCyrariaData.ParentTransform);
        }
		
        /// <summary>
        /// Dispatches on the PRC tessellation type. 3D tessellations become meshes, markup
        /// tessellations go to TessMarkupBuilder, and any other type is reported and yields null.
        /// </summary>
        private APart3D BuildTessascene(APRCTessBase pTess, string pName, BBMatrix44 pParentTransform, ModelVisible pSide, List<Int32> pStyles = null)
        {
            switch (pTess.Type)
            {
                case PRCTypes.PRC_TYPE_TESS_3D:
					return Build3DTess(pTess as PRCTess3D, pName, pParentTransform, pSide, pStyles);
                case PRCTypes.PRC_TYPE_TESS_Markup:
					return Build3DMarkup(pTess as PRCTessMarkup, pName, pParentTransform, pSide, pStyles);
                default:
                    PDFUtil.Report.MsgSilent("invalid tess3d type");
                    return null;
            }
        }

        /// <summary>
        /// Gives each face a dense attribute index from its first line attribute and collects style
        /// indices in first-seen order. Example with inherited styles [3]: faces with attributes
        /// [5], [], [7], [5], [-1] get indices 0, 0, 1, 0, 2, and styleList becomes [5, 7, 3]. The
        /// attribute-less face shares slot 0 with whatever style takes that slot.
        /// </summary>
        private APart3D Build3DTess(PRCTess3D pTess3D, string pName, BBMatrix44 pParentTransform, ModelVisible pSide, List<Int32> pStyles = null)
        {
			Dictionary<UInt32, Int32> styleHashToIndex = new Dictionary<UInt32, Int32>();
            List<Int32> styleList = new List<Int32>();
            Int32 lastValidStyleHash = 0;

            foreach (PRCTessFace pFace in pTess3D.FaceTessellations)
            {
                if (pFace.LineAttributeCount == 0)
                {
                    // Faces without attributes use slot 0 and add no entry. When every face is
                    // like this, styleList stays empty and the fallback below applies.
                    pFace.AttributeIndex = 0;
                    continue;
                }

                if (pFace.LineAttributeCount > 0)
                {
                    lastValidStyleHash = pFace.LineAttributes[0];
                }

                Int32 pos;
                // Keys are the first attributes cast to UInt32, so -1 is stored in its unsigned
                // form and all -1 faces share one slot.
                if (styleHashToIndex.TryGetValue((UInt32)lastValidStyleHash, out pos))
                {
                    // our reference index to the styles list is also the triangle 
                    // attribute reference
                    pFace.AttributeIndex = pos;
                }
                else
                {
                    styleHashToIndex.Add((UInt32)lastValidStyleHash, styleList.Count);
                    pFace.AttributeIndex = styleList.Count;

                    // the hashes that aren't valid default to -1
                    if (lastValidStyleHash == -1 && pStyles != null && pStyles.Count > 0)
                    {
                        // The substitution happens after the key is stored, so the slot is still
                        // found through -1 while its style is the first inherited one.
                        lastValidStyleHash = pStyles[0];
                    }
                    styleList.Add(lastValidStyleHash);
                }
            }

            // without own styles the tess falls back
            // to the inherited style list
            if (styleList.Count == 0 && pStyles != null)
            {
                // because all the triangles reference the first style/color
                // there is no need to change this tess' indices
                styleList = pStyles;
            }
			
            // Styles are resolved against the global data of the tessellation's own file
            // structure.
            List<Shader3D> styles = styleList.Select(i => GetStyle(pTess3D.FileStructure.FileStructureGlobals.GlobalData.Styles[i])).ToList();
			
			A3DMesh mesh = m_T3DB.BuildMeshFromPRCTess3D(pTess3D, styles);
			
			// Leaf names come from a per-instance counter (tess3d1, tess3d2 and so on) that is not
			// reset between builds.
			string name = "tess3d" + ++m_TessCount;
            if (mesh != null)
            {
                return new Part3DMesh(m_Ann, name, mesh, pParentTransform, pSide, styles);
            }
			return null;
        }
		/// <summary>
		/// Counter for tessellation leaf names, shared by all builds on this instance.
		/// </summary>
		int m_TessCount = 0;
		/// <summary>
		/// Markup tessellations are built by TessMarkupBuilder with the current renderer and
		/// annotation; the style list does not reach it.
		/// </summary>
		private APart3D Build3DMarkup(PRCTessMarkup pTess3D, string pName, BBMatrix44 pParentTransform, ModelVisible pSide, List<Int32> pStyles = null)
		{
			return TessMarkupBuilder.BuildTessMarkup(m_R, m_Ann, pTess3D, pName, pParentTransform, pSide);
		}
		
		
        /// <summary>
        /// Turns a PRC style into a shader from either a material or a plain colour. Transparency
        /// is a byte scaled to the range 0..1, so 204 gives 0.8; styles without transparency are
        /// opaque.
        /// </summary>
        private Shader3D GetStyle(PRCStyle pStyle)
        {
            Shader3D shader = null;

            if (pStyle.IsMaterial)
            {
				// For material styles, ColorIndex is used unscaled as an index into the global
				// material list.
				APRCMaterial prcmat = pStyle.FileStructure.FileStructureGlobals.GlobalData.Materials[(Int32)pStyle.ColorIndex];
                if (pStyle.HasTransparency)
                {
					shader = GetPRCMaterialEquivalent(prcmat, pStyle.Transparency / 255.0f);
                }
                else
                {
					shader = GetPRCMaterialEquivalent(prcmat, 1.0f);
                }
            }
            else
            {
                // The integer division maps ColorIndex to a BBColor3 entry, so ColorIndex 9
                // selects Colors[3].
                BBColor3 col = pStyle.FileStructure.FileStructureGlobals.GlobalData.Colors[(Int32)pStyle.ColorIndex / 3];

                if (pStyle.HasTransparency)
                {
                    shader = new Shader3D(col, pStyle.Transparency / 255.0f);
                }
                else
                {
                    shader = new Shader3D(col, 1.0f);
                }
            }
            return shader;
        }

        /// <summary>
        /// Generic materials and texture applications are supported. Any other material throws
        /// NotImplementedException carrying the material's ToString.
        /// </summary>
        private Shader3D GetPRCMaterialEquivalent(APRCMaterial pMaterial, Single pAlpha = 1)
        {
            if (pMaterial is PRCGenericMaterial)
            {
                return GetPRCMaterialEquivalent(pMaterial as PRCGenericMaterial, pAlpha);
            }
            else if (pMaterial is PRCTextureApplication)
            {
                return GetPRCMaterialEquivalent(pMaterial as PRCTextureApplication, pAlpha);
            }
            throw new NotImplementedException(pMaterial.ToString());
        }

        /// <summary>
        /// Builds a Material3D from four colour slots, each looked up with its index divided by
        /// three, as colour styles are. Each channel alpha is scaled by pAlpha, so diffuse alpha
        /// 0.5 with style alpha 0.8 gives 0.4.
        /// </summary>
        private Shader3D GetPRCMaterialEquivalent(PRCGenericMaterial pGenMaterial, Single pAlpha = 1)
        {
            Material3D mat = new Material3D();
            BBColor3 col;

            col = pGenMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(Int32)pGenMaterial.AmbientIndex / 3];
            // BBColor4 takes alpha first, then red, green and blue.
            mat.Ambient = new BBColor4((float)pGenMaterial.AmbientAlpha * pAlpha, col.Red, col.Green, col.Blue);

            col = pGenMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(Int32)pGenMaterial.DiffuseIndex / 3];
            mat.Diffuse = new BBColor4((float)pGenMaterial.DiffuseAlpha * pAlpha, col.Red, col.Green, col.Blue);

            col = pGenMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(Int32)pGenMaterial.EmissiveIndex / 3];
            mat.Emissive = new BBColor4((float)pGenMaterial.EmissiveAlpha * pAlpha, col.Red, col.Green, col.Blue);

            col = pGenMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(Int32)pGenMaterial.SpecularIndex / 3];
            mat.Specular = new BBColor4((float)pGenMaterial.SpecularAlpha * pAlpha, col.Red, col.Green, col.Blue);

            // Power is 128 minus the shininess, so shininess 28 gives 100 and shininess 0 gives
            // 128.
            mat.Power = 128 - (Single)pGenMaterial.Shininess;

            Shader3D ret = new Shader3D(mat);
            return ret;
        }

        /// <summary>
        /// Builds the shader of the base generic material, then adds textures. The application's
        /// own texture goes to slot 0; when NextTextureIndex is set, that material's texture goes
        /// to slot 1. Only this one link is followed, and further NextTextureIndex values are not
        /// read.
        /// </summary>
        private Shader3D GetPRCMaterialEquivalent(PRCTextureApplication pTexApp, Single pAlpha = 1)
        {
            Shader3D ret;
            // The base material is cast to PRCGenericMaterial, so a MaterialIndex that points at
            // another material type throws InvalidCastException.
            PRCGenericMaterial genMaterial = (PRCGenericMaterial)pTexApp.FileStructure.FileStructureGlobals.GlobalData.Materials[pTexApp.MaterialIndex];
            ret = GetPRCMaterialEquivalent(genMaterial, pAlpha);
            PRCTextureDefinition texDef = pTexApp.FileStructure.FileStructureGlobals.GlobalData.Textures[pTexApp.TextureIndex];
            // The flag argument is true exactly when the style alpha is below 1.
            ret.SetTexture(0, GetBB3DTexture(texDef), pAlpha < 1, texDef);
            int texI = 1;
            int nextTexIndex = pTexApp.NextTextureIndex;
            if (nextTexIndex != -1)
            {
                // NextTextureIndex indexes the global material list, not the texture list, and the
                // entry it selects must be a texture application.
                PRCTextureApplication nextTexApp = (PRCTextureApplication)pTexApp.FileStructure.FileStructureGlobals.GlobalData.Materials[nextTexIndex];
                PRCTextureDefinition texDef2 = pTexApp.FileStructure.FileStructureGlobals.GlobalData.Textures[nextTexApp.TextureIndex];
                ret.SetTexture(texI++, GetBB3DTexture(texDef2), pAlpha < 1, texDef2);
            }
            return ret;
        }

        /// <summary>
        /// Returns one renderer texture per texture definition per build. The picture's
        /// uncompressed file bytes are checked by a test decode, passed to the renderer factory,
        /// and the result is cached.
        /// </summary>
        private A3DTexture GetBB3DTexture(PRCTextureDefinition pTexDef)
        {
            A3DTexture tex;
            if (m_Textures.TryGetValue(pTexDef, out tex))
            {
                return tex;
            }
            PRCPicture pic = pTexDef.FileStructure.FileStructureGlobals.GlobalData.Pictures[pTexDef.PictureIndex];
            PRCUncompressedBlock block = pTexDef.FileStructure.FileStructureHeader.UncompressedFiles[pic.UncompressedFileIndex];
            MemoryStream setstream = new MemoryStream(block.BlockBytes);

            // do a test decode
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(setstream);
            // The Bitmap constructor throws ArgumentException for bytes it cannot decode, so such
            // a picture fails before any texture is created or cached. The bitmap is only needed
            // for that check.
            img.Dispose();
            // The factory receives the raw encoded bytes, not the decoded bitmap.
            tex = m_R.Factory.CreateTexture(block.BlockBytes);
            m_Textures.Add(pTexDef, tex);
            return tex;
        }

        /// <summary>
        /// Builds every annotation entity of the part's markup and groups the results under "3D
        /// PMI" with the part transform. An entity that throws is skipped without a report, and
        /// with no results null is returned, so the part gets no empty markup node.
        /// </summary>
        private APart3D BuildMarkupItem(PRCMarkupData pMarkups, BBMatrix44 pNodeTransform)
        {
            List<APart3D> leaves = new List<APart3D>(pMarkups.Markups.Count);
            for (int i = 0; i < pMarkups.AnnotationEntities.Count; i++)
            {
                try
                {
                    APart3D p3d = BuildAnnotationEntity(pMarkups.AnnotationEntities[i], pNodeTransform);
                    if (p3d != null)
                    {
                        leaves.Add(p3d);
                    }
                }
                catch (Exception)
                {
                }
            }
            if (leaves.Count > 0)
            {
                Part3DGroup markupnode = new Part3DGroup(m_R, m_Ann, "3D PMI", leaves, pNodeTransform);
                return markupnode;
            }
            return null;
        }

        private APart3D BuildAnnotationEntity(APRCAnnotationEntity pAnnoEntity, BBMatrix44 pNodeTransform)
        {
            // Annotation sets come back through this method, so nested sets become nested groups;
            // unknown entity types are logged and yield null.
            switch (pAnnoEntity.Type)
            {
                case PRCTypes.PRC_TYPE_MKP_AnnotationItem:
                    return BuildAnnotationItem(pAnnoEntity as PRCAnnotationItem, pNodeTransform);
                case PRCTypes.PRC_TYPE_MKP_AnnotationReference:
                    return BuildAnnotationReference(pAnnoEntity as PRCAnnotationReference, pNodeTransform);
                case PRCTypes.PRC_TYPE_MKP_AnnotationSet:
                    return BuildAnnotationSet(pAnnoEntity as PRCAnnotationSet, pNodeTransform);
                default:
                    Mirilix.NORTEVEX.Logging.MsgSilent("bad AnnotationEntity type");
                    return null;
            }
        }

        private APart3D BuildAnnotationItem(PRCAnnotationItem pAnnoItem, BBMatrix44 pNodeTransform)
        {
            // Only items whose id resolves to a PRCMarkupMarkup produce a node; any other resolved
            // entity yields null.
            PRCDataType pEntity = pAnnoItem.ItemId.GetEntity();
            if (pEntity != null && pEntity is PRCMarkupMarkup)
            {
                return BuildMarkup(pEntity as PRCMarkupMarkup, pNodeTransform);
            }
            return null;
        }

        private APart3D BuildAnnotationReference(PRCAnnotationReference pAnnoRef, BBMatrix44 pNodeTransform)
        {
            // Annotation references are only reported and contribute no node.
            PDFUtil.Report.MsgSilent("AnnotationReference found");
            return null;
        }

        /// <summary>
        /// Unlike BuildMarkupItem and BuildMarkup, a set always yields a group, even when none of
        /// its entities build.
        /// </summary>
        private APart3D BuildAnnotationSet(PRCAnnotationSet pAnnoSet, BBMatrix44 pNodeTransform)
        {
            List<APart3D> leaves = new List<APart3D>((Int32)pAnnoSet.EntityCount);
            for (Int32 i = 0; i < pAnnoSet.EntityCount; i++)
            {
                APart3D p3d = BuildAnnotationEntity(pAnnoSet.Entities[i], pNodeTransform);
                if (p3d != null)
                {
                    leaves.Add(p3d);
                }
            }
            Part3DGroup ret = new Part3DGroup(m_R, m_Ann, "markupgroup", leaves, pNodeTransform);
            return ret;
        }

        /// <summary>
        /// Groups the markup's label tessellation, when TessIndex is set, with one node per leader.
        /// Null is returned only when there is neither.
        /// </summary>
        private APart3D BuildMarkup(PRCMarkupMarkup pMarkup, BBMatrix44 pNodeTransform)
        {
            List<APart3D> leaves = new List<APart3D>(1 + (Int32)pMarkup.LeaderCount);
            // first add this markup's labeling tess data
            if (pMarkup.TessIndex != -1)
            {
                APart3D node = BuildTessascene(pMarkup.FileStructure.FileStructureTessellation.Tessellations[pMarkup.TessIndex], "Markup", pNodeTransform, ModelVisible.FrontAndBack, null);
                leaves.Add(node);
            }

            // Now cycle through the markup's leaders and build those data as well
            for (Int32 i = 0; i < pMarkup.LeaderCount; i++)
            {
                // Leader references are resolved to entities and built with the same transform as
                // the label.
                var pLeader = pMarkup.Leaders[i].GetEntity() as PRCMarkupLeader;
                leaves.Add(BuildLeader(pLeader, pNodeTransform));
            }
            if (leaves.Count > 0)
            {
                Part3DGroup ret = new Part3DGroup(m_R, m_Ann, "MarkupGroup", leaves, pNodeTransform);
                return ret;
            }
            return null;
        }

        private APart3D BuildLeader(PRCMarkupLeader pMarkupLeader, BBMatrix44 pNodeTransform)
        {
            // Leaders are always shown from both sides and receive no style list.
            return BuildTessascene(pMarkupLeader.FileStructure.FileStructureTessellation.Tessellations[(Int32)pMarkupLeader.TessIndex], "leader", pNodeTransform, ModelVisible.FrontAndBack, null);
        }

        /// <summary>
        /// Builds a mesh object from current compressed mesh info
        /// </summary>
        /// <returns>mesh</returns>
        public A3DMesh BuildMeshFromMeshInfo(MeshInformation pMeshInfo)
        {
            if (pMeshInfo.Triangles.Count == 0)
            {
                return null;
            }
            // posSize is the stride of the combined key. With 100 points, normal 2 and position 7
            // give key 2 * 100 + 7 = 207, which is distinct from every other pair as long as
            // positions stay below posSize.
            UInt32 posSize = (UInt32)pMeshInfo.Points.Count;


            UInt32 indice = 0;
            UInt64 cur = 0;
            Dictionary<UInt64, UInt32> uniqueVertices = new Dictionary<UInt64, UInt32>();
            List<BBVector3> vertices = new List<BBVector3>();
            List<UInt32> indexes = new List<UInt32>();
            List<UInt32> styles = new List<UInt32>();
            for (Int32 i = 0; i < pMeshInfo.Triangles.Count; ++i)
            {
                TriangleFace tri = pMeshInfo.Triangles[i];
                // TriangleAttributes runs parallel to Triangles, one attribute per triangle.
                Int32 szAttrIndex = pMeshInfo.TriangleAttributes[i];

                foreach (TriangleCorner corner in tri.Corners)
                {
                    cur = corner.NormalIndex * posSize + corner.PositionIndex;

                    if (!uniqueVertices.ContainsKey(cur))
                    {
                        // New vertices get consecutive indices in first-seen order. Each adds its
                        // position and then its normal, so vertex k occupies entries 2k and 2k+1
                        // of vertices.
                        uniqueVertices[cur] = indice++;

                        vertices.Add(pMeshInfo.Points[(Int32)corner.PositionIndex]);
                        vertices.Add(pMeshInfo.Normals[(Int32)corner.NormalIndex]);
                    }

                    indexes.Add(uniqueVertices[cur]);
                }

                // Styles get one entry per triangle, not per corner, so with three-corner
                // triangles there are a third as many entries as in indexes.
                styles.Add((UInt32)szAttrIndex);
            }
            uniqueVertices.Clear();

            // CreateMeshPN receives the interleaved list, the index array and the per-triangle
            // attribute array.
            A3DMesh mesh = m_R.Factory.CreateMeshPN(vertices, indexes.ToArray(), styles.ToArray());
            return mesh;
        }

    }
}
