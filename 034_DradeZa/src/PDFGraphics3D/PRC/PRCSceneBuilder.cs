/*
 * Turns a parsed PRC file into a tree of scene nodes for a 3D annotation's renderer. BuildScene is
 * the entry point: it walks each root product occurrence and recurses through child occurrences,
 * part definitions, prototypes and markup. For each representation item it picks a tessellated or
 * exact-body build path, which ends in renderer meshes, lines or points. Transform, style and
 * owning occurrence flow downward through immutable ParentInfo values. Meshes, shaders and
 * textures are cached in per-build dictionaries, and a set of objects on the current recursion
 * path stops cyclic references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.ASM;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Markup;
using Mirilix.Core.NORTEVEX.PRC.Types.RI;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.PRC
{
   /// <summary>
   /// Holds per-build state in instance fields that BuildScene sets up and clears, so each instance
   /// runs one build at a time and every other Build method depends on BuildScene having run first.
   /// </summary>
   internal class PRCSceneBuilder
   {
      /// <summary>
      /// Source file whose model tree is walked; it is set once by the constructor and read by
      /// every BuildScene call.
      /// </summary>
      private PRCFile m_oFile;

      /// <summary>
      /// Renderer whose Scene owns every created node and whose Factory creates meshes and
      /// textures; it is only valid during BuildScene.
      /// </summary>
      private A3DRenderer m_oRenderer;

      /// <summary>
      /// Annotation whose Stream3D receives the content-kind flags set while building, and whose
      /// document is told about per-root build failures.
      /// </summary>
      private Annotation3D m_oAnnotation3D;

      /// <summary>
      /// Builds the mesh for uncompressed face tessellations; it is created fresh for each
      /// BuildScene call.
      /// </summary>
      private Tess3DBuilder m_oTess3DBuilder;

      /// <summary>
      /// Caches compressed-tessellation meshes by tessellation object, so a tessellation shared by
      /// several items gets one mesh.
      /// </summary>
      private Dictionary<APRCTessBase, A3DMesh> m_oTessBaseMeshDict;

      /// <summary>
      /// Caches the mesh built for each topology body. It is filled together with
      /// m_oTopoBodyShadersDict, and reuse needs an entry in both.
      /// </summary>
      private Dictionary<APRCTopoBody, A3DMesh> m_oTopoBodyMeshDict;

      /// <summary>
      /// Shader lists that match the meshes in m_oTopoBodyMeshDict; reusers clone them and do not
      /// share them.
      /// </summary>
      private Dictionary<APRCTopoBody, List<Shader3D>> m_oTopoBodyShadersDict;

      /// <summary>
      /// Caches renderer textures by definition, so each texture definition's bytes are uploaded
      /// once per build.
      /// </summary>
      private Dictionary<PRCTextureDefinition, A3DTexture> m_oTextureDict;

      /// <summary>
      /// Running counter that gives tessellation parts distinct names; it is shared by the
      /// uncompressed and compressed builders and is never reset.
      /// </summary>
      private int m_iTess3DCount;

      /// <summary>
      /// Objects currently being expanded on the recursion path. Adding returns false when an
      /// object is already on the path, which breaks reference cycles. Removal in finally blocks
      /// lets the same object appear again on other branches.
      /// </summary>
      private HashSet<object> m_oBuildPath = new HashSet<object>();

      internal static StreamWriter buildlog = null;
      internal static object buildsync = new object();
      internal static int buildlogcount = 0;

      /// <summary>
      /// Only stores the file; all render-related state is supplied later by BuildScene.
      /// </summary>
      internal PRCSceneBuilder(PRCFile pFile)
      {
         m_oFile = pFile;
      }

      /// <summary>
      /// Returns null whenever pLoadCanceled is true at the start, between roots or after the loop.
      /// The flag is passed by ref so a caller can cancel while the build runs, and the recursive
      /// builders check it too.
      /// </summary>
      internal SceneData BuildScene(A3DRenderer pRenderer, Annotation3D pAnnotation3D, ref bool pLoadCanceled)
      {
         if (pLoadCanceled)
            return null;

         // These fields must be assigned before any recursion, because every Build method reads
         // them instead of taking them as parameters.
         m_oRenderer = pRenderer;
         m_oAnnotation3D = pAnnotation3D;
         m_oTess3DBuilder = new Tess3DBuilder(m_oRenderer, m_oAnnotation3D);
         m_oTessBaseMeshDict = new Dictionary<APRCTessBase, A3DMesh>();
         m_oTopoBodyMeshDict = new Dictionary<APRCTopoBody, A3DMesh>();
         m_oTopoBodyShadersDict = new Dictionary<APRCTopoBody, List<Shader3D>>();
         m_oTextureDict = new Dictionary<PRCTextureDefinition, A3DTexture>();

         var msg = "";

         // Each root product occurrence is built on its own, so one failing root is logged and
         // skipped while the others still go into the scene.
         var rootnodes = new List<SceneNode>();
         for (int rpo = 0; rpo < m_oFile.ModelFile.RootProductOccurrences.Count; ++rpo)
         {
            if (pLoadCanceled)
               return null;

            SceneNode rn;
            // A new default ParentInfo starts each root with the identity transform, no style and
            // no owning occurrence.
            try
            {
               var root = m_oFile.ModelFile.GetRootProductOccurrence(rpo);
               rn = BuildProductOccurrencePart(root, new ParentInfo(), ref pLoadCanceled);
            }
            catch(Exception ex)
            {
               // After logging, the document is notified of the build error for this annotation;
               // the loop then moves on to the next root.
               PDFUtil.Report.Msg("PRC: failed to build filestructure " + rpo + ": " + ex.Message);
               rn = null;
               m_oAnnotation3D.Document.Documents.DoAnnotation3DModelBuildError(m_oAnnotation3D);
            }

            // A failed root gives a null node, and null nodes are left out of the root's children.
            if (rn != null)
               rootnodes.Add(rn);
         }

         if (pLoadCanceled)
            return null;

         // A single root node with identity transform gathers the nodes of all successful roots.
         var root_obj = new SceneNode(m_oRenderer.Scene, msg, Mirilix.Core.NORTEVEX.BBMatrix44.Identity);
         root_obj.AddChildren(rootnodes);

         // Per-build references are dropped after the tree is complete, so the renderer,
         // annotation and caches are not held by this builder between builds.
         m_oRenderer = null;
         m_oAnnotation3D = null;
         m_oTess3DBuilder = null;
         m_oTextureDict = null;
         m_oTopoBodyShadersDict = null;
         m_oTopoBodyMeshDict = null;

         // pRenderer is used here because the m_oRenderer field has just been cleared.
         return new SceneData(root_obj, null, pRenderer);
      }

      /// <summary>
      /// Makes one scene node for a product occurrence and attaches the nodes built for its
      /// content. The node carries the occurrence's transform combined with the inherited one, and
      /// that combined transform also flows down to its children.
      /// </summary>
      SceneNode BuildProductOccurrencePart(PRCProductOccurrence pProductOccurrence, ParentInfo parentInfo, ref bool pLoadCancelled)
      {
         // Composed as the occurrence's own transform times the parent transform, which is the
         // same order used for local coordinate systems further down.
         var poTransformWorld = pProductOccurrence.GetTransform() * parentInfo.Transform;

         // Style resolution takes the occurrence's line style when its index is not -1, else the
         // inherited style. If that is still null, style 0 of the file structure is used, so
         // descendants usually get a non-null style.
         var style = parentInfo.Style;
         var colorline_index = pProductOccurrence.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            style = pProductOccurrence.FileStructure.GetStyle(colorline_index);
         if (style == null) style = pProductOccurrence.FileStructure.GetStyle(0);

         var part_parent = new SceneNode(
            m_oRenderer.Scene,
            pProductOccurrence.GetName(),
            pProductOccurrence.GetInternalName(),
            poTransformWorld);

         // The new ParentInfo names this occurrence as owner, which every representation item
         // later uses in its unique node name.
         var newParentInfo = new ParentInfo(poTransformWorld, style, pProductOccurrence);

         var parts = BuildProductOccurrenceParts(pProductOccurrence, newParentInfo, ref pLoadCancelled);

         part_parent.AddChildren(parts);

         return part_parent;
      }

      /// <summary>
      /// Chooses what an occurrence contributes from its reference fields. With sons and no part,
      /// it builds the sons. With a part, it builds the part's representation items, or the sons if
      /// the part has none. With neither, it builds the prototype. Markup is appended in every
      /// case.
      /// </summary>
      List<SceneNode> BuildProductOccurrenceParts(PRCProductOccurrence pProductOccurrence, ParentInfo parentInfo, ref bool pLoadCancelled, bool pIsPrototype = false)
      {
         var parent_parts = new List<SceneNode>();

         // When the occurrence is already being expanded higher up, an empty list is returned
         // instead of recursing forever.
         if (!m_oBuildPath.Add(pProductOccurrence))
            return parent_parts;

         try
         {
            // This branch needs IndexPart to be -1, so the prototype branch below is reached only
            // when there are no sons and no part.
            if (pProductOccurrence.ReferencesOfProductOccurrence.SonProductOccurrenceCount > 0 &&
                pProductOccurrence.ReferencesOfProductOccurrence.IndexPart == -1)
            {
               BuildProductOccurrenceChildren(pProductOccurrence, parentInfo, parent_parts, ref pLoadCancelled);
            }
            else if (pProductOccurrence.ReferencesOfProductOccurrence.IndexPart != -1)
            {
               // IndexPart indexes the file structure tree's part definitions directly; it is not
               // range-checked here.
               var po_partdef = pProductOccurrence.FileStructureTree.PartDefinitions[pProductOccurrence.ReferencesOfProductOccurrence.IndexPart];

               if (po_partdef.RepresentationItems.Count > 0)
               {
                  var occurrence_parts = BuildPartDefinitionParts(po_partdef, parentInfo, ref pLoadCancelled);

                  parent_parts.AddRange(occurrence_parts);
               }
               else
               {
                  // A part definition with no representation items falls back to the sons, so
                  // assemblies that carry an empty part still show their children.
                  BuildProductOccurrenceChildren(pProductOccurrence, parentInfo, parent_parts, ref pLoadCancelled);
               }
            }
            else if (pProductOccurrence.ReferencesOfProductOccurrence.IndexPrototype != -1)
            {
               // The prototype goes through BuildProductOccurrenceParts, not
               // BuildProductOccurrencePart. No node is made for it and its own transform and
               // style are not applied, so its content takes this occurrence's ParentInfo.
               var protoype = pProductOccurrence.GetPrototype();

               if (protoype != null)
               {
                  var prototype_parts = BuildProductOccurrenceParts(protoype, parentInfo, ref pLoadCancelled, true);

                  parent_parts.AddRange(prototype_parts);
               }
            }

            // Markup is built for every occurrence after its geometry and becomes one extra child
            // node when it yields anything.
            var markup_part = BuildMarkupDataPart(pProductOccurrence.MarkupData, parentInfo);
            if (markup_part != null)
               parent_parts.Add(markup_part);
         }
         finally
         {
            // Taking the occurrence off the path in finally keeps the guard correct even when
            // building throws.
            m_oBuildPath.Remove(pProductOccurrence);
         }

         return parent_parts;
      }

      Part3DLines BuildAxisLines()
      {
         var color_x = new Mirilix.Core.NORTEVEX.BBColor4(1.0f, 0.0f, 0.0f);
         var color_y = new Mirilix.Core.NORTEVEX.BBColor4(0.0f, 1.0f, 0.0f);
         var color_z = new Mirilix.Core.NORTEVEX.BBColor4(0.0f, 0.0f, 1.0f);

         var origin = new PositionColored[]
         {
            //line 1
            new PositionColored(BBVector3.Zero, color_x),
            new PositionColored(new BBVector3(10.0, 0.0, 0.0), color_x),

            //line 2
            new PositionColored(BBVector3.Zero, color_y),
            new PositionColored(new BBVector3(0.0, 10.0, 0.0), color_y),

            //line 3
            new PositionColored(BBVector3.Zero, color_z),
            new PositionColored(new BBVector3(0.0, 0.0, 10.0), color_z),
         };

         return new Part3DLines(m_oRenderer, "origin", origin);
      }

      Part3DLines BuildTransformLines(BBMatrix44 transform)
      {
         var o = BBVector3.TransformCoordinate(BBVector3.Zero, transform);

         var origin = new PositionColored[]
         {
            new PositionColored(BBVector3.Zero, new BBColor4(1.0f, 1.0f, 1.0f)),
            new PositionColored(o, new BBColor4(1.0f, 0.0f, 0.0f)),
         };

         return new Part3DLines(m_oRenderer, "transform", origin);
      }

      /// <summary>
      /// Appends one node per son occurrence to pOccurrenceParts. When cancellation is seen, it
      /// stops and keeps the nodes added so far.
      /// </summary>
      void BuildProductOccurrenceChildren(PRCProductOccurrence pProductOccurrence, ParentInfo parentInfo, List<SceneNode> pOccurrenceParts, ref bool pLoadCancelled)
      {
         for (int c = 0; c < pProductOccurrence.ReferencesOfProductOccurrence.SonProductOccurrenceCount; ++c)
         {
            if (pLoadCancelled)
               return;

            // Son indexes are stored in the reference data and are cast to int to index the tree's
            // product occurrence list.
            var poChild = pProductOccurrence.FileStructureTree.ProductOccurrences[(int)pProductOccurrence.ReferencesOfProductOccurrence.SonProductOccurrenceIndexes[c]];

            // Each son gets this occurrence as owner and the inherited transform and style; the
            // son's own transform and style are applied inside BuildProductOccurrencePart.
            var child_part = BuildProductOccurrencePart(poChild, parentInfo.ChangePO(pProductOccurrence), ref pLoadCancelled);

            if (child_part != null)
               pOccurrenceParts.Add(child_part);
         }
      }

      /// <summary>
      /// Builds one node per representation item of a part definition, plus an optional markup
      /// node. If cancellation is seen, an empty list is returned and any nodes already built are
      /// discarded.
      /// </summary>
      List<SceneNode> BuildPartDefinitionParts(PRCPartDefinition pPartDef, ParentInfo parentInfo, ref bool pLoadCancelled)
      {
         // Same fallback as for occurrences: the part's own line style, else the inherited style,
         // else style 0. Every item then gets the resolved style as its inherited style.
         var style = parentInfo.Style;
         var colorline_index = pPartDef.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            style = pPartDef.FileStructure.GetStyle(colorline_index);
         if (style == null) style = pPartDef.FileStructure.GetStyle(0);

         var parts = new List<SceneNode>(pPartDef.RepresentationItems.Count);

         for (int r = 0; r < pPartDef.RepresentationItems.Count; ++r)
         {
            if (pLoadCancelled)
               return new List<SceneNode>();

            var ri = pPartDef.RepresentationItems[r];

            SceneNode part_node;
            try
            {
               // Exceptions, including NotImplementedException for unhandled item kinds, are
               // caught per item, so one bad item drops only its own node.
               part_node = BuildRepresentationItemPart(ri, parentInfo.ChangeStyle(style));
            }
            catch(Exception ex)
            {
               PDFUtil.Report.Msg("Error building part definition: " + ex.Message);
               part_node = null;
            }

            if (part_node != null)
               parts.Add(part_node);
         }

         if (pLoadCancelled)
            return new List<SceneNode>();
         
         // Markup gets the caller's ParentInfo, not the one with the part's style.
         var markup_part = BuildMarkupDataPart(pPartDef.MarkupData, parentInfo);
         if (markup_part != null)
            parts.Add(markup_part);

         return parts;
      }

      /// <summary>
      /// Dispatches on the runtime item type to the matching overload. Planes, curves and point
      /// sets share the generic path. Any other type throws, and the part-definition loop catches
      /// this.
      /// </summary>
      SceneNode BuildRepresentationItemPart(APRCRepresentationItem pRepItem, ParentInfo parentInfo)
      {
         if (pRepItem is PRCPolyCyrariaModel)
            return this.BuildRepresentationItemPart(pRepItem as PRCPolyCyrariaModel, parentInfo);
         else if (pRepItem is PRCCyrariaModel)
            return this.BuildRepresentationItemPart(pRepItem as PRCCyrariaModel, parentInfo);
         else if (pRepItem is PRCPolyWire)
            return this.BuildRepresentationItemPart(pRepItem as PRCPolyWire, parentInfo);
         else if (pRepItem is PRCSet)
            return this.BuildRepresentationItemSet(pRepItem as PRCSet, parentInfo);
         else if (pRepItem is PRCPlane)
            return this.BuildRepresentationItemGeneric(pRepItem, parentInfo);
         else if (pRepItem is PRCCurve)
            return this.BuildRepresentationItemGeneric(pRepItem, parentInfo);
         else if (pRepItem is PRCPointSet)
            return this.BuildRepresentationItemGeneric(pRepItem, parentInfo);

         throw new NotImplementedException();
      }

      /// <summary>
      /// Builds planes, curves and point sets that have tessellation. The item's local coordinate
      /// system and line style are folded into a new ParentInfo. The result is a null node when the
      /// item has no tessellation or its part cannot be built.
      /// </summary>
      SceneNode BuildRepresentationItemGeneric(APRCRepresentationItem item, ParentInfo parentInfo)
      {
         // A LocalCoordSystemIndex of -1 means no local system. Otherwise the global coordinate
         // system matrix is composed as local times parent.
         if (item.LocalCoordSystemIndex != -1)
         {
            var rici = item.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[item.LocalCoordSystemIndex];
            var matrix_ri_local = rici.GetMatrix();

            var fc_parent_transform = parentInfo.Transform;

            parentInfo = parentInfo.ChangeTransform(matrix_ri_local * fc_parent_transform);
         }

         // Unlike the occurrence and part-definition paths, there is no fallback to style 0 here;
         // the inherited style stays when the index is -1.
         var colorline_index = item.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            parentInfo = parentInfo.ChangeStyle(item.FileStructure.GetStyle(colorline_index));

         var node_name = item.ContentPRCBaseWithGraphics.ContentPRCBase.Name ?? "node";

         // Items without tessellation are skipped quietly by returning null, not by throwing.
         if (item.TessIndex == -1)
            return null;
         
         var pPRCTesselationBase = item.FileStructure.FileStructureTessellation.Tessellations[item.TessIndex];
         if (pPRCTesselationBase == null)
            throw new Exception("null tessellation data - can't build " + node_name);
         
         // Always drawn from both sides, because these items have no closed-volume information.
         var visibility = ModelVisible.FrontAndBack;
         
         var part = BuildTess3DPart(
            pPRCTesselationBase,
            node_name,
            parentInfo.Transform,
            visibility,
            parentInfo.Style);
         
         if (part == null)
            return null;
         
         // The unique name joins the item name, the item's unique id and the owning occurrence's
         // id. The same item placed under two occurrences therefore gets two distinct names.
         var node_item = new SceneNode(
            m_oRenderer.Scene,
            node_name,
            node_name + "." + item.GetUniqueIdString() + parentInfo.ProductOccurrence.GetUniqueIdString(),
            parentInfo.Transform);
         node_item.SetPart(part);
         
         return node_item;
      }

      /// <summary>
      /// Builds a grouping node for a set item. It applies the set's local system and style, then
      /// builds each member item with that ParentInfo.
      /// </summary>
      SceneNode BuildRepresentationItemSet(PRCSet set, ParentInfo parentInfo)
      {
         if (set.LocalCoordSystemIndex != -1)
         {
            var rici = set.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[set.LocalCoordSystemIndex];
            var matrix_ri_local = rici.GetMatrix();

            var fc_parent_transform = parentInfo.Transform;

            parentInfo = parentInfo.ChangeTransform(matrix_ri_local * fc_parent_transform);
         }

         // Member items inherit the set's line style only when it defines one; otherwise they keep
         // the style passed in.
         var colorline_index = set.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            parentInfo = parentInfo.ChangeStyle(set.FileStructure.GetStyle(colorline_index));

         var node_name = set.ContentPRCBaseWithGraphics.ContentPRCBase.Name ?? "node";

         var nodes = new List<SceneNode>();

         if (set.TessIndex != -1)
         {
            var pPRCTesselationBase = set.FileStructure.FileStructureTessellation.Tessellations[set.TessIndex];
            throw new NotImplementedException();
         }
         
         // A set that is already being expanded higher up returns null, which stops nested sets
         // from recursing forever.
         if (!m_oBuildPath.Add(set))
            return null;

         try
         {
            // Members go back through the type dispatcher, so sets can contain sets. An exception
            // from a member is not caught here and ends the whole set's build.
            foreach (var item in set.Items)
            {
               var node_item = BuildRepresentationItemPart(item, parentInfo);

               if (node_item != null)
               {
                  nodes.Add(node_item);
               }
            }
         }
         finally
         {
            m_oBuildPath.Remove(set);
         }

         // The group node is created even when no member produced a node. It is named but gets no
         // unique-name argument.
         return new SceneNode(
            m_oRenderer.Scene,
            node_name,
            parentInfo.Transform,
            nodes);
      }

      /// <summary>
      /// Builds a node from a PRCPolyCyrariaModel's tessellation. The local coordinate system is
      /// applied to a local transform, not to ParentInfo, and the item's line style overrides the
      /// inherited one only when its index is not -1.
      /// </summary>
      SceneNode BuildRepresentationItemPart(PRCPolyCyrariaModel pPolyCyrariaModel, ParentInfo parentInfo)
      {
         var ParentTransform = parentInfo.Transform;
         if (pPolyCyrariaModel.LocalCoordSystemIndex != -1)
         {
            var rici = pPolyCyrariaModel.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[pPolyCyrariaModel.LocalCoordSystemIndex];
            var matrix_ri_local = rici.GetMatrix();

            // Composed as local times parent, so the local system is combined with everything
            // inherited from above.
            ParentTransform = matrix_ri_local * ParentTransform;
         }

         var style = parentInfo.Style;
         var colorline_index = pPolyCyrariaModel.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            style = pPolyCyrariaModel.FileStructure.GetStyle(colorline_index);

         var node_name = pPolyCyrariaModel.ContentPRCBaseWithGraphics.ContentPRCBase.Name;

         // TessIndex indexes the tessellation list directly; a null entry throws, and the
         // part-definition loop logs it.
         var pPRCTesselationBase = pPolyCyrariaModel.FileStructure.FileStructureTessellation.Tessellations[pPolyCyrariaModel.TessIndex];
         if (pPRCTesselationBase == null)
            throw new Exception("null tessellation data - can't build " + node_name);

         var visibility = ModelVisible.FrontAndBack;
         // A closed tessellation is drawn front-facing only; an open one is drawn from both sides.
         if (pPolyCyrariaModel.HasClosedTesselation)
            visibility = ModelVisible.Front;

         var part = BuildTess3DPart(
            pPRCTesselationBase,
            node_name,
            ParentTransform,
            visibility,
            style);

         if (part == null)
            return null;

         // A null item name is replaced by "node" for the node's name and unique name only;
         // BuildTess3DPart received the raw, possibly null, name.
         var node_item = new SceneNode(
            m_oRenderer.Scene,
            node_name ?? "node",
            (node_name ?? "node") + "." + pPolyCyrariaModel.GetUniqueIdString() + parentInfo.ProductOccurrence.GetUniqueIdString(),
            ParentTransform);

         node_item.SetPart(part);

         return node_item;
      }

      /// <summary>
      /// Builds a PRCCyrariaModel. It prefers its tessellation when one exists and builds into a
      /// part. Otherwise it falls back to the exact topology body, and it returns null if neither
      /// is available.
      /// </summary>
      SceneNode BuildRepresentationItemPart(PRCCyrariaModel pCyrariaModel, ParentInfo parentInfo)
      {
         var ParentTransform = parentInfo.Transform;
         if (pCyrariaModel.LocalCoordSystemIndex != -1)
         {
            var rici = pCyrariaModel.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[pCyrariaModel.LocalCoordSystemIndex];
            var matrix_ri_local = rici.GetMatrix();

            ParentTransform = matrix_ri_local * ParentTransform;
         }

         var node_name = pCyrariaModel.ContentPRCBaseWithGraphics.ContentPRCBase.Name;
         if (node_name == null)
            node_name = "node";

         var style = parentInfo.Style;
         var colorline_index = pCyrariaModel.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            style = pCyrariaModel.FileStructure.GetStyle(colorline_index);

         var model_visibility = pCyrariaModel.IsClosed ? ModelVisible.Front : ModelVisible.FrontAndBack;

         // If the tessellation entry is null or its part cannot be built, control falls through to
         // the exact-body path instead of returning.
         if (pCyrariaModel.TessIndex != -1)
         {
            var pPRCTessBase = pCyrariaModel.FileStructure.FileStructureTessellation.Tessellations[pCyrariaModel.TessIndex];
            if (pPRCTessBase != null)
            {
               var cyraria_part = BuildTess3DPart(
                  pPRCTessBase,
                  node_name,
                  ParentTransform,
                  model_visibility,
                  style);

               var cyrariaUniqueName = node_name + "." + pCyrariaModel.GetUniqueIdString() + parentInfo.ProductOccurrence.GetUniqueIdString();
               
               // CreateParentNode wraps the tessellation part in a node with the given name,
               // unique name and transform.
               if (cyraria_part != null)
                  return cyraria_part.CreateParentNode(node_name, cyrariaUniqueName, ParentTransform);
            }
         }
         
         // The exact-body path needs exact geometry on the file structure and throws when it is
         // missing.
         if (pCyrariaModel.HasBody)
         {
            if (pCyrariaModel.FileStructure.FileStructureGeometry.ExactGeometry == null)
               throw new Exception("null exact geometry in brepmodel buildpart");

            // TopoIndex selects the topology context and BodyIndex the body within it; a null
            // context or body gives no node.
            var topoContext = pCyrariaModel.FileStructure.FileStructureGeometry.ExactGeometry.TopoContexts[(int)pCyrariaModel.TopoIndex];
            if (topoContext == null)
               return null;

            // The context's scale factor is applied uniformly on all three axes ahead of the
            // inherited transform. For example, a factor of 2 doubles the body's size before
            // placement.
            ParentTransform = BBMatrix44.Scaling(topoContext.ScaleFactor, topoContext.ScaleFactor, topoContext.ScaleFactor) * ParentTransform;

            var body = topoContext.Bodies[(int)pCyrariaModel.BodyIndex];
            if (body == null)
               return null;
            
            // Compressed breps need to have their contextGraphicsInformation loaded in
            if (style == null &&
                pCyrariaModel.FileStructure.FileStructureExtraGeometry.ContextCount > 0 &&
                pCyrariaModel.FileStructure.FileStructureExtraGeometry.Contexts[(int)pCyrariaModel.TopoIndex].ContextGraphics.TreatTypeCount > 0)
            {
               // Graphics information is taken from the extra-geometry context at the same
               // TopoIndex, and within it the entry at BodyIndex.
               var graphics_information = pCyrariaModel.FileStructure.FileStructureExtraGeometry.Contexts[(int)pCyrariaModel.TopoIndex].ContextGraphics.GraphicInformation[(int)pCyrariaModel.BodyIndex];
               // Reset is called before the graphics information is wrapped in Part3DData, so
               // reading starts from its initial state each time this body is built.
               graphics_information.Reset();

               return BuildTopoBodyPart(body, new Part3DData(node_name, ParentTransform, graphics_information, topoContext), pCyrariaModel, parentInfo.ProductOccurrence);
            }
            else
            {
               // With a style present, or with no context graphics to use, the body is built from
               // the resolved style alone.
               return BuildTopoBodyPart(body, new Part3DData(node_name, ParentTransform, style), pCyrariaModel, parentInfo.ProductOccurrence);
            }
         }

         return null;
      }

      /// <summary>
      /// Builds a node from a PRCPolyWire's tessellation, resolving the local system and style the
      /// same way the PRCPolyCyrariaModel overload does.
      /// </summary>
      SceneNode BuildRepresentationItemPart(PRCPolyWire pPolyWire, ParentInfo parentInfo)
      {
         var ParentTransform = parentInfo.Transform;
         if (pPolyWire.LocalCoordSystemIndex != -1)
         {
            var rici = pPolyWire.FileStructure.FileStructureGlobals.GlobalData.CoordSystems[pPolyWire.LocalCoordSystemIndex];
            var matrix_ri_local = rici.GetMatrix();

            ParentTransform = matrix_ri_local * ParentTransform;
         }

         var style = parentInfo.Style;
         var colorline_index = pPolyWire.ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
         if (colorline_index != -1)
            style = pPolyWire.FileStructure.GetStyle(colorline_index);

         var node_name = pPolyWire.ContentPRCBaseWithGraphics.ContentPRCBase.Name;

         var pPRCTesselationBase = pPolyWire.FileStructure.FileStructureTessellation.Tessellations[pPolyWire.TessIndex];
         if (pPRCTesselationBase == null)
            throw new Exception("null tessellation data - can't build " + node_name);

         // Wires are always drawn from both sides because they have no faces to cull.
         var part = BuildTess3DPart(
            pPRCTesselationBase,
            node_name,
            ParentTransform,
            ModelVisible.FrontAndBack,
            style);

         if (part == null)
            return null;

         // The "node" substitute is applied only after the part exists, so the tessellation
         // builder still sees a null name.
         if (node_name == null)
            node_name = "node";

         var node_item = new SceneNode(
            m_oRenderer.Scene,
            node_name,
            node_name + "." + pPolyWire.GetUniqueIdString() + parentInfo.ProductOccurrence.GetUniqueIdString(),
            ParentTransform);

         node_item.SetPart(part);

         return node_item;
      }

      /// <summary>
      /// Dispatches on the body's runtime type and records in Stream3D which kind of body the
      /// stream contains. Any other body type returns null without a flag.
      /// </summary>
      SceneNode BuildTopoBodyPart(APRCTopoBody pBody, Part3DData pData, APRCRepresentationItem pParentRI, PRCProductOccurrence pParentPO)
      {
         if (pBody is PRCTopoCyrariaData)
         {
            m_oAnnotation3D.Stream3D.ContainsUncompressedCYRARIA = true;
            return this.BuildTopoBodyPart(pBody as PRCTopoCyrariaData, pData, pParentRI, pParentPO);
         }
         else if (pBody is PRCTopoCyrariaDataCompress)
         {
            m_oAnnotation3D.Stream3D.ContainsCompressedCYRARIA = true;
            return this.BuildTopoBodyPart(pBody as PRCTopoCyrariaDataCompress, pData, pParentRI, pParentPO);
         }
         return null;
      }

      /// <summary>
      /// Builds or reuses a mesh for an uncompressed body. A first build triangulates all connex
      /// entities into one mesh. Later uses of the same body object reuse that mesh with cloned
      /// shaders, under the current caller's name and transform.
      /// </summary>
      SceneNode BuildTopoBodyPart(PRCTopoCyrariaData pBody, Part3DData pData, APRCRepresentationItem pParentRI, PRCProductOccurrence pParentPO)
      {
         // The name comes from pData, then from the body's base topology, then "node".
         var node_name = pData.Name ??
                         (pBody.BaseTopology != null && pBody.BaseTopology.Name != null ? pBody.BaseTopology.Name : "node");
         var a3dMeshUniqueName = node_name + "." + pParentRI.GetUniqueIdString() + pParentPO.GetUniqueIdString();

         A3DMesh pMesh;
         List<Shader3D> pShaders;
         // Both dictionaries must hold the body for reuse; they are always filled together below.
         if (m_oTopoBodyMeshDict.TryGetValue(pBody, out pMesh) &&
             m_oTopoBodyShadersDict.TryGetValue(pBody, out pShaders))
         {
            // Shaders are cloned so that each part owns its shader instances while the mesh stays
            // shared.
            var shaders = new List<Shader3D>(pShaders.Count);
            foreach (var shader in pShaders)
               shaders.Add(shader.Clone());

            var part = new Part3DMesh(m_oRenderer.Scene, node_name, pMesh, ModelVisible.Front, shaders);
            var node = new SceneNode(m_oRenderer.Scene, node_name, a3dMeshUniqueName, pData.ParentTransform);
            node.SetPart(part);
            return node;
         }
         else
         {
            // The accumulator is created with the context tolerance, and every connex entity is
            // added with the same Part3DData.
            var info = new MeshInformation(pBody.Context.Tolerance);

            foreach (var connex in pBody.ConnexEntities)
               info.AddConnex(connex, pData);

            // A body that gives no triangles gives null here and nothing is cached, so a later use
            // of the body tries again.
            pMesh = this.BuildMeshFromMeshInfo(info);
            if (pMesh == null)
               return null;

            m_oTopoBodyMeshDict.Add(pBody, pMesh);

            // One shader per entry in the accumulator's style list, kept in that order. These are
            // cached as they are, and reusers clone them.
            var shaders = info.StyleList.Select((style) => BuildShader3D(style)).ToList();
            m_oTopoBodyShadersDict.Add(pBody, shaders);

            var part = new Part3DMesh(m_oRenderer.Scene, node_name, pMesh, ModelVisible.Front, shaders);
            var node = new SceneNode(m_oRenderer.Scene, node_name, a3dMeshUniqueName, pData.ParentTransform);
            node.SetPart(part);
            return node;
         }
      }

      /// <summary>
      /// Compressed counterpart of the body builder above, with the same naming, caching and
      /// cloning rules; only the way triangles are collected differs.
      /// </summary>
      SceneNode BuildTopoBodyPart(PRCTopoCyrariaDataCompress pBody, Part3DData pData, APRCRepresentationItem pParentRI, PRCProductOccurrence pParentPO)
      {
         var node_name = pData.Name ??
                         (pBody.BaseTopology != null && pBody.BaseTopology.Name != null ? pBody.BaseTopology.Name : "node");
         var a3dMeshUniqueName = node_name + "." + pParentRI.GetUniqueIdString() + pParentPO.GetUniqueIdString();

         A3DMesh pMesh;
         List<Shader3D> pShaders;
         if (m_oTopoBodyMeshDict.TryGetValue(pBody, out pMesh) &&
             m_oTopoBodyShadersDict.TryGetValue(pBody, out pShaders))
         {
            var shaders = new List<Shader3D>(pShaders.Count);
            foreach (var shader in pShaders)
               shaders.Add(shader.Clone());

            var part = new Part3DMesh(m_oRenderer.Scene, node_name, pMesh, ModelVisible.Front, shaders);
            var node = new SceneNode(m_oRenderer.Scene, node_name, a3dMeshUniqueName, pData.ParentTransform);
            node.SetPart(part);
            return node;
         }
         else
         {
            var info = new MeshInformation(pBody.Context.Tolerance);

            // A single-shell body feeds its one compressed shell; other bodies feed their list of
            // compressed connexes.
            if (pBody.IsSingleShell)
               info.AddCompressedShell(pBody.CompressedShell, pData);
            else
               info.AddCompressedConnexes(pBody.CompressedConnexes, pData);

            pMesh = this.BuildMeshFromMeshInfo(info);
            if (pMesh == null)
               return null;

            m_oTopoBodyMeshDict.Add(pBody, pMesh);

            var shaders = info.StyleList.Select((style) => BuildShader3D(style)).ToList();
            m_oTopoBodyShadersDict.Add(pBody, shaders);

            var part = new Part3DMesh(m_oRenderer.Scene, node_name, pMesh, ModelVisible.Front, shaders);
            var node = new SceneNode(m_oRenderer.Scene, node_name, a3dMeshUniqueName, pData.ParentTransform);
            node.SetPart(part);
            return node;
         }
      }

      /// <summary>
      /// Routes a tessellation by its numeric type code and sets the matching content flag on
      /// Stream3D first. Only the compressed and markup builders receive the parent transform. An
      /// unrecognised code is logged and gives null.
      /// </summary>
      APart3D BuildTess3DPart(APRCTessBase pTessBase, string pPartName, BBMatrix44 pParentTransform, ModelVisible pVisibility, PRCStyle style = null)
      {
         switch (pTessBase.Type)
         {
            case 172:   // PRC_TYPE_Tess_3D:
               m_oAnnotation3D.Stream3D.ContainsUncompressedTessellation = true;
               return BuildTess3DPartUncompressed(pTessBase as PRCTess3D, pPartName, pVisibility, style);
            case 173:   // PRC_TYPE_Tess_3D_Compressed:
               m_oAnnotation3D.Stream3D.ContainsCompressedTessellation = true;
               return BuildTess3DPartCompressed(pTessBase as PRCTess3DCompressed, pPartName, pParentTransform, pVisibility, style);
            case 175:   // PRC_TYPE_Tess_3D_Wire:
               m_oAnnotation3D.Stream3D.ContainsTessellationLines = true;
               return BuildTess3DPartWire(pTessBase as PRCTess3DWire, pPartName, pVisibility, style);
            case 176:   // PRC_TYPE_Tess_Markup:
               m_oAnnotation3D.Stream3D.ContainsMarkups = true;
               return BuildTess3DPartMarkup(pTessBase as PRCTessMarkup, pPartName, pParentTransform, pVisibility, style);
         }

         PDFUtil.Report.Msg("invalid tess3d type");

         return null;
      }

      /// <summary>
      /// Builds either a triangle mesh or a point cloud from an uncompressed tessellation. Along
      /// the way it writes a shader slot into each face tessellation's AttributeIndex, and the mesh
      /// builder reads those slots.
      /// </summary>
      APart3D BuildTess3DPartUncompressed(PRCTess3D pTess3D, string pPartName, ModelVisible pVisibility, Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCStyle parentStyle = null)
      {
         // Value comparison folds equal shaders into one slot. For example, faces styled A, B, A
         // get AttributeIndex 0, 1, 0 and the list [A, B].
         var style_dict = new Dictionary<Shader3D, int>(new Shader3D.ValueComparer());
         var styles = new List<Shader3D>();
         
         foreach (var tri in pTess3D.FaceTessellations)
         {
            PRCStyle style = null;
            // With no line attribute the parent style is used; with one, that style; with more,
            // only the first is used and a message is logged.
            if (tri.LineAttributeCount == 0)
            {
               style = parentStyle;
            }
            else if (tri.LineAttributeCount == 1)
            {
               style = pTess3D.FileStructure.GetStyle(tri.LineAttributes[0]);
            }
            else if (tri.LineAttributeCount > 0)
            {
               PDFUtil.Report.Msg("PRC Tess3D face with unique styles per triangle strip");

               style = pTess3D.FileStructure.GetStyle(tri.LineAttributes[0]);
            }
            // A null style, whether from an unstyled parent or from GetStyle, yields the default
            // shader, so every face gets a slot.
            var shader = style == null ? Shader3D.GetDefault() : BuildShader3D(style);

            int style_indexdict;
            if (style_dict.TryGetValue(shader, out style_indexdict))
            {
               tri.AttributeIndex = style_indexdict;
            }
            else
            {
               style_dict.Add(shader, styles.Count);

               tri.AttributeIndex = styles.Count;

               styles.Add(shader);
            }
         }
            
         // The counter is advanced on every call, even when no part results.
         var part_name = "tess3d" + (++m_iTess3DCount).ToString();

         // Faces take priority; bare coordinates are turned into points only when there are no
         // face tessellations.
         if (pTess3D.FaceTessellationCount > 0)
         {
            // The styles list is handed to the mesh builder and then to the part, so the slot
            // numbers written above stay valid.
            var mesh = m_oTess3DBuilder.BuildMesh(pTess3D, styles);

            if (mesh != null)
               return new Part3DMesh(m_oRenderer.Scene, part_name, mesh, pVisibility, styles);
         }
         else if (pTess3D.CoordinatesCount > 0)
         {
            var vertexes = new List<PositionColored>();

            int index = 0;
            // Coordinates are a flat array read three at a time as x, y, z. For example, six
            // values give two points.
            while (index < pTess3D.CoordinatesCount)
            {
               var position = new BBVector3(pTess3D.Coordinates[index++], pTess3D.Coordinates[index++], pTess3D.Coordinates[index++]);

               // Points are black unless a parent style supplies a color.
               var color = BBColor4.Black;
               if (parentStyle != null)
                  color = parentStyle.GetColor();

               vertexes.Add(new PositionColored(position, color));
            }

            return new Part3DPoint(m_oRenderer, part_name, vertexes.ToArray());
         }

         return null;
      }

      /// <summary>
      /// Builds a mesh part from a compressed tessellation using one shader from the given style.
      /// The default shader is used when the style is null.
      /// </summary>
      APart3D BuildTess3DPartCompressed(PRCTess3DCompressed pTessCompressed, string pParentName, BBMatrix44 pParentTransform, ModelVisible pVisibility, Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCStyle style = null)
      {
         var shaders = new List<Shader3D>() { BuildShader3D(style) };

         var pixie_mesh = (A3DMesh)null;
         // The mesh is cached per tessellation object. The bridge receives only the first caller's
         // shaders, while each later part gets a new list built from its own style.
         if (!m_oTessBaseMeshDict.TryGetValue(pTessCompressed, out pixie_mesh))
         {
            pixie_mesh = m_oRenderer.Factory.CreateMesh(new Tess3DCompressedMeshBridge(pTessCompressed, shaders), 1.0f);

            // A null mesh is not cached, so a later call for the same tessellation retries the
            // creation.
            if (pixie_mesh != null)
               m_oTessBaseMeshDict.Add(pTessCompressed, pixie_mesh);
         }

         var part_name = "tess3dCompressed" + (++m_iTess3DCount).ToString();
         if (pixie_mesh != null)
            return new Part3DMesh(m_oRenderer.Scene, part_name, pixie_mesh, pVisibility, shaders);

         return null;
      }

      /// <summary>
      /// Keeps the vertex position; the vertex's own color is kept only when no style is given,
      /// since a non-null style's color replaces it.
      /// </summary>
      PositionColored ConvertPositionColored(PositionColor pPositionColor, Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCStyle style)
      {
         var position = pPositionColor.Position;
         var color = pPositionColor.Color;
         if (style != null)
            color = style.GetColor();

         return new PositionColored(position, color);
      }

      /// <summary>
      /// Turns each line strip into separate segments stored as vertex pairs. A strip of n points
      /// gives n−1 segments; for example, 4 points give 6 vertices, and a strip with fewer than two
      /// points adds nothing.
      /// </summary>
      APart3D BuildTess3DPartWire(PRCTess3DWire pTessWire, string pParentName, ModelVisible pVisibility, Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCStyle style = null)
      {
         var vertexes = new List<PositionColored>();

         for (var c = 0; c < pTessWire.LineStrips.Count; c++)
         {
            for (var v = 1; v < pTessWire.LineStrips[c].Count; v++)
            {
               vertexes.Add(ConvertPositionColored(pTessWire.LineStrips[c][v - 1], style));
               vertexes.Add(ConvertPositionColored(pTessWire.LineStrips[c][v], style));
            }
         }

         // An empty vertex list gives null instead of an empty line part.
         if (vertexes.Any())
            return new Part3DLines(m_oRenderer, pParentName + "line", vertexes.ToArray(), ModelVisible.FrontAndBack, null);

         return null;
      }
      
      /// <summary>
      /// Markup tessellation is built entirely by TessMarkupBuilder, and the style argument is not
      /// passed on.
      /// </summary>
      APart3D BuildTess3DPartMarkup(PRCTessMarkup pTessMarkup, string pParentName, BBMatrix44 pParentTransform, ModelVisible pVisibility, Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCStyle style = null)
      {
         return TessMarkupBuilder.BuildTessMarkupPart(m_oRenderer, m_oAnnotation3D, pTessMarkup, pParentName, pParentTransform, pVisibility);
      }

      /// <summary>
      /// Converts a PRC style into a shader: a null style gives the default shader, a material
      /// style goes to the material overloads, and a plain color style gives a color shader.
      /// </summary>
      Shader3D BuildShader3D(Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCStyle pStyle)
      {
         if (pStyle == null)
            return Shader3D.GetDefault();

         Shader3D shader = null;

         if (pStyle.IsMaterial)
         {
            var material = pStyle.FileStructure.FileStructureGlobals.GlobalData.Materials[(int)pStyle.ColorIndex];
            
            // Transparency is stored as a byte and scaled to 0–1; for example, 128 gives about
            // 0.502. Without transparency, full opacity 1.0 is used.
            if (pStyle.HasTransparency)
               shader = BuildShader3D(material, pStyle.Transparency / 255.0f);
            else
               shader = BuildShader3D(material, 1.0f);
         }
         else
         {
            // For plain colors the color index is divided by 3 before indexing the global color
            // list; for example, ColorIndex 6 selects Colors[2].
            var color = pStyle.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)pStyle.ColorIndex / 3];
            
            if (pStyle.HasTransparency)
               shader = new Shader3D(color, null, pStyle.Transparency / 255.0f);
            else
               shader = new Shader3D(color, null);
         }

         return shader;
      }

      /// <summary>
      /// Dispatches on material type; any other type throws NotImplementedException carrying the
      /// material's text.
      /// </summary>
      Shader3D BuildShader3D(APRCMaterial pMaterial, float pTransparency = 1.0f)
      {
         if (pMaterial is PRCGenericMaterial)
            return this.BuildShader3D(pMaterial as PRCGenericMaterial, pTransparency);
         else if (pMaterial is PRCTextureApplication)
            return this.BuildShader3D(pMaterial as PRCTextureApplication, pTransparency);

         throw new NotImplementedException(pMaterial.ToString());
      }

      /// <summary>
      /// Fills all four material colors from the global color list, each looked up with index/3 as
      /// for plain color styles. The transparency value is passed as the first BBColor4 component
      /// of each.
      /// </summary>
      Shader3D BuildShader3D(PRCGenericMaterial pMaterial, float pTransparency = 1.0f)
      {
         var material = new Material3D();
         
         var color = pMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)pMaterial.AmbientIndex / 3];
         material.Ambient = new BBColor4(pTransparency, color.Red, color.Green, color.Blue);
         color = pMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)pMaterial.DiffuseIndex / 3];
         material.Diffuse = new BBColor4(pTransparency, color.Red, color.Green, color.Blue);
         color = pMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)pMaterial.EmissiveIndex / 3];
         material.Emissive = new BBColor4(pTransparency, color.Red, color.Green, color.Blue);
         color = pMaterial.FileStructure.FileStructureGlobals.GlobalData.Colors[(int)pMaterial.SpecularIndex / 3];
         material.Specular = new BBColor4(pTransparency, color.Red, color.Green, color.Blue);
         // Power is 128 minus the shininess; for example, a shininess of 28 gives 100.
         material.Power = 128.0f - (float)pMaterial.Shininess;

         return new Shader3D(material, null);
      }

      /// <summary>
      /// Builds the base generic material's shader and adds the texture definition as texture 0. A
      /// second texture in slot 1 is added when NextTextureIndex is not -1. Only that one link is
      /// followed.
      /// </summary>
      Shader3D BuildShader3D(PRCTextureApplication pTexture, float pTransparency = 1.0f)
      {
         // The base material is cast to PRCGenericMaterial, so any other material kind at
         // MaterialIndex throws InvalidCastException.
         var material = (PRCGenericMaterial)pTexture.FileStructure.FileStructureGlobals.GlobalData.Materials[pTexture.MaterialIndex];
         var new_material = this.BuildShader3D(material, pTransparency);

         var texture_def0 = pTexture.FileStructure.FileStructureGlobals.GlobalData.Textures[pTexture.TextureIndex];
         // The third argument is true only when the shader is partly transparent.
         new_material.AddTexture(0, BuildTexture(texture_def0), pTransparency < 1.0f, texture_def0);

         int texture_index = 1;
         var next_pTexture_index = pTexture.NextTextureIndex;
         if (next_pTexture_index != -1)
         {
            // The linked entry is looked up in the material list and cast to
            // PRCTextureApplication; only its TextureIndex is used.
            var next_texture = (PRCTextureApplication)pTexture.FileStructure.FileStructureGlobals.GlobalData.Materials[next_pTexture_index];
            var texture_def1 = pTexture.FileStructure.FileStructureGlobals.GlobalData.Textures[next_texture.TextureIndex];
            new_material.AddTexture(texture_index++, BuildTexture(texture_def1), pTransparency < 1.0f, texture_def1);
         }

         return new_material;
      }

      /// <summary>
      /// Returns the cached texture for a definition, or creates one from the picture's bytes and
      /// caches it.
      /// </summary>
      A3DTexture BuildTexture(PRCTextureDefinition pTextureDef)
      {
         A3DTexture pTexture;
         if (m_oTextureDict.TryGetValue(pTextureDef, out pTexture))
            return pTexture;

         // The picture points at an uncompressed file block in the header, and that block's bytes
         // are given to the renderer factory.
         var picture = pTextureDef.FileStructure.FileStructureGlobals.GlobalData.Pictures[pTextureDef.PictureIndex];
         var block = pTextureDef.FileStructure.FileStructureHeader.UncompressedFiles[picture.UncompressedFileIndex];

         pTexture = m_oRenderer.Factory.CreateTexture(block.BlockBytes);
         m_oTextureDict.Add(pTextureDef, pTexture);
         return pTexture;
      }

      /// <summary>
      /// Builds every annotation entity of the markup data and groups the resulting nodes under one
      /// "3D PMI" node at the parent transform. It returns null when no entity yields a node.
      /// </summary>
      SceneNode BuildMarkupDataPart(PRCMarkupData pMarkupData, ParentInfo parentInfo)
      {
         var children = new List<SceneNode>(pMarkupData.Markups.Count);

         for (int a = 0; a < pMarkupData.AnnotationEntities.Count; ++a)
         {
            // An exception from one annotation entity is swallowed without logging, and the
            // remaining entities are still built.
            try
            {
               var tempChildren = BuildAnnotationEntityPart(pMarkupData.AnnotationEntities[a], parentInfo);
               if (tempChildren != null)
                  children.AddRange(tempChildren);
            }
            catch (Exception)
            {
            }
         }

         if (children.Count <= 0)
            return null;

         var data_part = new SceneNode(m_oRenderer.Scene, "3D PMI", parentInfo.Transform);
         data_part.AddChildren(children);

         return data_part;
      }

      /// <summary>
      /// Dispatches on the numeric entity type; the as-casts rely on the type code matching the
      /// runtime class. Unknown codes are logged silently and give null.
      /// </summary>
      List<SceneNode> BuildAnnotationEntityPart(APRCAnnotationEntity pAnnEntity, ParentInfo parentInfo)
      {
         switch (pAnnEntity.Type)
         {
            case 504:   // annotation item
               return BuildAnnotationItemPart(pAnnEntity as PRCAnnotationItem, parentInfo);
            case 506:   // annotation reference
               return BuildAnnotationReferencePart(pAnnEntity as PRCAnnotationReference, parentInfo);
            case 505:   // annotation set
               return BuildAnnotationSetPart(pAnnEntity as PRCAnnotationSet, parentInfo);
         }

         Logging.MsgSilent("bad AnnotationEntity type");
         return null;
      }

      /// <summary>
      /// Resolves the item's referenced entity and builds a node only when that entity is a
      /// PRCMarkupMarkup; any other target gives null.
      /// </summary>
      List<SceneNode> BuildAnnotationItemPart(PRCAnnotationItem pAnnItem, ParentInfo parentInfo)
      {
         var itemEntity = pAnnItem.ItemId.GetEntity();
         if (itemEntity != null && itemEntity is PRCMarkupMarkup)
            return new List<SceneNode>() { BuildMarkupMarkupPart(itemEntity as PRCMarkupMarkup, parentInfo) };
         
         return null;
      }

      /// <summary>
      /// References are logged and contribute no nodes.
      /// </summary>
      List<SceneNode> BuildAnnotationReferencePart(PRCAnnotationReference pAnnReference, ParentInfo parentInfo)
      {
         PDFUtil.Report.Msg("AnnotationReference found");
         return null;
      }

      /// <summary>
      /// Builds each entity of the set through the dispatcher, so sets can nest, and flattens all
      /// their nodes into one list.
      /// </summary>
      List<SceneNode> BuildAnnotationSetPart(PRCAnnotationSet pAnnSet, ParentInfo parentInfo)
      {
         var parts = new List<SceneNode>((int)pAnnSet.EntityCount);

         for (int i = 0; i < pAnnSet.EntityCount; ++i)
         {
            var a = BuildAnnotationEntityPart(pAnnSet.Entities[i], parentInfo);
            if (a != null)
               parts.AddRange(a);
         }

         return parts;
      }

      /// <summary>
      /// Builds one node for a markup, with its tessellation as the node's part when TessIndex is
      /// not -1. Each leader becomes a child node.
      /// </summary>
      SceneNode BuildMarkupMarkupPart(PRCMarkupMarkup pMarkupMarkup, ParentInfo parentInfo)
      {
         var children = new List<SceneNode>(1 + (int)pMarkupMarkup.LeaderCount);

         var nodeTransform = parentInfo.Transform;
         var name = pMarkupMarkup.ContentPRCBaseWithGraphics.ContentPRCBase.Name;
         // A null markup name becomes an empty string in this concatenation, so the unique name
         // then starts with ".".
         var nodeUniqueName = name + "." + pMarkupMarkup.GetUniqueIdString() + parentInfo.ProductOccurrence.GetUniqueIdString();

         var nodeMarkup = new SceneNode(m_oRenderer.Scene, name, nodeUniqueName, nodeTransform);

         if (pMarkupMarkup.TessIndex != -1)
         {
            var tessMarkup = pMarkupMarkup.FileStructure.FileStructureTessellation.Tessellations[pMarkupMarkup.TessIndex];
            // No style is passed for markup tessellation.
            var partTessMarkup = BuildTess3DPart(tessMarkup, "Markup", nodeTransform, ModelVisible.FrontAndBack);
            nodeMarkup.SetPart(partTessMarkup);
         }

         for (int i = 0; i < (int)pMarkupMarkup.LeaderCount; i++)
         {
            // Leaders are resolved through references and cast with as, then built at the markup's
            // transform.
            var leader = pMarkupMarkup.Leaders[i].GetEntity() as PRCMarkupLeader;
            var part = BuildMarkupLeaderPart(leader, nodeTransform);

            // Each leader child gets the markup's unique name plus "Leader" and its loop index, so
            // leaders of one markup stay distinct.
            if (part != null)
               children.Add(part.CreateParentNode(name + "Leader", nodeUniqueName + "Leader" + i.ToString(), nodeTransform));
         }

         if (children.Count > 0)
            nodeMarkup.AddChildren(children);

         return nodeMarkup;
      }

      APart3D BuildMarkupLeaderPart(PRCMarkupLeader pMarkupLeader, BBMatrix44 pParentTransform)
      {
         var tess = pMarkupLeader.FileStructure.FileStructureTessellation.Tessellations[(int)pMarkupLeader.TessIndex];
         return BuildTess3DPart(tess, "leader", pParentTransform, ModelVisible.FrontAndBack);
      }

      /// <summary>
      /// Converts accumulated triangles into a position-normal mesh. Each distinct pair of position
      /// and normal becomes one output vertex, and every triangle keeps its style value. With no
      /// triangles it returns null.
      /// </summary>
      public A3DMesh BuildMeshFromMeshInfo(MeshInformation pMeshInfo)
      {
         if (pMeshInfo.Triangles.Count == 0)
            return null;

         // The number of positions is the multiplier in the pair key below.
         uint nPositions = (uint)pMeshInfo.Points.Count;
         uint numIndexes = 0;
         ulong normalPositionKey = 0;

         var normalPositionIndexDict = new Dictionary<ulong, uint>();

         // Output vertices are interleaved as position then normal, hence room for two vectors per
         // position.
         var outVertexes = new List<BBVector3>((int)(nPositions * 2));
         var outIndexes = new List<uint>();
         var outStyles = new List<uint>();

         for (int i = 0; i < pMeshInfo.Triangles.Count; ++i)
         {
            var face = pMeshInfo.Triangles[i];
            // TriangleAttributes is read in parallel with Triangles, so both lists must have the
            // same length.
            int style = pMeshInfo.TriangleAttributes[i];

            foreach (var vertex in face.Corners)
            {
               // The key is NormalIndex × nPositions + PositionIndex. For example, with 100
               // positions, normal 2 and position 5 give key 205. The key is unique while
               // PositionIndex stays below the position count.
               normalPositionKey = vertex.NormalIndex * nPositions + vertex.PositionIndex;

               // A first-seen pair takes the next index and appends its position and normal.
               // Repeated pairs reuse the earlier index, so corners that share both position and
               // normal are welded.
               if (!normalPositionIndexDict.ContainsKey(normalPositionKey))
               {
                  normalPositionIndexDict[normalPositionKey] = numIndexes++;
                  outVertexes.Add(pMeshInfo.Points[(int)vertex.PositionIndex]);
                  outVertexes.Add(pMeshInfo.Normals[(int)vertex.NormalIndex]);
               }

               outIndexes.Add(normalPositionIndexDict[normalPositionKey]);
            }
            // One style value per triangle, added after its corners, lines up with the triangle
            // order in outIndexes.
            outStyles.Add((uint)style);
         }

         normalPositionIndexDict.Clear();

         // The factory receives the interleaved vertices, the corner indexes and the per-triangle
         // styles.
         return m_oRenderer.Factory.CreateMeshPN(outVertexes, outIndexes.ToArray(), outStyles.ToArray());
      }

      /// <summary>
      /// Immutable bundle of the transform, style and owning product occurrence that flow down the
      /// recursion. The Change methods return modified copies, so sibling branches never see each
      /// other's changes.
      /// </summary>
      class ParentInfo
      {
         /// <summary>
         /// Defaults are the identity transform, no style and no occurrence, as used for each root.
         /// </summary>
         public readonly BBMatrix44 Transform = BBMatrix44.Identity;
         public readonly PRCStyle Style = null;
         public readonly PRCProductOccurrence ProductOccurrence = null;

         public ParentInfo()
         {
         }

         public ParentInfo(BBMatrix44 transform, PRCStyle style, PRCProductOccurrence po = null)
         {
            Transform = transform;
            Style = style;
            ProductOccurrence = po;
         }

         /// <summary>
         /// Each Change method copies the other two fields unchanged.
         /// </summary>
         public ParentInfo ChangeTransform(BBMatrix44 transform)
         {
            return new ParentInfo(transform, Style, ProductOccurrence);
         }

         public ParentInfo ChangeStyle(PRCStyle style)
         {
            return new ParentInfo(Transform, style, ProductOccurrence);
         }

         public ParentInfo ChangePO(PRCProductOccurrence po)
         {
            return new ParentInfo(Transform, Style, po);
         }
      }
   }
}
