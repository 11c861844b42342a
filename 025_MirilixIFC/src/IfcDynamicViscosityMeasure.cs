using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using System;
using System.Xml;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The measure IfcDynamicViscosityMeasure.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcDynamicViscosityMeasure.
    /// </remarks>
    public class IfcDynamicViscosityMeasure : IFCBasicObject {
        /// <summary>
        /// The value of the IfcDynamicViscosityMeasure.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// IfcDynamicViscosityMeasure constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcDynamicViscosityMeasure instance.</param>
        /// <since>Revit2016</since>
        public IfcDynamicViscosityMeasure(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcDynamicViscosityMeasure(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Generates member variables for this IfcDynamicViscosityMeasure using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double reads the value token and advances position past it.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Generates the IfcDynamicViscosityMeasure object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcDynamicViscosityMeasure instance.</param>
        /// <returns>The IfcDynamicViscosityMeasure object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcDynamicViscosityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list or a position past the end yields null with position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }

            // An optional token is skipped and reported as an absent measure.
            if (entityTokens[position].IsOptional()) {
                position++;
                return null;
            }

            IfcDynamicViscosityMeasure retObj = new IfcDynamicViscosityMeasure(index);

            //check this entity token is a ifc object or reference
            String buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // A typed form such as IFCDYNAMICVISCOSITYMEASURE(0.5) has a type-name token followed
            // by an argument list.
            if (typeString == "IFCDYNAMICVISCOSITYMEASURE") {
                //handle the entity token is actually a ifc object
                position++;
                IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
                if (args == null) {
                    // When no argument list follows, position already sits one past the type name.
                    return null;
                }
                int position2 = 0;
                // The argument list is read from its own index 0, leaving the outer position
                // alone.
                retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);
                // Moves past the argument list so the caller continues after the typed value.
                position++;
            }
            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                // A record reference gives a placeholder, whose Value stays 0 until it is
                // resolved.
                if (referenceIndex >= 0) {
                    position++;
                    return new IfcDynamicViscosityMeasure(new IFCObjectReference(referenceIndex));
                }
               
                // Otherwise the token is read in place as a plain number.
                retObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return retObj;
        }

        /// <summary>
        /// Gets the string value of this object.
        /// </summary>
        /// <returns>The string value.</returns>
        /// <since>Revit2016</since>
        public override string GetValueString() {
            // XmlConvert writes invariant-culture text, so 0.5 always comes out as "0.5" and never
            // with a comma as the decimal separator.
            return XmlConvert.ToString(Value);
        }
    }
}
