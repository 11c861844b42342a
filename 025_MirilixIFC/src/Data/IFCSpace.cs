/*
 * Space element parsed by GenerateSpaceFromEntity from the child tokens of a two-token entity.
 * After the spatial-structure base reads its positions, the flag at token 9 is mapped through
 * String2IFCInternalOrExternalEnum. The elevation at token 10 is kept as a placeholder when its
 * buffer is a reference. ResolveReferences later swaps that placeholder for the dictionary's
 * object, so it must run after parsing with the full dictionary.
 */
namespace Mirilix.IFC.Data
{
    /// <summary>
    /// Space: interior/exterior flag at index 9 and elevation-with-flooring reference at index 10.
    /// </summary>
    public class IFCSpace : IFCSpatialStructureElement
    {
        protected IFCInternalOrExternalEnum m_eInteriorOrExteriorSpace;
        public IFCInternalOrExternalEnum InteriorOrExteriorSpace {  get { return m_eInteriorOrExteriorSpace; } set { m_eInteriorOrExteriorSpace = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCLengthMeasure m_oElevationWithFlooring;
        public Mirilix.IFC.Data.Common.Value.IFCLengthMeasure ElevationWithFlooring {  get { return m_oElevationWithFlooring; } set { m_oElevationWithFlooring = value; } }

        public IFCSpace(int index = -1)
            : base(index)
        {
        }
        public IFCSpace(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            // Nothing to resolve without a dictionary or without an elevation placeholder from
            // parsing.
            if (objectDictionary == null || m_oElevationWithFlooring == null)
            {
                return;
            }
            if (m_oElevationWithFlooring.IsReference() == true)
            {
                int index = m_oElevationWithFlooring.ObjectReference.ReferenceIndex;
                // Unlike IFCRepresentation, which keeps a placeholder whose index is absent, this
                // clears the elevation to null. An object of the wrong type also gives null
                // through the `as` cast.
                if (objectDictionary.ContainsKey(index) == true)
                {
                    m_oElevationWithFlooring = objectDictionary[index] as Mirilix.IFC.Data.Common.Value.IFCLengthMeasure;
                }
                else
                {
                    m_oElevationWithFlooring = null;
                }
            }
        }
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Reset both fields first, so a short or null list leaves NULL and null rather than
            // earlier values.
            m_eInteriorOrExteriorSpace = IFCInternalOrExternalEnum.NULL;
            m_oElevationWithFlooring = null;
            if (entityTokens == null)
            {
                return;
            }
            int count = entityTokens.Count;
            // Position 9 needs at least ten tokens; a nine-token list returns here with the flag
            // still NULL.
            if (count < 10)
            {
                return;
            }
            IFCEntityToken entityToken = entityTokens[9];
            // Token at index 9 is read without a null check, unlike the other parsers here.
            string buffer = entityToken.EntityTokenBuffer;
            m_eInteriorOrExteriorSpace = String2IFCInternalOrExternalEnum(buffer);

            if (count < 11)
            {
                return;
            }
            entityToken = entityTokens[10];
            buffer = entityToken.EntityTokenBuffer;
            // A buffer for which GetReferenceIndex yields -1 leaves the elevation null.
            int referenceIndex = Base.IFCUtil.GetReferenceIndex(buffer);
            if (referenceIndex != -1)
            {
                this.m_oElevationWithFlooring = new Common.Value.IFCLengthMeasure(new IFCObjectReference(referenceIndex));
            }


        }

        public static Mirilix.IFC.Base.IFCBasicObject GenerateSpaceFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }
            IFCEntityTokenList entityParentToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityParentToken == null || entityParentToken.Children == null)
            {
                return null;
            }

            IFCSpace space = new IFCSpace(index);
            space.GenerateMembersFromEntityTokens(entityParentToken.Children);
            return space;
        }

        /// <summary>
        /// Matches after trimming and upper-casing, so " .internal. " gives INTERNAL. Null, empty
        /// or unlisted text gives NULL, which is different from an explicit ".NOTDEFINED.".
        /// </summary>
        public static Mirilix.IFC.Data.IFCInternalOrExternalEnum String2IFCInternalOrExternalEnum(string buffer)
        {
            IFCInternalOrExternalEnum type = IFCInternalOrExternalEnum.NULL;
            if (string.IsNullOrEmpty(buffer) == true)
            {
                return type;
            }
            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".INTERNAL.":
                    {
                        type = IFCInternalOrExternalEnum.INTERNAL;
                        break;
                    }
                case ".EXTERNAL.":
                    {
                        type = IFCInternalOrExternalEnum.EXTERNAL;
                        break;
                    }
                case ".NOTDEFINED.":
                    {
                        type = IFCInternalOrExternalEnum.NOTDEFINED;
                        break;
                    }
                default:
                    {
                        type = IFCInternalOrExternalEnum.NULL;
                        break;
                    }
            }

            return type;
        }
    }
}
