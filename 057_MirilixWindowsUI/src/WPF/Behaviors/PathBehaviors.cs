using System.Windows;
using System.Windows.Shapes;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	/// <summary>
	/// This class makes a WPF path's line thickness behave like WinForms
	/// </summary>
	public static class PathBehaviors
	{
		public static readonly DependencyProperty ScaleThicknessProperty = DependencyProperty.RegisterAttached("ScaleThickness", typeof(bool), typeof(PathBehaviors), new PropertyMetadata(false, ScaleThicknessChanged));

		public static bool GetScaleThickness(DependencyObject obj) => (bool)obj.GetValue(ScaleThicknessProperty);
		public static void SetScaleThickness(DependencyObject obj, bool val) => obj.SetValue(ScaleThicknessProperty, val);

		/// <summary>
		/// Multiplies the current StrokeThickness on every change of the property, whatever the new
		/// value. At 150% scaling M11 is 1.5, so 1 becomes 1.5. The path must be connected to a
		/// presentation source when the value is set.
		/// </summary>
		public static void ScaleThicknessChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var path = (Path)sender;

			if (path != null)
			{
				// Get scale amount for dpi awareness
				double dpiScaleMultiplier = PresentationSource.FromDependencyObject(sender).CompositionTarget.TransformToDevice.M11;

				// Increase stroke thickness
				path.StrokeThickness *= dpiScaleMultiplier;
			}
		}
	}
}
