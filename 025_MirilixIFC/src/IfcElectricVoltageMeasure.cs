/*
 * Holds one double value for an electric voltage measure parsed from entity tokens. The static
 * factory skips an optional token, reads a typed form whose number lies in the following token
 * list, turns a reference token into a placeholder, or reads a bare number at the cursor.
 * GetValueString turns the number back into text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
    {
        public class IfcElectricVoltageMeasure : IFCBasicObject
        {
                /// <summary>
                /// Remains 0 for reference placeholders and for new instances until member parsing
                /// sets it.
                /// </summary>
                public double Value
                    {get; set;}
    
    
            public IfcElectricVoltageMeasure(Int32 index = -1): base(index)
            {
            }
    
            public IfcElectricVoltageMeasure(IFCObjectReference objectReference): base(objectReference)
            {
            }
    
            /// <summary>
            /// The base members are consumed first. Convert2Double then reads the number and leaves
            /// position after the tokens it used.
            /// </summary>
            protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
                Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
            }
    
            /// <summary>
            /// Returns null with the cursor unchanged for a null list or a cursor at or past the
            /// end. The typed form moves position by two, over the name and the list. A reference
            /// consumes one token.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricVoltageMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                // Consuming the optional marker keeps later attributes aligned, and null marks the
                // absent measure.
                if (entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                IfcElectricVoltageMeasure instance = new IfcElectricVoltageMeasure(index);
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                if (sType == "IFCELECTRICVOLTAGEMEASURE")
                {
                    ++position;
                    IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                    // When no list follows the type name, null is returned with position already
                    // past the name.
                    if (list == null)
                        return null;
    
                    int listPosition = 0;
                    instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                    ++position;
                }
                else
                {
                    // A non-negative reference index gives a placeholder. Any other token is
                    // parsed as the number in place.
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
    
                    if (iIndex >= 0)
                    {
                        ++position;
                        return new IfcElectricVoltageMeasure(new IFCObjectReference(iIndex));
                    }
                    else
                    {
                        instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    }
                }
                return instance;
            }
    
        	/// <summary>
        	/// XmlConvert ignores the machine culture, so 230.5 is always written as 230.5 with a
        	/// dot, and infinities and NaN appear as INF, -INF and NaN.
        	/// </summary>
        	public override string GetValueString()
            {
                return XmlConvert.ToString(Value);
            }						
        }
    }
