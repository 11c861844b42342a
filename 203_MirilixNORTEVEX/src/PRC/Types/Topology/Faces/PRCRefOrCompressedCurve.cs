/*
 * Reads one curve that is either stored inline or referenced by index into the body data's curves.
 * An inline curve is read and registered as an iso or an analytic curve according to pIso, and the
 * reversed copy is kept when pReverse is set. A referenced curve is fetched, and the reversed copy
 * is kept when pReverse is clear.
 */
using System;

using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCRefOrCompressedCurve
	{
		public bool CurveNotAlreadyStored { get; private set; }

		public uint? Index { get; private set; }

		public APRCCompressedCurve Curve { get; private set; }

		public PRCRefOrCompressedCurve()
		{
			CurveNotAlreadyStored = false;
			Index = null;
			Curve = null;
		}

		internal static PRCRefOrCompressedCurve ReadFile(PRCReader pContent, TopoBodyData pBodyData, bool pReverse, bool pIso)
		{
			pContent.Indent("RefOrCompressedCurve");
			PRCRefOrCompressedCurve refOrComCurve = new PRCRefOrCompressedCurve();
			refOrComCurve.CurveNotAlreadyStored = pContent.ReadBoolean("curveNotAlreadyStored");
			if (refOrComCurve.CurveNotAlreadyStored)
			{
				refOrComCurve.Curve = APRCCompressedCurve.ReadFile(pContent, pBodyData, true, false, pIso, pReverse);
				// A null curve aborts the read with an exception instead of storing nothing.
				if (refOrComCurve.Curve == null) throw new System.Exception("error reading compressed curve");

				int iCurIndex;

				if (pIso)
				{
					iCurIndex = pBodyData.AddIsoCurve(refOrComCurve.Curve);
				}
				else
				{
					iCurIndex = pBodyData.AddAnaCurve(refOrComCurve.Curve);
				}

				// The curve is registered before reversing, so the stored copy keeps the
				// orientation it was read with.
				if (pReverse)
				{
					refOrComCurve.Curve = refOrComCurve.Curve.GetReversedClone();
				}

				if (refOrComCurve.Curve != null)
				{
					pContent.WriteString("NewCurve[" + iCurIndex + "]: " + refOrComCurve.Curve);
				}
			}
			else
			{
				// The index width is the body data's ReferenceBitCount.
				refOrComCurve.Index = pContent.ReadUnsignedIntegerWithVariableBitNumber(pBodyData.ReferenceBitCount, "Index");
				refOrComCurve.Curve = pBodyData.GetCurve((uint)refOrComCurve.Index);

				if (!pReverse)
				{
					refOrComCurve.Curve = refOrComCurve.Curve.GetReversedClone();
				}

				pContent.WriteString("Curve[" + refOrComCurve.Index + "]: " + refOrComCurve.Curve);
			}

			pContent.Dedent("RefOrCompressedCurve");
			return refOrComCurve;
		}
	}
}
