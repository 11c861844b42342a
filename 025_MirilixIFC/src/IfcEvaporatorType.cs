/*
 * Parses an evaporator type together with its predefined-type enumeration, then resolves their
 * references once parsing is done. Control passes from the static generator, which finds the
 * attribute list, to the member parser. The parser lets IfcEnergyConversionDeviceType read the
 * inherited attributes first, then calls the enumeration's generator for the next token. The
 * nested enumeration class recognizes dotted literals through String2EnumType, maps unknown text
 * to EMPTY_STRING and writes members back through EnumType2String. ResolveReferences looks
 * entities up by reference index, so it belongs after the whole token stream has been read into
 * the dictionary.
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
   /// HISTORY: Added only to IFC Release 2x3
   ///</summary>
   public class IfcEvaporatorType : IfcEnergyConversionDeviceType
   {     
      /// <summary>
      /// Identifies the predefined types of an evaporator from which the type required may be set.
      /// </summary>
      public IfcEvaporatorTypeEnum       PredefinedType { get; set; }

      #region Constructors
      
      public IfcEvaporatorType(int index = -1)
          : base(index)
      {
      }

      /// <summary>
      /// Used by the generator for index tokens; the object carries only the reference until
      /// something looks it up.
      /// </summary>
      public IfcEvaporatorType(IFCObjectReference objectReference)
          : base(objectReference)
      {
      }

      #endregion 

      #region Methods
      
      protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
      {
         if (entityTokens == null)
         {
            return;
         }
          
         base.GenerateMembersFromEntityTokens(entityTokens, ref position);
         // Read last because it follows the inherited attributes in the token order. The generator
         // returns only an IfcEvaporatorTypeEnum or null, so the cast holds; an optional token
         // leaves PredefinedType null.
         this.PredefinedType = (IfcEvaporatorTypeEnum)IfcEvaporatorTypeEnum.GenerateIfcEvaporatorTypeEnumFromEntityTokenList(entityTokens, ref position);
      }

      /// <summary>
      /// Null, an exhausted list or an optional token gives null, and the optional token is
      /// consumed. An index gives a reference-only object. Otherwise the attribute list is parsed
      /// into a new instance with its own cursor, while the caller's position ends one past the
      /// list.
      /// </summary>
      public static IFCBasicObject GenerateIfcEvaporatorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
         // A matching name is skipped so position lands on the list. A non-matching, non-reference
         // token leaves position unchanged and must itself be the list.
         if (entityTypeName == "IFCEVAPORATORTYPE")
         {
            ++position;
         }
         else
         {
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               // No attributes are parsed for a reference; only refIndex is kept.
               return new IfcEvaporatorType(new IFCObjectReference(refIndex));
            }
         }

         IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
         if (entityTokenList == null)
         {
            return null;
         }

         IfcEvaporatorType ret = new IfcEvaporatorType(index);
         ++position;  // Advanced to entityTokens[position], it begins with a '('

         int pos = 0;
         ret.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

         return ret;
      }

      /// <summary>
      /// Skipping everything on a null dictionary also skips the base, leaving inherited references
      /// unresolved.
      /// </summary>
      public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
      {
         if (objectDictionary == null)
         {
            return;
         }

         base.ResolveReferences(objectDictionary);

         int id = 0;

         // A PredefinedType that was parsed inline is not a reference and needs no lookup.
         if (this.PredefinedType != null && this.PredefinedType.IsReference())
         {
            id = this.PredefinedType.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(id))
            {
               if (!this.PredefinedType.IsSelectType())
               {
                  // When the entry exists but is not an IfcEvaporatorTypeEnum, the as cast leaves
                  // null here.
                  this.PredefinedType = objectDictionary[id] as IfcEvaporatorTypeEnum;
               }
               else
               {
                  // The new enumeration takes id as its index, starts with Value EMPTY_STRING, and
                  // then resolves its own references against the same dictionary.
                  this.PredefinedType = new IfcEvaporatorTypeEnum(id);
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
   #region IfcEvaporatorTypeEnum

   /// <summary>
   /// Type declaration for IfcEvaporatorTypeEnum
   /// </summary>
   public class IfcEvaporatorTypeEnum : IFCBasicObject
   {
      /// <summary>
      /// Identifies the predefined types of an evaporator from which the type required may be set.
      /// </summary>
      public IfcEvaporatorTypeEnumEnum Value { get; set; }

      /// <summary>
      /// EMPTY_STRING is not a dotted IFC literal; it marks text that String2EnumType could not
      /// match.
      /// </summary>
      public enum IfcEvaporatorTypeEnumEnum
      {
         DIRECTEXPANSIONSHELLANDTUBE,
         DIRECTEXPANSIONTUBEINTUBE,
         DIRECTEXPANSIONBRAZEDPLATE,
         FLOODEDSHELLANDTUBE,
         SHELLANDCOIL,
         USERDEFINED,
         NOTDEFINED,
         EMPTY_STRING
      }
      #region Constructors

      /// <summary>
      /// Starts as EMPTY_STRING, so an instance that was never parsed writes out as an empty
      /// string.
      /// </summary>
      public IfcEvaporatorTypeEnum(int index = -1)
          : base(index)
      {
         this.Value = IfcEvaporatorTypeEnumEnum.EMPTY_STRING;
      }

      public IfcEvaporatorTypeEnum(IFCObjectReference objectReference)
         : base(objectReference)
      {
         this.Value = IfcEvaporatorTypeEnumEnum.EMPTY_STRING;
      }

      /// <summary>
      /// Parses the text immediately, e.g. ".SHELLANDCOIL." gives SHELLANDCOIL.
      /// </summary>
      public IfcEvaporatorTypeEnum(string enumTypeName, int index = -1)
         : base(index)
      {
         this.Value = String2EnumType(enumTypeName);
      }
      #endregion Constructors

      protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
      {
         if (entityTokens == null) return;
         base.GenerateMembersFromEntityTokens(entityTokens, ref position);
         // The literal is read after the base call, and position moves one past it to the next
         // attribute.
         this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
      }

      /// <summary>
      /// Generate IfcEvaporatorTypeEnum from entity token list.
      /// </summary>
      /// <param name="entityTokens">entityTokens[position] is the token for this type, IFCEVAPORATORTYPEENUM(...) or an integer ID.</param>
      /// <param name="position"></param>
      /// <param name="index"></param>
      /// <returns></returns>
      public static IFCBasicObject GenerateIfcEvaporatorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
      {
         // Accepts the typed IFCEVAPORATORTYPEENUM(...) wrapper, an index reference, or the bare
         // literal token. Null, an exhausted list and an optional token all give null.
         if (entityTokens == null || position >= entityTokens.Count)
         {
            return null;
         }

         if (entityTokens[position].IsOptional())
         {
            ++position;
            return null;
         }

         // Built before the form is known; the reference path returns a different object and
         // leaves this one unused.
         IfcEvaporatorTypeEnum ret = new IfcEvaporatorTypeEnum(index);
         
         string buffer         = entityTokens[position].EntityTokenBuffer;
         string entityTypeName = IFCDataTransformation.GetType(buffer);
         // For the typed form, position moves onto the list, the literal is read from its children
         // with a local cursor, and position then moves past the list.
         if (entityTypeName == "IFCEVAPORATORTYPEENUM")
         {
            ++position;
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
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               // For any token that is neither the typed name nor a reference, the code below
               // reads it as the literal through the member parser, which advances position.
               return new IfcEvaporatorTypeEnum(new IFCObjectReference(refIndex));
            }

            // This is an enumeration type.
            ret.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Position has been advanced to next location.
         }
         return ret;
      }

      /// <summary>
      /// Convert an IFCEvaporatorTypeEnum's enumeration type value in string to an IfcEvaporatorTypeEnumEnum's enumeration.
      /// </summary>
      /// <param name="enumTypeName"></param>
      /// <returns></returns>
      public static IfcEvaporatorTypeEnumEnum String2EnumType(string enumTypeName)
      {
         // Case and surrounding whitespace do not matter, but the dots do. " .floodedshellandtube.
         // " normalizes to ".FLOODEDSHELLANDTUBE." and matches, while "FLOODEDSHELLANDTUBE" falls
         // to EMPTY_STRING.
         IfcEvaporatorTypeEnumEnum ret = IfcEvaporatorTypeEnumEnum.EMPTY_STRING;

         // Null and empty strings skip normalization and reach the default branch.
         if (!string.IsNullOrEmpty(enumTypeName))
         {
            enumTypeName = enumTypeName.Trim().ToUpperInvariant();
         }
         switch (enumTypeName)
         {
            case ".DIRECTEXPANSIONSHELLANDTUBE.":
               ret = IfcEvaporatorTypeEnumEnum.DIRECTEXPANSIONSHELLANDTUBE;
               break;
            case ".DIRECTEXPANSIONTUBEINTUBE.":
               ret = IfcEvaporatorTypeEnumEnum.DIRECTEXPANSIONTUBEINTUBE;
               break;
            case ".DIRECTEXPANSIONBRAZEDPLATE.":
               ret = IfcEvaporatorTypeEnumEnum.DIRECTEXPANSIONBRAZEDPLATE;
               break;
            case ".FLOODEDSHELLANDTUBE.":
               ret = IfcEvaporatorTypeEnumEnum.FLOODEDSHELLANDTUBE;
               break;
            case ".SHELLANDCOIL.":
               ret = IfcEvaporatorTypeEnumEnum.SHELLANDCOIL;
               break;
            case ".USERDEFINED.":
               ret = IfcEvaporatorTypeEnumEnum.USERDEFINED;
               break;
            case ".NOTDEFINED.":
               ret = IfcEvaporatorTypeEnumEnum.NOTDEFINED;
               break;
            default:
               ret = IfcEvaporatorTypeEnumEnum.EMPTY_STRING;
               break;
         }
         return ret;
      }

      /// <summary>
      /// Convert an IfcEvaporatorTypeEnumEnum's enumeration to a IFCEvaporatorTypeEnum's enumeration type value in string.
      /// </summary>
      /// <param name="enumTypeConstant"></param>
      /// <returns></returns>
      public static string EnumType2String(IfcEvaporatorTypeEnumEnum enumTypeConstant)
      {
         // Returns an empty string for EMPTY_STRING. Any other member gets dots on both sides, so
         // DIRECTEXPANSIONBRAZEDPLATE becomes ".DIRECTEXPANSIONBRAZEDPLATE.", which
         // String2EnumType reads back unchanged.
         if (enumTypeConstant == IfcEvaporatorTypeEnumEnum.EMPTY_STRING)
         {
            return string.Empty;
         }
         string ret = "." + Enum.GetName(typeof(IfcEvaporatorTypeEnumEnum), enumTypeConstant) + ".";
         return ret;
      }
   }

   #endregion IfcEvaporatorTypeEnum
}
