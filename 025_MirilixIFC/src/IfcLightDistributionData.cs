/*
 * Reads a light distribution record made of one main plane angle and two lists, secondary plane
 * angles and luminous intensities, then swaps any reference placeholders for real objects. The
 * generator accepts an optional type name token or a reference token; otherwise it expects the
 * current token to be the parenthesised member list. GenerateMembersFromEntityTokens walks that
 * list's children in a fixed order, one token per member. ResolveReferences later replaces each
 * placeholder from the object dictionary and keeps list lengths and positions unchanged.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcLightDistributionData : IFCBasicObject
    {
        public IfcLightDistributionData(int index = -1)
            : base(index)
        {
        }

        public IfcLightDistributionData(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcPlaneAngleMeasure MainPlaneAngle { get; set; }             //  IfcPlaneAngleMeasure;
        /// <summary>
        /// Neither list is null after parsing; each list is empty when its token is not a list.
        /// </summary>
        public List<IfcPlaneAngleMeasure> SecondaryPlaneAngle { get; set; }        //  LIST[1:?] OF IfcPlaneAngleMeasure;
        public List<IfcLuminousIntensityDistributionMeasure> LuminousIntensity { get; set; } //  LIST[1:?] OF IfcLuminousIntensityDistributionMeasure;

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Members are read in order: the main angle token, then the secondary angle list
            // token, then the intensity list token; changing this order misreads every later
            // member.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //IfcPlaneAngleMeasure MainPlaneAngle;
            MainPlaneAngle = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position);

            //LIST[1:?] OF IfcPlaneAngleMeasure SecondaryPlaneAngle;
            int i = 0, childCount = 0, passCount = 0;
            IFCEntityTokenList clist = null;
            SecondaryPlaneAngle = new List<IfcPlaneAngleMeasure>();
            // The token is consumed whether or not it is a list, so the intensity list is still
            // read from the next position.
            clist = entityTokens[position++] as IFCEntityTokenList;
            if (clist != null && clist.Children != null)
            {
                i = 0;
                passCount = 0;
                childCount = clist.Children.Count();
                // passCount caps iterations at the child count, so a generator that does not advance
                // i cannot loop forever.
                while (passCount++ < childCount && i < childCount)
                {
                    // Whatever the generator returns, null included, is added, so element
                    // positions follow the source list.
                    IfcPlaneAngleMeasure oSecondaryPlaneAngle = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(clist.Children, ref i);
                    SecondaryPlaneAngle.Add(oSecondaryPlaneAngle);
                }
            }

            //LIST[1:?] OF IfcLuminousIntensityDistributionMeasure LuminousIntensity;
            LuminousIntensity = new List<IfcLuminousIntensityDistributionMeasure>();
            // Same pattern as the secondary angles: one token for the whole list.
            clist = entityTokens[position++] as IFCEntityTokenList;
            if (clist != null && clist.Children != null)
            {
                i = 0;
                passCount = 0;
                childCount = clist.Children.Count();
                while (passCount++ < childCount && i < childCount)
                {
                    IfcLuminousIntensityDistributionMeasure oLuminousIntensity = (IfcLuminousIntensityDistributionMeasure)IfcLuminousIntensityDistributionMeasure.GenerateIfcLuminousIntensityDistributionMeasureFromEntityTokenList(clist.Children, ref i);
                    LuminousIntensity.Add(oLuminousIntensity);
                }
            }
        }

        public static IFCBasicObject GenerateIfcLightDistributionDataFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string type = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(type);
            if (entityType == "IFCLIGHTDISTRIBUTIONDATA")
            {
                // An explicit type name is consumed, and the member list is expected at the next
                // token.
                position++;
            }
            else
            {
                // Without a type name, a reference token yields a placeholder holding only its
                // index; any other token must itself be the member list.
                int refIndex = IFCDataTransformation.GetReferenceIndex(type);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcLightDistributionData(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
            {
                // A missing list returns null; if a type name was seen, position has already moved
                // past it.
                return null;
            }
            IfcLightDistributionData ret = new IfcLightDistributionData(index);
            // The outer position moves past the list as one token; members are read with a
            // separate counter that starts at zero inside its children.
            position++;
            int childPosition = 0;
            ret.GenerateMembersFromEntityTokens(list.Children, ref childPosition);
            return ret;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (MainPlaneAngle != null && MainPlaneAngle.IsReference())
            {
                refIndex = MainPlaneAngle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // A plain measure is replaced by the dictionary entry, or by null if that
                    // entry has another type; a select-type measure is rebuilt with the reference
                    // index and resolved against the dictionary.
                    if (!MainPlaneAngle.IsSelectType())
                    {
                        MainPlaneAngle = objectDictionary[refIndex] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        MainPlaneAngle = new IfcPlaneAngleMeasure(refIndex);
                        MainPlaneAngle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference with no dictionary entry is dropped rather than kept as a
                    // placeholder.
                    MainPlaneAngle = null;
                }
            }
            if (SecondaryPlaneAngle != null)
            {
                // Count is taken once; the loop never changes the length, because each replacement
                // removes and inserts at the same index.
                int count = SecondaryPlaneAngle.Count;
                for (int i = 0; i < count; i++)
                {
                    if (SecondaryPlaneAngle[i] != null && SecondaryPlaneAngle[i].IsReference())
                    {
                        refIndex = SecondaryPlaneAngle[i].ObjectReference.ReferenceIndex;
                        // tmp stays null when the reference is missing, so an unresolved element
                        // becomes a null entry instead of shrinking the list; for example [ref 5,
                        // value, ref 9 missing] becomes [entry 5, value, null].
                        IfcPlaneAngleMeasure tmp = null;
                        if (objectDictionary.ContainsKey(refIndex))
                        {
                            if (!SecondaryPlaneAngle[i].IsSelectType())
                            {
                                tmp = objectDictionary[refIndex] as IfcPlaneAngleMeasure;
                            }
                            else
                            {
                                tmp = new IfcPlaneAngleMeasure(refIndex);
                                tmp.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at i amounts to assigning index i.
                        SecondaryPlaneAngle.RemoveAt(i);
                        SecondaryPlaneAngle.Insert(i, tmp);
                    }
                }
            }
            if (LuminousIntensity != null)
            {
                int count = LuminousIntensity.Count;
                for (int i = 0; i < count; i++)
                {
                    if (LuminousIntensity[i] != null && LuminousIntensity[i].IsReference())
                    {
                        refIndex = LuminousIntensity[i].ObjectReference.ReferenceIndex;
                        // Intensities follow the same rule: missing references become null entries
                        // at the same index.
                        IfcLuminousIntensityDistributionMeasure tmp = null;
                        if (objectDictionary.ContainsKey(refIndex))
                        {
                            if (!LuminousIntensity[i].IsSelectType())
                            {
                                tmp = objectDictionary[refIndex] as IfcLuminousIntensityDistributionMeasure;
                            }
                            else
                            {
                                tmp = new IfcLuminousIntensityDistributionMeasure(refIndex);
                                tmp.ResolveReferences(objectDictionary);
                            }
                        }
                        LuminousIntensity.RemoveAt(i);
                        LuminousIntensity.Insert(i, tmp);
                    }
                }
            }
        }
    }
}
