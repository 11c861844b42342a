/*
 * Parses an equipment standard from tokenized input and later resolves its references. It adds no
 * attributes of its own, so every value is read and linked by the IfcControl base. The static
 * generator looks at the token at the caller's position. It returns null for an optional token, a
 * reference-only object for an index, or a new instance whose members are filled from the
 * parenthesized child list using a separate cursor. ResolveReferences then passes the object
 * dictionary to the base.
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
   /// Description: An equipment standard, defined as a subtype of IfcControl.
   /// </summary>
   public class IfcEquipmentStandard : IfcControl   
   {      

      #region Constructors
      
      public IfcEquipmentStandard(int index = -1)
          : base(index)
      {
      }

      /// <summary>
      /// Builds an object that carries only an IFCObjectReference; the generator returns one of
      /// these when the token is a reference index rather than an inline entity.
      /// </summary>
      public IfcEquipmentStandard(IFCObjectReference objectReference)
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
      }

      public static IFCBasicObject GenerateIfcEquipmentStandardFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
         // When the name matches, position steps past it onto the attribute list. When the name
         // does not match and the token is not a reference index, position stays put, so the
         // current token must itself be the list.
         if (entityTypeName == "IFCEQUIPMENTSTANDARD")
         {
            ++position;
         }
         else
         {
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               return new IfcEquipmentStandard(new IFCObjectReference(refIndex));
            }
         }

         IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
         if (entityTokenList == null)
         {
            return null;
         }

         IfcEquipmentStandard ret = new IfcEquipmentStandard(index);
         ++position;  // Advanced to entityTokens[position], it begins with a '('

         int pos = 0;
         ret.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

         return ret;
      }

      public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
      {
         // A null dictionary returns before the base call, so inherited references are left
         // unresolved as well.
         if (objectDictionary == null)
         {
            return;
         }

         base.ResolveReferences(objectDictionary);
      }
      #endregion
   }
}
