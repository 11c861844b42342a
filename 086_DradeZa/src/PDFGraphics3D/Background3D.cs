/*
 * Models the background of a 3D annotation as a colour plus an extended-area flag. Parsing reads
 * the colour through the named colour space, and only when the subtype is SC or absent, while EA
 * is read for any subtype. BuildNew writes a new dictionary from the current fields. Setting Color
 * does not change the dictionary until BuildNew runs, and Clone decides whether a copy shares that
 * dictionary.
 */
using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace;

namespace DradeZa.PDFGraphics3D
{
	public class Background3D
	{
		#region Constants

		private const string KEY_TYPE = "Type";
		private const string KEY_SUBTYPE = "Subtype";
		private const string KEY_CS = "CS";
		private const string KEY_C = "C";
		private const string KEY_EA = "EA";

		#endregion

		private DradeZa.Annotations.Annotation3D m_oAnnotation3D = null;
		private DradeZa.PDFTypes.PDFDictionary m_oDict = null;

		private Mirilix.Core.Graphics.BBColor m_oColor;
		private bool m_bExtendedArea;
		
		public Background3D( Annotation3D pAnnotation3D )
		{
			m_oAnnotation3D = pAnnotation3D;

			// A background without a readable C entry reports white with no extended area.
			m_oColor = BBColor.White;
			m_bExtendedArea = false;
		}

		internal Background3D( Annotation3D pAnnotation3D, PDFDictionary pDict )
			: this( pAnnotation3D )
		{
			// The dictionary is kept even when Parse returns early because the annotation or its
			// document is missing.
			m_oDict = pDict;
			Parse( pDict );
		}

		/// <summary>
		/// Creates a clone of this background. If the annotation is not the same
		/// as the annotation of the original background, the dictionary is not shared.
		/// If the annotations are the same, the dictionary will be shared and is subject
		/// to change when either background object changes.
		/// </summary>
		internal Background3D Clone( Annotation3D pAnnotation3D )
		{
			Background3D oRet = new Background3D( pAnnotation3D );
			oRet.m_oColor = m_oColor;
			oRet.m_bExtendedArea = m_bExtendedArea;

			if( m_oAnnotation3D == pAnnotation3D )
			{
				oRet.m_oDict = m_oDict;
			}
			else if( m_oDict != null )
			{
				oRet.m_oDict = m_oDict.Clone( ) as PDFDictionary;
			}
			return oRet;
		}

		private void Parse( PDFDictionary pDict )
		{
			if( pDict != null && m_oAnnotation3D != null )
			{
				//Check that the subtype is SC or doesn't exist; we support nothing else
				Document oDocument = m_oAnnotation3D.Document;
				if( oDocument == null )
					return;

				PDFName oSubtype = oDocument.GetXRefItem( pDict[KEY_SUBTYPE] ) as PDFName;
				if( oSubtype == null || oSubtype.Value == "SC" )
				{
					PDFName oColorSpaceName = oDocument.GetXRefItem( pDict[KEY_CS] ) as PDFName;
					// With no CS entry, the values in C are read as DeviceRGB.
					if( oColorSpaceName == null )
						oColorSpaceName = new PDFName( "DeviceRGB", false );

					AColorSpace oColorSpace = AColorSpace.FromPDFName( oDocument, null, oColorSpaceName );

					PDFArray oArray = oDocument.GetXRefItem( pDict[KEY_C] ) as PDFArray;
					if( oArray != null )
					{
						List<float> oFloatList = new List<float>( );
						// Each element is taken as a PDFNumber. The collected floats go to the
						// colour space, which turns them into the stored colour.
						foreach( PDFNumber oNumber in oArray )
						{
							oFloatList.Add( oNumber.ValueFloat );
						}

						m_oColor = oColorSpace.ParseColor( oFloatList.ToArray( ) );
					}
				}

				PDFBool oBool = oDocument.GetXRefItem( pDict[KEY_EA] ) as PDFBool;
				if( oBool != null )
				{
					m_bExtendedArea = oBool.Value;
				}
			}
		}

		internal PDFDictionary BuildNew( )
		{
			// Cleared first, so it stays null, and null is returned, when there is no annotation
			// or document.
			m_oDict = null;
			if( m_oAnnotation3D != null )
			{
				if( m_oAnnotation3D.Document == null )
					return null;

				m_oDict = new PDFDictionary( );
				m_oDict[KEY_SUBTYPE] = new PDFName( "SC", false );
				PDFArray oArray = new PDFArray( );
				// Components are scaled from 0–255 to 0–1, so R 255, G 51, B 0 gives 1, 0.2, 0. No
				// CS entry is written, so parsing the result reads it as DeviceRGB.
				oArray.Add( m_oColor.R / 255.0f );
				oArray.Add( m_oColor.G / 255.0f );
				oArray.Add( m_oColor.B / 255.0f );
				m_oDict[KEY_C] = oArray;
				// EA is written only when true, because a parsed dictionary without EA already
				// yields false.
				if( m_bExtendedArea )
				{
						m_oDict[KEY_EA] = new PDFBool( true );
				}
			}
			return m_oDict;
		}

		public Mirilix.Core.Graphics.BBColor Color
		{ get { return m_oColor; } set { m_oColor = value; } }
		public bool ExtendedArea
		{ get { return m_bExtendedArea; } }

	}
}
