/*
 * Base for predefined items. It holds a single Name label, which subclasses parse before anything
 * of their own. The factory steps over optional tokens and returns a placeholder for reference
 * tokens. Otherwise it parses the member list's children from position 0. ResolveReferences later
 * replaces a referenced Name with its target from the object dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPreDefinedItem : Base.IFCBasicObject
    {
        public IfcPreDefinedItem(int index = -1) : base(index)
        {
        }

        public IfcPreDefinedItem(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Null after resolution when the reference index was not in the dictionary or when the
        /// target there was not an IfcLabel.
        /// </summary>
        public IfcLabel Name { get; set; }

        /// <summary>
        /// Name is read straight after the base members, so a subclass that calls this first finds
        /// position already past Name.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        public static IFC.Base.IFCBasicObject GenerateIfcPreDefinedItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if ("IFCPREDEFINEDITEM" == typeName)
                ++position;
            else
            {
                // A non-negative index marks a reference; the placeholder carries only that index.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (-1 < referenceIndex)
                {
                    ++position;
                    return new IfcPreDefinedItem(new Data.IFCObjectReference(referenceIndex));
                }
            }

            if (!(entityTokens[position] is IFCEntityTokenList entries))
                return null;

            var result = new IfcPreDefinedItem(index);

            ++position;
            int pos = 0;

            result.GenerateMembersFromEntityTokens(entries.Children, ref pos);

            return result;
        }

        /// <summary>
        /// Runs after all objects are in objectDictionary. A plain referenced Name is swapped for
        /// the dictionary object. A select-type Name is rebuilt as a new IfcLabel on the same index
        /// and resolved recursively. A missing index sets Name to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            int refIndex = 0;
            if (Name != null && Name.IsReference())
            {
                refIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Name.IsSelectType())
                    {
                        Name = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Name = new IfcLabel(refIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Name = null;
            }
        }
    }
}
