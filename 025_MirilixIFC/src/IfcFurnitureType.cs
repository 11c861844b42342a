/*
 * Models a furniture type that extends IfcFurnishingElementType with one AssemblyPlace value held
 * as an IfcAssemblyPlaceEnum object. The static factory accepts an optional marker, a reference,
 * or an argument list with or without an IFCFURNITURETYPE name, and it parses the list children
 * with a fresh cursor. GenerateMembersFromEntityTokens reads the inherited attributes and then
 * AssemblyPlace from the shared position. ResolveReferences resolves the base references first and
 * then replaces an AssemblyPlace placeholder with its dictionary entry.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcFurnitureType
    // ============================

    // ATTRIBUTES
    // - [1] NAME:AssemblyPlace; TYPE:IfcAssemblyPlaceEnum

    // INHERITS:
    // - "IfcFurnishingElementType"
    // ============================
    public class IfcFurnitureType : IfcFurnishingElementType
    {
        // CONSTRUCTOR

        public IfcFurnitureType(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Reference-only instance; AssemblyPlace stays null on it because nothing is parsed.
        /// </summary>
        public IfcFurnitureType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ATTRIBUTES
        public IfcAssemblyPlaceEnum AssemblyPlace { get; set; }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The inherited attributes come first in the list, so the base must consume them
            // before AssemblyPlace is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            

            // The enum factory returns null for an optional marker, which leaves AssemblyPlace
            // unset; otherwise it consumes the attribute token and returns the parsed or reference
            // object.
            this.AssemblyPlace = (IfcAssemblyPlaceEnum)IfcAssemblyPlaceEnum.GenerateIfcAssemblyPlaceEnumFromEntityTokenList(entityTokens, ref position);

        }

        // ============================

        public static IFCBasicObject GenerateIfcFurnitureTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or an exhausted cursor returns null and keeps position.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            if (type == "IFCFURNITURETYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcFurnitureType(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;
            // The object is created only after the list token is confirmed, so a malformed token
            // leaves no half-built instance behind.
            IfcFurnitureType result = new IfcFurnitureType(index);

            // The outer cursor skips the list token, and the children are read with their own
            // cursor starting at 0.
            position++;
            int newPosition = 0;
            result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);

            return result;
        }

        // ============================
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);

            // Scratch index reused while resolving AssemblyPlace.
            int referencedIndex = 0;

            // A placeholder whose index is found is replaced by the dictionary entry, a missing
            // index sets AssemblyPlace to null, and an entry of another type also gives null
            // through the as-cast.
            if (this.AssemblyPlace != null && this.AssemblyPlace.IsReference())
            {
                referencedIndex = this.AssemblyPlace.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    // For a select type a fresh enum object is built with the referenced index and
                    // resolved recursively rather than taking the entry directly.
                    if (!this.AssemblyPlace.IsSelectType())
                        this.AssemblyPlace = objectDictionary[referencedIndex] as IfcAssemblyPlaceEnum;
                    else
                    {
                        this.AssemblyPlace = new IfcAssemblyPlaceEnum(referencedIndex);
                        this.AssemblyPlace.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.AssemblyPlace = null;
            }

        }


    }
}
