using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// Composite curve read from IFC2DCOMPOSITECURVE definitions.
    /// </summary>
    public class Ifc2DCompositeCurve : IfcCompositeCurve
    {
        #region Constructors

        /// <summary>
        /// The default index of -1 marks an object that was not read from a numbered definition.
        /// </summary>
        public Ifc2DCompositeCurve(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that holds only a reference number until ResolveReferences
        /// replaces it.
        /// </summary>
        public Ifc2DCompositeCurve(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion  // End of Constructors

        /// <summary>
        /// This function needs to be overriden by the derived class that has valid functions
        /// for generating its member values from the passed in the entityTokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every member at its default.
            if (null == entityTokens)
            {
                return;
            }

            // Invoke function on base class first
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
       }

        /// <summary>
        /// This function takes the list of IFCEntityTokens and start from the position of the list
        /// to generate an IFCObject of this class type and proper properties' value initialized from 
        /// entityTokens.  The new position is updated to the position of the list where no
        /// properties are initialize by this function.
        /// </summary>
        public static IFCBasicObject GenerateIfc2DCompositeCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is nothing left to read.
            if (null == entityTokens || (position >= entityTokens.Count))
            {
                return null;
            }

            // Check if this is identified as an optional property
            if (entityTokens[position].IsOptional())
            {
                // An optional-value token is skipped so the next property starts at the following
                // token.
                ++position;
                return null;
            }

            // At this point, the position of the list should point to one of the following two cases:
            //      a. The name of this type.  i.e.  IfcAbsorbedDoseMeasure(1.0),    OR
            //      b. An element that is of a type (called Selection types) that has this type
            // as its base type.  i.e.  #10=IfcAbsorbedDoseMeasure(1.0) 
            // For case b, the SelectionType name replaces the name of this class.  In this
            // case, the next child of EntityTokenList should be of this class, and is still
            // identified by the name of this class

            // Get the first child at position from the passed in the list
            string token1 = entityTokens[position].EntityTokenBuffer;

            string typestring = IFCDataTransformation.GetType(token1);

            // The name token is skipped here; the list after it holds the members.
            if (typestring == "IFC2DCOMPOSITECURVE")
            {
                // Continue by going through the list with processing the children of the list as properties
                // of this class.
                ++position;
            }
            else
            {
                // See if the current token def is a Reference type first
                // This should include NULL value, since a null value is one of those defined a reference to null
                // type.
                int reference_index = IFCDataTransformation.GetReferenceIndex(token1);
                // A token carrying "#n" becomes a placeholder for entity n; only that one token is
                // consumed.
                if (reference_index >= 0)
                {
                    ++position;
                    return new Ifc2DCompositeCurve(new IFCObjectReference(reference_index));
                }
            }

            // Make sure we can track the same list object now
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            // Neither a name, a reference nor a list gives null; position may already sit past the
            // name token.
            if (null == list)
            {
                return null;
            }

            // If we used the typestring as the name, then we need to process the list in full.
            // If the name of the definition is the same as the name of this class, then we process the
            // inside list in full within this function.
            Ifc2DCompositeCurve handler = new Ifc2DCompositeCurve(index);
            // Only the whole list counts as one token in the outer sequence, so the caller's
            // position moves by one.
            ++position; 
            // The list's children are read with their own counter starting at 0, separate from the
            // outer position.
            int newpos = 0;
            handler.GenerateMembersFromEntityTokens(list.Children, ref newpos);

            return handler;
        }


        /// <summary>
        /// Find any references with this IFCObject's properties.
        /// Replace properties that are references with refererred objects
        /// from the dictionary
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // With no dictionary, references stay unresolved.
            if (null == objectDictionary)
            {
                return;
            }

            // Invoke function on base first
            base.ResolveReferences(objectDictionary);

        }

    }   // End of Ifc2DCompositeCurve class
}   // End of Mirilix namespace
