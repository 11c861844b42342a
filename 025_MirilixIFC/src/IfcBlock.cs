/*
 * Parses a box-shaped CSG primitive that adds three positive lengths, X, Y and Z, to
 * IfcCsgPrimitive3D, and resolves any of them that were parsed as references. The three lengths
 * are read in that order from the shared cursor, right after the inherited attributes, so their
 * order in the token list decides which axis each value lands on. The static factory gives null, a
 * reference placeholder, or a filled object. ResolveReferences then swaps each length placeholder
 * for the indexed object from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBlock : IfcCsgPrimitive3D
    {
        /// <summary>
        /// Each length is null when its token was optional, and each may hold a placeholder until
        /// it is resolved.
        /// </summary>
        public IfcPositiveLengthMeasure XLength { get; set; }
        public IfcPositiveLengthMeasure YLength { get; set; }
        public IfcPositiveLengthMeasure ZLength { get; set; }

        public IfcBlock(int index = -1) : base(index)
        {
        }

        public IfcBlock(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each call moves the cursor past the tokens it consumes; for example, if the three
            // values after the base attributes are 2.0, 3.0 and 4.0, then X, Y and Z take them in
            // turn.
            XLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            YLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            ZLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null without moving the cursor when the list is null or the cursor is past its
        /// end; an optional token moves the cursor by one and also gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcBlockFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCBLOCK")
            {
                position++;
            }
            else
            {
                // In this case, entityToken is a reference
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBlock(new Data.IFCObjectReference(referenceIndex1));
                }
            }

            // The cursor is here either on the list after the type token or, when the token was
            // neither that type nor a reference, still on that token.
            IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
            if (entity == null)
                return null;

            IfcBlock returnObject = new IfcBlock(index);

            position++;
            int i = 0;
            returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
            return returnObject;
        }// public static IFCBasicObject GenerateIfcBlockFromEntityTokenList()

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Note: The ancestor function call should be the first
            base.ResolveReferences(objectDictionary);

            #region XLength
            // XLength is of type IfcPositiveLengthMeasure
            int referenceIndex = 0;
            // Every axis is resolved the same way. An inline value stays, a placeholder with a
            // known index is replaced, an unknown index clears the length to null, and a select
            // type gets a fresh object indexed by the reference and resolved recursively.
            if (XLength != null && XLength.IsReference())
            {
                referenceIndex = XLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!XLength.IsSelectType())
                    {
                        // The as cast yields null when the indexed object is not an
                        // IfcPositiveLengthMeasure.
                        XLength = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        XLength = new IfcPositiveLengthMeasure(referenceIndex);
                        XLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    XLength = null;
                }
            }
            #endregion // XLength

            #region YLength
            // YLength is of type IfcPositiveLengthMeasure
            referenceIndex = 0;
            if (YLength != null && YLength.IsReference())
            {
                referenceIndex = YLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!YLength.IsSelectType())
                    {
                        YLength = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        YLength = new IfcPositiveLengthMeasure(referenceIndex);
                        YLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A Y length that points at an index missing from the dictionary is dropped,
                    // not kept as an unresolved placeholder.
                    YLength = null;
                }
            }
            #endregion // YLength

            #region ZLength
            // ZLength is of type IfcPositiveLengthMeasure
            referenceIndex = 0;
            if (ZLength != null && ZLength.IsReference())
            {
                referenceIndex = ZLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ZLength.IsSelectType())
                    {
                        ZLength = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        ZLength = new IfcPositiveLengthMeasure(referenceIndex);
                        // The fresh object is resolved against the same dictionary, so a chain of
                        // references is followed from here.
                        ZLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ZLength = null;
                }
            }
            #endregion // ZLength

        }//public void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
    }
}
