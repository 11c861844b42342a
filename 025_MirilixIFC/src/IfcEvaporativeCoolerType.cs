/*
 * Reads an evaporative cooler type and its predefined-type enumeration from tokenized input, and
 * later resolves references in both. The owning type's generator locates the attribute list. Its
 * member parser lets the base consume the inherited attributes, then hands the next token to the
 * enumeration's generator, which accepts a typed wrapper, a reference index or a bare dotted
 * literal. String2EnumType and EnumType2String convert between that dotted text and the nested
 * enum, with EMPTY_STRING standing for text that matches no member. ResolveReferences must run
 * after parsing, once the dictionary holds the parsed entities by reference index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
   /// <summary>
   /// Type definition from IFC2X3
   /// HISTORY : New entity in IFC2x2.
   /// </summary>
   public class IfcEvaporativeCoolerType : IfcEnergyConversionDeviceType
   {     
      /// <summary>
      /// Identifies the predefined types of an evaporative cooler from which the type required may be set.
      /// </summary>
      public IfcEvaporativeCoolerTypeEnum PredefinedType { get; set; }

      #region Constructors
      
      /// <summary>
      /// The generator forwards its own index argument here; -1 is used when the caller supplies
      /// none.
      /// </summary>
      public IfcEvaporativeCoolerType(int index = -1)
          : base(index)
      {
      }

      public IfcEvaporativeCoolerType(IFCObjectReference objectReference)
          : base(objectReference)
      {
      }

      #endregion 

      #region Methods
      
      /// <summary>
      /// Attributes are positional. The base consumes the inherited ones first, leaving position on
      /// the token that belongs to PredefinedType.
      /// </summary>
      protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
      {
         if (entityTokens == null)
         {
            return;
         }
          
         base.GenerateMembersFromEntityTokens(entityTokens, ref position);
         // This must follow the base call, or the enumeration would be read from an inherited
         // attribute's token. The cast holds because the enumeration generator returns only an
         // IfcEvaporativeCoolerTypeEnum or null.
         this.PredefinedType = (IfcEvaporativeCoolerTypeEnum)IfcEvaporativeCoolerTypeEnum.GenerateIfcEvaporativeCoolerTypeEnumFromEntityTokenList(entityTokens, ref position);
      }

      /// <summary>
      /// Returns null when the list is null, exhausted or holds an optional token at position; the
      /// optional token is stepped over. An index token yields a reference-only object; otherwise a
      /// new instance is filled from the attribute list. The outer position moves just past that
      /// list, while the children are read with a fresh cursor from 0, so the member parser cannot
      /// shift the caller's position.
      /// </summary>
      public static IFCBasicObject GenerateIfcEvaporativeCoolerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
      {
         if (entityTokens == null || position >= entityTokens.Count)
         {
            return null;
         }

         if (entityTokens[position].IsOptional())
         {
            ++position;
            return null;
         }
         
         string buffer         = entityTokens[position].EntityTokenBuffer;
         string entityTypeName = IFCDataTransformation.GetType(buffer);
         // The named form moves past the name onto the list. Otherwise, unless the token is a
         // reference, position is left unchanged and the current token must be the list itself.
         if (entityTypeName == "IFCEVAPORATIVECOOLERTYPE")
         {
            ++position;
         }
         else
         {
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               // The returned object holds no attributes, only the index in its ObjectReference.
               return new IfcEvaporativeCoolerType(new IFCObjectReference(refIndex));
            }
         }

         IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
         if (entityTokenList == null)
         {
            return null;
         }

         IfcEvaporativeCoolerType ret = new IfcEvaporativeCoolerType(index);
         ++position;  // Advanced to entityTokens[position], it begins with a '('

         int pos = 0;
         ret.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

         return ret;
      }

      /// <summary>
      /// With a null dictionary nothing is resolved, not even the inherited references, because the
      /// base call is skipped.
      /// </summary>
      public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
      {
         if (objectDictionary == null)
         {
            return;
         }

         // Inherited references are resolved first, then the one attribute this class adds.
         base.ResolveReferences(objectDictionary);

         int id = 0;

         // Only a value that came from an index token is looked up; an enumeration parsed inline
         // is kept as it is.
         if (this.PredefinedType != null && this.PredefinedType.IsReference())
         {
            id = this.PredefinedType.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(id))
            {
               if (!this.PredefinedType.IsSelectType())
               {
                  // The as cast yields null when the dictionary entry is of another type, which
                  // drops the value just as a missing id does.
                  this.PredefinedType = objectDictionary[id] as IfcEvaporativeCoolerTypeEnum;
               }
               else
               {
                  // A select type gets a fresh enumeration whose index is id and whose Value
                  // starts as EMPTY_STRING; that enumeration then resolves its own references.
                  this.PredefinedType = new IfcEvaporativeCoolerTypeEnum(id);
                  this.PredefinedType.ResolveReferences(objectDictionary);
               }
            }
            else // The object id point to was not found, equal to a missing, so set to optional.
            {
               this.PredefinedType = null;
            }
         }
      }
      #endregion
   }
   #region IfcEvaporativeCoolerTypeEnum

   /// <summary>
   /// Type declaration for IfcEvaporativeCoolerTypeEnum
   /// </summary>
   public class IfcEvaporativeCoolerTypeEnum : IFCBasicObject
   {
      /// <summary>
      /// Identifies the predefined types of an evaporative cooler from which the type required may be set.
      /// </summary>
      public IfcEvaporativeCoolerTypeEnumEnum Value { get; set; }

      /// <summary>
      /// EMPTY_STRING is the result for null, empty or unrecognized text, and EnumType2String turns
      /// it back into an empty string rather than a dotted name.
      /// </summary>
      public enum IfcEvaporativeCoolerTypeEnumEnum
      {
         DIRECTEVAPORATIVERANDOMMEDIAAIRCOOLER,
         DIRECTEVAPORATIVERIGIDMEDIAAIRCOOLER,
         DIRECTEVAPORATIVESLINGERSPACKAGEDAIRCOOLER,
         DIRECTEVAPORATIVEPACKAGEDROTARYAIRCOOLER,
         DIRECTEVAPORATIVEAIRWASHER,
         INDIRECTEVAPORATIVEPACKAGEAIRCOOLER,
         INDIRECTEVAPORATIVEWETCOIL,
         INDIRECTEVAPORATIVECOOLINGTOWERORCOILCOOLER,
         INDIRECTDIRECTCOMBINATION,
         USERDEFINED,
         NOTDEFINED,
         EMPTY_STRING
      }
      #region Constructors

      /// <summary>
      /// Value stays EMPTY_STRING until the member parser or String2EnumType assigns a real member.
      /// </summary>
      public IfcEvaporativeCoolerTypeEnum(int index = -1)
          : base(index)
      {
         this.Value = IfcEvaporativeCoolerTypeEnumEnum.EMPTY_STRING;
      }

      public IfcEvaporativeCoolerTypeEnum(IFCObjectReference objectReference)
         : base(objectReference)
      {
         this.Value = IfcEvaporativeCoolerTypeEnumEnum.EMPTY_STRING;
      }

      /// <summary>
      /// The text is converted at once, e.g. ".USERDEFINED." gives USERDEFINED, while unknown text
      /// gives EMPTY_STRING.
      /// </summary>
      public IfcEvaporativeCoolerTypeEnum(string enumTypeName, int index = -1)
         : base(index)
      {
         this.Value = String2EnumType(enumTypeName);
      }
      #endregion Constructors

      protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
      {
         if (entityTokens == null) return;
         base.GenerateMembersFromEntityTokens(entityTokens, ref position);
         // After the base call, the token at position is taken as the dotted literal and position
         // moves one past it, so the caller continues at the next attribute.
         this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
      }

      /// <summary>
      /// Generate IfcEvaporativeCoolerTypeEnum from entity token list.
      /// </summary>
      /// <param name="entityTokens">entityTokens[position] is the token for this type, IFCEVAPORATIVECOOLERTYPEENUM(...) or an integer ID.</param>
      /// <param name="position"></param>
      /// <param name="index"></param>
      /// <returns></returns>
      public static IFCBasicObject GenerateIfcEvaporativeCoolerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
      {
         // Three forms are accepted: IFCEVAPORATIVECOOLERTYPEENUM followed by a list that holds
         // the literal, an index reference, or the literal token itself. ret is created with index
         // before the form is known and is discarded on the reference path.
         if (entityTokens == null || position >= entityTokens.Count)
         {
            return null;
         }

         if (entityTokens[position].IsOptional())
         {
            ++position;
            return null;
         }

         IfcEvaporativeCoolerTypeEnum ret = new IfcEvaporativeCoolerTypeEnum(index);
         
         string buffer         = entityTokens[position].EntityTokenBuffer;
         string entityTypeName = IFCDataTransformation.GetType(buffer);
         if (entityTypeName == "IFCEVAPORATIVECOOLERTYPEENUM")
         {
            ++position;
            // In the typed form the name is followed by the list. Its children are parsed with a
            // local cursor, and position then moves past the list, two tokens in all.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
               return null;
            }

            int pos = 0;
            ret.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            ++position;  // Advanced past the token list
         }
         else
         {
            // A non-negative index means the token refers to another entity. Any other token is
            // treated below as the bare dotted literal and read straight from the outer list.
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               return new IfcEvaporativeCoolerTypeEnum(new IFCObjectReference(refIndex));
            }

            // This is an enumeration type.
            ret.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Position has been advanced to next location.
         }
         return ret;
      }

      /// <summary>
      /// Convert an IFCEvaporativeCoolerTypeEnum's enumeration type value in string to an IfcEvaporativeCoolerTypeEnumEnum's enumeration.
      /// </summary>
      /// <param name="enumTypeName"></param>
      /// <returns></returns>
      public static IfcEvaporativeCoolerTypeEnumEnum String2EnumType(string enumTypeName)
      {
         // Matching ignores case and surrounding whitespace but needs the enclosing dots. For
         // example, " .indirectevaporativewetcoil. " becomes ".INDIRECTEVAPORATIVEWETCOIL." and
         // matches, whereas "INDIRECTEVAPORATIVEWETCOIL" without dots falls to EMPTY_STRING.
         IfcEvaporativeCoolerTypeEnumEnum ret = IfcEvaporativeCoolerTypeEnumEnum.EMPTY_STRING;

         // The guard keeps Trim off a null string. Null or empty input reaches the switch
         // unchanged and lands in the default branch.
         if (!string.IsNullOrEmpty(enumTypeName))
         {
            enumTypeName = enumTypeName.Trim().ToUpperInvariant();
         }
         switch (enumTypeName)
         {
            case ".DIRECTEVAPORATIVERANDOMMEDIAAIRCOOLER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.DIRECTEVAPORATIVERANDOMMEDIAAIRCOOLER;
               break;
            case ".DIRECTEVAPORATIVERIGIDMEDIAAIRCOOLER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.DIRECTEVAPORATIVERIGIDMEDIAAIRCOOLER;
               break;
            case ".DIRECTEVAPORATIVESLINGERSPACKAGEDAIRCOOLER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.DIRECTEVAPORATIVESLINGERSPACKAGEDAIRCOOLER;
               break;
            case ".DIRECTEVAPORATIVEPACKAGEDROTARYAIRCOOLER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.DIRECTEVAPORATIVEPACKAGEDROTARYAIRCOOLER;
               break;
            case ".DIRECTEVAPORATIVEAIRWASHER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.DIRECTEVAPORATIVEAIRWASHER;
               break;
            case ".INDIRECTEVAPORATIVEPACKAGEAIRCOOLER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.INDIRECTEVAPORATIVEPACKAGEAIRCOOLER;
               break;
            case ".INDIRECTEVAPORATIVEWETCOIL.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.INDIRECTEVAPORATIVEWETCOIL;
               break;
            case ".INDIRECTEVAPORATIVECOOLINGTOWERORCOILCOOLER.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.INDIRECTEVAPORATIVECOOLINGTOWERORCOILCOOLER;
               break;
            case ".INDIRECTDIRECTCOMBINATION.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.INDIRECTDIRECTCOMBINATION;
               break;
            case ".USERDEFINED.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.USERDEFINED;
               break;
            case ".NOTDEFINED.":
               ret = IfcEvaporativeCoolerTypeEnumEnum.NOTDEFINED;
               break;
            default:
               ret = IfcEvaporativeCoolerTypeEnumEnum.EMPTY_STRING;
               break;
         }
         return ret;
      }

      /// <summary>
      /// Convert an IfcEvaporativeCoolerTypeEnumEnum's enumeration to a IFCEvaporativeCoolerTypeEnum's enumeration type value in string.
      /// </summary>
      /// <param name="enumTypeConstant"></param>
      /// <returns></returns>
      public static string EnumType2String(IfcEvaporativeCoolerTypeEnumEnum enumTypeConstant)
      {
         // EMPTY_STRING has no dotted form and becomes an empty string. Any other member is
         // wrapped in dots, e.g. NOTDEFINED gives ".NOTDEFINED.", which String2EnumType maps back
         // to NOTDEFINED.
         if (enumTypeConstant == IfcEvaporativeCoolerTypeEnumEnum.EMPTY_STRING)
         {
            return string.Empty;
         }
         string ret = "." + Enum.GetName(typeof(IfcEvaporativeCoolerTypeEnumEnum), enumTypeConstant) + ".";
         return ret;
      }
   }

   #endregion IfcEvaporativeCoolerTypeEnum
}
