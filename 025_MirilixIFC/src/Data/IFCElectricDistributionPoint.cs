using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An electric distribution point represents a transformation point to a number of electrical flow components and
    /// such the start of a branch of an electric distribution system. Typical HVAC entities include the switch board,
    /// distribution board, motor control centre, alarm panels and so on.  
    /// </summary>
    public class IFCElectricDistributionPoint : IFCFlowController
    {
        #region Protected
        /// <summary>
        /// Predefined types of electric distribution point element.
        /// </summary>
        protected IFCElectricDistributionPointFunctionEnum m_eDistributionPointFunction;
        /// <summary>
        /// Holds the label that accompanies a USERDEFINED function; it stays null when the token is
        /// the missing marker.
        /// </summary>
        protected IFCLabel m_oUserDefinedFunction;
        #endregion
        #region Properties
        public IFCElectricDistributionPointFunctionEnum DistributionPointFunction { get { return m_eDistributionPointFunction; } set { m_eDistributionPointFunction = value; } }
        public IFCLabel UserDefinedFunction { get { return m_oUserDefinedFunction; } set { m_oUserDefinedFunction = value; } }
        #endregion
        #region Constructors
        /// <summary>
        /// This constructor initializes the class. It is called by derived classes using base(index).
        /// </summary>
        /// <param name="index">This is the index of the STP line in the IFC file.
        /// </param>
        public IFCElectricDistributionPoint(int index = -1) : base (index)
        {

        }
        /// <summary>
        /// This constructor creates a class with an object reference. It is called by derived classes using base(objectReference).
        /// </summary>
        /// <param name="objectReference">This is the index of the STP line in the IFC file, that has yet to be create, or a string
        /// that is a place holder for the actual STP text.
        /// </param>
        public IFCElectricDistributionPoint(IFCObjectReference objectReference):base(objectReference)
        {

        }
        #endregion

        #region Functions

        /// <summary>
        /// Both fields are reset before the length checks, so a short token list leaves them as
        /// NULL and null rather than keeping older values.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            m_eDistributionPointFunction = IFCElectricDistributionPointFunctionEnum.NULL;
            m_oUserDefinedFunction = null;

            if (entityTokens == null) { return; }

            int pCnt = entityTokens.Count;
            // The function enum is the ninth attribute (index 8), after the eight read by the base
            // classes; with fewer tokens it stays NULL.
            if (pCnt < 9) { return; }
            IFCEntityToken entityToken = entityTokens[8];
            string buffer = entityToken.EntityTokenBuffer;
            m_eDistributionPointFunction = String2IFCElectricDistributionPointFunctionEnum(buffer);

            // The user defined label is the tenth attribute (index 9) and is optional.
            if (pCnt < 10) { return; }
            entityToken = entityTokens[9];
            buffer = entityToken.EntityTokenBuffer;

            if (!IFCUtil.IsMissingIdentifier(buffer))
            {
                m_oUserDefinedFunction = new IFCLabel(buffer);
            }
        }

        /// <summary>
        /// Unlike the sibling factories, a malformed record yields an IFCUnknownObject rather than
        /// null, so callers must check the type and not only for null.
        /// </summary>
        public static IFCBasicObject GenerateElectricDistributionPointFromEntity(IFCEntity ifcEntity,Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < 2)
            {
                return new IFCUnknownObject(index);
            }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null || entityTokens.Children == null)
            {
                return new IFCUnknownObject(index);
            }

            IFCElectricDistributionPoint elementObject = new IFCElectricDistributionPoint(index);
            elementObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return elementObject;
        }

        /// <summary>
        /// Matching is done on the trimmed, upper-cased STEP enumeration text including its
        /// surrounding dots, so ".switchboard." matches but "SWITCHBOARD" does not.
        /// </summary>
        public static IFCElectricDistributionPointFunctionEnum String2IFCElectricDistributionPointFunctionEnum(string buffer)
        {
            IFCElectricDistributionPointFunctionEnum result = IFCElectricDistributionPointFunctionEnum.NULL;
            if (string.IsNullOrEmpty(buffer)) { return result; }
            buffer = buffer.Trim().ToUpperInvariant();

            switch (buffer)
            {
                case ".ALARMPANEL.":
                    result = IFCElectricDistributionPointFunctionEnum.ALARMPANEL;
                    break;
                case ".CONSUMERUNIT.":
                    result = IFCElectricDistributionPointFunctionEnum.CONSUMERUNIT;
                    break;
                case ".CONTROLPANEL.":
                    result = IFCElectricDistributionPointFunctionEnum.CONTROLPANEL;
                    break;
                case ".DISTRIBUTIONBOARD.":
                    result = IFCElectricDistributionPointFunctionEnum.DISTRIBUTIONBOARD;
                    break;
                case ".GASDETECTORPANEL.":
                    result = IFCElectricDistributionPointFunctionEnum.GASDETECTORPANEL;
                    break;
                case ".INDICATORPANEL.":
                    result = IFCElectricDistributionPointFunctionEnum.INDICATORPANEL;
                    break;
                case ".MIMICPANEL.":
                    result = IFCElectricDistributionPointFunctionEnum.MIMICPANEL;
                    break;
                case ".MOTORCONTROLCENTRE.":
                    result = IFCElectricDistributionPointFunctionEnum.MOTORCONTROLCENTRE;
                    break;
                case ".SWITCHBOARD.":
                    result = IFCElectricDistributionPointFunctionEnum.SWITCHBOARD;
                    break;
                case ".USERDEFINED.":
                    result = IFCElectricDistributionPointFunctionEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    result = IFCElectricDistributionPointFunctionEnum.NOTDEFINED;
                    break;
                // Unknown, empty or null text maps to NULL, which is different from NOTDEFINED.
                default:
                    result = IFCElectricDistributionPointFunctionEnum.NULL;
                    break;
            }

            return result;
        }
        #endregion
    }
}
