/*
 * An abstract WinForms button base that keeps derived buttons in step with the global BBTheme,
 * binds them to an ICommand and tracks hover and press state for painting. The constructor takes
 * the current theme, whose setter calls the derived UpdateColors. It also subscribes to the static
 * BBTheme.ThemeChanged event and to ParentChanged so that colours get refreshed. Mouse overrides
 * set the protected _isMouseOver and _isMouseDown flags and invalidate, so the derived OnPaint can
 * pick the matching colours. Dispose(true) removes the static subscription and the command
 * handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	public abstract class BBButtonBase : Button
	{
		/// <summary>
		/// One static BBToolTip serves every button; SetToolTip keeps the text per control.
		/// </summary>
		private static BBToolTip _toolTip = new BBToolTip();
		private ITheme _theme;

		protected abstract void UpdateColors();

		private ICommand _command;

		private IContainer components;

		protected BBButtonBase()
		{
			// This runs before any derived constructor body, so UpdateColors executes on the
			// derived class with only its field initialisers applied.
			UpdateToCurrentTheme();

			InitializeComponent();

			AutoSize = true;
			ParentChanged += (sender, args) => UpdateColors();
			// The static event keeps a reference to this button until Dispose(true) unsubscribes
			// it.
			UI.Themes.BBTheme.ThemeChanged += OnThemeChanged;
		}

		private void OnThemeChanged(object sender, EventArgs args)
		{
			UpdateToCurrentTheme();
		}

		public object CommandParameter { get; set; }

		/// <summary>
		/// The old handler is detached before the new one is attached. Enabled follows
		/// CanExecute(CommandParameter), and clearing the command re-enables the button. Set
		/// CommandParameter before Command, because the parameter is checked only here and whenever
		/// CanExecuteChanged fires.
		/// </summary>
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.No, System.ComponentModel.BindingDirection.OneWay)]
		public ICommand Command
		{
			get => _command;
			set
			{
				if (!Equals(value, _command))
				{
					if (_command != null)
						_command.CanExecuteChanged -= _command_CanExecuteChanged;

					_command = value;

					if (_command != null)
					{
						_command.CanExecuteChanged += _command_CanExecuteChanged;
						Enabled = _command.CanExecute(CommandParameter);
					}
					else
					{
						Enabled = true;
					}
				}
			}
		}

		private void _command_CanExecuteChanged(object sender, EventArgs e)
		{
			Enabled = _command.CanExecute(CommandParameter);
		}

		protected override void OnClick(EventArgs e)
		{
			// Click handlers run before the command executes.
			base.OnClick(e);

			_command?.Execute(CommandParameter);
		}

		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public new bool AutoSize
		{
			get => base.AutoSize;
			set => base.AutoSize = value;
		}

		void UpdateToCurrentTheme()
		{
			Theme = UI.Themes.BBTheme.Theme;
		}


		protected bool _isMouseOver;
		protected override void OnMouseEnter(EventArgs e)
		{
			_isMouseOver = true;
			base.OnMouseEnter(e);

			Invalidate();
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			_isMouseOver = false;
			// Leaving also clears the press, so releasing the mouse outside the button does not
			// leave it looking pressed.
			_isMouseDown = false;
			base.OnMouseLeave(e);

			Invalidate();
		}


		protected bool _isMouseDown;
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
		{
			_isMouseDown = true;
			base.OnMouseDown(mevent);

			Invalidate();
		}
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
		{
			_isMouseDown = false;
			base.OnMouseUp(mevent);

			Invalidate();
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITheme Theme
		{
			get => _theme;
			set
			{
				// An equal theme skips UpdateColors and the repaint.
				if (!Equals(value, _theme))
				{
					_theme = value;
					UpdateColors();

					Invalidate();
				}
			}
		}

		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Font Font
		{
			get => base.Font;
			set => base.Font = value;
		}

		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Color BackColor
		{
			get => base.BackColor;
			set => base.BackColor = value;
		}

		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Color ForeColor
		{
			get => base.ForeColor;
			set => base.ForeColor = value;
		}


		public string ToolTipText
		{
			get => _toolTip.GetToolTip(this);
			set
			{
				// THERE IS A REASON TO WHY THIS IS HERE -- DO NOT CHANGE!
				// For some reason, tooltips don't handle & character the same way. Here I am patching up the issue.
				var newToolTip = value;
				// Example: "Save & Exit" becomes "Save && Exit". Any existing "&& " anywhere in
				// the text disables the replacement for the whole string, and the getter returns
				// the stored, doubled text.
				if (newToolTip != null && newToolTip.Contains("& ") && !newToolTip.Contains("&& ")) {  // check "& " to avoid subsequent "&"'s
					newToolTip = newToolTip.Replace("& ", "&& "); 
				}
				
                _toolTip.SetToolTip(this, newToolTip);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			if (disposing)
				UI.Themes.BBTheme.ThemeChanged -= OnThemeChanged;

			// Detaches from the command so it no longer holds this button.
			if (disposing && _command != null)
				_command.CanExecuteChanged -= _command_CanExecuteChanged;

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
