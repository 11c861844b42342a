using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// A solid formed by sweeping an area along a directrix for a specified distance. (Sweeping works by positioning
    /// the profile so that it is normal to the directrix at the specified distance. There must be 1 and only 1 profile.)
    /// The work is carried out by sweeping the coordinate system defined in IFCSweptAreaSolid.Position along the depth
    /// (section distance moved) in the ExtrudedDirection.
    /// </summary>
    public class IFCExtrudedAreaSolid : IFCSweptAreaSolid
    {
        #region Protected
        /// <summary>
        /// The direction in which the area (the directrix) will be swept.
        /// </summary>
        protected IFCDirection m_oExtrudedDirection;
        /// <summary>
        /// Derived analytical property.
        /// Computed as: 
        /// IFCExtrudedAreaSolid.Depth.
        /// </summary>
        protected IFCPositiveLengthMeasure m_oDepth;
        #endregion
        #region Properties
        public IFCDirection ExtrudedDirection { get { return m_oExtrudedDirection; } set { m_oExtrudedDirection = value; } }
        public IFCPositiveLengthMeasure Depth { get { return m_oDepth; } set { m_oDepth = value; } }
        #endregion
        #region Constructors
        public IFCExtrudedAreaSolid(int index = -1) : base(index)
        {

        }
        public IFCExtrudedAreaSolid(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion
        #region Functions

        /// <summary>
        /// This method fills in all the class members based on the input STP file line
        /// </summary>
        /// <param name="entityTokens"> This parameter is the STP file line.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            m_oExtrudedDirection = null;
            m_oDepth = null;

            if (entityTokens == null || entityTokens.Count < 3) { return; }
            int cnt = entityTokens.Count;

            IFCEntityToken entityToken = entityTokens[2];
            string buffer = entityToken.EntityTokenBuffer;
            // The extrusion direction is the third attribute (index 2); it starts as a placeholder
            // reference and becomes a real object in ResolveReferences.
            int refIndex = IFCUtil.GetReferenceIndex(buffer);
            if (refIndex != -1)
            {
                m_oExtrudedDirection = new IFCDirection(new IFCObjectReference(refIndex));
            }

            // The depth is the fourth attribute (index 3); an unparsable value becomes a depth of
            // 0, because TryParse yields 0 on failure.
            if (cnt < 4) { return; }
            entityToken = entityTokens[3];
            buffer = entityToken.EntityTokenBuffer;
            float tmp = 0;
            float.TryParse(buffer, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmp);
            m_oDepth = new IFCPositiveLengthMeasure(tmp);
        }


        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            // Only a direction that is still a reference placeholder gets replaced here.
            if (objectDictionary == null) { return; }

            if (ExtrudedDirection == null || !ExtrudedDirection.IsReference()) { return; }

            int iRef = ExtrudedDirection.ObjectReference.ReferenceIndex;
            IFCDirection replacement = null;

            if (objectDictionary.ContainsKey(iRef))
            {
                replacement = objectDictionary[iRef] as IFCDirection;
            }

            // A reference that is not in the dictionary, or that points to a non-direction, leaves
            // ExtrudedDirection as null instead of keeping the placeholder.
            ExtrudedDirection = replacement;
        }

        public static IFCBasicObject GenerateExtrudedAreaSolidFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return null;
            }

            IFCExtrudedAreaSolid solidObject = new IFCExtrudedAreaSolid(index);
            // Children is passed without a null check, so the member parser has to cope with a
            // null list.
            solidObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return solidObject;
        }
        #endregion
    }
}
