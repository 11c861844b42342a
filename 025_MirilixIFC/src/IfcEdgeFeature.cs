using Mirilix.IFC.Base;
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The entity IfcEdgeFeature.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcEdgeFeature.
    /// </remarks>
    public class IfcEdgeFeature : IfcFeatureElementSubtraction {
        /// <summary>
        /// IfcEdgeFeature constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcEdgeFeature instance.</param>
        /// <since>Revit2016</since>
        public IfcEdgeFeature(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcEdgeFeature(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The member variable named FeatureLength.
        /// </summary>
        /// <since>Revit2016</since>
        public IfcPositiveLengthMeasure FeatureLength { get; set; }

        /// <summary>
        /// Generates member variables for this IfcEdgeFeature using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // Inherited feature attributes come first in token order, so the base reads before
            // FeatureLength.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // May be null for an optional attribute, or a placeholder that ResolveReferences
            // replaces.
            FeatureLength = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1) as IfcPositiveLengthMeasure;
        }

        /// <summary>
        /// Generates the IfcEdgeFeature object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcEdgeFeature instance.</param>
        /// <returns>The IfcEdgeFeature object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcEdgeFeatureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list or a position past the end yields null with position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }

            // An optional token is consumed and null returned.
            if (entityTokens[position].IsOptional()) {
                position++;
                return null;
            }

            //check this entity token is a ifc object or reference
            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // A matching type name consumes only the name token; the argument list is read below.
            if (typeString == "IFCEDGEFEATURE") {
                //handle the entity token is actually a ifc object
                position++;
            }

            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0) {
                    position++;
                    // A record reference gives a placeholder that is resolved later.
                    return new IfcEdgeFeature(new IFCObjectReference(referenceIndex));
                }
            }

            // Anything else must be the argument list; otherwise null is returned.
            IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
            if (args == null) {
                return null;
            }

            IfcEdgeFeature retObj = new IfcEdgeFeature(index);
            position++;
            int position2 = 0;
            // Children are read with a local index, so the outer position is unaffected.
            retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);

            return retObj;
        }

        /// <summary>
        /// Method to resolve all references to other objects for this IfcEdgeFeature.
        /// </summary>
        /// <param name="objectDictionary">A dictionary containing all the objects in a IFC file, with key being the index, and value being the IFCBasicObject.</param>
        /// <since>Revit2016</since>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) {
                return;
            }

            // Inherited references are resolved before FeatureLength.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
 
            // Only a placeholder length is looked up; an inline value stays as read.
            if (FeatureLength != null && FeatureLength.IsReference()) {
                referenceIndex = FeatureLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex)) {
                    if (!FeatureLength.IsSelectType()) {
                        FeatureLength = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else {
                        FeatureLength = new IfcPositiveLengthMeasure(referenceIndex);
                        FeatureLength.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // A dangling reference leaves FeatureLength null.
                    FeatureLength = null;
                }
            }
        }
    }
}
