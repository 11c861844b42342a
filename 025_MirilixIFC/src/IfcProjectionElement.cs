using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Projection element entity. It declares no fields, and all of its members come from the
    /// feature element addition base.
    /// </summary>
    public class IfcProjectionElement : IfcFeatureElementAddition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectionElement"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProjectionElement(int index = -1) : base(index)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectionElement"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProjectionElement(IFCObjectReference objectReference) : base(objectReference)
        { 
        }

        /// <summary>
        /// Delegates entirely to the base, which reads the inherited members and moves the cursor
        /// past them.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        /// <summary>
        /// Returns null for a null list, a list past its end, '$', or a token that is neither the
        /// type name nor a reference. A reference yields a placeholder holding only the index.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectionElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // simple exit/error conditions  
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // sanity check, make sure the next object is not a simple optional
            if (entityTokens[position].IsOptional())
            {
                position++; // advance one token when token is '$"
                return null;
            }
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(firstToken);
            if (entityName == "IFCPROJECTIONELEMENT") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                position++; // skip past the type 
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++; // skip past the reference
                    return new IfcProjectionElement(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
            }
            // A list token must follow the type name, otherwise there is no member list to read
            // and the result is null.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null; // don't start reading from a non-starting null point. This implies that we've gone past the boundaries of the current object construct
            }
            IfcProjectionElement ifcProjectionElement = new IfcProjectionElement(index);
            position++; // skip past the head of the enumeration here
            int indirectPosition = 0;
            // Children are read from index zero, independent of the outer cursor, which moves past
            // the list only once.
            ifcProjectionElement.GenerateMembersFromEntityTokens(tokenList.Children, ref indirectPosition); // now recalculate what happens inside the token boundaries
            return ifcProjectionElement;
        }
        /// <summary>
        /// Resolution is inherited. The null guard keeps the base from seeing a missing dictionary.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }
    } // end IfcProjectionElement
}
