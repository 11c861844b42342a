/*
 * Parses a half-space solid: a base surface followed by a boolean agreement flag, read after the
 * attributes of IfcGeometricRepresentationItem. The generator steps over an optional marker and
 * returns null, returns an unresolved wrapper for a reference token, and otherwise reads an
 * attribute list, optionally preceded by its type name, with a fresh cursor. ResolveReferences
 * only needs to replace a surface reference, because the flag is a plain value.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcHalfSpaceSolid : IfcGeometricRepresentationItem
    {
        public IfcHalfSpaceSolid(int index = -1) : base(index) { }
        public IfcHalfSpaceSolid(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcSurface BaseSurface { get; set; }

        /// <summary>
        /// A plain bool rather than a wrapper object, so it is never a reference and
        /// ResolveReferences skips it.
        /// </summary>
        public bool AgreementFlag { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            BaseSurface = IfcSurface.GenerateIfcSurfaceFromEntityTokenList(entityTokens, ref position) as IfcSurface;
            // The flag is read through the shared cursor, after the surface generator has moved
            // position past the surface token.
            AgreementFlag = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcHalfSpaceSolidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCHALFSPACESOLID") // type
            {
                ++position;
                
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcHalfSpaceSolid(new IFCObjectReference(referenceIndex));
                }
                
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null; without a type name, position is left
            // unmoved.
            if (entityTokenList == null)
                return null;

            IfcHalfSpaceSolid ifcHalfSpaceSolid = new IfcHalfSpaceSolid(index);
            // The outer position skips the list as one token; the surface and flag are read with
            // pos from 0.
            ++position;

            int pos = 0;
            ifcHalfSpaceSolid.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return ifcHalfSpaceSolid;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // referenced BaseSurface
            if (BaseSurface != null && BaseSurface.IsReference())
            {
                referenceIndex = BaseSurface.ObjectReference.ReferenceIndex;
                // A reference to a missing key sets BaseSurface to null.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!BaseSurface.IsSelectType())
                        BaseSurface = objectDictionary[referenceIndex] as IfcSurface;
                    else
                    {
                        // A select-type reference gets a new surface built from the index, which
                        // resolves itself recursively; otherwise the dictionary entry is cast, and
                        // the cast gives null if it is not a surface.
                        BaseSurface = new IfcSurface(referenceIndex);
                        BaseSurface.ResolveReferences(objectDictionary);
                    }
                }
                else
                    BaseSurface = null;
            }
        }
    }
}
