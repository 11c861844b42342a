/*
 * Represents a predefined draughting curve font with no attributes beyond its base class, to which
 * parsing and reference resolution are handed. The static parser returns null for an optional
 * token and a reference-only object for a reference token. Otherwise it reads an attribute list,
 * after a type-name token if one is present, and parses the list's children with a separate
 * counter.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcDraughtingPreDefinedCurveFont : IfcPreDefinedCurveFont
    {
        public IfcDraughtingPreDefinedCurveFont(int index = -1) : base(index)
        {
        }

        public IfcDraughtingPreDefinedCurveFont(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        
        /// <summary>
        /// All members come from the base class, and this override only guards against a null list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        
        /// <summary>
        /// A null list or an out-of-range position returns null without consuming anything.
        /// </summary>
        public static IFCBasicObject GenerateIfcDraughtingPreDefinedCurveFontFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            
            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            string sToken = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sToken);
            if ("IFCDRAUGHTINGPREDEFINEDCURVEFONT" == sType)
            {
                position++;
            }
            else
            {
                // A token that is neither the type name nor a reference is treated as the
                // attribute list directly.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                if (iReferenceIndex >= 0)
                {
                    position++;

                    return new IfcDraughtingPreDefinedCurveFont(new IFCObjectReference(iReferenceIndex));
                }
            }

            // A token that is not a list gives null, and any type-name token already consumed
            // stays consumed.
            var l = entityTokens[position] as IFCEntityTokenList;
            if (null == l)
            {
                return null;
            }

            var o = new IfcDraughtingPreDefinedCurveFont(index);
            position++;
            int iPotision = 0;
            o.GenerateMembersFromEntityTokens(l.Children, ref iPotision);

            return o;
        }

        /// <summary>
        /// Resolution is entirely the base class's, after the null-dictionary guard.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
        }
    }
}
