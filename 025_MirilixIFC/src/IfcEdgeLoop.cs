using System.Linq;
using Mirilix.IFC.Base;
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
    /// <summary>
    /// The entity IfcEdgeLoop.
    /// </summary>
    /// <since>Revit2016</since>
    /// <remarks>
    /// \internal Defined from: IfcEdgeLoop.
    /// </remarks>
    public class IfcEdgeLoop : IfcLoop {
        /// <summary>
        /// IfcEdgeLoop constructor method.
        /// </summary>
        /// <param name="index">The index in IFC project of this IfcEdgeLoop instance.</param>
        /// <since>Revit2016</since>
        public IfcEdgeLoop(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor method with object. 
        /// </summary>
        /// <param name="objectReference">The object reference of the object being cloned.</param>
        public IfcEdgeLoop(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The member variable named EdgeList.
        /// </summary>
        /// <since>Revit2016</since>
        public List<IfcOrientedEdge> EdgeList { get; set; }

        /// <summary>
        /// Generates member variables for this IfcEdgeLoop using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The list of entity tokens.</param>
        /// <param name="position">The starting entity token position in the entity token list.</param>
        /// <since>Revit2016</since>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) {
                return;
            }

            // The base members come first, so position points at the edge list token afterwards.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int i = 0;
            int size = 0;
            int count = 0;
            IFCEntityTokenList args = null;

            // The list is created even when the token is not a list, so EdgeList is empty rather
            // than null after parsing.
            EdgeList = new List<IfcOrientedEdge>();
            // The list token is consumed even when it is not a list.
            args = entityTokens[position++] as IFCEntityTokenList;
            if (args != null && args.Children != null) {
                i = 0;
                count = 0;
                size = args.Children.Count();
                // count caps the loop at one pass per child, so a generator that fails to advance
                // i cannot spin forever. For 3 children at most 3 edges are added.
                while (count++ < size && i < size) {
                    // A null result, from an optional or unparsable child, is still added, so
                    // entries in EdgeList may be null.
                    IfcOrientedEdge temp = IfcOrientedEdge.GenerateIfcOrientedEdgeFromEntityTokenList(args.Children, ref i, -1) as IfcOrientedEdge;
                    EdgeList.Add(temp);
                }
            }
        }

        /// <summary>
        /// Generates the IfcEdgeLoop object using entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity token list.</param>
        /// <param name="position">The start position in the list of entity token.</param>
        /// <param name="index">The index in IFC project of this IfcEdgeLoop instance.</param>
        /// <returns>The IfcEdgeLoop object.</returns>
        /// <since>Revit2016</since>
        public static IFCBasicObject GenerateIfcEdgeLoopFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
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
            if (typeString == "IFCEDGELOOP") {
                //handle the entity token is actually a ifc object
                position++;
            }

            else {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0) {
                    position++;
                    // A record reference gives a placeholder for later resolution.
                    return new IfcEdgeLoop(new IFCObjectReference(referenceIndex));
                }
            }

            // Anything else must be the argument list; otherwise null is returned.
            IFCEntityTokenList args = entityTokens[position] as IFCEntityTokenList;
            if (args == null) {
                return null;
            }

            IfcEdgeLoop retObj = new IfcEdgeLoop(index);
            position++;
            int position2 = 0;
            // Children are read with a local index starting at 0.
            retObj.GenerateMembersFromEntityTokens(args.Children, ref position2);

            return retObj;
        }

        /// <summary>
        /// Method to resolve all references to other objects for this IfcEdgeLoop.
        /// </summary>
        /// <param name="objectDictionary">A dictionary containing all the objects in a IFC file, with key being the index, and value being the IFCBasicObject.</param>
        /// <since>Revit2016</since>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
 
            if (EdgeList != null) {
                // The count is taken once; that holds because each replacement below removes and
                // inserts at the same index, so the length never changes.
                for (int i = EdgeList.Count, iEdgeList = 0; iEdgeList < i; iEdgeList++) {
                    if (EdgeList[iEdgeList] != null && EdgeList[iEdgeList].IsReference()) {
                        referenceIndex = EdgeList[iEdgeList].ObjectReference.ReferenceIndex;
                        // temp stays null when the reference is missing, so an unresolved edge
                        // becomes a null entry instead of being dropped, and the other edges keep
                        // their positions.
                        IfcOrientedEdge temp = null;
                        if (objectDictionary.ContainsKey(referenceIndex)) {
                            if (!EdgeList[iEdgeList].IsSelectType()) {
                                temp = objectDictionary[referenceIndex] as IfcOrientedEdge;
                            }
                            else {
                                temp = new IfcOrientedEdge(referenceIndex);
                                temp.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at the same index replaces the entry while
                        // keeping the loop order.
                        EdgeList.RemoveAt(iEdgeList);
                        EdgeList.Insert(iEdgeList, temp);
                    }
                }
            }
        }
    }
}
