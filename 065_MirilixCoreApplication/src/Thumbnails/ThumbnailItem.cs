using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Util;
using PTApplication = Mirilix.Core.Application.Properties.Resources;

namespace Mirilix.Core.Application.Thumbnails
{
	/// <summary>
	/// An IThumbnailModel implementation. This class wrap a pdf.Page item as well as extra
	/// values needed for drawing the page thumbnail.
	/// </summary>
	public class ThumbnailItem : IThumbnailModel
	{
		#region Members

		public const int PAGENUMBER_SPACER = 2;
		private const int LABEL_HEIGHT = 30;

		SizeF m_oSize;
		Page m_oPage;
		string m_sPageLabel;
		RectangleF m_oPageRect;
		float m_fScale;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ThumbnailItem"/> class.
		/// </summary>
		public ThumbnailItem()
		{
			this.Location = PointF.Empty;
			m_oSize = SizeF.Empty;
			m_oPage = null;
			m_sPageLabel = null;
			m_oPageRect = Rectangle.Empty;
		}

		#region IThumbnailModel Members

		/// <summary>
		/// Gets the page.
		/// </summary>
		/// <value>The page.</value>
		public Page Page
		{
			get { return m_oPage; }
		}

		/// <summary>
		/// Gets the index of the page.
		/// </summary>
		/// <value>The index of the page.</value>
		public int PageIndex
		{
			get { return m_oPage.Index; }
		}

		/// <summary>
		/// Gets the width.
		/// </summary>
		/// <value>The width.</value>
		public float Width
		{
			get { return m_oPageRect.Width; }
		}

		/// <summary>
		/// Gets the height.
		/// </summary>
		/// <value>The height.</value>
		public float Height
		{
			get { return m_oPageRect.Height; }
		}

		public PointF Location
		{
			get;
			set;
		}

		public bool IsLoading
		{
			get;
			set;
		}

		/// <summary>
		/// Sets the page.
		/// </summary>
		/// <param name="pPage">P page.</param>
		/// <param name="pBoxSize">P box size.</param>
		public void SetPage(Page pPage, int pBoxSize)
		{
			// A null page leaves the item unchanged, so members reading m_oPage still need a page
			// set earlier.
			if (pPage == null)
				return;

			m_oPage = pPage;
			// The label is cached here and only refreshed by SetPageLabel or another SetPage call.
			m_sPageLabel = m_oPage.PageLabel(true);
			this.SetBoxSize(pBoxSize);
		}

		public void SetPageLabel(string pLabel)
		{
			var doc = m_oPage.Document;
			if (pLabel != m_sPageLabel)
			{
				// The label edit runs in one document transaction that is ended on success and
				// cancelled on failure or exception.
				doc.TransactionStart(PTApplication.StrEditPageLabel, DocTransRebuildEnum.doc, null);
				bool success = false;
				try
				{
					var pageIndices = new List<int>();
					pageIndices.Add(m_oPage.Index);
					success = doc.DocCatalog.SetPageLabels(pageIndices, Mirilix.Types.Core.SequenceStyle.None, pLabel, 0, false);
				}
				finally
				{
					if (success)
					{
						doc.TransactionEnd();
					}
					else
					{
						doc.TransactionCancel(true);
					}
				}

				// The cached label is updated only when SetPageLabels reports success.
				if (success)
					m_sPageLabel = pLabel;
			}
		}

		/// <summary>
		/// Sets the size of the box.
		/// </summary>
		/// <param name="pBoxSize">P box size.</param>
		public void SetBoxSize(int pBoxSize)
		{
			// The box is square in width, with extra height for the page number gap and the label;
			// a box of 100 gives 100 x 132.
			m_oSize = new Size(pBoxSize, pBoxSize + PAGENUMBER_SPACER + LABEL_HEIGHT);
			SetPageRect();
		}

		/// <summary>
		/// Sets the size of the page rect.
		/// </summary>
		public void SetPageRect()
		{
			// The label strip is taken off the bottom, so for a box of 100 the image area is 100
			// wide and 102 high.
			float imgMaxHeight = m_oSize.Height - LABEL_HEIGHT;
			float pageWidth = m_oPage.Width, pageHeight = m_oPage.Height;
			// A page with zero width or height gives an infinite scale here, as float division
			// does not throw.
			float wScale = m_oSize.Width / pageWidth, hScale = imgMaxHeight / pageHeight;
			// Fit page to bounds
			m_fScale = wScale > hScale ? hScale : wScale;
			var imageWidth = pageWidth * m_fScale;
			var imageHeight = pageHeight * m_fScale;
			
			// verticly align at bottom, center horizontaly
			m_oPageRect = new RectangleF((m_oSize.Width - imageWidth) / 2, imgMaxHeight - imageHeight, imageWidth, imageHeight);
		}

		/// <summary>
		/// Builds the cached image of the passed page.
		/// </summary>
		/// <param name="scale">The amount to scale the thumbnail by to improve visual quality.</param>
		/// <param name="pRenderer">P renderer.</param>
		public bool BuildCachedImage(int scale, DradeZa.Dependencies.IPageRenderer pRenderer=null)
		{
			// Passing 0 as the height leaves the width to drive the image size, for example box
			// 100 at scale 2 asks for 200.
			return Page.BuildCachedImage((int)(m_oSize.Width * scale), 0, PageCachedImageType.Thumbnail);
		}

		/// <summary>
		/// Gets a value indicating whether active page.
		/// </summary>
		/// <value>True if this instance is active page; otherwise, false.</value>
		public bool IsActivePage
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value>True if this instance is selected; otherwise, false.</value>
		public bool IsSelected
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the page rect.
		/// </summary>
		/// <value>The page rect.</value>
		internal RectangleF PageRect
		{
			get { return m_oPageRect; }
		}

		/// <summary>
		/// Gets the page box.
		/// </summary>
		/// <value>The page box.</value>
		public RectangleF PageBox
		{
			get
			{
				var result = m_oPageRect;
				result.Location = Location;
				return result;
			}
		}

		/// <summary>
		/// Gets the page label.
		/// </summary>
		/// <value>The page label.</value>
		public string PageLabel
		{
			get { return m_sPageLabel; }
		}



		/// <summary>
		/// Rotate passed page in the clockwise direction by the passed angle.
		/// Zero angle will apply existing page rotation.
		/// </summary>
		/// <param name="pRotationInRadians">P rotation in radians.</param>
		public void RotatePageBy(float pRotationInRadians)
		{
			// Radians are converted to whole degrees by truncation before the page rotates.
			var temp = (int)(pRotationInRadians * (180.0f / (float)Math.PI));
			// Adding or subtracting 45 moves the degrees away from zero before RotateBy; zero
			// becomes -45.
			Page.RotateBy(temp > 0 ? temp + 45 : temp - 45);
			// The fit is recomputed because a rotated page can swap its width and height.
			SetPageRect();
		}

		#endregion
	}
}
