/*
 * Reads a derived unit, made of a list of unit elements, a unit type enum and an optional label,
 * and then resolves the references inside it. The static generator returns either a placeholder
 * holding a reference index or a full object whose members are read positionally after the
 * inherited ones. The element list comes from a single nested token list, and each child is handed
 * to IfcDerivedUnitElement's generator. ResolveReferences must run after all entities sit in the
 * index dictionary. It replaces placeholder elements in place and placeholder scalar members
 * directly, putting null wherever an index is missing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcDerivedUnit : IFCBasicObject
    {
        public IfcDerivedUnit(int index = -1)
            : base(index)
        {
        }

        public IfcDerivedUnit(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public List<IfcDerivedUnitElement> Elements { get; set; }
        public IfcDerivedUnitEnum UnitType { get; set; }
        public IfcLabel UserDefinedType { get; set; }

        #region methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) 
                return;
            // The base attributes come first so that position reaches the element list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int childPosition = 0;
            int count = 0;
            int loopCount = 0;
            IFCEntityTokenList entityPropertyList = null;

            // Elements is always a new list after parsing, so it is empty rather than null when no
            // element list is found.
            this.Elements = new List<IfcDerivedUnitElement>();
            // The whole element list is one token; position moves past it even when that token is
            // not a list.
            entityPropertyList = entityTokens[position++] as IFCEntityTokenList;
            if (entityPropertyList != null && entityPropertyList.Children != null)
            {
                childPosition = 0;
                loopCount = 0;
                count = entityPropertyList.Children.Count();
                // loopCount caps the passes at the child count, so the loop ends even if a
                // generator returns without moving childPosition. childPosition ends it early when
                // an element spans more than one child token. Example: three child tokens that are
                // each references give three placeholders after three passes.
                while (loopCount++ < count && childPosition < count)
                {
                    IfcDerivedUnitElement ifcDerivedUnitElement = IfcDerivedUnitElement.GenerateIfcDerivedUnitElementFromEntityTokenList(entityPropertyList.Children, ref childPosition, -1) as IfcDerivedUnitElement;
                    // A null result, from an optional or unreadable child, is still added, so the
                    // list positions follow the token order.
                    this.Elements.Add(ifcDerivedUnitElement);
                }
            }
            

            // The unit type is read right after the list, then the user-defined label, each
            // advancing position by what it consumed.
            this.UnitType = IfcDerivedUnitEnum.GenerateIfcDerivedUnitEnumFromEntityTokenList(entityTokens, ref position, -1) as IfcDerivedUnitEnum;

            this.UserDefinedType = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;

        }

        /// <summary>
        /// Same two forms as the other entity generators: IFCDERIVEDUNIT followed by an attribute
        /// list builds a full object, and a reference token builds a placeholder. An optional token
        /// gives null and is skipped.
        /// </summary>
        public new static IFCBasicObject GenerateIfcDerivedUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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


            //the entity's name is tagged in EntityTokenBuffer
            String enityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (enityType == "IFCDERIVEDUNIT")
            {
                position += 1;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (reference >= 0)
                {
                    position += 1;
                    return new IfcDerivedUnit(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityPropertyList = entityTokens[position] as IFCEntityTokenList;
            if (entityPropertyList == null)
                return null;


            // The index argument is used only here; placeholders carry their reference instead.
            IfcDerivedUnit ifcDerivedUnit = new IfcDerivedUnit(index);
            // Skips the attribute list in the outer stream; its children are parsed with
            // childPosition from zero.
            position = position + 1;
            int childPosition = 0;
            ifcDerivedUnit.GenerateMembersFromEntityTokens(entityPropertyList.Children, ref childPosition);

            return ifcDerivedUnit;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int index = 0;

            if (this.Elements != null)
            {
                // The count is taken once and the loop only swaps items at the same slot, so the
                // bound stays valid.
                for (int i = this.Elements.Count, j = 0; j < i; j++)
                {
                    if (this.Elements[j] != null && this.Elements[j].IsReference())
                    {
                        index = this.Elements[j].ObjectReference.ReferenceIndex;

                        IfcDerivedUnitElement value = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            if (!this.Elements[j].IsSelectType())
                            {
                                value = objectDictionary[index] as IfcDerivedUnitElement;
                            }
                            else
                            {
                                value = new IfcDerivedUnitElement(index);
                                value.ResolveReferences(objectDictionary);
                            } 
                        }

                        // RemoveAt followed by Insert at j replaces the item in place, keeping the
                        // element order. A missing index puts null in that slot, so the list keeps
                        // its length.
                        this.Elements.RemoveAt(j);
                        this.Elements.Insert(j, value);
                    }
                }
            }

            if (this.UnitType != null && this.UnitType.IsReference())
            {
                index = this.UnitType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!this.UnitType.IsSelectType())
                    {
                        // A select-type unit type is rebuilt from the index in the branch below
                        // instead of being taken from the dictionary.
                        this.UnitType = objectDictionary[index] as IfcDerivedUnitEnum;
                    }
                    else
                    {
                        this.UnitType = new IfcDerivedUnitEnum(index);
                        this.UnitType.ResolveReferences(objectDictionary);
                    }
                    
                }
                else
                {
                    this.UnitType = null;
                }
            }

            if (this.UserDefinedType != null && this.UserDefinedType.IsReference())
            {
                index = this.UserDefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!this.UserDefinedType.IsSelectType())
                    {
                        this.UserDefinedType = objectDictionary[index] as IfcLabel;

                    }
                    else
                    {
                        this.UserDefinedType = new IfcLabel(index);
                        this.UserDefinedType.ResolveReferences(objectDictionary);
                    }
                   
                }
                else
                {
                    // Like the other members, an unknown index leaves the label null.
                    this.UserDefinedType = null;
                }
            }

        }

        #endregion

    }
}
