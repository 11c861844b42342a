/*
 * Parses a texture entity that extends IfcSurfaceTexture with a raster format identifier and a
 * raster code flag, and later resolves the format if it was parsed as a reference. Attributes come
 * off a shared cursor in a fixed order: inherited ones first, then RasterFormat, then RasterCode.
 * The static factory yields null, a placeholder holding only a reference index, or an object
 * populated from the attribute list after the IFCBLOBTEXTURE type token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBlobTexture : IfcSurfaceTexture
    {
        public IfcIdentifier RasterFormat { get; set; }
        /// <summary>
        /// This is a plain bool, so it is never a placeholder and ResolveReferences leaves it
        /// alone.
        /// </summary>
        public bool RasterCode { get; set; }

        public IfcBlobTexture(int index = -1) : base(index)
        {
        }

        public IfcBlobTexture(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RasterFormat = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
            // Read after RasterFormat because both share the cursor; swapping the two lines would
            // give each the other's token.
            RasterCode = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcBlobTextureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCBLOBTEXTURE")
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
                    return new IfcBlobTexture(new Data.IFCObjectReference(referenceIndex1));
                }
            }

            // The cursor is here either on the list after the type token or, when the token was
            // neither that type nor a reference, still on that token.
            IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
            if (entity == null)
                return null;

            IfcBlobTexture returnObject = new IfcBlobTexture(index);

            position++;
            int i = 0;
            returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
            return returnObject;
        }// public static IFCBasicObject GenerateIfcBlobTextureFromEntityTokenList()

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Note: The ancestor function call should be the first
            base.ResolveReferences(objectDictionary);

            #region RasterFormat
            // RasterFormat is of type IfcIdentifier
            int referenceIndex = 0;
            // Only a placeholder from a reference is replaced. A missing index clears the
            // attribute to null, and a select type gets a new IfcIdentifier indexed by the
            // reference, which is then resolved in turn.
            if (RasterFormat != null && RasterFormat.IsReference())
            {
                referenceIndex = RasterFormat.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RasterFormat.IsSelectType())
                    {
                        // The as cast yields null when the indexed object is not an IfcIdentifier.
                        RasterFormat = objectDictionary[referenceIndex] as IfcIdentifier;
                    }
                    else
                    {
                        RasterFormat = new IfcIdentifier(referenceIndex);
                        RasterFormat.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RasterFormat = null;
                }
            }
            #endregion // RasterFormat

        }//public void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
    }
}
