using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Project entity: two optional labels, a list of representation contexts and a unit
    /// assignment, read in that fixed order after the inherited members.
    /// </summary>
    public class IfcProject : IfcObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProject"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProject(int index = -1) : base(index)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProject"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProject(IFCObjectReference objectReference) : base(objectReference)
        { 
        }

        /// <summary>
        /// Gets or sets the long name.
        /// </summary>
        /// <value>
        /// The long name.
        /// </value>
        public IfcLabel LongName { get; set; } // <IfcLabel, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// Gets or sets the phase.
        /// </summary>
        /// <value>
        /// The phase.
        /// </value>
        public IfcLabel Phase { get; set; } // <IfcLabel, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// Gets or sets the representation contexts.
        /// </summary>
        /// <value>
        /// The representation contexts.
        /// </value>
        public List<IfcRepresentationContext> RepresentationContexts { get; set; } // <IfcRepresentationContext, isEntity = True, entityName = IfcRepresentationContext, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// Gets or sets the units in context.
        /// </summary>
        /// <value>
        /// The units in the context.
        /// </value>
        public IfcUnitAssignment UnitsInContext { get; set; } // <IfcUnitAssignment, isEntity = True, entityName = IfcUnitAssignment, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// Reads members in schema order from a token list whose cursor starts after the inherited
        /// members. Each reader advances the shared position, so reordering these calls shifts
        /// every later field onto the wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // The base members come first in the token stream, so the base call has to run before
            // any field of this class is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            LongName = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel; // <object, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            Phase = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel; // <object, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            int entityTokensProcessed = 0;
            int entityTokensLength = 0;
            int outerloopcount = 0;
            IFCEntityTokenList el = null;
            // The list is created even when the token is not a bracketed list, so after parsing it
            // is empty rather than null.
            RepresentationContexts = new List<IfcRepresentationContext>();
            // The position is consumed whether or not the token is a list, which keeps
            // UnitsInContext aligned with the next token even when the contexts slot holds
            // something else, such as '$'.
            el = entityTokens[position++] as IFCEntityTokenList;
            if (el != null && el.Children != null)
            {
                entityTokensProcessed = 0;
                outerloopcount = 0;
                entityTokensLength = el.Children.Count(); // the list of children within the bracket parenthesis
                // Two guards stop the loop. The item count stops it when an item reader returns
                // without advancing, and the processed count stops it when readers consume several
                // tokens each. For example, 3 children that each advance by one give 3 passes.
                while (outerloopcount++ < entityTokensLength && entityTokensProcessed < entityTokensLength)
                {
                    // Items are read against the child list with their own cursor, not the outer
                    // position. A null result, for instance from a '$' child, is still added, so
                    // list slots match the source order.
                    IfcRepresentationContext tmp_listItem = IfcRepresentationContext.GenerateIfcRepresentationContextFromEntityTokenList(el.Children, ref entityTokensProcessed) as IfcRepresentationContext;
                    RepresentationContexts.Add(tmp_listItem); // <IfcRepresentationContext, isEntity = True, entityName = IfcRepresentationContext, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
                }
            }
            UnitsInContext = IfcUnitAssignment.GenerateIfcUnitAssignmentFromEntityTokenList(entityTokens, ref position) as IfcUnitAssignment; // <object, isEntity = True, entityName = IfcUnitAssignment, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
        }
        /// <summary>
        /// Returns null for a null list, a position past the end, '$', or a token that is neither
        /// this type name nor a reference. A bare reference returns a placeholder that holds only
        /// the index, to be replaced later by ResolveReferences.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // simple exit/error conditions  
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // sanity check, make sure the next object is not a simple optional
            if (entityTokens[position].IsOptional())
            {
                position++; // advance one token when token is '$"
                return null;
            }
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(firstToken);
            if (entityName == "IFCPROJECT") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                position++; // skip past the type 
            }
            else
            {
                // A negative index means the token is not a reference. Reading then falls through
                // to the list check, which normally returns null.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++; // skip past the reference
                    return new IfcProject(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
            }
            // The outer position moves past only the type name and this one list token. Members
            // are read from the list's children with a cursor starting at zero.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null; // don't start reading from a non-starting null point. This implies that we've gone past the boundaries of the current object construct
            }
            IfcProject ifcProject = new IfcProject(index);
            position++; // skip past the head of the enumeration here
            int indirectPosition = 0;
            ifcProject.GenerateMembersFromEntityTokens(tokenList.Children, ref indirectPosition); // now recalculate what happens inside the token boundaries
            return ifcProject;
        }
        /// <summary>
        /// Swaps each reference placeholder for the object registered under its index. References
        /// that cannot be found become null for single fields, and null slots for list entries.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // The base resolves the inherited members first. Only members declared here are
            // handled below.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (LongName != null && LongName.IsReference()) // <IfcLabel, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                referenceIndex = LongName.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // Non-select values take the dictionary object directly. A cast that fails on
                    // a mismatched type also yields null.
                    if (!LongName.IsSelectType())
                    {
                        LongName = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else  // is enum and select type
                    {
                        // Select-type values get a fresh instance keyed by the index, which then
                        // resolves itself against the dictionary.
                        LongName = new IfcLabel(referenceIndex);
                        LongName.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LongName = null; // we can't find the reference, so null it out
                }
            }
            if (Phase != null && Phase.IsReference()) // <IfcLabel, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                referenceIndex = Phase.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Phase.IsSelectType())
                    {
                        Phase = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else  // is enum and select type
                    {
                        Phase = new IfcLabel(referenceIndex);
                        Phase.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Phase = null; // we can't find the reference, so null it out
                }
            }
            // The loop bound is captured once. That is valid because each slot is removed and
            // reinserted in place, so the count never changes.
            int itemCount = 0;
            if (RepresentationContexts != null) // <IfcRepresentationContext, isEntity = True, entityName = IfcRepresentationContext, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                itemCount = RepresentationContexts.Count;
                for (int i = 0; i < itemCount; i++)
                {
                    if (RepresentationContexts[i] != null && RepresentationContexts[i].IsReference())
                    {
                        referenceIndex = RepresentationContexts[i].ObjectReference.ReferenceIndex;
                        IfcRepresentationContext resolvedRef = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!RepresentationContexts[i].IsSelectType())
                            {
                                resolvedRef = objectDictionary[referenceIndex] as IfcRepresentationContext;
                            }
                            else // is an enum type or a select type
                            {
                                resolvedRef = new IfcRepresentationContext(referenceIndex);
                                resolvedRef.ResolveReferences(objectDictionary);
                            }
                        }
                        // A reference that cannot be found leaves null in its slot rather than
                        // removing the entry, so the positions of the other items stay the same.
                        RepresentationContexts.RemoveAt(i);
                        RepresentationContexts.Insert(i, resolvedRef);
                    }      
                }
            }
            if (UnitsInContext != null && UnitsInContext.IsReference()) // <IfcUnitAssignment, isEntity = True, entityName = IfcUnitAssignment, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                referenceIndex = UnitsInContext.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!UnitsInContext.IsSelectType())
                    {
                        UnitsInContext = objectDictionary[referenceIndex] as IfcUnitAssignment;
                    }
                    else  // is enum and select type
                    {
                        UnitsInContext = new IfcUnitAssignment(referenceIndex);
                        UnitsInContext.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UnitsInContext = null; // we can't find the reference, so null it out
                }
            }
        }
    } // end IfcProject
}
