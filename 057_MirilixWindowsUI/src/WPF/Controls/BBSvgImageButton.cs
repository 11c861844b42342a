/*
 * Declares a WPF button that carries settings for an SVG image next to its content. The class
 * holds no behaviour of its own: each member is a registered dependency property with a default,
 * so styles, templates and bindings can read and set them.
 */
using System.Windows;
using System.Windows.Controls;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Windows.UI.WPF.Controls
{
	public class BBSvgImageButton : Button
	{
		#region IsSelected

		/// <summary>
		/// Defaults to false; nothing in this class reacts when it changes.
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
			nameof(IsSelected),
			typeof(bool),
			typeof(BBSvgImageButton),
			new PropertyMetadata(false));
		public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

		#endregion
		
		#region Source

		/// <summary>
		/// Defaults to null and has no change callback, so assigning a new image source does not
		/// trigger any refresh from this class.
		/// </summary>
		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
			nameof(Source),
			typeof(Core.Image.IImages<SKSvg>),
			typeof(BBSvgImageButton),
			new PropertyMetadata((PropertyChangedCallback)null));
		public Core.Image.IImages<SKSvg> Source { get => (Core.Image.IImages<SKSvg>)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

		#endregion

		#region SourceName

		/// <summary>
		/// Defaults to an empty string, unlike SKSvgView.SourceName, whose default is null.
		/// </summary>
		public static readonly DependencyProperty SourceNameProperty = DependencyProperty.Register(
			nameof(SourceName),
			typeof(string),
			typeof(BBSvgImageButton),
			new PropertyMetadata(string.Empty));
		public string SourceName { get => (string)GetValue(SourceNameProperty); set => SetValue(SourceNameProperty, value); }

		#endregion

		#region Orientation

		/// <summary>
		/// Defaults to Horizontal, using the WPF Orientation enum.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			nameof(Orientation),
			typeof(Orientation),
			typeof(BBSvgImageButton),
			new PropertyMetadata(Orientation.Horizontal));
		public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

		#endregion

		#region ShowBorder
		/// <summary>
		/// Defaults to true, so a border is shown unless it is turned off.
		/// </summary>
		public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register(
			nameof(ShowBorder),
			typeof(bool),
			typeof(BBSvgImageButton),
			new PropertyMetadata(true));

		public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }

		#endregion

		#region Height/Width

		/// <summary>
		/// NaN is the default, the value WPF layout treats as Auto when it reaches a Width or
		/// Height property.
		/// </summary>
		public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(
			nameof(ImageWidth),
			typeof(double),
			typeof(BBSvgImageButton),
			new PropertyMetadata(double.NaN));

		public double ImageWidth { get => (double)GetValue(ImageWidthProperty); set => SetValue(ImageWidthProperty, value); }


		public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(
			nameof(ImageHeight),
			typeof(double),
			typeof(BBSvgImageButton),
			new PropertyMetadata(double.NaN));

		public double ImageHeight { get => (double)GetValue(ImageHeightProperty); set => SetValue(ImageHeightProperty, value); }


		/// <summary>
		/// Both minimum sizes default to 20.0, set separately from the NaN defaults of ImageWidth
		/// and ImageHeight.
		/// </summary>
		public static readonly DependencyProperty ImageMinWidthProperty = DependencyProperty.Register(
			nameof(ImageMinWidth),
			typeof(double),
			typeof(BBSvgImageButton),
			new PropertyMetadata(20.0)
			);

		public double ImageMinWidth { get => (double)GetValue(ImageMinWidthProperty); set => SetValue(ImageMinWidthProperty, value); }

		public static readonly DependencyProperty ImageMinHeightProperty = DependencyProperty.Register(
			nameof(ImageMinHeight),
			typeof(double),
			typeof(BBSvgImageButton),
			new PropertyMetadata(20.0)
			);

		public double ImageMinHeight { get => (double)GetValue(ImageMinHeightProperty); set => SetValue(ImageMinHeightProperty, value); }
		#endregion
		
		/// <summary>
		/// Defaults to BeforeText, one of the three ImagePositionEnu placements.
		/// </summary>
		public static readonly DependencyProperty ImagePositionProperty = DependencyProperty.Register(
			nameof(ImagePosition),
			typeof(ImagePositionEnu),
			typeof(BBSvgImageButton),
			new PropertyMetadata(ImagePositionEnu.BeforeText));

		public ImagePositionEnu ImagePosition { get => (ImagePositionEnu)GetValue(ImagePositionProperty); set => SetValue(ImagePositionProperty, value); }
	}
}
