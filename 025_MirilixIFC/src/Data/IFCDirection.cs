namespace Mirilix.IFC.Data
{
    /// <summary>
    /// This entity defines a direction. In 3D the direction is specified by its direction ratios. In 2D the direction is defined by the direction ratios or by an angle. In this case the base class DirectionRatios can hold both types of information.
    /// </summary>
    public class IFCDirection : IFCGeometricRepresentationItem
    {
        /// <summary>
        /// 2D or 3D vector of direction ratios 
        /// </summary>
        protected float[] m_oDirectionRatios;
        /// <summary>
        /// Count of meaningful entries in DirectionRatios; it can be smaller than the array length,
        /// because the index constructor always allocates three slots.
        /// </summary>
        protected int     m_iDim;
        /// <summary>
        /// Assigning a new array resets Dim to its length, or to 0 for null, so set Dim after
        /// DirectionRatios if a smaller count is wanted.
        /// </summary>
        public float[] DirectionRatios { get { return m_oDirectionRatios; } set { m_oDirectionRatios = value; if (m_oDirectionRatios == null) { m_iDim = 0; } else { m_iDim = m_oDirectionRatios.Length; } } }
        public int Dim { get { return m_iDim; } set { m_iDim = value; } }
        /// <summary>
        /// The dimension is clamped to 2..3, so 1 becomes 2 and 5 becomes 3, while the array always
        /// has three slots.
        /// </summary>
        public IFCDirection(int index = -1, int dimensionCount = 2) : base(index)
        {
            if (dimensionCount < 2) { dimensionCount = 2; }
            if (dimensionCount > 3) { dimensionCount = 3; }
            m_oDirectionRatios = new float[3];
            m_iDim = dimensionCount;
        }
        /// <summary>
        /// This constructor leaves DirectionRatios and Dim unset; it only marks a reference that
        /// ResolveReferences replaces later.
        /// </summary>
        public IFCDirection(IFCObjectReference objectReference) : base(objectReference)
        {

        }
        /// <summary>
        /// The array is stored as given, and Dim follows its length, or 0 for null.
        /// </summary>
        public IFCDirection(float[] directionRatios, int index = -1) : base(index)
        {
            m_oDirectionRatios = directionRatios;
            if (directionRatios == null)
            {
                m_iDim = 0;
                return;
            }
            m_iDim = directionRatios.Length;
        }
        /// <summary>
        /// Expects two top-level tokens, the second holding one nested list of ratios; any other
        /// shape yields null.
        /// </summary>
        public static Base.IFCBasicObject GenerateDirectionFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return null;
            }

            entityTokens = entityTokens.Children[0] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return null;
            }

            // The default dimension of 2 is overwritten by the parsed count below.
            IFCDirection result = new IFCDirection(index);

            System.Collections.Generic.List<IFCEntityToken> children = entityTokens.Children;
            int pCnt = 0;
            float tmp = 0;
            foreach (IFCEntityToken e in children)
            {
                // A ratio that fails to parse is stored as 0, because TryParse sets tmp to 0 on
                // failure.
                float.TryParse(e.EntityTokenBuffer, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out tmp);
                result.DirectionRatios[pCnt++] = tmp;
                // At most three ratios are read; any further tokens are ignored, so the fixed
                // array cannot overflow.
                if (pCnt == 3) { break; }
            }

            // Dim is the number of ratios read, so "(1.,0.)" gives Dim 2 and an empty list gives
            // Dim 0.
            result.Dim = pCnt;

            return result;
        }
    }
}
