/*
 * Parses a vertex whose location is given by a point, and later replaces a point reference with
 * the parsed point object. The static generator maps the current token to null, a reference
 * placeholder or a parsed object. For the parsed case, GenerateMembersFromEntityTokens reads the
 * inherited attributes through the base class and then the point. ResolveReferences depends on a
 * dictionary that already holds every parsed entity, keyed by reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    ///ENTITY IfcVertexPoint 
    ///SUBTYPE OF(IfcVertex);
    ///    VertexGeometry: IfcPoint;
    ///END_ENTITY;
    /// </summary>
    public class IfcVertexPoint : IfcVertex
    {
        public IfcVertexPoint(int index = -1)
            : base(index)
        {

        }

        public IfcVertexPoint(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        /// <summary>
        /// The location of the vertex
        /// </summary>
        /// <remarks>
        /// If written, it must be IfcPoint.
        /// </remarks>
        public IfcPoint VertexGeometry { get; set; }

        #region IfcBasicObjectImplement Members


        /// <summary>
        /// The base class consumes its attributes before VertexGeometry is read, so position
        /// reaches the point token only after the inherited ones.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The cast to IfcPoint accepts whatever the point generator returns, including null.
            this.VertexGeometry = (IfcPoint)IfcPoint.GenerateIfcPointFromEntityTokenList(entityTokens, ref position);
        }



        /// <summary>
        /// To create the IfcVertexPoint object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVertexPointFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional-value token is skipped and produces null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // A matching type name means an inline definition, whose attribute list is the next
            // token.
            if (typeString == "IFCVERTEXPOINT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcVertexPoint(new IFCObjectReference(referenceIndex));
                }
            }

            // When the token was neither typed nor a reference, this same token is read as the
            // attribute list; a non-list token gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;
            IfcVertexPoint obj = new IfcVertexPoint(index);
            position++;
            int count = 0;

            // The children are indexed from zero with their own counter, and the outer position
            // has already moved one step past the whole list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Only a placeholder point is resolved; a point parsed inline needs no lookup.
            if (this.VertexGeometry != null && this.VertexGeometry.IsReference())
            {
                referenceIndex = this.VertexGeometry.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.VertexGeometry.IsSelectType())
                    {
                        // The as-cast yields null if the stored object is not an IfcPoint.
                        this.VertexGeometry = objectDictionary[referenceIndex] as IfcPoint;
                    }
                    else
                    {
                        // For a select-type placeholder, a new IfcPoint indexed by the reference
                        // is resolved against the dictionary instead of taking the stored entry.
                        this.VertexGeometry = new IfcPoint(referenceIndex);
                        this.VertexGeometry.ResolveReferences(objectDictionary);

                    }

                }
                else
                {
                    // An unknown reference index leaves VertexGeometry null rather than a
                    // placeholder.
                    this.VertexGeometry = null;
                }
            }
        }

        #endregion
    }
}
