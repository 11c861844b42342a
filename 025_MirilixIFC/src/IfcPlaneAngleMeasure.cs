/*
 * Holds one double for an IFC plane angle measure and converts it to and from tokens. The
 * generator accepts the typed form, a reference or a bare number, and GetValueString renders the
 * value with XmlConvert.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlaneAngleMeasure : IFCBasicObject
    {
        public double Value {set; get;}
        
        public IfcPlaneAngleMeasure(int index = -1) : base(index) {}
        public IfcPlaneAngleMeasure(IFCObjectReference objectReference) : base(objectReference) { }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Double receives position by reference, so whatever it consumes also moves
            // the caller's position.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlaneAngleMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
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
            IfcPlaneAngleMeasure ret = new IfcPlaneAngleMeasure(index);
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPLANEANGLEMEASURE")
            {
                position++;
                // The token right after the type name must be a list. Otherwise null is returned
                // with position already past the name.
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if(tokenList == null)
                {
                    return null;
                }
                
                Int32 subPosition = 0;
                ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                // Steps over the nested list whose children held the value.
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    // The placeholder carries only the reference index, and its Value stays 0.
                    return(new IfcPlaneAngleMeasure(new IFCObjectReference(refIndex)));
                }
                else
                    ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ret;
        }
        public override String GetValueString()
        {
            // Special values come out in XML form, for example positive infinity as INF.
            return XmlConvert.ToString(Value);
        }
    }
}
