using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    //The IfcAssemblyPlaceEnum is an enumeration that lists, as terminals, the alternative facilities available for the assembly of components including final assemblies.  
    //Available values:
    //SITE Indicates that the product is designated for assembly at the construction site.
    //FACTORY Indicates that the product is designated for assembly at a factory.
    //NOTDEFINED No assembly place defined.
    public class IfcAssemblyPlaceEnum : IFCBasicObject
    {
        #region Enums

        public enum IfcAssemblyPlaceEnumEnum
        {
            SITE, //Indicates that the product is designated for assembly at the construction site.
            FACTORY, //Indicates that the product is designated for assembly at a factory.
            NOTDEFINED, //No assembly place defined.
            /// <summary>
            /// Not a schema value. It marks an unset or unrecognised place and is written as an
            /// empty string, unlike NOTDEFINED, which is a real value.
            /// </summary>
            EMPTY_STRING
        } //TYPE IfcAssemblyPlaceEnum = ENUMERATION OF (SITE, FACTORY, NOTDEFINED);

        #endregion


        #region Attributes

        public IfcAssemblyPlaceEnumEnum Value { get; set; }

        #endregion

        public IfcAssemblyPlaceEnum(int index = -1)
            : base(index)
        {
            // A new instance starts unset until a token is parsed.
            Value = IfcAssemblyPlaceEnumEnum.EMPTY_STRING;
        }

        public IfcAssemblyPlaceEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcAssemblyPlaceEnumEnum.EMPTY_STRING;
        }

        public IfcAssemblyPlaceEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The token is expected in dotted form, for example ".FACTORY.".
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcAssemblyPlaceEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            IfcAssemblyPlaceEnum newObj = new IfcAssemblyPlaceEnum(index);


            string tempString = entityTokens[position].EntityTokenBuffer;
            string strParseName = IFCDataTransformation.GetType(tempString);

            // it does exist as a normal token within the definition of something else
            if (strParseName == "IFCASSEMBLYPLACEENUM")
            {
                position++;
                IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
                if (eT == null) return null;

                int i = 0;
                newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

                position++;
            }
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                if (referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcAssemblyPlaceEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // Bare enum token that is not a reference: it is parsed in place.
                    newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return newObj;
        }

        /// <summary>
        /// Matching trims and upper-cases the text first, so ".site." gives SITE. Null, empty or
        /// unknown text gives EMPTY_STRING.
        /// </summary>
        public static IfcAssemblyPlaceEnumEnum String2EnumType(string enumTypeName)
        {
            IfcAssemblyPlaceEnumEnum enumType = IfcAssemblyPlaceEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {                
                case ".SITE.":
                    enumType = IfcAssemblyPlaceEnumEnum.SITE;
                    break;

                case ".FACTORY.":
                    enumType = IfcAssemblyPlaceEnumEnum.FACTORY;
                    break;

                case ".NOTDEFINED.":
                    enumType = IfcAssemblyPlaceEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumType = IfcAssemblyPlaceEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// EMPTY_STRING is written as "", and any other value is wrapped in dots, for example SITE
        /// becomes ".SITE.".
        /// </summary>
        public static string EnumType2String(IfcAssemblyPlaceEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcAssemblyPlaceEnumEnum.EMPTY_STRING) return string.Empty;
            string rString = @"." + Enum.GetName(typeof(IfcAssemblyPlaceEnumEnum), enumTypeConstant) + @".";
            return rString;
        }
    }
}
