/*
 * Reads a curve that is either stored inline or referenced by index in the body data's curve list.
 * Inline curves are added to the iso list or the analytic list, depending on pIsIsoFace. The
 * orientation flag reverses the curve under opposite conditions in the two branches.
 */
using System;
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCRefOrCompressedCurve
	{
		//FIELDS
		public bool CurveNotAlreadyStored { get; private set; }
        
        /// <summary>
        /// Set only in the referenced branch; after an inline read it stays null.
        /// </summary>
        public uint? Index { get; private set; }
	    public APRCCompressedCurve Curve { get; private set; }

		//METHODS
		//constructor
		public PRCRefOrCompressedCurve() { this.CurveNotAlreadyStored = false; this.Index = null; this.Curve = null; }

		internal static PRCRefOrCompressedCurve Read( PRCReader prcReader, TopoBodyData pBodyData, bool pOrientationWithSurface, bool pIsIsoFace )
		{
			prcReader.Indent( "RefOrCompressedCurve" );

        	PRCRefOrCompressedCurve refOrCurve = new PRCRefOrCompressedCurve();
			refOrCurve.CurveNotAlreadyStored = prcReader.ReadBoolean( "curveNotAlreadyStored" );

			// a compressed curve is being stored, so read it.
			if( refOrCurve.CurveNotAlreadyStored )
			{
				// An inline curve that fails to read raises an exception instead of leaving Curve
				// null.
				refOrCurve.Curve = APRCCompressedCurve.Read( prcReader, pBodyData, true, false, pIsIsoFace, pOrientationWithSurface );
				if( refOrCurve.Curve == null ) throw new Exception( "error reading compressed curve" );
                int index;
                if( pIsIsoFace )
				{
                    index = pBodyData.AddIsoCurve( refOrCurve.Curve );
                }
                else
                {
					index = pBodyData.AddAnaCurve( refOrCurve.Curve );
                }
				// The list keeps the curve as read; only the returned copy is reversed, and only
				// when the orientation flag is true.
				if( pOrientationWithSurface ) refOrCurve.Curve = refOrCurve.Curve.GetReversedClone();
				if( refOrCurve.Curve != null ) prcReader.WriteString( "NewCurve[" + index + "]: " + refOrCurve.Curve );
			}
			// an uncompressed curve is already stored in memory and is being referenced here.
			else
			{
				refOrCurve.Index = prcReader.ReadUnsignedIntegerWithVariableBitNumber( pBodyData.ReferenceBitCount, "Index" );
				refOrCurve.Curve = pBodyData.GetCurve( refOrCurve.Index.Value );
				// The reverse holds here: a referenced curve is cloned and reversed when the
				// orientation flag is false.
				if( !pOrientationWithSurface ) refOrCurve.Curve = refOrCurve.Curve.GetReversedClone();
				prcReader.WriteString( "Curve[" + refOrCurve.Index + "]: " + refOrCurve.Curve );
			}

			prcReader.Dedent( "RefOrCompressedCurve" );
			return refOrCurve;
		}
	}
}
