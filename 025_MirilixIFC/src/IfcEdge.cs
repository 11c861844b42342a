using Mirilix.IFC.Base;
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The entity IfcEdge.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcEdge.
    /// </remarks>
    public class IfcEdge : IfcTopologicalRepresentationItem {
        /// <summary>
        /// IfcEdge constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcEdge instance.</param>
        /// <since>Revit2016</since>
        public IfcEdge(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcEdge(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The member variable named EdgeStart.
        /// </summary>
        /// <since>Revit2016</since>
        public IfcVertex EdgeStart { get; set; }

        /// <summary>
        /// The member variable named EdgeEnd.
        /// </summary>
        /// <since>Revit2016</since>
        public IfcVertex EdgeEnd { get; set; }

        /// <summary>
        /// Generates member variables for this IfcEdge using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // Inherited attributes come first in token order, so the base reads before the two
            // vertices.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Start and end are read in this order because that is their order in the record's
            // argument list.
            EdgeStart = IfcVertex.GenerateIfcVertexFromEntityTokenList(entityTokens, ref position, -1) as IfcVertex;
            EdgeEnd = IfcVertex.GenerateIfcVertexFromEntityTokenList(entityTokens, ref position, -1) as IfcVertex;
        }

        /// <summary>
        /// Generates the IfcEdge object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcEdge instance.</param>
        /// <returns>The IfcEdge object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcEdgeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
            // A null list or a position past the end yields null with position unchanged.
            if (entityTokens == null || position >= entityTokens.Count) {
                return null;
            }

            // An optional token is consumed and the edge is reported as absent.
            if (entityTokens[position].IsOptional()) {
                position++;
                return null;
            }

            //check this entity token is a ifc object or reference
            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // A matching type name consumes only the name token; the argument list after it is
            // read below.
            if (typeString == "IFCEDGE") {
                //handle the entity token is actually a ifc object
                position++;
            }

            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0) {
                    position++;
                    // A record reference gives a placeholder that the owner's ResolveReferences
                    // replaces.
                    return new IfcEdge(new IFCObjectReference(referenceIndex));
                }
            }

            // Anything else must be the argument list itself; if it is not, null is returned.
            IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
            if (args == null) {
                return null;
            }

            IfcEdge retObj = new IfcEdge(index);
            position++;
            int position2 = 0;
            // Members are read from the children with a local index, so the outer position moves
            // only by the step above.
            retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);

            return retObj;
        }

        /// <summary>
        /// Method to resolve all references to other objects for this IfcEdge.
        /// </summary>
        /// <param name="objectDictionary">A dictionary containing all the objects in a IFC file, with key being the index, and value being the IFCBasicObject.</param>
        /// <since>Revit2016</since>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) {
                return;
            }

            // Base references are resolved before this edge's own vertices.
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
 
            // Only placeholders are replaced; vertices read inline are left as they are.
            if (EdgeStart != null && EdgeStart.IsReference()) {
                referenceIndex = EdgeStart.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex)) {
                    if (!EdgeStart.IsSelectType()) {
                        EdgeStart = objectDictionary[referenceIndex] as IfcVertex;
                    }
                    else {
                        EdgeStart = new IfcVertex(referenceIndex);
                        EdgeStart.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    // A reference missing from the dictionary leaves the start vertex null.
                    EdgeStart = null;
                }
            }

            // Resolved the same way as the start vertex and independent of it, so one end can
            // resolve while the other becomes null.
            if (EdgeEnd != null && EdgeEnd.IsReference()) {
                referenceIndex = EdgeEnd.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex)) {
                    if (!EdgeEnd.IsSelectType()) {
                        EdgeEnd = objectDictionary[referenceIndex] as IfcVertex;
                    }
                    else {
                        EdgeEnd = new IfcVertex(referenceIndex);
                        EdgeEnd.ResolveReferences(objectDictionary);
                    }
                }
                else {
                    EdgeEnd = null;
                }
            }
        }
    }
}
