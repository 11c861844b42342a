/*
 * Holds the profile type and profile name used by profile definitions, fills them from an
 * attribute token list, and later resolves a name given as a reference.
 * GenerateMembersFromEntityTokens reads the type from token 0 through String2IFCProfileTypeEnum
 * and the name from token 1. IFCParameterizedProfileDef calls it before reading its own tokens,
 * and its ResolveReferences likewise runs this base step before handling the position.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCProfileDef : IFCBasicObject
    {
        #region Type Attributes

        protected IFCProfileTypeEnum m_eProfileType;

        protected IFCLabel m_oProfileName;

        #endregion

        #region Getter / Setter

        public IFCProfileTypeEnum ProfileType
        {
            get { return m_eProfileType; }
            set { m_eProfileType = value; }
        }

        public IFCLabel ProfileName
        {
            get { return m_oProfileName; }
            set { m_oProfileName = value; }
        }

        #endregion

        #region Constructors

        public IFCProfileDef(int index = (-1))
            : base(index)
        {
        }

        public IFCProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
            {
                return;
            }
            // Only a name held as a reference placeholder is resolved. If its index is missing
            // from the dictionary, or maps to something other than an IFCLabel, ProfileName
            // becomes null.
            if (ProfileName == null || !ProfileName.IsReference())
            {
                return;
            }
            int iIndex = ProfileName.ObjectReference.ReferenceIndex;
            IFCLabel oLabel = null;
            if (objectDictionary.ContainsKey(iIndex))
            {
                oLabel = objectDictionary[iIndex] as IFCLabel;
            }
            ProfileName = oLabel;
        }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
            // Both members are reset first, so an empty or null list leaves the type NULL and the
            // name null rather than keeping values from a previous call.
            m_eProfileType = IFCProfileTypeEnum.NULL;
            m_oProfileName = null;
            if (entityTokens == null || entityTokens.Count == 0)
            {
                return;
            }
            int iEntityTokenListSize = entityTokens.Count;

            //  Get the profile type, which is the first token
            int iCounter = 0;
            IFCEntityToken oEntityToken = entityTokens[iCounter];
            string sBuffer = oEntityToken.EntityTokenBuffer;
            m_eProfileType = String2IFCProfileTypeEnum(sBuffer);

            //  When there are no more we can stop looking
            if (iEntityTokenListSize < (1 + 1))
            {
                return;
            }

            //  Get the profile name, token #2
            iCounter = 1;
            oEntityToken = entityTokens[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;

            //  On some profiles, this is missing OR it is specified as a quoted string
            //
            //28 | #2=IFCPROFILEDEF(.AREA.,$,#3,$);
            //29 | #3=IFCRECTANGLEPROFILEDEF(.AREA.,'1 1/2" x 3 5/8"',#6,1.5,3.625);

            //  Is the profile name a reference?
            int iReferenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
            // Any name token for which GetReferenceIndex gives -1 leaves ProfileName null, so only
            // names written as references are kept.
            if (iReferenceIndex != -1)
            {
                m_oProfileName = new IFCLabel(new IFCObjectReference(iReferenceIndex));                
            }
        
        }

        /// <summary>
        /// Trims and upper-cases before matching, so " .area. " gives AREA. Null, empty or any
        /// other token, including one without the surrounding dots, gives NULL.
        /// </summary>
        public static IFCProfileTypeEnum String2IFCProfileTypeEnum(string buffer)
        {
            IFCProfileTypeEnum eIFCProfileTypeEnum = IFCProfileTypeEnum.NULL;
            if (string.IsNullOrEmpty(buffer))
            {
                return eIFCProfileTypeEnum;
            }
            buffer = buffer.Trim().ToUpperInvariant();

            switch (buffer)
            {
                case ".CURVE.":
                {
                    eIFCProfileTypeEnum = IFCProfileTypeEnum.CURVE;
                    break;
                }
                case ".AREA.":
                {
                    eIFCProfileTypeEnum = IFCProfileTypeEnum.AREA;
                    break;
                }
                default:
                {
                    eIFCProfileTypeEnum = IFCProfileTypeEnum.NULL;
                    break;
                }
            }
            return eIFCProfileTypeEnum;
        }

    }
}
