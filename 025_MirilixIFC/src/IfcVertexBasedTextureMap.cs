/*
 * Reads a vertex-based texture map from the tokenized IFC data and later swaps its placeholder
 * references for the parsed objects. The static generator decides whether the token at position is
 * an optional marker, a reference, or an inline attribute list. Only the inline list builds a full
 * object, whose members GenerateMembersFromEntityTokens fills from the list's children.
 * ResolveReferences must run after every entity has been parsed into the dictionary: it looks up
 * each reference index there and writes the found object into the same list slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    ///ENTITY IfcVertexBasedTextureMap 
    ///ABSTRACT SUPERTYPE OF(ONEOF(IfcTextureMap, IfcIndexedTextureMap))
    ///SUBTYPE OF(IfcGeometricRepresentationItem);
    ///  TextureVertices: LIST[1: ?] OF IfcTextureVertex;
    ///  TexturePoints: LIST[1: ?] OF IfcCartesianPoint;
    ///END_ENTITY;
    /// </summary>
    public class IfcVertexBasedTextureMap : IFCBasicObject
    {
        public IfcVertexBasedTextureMap(int index = -1)
            : base(index)
        {

        }

        public IfcVertexBasedTextureMap(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        /// <summary>
        ///The list of vertices in the UV space used for referencing
        ///the model surface. 
        /// </summary>
        public List<IfcTextureVertex> TextureVertices { get; set; }
        /// <summary>
        ///The list of points in UV space from which the model uses. 
        /// </summary>
        public List<IfcCartesianPoint> TexturePoints { get; set; }

        #region IfcBasicImplement Members


        /// <summary>
        /// Reads the inherited attributes first through the base call, which advances position,
        /// then two list tokens in order: texture vertices, then texture points. When tokens are
        /// present, each list property gets a new list even if its token is not a list, so after
        /// parsing it is empty rather than null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            IFCEntityTokenList entityTokenList = null;
            int count = 0, i = 0, j = 0;

            this.TextureVertices = new List<IfcTextureVertex>();
            // The postfix increment moves past this token whether or not it is a list, so the
            // texture points are always read from the next slot.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                count = 0; j = 0;
                // count is the child index that each generator advances through its ref argument.
                // j caps the number of passes at the child count, so a generator that returns
                // without advancing cannot loop forever. With three children that each take one
                // token, count goes 0, 1, 2, 3 and the loop ends after three items.
                for (i = entityTokenList.Children.Count(); j++ < i && (count < i); )
                {
                    // Whatever the generator returns, null included, is added, so entries stay
                    // aligned with the children they came from.
                    IfcTextureVertex objTextureVertex = (IfcTextureVertex)IfcTextureVertex.GenerateIfcTextureVertexFromEntityTokenList(entityTokenList.Children, ref count);
                    this.TextureVertices.Add(objTextureVertex);
                }
            }
            this.TexturePoints = new List<IfcCartesianPoint>();
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                count = 0; j = 0;
                for (i = entityTokenList.Children.Count(); j++ < i && (count < i); )
                {
                    IfcCartesianPoint objTexturePoint = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokenList.Children, ref count);
                    this.TexturePoints.Add(objTexturePoint);
                }
            }
        }

        /// <summary>
        /// To create the IfcVertexBasedTextureMap object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVertexBasedTextureMapFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is no token left to read.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional-value token is consumed and yields null, so the caller's next attribute
            // starts at the following token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // A typed entity token is skipped so that position lands on its attribute list.
            if (typeString == "IFCVERTEXBASEDTEXTUREMAP")
            {
                position++;
            }
            else
            {
                // A token without the matching type name but with a non-negative reference index
                // becomes a placeholder that holds only that index; no attributes are read.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcVertexBasedTextureMap(new IFCObjectReference(referenceIndex));
                }
            }

            // Reached for a typed token, or for a token that is neither typed nor a reference; in
            // the second case the current token itself is taken as the attribute list. A non-list
            // token gives null without moving position past it.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;
            IfcVertexBasedTextureMap obj = new IfcVertexBasedTextureMap(index);
            position++;
            int count = 0;

            // Children are indexed from zero within their own list, so the outer position moves by
            // one for the whole list, however many attributes it holds.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
            return obj;
        }

        /// <summary>
        /// Calls the base first so inherited references are resolved, then walks both lists and
        /// looks up only placeholder entries.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (TextureVertices != null)
            {
                for (int i = TextureVertices.Count, j = 0; j < i; j++)
                {
                    if (TextureVertices[j] != null && TextureVertices[j].IsReference())
                    {
                        referenceIndex = TextureVertices[j].ObjectReference.ReferenceIndex;
                        IfcTextureVertex texturevertex = null;
                        // A reference index missing from the dictionary leaves texturevertex null,
                        // so that slot becomes null rather than keeping the placeholder.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!TextureVertices[j].IsSelectType())
                            {
                                texturevertex = objectDictionary[referenceIndex] as IfcTextureVertex;
                            }
                            else
                            {
                                // For a select-type placeholder, a new object is built with the
                                // reference index as its own index and resolved against the
                                // dictionary, instead of taking the stored object.
                                texturevertex = new IfcTextureVertex(referenceIndex);
                                texturevertex.ResolveReferences(objectDictionary);

                            }

                        }
                        // RemoveAt followed by Insert at the same j replaces the slot in place.
                        // The list length and the order of the other entries do not change, so the
                        // loop bound i stays valid.
                        TextureVertices.RemoveAt(j);
                        TextureVertices.Insert(j, texturevertex);
                    }
                }
            }
            if (TexturePoints != null)
            {
                for (int i = TexturePoints.Count, j = 0; j < i; j++)
                {
                    if (TexturePoints[j] != null && TexturePoints[j].IsReference())
                    {
                        referenceIndex = TexturePoints[j].ObjectReference.ReferenceIndex;
                        IfcCartesianPoint cartesianpoint = null;
                        // Same lookup as for the vertices: a found point is swapped in and an
                        // unknown index leaves a null entry in TexturePoints.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!TexturePoints[j].IsSelectType())
                            {
                                cartesianpoint = objectDictionary[referenceIndex] as IfcCartesianPoint;
                            }
                            else
                            {
                                cartesianpoint = new IfcCartesianPoint(referenceIndex);
                                cartesianpoint.ResolveReferences(objectDictionary);

                            }

                        }
                        TexturePoints.RemoveAt(j);
                        TexturePoints.Insert(j, cartesianpoint);
                    }
                }
            }
        }

        #endregion
    }
}
