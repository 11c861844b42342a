/*
 * Reads one element of a derived unit: a named unit paired with an integer exponent. The static
 * generator yields either a placeholder holding a reference index or a full object whose two
 * attributes follow the inherited ones in token order. ResolveReferences later swaps a placeholder
 * Unit for the object stored under its index, or sets it to null if the index is missing. Only
 * Unit can be a reference, because Exponent is stored as a plain int.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcDerivedUnitElement : IFCBasicObject
    {
        public IfcDerivedUnitElement(int index = -1)
            : base(index)
        {
        }

        public IfcDerivedUnitElement(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcNamedUnit Unit { get; set; }
        public int Exponent { get; set; }

        #region methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) 
                return;
            // Inherited attributes are consumed first, which keeps Unit and Exponent on their
            // positional slots.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Unit = IfcNamedUnit.GenerateIfcNamedUnitFromEntityTokenList(entityTokens, ref position, -1) as IfcNamedUnit;

            // Convert2Int reads the exponent token and advances position.
            this.Exponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

        }

        /// <summary>
        /// An optional token gives null after being skipped. IFCDERIVEDUNITELEMENT followed by a
        /// token list builds a full element. A reference token gives a placeholder that
        /// IfcDerivedUnit later resolves through the dictionary.
        /// </summary>
        public new static IFCBasicObject GenerateIfcDerivedUnitElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (enityType == "IFCDERIVEDUNITELEMENT")
            {
                position += 1;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (reference >= 0)
                {
                    position += 1;
                    return new IfcDerivedUnitElement(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityPropertyList = entityTokens[position] as IFCEntityTokenList;
            // If the expected attribute list is not there, null is returned; IfcDerivedUnit still
            // adds that null to its Elements.
            if (entityPropertyList == null)
                return null;


            IfcDerivedUnitElement ifcDerivedUnitElement = new IfcDerivedUnitElement(index);
            // Position steps past the attribute list, whose children are read with a separate
            // cursor.
            position = position + 1;
            int childPosition = 0;
            ifcDerivedUnitElement.GenerateMembersFromEntityTokens(entityPropertyList.Children, ref childPosition);

            return ifcDerivedUnitElement;
        }

        /// <summary>
        /// Run after every entity is in the dictionary, since Unit may still be a placeholder.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int index = 0;

            if (this.Unit != null && this.Unit.IsReference())
            {
                index = this.Unit.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // Non-select units come straight from the dictionary, and the cast yields null
                    // on a type mismatch. A select unit is rebuilt from the index and resolves its
                    // own members.
                    if (!this.Unit.IsSelectType())
                    {
                        this.Unit = objectDictionary[index] as IfcNamedUnit;
                    }
                    else
                    {
                        this.Unit = new IfcNamedUnit(index);
                        this.Unit.ResolveReferences(objectDictionary);
                    }
                    
                }
                else
                {
                    this.Unit = null;
                }
            }

        }

        #endregion

    }
}
