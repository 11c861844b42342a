using System;
using System.Drawing;
using Mirilix.Brewery.PDFMark;

namespace SelviDex
{
	/// <summary>
	/// Records drawing operators into the annotation's normal ("/N") appearance stream. That stream
	/// is created once, at the annotation's current width, height and rotation, so later size
	/// changes are not reflected in it.
	/// </summary>
	public class PubDocAnnotation : MarshalByRefObject
	{
		#region members
		private Annotation			m_oAnnotation				= null;        
		private AppearanceStream	m_oApStream					= null;
		#endregion

		/// <summary>
		/// Only library code can construct this wrapper. pAnnotation must not be null, because it
		/// is used immediately.
		/// </summary>
		internal PubDocAnnotation( Annotation pAnnotation )
		{
			m_oAnnotation	= pAnnotation;	
			m_oApStream		= m_oAnnotation.DoGetAppearanceStream("/N", 0, 0, pAnnotation.GetWidth(), pAnnotation.GetHeight(), pAnnotation.GetApRotation());
			
		}

		/// <summary>
		/// Takes a width and height but passes corner coordinates. For example, x=10, y=20,
		/// width=100, height=50 gives a box from (10,20) to (110,70).
		/// </summary>
		public void SetAPBox( double x, double y, double width,double height )
		{
			m_oApStream.SetAPBox( x, y, x+width, y+height );
		}

		public void SetAPMatrix( double a, double b, double c, double d, double e, double f )
		{
			m_oApStream.SetAPMatrix( a, b, c, d, e, f );
		}

		public void SetCM( double a, double b, double c, double d, double e, double f )
		{
			m_oApStream.SetCM( a, b, c, d, e, f );
		}

		public void SetTM( double a, double b, double c, double d, double e, double f )
		{
			m_oApStream.SetTM( a, b, c, d, e, f );
		}

		public void SetColorStroke( double red, double green, double blue )
		{
			m_oApStream.SetColorStroke( red, green, blue );
		}

		public void SetColorFill( double red, double green, double blue )
		{
			m_oApStream.SetColorFill( red, green, blue );
		}

		public void SetGrayStroke( double gray )
		{
			m_oApStream.SetGrayStroke( gray );
		}

		public void SetGrayFill( double gray )
		{
			m_oApStream.SetGrayFill( gray );
		}

		public void SetPenWidth( double width )
		{
			m_oApStream.SetPenWidth( width );
		}

		/// <summary>
		/// Casting int to int cannot throw, so the catch and the default of 0 never apply, and
		/// lineStyle is passed through unchanged.
		/// </summary>
		public void SetLineCap(int lineStyle)
		{
			int i = 0;
			try	{ i = (int)lineStyle; } catch(Exception) { }
			m_oApStream.SetLineCap(i);
		}
        
		/// <summary>
		/// The default of 2 is always overwritten by the cast, so the value given is passed through
		/// unchanged.
		/// </summary>
		public void SetLineJoin(Int32 pLineJoin)
		{
			int i = 2;
			try { i = (int)pLineJoin; } 
			catch (Exception) { }
			m_oApStream.SetLineJoin(i);
		}

		/// <summary>
		/// p1 and p2 must be boxed PointF values. Anything else makes the unboxing throw, and the
		/// call is then dropped without any sign.
		/// </summary>
		public void SetAxialGradientFill(object p1, object p2, Color c1, Color c2, bool pOutline)
		{
			try { m_oApStream.SetAxialGradient((PointF)p1, (PointF)p2, c1, c2, pOutline); }
			catch (Exception) {	}
		}

		/// <summary>
		/// As with the other int casts here, the try block never catches anything and the blend
		/// mode passes through as given.
		/// </summary>
		public void SetGraphicsState( int pBlendMode, double penAlpha, double brushAlpha, bool textKnockout )
		{
			int i = 0;
			try	{ i = (int)pBlendMode; }
			catch(Exception) {}
			m_oApStream.SetGraphicsState( i, penAlpha, brushAlpha, textKnockout );
		}

		public void DrawMoveTo( double x, double y )
		{
			m_oApStream.DrawMoveTo( x, y );
		}

		public void DrawLineTo( double x, double y )
		{
			m_oApStream.DrawLineTo( x, y );
		}

		public void DrawCurveTo( double x1, double y1, double x2, double y2, double x3, double y3 )
		{
			m_oApStream.DrawCurveTo( x1, y1, x2, y2, x3, y3 );
		}

		/// <summary>
		/// DrawCurveToB and DrawCurveToE take only two of the three Bezier control points. The
		/// names follow PDF's "v" and "y" operator pair, which give a curve with one control point
		/// on an end point.
		/// </summary>
		public void DrawCurveToB( double x1, double y1, double x3, double y3 )
		{
			m_oApStream.DrawCurveToB( x1, y1, x3, y3 );
		}

		public void DrawCurveToE( double x2, double y2, double x3, double y3 )
		{
			m_oApStream.DrawCurveToE( x2, y2, x3, y3 );
		}

		public void DrawClosePath()
		{
			m_oApStream.DrawClosePath();
		}

		public void DrawRect( double x, double y, double width, double height )
		{
			m_oApStream.DrawRect( x, y, width, height );
		}

		public void Stroke( bool closePath )
		{
			m_oApStream.Stroke( closePath );
		}

		public void Fill( bool andStroke, bool nonZeroWidening )
		{
			m_oApStream.Fill( andStroke, nonZeroWidening );
		}

		public void Clip( bool nonZeroWidening )
		{
			m_oApStream.Clip( nonZeroWidening );
		}

		/// <summary>
		/// Text calls begin with TextBegin or TextBeginEx and are closed with TextEnd.
		/// </summary>
		public void TextBegin( double x, double y, string fontName, double fontSize )
		{
			m_oApStream.TextBegin( x, y, fontName, fontSize );
		}

		public void TextBeginEx( double x, double y, string fontName, double fontSize,
			double	charSpace, double wordSpace, double horiScale, double leading,
			int pRender, double	rise )
		{
			int i = 0;
			
			try	{ i = (int)pRender; }
			catch(Exception) {}

			m_oApStream.TextBeginEx( x, y, fontName, fontSize, 
				charSpace, wordSpace, horiScale, leading, i, rise );
		}

		public void TextMoveTo( double x, double y )
		{
			m_oApStream.TextMoveTo( x, y );
		}

		public void TextFont( string fontName, double fontSize )
		{
			m_oApStream.TextFont( fontName, fontSize );
		}

		public void TextFontEx( string fontName, double fontSize,
			double charSpace, double wordSpace, double horiScale, 
			double leading, int pRender, double rise )
		{
			int i = 0;
			
			try	{ i = (int)pRender; }
			catch(Exception) {}

			m_oApStream.TextFontEx( fontName, fontSize, 
				charSpace, wordSpace, horiScale, leading, i, rise );
		}

		public void TextRender( int pRender )
		{
			int i = 0;
			
			try	{ i = (int)pRender; }
			catch(Exception) {}

			m_oApStream.TextRender( i );
		}

		public void TextWrite( string text )
		{
			m_oApStream.TextWrite( text );
		}

		public void TextWrite( string text, double leading )
		{
			m_oApStream.TextWrite( text, leading );
		}

		public void TextWriteEx( string text, double charSpace, 
			double wordSpace, double horiScale, double rise )
		{
			m_oApStream.TextWriteEx( text, charSpace, wordSpace, horiScale, rise );
		}

		public void TextWriteNextLn( string text )
		{
			m_oApStream.TextWriteNextLn( text );
		}

		public void TextWriteFormat( string text )
		{
			m_oApStream.TextWriteFormat( text );
		}

		public void TextWriteLns( string text )
		{
			m_oApStream.TextWriteLns( text );
		}

		public void TextEnd()
		{
			m_oApStream.TextEnd();
		}

		public void PutImageInline( string fileName )
		{
			m_oApStream.PutImageInline( fileName );
		}

		public void PutImage( string fileName )
		{
			m_oApStream.DoPutImage( fileName );
		}

		/// <summary>
		/// Each push should be matched by a pop, so that state changes made between them do not
		/// leak into later drawing.
		/// </summary>
		public void PushGraphicsState()
		{
			m_oApStream.PushGraphicsState();
		}

		public void PopGraphicsState()
		{
			m_oApStream.PopGraphicsState();
		}

		/// <summary>
		/// The command is written into the stream without any checks, so it must be valid content
		/// for the appearance stream.
		/// </summary>
		public void UserCommand( string command )
		{
			m_oApStream.UserCommand( command );
		}
    }
}
