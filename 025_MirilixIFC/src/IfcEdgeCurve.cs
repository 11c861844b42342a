using Mirilix.IFC.Base;
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The entity IfcEdgeCurve.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcEdgeCurve.
    /// </remarks>
    public class IfcEdgeCurve : IfcEdge {
        /// <summary>
        /// IfcEdgeCurve constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcEdgeCurve instance.</param>
        /// <since>Revit2016</since>
        public IfcEdgeCurve(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcEdgeCurve(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The member variable named EdgeGeometry.
        /// </summary>
        /// <since>Revit2016</since>
        public IfcCurve EdgeGeometry { get; set; }

        /// <summary>
        /// The member variable named SameSense.
        /// </summary>
        /// <since>Revit2016</since>
        public bool SameSense { get; set; }

        /// <summary>
        /// Generates member variables for this IfcEdgeCurve using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // The base edge reads EdgeStart and EdgeEnd first, so position then points at the
            // curve attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The curve is read before SameSense because that is the argument order; swapping them
            // would misalign every later token.
            EdgeGeometry = IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position, -1) as IfcCurve;
            // Convert2Bool consumes the flag token and advances position.
            SameSense = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        /// <summary>
        /// Generates the IfcEdgeCurve object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcEdgeCurve instance.</param>
        /// <returns>The IfcEdgeCurve object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcEdgeCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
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
            if (typeString == "IFCEDGECURVE") {
                //handle the entity token is actually a ifc object
                position++;
            }

            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0) {
                    position++;
                    // A record reference gives a placeholder for later resolution.
                    return new IfcEdgeCurve(new IFCObjectReference(referenceIndex));
                }
            }

            // Anything else must be the argument list; otherwise null is returned.
            IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
            if (args == null) {
                return null;
            }

            IfcEdgeCurve retObj = new IfcEdgeCurve(index);
            position++;
            int position2 = 0;
            // Children are read with a local index starting at 0.
            retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);

            return retObj;
        }

        /// <summary>
        /// Method to resolve all references to other objects for this IfcEdgeCurve.
        /// </summary>
        /// <param name="objectDictionary">A dictionary containing all the objects in a IFC file, with key being the index, and value being the IFCBasicObject.</param>
        /// <since>Revit2016</since>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) {
                return;
            }

            // The base call resolves the start and end vertices before the curve.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
 
            // SameSense is a plain bool and needs no resolution; only the curve can be a
            // placeholder.
            if (EdgeGeometry != null && EdgeGeometry.IsReference()) {
                referenceIndex = EdgeGeometry.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex)) {
                    if (!EdgeGeometry.IsSelectType()) {
                        EdgeGeometry = objectDictionary[referenceIndex] as IfcCurve;
                    }
                    else {
                        EdgeGeometry = new IfcCurve(referenceIndex);
                        EdgeGeometry.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // An unresolvable curve reference becomes null.
                    EdgeGeometry = null;
                }
            }
        }
    }
}
