/*
 * Parses a loop defined by a single vertex and later resolves that vertex reference. The static
 * generator turns the token at position into null, a reference placeholder, or a fully parsed
 * object whose members come from its attribute list. ResolveReferences must run once the
 * dictionary of parsed entities is complete; it replaces a placeholder LoopVertex with the stored
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    ///ENTITY IfcVertexLoop 
    ///SUBTYPE OF(IfcLoop);
    ///    LoopVertex : IfcVertex;  
    ///END_ENTITY;
    /// </summary>
    public class IfcVertexLoop : IfcLoop
    {
        public IfcVertexLoop(int index = -1)
            : base(index)
        {

        }

        public IfcVertexLoop(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        public IfcVertex LoopVertex { get; set; }

        #region IfcBasicImplement Members


        /// <summary>
        /// Inherited attributes come first through the base call. The vertex is then read from
        /// wherever the base left position, so the order of these two calls follows the attribute
        /// order in the token list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // position is passed by reference, so the vertex generator moves it along for any
            // later reads.
            this.LoopVertex = (IfcVertex)IfcVertex.GenerateIfcVertexFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// To create the IfcVertexLoop object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVertexLoopFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // Only a token whose type name matches this entity is treated as the header of an
            // inline definition.
            if (typeString == "IFCVERTEXLOOP")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // The placeholder carries only the reference index and no attributes.
                    return new IfcVertexLoop(new IFCObjectReference(referenceIndex));
                }
            }

            // When the token was neither typed nor a reference, this same token is read as the
            // attribute list; a non-list gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;
            IfcVertexLoop obj = new IfcVertexLoop(index);
            position++;
            int count = 0;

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

            // Only a placeholder vertex is looked up; a vertex parsed inline is left as it is.
            if (this.LoopVertex != null && this.LoopVertex.IsReference())
            {
                referenceIndex = this.LoopVertex.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.LoopVertex.IsSelectType())
                    {
                        this.LoopVertex = objectDictionary[referenceIndex] as IfcVertex;
                    }
                    else
                    {
                        // For a select-type placeholder, a fresh IfcVertex with the reference
                        // index as its index is resolved against the dictionary instead of using
                        // the stored object.
                        this.LoopVertex = new IfcVertex(referenceIndex);
                        this.LoopVertex.ResolveReferences(objectDictionary);

                    }

                }
                else
                {
                    // An index not found in the dictionary clears the vertex rather than leaving
                    // the placeholder in place.
                    this.LoopVertex = null;
                }
            }
        }

        #endregion
    }
}
