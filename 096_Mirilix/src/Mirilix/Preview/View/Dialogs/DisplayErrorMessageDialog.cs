/*
 * An embeddable error panel: the constructor builds an icon from two GraphicsPath outlines, a ring
 * and an X, adds them to a VectorIcon and registers PaintError as its paint callback, which
 * strokes them in red. ShowErrorMessage fills the read-only text box and makes the control
 * visible. The OK button calls HideErrorMessage, which clears the text and hides it again.
 * Colorize recolors the button, text box and panel from a theme, while the icon keeps its fixed
 * pen color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Preview.View.Dialogs
{
	/// <summary>
	/// Control for displaying error images and messages.
	/// </summary>
	public partial class DisplayErrorMessageDialog : UserControl
	{
		///////////////////////////////////////////////////////////////////
		#region Construction
		///////////////////////////////////////////////////////////////////

		/// <summary>
		/// Initializes the <see cref="DisplayErrorMessageDialog"/> control.
		/// </summary>
		public DisplayErrorMessageDialog ()
		{
			// Must run first, because vectorIconError is only created inside InitializeComponent.
			InitializeComponent ();

			vectorIconError.SetPaintCallback (PaintError);

			//Create circle.
			var localPathError = new[]
			{
				new PointF (50,  16), new PointF (68.77768f, 16), new PointF (84, 31.22232f),
				new PointF (84,  50), new PointF (84,          68.77768f), new PointF (68.77768f, 84),
				new PointF (50,  84), new PointF (31.22232f, 84), new PointF (16, 68.77768f),
				new PointF (16,  50), new PointF (16,          31.22232f), new PointF (31.22232f, 16),
				new PointF (50,  16), new PointF (50,          15),
				new PointF (30.6700344f, 15), new PointF (15, 30.6700344f), new PointF (15, 50),
				new PointF (15,  69.32996f), new PointF (30.6700344f, 85), new PointF (50, 85),
				new PointF (69.32996f, 85), new PointF (85, 69.32996f), new PointF (85, 50),
				new PointF (85,  30.6700344f), new PointF (69.32996f, 15), new PointF (50, 15),
				new PointF (50,  15)
			};

			// Type bytes follow the GDI+ PathPointType values: 0 starts a figure, 1 is a line, 3
			// is a cubic Bezier point, and 0x80 marks a figure as closed.
			var localTypesError = new byte[localPathError.Length];
			for (var index = 0; index < localPathError.Length; ++index)
			{
				localTypesError[index] = 3;
			}
			// Index 0 starts the first figure, a radius-34 circle around (50,50); points 1 to 12
			// form four Bezier segments of three points each.
			localTypesError[0] = 0;
			// Index 13 starts a second figure, a radius-35 circle; points 14 to 25 are again four
			// Bezier segments.
			localTypesError[13] = 0;
			// 0x81 makes the final duplicate point a line that also closes the figure.
			localTypesError[localPathError.Length - 1] = 0x81;
			vectorIconError.AddPath (new GraphicsPath (localPathError, localTypesError));

			//Create 'X'.
			localPathError = new[]
			{
				new PointF (60.61f, 65.56f), new PointF (50f, 55), new PointF (39.39f, 65.56f),
				new PointF (34.39f,      60.56f), new PointF (45.05f, 50), new PointF (34.44f, 39.39f),
				new PointF (39.44f,      34.39f), new PointF (50,     45.05f), new PointF (60.61f, 34.44f),
				new PointF (65.61f,      39.44f), new PointF (55, 50), new PointF (65.56f, 60.61f),
				new PointF (60.61f,      65.56f), new PointF (50, 53.54f), new PointF (60.61f, 64.14f),
				new PointF (64.14f,      60.61f), new PointF (53.54f, 50), new PointF (64.14f, 39.39f),
				new PointF (60.61f,      35.86f), new PointF (50, 46.46f), new PointF (39.39f, 35.86f),
				new PointF (35.86f,      39.39f), new PointF (46.46f, 50), new PointF (35.86f, 60.61f),
				new PointF (39.39f,      64.14f), new PointF (50, 53.54f)
			};
			localTypesError = new byte[localPathError.Length];
			for (var index = 0; index < localPathError.Length; ++index)
			{
				localTypesError[index] = 1;
			}
			// Points 0 to 12 trace one X outline and points 13 to 25 a smaller one inside it. Each
			// block starts with type 0 and ends on a point repeating its start.
			localTypesError[0] = 0;
			// OR-ing 0x81 into a line type of 1 gives 0x81, closing the outer X figure.
			localTypesError[12] |= 0x81;
			localTypesError[13] = 0;
			// Same close flag on the last point of the inner X figure.
			localTypesError[25] |= 0x81;
			vectorIconError.AddPath (new GraphicsPath (localPathError, localTypesError));
		}

		#endregion
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		#region Public functions
		///////////////////////////////////////////////////////////////////

		/// <summary>
		/// Colors the dialog.
		/// </summary>
		public void Colorize (PreviewTheme previewTheme)
		{
			// Only these three controls are themed; the icon's red pen in PaintError is not
			// affected.
			buttonOK.BackColor = previewTheme.ControlBackColor;
			buttonOK.ForeColor = previewTheme.FontColor;

			textBoxMessage.BackColor = previewTheme.ControlBackColor;
			textBoxMessage.ForeColor = previewTheme.FontColor;

			this.BackColor = previewTheme.ControlBackColor;
			this.ForeColor = previewTheme.FontColor;
		}

		/// <summary>
		/// Displays the given <paramref name="message"/> to the user.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public void ShowErrorMessage (string message)
		{
			textBoxMessage.Text = message;

			this.Visible = true;
		}

		/// <summary>
		/// Hides the error dialog.
		/// </summary>
		internal void HideErrorMessage ()
		{
			// Clearing the text as well as hiding means a hidden panel never keeps a stale
			// message.
			textBoxMessage.Text = string.Empty;
			this.Visible = false;
		}

		#endregion
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		#region Event handlers
		///////////////////////////////////////////////////////////////////

		/// <summary>
		/// On OK button click.
		/// </summary>
		private void buttonOK_Click (object sender, System.EventArgs e)
		{
			HideErrorMessage ();
		}

		#endregion
		///////////////////////////////////////////////////////////////////


		///////////////////////////////////////////////////////////////////
		#region Private functions
		///////////////////////////////////////////////////////////////////

		private void PaintError (Graphics graphics, Rectangle bounds)
		{
			// A new two-pixel opaque pen is created and disposed on each paint call.
			using (var pen = new Pen (Color.FromArgb (255, 193, 40, 42), 2))
			{
				// Passes the 100-by-100 square the path coordinates were designed in, together
				// with the target bounds.
				vectorIconError.DrawPaths (graphics, new Rectangle (0, 0, 100, 100), bounds, pen);
			}
		}

		#endregion
		///////////////////////////////////////////////////////////////////
	}
}
