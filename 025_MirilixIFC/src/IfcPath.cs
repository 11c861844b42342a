using System;
using System.Collections.Generic;
using System.Windows;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    // NOTE: Any type which ends with "List" is a custom type which just defines a specialized collection.

    /// <summary>
    /// Auto-generated code from <see cref="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2/TC1/HTML/link/ifcpath.htm">IfcPath</see>
    /// </summary>
    public class IfcPath : IfcTopologicalRepresentationItem
    {
        #region Attributes

        public List<IfcOrientedEdge> EdgeList { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for C++ wrapper.
        /// </summary>
        /// <param name="index">Index within the list.</param>
        public IfcPath(Int32 index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor to generate reference.
        /// </summary>
        /// <param name="objectReference">Object reference.</param>
        public IfcPath(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Functions
        /// <summary>
        /// The single attribute is a list of oriented edges held in a sublist token. Position
        /// advances by exactly one for the whole list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if (null == entityTokens) return;
            // Call base
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Continue for current class
            int listPos = 0;
            int countAll = 0;
            int count = 0;
            IFCEntityTokenList subEntityTokenList = null;
            // First object to read is LIST [1:?] OF IfcOrientedEdge.
            EdgeList = new List<IfcOrientedEdge>();
            // Read element data as subtoken list.
            subEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            // A missing sublist or missing children leaves EdgeList empty but non-null.
            if (null != subEntityTokenList && subEntityTokenList.Children != null)
            {
                listPos = 0;
                countAll = 0;
                count = subEntityTokenList.Children.Count();
                // countAll caps the loop at one pass per child, so a generator that fails to
                // advance listPos cannot loop forever. listPos stops it once all tokens are
                // consumed.
                while (countAll++ < count && listPos < count)
                {
                    // Null results, such as from optional tokens, are still added, so list slots
                    // keep their token order.
                    var item = (IfcOrientedEdge)IfcOrientedEdge.GenerateIfcOrientedEdgeFromEntityTokenList(subEntityTokenList.Children, ref listPos);
                    EdgeList.Add(item);
                }
            }
        }

        /// <summary>
        /// Helper method to generate a IfcPath object from a string.
        /// Note that this method is also used in the more generic "unconnected" objects.
        /// </summary>
        /// <param name="entityTokens">List<IFCEntityToken int positional parameters>.</param>
        /// <param name="position">Reference for position within entityTokens list.</param>
        /// <returns>IfcPath object.</returns>
        public static IFCBasicObject GenerateIfcPathFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, int index = -1)
        {
            // Null input or a position past the end returns null without moving position.
            if (null == entityTokens) return null;
            if (position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++; // Optional value is not existing.
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // After the type token, the sublist step below is shared with untyped inline data.
            if (entityType == "IFCPATH")
            {
                position++;
            }
            else
            {
                // Check if reference is existing.
                Int32 referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token yields a placeholder, resolved later from the object
                // dictionary.
                if (0 <= referenceIndex)
                {
                    position++;
                    return new IfcPath(new IFCObjectReference(referenceIndex));
                }
            }
            // The data is bend in an separate EntityTokenList
            IFCEntityTokenList sublist = entityTokens[position] as IFCEntityTokenList;
            // Returns null when the next token is not a sublist. Position may already have moved
            // past a type token.
            if (null == sublist) return null;
            IfcPath retVal = new IfcPath(index);
            position++;
            int positionRef = 0;
            retVal.GenerateMembersFromEntityTokens(sublist.Children, ref positionRef);
            return retVal;
        }

        /// <summary>
        /// Will resolve all references in this object.
        /// </summary>
        /// <param name="objectDictionary"><see cref="IFCBasicObject"/> dictionary reference in read order. My not be null.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Base references are resolved first so that inherited fields are ready before the
            // edges.
            if (null == objectDictionary) return;
            // First do this for super class...
            base.ResolveReferences(objectDictionary);
            // ... then for current class
            int hashKey = 0;
            // List of at least 1 members of IfcOrientedEdge.
            if (null != EdgeList)
            {
                int listCount = EdgeList.Count;
                for (int i = 0; i < listCount; i++)
                {
                    // Only placeholder entries are replaced. Inline edges stay as they are.
                    if (null != EdgeList[i] && EdgeList[i].IsReference())
                    {
                        hashKey = EdgeList[i].ObjectReference.ReferenceIndex;
                        IfcOrientedEdge loadedEdge = null;
                        if (objectDictionary.ContainsKey(hashKey))
                        {
                            // A plain reference shares the dictionary object. A select type gets a
                            // new edge that resolves its own references.
                            if (!EdgeList[i].IsSelectType())
                            {
                                // This is an explicit reference only.
                                loadedEdge = objectDictionary[hashKey] as IfcOrientedEdge;
                            }
                            else
                            {
                                // This is a type instance. We have to create a variable for this data.
                                loadedEdge = new IfcOrientedEdge(hashKey);
                                loadedEdge.ResolveReferences(objectDictionary);
                            }
                        }
                        // When the key is missing or the cast fails, the slot becomes null. The
                        // list length and order never change.
                        EdgeList.RemoveAt(i);
                        EdgeList.Insert(i, loadedEdge);
                    }
                }
            }
        }
        #endregion
    }


}
