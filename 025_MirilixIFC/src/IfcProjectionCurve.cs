using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Projection curve entity. It adds no members, so parsing and resolution fall entirely to the
    /// annotation curve occurrence base.
    /// </summary>
    public class IfcProjectionCurve : IfcAnnotationCurveOccurrence
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectionCurve"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProjectionCurve(int index = -1) : base(index)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectionCurve"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProjectionCurve(IFCObjectReference objectReference) : base(objectReference)
        { 
        }

        /// <summary>
        /// There are no members of its own. The base reads every field from the shared cursor.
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
        /// Returns null for a null list, an exhausted list, '$', or an unrecognised token. A bare
        /// reference returns an index-only placeholder for later resolution.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectionCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (entityName == "IFCPROJECTIONCURVE") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                position++; // skip past the type 
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++; // skip past the reference
                    return new IfcProjectionCurve(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                // The object is created only after a bracketed member list has been found, so
                // malformed input yields null rather than a half-filled curve.
                return null; // don't start reading from a non-starting null point. This implies that we've gone past the boundaries of the current object construct
            }
            IfcProjectionCurve ifcProjectionCurve = new IfcProjectionCurve(index);
            position++; // skip past the head of the enumeration here
            int indirectPosition = 0;
            // The members are parsed from the children with a fresh cursor. The outer position has
            // already moved past the whole list.
            ifcProjectionCurve.GenerateMembersFromEntityTokens(tokenList.Children, ref indirectPosition); // now recalculate what happens inside the token boundaries
            return ifcProjectionCurve;
        }
        /// <summary>
        /// Only inherited members hold references. This override just guards against a null
        /// dictionary before delegating to the base.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }
    } // end IfcProjectionCurve
}
