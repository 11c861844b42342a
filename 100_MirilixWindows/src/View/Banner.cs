/*
 * Builds a single-row notice strip that fills the given panel and shows a message, a close button
 * and, depending on the requested button flags, Yes/No, OK and a do-not-show-again checkbox with
 * its caption. The constructor lays out the controls in a fixed order: the close button at the
 * right edge first, then the message, then buttons placed relative to both. Each control is
 * measured with TextRenderer and shifted, shrunk or hidden so it stays clear of the close button.
 * After layout, tooltips are added for truncated text, and only the controls that kept their place
 * are added to Controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.View;

public class Banner : UserControl
{
	/// <summary>
	/// Bit flags that can be combined, e.g. YesNo | DoNotShowAgain = 3 asks for Yes, No and the
	/// checkbox. YesNo always yields both buttons together.
	/// </summary>
	[Flags]
	public enum ButtonsEnu
	{
		None = 0,
		YesNo = 1,
		DoNotShowAgain = 2,
		OK = 4
	}

	public struct Info
	{
		public ButtonsEnu buttons;

		public string closeButtonImageName;

		public string closeButtonText;

		public string message;

		public string showAgainKey;

		public string tabName;

		public EventHandler closeButtonEventHandler;

		public EventHandler yesButtonEventHandler;

		public EventHandler noButtonEventHandler;

		public EventHandler okButtonEventHandler;

		public EventHandler showAgainCheckedChangedEventHandler;

		/// <summary>
		/// Strings are compared by value. Handlers are compared only by the full name of the
		/// declaring type of their target method, so two different methods or instances of the same
		/// class count as equal. Two null handlers match, and null against non-null does not.
		/// </summary>
		public bool Equals(Info other)
		{
			return buttons == other.buttons && closeButtonImageName == other.closeButtonImageName && closeButtonText == other.closeButtonText && message == other.message && showAgainKey == other.showAgainKey && tabName == other.tabName && closeButtonEventHandler?.Method.DeclaringType.FullName == other.closeButtonEventHandler?.Method.DeclaringType.FullName && yesButtonEventHandler?.Method.DeclaringType.FullName == other.yesButtonEventHandler?.Method.DeclaringType.FullName && noButtonEventHandler?.Method.DeclaringType.FullName == other.noButtonEventHandler?.Method.DeclaringType.FullName && okButtonEventHandler?.Method.DeclaringType.FullName == other.okButtonEventHandler?.Method.DeclaringType.FullName && showAgainCheckedChangedEventHandler?.Method.DeclaringType.FullName == other.showAgainCheckedChangedEventHandler?.Method.DeclaringType.FullName;
		}
	}

	/// <summary>
	/// Scaled button height, used both as button height and as the width of an image-only close
	/// button.
	/// </summary>
	private readonly int _buttonHeight;

	private BBLabel _label;

	private BBToolTip _labelToolTip;

	private BBLabel _showAgainLabel;

	private BBToolTip _showAgainLabelToolTip;

	public Info BannerInfo { get; private set; }

	public BBButton CloseButton { get; private set; }

	public BBButton YesButton { get; private set; }

	public BBButton NoButton { get; private set; }

	public BBButton OKButton { get; private set; }

	public CheckBox ShowAgainCheckBox { get; private set; }

	/// <summary>
	/// Parent and Dock are assigned before the Init calls, which compute positions from this
	/// control's Width and Height. The Init order matters: Yes reads the label's right edge and the
	/// close button, and No reads YesButton.Right.
	/// </summary>
	public Banner(Panel panel, DocumentContext documentContext)
	{
		BackColor = BBTheme.Theme.LightBrownColor;
		Parent = panel;
		Dock = DockStyle.Fill;
		BringToFront();
		BannerInfo = documentContext.BannerInfo;
		_buttonHeight = FormsUtil.ScaleUIHiRes(26);
		InitCloseButton(documentContext);
		InitLabel(documentContext);
		InitYesButton(documentContext);
		InitNoButton(documentContext);
		InitOKButton(documentContext);
		// InitNoButton may clamp No leftward onto Yes, so Yes is pushed left to keep a scaled 10
		// gap before No.
		if (YesButton.Visible && YesButton.Right >= NoButton.Left - FormsUtil.ScaleUIHiRes(10))
		{
			YesButton.Left = NoButton.Left - FormsUtil.ScaleUIHiRes(10) - YesButton.Width;
		}
		// After that shift Yes may have moved past the left edge, so it is hidden rather than
		// drawn off-screen.
		if (YesButton.Left < 0)
		{
			YesButton.Visible = false;
		}
		if (YesButton.Visible && _label.Right >= YesButton.Left - FormsUtil.ScaleUIHiRes(10))
		{
			_label.Width = Math.Max(0, YesButton.Left - _label.Left - FormsUtil.ScaleUIHiRes(10));
		}
		// If Yes/No was requested but Yes could not fit, the message is hidden too.
		if (!YesButton.Visible && (documentContext.BannerInfo.buttons & ButtonsEnu.YesNo) != 0)
		{
			_label.Visible = false;
		}
		if (OKButton.Visible && _label.Right >= OKButton.Left - FormsUtil.ScaleUIHiRes(10))
		{
			_label.Width = Math.Max(0, OKButton.Left - _label.Left - FormsUtil.ScaleUIHiRes(10));
		}
		if (!OKButton.Visible && (documentContext.BannerInfo.buttons & ButtonsEnu.OK) != 0)
		{
			_label.Visible = false;
		}
		// AutoEllipsis cuts the trimmed label, so the full message is offered as a tooltip
		// whenever the preferred width exceeds the assigned width.
		if (_label.PreferredWidth > _label.Width)
		{
			_labelToolTip = new BBToolTip();
			_labelToolTip.SetToolTip(_label, documentContext.BannerInfo.message);
		}
		InitShowAgain(documentContext);
		InitControls(documentContext.BannerInfo.buttons);
	}

	/// <summary>
	/// An empty image name and empty text fall back to the "CloseWindow" image, so the button
	/// always has content. Width is the square image slot plus the measured text. For example, with
	/// _buttonHeight 26 and text 40 wide, the width is 66.
	/// </summary>
	private void InitCloseButton(DocumentContext documentContext)
	{
		CloseButton = new BBButton();
		CloseButton.Margin = new Padding(0);
		CloseButton.ImageName = documentContext.BannerInfo.closeButtonImageName;
		CloseButton.Text = documentContext.BannerInfo.closeButtonText;
		if (string.IsNullOrEmpty(CloseButton.ImageName) && string.IsNullOrEmpty(CloseButton.Text))
		{
			CloseButton.ImageName = "CloseWindow";
		}
		int buttonWidth = 0;
		if (!string.IsNullOrEmpty(CloseButton.ImageName))
		{
			buttonWidth = _buttonHeight;
		}
		if (!string.IsNullOrEmpty(CloseButton.Text))
		{
			buttonWidth += TextRenderer.MeasureText(CloseButton.Text, CloseButton.Font).Width;
		}
		CloseButton.Size = new Size(buttonWidth, _buttonHeight);
		// The right margin equals the vertical gap. With Width 600, Height 40 and an image-only
		// button 26 wide, Left = 600 - 26 - 7 = 567. A text button is moved a further scaled 10
		// left.
		int buttonLeft = Width - CloseButton.Width - (Height - CloseButton.Height) / 2;
		if (!string.IsNullOrEmpty(CloseButton.Text))
		{
			buttonLeft -= FormsUtil.ScaleUIHiRes(10);
		}
		CloseButton.Location = new Point(buttonLeft, Height / 2 - CloseButton.Size.Height / 2);
		CloseButton.Click += documentContext.BannerInfo.closeButtonEventHandler;
	}

	private void InitLabel(DocumentContext documentContext)
	{
		_label = new BBLabel();
		_label.Margin = new Padding(0);
		_label.BackColor = Color.Transparent;
		_label.Text = documentContext.BannerInfo.message;
		_label.Size = TextRenderer.MeasureText(_label.Text, _label.Font);
		_label.Location = new Point(FormsUtil.ScaleUIHiRes(10), Height / 2 - _label.Height / 2);
		_label.AutoEllipsis = true;
		_label.WordBreak = false;
		// The label starts at a scaled 10, so setting its width to CloseButton.Left - 10 ends it
		// exactly at the close button. Math.Max keeps the width non-negative on very narrow
		// banners.
		if (_label.Right > CloseButton.Left)
		{
			_label.Width = Math.Max(0, CloseButton.Left - FormsUtil.ScaleUIHiRes(10));
		}
	}

	private void InitNoButton(DocumentContext documentContext)
	{
		NoButton = new BBButton();
		if ((documentContext.BannerInfo.buttons & ButtonsEnu.YesNo) == 0)
		{
			NoButton.Visible = false;
			return;
		}
		NoButton.Margin = new Padding(0);
		NoButton.Width = TextRenderer.MeasureText(CoreLoc.Translated.StrNo, NoButton.Font).Width;
		NoButton.Height = _buttonHeight;
		NoButton.Text = CoreLoc.Translated.StrNo;
		// No sits a scaled 10 after Yes, unless that would reach within 10 of the close button. In
		// that case it is right-aligned against the close button, which can overlap Yes until the
		// constructor corrects it.
		int buttonLeft = YesButton.Right + FormsUtil.ScaleUIHiRes(10);
		if (buttonLeft + NoButton.Width > CloseButton.Left - FormsUtil.ScaleUIHiRes(10))
		{
			buttonLeft = CloseButton.Left - NoButton.Width - FormsUtil.ScaleUIHiRes(10);
		}
		// A negative left means there is no room at all. The button is hidden, but it still gets a
		// location and a handler.
		if (buttonLeft < 0)
		{
			NoButton.Visible = false;
		}
		NoButton.Location = new Point(buttonLeft, CloseButton.Top);
		NoButton.Click += documentContext.BannerInfo.noButtonEventHandler;
	}

	private void InitYesButton(DocumentContext documentContext)
	{
		YesButton = new BBButton();
		if ((documentContext.BannerInfo.buttons & ButtonsEnu.YesNo) == 0)
		{
			YesButton.Visible = false;
			return;
		}
		YesButton.Margin = new Padding(0);
		YesButton.Width = TextRenderer.MeasureText(CoreLoc.Translated.StrYes, YesButton.Font).Width;
		YesButton.Height = _buttonHeight;
		YesButton.Text = CoreLoc.Translated.StrYes;
		// Yes starts a scaled 5 after the label and is clamped before the close button with a
		// scaled 10 gap.
		int buttonLeft = _label.Right + FormsUtil.ScaleUIHiRes(5);
		if (buttonLeft + YesButton.Width > CloseButton.Left - FormsUtil.ScaleUIHiRes(10))
		{
			buttonLeft = CloseButton.Left - YesButton.Width - FormsUtil.ScaleUIHiRes(10);
		}
		if (buttonLeft < 0)
		{
			YesButton.Visible = false;
		}
		YesButton.Location = new Point(buttonLeft, CloseButton.Top);
		YesButton.Click += documentContext.BannerInfo.yesButtonEventHandler;
	}

	private void InitOKButton(DocumentContext documentContext)
	{
		OKButton = new BBButton();
		if ((documentContext.BannerInfo.buttons & ButtonsEnu.OK) == 0)
		{
			OKButton.Visible = false;
			return;
		}
		OKButton.Margin = new Padding(0);
		OKButton.Width = TextRenderer.MeasureText(CoreLoc.Translated.StrOK1, OKButton.Font).Width;
		OKButton.Height = _buttonHeight;
		OKButton.Text = CoreLoc.Translated.StrOK1;
		// OK uses the same placement rule as Yes, anchored on the label's right edge.
		int buttonLeft = _label.Right + FormsUtil.ScaleUIHiRes(5);
		if (buttonLeft + OKButton.Width > CloseButton.Left - FormsUtil.ScaleUIHiRes(10))
		{
			buttonLeft = CloseButton.Left - OKButton.Width - FormsUtil.ScaleUIHiRes(10);
		}
		if (buttonLeft < 0)
		{
			OKButton.Visible = false;
		}
		OKButton.Location = new Point(buttonLeft, CloseButton.Top);
		OKButton.Click += documentContext.BannerInfo.okButtonEventHandler;
	}

	private void InitShowAgain(DocumentContext documentContext)
	{
		ShowAgainCheckBox = new CheckBox();
		_showAgainLabel = new BBLabel();
		if ((documentContext.BannerInfo.buttons & ButtonsEnu.DoNotShowAgain) == 0)
		{
			ShowAgainCheckBox.Visible = false;
			_showAgainLabel.Visible = false;
			return;
		}
		ShowAgainCheckBox.Margin = new Padding(0);
		// The checkbox is made square from its default height.
		ShowAgainCheckBox.Width = ShowAgainCheckBox.Height;
		// The checkbox follows the rightmost shown control: No if visible, else OK, else the
		// message.
		int x = ((!NoButton.Visible) ? ((!OKButton.Visible) ? _label.Right : OKButton.Right) : NoButton.Right);
		ShowAgainCheckBox.Location = new Point(x + FormsUtil.ScaleUIHiRes(15), Height / 2 - ShowAgainCheckBox.Size.Height / 2);
		ShowAgainCheckBox.RightToLeft = RightToLeft.Yes;
		ShowAgainCheckBox.BackColor = Color.Transparent;
		ShowAgainCheckBox.CheckedChanged += documentContext.BannerInfo.showAgainCheckedChangedEventHandler;
		// The checkbox is hidden when it would run past the close button. Its caption is still
		// laid out and can appear on its own.
		if (ShowAgainCheckBox.Right > CloseButton.Left)
		{
			ShowAgainCheckBox.Visible = false;
		}
		_showAgainLabel.Margin = new Padding(0);
		_showAgainLabel.BackColor = Color.Transparent;
		_showAgainLabel.Text = CoreLoc.Translated.StrDoNotShowThisMessageAgain;
		_showAgainLabel.Size = TextRenderer.MeasureText(_showAgainLabel.Text, _showAgainLabel.Font);
		_showAgainLabel.Location = new Point(ShowAgainCheckBox.Right + FormsUtil.ScaleUIHiRes(5), Height / 2 - _showAgainLabel.Height / 2);
		_showAgainLabel.AutoEllipsis = true;
		_showAgainLabel.WordBreak = false;
		if (_showAgainLabel.Right > CloseButton.Left)
		{
			// The caption is trimmed to end a scaled 5 before the close button. A zero width later
			// keeps it out of Controls.
			_showAgainLabel.Width = Math.Max(0, CloseButton.Left - _showAgainLabel.Left - FormsUtil.ScaleUIHiRes(5));
		}
		if (_showAgainLabel.PreferredWidth > _showAgainLabel.Width)
		{
			_showAgainLabelToolTip = new BBToolTip();
			_showAgainLabelToolTip.SetToolTip(_showAgainLabel, CoreLoc.Translated.StrDoNotShowThisMessageAgain);
		}
	}

	private void InitControls(ButtonsEnu buttons)
	{
		// Any existing children are removed first. Each optional control is added only if its flag
		// was requested and layout left it visible or gave it a non-zero width.
		base.Controls.Clear();
		base.Controls.Add(CloseButton);
		if ((buttons & ButtonsEnu.DoNotShowAgain) != 0)
		{
			if (ShowAgainCheckBox.Visible)
			{
				base.Controls.Add(ShowAgainCheckBox);
			}
			if (_showAgainLabel.Width > 0)
			{
				base.Controls.Add(_showAgainLabel);
			}
		}
		if (NoButton.Visible && (buttons & ButtonsEnu.YesNo) != 0)
		{
			base.Controls.Add(NoButton);
		}
		if (YesButton.Visible && (buttons & ButtonsEnu.YesNo) != 0)
		{
			base.Controls.Add(YesButton);
		}
		if (OKButton.Visible && (buttons & ButtonsEnu.OK) != 0)
		{
			base.Controls.Add(OKButton);
		}
		if (_label.Width > 0)
		{
			base.Controls.Add(_label);
		}
	}
}
