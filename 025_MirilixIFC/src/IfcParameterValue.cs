using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    // NOTE: Any type which ends with "List" is a custom type which just defines a specialized collection.

    /// <summary>
    /// Auto-generated code from <see cref="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2/TC1/HTML/link/ifcparametervalue.htm">IfcParameterValue</see>
    /// </summary>
    public class IfcParameterValue : IFCBasicObject
    {
        #region Attributes

        public double Value { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for C++ wrapper.
        /// </summary>
        /// <param name="index">Index within the list.</param>
        public IfcParameterValue(Int32 index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor to generate reference.
        /// </summary>
        /// <param name="objectReference">Object reference.</param>
        public IfcParameterValue(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Functions
        /// <summary>
        /// Reads this type's fields after the base ones, so the base must consume exactly its own
        /// tokens first. Here that is one token, converted to a double, and position moves past it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            // A null list leaves the object unchanged and position unmoved.
            if (null == entityTokens) return;
            // Call base
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Continue for current class
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Helper method to generate a IfcParameterValue object from a string.
        /// Note that this method is also used in the more generic "unconnected" objects.
        /// </summary>
        /// <param name="entityTokens">List<IFCEntityToken int positional parameters>.</param>
        /// <param name="position">Reference for position within entityTokens list.</param>
        /// <returns>IfcParameterValue object.</returns>
        public static IFCBasicObject GenerateIfcParameterValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, int index = -1)
        {
            // Null input or a position past the end returns null without moving position.
            if (null == entityTokens) return null;
            if (position >= entityTokens.Count) return null;
            // An optional-absent token is consumed, so the caller's next field reads the following
            // token.
            if (entityTokens[position].IsOptional())
            {
                position++; // Optional value is not existing.
                return null;
            }
            // Created before the branch so that both the typed-sublist path and the direct-read
            // path fill the same instance.
            IfcParameterValue ifcParameterValue = new IfcParameterValue(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // A typed value is the type name token followed by a sublist. The sublist is read with
            // its own position starting at 0, so only one outer step is taken for it.
            if (entityType == "IFCPARAMETERVALUE")
            {
                position++;
                // The data is bend in an separate EntityTokenList
                IFCEntityTokenList sublist = entityTokens[position] as IFCEntityTokenList;
                // Position has already advanced past the type token when this returns null.
                if (null == sublist) return null;
                Int32 positionRef = 0;
                ifcParameterValue.GenerateMembersFromEntityTokens(sublist.Children, ref positionRef);
                position++;
            }
            else
            {
                // Check if reference is existing.
                Int32 referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative index marks a reference token. It yields an empty placeholder
                // that ResolveReferences replaces later.
                if (0 <= referenceIndex)
                {
                    position++;
                    return new IfcParameterValue(new IFCObjectReference(referenceIndex));
                }
                // Directly read data.
                ifcParameterValue.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcParameterValue;
        }

        #region IfcExport Overrides Section

        /// <summary>
        /// XmlConvert writes the double culture-invariantly, for example 0.5 as "0.5" and not
        /// "0,5".
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }

        #endregion

        #endregion
    }


}
