using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCPtrCurve
    {
        // Name: PRC_TYPE_CRV_Oself
        // Reference: pdci_browser
        public bool IsReference { get; private set; }
        public APRCCurve ActualEntity { get; private set; }
        public uint EntityId { get; private set; }

        public PRCPtrCurve()
        {
            IsReference = false;
            ActualEntity = null;
            EntityId = 0;
        }

        internal static PRCPtrCurve Read(PRCReader prcReader, PRCTopoContext pContext)
        {
            var retVal = new PRCPtrCurve();
            prcReader.Indent("PtrCurve");

            retVal.IsReference = prcReader.ReadBoolean("IsReference");
            if (!retVal.IsReference)
            {
                // Indexes are one-based and assigned in read order, so the first inline curve gets
                // 1; the index is taken and its slot held before reading because nested curves
                // add entries while this one is read.
                int index = pContext.CurveReferenceDictionary.Count + 1;
                pContext.CurveReferenceDictionary[index] = null;
                retVal.ActualEntity = APRCCurve.Read(prcReader, pContext);
                // A curve that fails to read keeps its slot, left null.
                if (retVal.ActualEntity != null)
                {
                    pContext.CurveReferenceDictionary[index] = retVal.ActualEntity;
                }
            }
            else
            {
                retVal.EntityId = prcReader.ReadUnsignedInteger("Index");

                // Throws KeyNotFoundException if the index was not registered by an earlier inline
                // curve.
                var entity = pContext.CurveReferenceDictionary[(int)retVal.EntityId];
            }
            prcReader.Dedent("PtrCurve");

            return retVal;
        }

        /// <summary>
        /// True only for an inline slot with no curve; a reference is never treated as null.
        /// </summary>
        internal bool IsNull()
        {
            return (!IsReference && ActualEntity == null);
        }

        internal APRCCurve GetCurve(PRCTopoContext pContext)
        {
            if (IsReference)
            {
                return pContext.CurveReferenceDictionary[(int)EntityId];
            }
            else
            {
                return ActualEntity;
            }
        }
    }
}
