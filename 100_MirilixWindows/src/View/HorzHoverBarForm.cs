using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Framework.Support.Frame;
using Themes = Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.View
{
	/// <summary>
	/// A floating horizontal tool bar over the document view: its content on the left and a grip
	/// band LOGO_WIDTH wide on the right. It stays snapped to the top centre of the active document
	/// view until the user drags it away.
	/// </summary>
	public abstract class HorzHoverBarForm : FormToolWindowFrame
	{
		/// <summary>
		/// The width of the grip band right of the content.
		/// </summary>
		protected static readonly int LOGO_WIDTH = FormsUtil.ScaleUIHiRes(24);

		private static readonly int SNAP_INSET = FormsUtil.ScaleUIHiRes(16);

		private readonly Panel _container;
		private bool _snapped;

		protected HorzHoverBarForm()
		{
			ShowInTaskbar = false;
			Text = " ";
			Sizable = false;
			// Kept slightly below 1 so the page shows through the floating bar.
			Opacity = .9;

			_container = new Panel();
			_container.BackColor = Color.Transparent;
			_container.Paint += new PaintEventHandler(Container_Paint);
			InitializeFrame(_container, true);

			_snapped = true;
		}

		/// <summary>
		/// The bar's content, laid out left of the grip band.
		/// </summary>
		public abstract Control Content { get; }

		/// <summary>
		/// Showing the bar must not take focus from the document view.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		protected override void OnLoad(EventArgs e)
		{
			if (Content.Parent != _container)
			{
				_container.Controls.Add(Content);
			}
			// The grip band and the content pass non-client hit testing on, so the bar is dragged
			// like its frame.
			AddHookRecursive(_container, NonClientControlHook.NonClientPassthroughMode.All);
			UpdateClientSize();

			base.OnLoad(e);
		}

		/// <summary>
		/// Sizes the bar to its content and the grip band, and puts it back in place while it is
		/// snapped.
		/// </summary>
		public void UpdateClientSize()
		{
			Size contentSize = Content.PreferredSize;
			Content.Bounds = new Rectangle(0, 0, contentSize.Width, contentSize.Height);
			ClientSize = PreferredContentSize;
			RefreshSnap();
		}

		protected override Size PreferredContentSize
		{
			get
			{
				Size contentSize = Content.PreferredSize;
				return new Size(contentSize.Width + LOGO_WIDTH, contentSize.Height);
			}
		}

		/// <summary>
		/// Puts the bar back at the top centre of the active document view while it is snapped.
		/// </summary>
		public void RefreshSnap()
		{
			Point? snapPosition = SnapPosition;
			if (_snapped && snapPosition.HasValue)
			{
				Location = snapPosition.Value;
			}
		}

		/// <summary>
		/// Centred over the active document view, SNAP_INSET below its top; null without a view.
		/// </summary>
		private Point? SnapPosition
		{
			get
			{
				Control view = Mirilix.Framework.Redline.Core?.ActiveDocumentCanvas;
				if (view == null)
				{
					return null;
				}

				Point topCentre = view.PointToScreen(new Point(view.Width / 2, 0));
				return new Point(topCentre.X - Width / 2, topCentre.Y + SNAP_INSET);
			}
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);

			Point? snapPosition = SnapPosition;
			int dist = FormsUtil.ScaleUIHiRes(32);

			// Releasing within 32 scaled pixels of the snap point on both axes snaps the bar back;
			// anywhere else leaves it floating.
			_snapped = snapPosition.HasValue
				&& Math.Abs(Location.X - snapPosition.Value.X) < dist
				&& Math.Abs(Location.Y - snapPosition.Value.Y) < dist;
			RefreshSnap();
		}

		/// <summary>
		/// Draws a column of small dots down the grip band right of the content.
		/// </summary>
		private void Container_Paint(object sender, PaintEventArgs e)
		{
			int height = _container.Height;
			int padding = 4;

			int size = (int)FormsUtil.ScaleUIHiRes(3f);
			int gap = (int)Math.Round(FormsUtil.ScaleUIHiRes(1.25f));
			int unit = size + gap;
			int dotCount = (height - (2 * padding)) / unit;

			if (dotCount <= 0)
			{
				return;
			}

			int x = _container.Width - LOGO_WIDTH / 2 - size / 2;
			int y = padding + gap;

			SmoothingMode smoothing = e.Graphics.SmoothingMode;
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			using (SolidBrush brush = new SolidBrush(Themes.BBTheme.Theme.LightGreyColor))
			{
				for (int i = 0; i < dotCount; i++)
				{
					e.Graphics.FillEllipse(brush, new Rectangle(x, y, size, size));
					y += unit;
				}
			}
			e.Graphics.SmoothingMode = smoothing;
		}

		protected override Color BorderColor
		{
			get { return Themes.BBTheme.Theme.UIBackgroundColor; }
		}

		protected override Color FadeColor
		{
			get { return Themes.BBTheme.Theme.UIBackgroundColor; }
		}
	}
}
