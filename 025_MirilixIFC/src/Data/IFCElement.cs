using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An element is a component of the AEC project that represents a (potentially) assemblable part of the facility.
    /// </summary>
    public class IFCElement : IFCProduct
    {
        #region Protected
        /// <summary>
        /// The Tag of the IfcElement is the identifier at a particular object instance, used to communciate with the
        /// referencing source, like a bar code tag attached to a physical manifestation.The tag is a textual data type.
        /// For building elements it refers typically to the "Mark", for furnishing it refers to the "Tag" in common construction terminology.
        /// </summary>
        protected IFCIdentifier m_oTag;
        #endregion
        #region Properties
        public IFCIdentifier Tag { get { return m_oTag; } set { m_oTag = value; } }
        #endregion
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCElement(int index = -1) : base(index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCElement(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion

        /// <summary>
        /// This method fills in all the class members based on the input STP file line
        /// </summary>
        /// <param name="entityTokens"> This parameter is the STP file line.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // The tag is reset first so that a short or missing token list leaves it null.
            m_oTag = null;
            // The tag is the eighth attribute (index 7); fewer than eight tokens means no tag.
            if (entityTokens == null || entityTokens.Count < 8) { return; }
            string buffer = entityTokens[7].EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(buffer))
            {
                m_oTag = new IFCIdentifier(buffer);
            }
        }

        /// <summary>
        /// Searches every property set for a complex property named 'COLOR' that has exactly three
        /// sub-properties; if several match, the last one found wins, and null means none matched.
        /// </summary>
        public IFCColor GetColor()
        {
            IFCColor result = null;

            if (PropertySets == null || PropertySets.Count == 0 ) { return null; }

            foreach(IFCPropertySet ifcPropertySet in PropertySets)
            {
                if (ifcPropertySet == null) { continue; }
                if (ifcPropertySet.HasProperties == null) { continue; }

                foreach (IFCProperty ifcProperty in ifcPropertySet.HasProperties)
                {
                    if (ifcProperty == null) { continue; }

                    IFCComplexProperty complexProperty = ifcProperty as IFCComplexProperty;
                    if (complexProperty == null) { continue; }
                    // Names are compared with their STEP quotes included, so the stored value must
                    // be 'Color' with quotes, in any letter case.
                    if (complexProperty.Name.Value.ToUpper() != "'COLOR'") { continue; }

                    if (complexProperty.HasProperties == null || complexProperty.HasProperties.Count != 3) { continue; }

                    IFCPropertySingleValue r = complexProperty.HasProperties[0] as IFCPropertySingleValue;
                    IFCPropertySingleValue g = complexProperty.HasProperties[1] as IFCPropertySingleValue;
                    IFCPropertySingleValue b = complexProperty.HasProperties[2] as IFCPropertySingleValue;

                    // Skips a colour whose sub-properties have no value, leaving any earlier
                    // result in place.
                    if (r == null || g == null || b == null) { continue; }
                    if (r.NominalValue == null || g.NominalValue == null || b.NominalValue == null) { continue; }

                    result = new IFCColor();
                    // Each sub-property sets a channel by its own name rather than its position,
                    // so a channel whose name is not red, green or blue stays at its default.
                    SetColorValue(result, r);
                    SetColorValue(result, g);
                    SetColorValue(result, b);
                }
            }

            return result;
        }

        /// <summary>
        /// The channel is chosen by the quoted property name ('Red', 'Green' or 'Blue', in any
        /// case), and the value is read as an IFCInteger.
        /// </summary>
        protected void SetColorValue(IFCColor color,IFCPropertySingleValue p)
        {
            IFCInteger value = p.NominalValue as IFCInteger;
            if (value == null) { return; }
            if (p.Name.Value.ToUpper() == "'RED'")
            {
                color.Red = value.Value;
            }

            if (p.Name.Value.ToUpper() == "'GREEN'")
            {
                color.Green = value.Value;
            }

            if (p.Name.Value.ToUpper() == "'BLUE'")
            {
                color.Blue = value.Value;
            }
        }
    }
}
