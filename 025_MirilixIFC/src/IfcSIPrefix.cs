/*
 * Converts the SI prefix enumeration tokens .EXA. through .ATTO. to and from an enum, and reads
 * that value out of a parsed token list. GenerateIfcSIPrefixFromEntityTokenList is the entry
 * point. It consumes optional tokens and returns null for them. It turns reference tokens into
 * unresolved reference objects. Otherwise it hands a token list to
 * GenerateMembersFromEntityTokens, which lets the base class read first and then parses one token
 * through String2EnumType. Callers parsing a larger entity move on to the next attribute through
 * the shared ref position, so each path must leave it just past what it consumed.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcSIPrefix : IFC.Base.IFCBasicObject
    {
        public enum IfcSIPrefixEnum
        {
            EXA,
            PETA,
            TERA,
            GIGA,
            MEGA,
            KILO,
            HECTO,
            DECA,
            DECI,
            CENTI,
            MILLI,
            MICRO,
            NANO,
            PICO,
            FEMTO,
            ATTO,
            /// <summary>
            /// This is also the result for any text String2EnumType does not recognise, and the
            /// starting value set by the index and reference constructors. EnumType2String writes
            /// it as String.Empty.
            /// </summary>
            EMPTY_STRING // empty string
        }

        public IfcSIPrefix.IfcSIPrefixEnum Value { get; set; }

        public IfcSIPrefix(int index = -1)
            : base(index)
        {
            Value = IfcSIPrefixEnum.EMPTY_STRING;
        }
        
        public IfcSIPrefix(IFC.Data.IFCObjectReference objectReference)
          : base(objectReference)
        {
            Value = IfcSIPrefixEnum.EMPTY_STRING;
        }

        public IfcSIPrefix(String enumTypeName, int index = -1)
            : base(index)
        {
            Value = IfcSIPrefix.String2EnumType(enumTypeName);
        }
        
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The base call runs first so it can consume its own tokens. The prefix is then the
            // token at position, and the post-increment leaves position on the following token. An
            // index at or past the end of the list makes the List indexer throw.
            Value = IfcSIPrefix.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        
        public static IFC.Base.IFCBasicObject GenerateIfcSIPrefixFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or an exhausted position yields null without moving position. An
            // optional token is consumed and also yields null, so the caller still lands on its
            // next attribute.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcSIPrefix obj = new IfcSIPrefix(index);

            string typeWord = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeWord);

            // In the typed form, the type word is followed by a nested token list whose first
            // child holds the enum token, and both tokens are consumed. If the token after the
            // type word is not a list, null is returned with position already one step past the
            // type word.
            if (type == "IFCSIPREFIX")
            {
                ++position;
                // generate from entity token List
                IFCEntityTokenList inner = entityTokens[position] as IFCEntityTokenList;
                if (inner == null) return null;

                int innerPosition = 0;
                obj.GenerateMembersFromEntityTokens(inner.Children, ref innerPosition);

                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeWord);

                // A non-negative index means the token names another object. The returned
                // reference object gets no index argument and keeps Value at EMPTY_STRING until it
                // is resolved from the object dictionary.
                if (referenceIndex >= 0)
                {
                    // token is a reference
                    ++position;
                    return new IfcSIPrefix(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }

                // otherwise generate as string
                obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return obj;
        }
        
        /// <summary>
        /// Trims and upper-cases the text, then matches it with its surrounding dots. So " .kilo. "
        /// gives KILO, while "KILO" without dots falls to EMPTY_STRING. Null and empty text skip
        /// normalising, and a switch on a null string goes to default, so both yield EMPTY_STRING.
        /// </summary>
        public static IfcSIPrefixEnum String2EnumType(String enumTypeName)
        {
            IfcSIPrefixEnum enumTypeConstant = IfcSIPrefixEnum.EMPTY_STRING;

            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".EXA.":
                    enumTypeConstant = IfcSIPrefixEnum.EXA;
                    break;
                case ".PETA.":
                    enumTypeConstant = IfcSIPrefixEnum.PETA;
                    break;
                case ".TERA.":
                    enumTypeConstant = IfcSIPrefixEnum.TERA;
                    break;
                case ".GIGA.":
                    enumTypeConstant = IfcSIPrefixEnum.GIGA;
                    break;
                case ".MEGA.":
                    enumTypeConstant = IfcSIPrefixEnum.MEGA;
                    break;
                case ".KILO.":
                    enumTypeConstant = IfcSIPrefixEnum.KILO;
                    break;
                case ".HECTO.":
                    enumTypeConstant = IfcSIPrefixEnum.HECTO;
                    break;
                case ".DECA.":
                    enumTypeConstant = IfcSIPrefixEnum.DECA;
                    break;
                case ".DECI.":
                    enumTypeConstant = IfcSIPrefixEnum.DECI;
                    break;
                case ".CENTI.":
                    enumTypeConstant = IfcSIPrefixEnum.CENTI;
                    break;
                case ".MILLI.":
                    enumTypeConstant = IfcSIPrefixEnum.MILLI;
                    break;
                case ".MICRO.":
                    enumTypeConstant = IfcSIPrefixEnum.MICRO;
                    break;
                case ".NANO.":
                    enumTypeConstant = IfcSIPrefixEnum.NANO;
                    break;
                case ".PICO.":
                    enumTypeConstant = IfcSIPrefixEnum.PICO;
                    break;
                case ".FEMTO.":
                    enumTypeConstant = IfcSIPrefixEnum.FEMTO;
                    break;
                case ".ATTO.":
                    enumTypeConstant = IfcSIPrefixEnum.ATTO;
                    break;
                default:
                    enumTypeConstant = IfcSIPrefixEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }
        
        /// <summary>
        /// This is the inverse of String2EnumType. MEGA becomes ".MEGA." and EMPTY_STRING becomes
        /// String.Empty, and parsing either result returns the same constant.
        /// </summary>
        public static string EnumType2String(IfcSIPrefixEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcSIPrefixEnum.EMPTY_STRING) return String.Empty;

            string enumTypeNameString = "." + Enum.GetName(typeof(IfcSIPrefixEnum), enumTypeConstant) + ".";
            return enumTypeNameString;
        }
    }
}
