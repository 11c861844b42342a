/*
 * Adds an ObjectType label, a RelatingType and a property-set list to an object definition.
 * ObjectType is parsed after the base attributes and resolved from the dictionary when it is a
 * reference. RelatingType and the property sets are neither parsed nor resolved here. PropertySets
 * reads through the virtual GetPropertySets, so subclasses can supply their own list.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcObject : IfcObjectDefinition
    {
        /// <summary>
        /// Reads through GetPropertySets, so an override also changes what this property returns.
        /// </summary>
        public List<IfcPropertySet> PropertySets { get { return GetPropertySets(); } }

        public virtual List<IfcPropertySet> GetPropertySets() { return m_oPropertySets; }

        /// <summary>
        /// Neither parsing nor resolution in this class sets RelatingType, so it stays null unless
        /// assigned elsewhere.
        /// </summary>
        public IfcTypeObject RelatingType { get; set; }

        /// <summary>
        /// Starts empty rather than null, so callers can enumerate it without a null check.
        /// </summary>
        protected List<IfcPropertySet> m_oPropertySets = new List<IfcPropertySet>();

        public IfcObject(int index = -1)
            : base(index) { }

        public IfcObject(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcLabel ObjectType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read after all base attributes, so the position that the base parsing leaves decides
            // which token becomes ObjectType.
            ObjectType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcObjectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (strType == "IFCOBJECT")
            {
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference token gives a placeholder whose ObjectType stays empty until
                    // resolution.
                    return new IfcObject(new IFCObjectReference(indexReferenced));
                }
            }

            // A bare list, or the list after a type name, is parsed; any other token returns null.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcObject(index);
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
            
            if (this.ObjectType != null)
            {
                // Only a reference placeholder is looked up. A label parsed inline is kept as it
                // is.
                if (this.ObjectType.IsReference())
                {
                    referenceIndex = this.ObjectType.ObjectReference.ReferenceIndex;
                    // An index with no dictionary entry clears ObjectType, and an entry of another
                    // type casts to null.
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!this.ObjectType.IsSelectType())
                            this.ObjectType = objectDictionary[referenceIndex] as IfcLabel;
                        else
                        {
                            // When IsSelectType is true, the label is rebuilt with the referenced
                            // index and resolved further.
                            this.ObjectType = new IfcLabel(referenceIndex);
                            this.ObjectType.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        this.ObjectType = null;
                }
            }
        }
    }
}
