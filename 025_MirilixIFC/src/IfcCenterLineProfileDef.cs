/*
 * Parses a centre-line profile definition, which adds a Thickness measure after the attributes of
 * its base profile, and later resolves that measure if it was read as a reference. The static
 * generator accepts a type name plus attribute list, a bare attribute list, or a reference token,
 * which yields a reference-only instance. GenerateMembersFromEntityTokens reads the list's
 * children in attribute order, and ResolveReferences, once all entities are in the dictionary,
 * replaces a reference Thickness with the stored object.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCenterLineProfileDef : IfcArbitraryOpenProfileDef
    {
        public IfcCenterLineProfileDef(int index = -1) : base(index) { }
        public IfcCenterLineProfileDef(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPositiveLengthMeasure Thickness { get; set; }

        /// <summary>
        /// Thickness follows the base attributes through the shared cursor; its generator may hand
        /// back a reference-only measure, which stays a placeholder until ResolveReferences runs.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Thickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// A null or exhausted list gives null without moving the cursor, and an IsOptional token
        /// is consumed and gives null, which leaves an absent profile null in its owner.
        /// </summary>
        public static IFCBasicObject GenerateIfcCenterLineProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCENTERLINEPROFILEDEF")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCenterLineProfileDef(new IFCObjectReference(referenceIndex));
                }
            }

            // Either the type name was just skipped or the current token was neither name nor
            // reference; in both cases it must be a token list, or the result is null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList is null) return null;

            IfcCenterLineProfileDef objInstance = new IfcCenterLineProfileDef(index);
            position++;

            // The children are parsed with their own cursor from zero; the outer cursor was
            // already advanced past the list.
            int pos = 0;
            objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return objInstance;
        }

        /// <summary>
        /// The base members are resolved first. A reference Thickness found in the dictionary
        /// becomes that object, or null if the object is of another type; a select-type one is
        /// rebuilt from the index and resolves itself; a missing index clears Thickness.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
            int index = 0;

            if ((Thickness != null) && Thickness.IsReference())
            {
                index = Thickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (Thickness.IsSelectType() == false)
                        Thickness = objectDictionary[index] as IfcPositiveLengthMeasure;
                    else
                    {
                        // The rebuilt measure carries the referenced index and is resolved against
                        // the same dictionary.
                        Thickness = new IfcPositiveLengthMeasure(index);
                        Thickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Thickness = null;
            }
        }
    }
}
