/*
 * Parses an IFC pixel texture from a tokenized entity into a width, a height, a colour-component
 * count and a list of pixel strings, then swaps reference placeholders for parsed objects. The
 * static generator decides whether the current token is this entity's name, a reference or an
 * inline attribute list. Only the list case builds a full object, by running
 * GenerateMembersFromEntityTokens over the list's children. ResolveReferences must run afterwards,
 * once a dictionary from reference index to parsed object exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPixelTexture : IfcSurfaceTexture
    {
        public IfcPixelTexture(int index = -1) : base(index) { }
        public IfcPixelTexture(IFCObjectReference objectReference) : base(objectReference) { }
        public IfcInteger Width {set; get;} 
        public IfcInteger Height {set; get;} 
        public IfcInteger ColourComponents {set; get;} 
        /// <summary>
        /// Holds one string per element of the nested pixel list. Parsing always replaces it with a
        /// new list, which stays empty when the token in that slot is not a list or has no
        /// children.
        /// </summary>
        public List<string> Pixel {set; get;} 
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            // Inherited attributes come before this type's own in the token list, so the base call
            // must run first and leave position at Width.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Width = (IfcInteger)IfcInteger.GenerateIfcIntegerFromEntityTokenList(entityTokens, ref position);
            Height = (IfcInteger)IfcInteger.GenerateIfcIntegerFromEntityTokenList(entityTokens, ref position);
            ColourComponents = (IfcInteger)IfcInteger.GenerateIfcIntegerFromEntityTokenList(entityTokens, ref position);
            Int32 count1 = 0;
            Int32 count2 = 0;
            Int32 count3 = 0;
            IFCEntityTokenList list1 = null;
            Pixel = new List<string>();
            // Takes one token for the pixel attribute and moves position past it whether or not
            // that token is a list.
            list1 = entityTokens[position++] as IFCEntityTokenList;
            if(list1!=null && list1.Children!=null)
            {
                count1 = 0;
                count3 = 0;
                count2 = list1.Children.Count();
                // count1 is the read position inside the children and is moved by Convert2String.
                // count3 only caps the number of passes at the child count, so the loop ends even
                // if a conversion does not move count1. With 3 children and each read moving
                // count1 by one, the loop runs three times and stops when count1 reaches 3.
                while(count3++ < count2 && count1 < count2)
                {
                    String item1 = IFCDataTransformation.Convert2String(list1.Children, ref count1);
                    Pixel.Add(item1);
                }
            }
        }
        public static IFCBasicObject GenerateIfcPixelTextureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPIXELTEXTURE")
            {
                position++;
            }
            else
            {
                // A token that is neither this entity's name nor a reference falls through, and
                // the token itself is treated as the attribute list.
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPixelTexture(new IFCObjectReference(refIndex)));
                }
            }
            
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if(tokenList == null)
            {
                return null;
            }
            IfcPixelTexture ret = new IfcPixelTexture(index);
            position++;
            
            Int32 subPosition = 0;
            // Members are read from the list's own children starting at 0, so the outer position
            // moves by exactly one token for the whole attribute list.
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return ret;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            if(objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
                Int32 refIndex = 0;
            if(Width != null && Width.IsReference())
            {
                refIndex = Width.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!Width.IsSelectType())
                    {
                        // A non-select member is replaced by the object stored under the index.
                        // The as cast yields null if that object is not an IfcInteger.
                        Width = objectDictionary[refIndex] as IfcInteger;
                        
                    }
                    else
                    {
                        Width = new IfcInteger(refIndex);
                        Width.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // A reference whose index is absent from the dictionary is set to null rather
                    // than left as a placeholder.
                    Width = null;
                }
            }
            if(Height != null && Height.IsReference())
            {
                refIndex = Height.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!Height.IsSelectType())
                    {
                        Height = objectDictionary[refIndex] as IfcInteger;
                        
                    }
                    else
                    {
                        Height = new IfcInteger(refIndex);
                        Height.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    Height = null;
                }
            }
            if(ColourComponents != null && ColourComponents.IsReference())
            {
                refIndex = ColourComponents.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex))
                {
                    if(!ColourComponents.IsSelectType())
                    {
                        ColourComponents = objectDictionary[refIndex] as IfcInteger;
                        
                    }
                    else
                    {
                        ColourComponents = new IfcInteger(refIndex);
                        ColourComponents.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    ColourComponents = null;
                }
            }
        }
    }
}
