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
   /// Description: IfcMaterialProperties extension to define additional properties for a material. It contains a simple list of 
   ///              IfcProperty, each having a Name and a value of primitive, enumeration, reference or IfcComplexProperty data type.
   /// NOTE  The usage of this entity is similar to the use of IfcPropertySet. This entity is applicable only at a single
   ///       instance of IfcMaterial and not to the defining type of IfcMaterial.
   /// </summary>
   public class IfcExtendedMaterialProperties : IfcMaterialProperties   
   {
      /// <summary>
      /// List of properties that are provided by the extended material property set.
      /// </summary>
      public List<IfcProperty> ExtendedProperties { get; set; }

      /// <summary>
      /// Description for the extended properties associated with the material.
      /// </summary>
      public IfcText Description { get; set; }

      /// <summary>
      /// The user defined name for the extended material properties.
      /// </summary>
      public IfcLabel Name { get; set; }
      #region Constructors
      
      public IfcExtendedMaterialProperties(int index = -1)
          : base(index)
      {
      }

      public IfcExtendedMaterialProperties(IFCObjectReference objectReference)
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
          
         // The base attributes come before ExtendedProperties in token order.
         base.GenerateMembersFromEntityTokens(entityTokens, ref position);

         int pos = 0;
         int i = 0;
         int count = 0;
         IFCEntityTokenList tokenList = null;
            
         // The list is always created, so an absent or empty property list leaves it empty, never
         // null.
         ExtendedProperties = new List<IfcProperty>();
         // Position advances even when the token is not a list, which keeps Description and Name
         // aligned.
         tokenList = entityTokens[position++] as IFCEntityTokenList;
         if (tokenList != null && tokenList.Children != null)
         {
            pos  = 0;
            i    = 0;
            count = tokenList.Children.Count();
            // Two guards stop the loop: the i counter caps the number of iterations at count even
            // if a call does not move pos, and pos stops at the end of the list.
            while (i++ < count && pos < count)
            {
               IfcProperty property = (IfcProperty)IfcProperty.GenerateIfcPropertyFromEntityTokenList(tokenList.Children, ref pos);
               // Null results, for example from optional entries, are added as well, so indexes
               // match the file order.
               ExtendedProperties.Add(property);
            }
         }
         this.Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
         this.Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
      }

      public static IFCBasicObject GenerateIfcExtendedMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
         if (entityTypeName == "IFCEXTENDEDMATERIALPROPERTIES")
         {
            ++position;
         }
         else
         {
            int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
            if (refIndex >= 0)
            {
               ++position;
               return new IfcExtendedMaterialProperties(new IFCObjectReference(refIndex));
            }
         }

         IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
         if (entityTokenList == null)
         {
            return null;
         }

         IfcExtendedMaterialProperties ret = new IfcExtendedMaterialProperties(index);
         ++position;  // Advanced to entityTokens[position], it begins with a '('

         int pos = 0;
         ret.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

         return ret;
      }

      public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
      {
         if (objectDictionary == null)
         {
            return;
         }

         base.ResolveReferences(objectDictionary);

         int id = 0;

         if (this.ExtendedProperties != null)
         {
            // The count is taken once, which is correct because each step removes and inserts
            // exactly one item and the length never changes.
            for (int i = this.ExtendedProperties.Count, index = 0; index < i; ++index)
            {
               if (this.ExtendedProperties[index] != null && this.ExtendedProperties[index].IsReference())
               {
                  id = this.ExtendedProperties[index].ObjectReference.ReferenceIndex;

                  // Stays null when the id is missing, so an unresolved entry becomes null in the
                  // list instead of being removed.
                  IfcProperty tempHolder = null;
                  if (objectDictionary.ContainsKey(id))
                  {
                     if (!this.ExtendedProperties[index].IsSelectType())
                     {
                        tempHolder = objectDictionary[id] as IfcProperty;
                     }
                     else
                     {
                        tempHolder = new IfcProperty(id);
                        tempHolder.ResolveReferences(objectDictionary);
                     }
                  }
                  
                  // else The object id point to was not found, equal to a missing, so set to null.
                  
                  this.ExtendedProperties.RemoveAt(index);
                  // Replaces the entry in place, which keeps the property order.
                  this.ExtendedProperties.Insert(index, tempHolder);
               }
            }
         }

         // Only values still held as references are replaced; if the target is of another type,
         // the "as" cast gives null.
         if (this.Description != null && this.Description.IsReference())
         {
            id = this.Description.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(id))
            {
               if (!this.Description.IsSelectType())
               {
                  this.Description = objectDictionary[id] as IfcText;
               }
               else
               {
                  this.Description = new IfcText(id);
                  this.Description.ResolveReferences(objectDictionary);
               }
            }
            else // The object id point to was not found, equal to a missing, so set to optional.
            {
               // A reference that cannot be found is treated as an absent optional value.
               this.Description = null;
            }
         }

         if (this.Name != null && this.Name.IsReference())
         {
            id = this.Name.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(id))
            {
               if (!this.Name.IsSelectType())
               {
                  this.Name = objectDictionary[id] as IfcLabel;
               }
               else
               {
                  this.Name = new IfcLabel(id);
                  this.Name.ResolveReferences(objectDictionary);
               }
            }
            else // The object id point to was not found, equal to a missing, so set to optional.
            {
               // A reference that cannot be found is treated as an absent optional value.
               this.Name = null;
            }
         }
      }
      #endregion
   }
}
