using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// Measure value wrapping a single double read from the token stream.
    /// </summary>
    public class IfcAccelerationMeasure : IFCBasicObject
    {
        #region Properties

        public double Value { get; set; }

        #endregion  // End of Properties

        #region Constructors

        /// <summary>
        /// The default index of -1 marks an object that was not read from a numbered definition.
        /// </summary>
        public IfcAccelerationMeasure(int index = -1)
            :base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that holds only a reference number until references are resolved.
        /// </summary>
        public IfcAccelerationMeasure(IFCObjectReference objectReference)
            :base(objectReference)
        {
        }

        #endregion  // End of Constructors

        /// <summary>
        /// This function needs to be overriden by the derived class that has valid functions
        /// for generating its member values from the passed in the entityTokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves Value at 0.
            if (null == entityTokens)
            {
                return;
            }

            // Invoke function on base class first
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Initialize this class' members

            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);        }

        /// <summary>
        /// This function takes the list of IFCEntityTokens and start from the position of the list
        /// to generate an IFCObject of this class type and proper properties' value initialized from 
        /// entityTokens.  The new position is updated to the position of the list where no
        /// properties are initialize by this function.
        /// </summary>
        public static IFCBasicObject GenerateIfcAccelerationMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when there is nothing left to read.
            if (null == entityTokens || (position >= entityTokens.Count))
            {
                return null;
            }

            // Check if this is identified as an optional property
            if (entityTokens[position].IsOptional())
            {
                // An optional-value token is skipped so the caller's next property lines up.
                ++position;
                return null;
            }

            // Create a handler for this item
            // Default constructor
            IfcAccelerationMeasure handler = new IfcAccelerationMeasure(index);

            // At this point, the position of the list should point to one of the following two cases:
            //      a. The name of this type.  i.e.  IfcAccelerationMeasure(1.0),    OR
            //      b. An element that is of a type (called Selection types) that has this type
            // as its base type.  i.e.  #10=IfcAccelerationMeasure(1.0) 
            // For case b, the SelectionType name replaces the name of this class.  In this
            // case, the next child of EntityTokenList should be of this class, and is still
            // identified by the name of this class

            // Get the first child at position from the passed in the list
            string token1 = entityTokens[position].EntityTokenBuffer;

            string typestring = IFCDataTransformation.GetType(token1);

            if (typestring == "IFCACCELERATIONMEASURE")
            {
                // Moves past the type name to the list holding the value.
                ++position;

                // The current token def should be in the form of a EntityTokenList
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                // A name with no list after it gives null, with position already moved past the
                // name.
                if (null == list)
                {
                    return null;
                }

                // Continue by going through the list with processing the children of the list as properties
                // of this class, since case a indicates that of this class.
                int newpos = 0;
                handler.GenerateMembersFromEntityTokens(list.Children, ref newpos);
                // The whole list counts as one token in the outer sequence.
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
                    return new IfcAccelerationMeasure(new IFCObjectReference(reference_index));
                }

                // This is Case b above.  At its point the passed in entityTokens
                // already point to the inline defintion of this class (after getting SelectionType) 
                // since it did not use an explicit name
                handler.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return handler;
        }


        public override string GetValueString()
        {
            // XmlConvert writes the double without culture formatting, so 2.5 is always "2.5".
            return System.Xml.XmlConvert.ToString(this.Value);
        }   // End of GetValueString
    }   // End of IfcAccelerationMeasure class
}   // End of Mirilix namespace
