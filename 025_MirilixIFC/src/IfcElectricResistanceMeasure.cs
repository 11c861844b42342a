/*
 * Holds one double value for an electric resistance measure parsed from entity tokens. The static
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
        public class IfcElectricResistanceMeasure : IFCBasicObject
        {
                /// <summary>
                /// Stays at 0 for reference placeholders and for fresh instances until member
                /// parsing assigns it.
                /// </summary>
                public double Value
                    {get; set;}
    
    
            public IfcElectricResistanceMeasure(Int32 index = -1): base(index)
            {
            }
    
            public IfcElectricResistanceMeasure(IFCObjectReference objectReference): base(objectReference)
            {
            }
    
            /// <summary>
            /// Base members are read first. Convert2Double then reads the number from the shared
            /// list and moves position past what it consumed.
            /// </summary>
            protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
            {
                if (entityTokens == null)
                    return;
    
                base.GenerateMembersFromEntityTokens(entityTokens, ref position);
                Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
            }
    
            /// <summary>
            /// Returns null without moving the cursor for a null list or an exhausted cursor. The
            /// typed form advances position by two, over the type name and the list. The reference
            /// form consumes one token.
            /// </summary>
            public static IFCBasicObject GenerateIfcElectricResistanceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
            {
                if (entityTokens == null || position >= entityTokens.Count)
                    return null;
    
                // The optional marker is consumed so later attributes stay aligned, and null
                // stands for the missing measure.
                if (entityTokens[position].IsOptional())
                {
                    position++;
                    return null;
                }
    
                IfcElectricResistanceMeasure instance = new IfcElectricResistanceMeasure(index);
                string sDataType = entityTokens[position].EntityTokenBuffer;
                string sType = IFCDataTransformation.GetType(sDataType);
    
                if (sType == "IFCELECTRICRESISTANCEMEASURE")
                {
                    ++position;
                    IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                    // If no list follows the type name, null is returned with position already
                    // past the name.
                    if (list == null)
                        return null;
    
                    int listPosition = 0;
                    instance.GenerateMembersFromEntityTokens(list.Children, ref listPosition);
                    ++position;
                }
                else
                {
                    // A non-negative reference index means a placeholder. Anything else is parsed
                    // as the number in place.
                    var iIndex = IFCDataTransformation.GetReferenceIndex(sDataType);
    
                    if (iIndex >= 0)
                    {
                        ++position;
                        return new IfcElectricResistanceMeasure(new IFCObjectReference(iIndex));
                    }
                    else
                    {
                        instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    }
                }
                return instance;
            }
    
        	/// <summary>
        	/// XmlConvert formats without the machine culture. For example, 0.5 always comes out as
        	/// 0.5 with a dot, and infinities and NaN come out as INF, -INF and NaN.
        	/// </summary>
        	public override string GetValueString()
            {
                return XmlConvert.ToString(Value);
            }						
        }
    }
