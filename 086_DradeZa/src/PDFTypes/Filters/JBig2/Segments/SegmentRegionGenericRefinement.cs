using System;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;

	namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
	{
	internal class  SegmentRegionGenericRefinement : SegmentRegion
	{
		internal SegmentRegionGenericRefinement( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) 
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{
		}
		
		protected override void DecodeData()
		{
			Bimage refinement = null;
			SegmentRegion lReferredToSegment = null;

			// We've got an error reference to the originating buffer.  This violates the spec.
			// Need some different way to get to it.
			if (m_oSegmentHeader.ReferredTo == null)
			{
                throw new NotImplementedException(Properties.Resources.ErrMsgRegionGenericRefinementPullingFromPageBuffer);
			}


			// get the bitmap segment referred to
			lReferredToSegment = m_oFilterJBIG2.GetSegment(m_oSegmentHeader.ReferredTo[0]) as SegmentRegion;

			// decode it
			lReferredToSegment.Decode();

			// copy the bitmap
			refinement = lReferredToSegment.Image;

			base.DecodeData();

			byte flags = m_oJBIG2Stream.ReadByte();
			int codingTemplate = flags & 0x1;
			int typicalPredictionGenericRefinementOn = (flags >> 1) & 0x1;

			int atx1 = 0;
			int aty1 = 0;
			int atx2 = 0;
			int aty2 = 0;

			// read AT coordinates if necessary
			if (codingTemplate == 0)
			{
				atx1 = (sbyte)m_oJBIG2Stream.ReadByte();
				aty1 = (sbyte)m_oJBIG2Stream.ReadByte();
				atx2 = (sbyte)m_oJBIG2Stream.ReadByte();
				aty2 = (sbyte)m_oJBIG2Stream.ReadByte();
			}


			// Decode (6.3.5.6.)
			m_oFilterJBIG2.DecoderArithmetic.ClearAll();
			m_oFilterJBIG2.DecoderArithmetic.InitDec();

			DecoderGenericRefinementRegion rr = new DecoderGenericRefinementRegion( m_oFilterJBIG2.DecoderArithmetic);

			m_oRegionBitmap = rr.Decode(
				m_iWidth, m_iHeight, 
				codingTemplate, 
				refinement, 0, 0,
				typicalPredictionGenericRefinementOn, 
				atx1, aty1, 
				atx2, aty2);

			// copy the result to the current segment

			CommitImage();

			if (lReferredToSegment != null) 
				lReferredToSegment.FreeAuxBuffer();
		}
	}
}
