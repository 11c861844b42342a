/*
 * Reads an externally defined symbol from tokenized input. It adds nothing beyond its
 * IfcExternalReference base, which parses and links all attributes. The static generator checks
 * the token at the caller's position. It returns null for null, exhausted or optional input, a
 * reference-only object for an index, or a new instance built from the parenthesized list read
 * with its own cursor. ResolveReferences only passes the dictionary on to the base.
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
   /// Entity definition from IFC2X3
   /// HISTORY : New entity in IFC Release 2.0
   /// Description: A referenced externally defined symbol.
   /// </summary>
   public class IfcExternallyDefinedSymbol : IfcExternalReference   
   {      
      #region Constructors
      
      public IfcExternallyDefinedSymbol(int index = -1)
          : base(index)
      {
      }

      public IfcExternallyDefinedSymbol(IFCObjectReference objectReference)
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

      public static IFCBasicObject GenerateIfcExternallyDefinedSymbolFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
         // On a name match, position moves onto the list. On a non-reference mismatch, position is
         // unchanged and the current token has to be the list.
         if (entityTypeName == "IFCEXTERNALLYDEFINEDSYMBOL")
         {
            ++position;
         }
         else
         {
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               // Only the index is kept; the object has no parsed attributes.
               return new IfcExternallyDefinedSymbol(new IFCObjectReference(refIndex));
            }
         }

         IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
         if (entityTokenList == null)
         {
            return null;
         }

         IfcExternallyDefinedSymbol ret = new IfcExternallyDefinedSymbol(index);
         ++position;  // Advanced to entityTokens[position], it begins with a '('

         int pos = 0;
         ret.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

         return ret;
      }

      public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
      {
         // With a null dictionary the base is never called, so inherited references remain
         // unresolved.
         if (objectDictionary == null)
         {
            return;
         }

         base.ResolveReferences(objectDictionary);
      }
      #endregion
   }
}
