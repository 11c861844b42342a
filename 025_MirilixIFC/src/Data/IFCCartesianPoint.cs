/*
 * Stores a point as up to three float coordinates, with a count of how many are in use. The
 * factory reads the first child of the entity's attribute list as the coordinate list and copies
 * its values in order.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.IFC.Data
{
    public class IFCCartesianPoint : IFCBasicObject
    {
        public const string IFC_CARTESIAN_POINT = "IFCCARTESIANPOINT";

        #region Members
        protected float[] m_oDimensions;
        public float[] Dimensions { get { return m_oDimensions; } }

        protected int m_iDimensionCount;
        public int DimensionCount { get { return m_iDimensionCount; } set { m_iDimensionCount = value; } }
        #endregion

        //Constructors
        public IFCCartesianPoint(int index = -1, int dimensionCount = 2) : base(index)
        {
            // Clamps the requested count into 2..3 while the array always has three slots, so
            // unused coordinates stay 0.
            if (dimensionCount < 2) dimensionCount = 2;
            if (dimensionCount > 3) dimensionCount = 3;
            m_oDimensions = new float[3];
            m_iDimensionCount = dimensionCount;
        }

        public IFCCartesianPoint(IFCObjectReference objectReference) : base(-1)
        {
            m_oObjectReference = objectReference;
        }

        // My function that create an object from an Entity
        static public IFCBasicObject GenerateCartesianPointFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren))
                return null;

            if (!(oChildren.Children[0] is IFCEntityTokenList oDimension))
                return null;

            IFCCartesianPoint oCartesianPoint = new IFCCartesianPoint(index);

            int iIndex = 0;
            foreach (IFCEntityToken oToken in oDimension.Children)
            {
                float fValue = 0f;
                // A failed parse leaves 0, so a token that is not a number becomes a 0 coordinate.
                float.TryParse(oToken.EntityTokenBuffer, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue);
                oCartesianPoint.Dimensions[iIndex++] = fValue;
                // Stops after three values: the list (1.,2.,3.,4.) stores 1, 2 and 3 and ends with
                // a count of 3.
                if (iIndex == 3)
                    break;
            }
            // The count written here is the number of values read, and the setter does not clamp
            // it, so a one-value list gives 1.
            oCartesianPoint.DimensionCount = iIndex;

            return oCartesianPoint;
        }
    }
}
