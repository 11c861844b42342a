/*
 * Maps an IFCWORKSCHEDULE entity onto IfcWorkSchedule, which has no members beyond those of
 * IfcWorkControl. The static generator consumes tokens at a shared position and yields either an
 * object parsed inline or a placeholder carrying an IFCObjectReference for later lookup, and
 * ResolveReferences defers to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWorkSchedule : IfcWorkControl
    {
        public IfcWorkSchedule(int index = -1) : base(index)
        {
        }
        public IfcWorkSchedule(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        /// <summary>
        /// Outcomes by token: a "$" or empty token is consumed and gives null; a reference is
        /// consumed and gives a placeholder. A matching "IFCWORKSCHEDULE" type token is skipped so
        /// the argument list is expected next; otherwise the list must already be at position. A
        /// missing list gives null, with a matched type token already consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcWorkScheduleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(token);

            IFCEntityTokenList tokenList;

            if (tokenType == "IFCWORKSCHEDULE")
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWorkSchedule(new IFCObjectReference(refIndex));
                }
            }

            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcWorkSchedule ret = new IfcWorkSchedule(index);
            position++;
            int pos = 0;
            // The list's children are parsed from index 0 on their own counter; the caller's
            // position advances by one for the whole list.
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return ret;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
        }
    }
}
