/*
 * Holds a measure value paired with a unit, parsed from tokens and later linked to parsed objects.
 * The static generator accepts a type name followed by a token list, a reference token, or a bare
 * token list. It hands the list's children to GenerateMembersFromEntityTokens, which reads the
 * value and then the unit. ResolveReferences replaces each component that is a reference with the
 * dictionary entry at its index. When the component is a select type, it uses a new wrapper
 * resolved against the same dictionary instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcMeasureWithUnit : IFCBasicObject
    {
        public IfcMeasureWithUnit(int index = -1) : base(index)
        {
        }

        public IfcMeasureWithUnit(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public IfcValue ValueComponent { get; set; }

        public IfcUnit UnitComponent { get; set; }

        /// <summary>
        /// Children are read by position: the value component first, then the unit component, each
        /// generator advancing position past what it reads. Swapping these two calls would assign
        /// the attributes to the wrong members.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.ValueComponent = IfcValue.GenerateIfcValueFromEntityTokenList(entityTokens, ref position) as IfcValue;
            this.UnitComponent = IfcUnit.GenerateIfcUnitFromEntityTokenList(entityTokens, ref position) as IfcUnit;
        }

        public static IFCBasicObject GenerateIfcMeasureWithUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string strEntityTokenType = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strEntityTokenType);
            IFCEntityTokenList ifcEntityTokenList;
            IfcMeasureWithUnit ifcReturn;
            int i;

            // Only a recognised type name is stepped over; the token after it must then be the
            // attribute list.
            if (strType == "IFCMEASUREWITHUNIT")
            {
                position++;
            }
            else
            {
                int nReferenceIndex = IFCDataTransformation.GetReferenceIndex(strEntityTokenType);
                if (nReferenceIndex >= 0)
                {
                    position++;
                    return new IfcMeasureWithUnit(new IFCObjectReference(nReferenceIndex));
                }
            }

            // At this point position must name a token list. Any other token returns null, and by
            // then position has already moved past a leading type name.
            ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null) return null;
            ifcReturn = new IfcMeasureWithUnit(index);
            position++;
            // The children get their own counter starting at zero, so the outer position moves by
            // one token for the whole list, however many attributes it holds.
            i = 0;
            ifcReturn.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref i);
            return ifcReturn;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int nIndex = 0;
            if (this.ValueComponent != null && this.ValueComponent.IsReference())
            {
                nIndex = this.ValueComponent.ObjectReference.ReferenceIndex;
                // A referenced index missing from the dictionary sets the component to null rather
                // than keeping the reference.
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!this.ValueComponent.IsSelectType())
                    {
                        this.ValueComponent = objectDictionary[nIndex] as IfcValue;
                    }
                    else
                    {
                        // For a select type the reference is replaced by a new wrapper whose index
                        // is the referenced index, and that wrapper resolves itself against the
                        // same dictionary.
                        this.ValueComponent = new IfcValue(nIndex);
                        this.ValueComponent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.ValueComponent = null;
                }
            }
            // The unit follows the same rules independently of the value; nIndex is simply reused
            // for its reference index.
            if (this.UnitComponent != null && this.UnitComponent.IsReference())
            {
                nIndex = this.UnitComponent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!this.UnitComponent.IsSelectType())
                    {
                        this.UnitComponent = objectDictionary[nIndex] as IfcUnit;
                    }
                    else
                    {
                        this.UnitComponent = new IfcUnit(nIndex);
                        this.UnitComponent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.UnitComponent = null;
                }
            }
        }
    }
}
