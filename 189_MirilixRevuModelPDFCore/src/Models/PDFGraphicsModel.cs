using System;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
	/// <summary>
	/// Class that defines the api graphics context and manages conversion
	/// from api objects to PDF rendering engine objects.
	/// </summary>
	public class PDFGraphicsModel : IGraphics, IDisposable
	{
		/// <summary>
		/// Scale of the graphics context.
		/// </summary>
		private readonly float _scale;

		/// <summary>
		/// this is the factory we will use to create a bitmap and graphics
		/// </summary>
		private readonly IPDFGraphicsFactory _pdfGraphicsFactory;

		/// <summary>
		/// PDFBitmap that is backed in the PDF Graphics class.
		/// </summary>
		private readonly IRenderSurface _pdfBitmap;

		#region Constructor
		/// <summary>
		/// Construct a PDFGraphics model
		/// </summary>
		/// <param name="pPDFGraphicsFactory"></param>
		/// <param name="pWidth"></param>
		/// <param name="pHeight"></param>
		/// <param name="pScale"></param>
		public PDFGraphicsModel(IPDFGraphicsFactory pPDFGraphicsFactory, int pWidth, int pHeight, float pScale)
		{
			_scale = pScale;
			// Here we need to create the pdf bitmap with the desired size and content
			// This will be used to load our data.
			_pdfGraphicsFactory = pPDFGraphicsFactory;
			// Bitmap size is the logical size times the scale, truncated; e.g. 612 x 792 at scale
			// 1.5 gives 918 x 1188 pixels.
			_pdfBitmap = _pdfGraphicsFactory.CreateRenderSurface((int)(pWidth * pScale), (int)(pHeight * pScale));
		}
		#endregion

		#region IGraphics members
		/// <summary>
		/// Width of the graphics context.
		/// </summary>
		public int Width
		{
			get
			{
				// Width and Height report the scaled bitmap pixels, not the pWidth and pHeight
				// passed in.
				return _pdfBitmap.Width;
			}
		}

		/// <summary>
		/// Height of the graphics context.
		/// </summary>
		public int Height
		{
			get
			{
				return _pdfBitmap.Height;
			}
		}

		/// <summary>
		/// Pixel format of the graphics context.
		/// </summary>
		public PixelFormat Format
		{
			get
			{
				// Fixed to match the Format32bppArgb bitmap created in the constructor.
				return PixelFormat.Format32;
			}
		}

		/// <summary>
		/// Get the bytes associated with this graphics context.
		/// </summary>
		/// <returns></returns>
		public byte[] GetBytes()
		{
			// Byte layout follows the bitmap's 32-bit ARGB format.
			return _pdfBitmap.GetPDFBitmap().GetBytes();
		}
		#endregion

		/// <summary>
		/// Creates a PDF graphics object that is targeted at the bitmap backing this 
		/// object.  The transform and size (page size) is also passed.
		/// </summary>
		/// <param name="pTransform">Target transform you wish to render the page.</param>
		/// <param name="pPageSize">Page size of the object to be painted.</param>
		/// <returns></returns>
		public APDFGraphics CreatePDFGraphics(BBMatrix pTransform, BBSizeF pPageSize)
		{
			// this will be the object you will use to draw on the bitmap
			var pdfGraphics = _pdfGraphicsFactory.CreatePDFGraphics(_pdfBitmap, APDFGraphicsType.Normal);

			// Cloned so the prepend below does not alter the caller's matrix.
			BBMatrix transform = pTransform.Clone();

			if(pdfGraphics.Origin == APDFGraphicsOrigin.BottomLeft)
			{
				// Flips Y and shifts by the scaled page height so the top-left-origin transform
				// maps onto a bottom-left surface; e.g. page height 792 at scale 2 shifts by 1584.
				transform.MultiplyPrepend(new BBMatrix(1, 0, 0, -1, 0, pPageSize.Height * _scale));
			}

			pdfGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
			pdfGraphics.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
			pdfGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
			pdfGraphics.Transform = transform;

			// Clear the graphics context
			pdfGraphics.Clear(BBColor.White);

			return pdfGraphics;
		}

		/// <summary>
		/// Saves the bitmap stored in this graphics context to a file.
		/// </summary>
		/// <param name="pPath">Path where the file will be save</param>
		public void SaveToPng(string pPath)
		{
			// call the save method on our PDFBitmap
			//this method will save the file using a common format
			_pdfBitmap.Save(pPath, PDFImageFormat.Png);
		}

		/// <summary>
		/// IDisposible implentation
		/// </summary>
		private bool isDisposed;


		/// <summary>
		/// Disposes of the graphics object.  This occurs when the PDFPage model 
		/// that spawns it is itself disposed.
		/// </summary>
		/// <param name="pDisposing"></param>
		protected virtual void Dispose(bool pDisposing)
		{
			if(!isDisposed)
			{
				if(pDisposing)
				{
					// The factory is not disposed; only the bitmap is owned by this model.
					_pdfBitmap?.Dispose();
				}

				// Set even when called without disposing, so a later Dispose(true) will not
				// release the bitmap.
				isDisposed = true;
			}
		}

		/// <summary>
		/// Dispose of the object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}
	}
}
