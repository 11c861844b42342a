/*
 * Wraps a single double for an IFC planar force measure. The value can be read as a typed value
 * with its own nested list, as a reference, or as a bare number, and it is written back as an
 * XML-formatted string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlanarForceMeasure : IFCBasicObject
    {
        public double Value {set; get;}
        
        public IfcPlanarForceMeasure(int index = -1) : base(index) {}
        public IfcPlanarForceMeasure(IFCObjectReference objectReference) : base(objectReference) { }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcPlanarForceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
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
            // The object is created before the branch so that the typed path and the bare-value
            // path both fill the same instance.
            IfcPlanarForceMeasure ret = new IfcPlanarForceMeasure(index);
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPLANARFORCEMEASURE")
            {
                position++;
                // In the typed form the value sits inside the list that follows the type name. It
                // is read from the children, and position then skips that list.
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if(tokenList == null)
                {
                    return null;
                }
                
                Int32 subPosition = 0;
                ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlanarForceMeasure(new IFCObjectReference(refIndex)));
                }
                else
                    ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ret;
        }
        public override String GetValueString()
        {
            // XmlConvert formats without regard to the current culture, so the decimal separator
            // is a period everywhere.
            return XmlConvert.ToString(Value);
        }
    }
}
