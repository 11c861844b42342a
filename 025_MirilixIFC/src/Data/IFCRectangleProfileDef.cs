namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;
    using System.Globalization;

    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data.Common;

    /// <summary>
    /// IfcRectangleProfileDef
    /// 
    /// IfcRectangleProfileDef defines a parameterized rectangle, and oriented in the 2D plane. The rectangle is defined by:
    ///    - the profile type identifying whether it is closed (AREA) or just the outline (CURVE) of the rectangle.
    ///    - the optional profile name.
    ///    - a 2D axis placement that defines the origin of the rectangle and the directions of the X and Y axes; if omitted, the position and orientation is left to the application.
    ///    - the extent defined along the direction of the local X axis (perpendicular to the Y axis).
    ///    - the extent defined along the direction of the local Y axis (perpendicular to the X axis).
    ///
    /// NOTE - when applied to the definition of arbitrarily closed profiles (IfcArbitraryClosedProfileDef) or arbitrarily open profiles (IfcArbitraryOpenProfileDef), the extents given by XDim and YDim define the bounding box of the rectangle.
    /// </summary>
    public class IFCRectangleProfileDef : IFCParameterizedProfileDef
    {
        #region Member Variables
        /// <summary>
        /// IfcPositiveLengthMeasure
        /// 
        /// The extent defined along the direction of the local X axis.
        /// </summary>
        protected IFCPositiveLengthMeasure m_oXDim;

        /// <summary>
        /// IfcPositiveLengthMeasure
        /// 
        /// The extent defined along the direction of the local Y axis.
        /// </summary>
        protected IFCPositiveLengthMeasure m_oYDim;
        #endregion

        #region Public Properties
        /// <summary>
        /// IfcPositiveLengthMeasure
        /// 
        /// The extent defined along the direction of the local X axis.
        /// </summary>
        public IFCPositiveLengthMeasure XDim
        {
            get { return m_oXDim; }
            set { m_oXDim = value; }
        }

        /// <summary>
        /// IfcPositiveLengthMeasure
        /// 
        /// The extent defined along the direction of the local Y axis.
        /// </summary>
        public IFCPositiveLengthMeasure YDim
        {
            get { return m_oYDim; }
            set { m_oYDim = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCRectangleProfileDef(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCRectangleProfileDef(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            return;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If the object has the formal entity parameters, this method can be used to populate the object with those parameters.
        /// </summary>
        /// <param name="entityTokens">Entity parameter tokens.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            m_oXDim = null;
            m_oYDim = null;

            // XDim is the fourth parameter, index 3, after the parameters read by the base class;
            // anything shorter leaves both sizes null.
            if (entityTokens == null || entityTokens.Count < 4) //At least 4 entity parameters
            {
                return;
            }


            // nModIndex is an offset added to both positions; at 0, XDim is read from index 3 and
            // YDim from index 4.
            int nModIndex = 0;
            //XDim -  IfcPositiveLengthMeasure
            int nEntityTokenCount = entityTokens.Count;
            IFCEntityToken paramToken = entityTokens[3 + nModIndex];
            string buffer = paramToken.EntityTokenBuffer;

            float fXDim = 0.0f;
            // TryParse uses the invariant culture and gives 0 on failure, so text that cannot be
            // read produces a size of 0 rather than null.
            float.TryParse(buffer, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fXDim);
            // A measure is always created once four parameters exist, whether or not parsing
            // succeeded.
            m_oXDim = new IFCPositiveLengthMeasure(fXDim);

            // With exactly four parameters only XDim is set and YDim stays null.
            if (nEntityTokenCount < 5)
            {
                return;
            }

            //YDim -  IfcPositiveLengthMeasure
            paramToken = entityTokens[4 + nModIndex];
            buffer = paramToken.EntityTokenBuffer;

            float fYDim = 0.0f;
            // The same rule applies as for XDim: a failed parse gives 0.
            float.TryParse(buffer, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fYDim);
            m_oYDim = new IFCPositiveLengthMeasure(fYDim);
        }
        #endregion
        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCRectangleProfileDef from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>RectangleProfileDef</returns>
        public static IFCBasicObject GenerateRectangleProfileDefFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            // Children is not checked here; a null list reaches GenerateMembersFromEntityTokens,
            // which returns early on null after the base call.
            if (paramTokenList == null) { return null; }
            
            IFCRectangleProfileDef newRectangleProfileDef = new IFCRectangleProfileDef(index);
            newRectangleProfileDef.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newRectangleProfileDef;
        }
        #endregion
    }
}
