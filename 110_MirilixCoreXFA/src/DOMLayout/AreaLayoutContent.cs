/*
 * Lays out an area whose children keep their own relative positions, accepting every child and
 * growing the area to enclose it. ForceAddContent takes the child's rotated width and height,
 * passes them to ForceFitAndExpand and then hands the child to the base class. CalculateExpansion
 * computes the enclosing size, and the natural size is made of the margin insets alone.
 */
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
	class AreaLayoutContent : PositionSubformLayoutContent
	{
		public AreaLayoutContent(Area pArea, bool isRoot)
			: base(pArea, isRoot)
		{
			// The area can grow in both directions, so its size comes from its content.
			_isWGrowable = true;
			_isHGrowable = true;
		}

		protected override void SetKeepIntactDefaults()
		{
			this._keep.intact = AreaConstraint.contentArea;
		}

		public override bool AddContent(LayoutContent pContent)
		{
			// Content is never refused: the add is always forced and the result is always true.
			ForceAddContent(pContent);
			return true;
		}

		public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
		{
			Measurement w = null;
			Measurement h = null;

			w = pContent.RotatedW;
			h = pContent.RotatedH;

			ForceFitAndExpand(pContent, w, h);
			base.AddContent(pContent);
		}

		public override bool FitAndExpand(LayoutContent lcn, Measurement expandedW, Measurement expandedH, bool expand = true)
		{
			// The expand flag is ignored; the fit is always forced and reported as successful.
			ForceFitAndExpand(lcn, expandedW, expandedH);
			return true;
		}
		/// <summary>
		/// Each dimension becomes the child's relative offset plus its size when that is larger
		/// than the current size. For example, width 100 with a child at x 80 and w 50 gives 130,
		/// while a child at x 10 and w 50 keeps 100. A null lcn just yields the current size, and
		/// newRowMax and newRowWidth are left unchanged.
		/// </summary>
		protected override void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax,
			ref Measurement newRowWidth)
		{
			Measurement newW = this.CurrentW;
			Measurement newH = this.CurrentH;


			if (lcn != null)
			{
				var latX = lcn.RelativeX;
				var latY = lcn.RelativeY;

				if ((latX + w) > newW)
				{
					newW = latX + w;
				}

				if ((latY + h) > newH)
				{
					newH = latY + h;
				}
			}


			w = newW;
			h = newH;
		}
		public override void SetSplit(Measurement pStartH, Measurement pStopH)
		{
			;
		}


		public override Measurement GetLayoutLocationH(LayoutContent pNewContent)
		{
			// The vertical location is the child's own relative y, not a running offset.
			return pNewContent.RelativeY;
		}

		public override Measurement NaturalWidth => _margin.leftInset + _margin.rightInset;
		public override Measurement NaturalHeightTop => _margin.topInset;
		public override Measurement NaturalHeightBottom => _margin.bottomInset;
	}
}
