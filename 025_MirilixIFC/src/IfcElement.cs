/*
 * Adds a Tag identifier and a list of opening elements to a product. Tag is parsed after the base
 * product attributes. When Tag is a reference, it is resolved to the identifier from the
 * dictionary. Opening elements are not parsed here; they are attached through AddOpeningElement,
 * which creates the list on first use.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElement : IfcProduct
    {
        /// <summary>
        /// Stays null until the first opening element is added, so readers must handle null.
        /// </summary>
        public List<IfcOpeningElement> OpeningElements { get; set; }
        /// <summary>
        /// A null argument is ignored. The same element can be added more than once, because there
        /// is no duplicate check.
        /// </summary>
        public void AddOpeningElement(IfcOpeningElement openingElement)
        {
            if (openingElement == null)
                return;

            if (OpeningElements == null)
                OpeningElements = new List<IfcOpeningElement>();

            OpeningElements.Add(openingElement);
        }

        public IfcElement(int index = -1)
            : base(index) { }

        public IfcElement(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcIdentifier Tag { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read after all base attributes, so changing the base class's attribute count shifts
            // where Tag is found.
            Tag = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            var strBuffer = entityTokens[position].EntityTokenBuffer;
            var strType = IFCDataTransformation.GetType(strBuffer);

            // The type name is skipped so that the next token is read as the attribute list.
            if (strType == "IFCELEMENT")
            {
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference token gives a placeholder whose Tag and opening elements stay
                    // empty.
                    return new IfcElement(new IFCObjectReference(indexReferenced));
                }
            }

            // A bare list, or the list after a type name, is parsed; any other token returns null.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcElement(index);
            position++;

            int tempPosition = 0;
            // The children get their own counter, so the outer position advances exactly one token
            // for the list.
            instance.GenerateMembersFromEntityTokens(list.Children, ref tempPosition);

            return instance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (this.Tag != null)
            {
                // Only a reference placeholder is looked up. A Tag parsed inline is kept as it is.
                if (this.Tag.IsReference())
                {
                    referenceIndex = this.Tag.ObjectReference.ReferenceIndex;
                    // An index with no dictionary entry clears Tag, and an entry of another type
                    // casts to null.
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!this.Tag.IsSelectType())
                            this.Tag = objectDictionary[referenceIndex] as IfcIdentifier;
                        else
                        {
                            // When IsSelectType is true, Tag is rebuilt with the referenced index
                            // and resolved further.
                            this.Tag = new IfcIdentifier(referenceIndex);
                            this.Tag.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        this.Tag = null;
                }
            }
        }
    }
}
