/*
 * Draws an SKSvg as a bitmap sized to the element's device pixels on each render. Image can be set
 * directly or taken from Source and SourceName: a change to either one re-runs coercion of Image.
 * Coercion replaces Image with Source.GetImage(SourceName) when both are set. Image is marked
 * AffectsRender, so a new value queues a fresh OnRender.
 */
using System.Windows;
using System.Windows.Media;
using Mirilix.Core.Image; 
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.WPF;

namespace Mirilix.Windows.UI.WPF.Controls
{
	public class SKSvgView : FrameworkElement
	{
		public SKSvgView()
		{
			// Nearest-neighbour scaling keeps edges sharp if WPF stretches the bitmap slightly
			// when drawing it.
			RenderOptions.SetBitmapScalingMode(
				this,
				BitmapScalingMode.NearestNeighbor);
		}

		public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
			nameof(Image),
			typeof(SKSvg),
			typeof(SKSvgView),
			new FrameworkPropertyMetadata(
				null,
				FrameworkPropertyMetadataOptions.AffectsRender,
				null,
				OnCoerceImageProperty));

		public SKSvg Image
		{
			get => (SKSvg)GetValue(ImageProperty);
			set => SetValue(ImageProperty, value);
		}

		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
			nameof(Source),
			typeof(IImages<SKSvg>),
			typeof(SKSvgView),
			new FrameworkPropertyMetadata(
				null,
				OnSourcePropertyChanged));

		public IImages<SKSvg> Source
		{
			get => (IImages<SKSvg>)GetValue(SourceProperty);
			set => SetValue(SourceProperty, value);
		}

		public static readonly DependencyProperty SourceNameProperty = DependencyProperty.Register(
			nameof(SourceName),
			typeof(string),
			typeof(SKSvgView),
			new FrameworkPropertyMetadata(
				null,
				OnSourceNamePropertyChanged));

		public string SourceName
		{
			get => (string)GetValue(SourceNameProperty);
			set => SetValue(SourceNameProperty, value);
		}

		/// <summary>
		/// When both Source and SourceName are non-null, the lookup result replaces any value
		/// assigned directly, even if the lookup returns null.
		/// </summary>
		private static object OnCoerceImageProperty(
			DependencyObject d,
			object baseValue)
		{
			var svgView = (SKSvgView)d;

			if (svgView.Source != null && svgView.SourceName != null)
			{
				return svgView.Source.GetImage(svgView.SourceName);
			}

			return baseValue;
		}

		private static void OnSourcePropertyChanged(
			DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			// CoerceValue runs OnCoerceImageProperty again, so Image follows the new Source.
			d.CoerceValue(ImageProperty);
		}

		private static void OnSourceNamePropertyChanged(
			DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			d.CoerceValue(ImageProperty);
		}

		/// <summary>
		/// The assignment still passes through coercion, which gives the same lookup result
		/// whenever Source is set.
		/// </summary>
		protected void UpdateImage()
		{
			Image = SourceName != null
				? Source?.GetImage(SourceName)
				: null;
		}

		protected override void OnRender(DrawingContext dc)
		{
			var dpi = GetDpiScale();
			var renderSize = RenderSize;
			// For example, 100.5 x 50 units at scale 1.5 gives 150.75 x 75, truncated to 150 x 75
			// pixels; the rect divides back to 100 x 50 units.
			var size = new SKSizeI((int)(renderSize.Width * dpi), (int)(renderSize.Height * dpi));
			var rect = new Rect(0, 0, size.Width / dpi, size.Height / dpi);

			var imageSource = CreateImageSource(Image, size);
			if (imageSource != null)
			{
				dc.DrawImage(imageSource, rect);
			}
		}

		/// <summary>
		/// Returns 1 when the element is not attached to a presentation source; otherwise M11, the
		/// horizontal device scale, which is used for both axes.
		/// </summary>
		private double GetDpiScale()
		{
			var presentationSource = PresentationSource.FromVisual(this);
			if (presentationSource == null)
			{
				return 1;
			}

			return presentationSource.CompositionTarget.TransformToDevice.M11;
		}

		private static ImageSource CreateImageSource(
			SKSvg source,
			SKSizeI size)
		{
			// A null image or zero-width or zero-height size yields null, and OnRender then draws
			// nothing.
			if (source != null &&
			    size.Width > 0 &&
			    size.Height > 0)
			{
				using (var sImage = source.ToSKImage(size))
				{
					var wBitmap = sImage.ToWriteableBitmap();
					// Freezing makes the bitmap read-only, so WPF can use it across threads.
					wBitmap.Freeze();

					return wBitmap;
				}
			}

			return null;
		}
	}
}
