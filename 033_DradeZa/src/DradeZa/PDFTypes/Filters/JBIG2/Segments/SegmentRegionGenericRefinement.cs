using System;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using Mirilix.Properties;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	/// <summary>
	/// A generic refinement region segment.
	/// </summary>
	internal class SegmentRegionGenericRefinement : SegmentRegion
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the SegmentRegionGenericRefinement class.
		/// </summary>
		/// <param name="pFilterJBIG2">The JBIG2 filter instance that created this segment instance.</param>
		/// <param name="pJBIG2Stream">The stream from which data is to be read.</param>
		/// <param name="pSegmentHeader">The segment header that precedes the data stream to be read.</param>
		/// <param name="pImmediate">Whether or not this segment begins painting itself to the page immediately.</param>
		internal SegmentRegionGenericRefinement(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{ }
		#endregion

		#region SegmentRegion Overrides
		protected override void DecodeData()
		{
			Bimage oReference = null;
			SegmentRegion oReferenceSegment = null;
			if( m_oSegmentHeader.ReferredTo == null )
				throw new NotImplementedException( Resources.ErrMsgRegionGenericRefinementPullingFromPageBuffer );

			oReferenceSegment = m_oFilterJBIG2.ᐁ( m_oSegmentHeader.ReferredTo[0] ) as SegmentRegion;
            oReferenceSegment.ᐂ();
			oReference = oReferenceSegment.Image;

			base.DecodeData();

			byte bitField = m_oJBIG2Stream.ReadByte();

			int iTemplate = (int)(bitField & 0x01);
			int iTypicalPredictionDecoding = (int)((bitField >> 1) & 0x01);

			int iReferenceRegionSignedXLocation = 0;
			int iReferenceRegionSignedYLocation = 0;
			int iAdaptiveTemplateSignedPixelOne = 0;
			int iAdaptiveTemplatePixelTwo = 0;

			if (iTemplate == 0)
			{
				iReferenceRegionSignedXLocation = (sbyte)m_oJBIG2Stream.ReadByte();
				iReferenceRegionSignedYLocation = (sbyte)m_oJBIG2Stream.ReadByte();
				iAdaptiveTemplateSignedPixelOne = (sbyte)m_oJBIG2Stream.ReadByte();
				iAdaptiveTemplatePixelTwo = (sbyte)m_oJBIG2Stream.ReadByte();
			}

			m_oFilterJBIG2.DecoderArithmetic.ᐃ();
			m_oFilterJBIG2.DecoderArithmetic.InitDec();

			DecoderGenericRefinementRegion oDecoderGenericRefinementRegion = new DecoderGenericRefinementRegion(m_oFilterJBIG2.DecoderArithmetic);
			m_oImage = oDecoderGenericRefinementRegion.Decode(m_iWidth, m_iHeight, iTemplate, oReference, 0, 0, iTypicalPredictionDecoding, iReferenceRegionSignedXLocation, iReferenceRegionSignedYLocation, iAdaptiveTemplateSignedPixelOne, iAdaptiveTemplatePixelTwo);

			CommitImage();

			if (oReferenceSegment is SegmentRegion)
            {
                oReferenceSegment.ClearImage();
			}
		}
		#endregion
	}
}
