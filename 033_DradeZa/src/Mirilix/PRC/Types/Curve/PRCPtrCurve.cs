/*
 * Wraps a curve slot that either carries a curve read inline or points at one read earlier, with
 * ids tracked in the shared CurveReferenceDictionary of a PRCTopoContext. ReadPtrCurve registers
 * each inline curve under the next one-based id before reading it, and for a reference it stores
 * only the index. GetCurve later resolves a reference through the same dictionary, so the context
 * used for reading must be passed again.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Topology;
using SlimDX;
using SlimDX.Direct3D9;
using System;

namespace Mirilix.PRC.Types.Curve
{
    public class PRCPtrCurve
    {
        #region Properties

        /// <summary>
        /// True means EntityId holds the dictionary key and ActualEntity stays null; false means
        /// the curve lives in ActualEntity.
        /// </summary>
        public bool IsReference { get; private set; }
        public APRCCurve ActualEntity { get; private set; }
        public uint EntityId { get; private set; }
        #endregion

        #region Constructor

        public PRCPtrCurve()
        {
            this.IsReference = false;
            this.ActualEntity = null;
            this.EntityId = 0;
        }

        #endregion

        #region Methods

        internal static PRCPtrCurve ReadPtrCurve(PRCReader prcReader, PRCTopoContext topoContext)
        {
            PRCPtrCurve ptrCurve = new PRCPtrCurve();
            prcReader.Indent("PtrCurve");
            // The flag alone chooses the branch; no type tag precedes it.
            ptrCurve.IsReference = prcReader.ReadBoolean("IsReference");

            if (!ptrCurve.IsReference)
            {
                // Ids are one-based and follow read order: the first inline curve gets id 1, the
                // next id 2, and so on; the slot is held while the curve is read, as nested curves
                // take the ids after it.
                int entityID = topoContext.CurveReferenceDictionary.Count + 1;
                // Reserving the slot before ReadCurve keeps Count correct for curves nested inside
                // this one.
                topoContext.CurveReferenceDictionary[entityID] = null;
                ptrCurve.ActualEntity = APRCCurve.ReadCurve(prcReader, topoContext);
                // A curve that returns null keeps its slot, left null.
                if (ptrCurve.ActualEntity != null)
                {
                    topoContext.CurveReferenceDictionary[entityID] = ptrCurve.ActualEntity;
                }
            }
            else
            {
                // The index read here is the dictionary key and matches the one-based ids handed
                // out in the inline branch.
                ptrCurve.EntityId = prcReader.ReadUnsignedInteger("Index");
                APRCCurve curve = topoContext.CurveReferenceDictionary[(Int32)ptrCurve.EntityId];
            }

            prcReader.Dedent("PtrCurve");
            return ptrCurve;
        }

        internal APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, SlimDX.Color4 pColor)
        {
            // References yield null without being resolved; the inline case calls ActualEntity
            // directly, so IsEmpty needs checking first.
            if (IsReference)
                return null;

            return ActualEntity.BuildPart(pDevice, pAnnotation3D, pColor);
        }

        internal APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax)
        {
            if (IsReference)
                return null;

            return ActualEntity.BuildPart(pDevice, pAnnotation3D, pIntervalMin, pIntervalMax);
        }

        internal bool IsEmpty()
        {
            // True only for an inline slot whose curve read returned null; a reference never
            // counts as empty, even if its target is null.
            return !IsReference && ActualEntity == null;
        }

        internal APRCCurve GetCurve(PRCTopoContext context)
        {
            if (IsReference)
            {
                // EntityId is cast to int to match the dictionary keys; the result can be null if
                // the curve under that id returned null when read.
                APRCCurve reference = context.CurveReferenceDictionary[(int)EntityId];
                return reference;
            }
            else
            {
                return ActualEntity;
            }
        }


        #endregion
    }
}
