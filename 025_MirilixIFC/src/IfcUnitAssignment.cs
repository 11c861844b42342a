/*
 * Reads a unit-assignment entity whose single attribute is a list of units, then resolves the
 * units that are references. The static generator returns either a reference placeholder or a new
 * instance filled from the children of its attribute list; the base class reads first, then the
 * unit list. Each list child is parsed by the IfcUnit generator, with a guard that moves past any
 * child that generator does not consume. ResolveReferences later swaps placeholder units for
 * dictionary objects without changing the list's length or order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcUnitAssignment : IFCBasicObject
    {
        public IfcUnitAssignment(int index = -1)
            : base(index)
        {
        }

        public IfcUnitAssignment(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public List<IfcUnit> Units { get; set; }


        /// <summary>
        /// The base call must run first because attributes are positional and the unit list follows
        /// whatever the base consumes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int index = 0;
            int count = 0;
            int i = 0;
            IFCEntityTokenList internalListToken = null;
            // Units
            this.Units = new List<IfcUnit>();
            // The slot is consumed even if it is not a list; the result is then an empty Units
            // list rather than null.
            internalListToken = entityTokens[position++] as IFCEntityTokenList;
            if (internalListToken != null && internalListToken.Children != null)
            {
                index = 0;
                i = 0;
                count = internalListToken.Children.Count();
                while (i++ < count && index < count)
                {
                    // The IfcUnit generator returns null without moving on an unrecognised child,
                    // so index is forced forward by one to reach the next child. The null is still
                    // added. Example: children [reference, unknown, reference] give three entries,
                    // with the middle one null.
                    int startIndex = index;
                    var Units_Item = IfcUnit.GenerateIfcUnitFromEntityTokenList(internalListToken.Children, ref index) as IfcUnit;
                    if (index == startIndex)
                    {
                        index++;
                    }
                    this.Units.Add(Units_Item);
                }
            }

        }

        /// <summary>
        /// Follows the same steps as the other entity generators: a null or optional token yields
        /// null, a reference yields a placeholder, and otherwise the attribute list that follows is
        /// parsed from child 0, leaving position past it.
        /// </summary>
        public static IFCBasicObject GenerateIfcUnitAssignmentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string nameInFile = IFCDataTransformation.GetType(entityTokenBuffer);
            if (nameInFile == "IFCUNITASSIGNMENT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcUnitAssignment(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList internalListToken = null;
            internalListToken = entityTokens[position] as IFCEntityTokenList;
            if (internalListToken == null)
            {
                return null;
            }
            
            IfcUnitAssignment ifcUnitAssignment = new IfcUnitAssignment(index);
            position++;

            int childPosition = 0;
            ifcUnitAssignment.GenerateMembersFromEntityTokens(internalListToken.Children, ref childPosition);
            
            return ifcUnitAssignment;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (this.Units != null)
            {
                int count = this.Units.Count;
                for (int i = 0; i < count; i++)
                {
                    // Only reference entries change. Each is replaced in place so that the count
                    // taken before the loop stays valid; an absent index, or an entry that is not
                    // an IfcUnit, leaves null.
                    if (Units[i] != null && Units[i].IsReference())
                    {
                        referenceIndex = Units[i].ObjectReference.ReferenceIndex;
                        IfcUnit item = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!Units[i].IsSelectType())
                            {
                                item = objectDictionary[referenceIndex] as IfcUnit;
                            }
                            else
                            {
                                // For a select type, a new IfcUnit carrying the referenced index
                                // lets its own ResolveReferences fill the matching slot from the
                                // dictionary.
                                item = new IfcUnit(referenceIndex);
                                item.ResolveReferences(objectDictionary);
                            }
                        }
                        this.Units.RemoveAt(i);
                        this.Units.Insert(i, item);
                    }
                }
            }
        }
    }
}
