using System;
using System.Drawing;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	/// <summary>
	/// Texture brush.
	/// </summary>
	public class PDFBrushTextureGDI : PDFBrushGDI, IDisposable
	{
		/// <summary>
		/// Gets and sets the texture brush.
		/// </summary>
		public TextureBrush TextureBrush
		{
			get
			{
				// Returns null when Brush is not a TextureBrush.
				return Brush as TextureBrush;
			}

			protected set
			{
				Brush = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFBrushTextureGDI"/> class.
		/// </summary>
		/// <param name="pTextureBmp">
		/// A <see cref="Bitmap"/> which is the texture bitmap is used for drawing.
		/// </param>
		public PDFBrushTextureGDI(Bitmap pTextureBmp)
			: base(new TextureBrush(pTextureBmp))
		{
		}

		
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFBrushTextureGDI"/> class.
		/// </summary>
		/// <param name="pTextureBrush">
		/// PDF texture brush to be used when rendering.
		/// </param>
		private PDFBrushTextureGDI(TextureBrush pTextureBrush) 
			: base(pTextureBrush)
		{
			// Assigns the same brush the base constructor already received, so Brush keeps that
			// value.
			TextureBrush = pTextureBrush;
		}

		
		#region PDFBrushGDI Implementation
		/// <summary>
		/// Dispose the brush.
		/// </summary>
		public override void Dispose()
		{
			// With this guard, repeated Dispose calls do nothing after the first.
			if (TextureBrush != null)
			{
				TextureBrush.Dispose();
			}

			// Clearing Brush stops later access from reaching the disposed texture brush.
			TextureBrush = null;
		}
		#endregion
	}
}
