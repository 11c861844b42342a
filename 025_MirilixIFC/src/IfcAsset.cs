/*
 * Builds an asset group entity from tokens, then later swaps its reference placeholders for the
 * objects they point to. GenerateIfcAssetFromEntityTokenList either returns a placeholder for a
 * bare reference or walks the entity's token list through GenerateMembersFromEntityTokens. That
 * method lets the base group parse its attributes first, then reads nine asset attributes in a
 * fixed order. Once the entities sit in a dictionary keyed by reference index, ResolveReferences
 * replaces each placeholder attribute with the dictionary object. It sets the attribute to null
 * when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //The IfcAsset is an aggregation of IfcGroup that can be used to assign attributes that are related to the object-asset type.
    public class IfcAsset : IfcGroup
    {
        public IfcAsset(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// GenerateIfcAssetFromEntityTokenList uses this for a bare reference token.
        /// ResolveReferences methods look up objects like this by their
        /// ObjectReference.ReferenceIndex.
        /// </summary>
        public IfcAsset(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }


        #region Attributes

        //Asset identifier.
        public IfcIdentifier AssetID { get; set; } // : IfcIdentifier;

        //Original cost of an asset.
        public IfcCostValue OriginalValue { get; set; } // : OPTIONAL IfcCostValue;

        //Current cost of an asset.
        public IfcCostValue CurrentValue { get; set; } // : OPTIONAL IfcCostValue;

        //Total replacement cost of an asset. 
        public IfcCostValue TotalReplacementCost { get; set; } // : OPTIONAL IfcCostValue;

        //Owner of an asset.
        public IfcActorSelect Owner { get; set; } // : OPTIONAL IfcActorSelect;

        //User of an asset.
        public IfcActorSelect User { get; set; } // : OPTIONAL IfcActorSelect;

        //Responsible person for an asset.
        public IfcPerson ResponsiblePerson { get; set; } // : OPTIONAL IfcPerson;

        //Incorporation date for an asset into the enterprise.
        public IfcCalendarDate IncorporationDate { get; set; } // : OPTIONAL IfcCalendarDate;

        //Depreciated cost of an asset at index date.
        public IfcCostValue DepreciatedValue { get; set; } // : OPTIONAL IfcCostValue;

        #endregion


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // Group attributes come first in the token list, so this call must run before the
            // asset reads. It leaves position at the first asset attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each generator consumes its tokens from the shared position, so the nine calls must
            // stay in this order. A token marked optional is skipped and gives null for that
            // attribute.
            AssetID = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
            OriginalValue = (IfcCostValue)IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position);
            CurrentValue = (IfcCostValue)IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position);
            TotalReplacementCost = (IfcCostValue)IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position);
            Owner = (IfcActorSelect)IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
            User = (IfcActorSelect)IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
            ResponsiblePerson = (IfcPerson)IfcPerson.GenerateIfcPersonFromEntityTokenList(entityTokens, ref position);
            IncorporationDate = (IfcCalendarDate)IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position);
            DepreciatedValue = (IfcCostValue)IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position);
        }


        public static IFCBasicObject GenerateIfcAssetFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list, or a position at or past the end, yields null without consuming
            // anything.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                // A token flagged optional stands for an absent asset, so it is consumed and null
                // is returned.
                position++;
                return null;
            }


            string tempString = entityTokens[position].EntityTokenBuffer;
            string strParseName = IFCDataTransformation.GetType(tempString);

            // it does exist as a normal token within the definition of something else
            if (strParseName == "IFCASSET") position++;
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                // A token without the type name but with a non-negative reference index links to
                // an entity parsed elsewhere. Only a placeholder is returned here; resolution
                // waits for ResolveReferences.
                if (referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcAsset(new IFCObjectReference(referenceIndex));
                }
            }


            // After a matched type name this is the following token. When the token was neither
            // the type name nor a reference, the current token itself is tried as the list, and
            // any non-list token gives null.
            IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
            if (eT == null) return null;

            IfcAsset newObj = new IfcAsset(index);
            position++; 
            int i = 0;
            // Children are indexed separately from 0, so the outer position only moves past the
            // single list token.
            newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

            return newObj;
        }


        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // Group attributes are resolved by the base before the asset's own attributes.
            base.ResolveReferences(objectDictionary);

            int lookupIndex = 0;


            // IfcIdentifier
            if (AssetID != null && AssetID.IsReference())
            {
                // Only placeholders are looked up; an attribute parsed inline keeps its value. For
                // example, an AssetID placeholder with index 42 becomes dictionary entry 42 if
                // that entry is an IfcIdentifier. It becomes null if entry 42 is another type,
                // because of the as cast.
                lookupIndex = AssetID.ObjectReference.ReferenceIndex;
                // A missing key sets the attribute to null rather than keeping the unresolved
                // placeholder.
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!AssetID.IsSelectType())
                    {
                        AssetID = objectDictionary[lookupIndex] as IfcIdentifier;
                    }
                    else
                    {
                        // For a select type the dictionary entry is not taken directly. Instead a
                        // new IfcIdentifier is built with the index and resolves its own
                        // references against the same dictionary.
                        AssetID = new IfcIdentifier(lookupIndex);
                        AssetID.ResolveReferences(objectDictionary);
                    }
                }
                else AssetID = null;
            }


            // IfcCostValue (OPTIONAL LABEL)
            if (OriginalValue != null && OriginalValue.IsReference())
            {
                // The three cost values that follow use the same rule as AssetID. Each is
                // optional, so the null left by a missing key looks the same as an omitted value.
                lookupIndex = OriginalValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!OriginalValue.IsSelectType())
                    {
                        OriginalValue = objectDictionary[lookupIndex] as IfcCostValue;
                    }
                    else
                    {
                        OriginalValue = new IfcCostValue(lookupIndex);
                        OriginalValue.ResolveReferences(objectDictionary);
                    }
                }
                else OriginalValue = null;
            }


            // IfcCostValue (OPTIONAL LABEL)
            if (CurrentValue != null && CurrentValue.IsReference())
            {
                lookupIndex = CurrentValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!CurrentValue.IsSelectType())
                    {
                        CurrentValue = objectDictionary[lookupIndex] as IfcCostValue;
                    }
                    else
                    {
                        CurrentValue = new IfcCostValue(lookupIndex);
                        CurrentValue.ResolveReferences(objectDictionary);
                    }
                }
                else CurrentValue = null;
            }


            // IfcCostValue (OPTIONAL LABEL)
            if (TotalReplacementCost != null && TotalReplacementCost.IsReference())
            {
                lookupIndex = TotalReplacementCost.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!TotalReplacementCost.IsSelectType())
                    {
                        TotalReplacementCost = objectDictionary[lookupIndex] as IfcCostValue;
                    }
                    else
                    {
                        TotalReplacementCost = new IfcCostValue(lookupIndex);
                        TotalReplacementCost.ResolveReferences(objectDictionary);
                    }
                }
                else TotalReplacementCost = null;
            }


            // IfcActorSelect (OPTIONAL LABEL)
            if (Owner != null && Owner.IsReference())
            {
                // Owner and User are looked up independently. If both hold the same index, the
                // non-select branch gives both the same dictionary object.
                lookupIndex = Owner.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!Owner.IsSelectType())
                    {
                        Owner = objectDictionary[lookupIndex] as IfcActorSelect;
                    }
                    else
                    {
                        // In the select branch each of Owner and User gets its own new
                        // IfcActorSelect, even when the indexes are equal.
                        Owner = new IfcActorSelect(lookupIndex);
                        Owner.ResolveReferences(objectDictionary);
                    }
                }
                else Owner = null;
            }


            // IfcActorSelect (OPTIONAL LABEL)
            if (User != null && User.IsReference())
            {
                lookupIndex = User.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!User.IsSelectType())
                    {
                        User = objectDictionary[lookupIndex] as IfcActorSelect;
                    }
                    else
                    {
                        User = new IfcActorSelect(lookupIndex);
                        User.ResolveReferences(objectDictionary);
                    }
                }
                else User = null;
            }


            // IfcPerson (OPTIONAL LABEL)
            if (ResponsiblePerson != null && ResponsiblePerson.IsReference())
            {
                lookupIndex = ResponsiblePerson.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!ResponsiblePerson.IsSelectType())
                    {
                        // The cast is to IfcPerson, so a dictionary entry of any other type under
                        // this index leaves ResponsiblePerson null.
                        ResponsiblePerson = objectDictionary[lookupIndex] as IfcPerson;
                    }
                    else
                    {
                        ResponsiblePerson = new IfcPerson(lookupIndex);
                        ResponsiblePerson.ResolveReferences(objectDictionary);
                    }
                }
                else ResponsiblePerson = null;
            }


            // IfcCalendarDate (OPTIONAL LABEL)
            if (IncorporationDate != null && IncorporationDate.IsReference())
            {
                lookupIndex = IncorporationDate.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    if (!IncorporationDate.IsSelectType())
                    {
                        // IncorporationDate accepts only an IfcCalendarDate entry; any other type
                        // under the index gives null.
                        IncorporationDate = objectDictionary[lookupIndex] as IfcCalendarDate;
                    }
                    else
                    {
                        IncorporationDate = new IfcCalendarDate(lookupIndex);
                        IncorporationDate.ResolveReferences(objectDictionary);
                    }
                }
                else IncorporationDate = null;
            }


            // IfcCostValue (OPTIONAL LABEL)
            if (DepreciatedValue != null && DepreciatedValue.IsReference())
            {
                lookupIndex = DepreciatedValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(lookupIndex))
                {
                    // DepreciatedValue is resolved last, without regard to what happened to the
                    // earlier cost values.
                    if (!DepreciatedValue.IsSelectType())
                    {
                        DepreciatedValue = objectDictionary[lookupIndex] as IfcCostValue;
                    }
                    else
                    {
                        DepreciatedValue = new IfcCostValue(lookupIndex);
                        DepreciatedValue.ResolveReferences(objectDictionary);
                    }
                }
                else DepreciatedValue = null;
            }
        }
    }
}
