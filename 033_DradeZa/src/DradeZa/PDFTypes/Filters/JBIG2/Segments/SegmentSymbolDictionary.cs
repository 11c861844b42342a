using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Huffman;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	internal class SegmentSymbolDictionary : ASegment
	{
		private int m_iHuffman;
		private int m_iRefAgg;

		private HuffTable m_oHeightTable;
		private HuffTable m_oWidthTable;
		private HuffTable m_oBitmapSizeTable;
		private HuffTable m_oAggInstTable;

		private int m_iTemplate;
		private int m_iATX1;
		private int m_iATY1;
		private int m_iATX2;
		private int m_iATY2;
		private int m_iATX3;
		private int m_iATY3;
		private int m_iATX4;
		private int m_iATY4;
		private int m_iNumExported;
		private int m_iNumNew;

		private List<Bimage> m_oSymbols;
		private bool[] m_bExportFlags;
		private double m_dDecodeSeconds;

		public SegmentSymbolDictionary( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate )
			: base( pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate )
		{
		}

		protected override void DecodeData()
		{
			m_oJBIG2Stream.Position = m_lDecodeDataPosition;
			// Segment Symbol Dictionary Flags
			Int16 wTemp1b = m_oJBIG2Stream.ReadInt16();

			// Huffman Selection Flags
			m_iHuffman = wTemp1b & 0x0001;

			// Refinement / Aggregate Coding Used
			m_iRefAgg = ( wTemp1b >> 1 ) & 0x0001;

			if ( m_iHuffman == 1 )
			{
				int iTempHDT = ( wTemp1b >> 2 & 0x0001 ) + ( ( wTemp1b >> 2 & 0x0002 ) );

				switch ( iTempHDT )
				{
					//Huffman table B.4
					case 0x0000:
						m_oHeightTable = new HuffTable( HuffTable.HuffTableEnu.B4 );
						break;
					//Huffman table B.5
					case 0x0001:
						m_oHeightTable = new HuffTable( HuffTable.HuffTableEnu.B5 );
						break;
					//Custom Huffman table from table segment with the lowest index not being referred elsewhere
					case 0x0002:
						//Not used
						break;
					//Custom Huffman table from the next Table Segment
					case 0x0003:
						m_oHeightTable = GetNextUserDefinedHuffmanTable();
						break;
				}

				int iTempHDS = ( wTemp1b >> 4 & 0x0001 ) + ( ( wTemp1b >> 4 & 0x0002 ) );
				switch ( iTempHDS )
				{
					//Huffman table B.2
					case 0x0000:
						m_oWidthTable = new HuffTable( HuffTable.HuffTableEnu.B2 );
						break;
					//Huffman table B.3
					case 0x0001:
						m_oWidthTable = new HuffTable( HuffTable.HuffTableEnu.B3 );
						break;
					//Custom Huffman table from table segment with the lowest index not being referred elsewhere
					case 0x0002:
						//Not used
						break;
					//Custom Huffman table from the next Table Segment
					case 0x0003:
						m_oWidthTable = GetNextUserDefinedHuffmanTable();
						break;
				}

				int iTempHDW = ( wTemp1b >> 6 & 0x0001 );
				switch ( iTempHDW )
				{
					//Huffman table B.1
					case 0x0000:
						m_oBitmapSizeTable = new HuffTable( HuffTable.HuffTableEnu.B1 );
						break;
					//Custom Huffman table from the next Table Segment
					case 0x0001:
						m_oBitmapSizeTable = GetNextUserDefinedHuffmanTable();
						break;
				}

				int iTempBMS = ( wTemp1b >> 7 & 0x0001 );
				switch ( iTempBMS )
				{
					//Huffman table B.1
					case 0x0000:
						m_oAggInstTable = new HuffTable( HuffTable.HuffTableEnu.B1 );
						break;
					//Custom Huffman table from the next Table Segment
					case 0x0001:
						m_oAggInstTable = GetNextUserDefinedHuffmanTable();
						break;
				}
			}


			// Bitmap Coding Context Used
			var bTempBitmapContextUsed = ( wTemp1b >> 8 & 0x0001 );
			if ( bTempBitmapContextUsed == 1 )
			{
				PDFUtil.Report.MsgSilent("JBIG2", "Bitmap Coding Used");
			}

			// Bitmap Coding Context Retained(used in future calculations)
			var bTempBitmapContextRetained = ( wTemp1b >> 9 & 0x0001 );
			if ( bTempBitmapContextRetained == 1 )
			{
				PDFUtil.Report.MsgSilent("JBIG2", "Bitmap Coding Retained");
			}

			// Generic region template
			m_iTemplate = ( wTemp1b >> 10 & 0x0001 ) + ( ( wTemp1b >> 10 & 0x0002 ) );

			// Refinement or Aggregate Coding Template
			var bReTempUsed = ( wTemp1b >> 12 & 0x0001 );

			// Adaptive Template Detailed
			m_iATX1 = 0;
			m_iATY1 = 0;
			m_iATX2 = 0;
			m_iATY2 = 0;
			m_iATX3 = 0;
			m_iATY3 = 0;
			m_iATX4 = 0;
			m_iATY4 = 0;
			if ( m_iHuffman == 0 )
			{
				if ( m_iTemplate == 0 )
				{
					m_iATX1 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATY1 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATX2 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATY2 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATX3 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATY3 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATX4 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATY4 = (sbyte)m_oJBIG2Stream.ReadByte();
				}
				else
				{
					m_iATX1 = (sbyte)m_oJBIG2Stream.ReadByte();
					m_iATY1 = (sbyte)m_oJBIG2Stream.ReadByte();
				}
			}

			//Adaptive Refinement Detailed
			int iATReX1 = 0, iATReY1 = 0, iATReX2 = 0, iATReY2 = 0;
			if ( m_iRefAgg == 1 && bReTempUsed == 0 )
			{
				iATReX1 = (sbyte)m_oJBIG2Stream.ReadByte();
				iATReY1 = (sbyte)m_oJBIG2Stream.ReadByte();
				iATReX2 = (sbyte)m_oJBIG2Stream.ReadByte();
				iATReY2 = (sbyte)m_oJBIG2Stream.ReadByte();
			}

			// Number of Exported Symbols
			m_iNumExported = m_oJBIG2Stream.ReadInt32();

			// Number of New Symbols
			m_iNumNew = m_oJBIG2Stream.ReadInt32();

			if ( m_iNumExported < 0 || m_iNumNew < 0 )
			{
				throw new InvalidDataException( "JBIG2 symbol dictionary has a negative symbol count" );
			}

			// Input Symbols
			m_oSymbols = new List<Bimage>();

			if ( m_oSegmentHeader.ReferredTo != null )
			{
				for ( int i = 0; i < m_oSegmentHeader.ReferredTo.Length; i++ )
				{
					int iRefSegNum = m_oSegmentHeader.ReferredTo[i];
					SegmentSymbolDictionary oSSD = m_oFilterJBIG2.FindSegment( iRefSegNum ) as SegmentSymbolDictionary;
					if ( oSSD != null )
					{
						if ( !oSSD.Decoded )
						{
							oSSD.Decode();
						}
						oSSD.GetExportedSymbols( m_oSymbols );
					}
				}
			}

			int number_of_input_symols = m_oSymbols.Count;

			// Log2[ number of input symbols + number of new symbols ] 
			int symbolCodeLength = (int)Math.Ceiling( Math.Log( number_of_input_symols + m_iNumNew, 2 ) );


			// Get the next byte with the 2 decoded flags from the symbol dictionary
			bool bNewline = true;

			int i_delta_width = 0;
			int i_delta_height = 0;
			int i_dw = 0;
			int i_cur_y = 0;
			int i_last_y = 0;

			bool bResult;
			if ( m_iHuffman == 0 )
			{
				m_oFilterJBIG2.DecoderArithmetic.Reset();
			}

			if ( m_iHuffman == 0 )
			{
				m_oFilterJBIG2.DecoderArithmetic.InitDec();
			}
			else
			{
				m_oFilterJBIG2.DecoderHuffman.SyncStream();
			}

			//Used to code heights and widths of direct encoded bitmaps
			DecoderIntegerArithmetic oDecIntArith = new DecoderIntegerArithmetic( m_oFilterJBIG2.DecoderArithmetic );

			DateTime before = DateTime.Now;

			if ( m_iHuffman == 1 && m_iRefAgg == 0 )
			{
				//Symbol Dictionary Huffman Non Aggregation
				int iTotalWidth = 0;

				var pSymWidths = new int[m_iNumNew];

				for ( int nsymsdecoded = 0; nsymsdecoded < m_iNumNew; ++nsymsdecoded )
				{
					if ( bNewline )
					{
						bResult = m_oFilterJBIG2.DecoderHuffman.DecodeInt( m_oHeightTable, out i_delta_height );
						i_last_y += i_delta_height;
						bNewline = false;
						iTotalWidth = 0;
						i_cur_y = 0;
					}

					bResult = m_oFilterJBIG2.DecoderHuffman.DecodeInt( m_oWidthTable, out i_delta_width );
					if ( bResult )
					{
						DecodeCollectiveBitmap( iTotalWidth, i_last_y, i_cur_y, nsymsdecoded, pSymWidths );
						i_cur_y = nsymsdecoded;
						//Start a new row
						iTotalWidth = 0;
						i_dw = 0;

						//get the height from the next value in the height table
						bResult = m_oFilterJBIG2.DecoderHuffman.DecodeInt( m_oHeightTable, out i_delta_height );
						i_last_y += i_delta_height;
						bResult = m_oFilterJBIG2.DecoderHuffman.DecodeInt( m_oWidthTable, out i_delta_width );
						i_dw += i_delta_width;
					}
					else
					{
						//get the width from the next value in the width table
						i_dw += i_delta_width;
					}
					pSymWidths[nsymsdecoded] = i_dw;
					iTotalWidth += i_dw;
				}

				// Finish reading the bit code from the segment header decode
				bResult = m_oFilterJBIG2.DecoderHuffman.DecodeInt( m_oWidthTable, out i_delta_width );
				DecodeCollectiveBitmap( iTotalWidth, i_last_y, i_cur_y, m_iNumNew, pSymWidths );
			}
			else
			{
				if ( m_iHuffman == 1 )
				{
					PDFUtil.Report.MsgSilent("JBIG2", "Symbol Dictionary Huffman Aggregation");
				}

				//AGGREGATION
				for ( int nsymsdecoded = 0; nsymsdecoded < m_iNumNew; ++nsymsdecoded )
				{
					if ( bNewline )
					{
						bResult = DecodeAggInt( oDecIntArith, "IADH", m_oHeightTable, out i_delta_height );
						i_last_y += i_delta_height;
						bNewline = false;
					}

					bResult = DecodeAggInt( oDecIntArith, "IADW", m_oWidthTable, out i_delta_width );
					if ( bResult )
					{
						bResult = DecodeAggInt( oDecIntArith, "IADH", m_oHeightTable, out i_delta_height );
						i_last_y += i_delta_height;

						i_dw = 0;
						bResult = DecodeAggInt( oDecIntArith, "IADW", m_oWidthTable, out i_delta_width );
						i_dw += i_delta_width;
					}
					else
					{
						i_dw += i_delta_width;
					}
					if ( m_iRefAgg == 0 )
					{
						DecoderGenericRegion oDecoderGenericRegion = new DecoderGenericRegion( m_oFilterJBIG2 );

						Bimage oNewSymbol = oDecoderGenericRegion.Decode( false, i_dw, i_last_y, m_iTemplate, false, false, m_iATX1, m_iATY1, m_iATX2, m_iATY2, m_iATX3, m_iATY3, m_iATX4, m_iATY4 );
						m_oSymbols.Add( oNewSymbol );
					}
					else
					{
						//0x0000 - is new Symbol
						//0x0001 - is new Refinement Symbol 
						bResult = DecodeAggInt( oDecIntArith, "IAAI", m_oAggInstTable, out int i_is_refined );
						if ( i_is_refined == 1 )
						{
							oDecIntArith.DecodeIntIAID( symbolCodeLength, out int i_id_symbol );

							bResult = oDecIntArith.DecodeInt("IARDX", out int iRefdxOffset );
							bResult = oDecIntArith.DecodeInt("IARDY", out int iRefdyOffset );

							Bimage oRefine = m_oSymbols[i_id_symbol];
							DecoderGenericRefinementRegion oDecGenRefine = new DecoderGenericRefinementRegion( m_oFilterJBIG2.DecoderArithmetic );
							Bimage oNewRef = oDecGenRefine.Decode( i_dw, i_last_y, bReTempUsed, oRefine, iRefdxOffset, iRefdyOffset, 0, iATReX1, iATReY1, iATReX2, iATReY2 );
							m_oSymbols.Add( oNewRef );
						}
						else
						{
							DecoderTextRegion oDecTextRegion = new DecoderTextRegion( m_oFilterJBIG2 );
							Bimage oNewTextBimage = oDecTextRegion.Decode( m_iHuffman, 1, i_dw, i_last_y, i_is_refined, 1, number_of_input_symols + nsymsdecoded, null, symbolCodeLength, m_oSymbols, 0, Bimage.CombinationOperatorEnu.OR, 0, DecoderTextRegion.RefCornerEnu.TopLeft, 0, null, null, null, null, null, null, null, null, bReTempUsed, iATReX1, iATReY1, iATReX2, iATReY2 );
							m_oSymbols.Add( oNewTextBimage );
						}
					}
				}
				if ( m_iNumNew > 0 )
				{
					int i_nofs = 0;
					bResult = DecodeAggInt( oDecIntArith, "IADW", m_oWidthTable, out i_nofs );
				}
			}

			DateTime after = DateTime.Now;
			TimeSpan span = after - before;
			m_dDecodeSeconds = span.TotalSeconds;


			int i_case = 0;
			int bits = 0;
			long lTotalSymbols = (long)m_iNumNew + number_of_input_symols;
			if ( lTotalSymbols > int.MaxValue )
			{
				throw new InvalidDataException( "JBIG2 symbol dictionary has too many symbols" );
			}
			int SDNEWSYMS = (int)lTotalSymbols;

			m_bExportFlags = new bool[SDNEWSYMS];
			/** create a code table for the run sequence. */
			HuffTable RDH = null;
			if ( m_iHuffman == 1 )
			{
				RDH = new HuffTable( HuffTable.HuffTableEnu.B1 );
			}

			/** decode the runs. */
			while ( i_case < SDNEWSYMS )
			{
				int RUNLENGTH = 0;
				if ( m_iHuffman == 1 )
				{
					m_oFilterJBIG2.DecoderHuffman.DecodeInt( RDH, out RUNLENGTH );
				}
				else
				{
					bResult = oDecIntArith.DecodeInt("IAEX", out RUNLENGTH );
				}

				if ( RUNLENGTH < 0 || RUNLENGTH > SDNEWSYMS - i_case )
				{
					throw new InvalidDataException( "JBIG2 symbol dictionary export run length out of range" );
				}

				for ( int j = i_case; j < i_case + RUNLENGTH; j++ )
				{
					m_bExportFlags[j] = bits == 1 ? true : false;
				}

				i_case += RUNLENGTH;
				bits = bits == 0 ? 1 : 0; // switch the run type.

			}
		}

		private void DecodeCollectiveBitmap( int width, int last_y, int cur_y, int nsymdecoded, int[] symWidth )
		{
			int lzw = 0;
			m_oFilterJBIG2.DecoderHuffman.DecodeInt( m_oBitmapSizeTable, out lzw );

			m_oFilterJBIG2.DecoderHuffman.SyncStream();

			long bmOffset = m_oJBIG2Stream.Position + lzw;

			Bimage bm = null;
			if ( lzw == 0 )
			{
				bm = new Bimage( width, last_y );
				int rowstride = width / 8 + ( ( width % 8 == 0 ) ? 0 : 1 );
				for ( int i = 0; i < last_y; ++i )
				{
					for ( int j = 0; j < rowstride; ++j )
					{
						byte temp = m_oJBIG2Stream.ReadByte();
						bm.GetData()[i * rowstride + j] = temp;
					}
				}
			}
			else
			{
				DecoderGenericRegion m_DecoderGenericRegion = new DecoderGenericRegion( m_oFilterJBIG2 );
				bm = m_DecoderGenericRegion.Decode( true, width, last_y, 0, false, false, 0, 0, 0, 0, 0, 0, 0, 0 );
				m_oJBIG2Stream.Position = bmOffset;
			}

			int pos = 0;

			/** For each new symbol, extract its bitmap using (dw, hcheight) as the */
			/** symbol width and height arguments. */
			for ( int i_case = cur_y; i_case < nsymdecoded; ++i_case )
			{
				Bimage symSub = bm.SubImage( pos, 0, symWidth[i_case], last_y );
				pos += symWidth[i_case];
				m_oSymbols.Add( symSub );
			}
		}

		private bool DecodeAggInt( DecoderIntegerArithmetic pDecIntArith, string pName, HuffTable pTable, out int pValue )
		{
			if ( m_iHuffman == 1 )
			{
				return m_oFilterJBIG2.DecoderHuffman.DecodeInt( pTable, out pValue );
			}
			return pDecIntArith.DecodeInt( pName, out pValue );
		}

		/// <summary>
		/// Adds the exported symbols of this dictionary to the given list
		/// </summary>
		/// <param name="a">the list that receives the exported symbols</param>
		/// <returns>the number of symbols added to the list</returns>
		internal int GetExportedSymbols( List<Bimage> a )
		{
			int idx = 0;

			for ( int i = 0; i < m_bExportFlags.Length; i++ )
			{
				if ( m_bExportFlags[i] )
				{
					idx++;
					a.Add( m_oSymbols[i] );
				}
			}
			return idx;
		}

		internal List<Bimage> Symbols
		{
			get
			{
				return m_oSymbols;
			}
		}

		internal double DecodeSeconds
		{
			get
			{
				return m_dDecodeSeconds;
			}
		}
	}

}
