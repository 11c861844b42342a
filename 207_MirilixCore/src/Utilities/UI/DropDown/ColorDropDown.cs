/*
 * Shows a pop-up color picker, either on demand or tied to buttons. AttachButton stores each
 * button's options in a static registry and hooks the button's Click, Disposed and, when
 * transparency is allowed, BackColorChanged events. A click builds a fresh pop-up from the stored
 * options, and the private constructor disposes the pop-up built before it, so only the latest
 * helper pop-up stays alive. Picking a color from the palette or the eye dropper closes the
 * pop-up, updates the linked button's BackColor and then notifies either the stored callback or
 * the OnSelection event, never both. A transparent button color is drawn as a shared bitmap with a
 * red diagonal slash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using UserWin32 = Mirilix.Core.Utilities.Interop.User32;
using Mirilix.Windows.Utilities.UI.DropDown;

namespace Mirilix.Core.Utilities.UI.DropDown
{
	/// <summary>
	/// Wraps a ColorDropDownControl in a ToolStripControlHost added as an item, and forwards its
	/// selection and eye-dropper events.
	/// </summary>
	public class ColorDropDown : ToolStripDropDown
	{
		//color pickers attached to buttons
		private static Dictionary<Button, ColorDropDownOptions> BUTTON_REGISTRY = new Dictionary<Button, ColorDropDownOptions>();
		/// <summary>
		/// Shared by every transparent button and reused while the client size matches; it is
		/// rebuilt when a button of another size needs it.
		/// </summary>
		private static Bitmap TRANSPARENT_BITMAP = null;
		//the last pop-up built by the static helpers
		private static ColorDropDown HELPER_DROP_DOWN = null;
		private ColorDropDownControl m_oControl;
		private ColorDropDownControl.ColorHandler m_oOnSelection;    //the event for when a color is picked (overrides OnSelection event)
		/// <summary>
		/// Set only by the private constructor; null for the public constructors and the Show
		/// overloads that take no button, so no BackColor is updated then.
		/// </summary>
		private Button m_oButton;

		public event ColorDropDownControl.ColorHandler OnSelection;

		public delegate void HandlerColorDropDown(ColorDropDown pSender);

		public event HandlerColorDropDown OnProcessOpening;
		/// <summary>
		/// Static, so one handler serves every pop-up's eye dropper; it returns true and a color
		/// through its out parameter when a color was picked.
		/// </summary>
		public static event ColorDropDownControl.GetColorHandler OnGetColor;

		#region CTOR
		public ColorDropDown() : base()
		{
			m_oControl = new ColorDropDownControl(null);
			Items.Add(new ToolStripControlHost(m_oControl));
			m_oControl.OnSelection += m_oControl_OnSelection;
			m_oControl.OnEyeDrop += m_oControl_OnEyeDrop;
			Opening += ColorDropDown_Opening;
			Closing += ColorDropDown_Closing;
		}

		/// <summary>
		/// A callback given here takes precedence over the OnSelection event when a color is
		/// picked.
		/// </summary>
		public ColorDropDown(ColorDropDownControl.ColorHandler pOnSelection) : base()
		{
			m_oControl = new ColorDropDownControl(null);
			Items.Add(new ToolStripControlHost(m_oControl));
			m_oOnSelection = pOnSelection;
			m_oControl.OnSelection += m_oControl_OnSelection;
			m_oControl.OnEyeDrop += m_oControl_OnEyeDrop;
			Opening += ColorDropDown_Opening;
			Closing += ColorDropDown_Closing;
		}

		/// <summary>
		/// Used only by the static helpers; pOptions supplies the button, palette, flags and
		/// callback.
		/// </summary>
		private ColorDropDown(ColorDropDownOptions pOptions, Color pActiveColor) : base()
		{
			// Each helper call builds a new pop-up, so the one built before is released here.
			if (HELPER_DROP_DOWN != null)
			{
				HELPER_DROP_DOWN.Dispose();
			}
			HELPER_DROP_DOWN = this;
			m_oControl = new ColorDropDownControl(pOptions.Colors);
			Items.Add(new ToolStripControlHost(m_oControl));
			m_oButton = pOptions.Button;
			m_oOnSelection = pOptions.OnSelection;
			m_oControl.TransparentAllowed = pOptions.TransparentAllowed;
			m_oControl.CustomAllowed = pOptions.CustomAllowed;
			m_oControl.EyeDropperAllowed = pOptions.EyeDropperAllowed;
			// The active color is set before the handlers are hooked up below.
			m_oControl.SetActiveColor(pActiveColor);
			m_oControl.OnSelection += m_oControl_OnSelection;
			m_oControl.OnEyeDrop += m_oControl_OnEyeDrop;
			Opening += ColorDropDown_Opening;
			Closing += ColorDropDown_Closing;
		}
		#endregion

		#region Public Properties
		public bool TransparentAllowed
		{
			get
			{
				return m_oControl.TransparentAllowed;
			}
			set
			{
				m_oControl.TransparentAllowed = value;
			}
		}

		public bool CustomAllowed
		{
			get
			{
				return m_oControl.CustomAllowed;
			}
			set
			{
				m_oControl.CustomAllowed = value;
			}
		}

		public bool EyeDropperAllowed 
		{ 
			get
			{
				return m_oControl.EyeDropperAllowed;
			}
			set
			{
				m_oControl.EyeDropperAllowed = value;
			}
		}
		#endregion

		public void SetActiveColor(Color? pColor)
		{
			m_oControl.SetActiveColor(pColor);
		}

		[SuppressMessage("CodeQuality", "IDE0060:Remove unused parameter", Justification = "Provides an unused placeholder for interface symmetry.")]
		private void m_oControl_OnSelection(Color pColor)
		{
			// The pop-up closes before any handler runs, so handlers see it already closed.
			Close();
			// This check must always be now, else if the OnSelection event is fired
			// with  not-changed value, assigning it after OnSelection will make the current
			// tool color temporarily wrong, and Revu would apply this temporary wrong color on
			// a markup accidentally, this will reset it.
			if (m_oButton != null)
			{
				// Color's == operator also compares whether the color is named, so Color.Red and
				// Color.FromArgb(255, 0, 0) count as different here and the handlers still fire.
				if (pColor == m_oButton.BackColor)
				{
					return;
				}
				else
				{
					m_oButton.BackColor = pColor;
				}
			}

			// The constructor callback wins; the OnSelection event is raised only when no callback
			// was given.
			if (m_oOnSelection != null)
			{
				m_oOnSelection(pColor);
			}
			else if (OnSelection != null)
			{
				OnSelection(pColor);
			}
		}

		/// <summary>
		/// When the user clicks the eye dropper
		/// </summary>
		private void m_oControl_OnEyeDrop()
		{
			// Nothing is applied unless an OnGetColor handler exists and returns true; after that,
			// the same button check and the same callback-or-event order as a palette pick are
			// used.
			Close();
			Color pColor;
			if (OnGetColor != null)
			{
				if(OnGetColor(out pColor))
				{
					if (m_oButton != null)
					{
						if (pColor == m_oButton.BackColor)
						{
							return;
						}
						else
						{
							m_oButton.BackColor = pColor;
						}
					}
			
					if (m_oOnSelection != null)
					{
						m_oOnSelection(pColor);
					}
					else if (OnSelection != null)
					{
						OnSelection(pColor);
					}
				}
			}
		}

		/// <summary>
		/// Re-populates the recent colors before showing
		/// </summary>
		[SuppressMessage("CodeQuality", "IDE0060:Remove unused parameter", Justification = "Provides an unused placeholder for interface symmetry.")]
		private void ColorDropDown_Opening(object sender, CancelEventArgs e)
		{
			if(OnProcessOpening != null)
			{
				OnProcessOpening(this);
			}
			// Runs after OnProcessOpening, so those handlers can change the flags before the
			// control prepares itself.
			m_oControl.ProcessOpening();
		}

		/// <summary>
		/// Prevents the colorpicker from closing when the user clicks inside the colorpicker and drags outside the colorpicker
		/// </summary>
		[SuppressMessage("CodeQuality", "IDE0060:Remove unused parameter", Justification = "Provides an unused placeholder for interface symmetry.")]
		private void ColorDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// Only closes caused by an application click are examined; a pop-up with no OwnerItem,
			// such as one opened by the Show helpers, closes normally.
			if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
			{
				var pActiveForm = Form.ActiveForm;
				ToolStripItem pToolStripItem = OwnerItem;
				if (pToolStripItem != null)
				{
					var pForm = pToolStripItem.GetCurrentParent().FindForm();
					var pForegroundWindow = UserWin32.GetForegroundWindow();
					// Cancelling while the owner's form is still in the foreground keeps the
					// picker open when a drag that started inside it ends elsewhere on that form.
					if (pForegroundWindow == pForm.Handle)
					{
						e.Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// Passes null for the color list.
		/// </summary>
		public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, ColorDropDownControl.ColorHandler pOnSelection)
		{
			AttachButton(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
		}

		public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
		{
			var pOption = new ColorDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
			// The indexer replaces the options of a button that is attached again, so the latest
			// call wins.
			BUTTON_REGISTRY[pButton] = pOption;
			// Removing before adding keeps repeated attaches from stacking duplicate handlers.
			pButton.Click -= pButton_Click;
			pButton.Click += pButton_Click;
			pButton.Disposed -= pButton_Disposed;
			pButton.Disposed += pButton_Disposed;

			// The BackColorChanged hook and the slash image are only added here; passing false
			// does not unhook them.
			if (pTransparentAllowed)
			{
				pButton.BackColorChanged -= pButton_BackColorChanged;
				pButton.BackColorChanged += pButton_BackColorChanged;
				UpdateButtonTransparentImage(pButton);
			}
		}


		private static void pButton_Disposed(object sender, EventArgs e)
		{
			BUTTON_REGISTRY.Remove((Button)sender);
		}

		private static void pButton_BackColorChanged(object sender, EventArgs e)
		{
			UpdateButtonTransparentImage(sender as Button);
		}

		private static void UpdateButtonTransparentImage(Button pButton)
		{
			Color pBtnColor = pButton.BackColor;
			// Comparing ToArgb values ignores whether the color is named, so any color with the
			// same ARGB value as Color.Transparent gets the slash.
			if (pBtnColor.ToArgb() == Color.Transparent.ToArgb())
			{
				int width = pButton.ClientSize.Width;
				int height = pButton.ClientSize.Height;
				if (TRANSPARENT_BITMAP == null || TRANSPARENT_BITMAP.Width != width || TRANSPARENT_BITMAP.Height != height)
				{
					TRANSPARENT_BITMAP = new Bitmap(width, height);
					var pGraphics = System.Drawing.Graphics.FromImage(TRANSPARENT_BITMAP);
					pGraphics.Clear(Color.Transparent);
					pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
					var pPen = new Pen(Color.Red, 2);
					// Draws from the top-right to the bottom-left corner; for a 20 by 10 client
					// area the line runs from (19, 0) to (0, 9).
					pGraphics.DrawLine(pPen, width - 1, 0, 0, height - 1);
					pPen.Dispose();
					pGraphics.Dispose();
				}
				pButton.Image = TRANSPARENT_BITMAP;
			}
			else
			{
				// Clears any image on the button, not only the slash.
				pButton.Image = null;
			}
		}

		public static void UpdateButtonOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed)
		{
			ColorDropDownOptions pOptions;
			// Unregistered buttons are ignored. Changes take effect the next time the button is
			// clicked; enabling transparency hooks the slash image at once.
			if (BUTTON_REGISTRY.TryGetValue(pButton, out pOptions) && pOptions != null)
			{
				// The stored options object is changed in place, so the next pop-up built from it
				// on a click picks up the new flags.
				pOptions.TransparentAllowed = pTransparentAllowed;
				pOptions.CustomAllowed = pCustomAllowed;
				pOptions.EyeDropperAllowed = pEyeDropperAllowed;

				if (pTransparentAllowed)
				{
					pButton.BackColorChanged -= pButton_BackColorChanged;
					pButton.BackColorChanged += pButton_BackColorChanged;
					UpdateButtonTransparentImage(pButton);
				}
			}
		}

		public static void UpdateButtonColors(Button pButton, Color[] pColors)
		{
			// A null button or an unregistered button is ignored; the new palette is used from the
			// next click.
			if (pButton != null)
			{
				ColorDropDownOptions pOptions;
				if (BUTTON_REGISTRY.TryGetValue(pButton, out pOptions) && pOptions != null)
				{
					pOptions.Colors = pColors;
				}
			}
		}

		private static void pButton_Click(object sender, EventArgs e)
		{
			var pButton = sender as Button;
			// The registry indexer throws for an unregistered button; this handler is only hooked
			// by AttachButton, and the entry stays until the button is disposed.
			var pOption = BUTTON_REGISTRY[pButton];
			// The button's current BackColor becomes the active color, and the new pop-up disposes
			// the one built before it.
			var pDropDown = new ColorDropDown(pOption, pButton.BackColor);
			// Opens at the button's left edge, directly below it.
			pDropDown.Show(pButton, new Point(0, pButton.Height));
		}

		/// <summary>
		/// No button is linked, so a pick only reaches pOnSelection; the palette argument is null.
		/// </summary>
		public static void Show(Control pControl, Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, ColorDropDownControl.ColorHandler pOnSelection)
		{
			var pOption = new ColorDropDownOptions(null, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
			var pDropDown = new ColorDropDown(pOption, pActiveColor);
			pDropDown.Show(pControl, pLocation);
		}

		public static void Show(Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, ColorDropDownControl.ColorHandler pOnSelection)
		{
			var pOption = new ColorDropDownOptions(null, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
			var pDropDown = new ColorDropDown(pOption, pActiveColor);
			pDropDown.Show(pLocation);
		}

		/// <summary>
		/// Links the button for BackColor updates without registering it, so its clicks are not
		/// hooked.
		/// </summary>
		public static void Show(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
		{
			var pOption = new ColorDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
			var pDropDown = new ColorDropDown(pOption, pActiveColor);
			pDropDown.Show(pButton, new Point(0, pButton.Height));
		}

		#region Properties
		/// <summary>
		/// Holds one button's picker settings; the button and callback are fixed at construction,
		/// while the flags and palette can be changed later by the update helpers.
		/// </summary>
		private class ColorDropDownOptions
		{
			private Button m_oButton;
			private bool m_bTransparentAllowed;
			private bool m_bCustomAllowed;
			private bool m_bEyeDropperAllowed;
			private Color[] m_oColors;
			private ColorDropDownControl.ColorHandler m_oOnSelection;

			public ColorDropDownOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperDAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
			{
				m_oButton = pButton;
				m_bTransparentAllowed = pTransparentAllowed;
				m_bCustomAllowed = pCustomAllowed;
				m_bEyeDropperAllowed = pEyeDropperDAllowed;
				m_oColors = pColors;
				m_oOnSelection = pOnSelection;
			}

			public Button Button
			{
				get 
				{
					return m_oButton;
				}
			}

			public bool TransparentAllowed
			{
				get
				{
					return m_bTransparentAllowed;
				}
				set
				{
					m_bTransparentAllowed = value;
				}
			}

			public bool CustomAllowed
			{
				get
				{
					return m_bCustomAllowed;
				}
				set
				{
					m_bCustomAllowed = value;
				}
			}

			public bool EyeDropperAllowed
			{
				get
				{
					return m_bEyeDropperAllowed;
				}
				set
				{
					m_bEyeDropperAllowed = value;
				}
			}

			public Color[] Colors
			{
				get
				{
					return m_oColors;
				}
				set
				{
					m_oColors = value;
				}
			}

			public ColorDropDownControl.ColorHandler OnSelection
			{
				get
				{
					return m_oOnSelection;
				}
			}
		}
		#endregion
	}
}
