/*
 * An ambient light source adds no attributes of its own, so both parsing and reference resolution
 * pass straight to IfcLightSource. The static generator only chooses between an optional token, a
 * reference placeholder and a parameter list, and it parses that list from its first child.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightSourceAmbient : IfcLightSource
    {
        public IfcLightSourceAmbient(int index = -1) :
            base(index)
        {
        }

        public IfcLightSourceAmbient(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

       /// <summary>
       /// Nothing follows the inherited attributes, so parsing ends where IfcLightSource's reads
       /// end.
       /// </summary>
       protected  override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
       {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            
        }

        public static IFCBasicObject GenerateIfcLightSourceAmbientFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // Only the exact type name counts as typed. A token naming another light source type
            // falls through to the reference check, and if no reference index is found, to the
            // untyped list path.
            if (entityType == "IFCLIGHTSOURCEAMBIENT")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightSourceAmbient(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
            // Null here leaves position advanced only when a type token was skipped.
            if (entityTokenParams == null) return null;

            IfcLightSourceAmbient ifcLightSourceAmbient = new IfcLightSourceAmbient(index);
            position++;
            int tempPosition = 0;

            ifcLightSourceAmbient.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

            return ifcLightSourceAmbient;
        }

        /// <summary>
        /// Passes a non-null dictionary on to IfcLightSource; this class has no attribute of its
        /// own to resolve.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

        }
    }
}
