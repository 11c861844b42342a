using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The entity IfcDuctSilencerType.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcDuctSilencerType.
    /// </remarks>
    public class IfcDuctSilencerType : IfcFlowTreatmentDeviceType {
        /// <summary>
        /// IfcDuctSilencerType constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcDuctSilencerType instance.</param>
        /// <since>Revit2016</since>
        public IfcDuctSilencerType(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcDuctSilencerType(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The member variable named PredefinedType.
        /// </summary>
        /// <since>Revit2016</since>
        public IfcDuctSilencerTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Generates member variables for this IfcDuctSilencerType using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // The inherited attributes come before PredefinedType in the argument list, so the
            // base must read first to leave position on the right token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // May be null when the attribute is optional, or a reference placeholder that
            // ResolveReferences replaces later.
            PredefinedType = IfcDuctSilencerTypeEnum.GenerateIfcDuctSilencerTypeEnumFromEntityTokenList(entityTokens, ref position, -1) as IfcDuctSilencerTypeEnum;
        }

        /// <summary>
        /// Generates the IfcDuctSilencerType object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcDuctSilencerType instance.</param>
        /// <returns>The IfcDuctSilencerType object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcDuctSilencerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list or a position past the end yields null and leaves position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }

            // An optional attribute is consumed and reported as null.
            if (entityTokens[position].IsOptional()) {
                position++;
                return null;
            }

            //check this entity token is a ifc object or reference
            String buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // When the type name matches, only the name token is consumed here; the argument list
            // after it is read below.
            if (typeString == "IFCDUCTSILENCERTYPE") {
                //handle the entity token is actually a ifc object
                position++;
            }
            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0) {
                    position++;
                    // A record reference gives a placeholder that ResolveReferences swaps for the
                    // real object.
                    return new IfcDuctSilencerType(new IFCObjectReference(referenceIndex));
                }
            }

            // A token that is neither the type name nor a reference must itself be the argument
            // list; if it is not, null is returned.
            IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
            if (args == null) {
                return null;
            }

            IfcDuctSilencerType retObj = new IfcDuctSilencerType(index);
            position++;
            int position2 = 0;
            // Members are read from the argument list's children starting at 0, independent of the
            // outer position.
            retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);

            return retObj;
        }

        /// <summary>
        /// Method to resolve all references to other objects for this IfcDuctSilencerType.
        /// </summary>
        /// <param name="objectDictionary">A dictionary containing all the objects in a IFC file, with key being the index, and value being the IFCBasicObject.</param>
        /// <since>Revit2016</since>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)  {
            if (objectDictionary == null) {
                return;
            }

            // References held by the base are resolved before this type's own.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
 
            // Only placeholders are replaced; a value read inline is left as it is.
            if (PredefinedType != null && PredefinedType.IsReference()) {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex)) {
                    if (!PredefinedType.IsSelectType()) {
                        // The as cast yields null if the referenced record is of another type.
                        PredefinedType = objectDictionary[referenceIndex] as IfcDuctSilencerTypeEnum;
                    }
                    else {
                        // For select types a new instance is built from the index and resolved in
                        // turn instead of taking the dictionary entry.
                        PredefinedType = new IfcDuctSilencerTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // A dangling reference is dropped to null rather than kept as an unresolved
                    // placeholder.
                    PredefinedType = null;
                }
            }
        }
    }
}
