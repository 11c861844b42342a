/*
 * A directional light source extends IfcLightSource with one orientation direction. The static
 * generator finds the parameter list or a reference. GenerateMembersFromEntityTokens then reads
 * the inherited attributes before Orientation. ResolveReferences resolves the inherited attributes
 * first and then replaces an Orientation placeholder with its dictionary object.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightSourceDirectional : IfcLightSource
    {
        public IfcLightSourceDirectional(int index = -1) :
            base(index)
        {
        }

        public IfcLightSourceDirectional(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        public IfcDirection Orientation { get; set; }

      protected  override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
       {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Orientation comes from the tokens right after the inherited intensity, since the
            // base call has already moved position over its attributes.
            Orientation = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcLightSourceDirectionalFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // A matching type token is skipped so the parameter list after it can be read, while a
            // reference token yields a placeholder that holds only its index.
            if (entityType == "IFCLIGHTSOURCEDIRECTIONAL")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightSourceDirectional(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenParams == null) return null;

            IfcLightSourceDirectional ifcLightSourceDirectional = new IfcLightSourceDirectional(index);
            position++;
            int tempPosition = 0;

            // Child parsing starts at index 0 of the list, separate from the outer position.
            ifcLightSourceDirectional.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

            return ifcLightSourceDirectional;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Orientation becomes the dictionary entry cast to IfcDirection, which is null if the
            // entry is another type or the index is unknown; for a select type, a new IfcDirection
            // with that index resolves itself.
            if (Orientation != null && Orientation.IsReference())
            {
                referenceIndex = Orientation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Orientation.IsSelectType())
                        Orientation = objectDictionary[referenceIndex] as IfcDirection;
                    else
                    {
                        Orientation = new IfcDirection(referenceIndex);
                        Orientation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Orientation = null;
                }
            }
        }
    }
}
