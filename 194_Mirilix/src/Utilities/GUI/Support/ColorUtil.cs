/*
 * Themes WinForms menus, tool strips and status strips with a dark-to-light palette.
 * SetColorFactor(bool, float) sets the classic flag on the two shared tables, BB_COLOR_TABLE and
 * BB_COLOR_TABLE_TOOLBAR. Outside classic mode it then blends each dark color toward its light
 * partner by the factor, through getColor. MirilixRenderer reads those tables while it paints, and
 * its overrides check BB_COLOR_TABLE's ClassicMode and the global HIGH_CONTRAST on every call, so
 * a change applies the next time an item is drawn. The Update helpers push the current ForeColor
 * into menu items that already exist. The table getters switch to system colors while
 * HIGH_CONTRAST is set, and the ToolStrip subclasses add a write-once image scaling size,
 * right-button events and a status strip top line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Mirilix.Utilities.GUI.Support
{
	public static class ColorUtil
	{
		#region DEFAULT COLORS
		/// <summary>
		/// Most of these colors are the dark ends of the blends in SetColorFactor(float,
		/// MirilixColorTable), each paired with the LIGHT_ color of the same role. The table
		/// constructor assigns many of them directly as its factor-0 state. Several names share one
		/// value: the first three blue entries are all 0x0083DB.
		/// </summary>
		private static readonly Color COLOR_BLUE_HIGHLIGHT = Color.FromArgb(0x00, 0x83, 0xDB);
		private static readonly Color COLOR_BLUE_SELECTION = Color.FromArgb(0x00, 0x83, 0xDB);
		private static readonly Color COLOR_BLUE_BUTTON = Color.FromArgb(0x00, 0x83, 0xDB);
		private static readonly Color COLOR_ORANGE_BUTTON = Color.FromArgb(0xF7, 0x94, 0x1E);

		/// <summary>
		/// Control-surface grays with equal channels, blended toward the LIGHT_CONTROL grays. For
		/// example COLOR_60 (0x3C = 60) pairs with LIGHT_CONTROL (0xE1 = 225).
		/// </summary>
		private static readonly Color COLOR_60 = Color.FromArgb(0x3C, 0x3C, 0x3C);
		private static readonly Color COLOR_66 = Color.FromArgb(0x66, 0x66, 0x66);
		private static readonly Color COLOR_68 = Color.FromArgb(0x44, 0x44, 0x44);
		private static readonly Color COLOR_51 = Color.FromArgb(0x33, 0x33, 0x33);
		private static readonly Color COLOR_42 = Color.FromArgb(0x2A, 0x2A, 0x2A);
		private static readonly Color COLOR_34 = Color.FromArgb(0x22, 0x22, 0x22);
		private static readonly Color COLOR_37 = Color.FromArgb(0x25, 0x25, 0x25);

		/// <summary>
		/// COLOR_BLUE_PRESSED, COLOR_ORANGE_CHECKED and COLOR_BLUE_SELECTED are each blended with a
		/// LIGHT_ color of identical value, so getColor returns them unchanged at every factor.
		/// </summary>
		private static readonly Color COLOR_BLUE_CHECKED = Color.FromArgb(0x00, 0x83, 0xDB);
		private static readonly Color COLOR_BLUE_PRESSED = Color.FromArgb(0x72, 0x88, 0xB7);
		private static readonly Color COLOR_ORANGE_CHECKED = Color.FromArgb(0xF7, 0x7B, 0x14);
		private static readonly Color COLOR_BLUE_SELECTED = Color.FromArgb(0x4E, 0x8A, 0xBE);

		/// <summary>
		/// These are the dark ends for grays, backgrounds, gradients, the slider and inactive bars
		/// and tabs. They are not always darker than their partners: COLOR_GRAY (0xC8) blends down
		/// toward 0x4D.
		/// </summary>
		private static readonly Color COLOR_58 = Color.FromArgb(0x58, 0x58, 0x58);
		private static readonly Color COLOR_GRAY = Color.FromArgb(0xC8, 0xC8, 0xC8);
		private static readonly Color COLOR_GRAY_LIGHT = Color.FromArgb(0xC8, 0xC8, 0xC8);
		private static readonly Color COLOR_NEUTRAL = Color.FromArgb(0xAF, 0xB4, 0xB9);
		private static readonly Color COLOR_NEUTRAL_LIGHT = Color.FromArgb(0xE1, 0xE1, 0xE1);
		private static readonly Color COLOR_FRAME_BACKGROUND = Color.FromArgb(0x20, 0x20, 0x20);
		private static readonly Color COLOR_PANEL_BACKGROUND = Color.FromArgb(0x20, 0x20, 0x20);
		private static readonly Color COLOR_DOC_BACKGROUND = Color.FromArgb(0x3C, 0x3C, 0x3C);
		private static readonly Color COLOR_GRADIENT_BEGIN = Color.FromArgb(0x44, 0x44, 0x44);
		private static readonly Color COLOR_GRADIENT_END = Color.FromArgb(0x22, 0x22, 0x22);
		/// <summary>
		/// The slider runs from 0x646464 at factor 0 to 0xC8C8C8 at factor 1.
		/// </summary>
		private static readonly Color COLOR_SLIDER = Color.FromArgb(0x64, 0x64, 0x64);	// COLOR_64
		private static readonly Color COLOR_INACTIVE_BAR = Color.FromArgb(0x00, 0x00, 0x00);
		private static readonly Color COLOR_INACTIVE_TAB = Color.FromArgb(0x00, 0x00, 0x00);

		/// <summary>
		/// Light ends of the blends. Each is reached exactly at factor 1, where getColor computes
		/// (pColor2 − pColor1) + pColor1 = pColor2 with no rounding.
		/// </summary>
		private static readonly Color LIGHT_CONTROL = Color.FromArgb(0xE1, 0xE1, 0xE1);
		private static readonly Color LIGHT_CONTROL_LIGHT_LIGHT = Color.FromArgb(0xFF, 0xFF, 0xFF);
		private static readonly Color LIGHT_CONTROL_LIGHT = Color.FromArgb(0xFA, 0xFA, 0xFA);
		private static readonly Color LIGHT_CONTROL_DARK = Color.FromArgb(0xD7, 0xD7, 0xD7);
		private static readonly Color LIGHT_CONTROL_DARK_DARK = Color.FromArgb(0xC8, 0xC8, 0xC8);
		private static readonly Color LIGHT_CONTROL_DARK_DARK_DARK = Color.FromArgb(0xB9, 0xB9, 0xB9);
		private static readonly Color LIGHT_CONTROL_HIGHLIGHT_DARK = Color.FromArgb(0x7A, 0x78, 0x81);
		private static readonly Color LIGHT_CONTROL_HIGHLIGHT = Color.FromArgb(0x00, 0x83, 0xDB);
		private static readonly Color LIGHT_CONTROL_STICKY_SELECTED = Color.FromArgb(0x72, 0x88, 0xB7);
		private static readonly Color LIGHT_TOOLBAR_HIGHLIGHT = Color.FromArgb(0xF7, 0x7B, 0x14);
		private static readonly Color LIGHT_TOOLBAR_STICKY_HIGHLIGHT = Color.FromArgb(0x4E, 0x8A, 0xBE);
		private static readonly Color LIGHT_GRAY = Color.FromArgb(0x58, 0x58, 0x58);
		private static readonly Color LIGHT_GRAY_LIGHT = Color.FromArgb(0x4D, 0x4D, 0x4D);
		private static readonly Color LIGHT_GRAY_LIGHT_LIGHT = Color.FromArgb(0xD2, 0xD2, 0xD2);
		private static readonly Color LIGHT_NEUTRAL = Color.White;
		private static readonly Color LIGHT_NEUTRAL_LIGHT = Color.FromArgb(0xF0, 0xF0, 0xF0);
		private static readonly Color LIGHT_FRAME_BACKGROUND = Color.FromArgb(0xFF, 0xFF, 0xFF);
		private static readonly Color LIGHT_PANEL_BACKGROUND = Color.FromArgb(0xFF, 0xFF, 0xFF);
		private static readonly Color LIGHT_DOCUMENT_BACKGROUND = Color.FromArgb(0xF0, 0xF0, 0xF0);
		private static readonly Color LIGHT_GRADIENT_BEGIN = Color.FromArgb(0xFA, 0xFA, 0xFA);
		private static readonly Color LIGHT_GRADIENT_END = Color.FromArgb(0xE1, 0xE1, 0xE1);
		private static readonly Color LIGHT_SLIDER = Color.FromArgb(0xC8, 0xC8, 0xC8);
		private static readonly Color LIGHT_INACTIVE_BAR = Color.FromArgb(0xE1, 0xE1, 0xE1);
		private static readonly Color LIGHT_INACTIVE_TAB = Color.FromArgb(0xE1, 0xE1, 0xE1);
		#endregion DEFAULT COLORS

		#region COLOR FACTORS
		/// <summary>
		/// Factor 0 selects the dark end of every blend in SetColorFactor(float,
		/// MirilixColorTable); the table constructor's defaults match that state.
		/// </summary>
		public static readonly float DEFAULT_FACTOR = 0.0f;

		/// <summary>
		/// Read from SystemInformation once, when ColorUtil's static fields initialize. It is a
		/// plain public field, so a later change of the system setting is seen only if code assigns
		/// it again. Every MirilixColorTable color getter and several renderer overrides test it on
		/// each call.
		/// </summary>
		public static bool HIGH_CONTRAST = SystemInformation.HighContrast;
		/// <summary>
		/// Written by SetColorFactor(bool, float): true in classic mode or from factor 0.5 up,
		/// false otherwise.
		/// </summary>
		public static bool USE_ALTERNATE_ICONS = false;

		/// <summary>
		/// The ClassicMode setter and the high-contrast branches of several table getters read
		/// BB_LIGHTBLUE, BB_DARKBLUE and BB_ORANGE on every call, so reassigning these fields
		/// changes what those getters return.
		/// </summary>
		public static Color BB_LIGHTBLUE = Color.FromArgb(0x72, 0x88, 0xB7);
		public static Color BB_DARKBLUE = Color.FromArgb(0x00, 0x2B, 0x74);
		public static Color BB_ORANGE = Color.FromArgb(0xFF, 0x99, 0x00);
		/// <summary>
		/// Built from BB_ORANGE during static initialization. Color is a struct, so the pen keeps
		/// its own copy and later changes to BB_ORANGE don't reach it.
		/// ProcessOnRenderButtonBackground outlines sticky items with this pen.
		/// </summary>
		public static Pen BB_ORANGE_PEN = new Pen(BB_ORANGE, 1.0F);

		public static Color BB_SELECT_MID = Color.FromArgb(0xFF, 0xC3, 0x74);
		public static Color BB_SELECT_END = Color.FromArgb(0xFF, 0xA6, 0x4C);

		/// <summary>
		/// BB_BLUE10 is the status-strip fill in ProcessOnRenderButtonBackground and the themed
		/// MenuBorder. The brush and pen below copy its value once at initialization, as with
		/// BB_ORANGE_PEN.
		/// </summary>
		public static Color BB_BLUE10 = Color.FromArgb(0x00, 0x83, 0xDB);
		public static SolidBrush BB_BLUE10_BRUSH = new SolidBrush(BB_BLUE10);
		public static Pen BB_BLUE10_PEN = new Pen(BB_BLUE10, 1.0F);

		/// <summary>
		/// Order matters because static initializers run top to bottom. The COLOR_ and LIGHT_
		/// fields above already hold their values when these tables' constructors read them, and
		/// each renderer is built after the table it wraps. Moving these lines above the palette
		/// would give the constructors default, empty Color values.
		/// </summary>
		public static MirilixColorTable BB_COLOR_TABLE = new MirilixColorTable();
		public static MirilixColorTableToolbar BB_COLOR_TABLE_TOOLBAR = new MirilixColorTableToolbar();
		/// <summary>
		/// Each renderer paints base-class parts with the table passed here, but its overrides take
		/// ClassicMode from BB_COLOR_TABLE. BB_RENDERER_TOOLBAR therefore follows the menu table's
		/// mode.
		/// </summary>
		public static MirilixRenderer BB_RENDERER = new MirilixRenderer(BB_COLOR_TABLE);
		public static MirilixRenderer BB_RENDERER_TOOLBAR = new MirilixRenderer(BB_COLOR_TABLE_TOOLBAR);
		
		/// <summary>
		/// Runs after every field initializer above, so both renderers already exist. It switches
		/// both to square corners.
		/// </summary>
		static ColorUtil()
		{
			BB_RENDERER.RoundedEdges = false;
			BB_RENDERER_TOOLBAR.RoundedEdges = false;
		}

		/// <summary>
		/// Sets the item's text color, then recurses into its submenu through
		/// UpdateToolStripItemCollection, so one call recolors a whole menu tree; the recursion is
		/// as deep as the menu nesting. ForeColor is read through the getter, so under
		/// HIGH_CONTRAST items receive SystemColors.ControlText. The value is stored on each item,
		/// so a later theme change needs this call again.
		/// </summary>
		public static void UpdateMenuItem(ToolStripMenuItem pMenuItem)
		{
			pMenuItem.ForeColor = BB_COLOR_TABLE.ForeColor;
			UpdateToolStripItemCollection(pMenuItem.DropDownItems);
		}

		public static void UpdateToolStripItemCollection(ToolStripItemCollection pCollection)
		{
			// Only ToolStripMenuItem entries are recolored. Separators and other item kinds are
			// passed over, and an empty collection does nothing.
			foreach (ToolStripItem lSubItem in pCollection)
			{
				ToolStripMenuItem lSubMenuItem = lSubItem as ToolStripMenuItem;
				if (lSubMenuItem != null)
				{
					UpdateMenuItem(lSubMenuItem);
				}
			}
		}

		/// <summary>
		/// Colors the menu itself, then only those items that own a submenu. Leaf items directly on
		/// the context menu get no color of their own here.
		/// </summary>
		public static void UpdateContextMenu(ToolStripDropDownMenu pContextMenu)
		{
			pContextMenu.ForeColor = BB_COLOR_TABLE.ForeColor;
			foreach (ToolStripItem lItem in pContextMenu.Items)
			{
				ToolStripMenuItem lMenuItem = lItem as ToolStripMenuItem;
				if (lMenuItem != null && 0 < lMenuItem.DropDownItems.Count)
				{
					UpdateMenuItem(lMenuItem);
				}
			}
		}

		/// <summary>
		/// Leaves the button's own ForeColor untouched and recolors every menu item in its
		/// drop-down, nested submenus included.
		/// </summary>
		public static void UpdateDropDownButton(ToolStripDropDownButton pDropDown)
		{
			foreach (ToolStripItem lItem in pDropDown.DropDownItems)
			{
				ToolStripMenuItem lMenuItem = lItem as ToolStripMenuItem;
				if (lMenuItem != null)
				{
					UpdateMenuItem(lMenuItem);
				}
			}
		}

		/// <summary>
		/// Same walk as UpdateDropDownButton, for the drop-down part of a split button.
		/// </summary>
		public static void UpdateSplitButton(ToolStripSplitButton pDropDown)
		{
			foreach (ToolStripItem lItem in pDropDown.DropDownItems)
			{
				ToolStripMenuItem lMenuItem = lItem as ToolStripMenuItem;
				if (lMenuItem != null)
				{
					UpdateMenuItem(lMenuItem);
				}
			}
		}

		/// <summary>
		/// Alternate icons are chosen in classic mode and for factors of 0.5 or more, the same
		/// threshold at which SetColorFactor(float, MirilixColorTable) switches to black text. In
		/// classic mode no blending happens, because the ClassicMode setter replaces the colors
		/// itself. Leaving classic mode needs the blend that follows: the setter only clears the
		/// flag, and the blend reassigns every color classic mode replaced.
		/// </summary>
		public static void SetColorFactor(bool pClassicMode, float pFactor)
		{
			// Examples: classic mode gives true whatever the factor; otherwise 0.49 gives false
			// and 0.5 gives true.
			USE_ALTERNATE_ICONS = pClassicMode ? true : (0.5f <= pFactor);
			if (pClassicMode)
			{
				// pClassicMode is true on this path, so both tables run the setter's color
				// overwrite, and pFactor is not used.
				BB_COLOR_TABLE.ClassicMode = pClassicMode;
				BB_COLOR_TABLE_TOOLBAR.ClassicMode = pClassicMode;
			}
			else
			{
				BB_COLOR_TABLE.ClassicMode = false;
				BB_COLOR_TABLE_TOOLBAR.ClassicMode = false;

				// Both tables get the same blend, so they differ only in the menu item gradients
				// that MirilixColorTableToolbar overrides. The blend never sets
				// SelectionAlternate. Classic mode gives it the same COLOR_ORANGE_BUTTON as the
				// constructor, so switching modes leaves it unchanged.
				SetColorFactor(pFactor, BB_COLOR_TABLE);
				SetColorFactor(pFactor, BB_COLOR_TABLE_TOOLBAR);
			}
		}

		/// <summary>
		/// Stores the flag on both tables and changes no color. It is independent of ClassicMode.
		/// </summary>
		public static void SetClassicMenu(bool pClassicMenu)
		{
			BB_COLOR_TABLE.ClassicMenu = pClassicMenu;
			BB_COLOR_TABLE_TOOLBAR.ClassicMenu = pClassicMenu;
		}

		/// <summary>
		/// Blends most colors with getColor. It picks ControlHighlight and ForeColor by the 0.5
		/// threshold and gives Selection, SelectionHighlight and SelectedTextColor fixed values. It
		/// does not read ClassicMode. Every setter also recolors its cached pen and brush. Worked
		/// example at factor 0.5: Control's channels become (int)(0.5 × (225 − 60) + 60) = 142,
		/// giving 0x8E8E8E.
		/// </summary>
		public static void SetColorFactor(float pFactor, MirilixColorTable pColorTable)
		{
			pColorTable.Control = getColor(pFactor, COLOR_60, LIGHT_CONTROL);
			pColorTable.ControlLight = getColor(pFactor, COLOR_68, LIGHT_CONTROL_LIGHT);
			pColorTable.ControlLightLight = getColor(pFactor, COLOR_66, LIGHT_CONTROL_LIGHT_LIGHT);
			pColorTable.ControlDark = getColor(pFactor, COLOR_51, LIGHT_CONTROL_DARK);
			pColorTable.ControlDarkDark = getColor(pFactor, COLOR_42, LIGHT_CONTROL_DARK_DARK);
			pColorTable.ControlDarkDarkDark = getColor(pFactor, COLOR_34, LIGHT_CONTROL_DARK_DARK_DARK);
			pColorTable.ControlHighlightDark = getColor(pFactor, COLOR_37, LIGHT_CONTROL_HIGHLIGHT_DARK);

			// A threshold choice rather than a blend. COLOR_BLUE_HIGHLIGHT and COLOR_BLUE_BUTTON
			// hold the same RGB, so the highlight is 0x0083DB on both sides of 0.5.
			pColorTable.ControlHighlight = (pFactor < 0.5f) ? COLOR_BLUE_HIGHLIGHT : COLOR_BLUE_BUTTON;
			// Both ends are 0x7288B7, so the blend leaves this color fixed.
			pColorTable.ControlStickySelected = getColor(pFactor, COLOR_BLUE_PRESSED, LIGHT_CONTROL_STICKY_SELECTED);

			// Both pairs here have equal ends: ToolbarHighlight stays 0xF77B14 and
			// ToolbarStickyHighlight stays 0x4E8ABE at every factor.
			pColorTable.ToolbarHighlight = getColor(pFactor, COLOR_ORANGE_CHECKED, LIGHT_TOOLBAR_HIGHLIGHT);
			pColorTable.ToolbarStickyHighlight = getColor(pFactor, COLOR_BLUE_SELECTED, LIGHT_TOOLBAR_STICKY_HIGHLIGHT);

			// COLOR_58 and LIGHT_GRAY are both 0x585858, so Gray is fixed. GrayLight runs
			// downward: factor 0.5 gives (int)(0.5 × (77 − 200) + 200) = 138 per channel.
			pColorTable.Gray = getColor(pFactor, COLOR_58, LIGHT_GRAY);
			pColorTable.GrayLight = getColor(pFactor, COLOR_GRAY, LIGHT_GRAY_LIGHT);
			pColorTable.GrayLightLight = getColor(pFactor, COLOR_GRAY_LIGHT, LIGHT_GRAY_LIGHT_LIGHT);
			pColorTable.Neutral = getColor(pFactor, COLOR_NEUTRAL, LIGHT_NEUTRAL);
			pColorTable.NeutralLight = getColor(pFactor, COLOR_NEUTRAL_LIGHT, LIGHT_NEUTRAL_LIGHT);
			// Frame and panel backgrounds run from 0x202020 to white, and the document background
			// from 0x3C3C3C to 0xF0F0F0.
			pColorTable.FrameBackground = getColor(pFactor, COLOR_FRAME_BACKGROUND, LIGHT_FRAME_BACKGROUND);
			pColorTable.PanelBackground = getColor(pFactor, COLOR_PANEL_BACKGROUND, LIGHT_PANEL_BACKGROUND);
			pColorTable.DocumentBackground = getColor(pFactor, COLOR_DOC_BACKGROUND, LIGHT_DOCUMENT_BACKGROUND);

			pColorTable.GradientBegin = getColor(pFactor, COLOR_GRADIENT_BEGIN, LIGHT_GRADIENT_BEGIN);
			pColorTable.GradientEnd = getColor(pFactor, COLOR_GRADIENT_END, LIGHT_GRADIENT_END);
			pColorTable.Slider = getColor(pFactor, COLOR_SLIDER, LIGHT_SLIDER);
			// Inactive bars and tabs run from pure black at factor 0 to 0xE1E1E1 at factor 1.
			pColorTable.InactiveBar = getColor(pFactor, COLOR_INACTIVE_BAR, LIGHT_INACTIVE_BAR);
			pColorTable.InactiveTab = getColor(pFactor, COLOR_INACTIVE_TAB, LIGHT_INACTIVE_TAB);

			// Selection colors are the fixed blue at every factor.
			pColorTable.Selection = COLOR_BLUE_SELECTION;
			pColorTable.SelectionHighlight = COLOR_BLUE_HIGHLIGHT;

			// Text flips from white to black at exactly 0.5, the threshold SetColorFactor(bool,
			// float) also uses for USE_ALTERNATE_ICONS, so 0.5 itself gives black. Menu items
			// colored earlier by the Update helpers keep their old color until those helpers run
			// again.
			if (pFactor < 0.5f)
			{
				pColorTable.ForeColor = Color.White;
			}
			else
			{
				pColorTable.ForeColor = Color.Black;
			}
			// Selected text stays white whatever the factor.
			pColorTable.SelectedTextColor = Color.White;

			
		}

		#endregion COLOR FACTORS

		/// <summary>
		/// Blends each channel linearly: result = factor × (pColor2 − pColor1) + pColor1, so 0
		/// yields pColor1 and 1 yields pColor2. The cast truncates toward zero, so 142.5 becomes
		/// 142. Alpha is not blended: three-argument FromArgb makes the result fully opaque.
		/// </summary>
		private static Color getColor(float pFactor, Color pColor1, Color pColor2)
		{
			Int32 lRed = (Int32)((pFactor * (pColor2.R - pColor1.R)) + pColor1.R);
			Int32 lGreen = (Int32)((pFactor * (pColor2.G - pColor1.G)) + pColor1.G);
			Int32 lBlue = (Int32)((pFactor * (pColor2.B - pColor1.B)) + pColor1.B);

			// Clamping matters only for factors outside 0 to 1, where the blend overshoots. Factor
			// 1.5 on 60→225 gives 307, clamped to 255; factor −1 gives −105, clamped to 0. Each
			// channel is clamped on its own, so an overshot color can change hue.
			if (lRed < 0) { lRed = 0; }
			if (255 < lRed) { lRed = 255; }
			if (lGreen < 0) { lGreen = 0; }
			if (255 < lGreen) { lGreen = 255; }
			if (lBlue < 0) { lBlue = 0; }
			if (255 < lBlue) { lBlue = 255; }
			return Color.FromArgb(lRed, lGreen, lBlue);
		}

		/// <summary>
		/// Ignores alpha. lAvg is lSum / 3 with integer division, so lAvg &lt; 128 holds whenever
		/// lSum is below 384. A color therefore counts as dark exactly when R + G + B is at most
		/// 383: (0x80, 0x80, 0x7F) sums to 383 and is dark, while (0x80, 0x80, 0x80) sums to 384
		/// and is not.
		/// </summary>
		public static bool IsDark(Color pColor)
		{
			int lR = (int)pColor.R;
			int lG = (int)pColor.G;
			int lB = (int)pColor.B;

			int lSum = lR + lG + lB;
			int lAvg = (lR + lG + lB) / 3;

			return lSum < 256 || lAvg < 128;
		}
		#region MirilixRenderer
		/// <summary>
		/// In themed mode it draws button, split button and checked-image states itself through
		/// ProcessOnRenderButtonBackground. Whenever that helper draws nothing, it falls back to
		/// the base renderer. Grips, the status sizing grip and separators are always drawn here as
		/// dots and single lines in the table's GrayLight.
		/// </summary>
		public class MirilixRenderer : ToolStripProfessionalRenderer
		{
			private Control mTopGradient;
			private	Control mBottomGradient;

			public MirilixRenderer(MirilixColorTable pColorTable)
				: base(pColorTable)
			{
				mTopGradient = null;
				mBottomGradient = null;
			}

			public void AttachGradientControls(System.Windows.Forms.Control pTop, System.Windows.Forms.Control pBottom)
			{
				mTopGradient = pTop;
				mBottomGradient = pBottom;
			}

			/// <summary>
			/// In themed mode arrows take the table's ForeColor, or SystemColors.GrayText for
			/// disabled items, so they switch between white and black with the text at factor 0.5.
			/// Classic mode keeps the color the caller supplied.
			/// </summary>
			protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
			{
				if (ColorUtil.BB_COLOR_TABLE.ClassicMode)
				{
					base.OnRenderArrow(e);
				}
				else
				{
					e.ArrowColor = ((e.Item.Enabled) ? ColorUtil.BB_COLOR_TABLE.ForeColor : SystemColors.GrayText);
					base.OnRenderArrow(e);
				}
			}

			/// <summary>
			/// Classic mode uses the base check mark unchanged. Themed mode may shrink the check
			/// area before the base draws it.
			/// </summary>
			protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
			{
				if (ColorUtil.BB_COLOR_TABLE.ClassicMode)
				{
					base.OnRenderItemCheck(e);
				}
				else
				{
					ToolStripMenuItem pMenuItem = e.Item as ToolStripMenuItem;
					// don't need to draw if we are checked and have image -- image rectangle overlay
					if (pMenuItem != null && pMenuItem.Checked && pMenuItem.Image != null)
					{
						return;
					}
					// scale down if the image is too big
					int lDelta;
					Rectangle lSizing;
					// Example: an image box 20 high in a menu item whose content is 16 high gives
					// lDelta 4. The 20 × 20 box becomes 16 × 16, then 12 × 16 after the width is
					// cut to three quarters. X and Y are kept, so the box shrinks toward its
					// top-left corner.
					if (e.ImageRectangle.Height > pMenuItem.ContentRectangle.Height)
					{
						lDelta = e.ImageRectangle.Height - pMenuItem.ContentRectangle.Height;
						lSizing = e.ImageRectangle;
						lSizing.Width -= lDelta;
						lSizing.Height -= lDelta;
						lSizing.Width = (int)(lSizing.Width * 0.75f);

						// ImageRectangle on the event args cannot be assigned, so a new args
						// object carries the smaller box with the same graphics, item and image.
						e = new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, e.Image, lSizing);
					}

					base.OnRenderItemCheck(e);
				}
			}

			/// <summary>
			/// For a checked menu item, it draws the checked background behind the image in a frame
			/// 2 px larger on the left and top and 1 px on the right and bottom; (4, 2, 16, 16)
			/// becomes (2, 0, 19, 19). When that draws anything, the image is painted on top and
			/// the base is skipped. In classic mode the helper returns false and the base draws the
			/// image.
			/// </summary>
			protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
			{
				ToolStripMenuItem lMenuItem = e.Item as ToolStripMenuItem;
				if (lMenuItem != null && lMenuItem.Checked)
				{
					Rectangle lRect = e.ImageRectangle;
					lRect.X -= 2;
					lRect.Y -= 2;
					lRect.Width += 3;
					lRect.Height += 3;
					if (ProcessOnRenderButtonBackground(e, lRect, true, false))
					{
						// Painted after the background so the image sits on top of the fill and
						// outline.
						e.Graphics.DrawImage(e.Image, e.ImageRectangle);
						return;
					}
				}
				base.OnRenderItemImage(e);
			}

			protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
			{
				ToolStripButton lButton = e.Item as ToolStripButton;
				if (lButton != null)
				{
					// The rectangle is one pixel smaller than the button because DrawRectangle
					// covers width + 1 pixels. A 24 × 22 button gets an outline on columns 0 to 23
					// and rows 0 to 21.
					Rectangle lRect = new Rectangle(0, 0, lButton.Width - 1, lButton.Height - 1);
					// Passing Checked keeps a checked toggle filled and outlined even with the
					// mouse away. An idle unchecked button, or classic mode, draws nothing here,
					// and the base paints the background.
					if (ProcessOnRenderButtonBackground(e, lRect, lButton.Checked, false))
					{
						return;
					}
				}
				base.OnRenderButtonBackground(e);
			}

			protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
			{
				ToolStripDropDownButton lButton = e.Item as ToolStripDropDownButton;
				if (lButton != null)
				{
					Rectangle lRect = new Rectangle(0, 0, lButton.Width - 1, lButton.Height - 1);
					// Drop-down buttons are never treated as checked, so only pressed or hovered
					// states draw a frame or fill.
					if (ProcessOnRenderButtonBackground(e, lRect, false, false))
					{
						return;
					}
				}
				base.OnRenderDropDownButtonBackground(e);
			}
			
			protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
			{
				ToolStripSplitButton lButton = e.Item as ToolStripSplitButton;
				if (lButton != null)
				{
					Rectangle lRect = new Rectangle(0, 0, lButton.Width - 1, lButton.Height - 1);
					bool lChecked = false;
					// Only a ToolStripSplitButtonChecked can count as checked. A plain split
					// button is treated as unchecked.
					ToolStripSplitButtonChecked lCheckedButton = lButton as ToolStripSplitButtonChecked;
					if (lCheckedButton != null)
					{
						lChecked = lCheckedButton.Checked;
					}

					// Classic mode draws a checked split button as one border around its button
					// and arrow parts; control then still reaches the base call at the end of the
					// method.
					if (lChecked && ColorUtil.BB_COLOR_TABLE.ClassicMode)
					{
						Rectangle lClientBounds = Rectangle.Union(lButton.ButtonBounds, lButton.DropDownButtonBounds);
						// The border uses SystemPens.Highlight when the renderer's table uses
						// system colors or visual styles are off. Otherwise it uses this
						// renderer's ButtonSelectedBorder.
						bool lRender = true;
						if(!ColorTable.UseSystemColors)
						{
							lRender = false;
							if (!ToolStripManager.VisualStylesEnabled)
							{
								lRender = true;
							}
						}
						Graphics g = e.Graphics;
						if (!lRender)
						{
							// This pen is made per paint and released by using. The SystemPens pen
							// in the other branch is shared and is not disposed.
							using (Pen p = new Pen(ColorTable.ButtonSelectedBorder))
							{
								g.DrawRectangle(p, lClientBounds.X, lClientBounds.Y, lClientBounds.Width - 1, lClientBounds.Height - 1);
							}
						}
						else
						{
							g.DrawRectangle(SystemPens.Highlight, lClientBounds.X, lClientBounds.Y, lClientBounds.Width - 1, lClientBounds.Height - 1);
						}
					}
					else
					{
						// Once the themed frame is drawn the base is skipped, so the drop-down
						// arrow is drawn here. DrawArrow passes through OnRenderArrow above, which
						// in themed mode replaces ControlText with the table's ForeColor or
						// GrayText.
						if (ProcessOnRenderButtonBackground(e, lRect, lChecked, false))
						{
							DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, e.Item, lButton.DropDownButtonBounds, SystemColors.ControlText, ArrowDirection.Down));
							return;
						}
					}
				}
				base.OnRenderSplitButtonBackground(e);
			}

			/// <summary>
			/// Draws the themed state of a button-like item and returns whether it drew anything;
			/// every caller in this class falls back to the base renderer on false. Classic mode
			/// returns false at once. A hovered item (enabled and Selected) gets only an outline,
			/// and a pressed or checked item gets fill plus outline. An enabled, idle, unchecked
			/// item gets nothing and returns false. A disabled item draws only when pChecked is
			/// true.
			/// </summary>
			public static bool ProcessOnRenderButtonBackground(ToolStripItemRenderEventArgs e, Rectangle pRect, bool pChecked, bool pSticky)
			{
				if (ColorUtil.BB_COLOR_TABLE.ClassicMode)
				{
					return false;
				}
				Pen lOutlinePen = null;
				if (pChecked || (e.Item.Enabled && (e.Item.Pressed || e.Item.Selected)))
				{
					// pSticky picks the orange pen over the blue one; every call in this class
					// passes false.
					lOutlinePen = (pSticky ? ColorUtil.BB_ORANGE_PEN : ColorUtil.BB_BLUE10_PEN);
				}
				Brush lFillBrush = null;
				if (pChecked || (e.Item.Enabled && e.Item.Pressed))
				{
					// Status strips get a flat BB_BLUE10 fill. Every other owner gets a vertical
					// gradient from GradientEnd at the top to GradientBegin at the bottom, which
					// at factor 0 without high contrast runs from 0x222222 down to 0x444444.
					StatusStrip lStatus = e.Item.Owner as StatusStrip;
					if (lStatus != null)											// status strip has a solid background color
					{
						lFillBrush = new SolidBrush(ColorUtil.BB_BLUE10);
					}
					else
					{
						lFillBrush = new LinearGradientBrush(new Point(pRect.X, pRect.Y), new Point(pRect.X, pRect.Y + pRect.Height),
							ColorUtil.BB_COLOR_TABLE.GradientEnd, ColorUtil.BB_COLOR_TABLE.GradientBegin);
					}
				}

				bool lRenders = false;
				if (lFillBrush != null)
				{
					e.Graphics.FillRectangle(lFillBrush, pRect);
					// The fill brush is created on every call and disposed here. The outline pens
					// are shared statics and are left alone.
					lFillBrush.Dispose();
					lRenders = true;
				}
				// The outline is drawn after the fill so it stays visible on top.
				if (lOutlinePen != null)
				{
					e.Graphics.DrawRectangle(lOutlinePen, pRect);
					lRenders = true;

					// Split buttons also get a vertical line down the splitter in the same pen,
					// separating the button half from the arrow half.
					ToolStripSplitButton lSplitButton = e.Item as ToolStripSplitButton;
					if (lSplitButton != null)
					{
						Rectangle lSplitterBounds = lSplitButton.SplitterBounds;
						e.Graphics.DrawLine(lOutlinePen, new Point(lSplitterBounds.X, lSplitterBounds.Y), new Point(lSplitterBounds.X, lSplitterBounds.Y + lSplitterBounds.Height));
					}
				}
				
				return lRenders;
			}
		
			/// <summary>
			/// Picks the text color for themed states before the base draws. Classic mode and high
			/// contrast keep the color the base supplied.
			/// </summary>
			protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
			{
				// These labels are drawn here and the base is skipped. NoPrefix shows '&'
				// literally instead of as a mnemonic underline, and EndEllipsis is added when the
				// label's AutoEllipses is on. The label's own Text and Font are used with the
				// rectangle and color from the event.
				NorraReltripStatusLabel lLabel = e.Item as NorraReltripStatusLabel;
				if (lLabel != null)
				{
					TextFormatFlags lFormats = e.TextFormat;
					lFormats |= TextFormatFlags.NoPrefix;
					
					if (lLabel.AutoEllipses)
					{
						lFormats |= TextFormatFlags.EndEllipsis;
					}

					TextRenderer.DrawText(e.Graphics, lLabel.Text, lLabel.Font, e.TextRectangle, e.TextColor, lFormats);
					return;
				}
				if (!ColorUtil.BB_COLOR_TABLE.ClassicMode && !ColorUtil.HIGH_CONTRAST)
				{
					// A button's text turns SelectedTextColor only when it sits on a StatusStrip
					// and is checked. That is the case where ProcessOnRenderButtonBackground fills
					// it with solid BB_BLUE10.
					ToolStripButton lButton = e.Item as ToolStripButton;
					if (lButton != null)
					{
						StatusStrip lParent = e.Item.Owner as StatusStrip;
						if (lParent != null)										// it's a status strip button and is checked
						{
							if (lButton.Checked)
							{
								e.TextColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
							}
						}
					}
					else if (e.Item.Selected)
					{
						// Selected menu items get SelectedTextColor. With BB_COLOR_TABLE their
						// themed background is the ControlHighlight blue; with the toolbar table
						// it is Neutral.
						ToolStripMenuItem lMenuItem = e.Item as ToolStripMenuItem;
						if (lMenuItem != null)
						{
							e.TextColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
						}
					}

					ToolStripSplitButtonChecked lSplitButton = e.Item as ToolStripSplitButtonChecked;
					if (lSplitButton != null)
					{
						// Recolored while checked or while its drop-down list is open.
						if (lSplitButton.Checked || lSplitButton.DropDown.Visible)
						{
							e.TextColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
						}
					}
				}
				base.OnRenderItemText(e);
			}
			
			/// <summary>
			/// Themed mode draws no border on ordinary strips. Drop-downs always keep the base
			/// border.
			/// </summary>
			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
				if (ColorUtil.BB_COLOR_TABLE.ClassicMode || ColorUtil.HIGH_CONTRAST || (e.ToolStrip is ToolStripDropDown))
				{
					base.OnRenderToolStripBorder(e);
				}
			}

			/// <summary>
			/// Themed mode paints no image margin, so nothing is drawn over the drop-down
			/// background there.
			/// </summary>
			protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
			{
				if (ColorUtil.BB_COLOR_TABLE.ClassicMode || ColorUtil.HIGH_CONTRAST)
				{
					base.OnRenderImageMargin(e);
				}
			}
		
			protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
			{
				// The base background comes first, so the extra drawing for pinnable items and
				// items with a button lands on top of it.
				base.OnRenderMenuItemBackground(e);

				// Draw the pin feature for the pinnable menu items and sub menus
				ToolStripMenuItemPinnable pinnableMenuItem = e.Item as ToolStripMenuItemPinnable;
				if (pinnableMenuItem != null)
				{
					pinnableMenuItem.DrawBackground(e.Graphics);
				}

				// Draw the button for menu items that carry one
				ToolStripMenuItemWithButton menuItemWithButton = e.Item as ToolStripMenuItemWithButton;
				if (menuItemWithButton != null)
				{
					menuItemWithButton.DrawBackground(e.Graphics);
				}
			}

			/// <summary>
			/// Replaces the base grip with a row of 3 × 3 dots, 4 px apart along the grip and
			/// centred across it. A horizontal strip with a grip 25 high gives (25 − 8) / 4 = 4
			/// dots at y = 5, 9, 13 and 17, each 2 px further on a MenuStrip. A grip shorter than
			/// 12 px gives no dots.
			/// </summary>
			protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
			{
				Rectangle gripBounds = e.GripBounds;
				ToolStrip toolStrip = e.ToolStrip;
				// On a horizontal strip the grip runs vertically, so its length is the height and
				// its breadth the width; vertical strips swap them.
				int gripLen = toolStrip.Orientation == Orientation.Horizontal ? gripBounds.Height : gripBounds.Width;
				int gripBreadth = toolStrip.Orientation == Orientation.Horizontal ? gripBounds.Width : gripBounds.Height;
				int leftPadding = 4;
				int numStacks = (gripLen - leftPadding * 2) / 4;
				if (numStacks > 0)
				{
					int xOffset = (toolStrip is MenuStrip ? 2 : 0);
					Rectangle[] gripStack = new Rectangle[numStacks];
					int offset = leftPadding + 1 + xOffset;
					int center = gripBreadth / 2 - 1;
					for (int i = 0; i < numStacks; i++)
					{
						gripStack[i] = toolStrip.Orientation == Orientation.Horizontal ? new Rectangle(center, offset, 3, 3) : new Rectangle(offset, center, 3, 3);
						offset += 4;
					}
					// Antialiasing smooths the small ellipses. The previous mode is restored so
					// later drawing on the same Graphics is unaffected.
					SmoothingMode originalSmoothingMode = e.Graphics.SmoothingMode;
					e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
					for (int j = 0; j < numStacks; j++)
					{
						// BrushGrayLight carries the stored GrayLight color even under
						// HIGH_CONTRAST, where the GrayLight getter would report a fixed gray.
						e.Graphics.FillEllipse(ColorUtil.BB_COLOR_TABLE.BrushGrayLight, gripStack[j]);
					}
					e.Graphics.SmoothingMode = originalSmoothingMode;
				}
			}

			/// <summary>
			/// Replaces the base sizing grip with the six dots of spotsRectRaw, placed from the
			/// grip's left edge and 12 px above its bottom. A grip with zero width or height draws
			/// nothing.
			/// </summary>
			protected override void OnRenderStatusStripSizingGrip(ToolStripRenderEventArgs e)
			{
				StatusStrip lStatusStrip = e.ToolStrip as StatusStrip;
				if (lStatusStrip != null)
				{
					Rectangle stripBounds = lStatusStrip.SizeGripBounds;
					if (stripBounds.Width > 0 && stripBounds.Height > 0)
					{
						// our dots are slightly different from the original calculations, 
						// we are co-opting the bottom and left padding from the status strip 
						Rectangle[] spotsRect = new Rectangle[spotsRectRaw.Length];
						for (int i = 0; i < spotsRectRaw.Length; i++)
						{
							Rectangle myRect = spotsRectRaw[i];
							// Right-to-left layouts mirror each dot inside the grip: in a grip 12
							// wide, a dot at x = 7 moves to 12 − 7 − 3 = 2.
							if (lStatusStrip.RightToLeft == RightToLeft.Yes)
							{
								myRect.X = stripBounds.Width - myRect.X - myRect.Width;
							}
							// Example: grip bounds (300, 0, 12, 22) move the raw dot (7, −1) to
							// (307, 9).
							myRect.Offset(stripBounds.X, stripBounds.Bottom - 12);
							spotsRect[i] = myRect;
						}
						SmoothingMode originalSmoothingMode = e.Graphics.SmoothingMode;
						e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
						for (int j = 0; j < spotsRect.Length; j++)
						{
							e.Graphics.FillEllipse(ColorUtil.BB_COLOR_TABLE.BrushGrayLight, spotsRect[j]);
						}
						e.Graphics.SmoothingMode = originalSmoothingMode;
					}
				}
			}

			/// <summary>
			/// Draws every separator as one 1 px line in PenGrayLight, after trimming its bounds by
			/// orientation and by where it sits.
			/// </summary>
			protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
			{
				ToolStripDropDownMenu lMenu = null;
				Rectangle lDividerBounds = new Rectangle(Point.Empty, e.Item.Size);
				if (e.Item is ToolStripSeparator)
				{
					if (e.Vertical)
					{
						if (!e.Item.IsOnDropDown)
						{
							// Vertical separators on a strip lose 3 px at the top and bottom.
							// Math.Max keeps the height from going negative for items under 6 px.
							lDividerBounds.Y += 3;
							lDividerBounds.Height = Math.Max(0, lDividerBounds.Height - 6);
						}
					}
					else
					{
						// Horizontal separators inside a drop-down menu are fitted to the menu.
						// Left-to-right, they start 2 px before the left padding and run to the
						// menu's right edge: a 200 px menu with Padding.Left 30 gives X = 28 and
						// Width = 172.
						lMenu = e.Item.GetCurrentParent() as ToolStripDropDownMenu;
						if (lMenu != null)
						{
							if (lMenu.RightToLeft == RightToLeft.No)
							{
								lDividerBounds.X = lDividerBounds.X + (lMenu.Padding.Left - 2);
								lDividerBounds.Width = lMenu.Width - lDividerBounds.X;
							}
							else
							{
								// Right-to-left menus start 2 px in and stop at the right padding,
								// for example 200 − 2 − 30 = 168 px wide with Padding.Right 30.
								lDividerBounds.X += 2;
								lDividerBounds.Width = lMenu.Width - lDividerBounds.X - lMenu.Padding.Right;
							}
						}
					}
				}

				if (e.Vertical)
				{
					// Items 4 px or taller lose another 2 px at each end. A strip separator 25
					// high goes from Y 3, height 19 to Y 5, height 15, so the line runs from y = 5
					// to 19.
					if (lDividerBounds.Height >= 4)
					{
						lDividerBounds.Inflate(0, -2);
					}

					// itemCenter
					int lMiddle = lDividerBounds.Width / 2;
					e.Graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenGrayLight, lMiddle, lDividerBounds.Top, lMiddle, lDividerBounds.Bottom - 1);
				}
				else
				{
					// The 2 px side inset applies only outside drop-down menus, whose bounds were
					// already fitted above.
					if (lMenu == null && lDividerBounds.Width >= 4)
					{
						lDividerBounds.Inflate(-2, 0);
					}
					// itemCenter
					int lMiddle = lDividerBounds.Height / 2;
					e.Graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenGrayLight, lDividerBounds.Left, lMiddle, lDividerBounds.Right - 1, lMiddle);
				}
			}

			/// <summary>
			/// Six 3 × 3 dot positions forming a staircase of one, two and three dots. They are
			/// relative to the grip's left edge and a point 12 px above its bottom, and the −1
			/// entries reach 1 px past that origin.
			/// </summary>
			private static readonly Rectangle[] spotsRectRaw = new Rectangle[]
			{
				new Rectangle(7, -1, 3, 3),
				new Rectangle(7, 3, 3, 3),
				new Rectangle(7, 7, 3, 3),
				new Rectangle(3, 3, 3, 3),
				new Rectangle(3, 7, 3, 3),
				new Rectangle(-1, 7, 3, 3)
			};
		}
		#endregion MirilixRenderer

		#region MirilixStatusStrip
		/// <summary>
		/// A StatusStrip that, after the normal paint, draws a 1 px line across its top edge with
		/// the table's FrameBackground pen.
		/// </summary>
		public class MirilixStatusStrip : StatusStrip
		{
			public MirilixStatusStrip()
				: base()
			{ }
			
			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				// The pen carries the stored FrameBackground color, so the line keeps it even
				// under HIGH_CONTRAST.
				e.Graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenFrameBackground, 0, 0, this.Width, 0);
			}
		}
		#endregion MirilixStatusStrip

		#region MirilixToolStrip
		/// <summary>
		/// A ToolStrip whose ImageScalingSize can be set only once through its own property. It
		/// also raises MouseDownRight and MouseUpRight for the right button.
		/// </summary>
		public class MirilixToolStrip : ToolStrip
		{
			public event MouseEventHandler MouseDownRight;
			public event MouseEventHandler MouseUpRight;
			/// <summary>
			/// Becomes true once a size has gone through ImageScalingSize, or through
			/// MirilixToolStripDialog.ScaleControl on a hi-res display; while true, sets through
			/// the property are dropped.
			/// </summary>
			protected bool m_bIsScalingSizeSet;

			public MirilixToolStrip()
				: base()
			{
				m_bIsScalingSizeSet = false;
				// A virtual call from the constructor, so a derived override runs before the
				// derived constructor body. The flag is cleared first so the default can pass.
				// Afterwards the size is locked, and later sets through a MirilixToolStrip
				// reference are ignored.
				this.SetDefaultImageScalingSize();
			}

			public MirilixToolStrip(params ToolStripItem[] pItems)
				: base(pItems)
			{
				m_bIsScalingSizeSet = false;
				this.SetDefaultImageScalingSize();
			}
			
			protected virtual void SetDefaultImageScalingSize()
			{
				this.ImageScalingSize = FormsUtil.ImageScalingSize;
			}

			/// <summary>
			/// Hides rather than overrides the base property, so the once-only rule holds only when
			/// the strip is used through a MirilixToolStrip reference. Code holding a plain
			/// ToolStrip reference sets the base property directly.
			/// </summary>
			public new Size ImageScalingSize
			{
				get
				{
					return base.ImageScalingSize;
				}

				set
				{
					if (m_bIsScalingSizeSet)
					{
						// After the first accepted value, later ones are dropped silently.
						return;
					}
					this.SetImageScalingSizeInternal(value);
					m_bIsScalingSizeSet = true;
				}
			}

			/// <summary>
			/// Sets the base property without touching the lock. SetToUltraSize and ScaleControl
			/// use it to resize after the size is locked.
			/// </summary>
			protected void SetImageScalingSizeInternal(Size pSize)
			{
				base.ImageScalingSize = pSize;
			}

			/// <summary>
			/// Forces 96 × 96 images even when the size is locked, and leaves the lock as it was.
			/// </summary>
			public void SetToUltraSize()
			{
				this.SetImageScalingSizeInternal(new Size(96, 96));
			}
			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				// After the base handling, a result of 2 for message 0x21 is replaced by 1. Every
				// other message or result passes through unchanged.
				if (m.Msg == 0x21 && m.Result == (IntPtr)2)
					m.Result = (IntPtr)1;
			}
			protected override void OnMouseDown(MouseEventArgs mea)
			{
				// The base runs first, so the control's own MouseDown handling finishes before
				// MouseDownRight fires. The event is raised only for the right button and only
				// when it has subscribers.
				base.OnMouseDown(mea);

				if (mea.Button == MouseButtons.Right && this.MouseDownRight != null)
				{
					this.MouseDownRight(this, mea);
				}
			}
			protected override void OnMouseUp(MouseEventArgs mea)
			{
				// Mirrors OnMouseDown for the button release, raising MouseUpRight after the base
				// handling.
				base.OnMouseUp(mea);
				if (mea.Button == MouseButtons.Right && this.MouseUpRight != null)
				{
					this.MouseUpRight(this, mea);
				}
			}
		}
		#endregion MirilixToolStrip

		#region MirilixToolStripDialog
		/// <summary>
		/// A variant that leaves the image scaling size open after construction. The first set
		/// through ImageScalingSize, or a ScaleControl on a hi-res display, decides it.
		/// </summary>
		public class MirilixToolStripDialog : MirilixToolStrip
		{
			public MirilixToolStripDialog()
				: base()
			{ }

			public MirilixToolStripDialog(params ToolStripItem[] pItems)
				: base(pItems)
			{ }

			/// <summary>
			/// Doing nothing leaves m_bIsScalingSizeSet false after the base constructor, so no
			/// default size is applied or locked.
			/// </summary>
			protected override void SetDefaultImageScalingSize()
			{ }
			
			protected override void OnRendererChanged(EventArgs e)
			{

				base.OnRendererChanged(e);
			}

			/// <summary>
			/// On hi-res displays the image edge scales with the vertical factor and the size is
			/// locked. With an edge of 16, factor 1.5 gives 24 × 24, and 1.3 gives 20.8, truncated
			/// to 20 × 20. Each such call resizes again regardless of the lock; otherwise the size
			/// is left alone.
			/// </summary>
			protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
			{
				base.ScaleControl(factor, specified);
				if (FormsUtil.IsHiRes)
				{
					int lEdge = (int)(FormsUtil.ImageScalingSizeEdge * factor.Height);
					SetImageScalingSizeInternal(new Size(lEdge, lEdge));
					m_bIsScalingSizeSet = true;
				}

			}

			/// <summary>
			/// Same write-once rule as MirilixToolStrip.ImageScalingSize, declared again so code
			/// holding a MirilixToolStripDialog reference binds here.
			/// </summary>
			public new Size ImageScalingSize
			{
				get
				{
					return base.ImageScalingSize;
				}

				set
				{
					if (m_bIsScalingSizeSet)
					{
						return;
					}
					SetImageScalingSizeInternal(value);
					m_bIsScalingSizeSet = true;
				}
			}
		}
		#endregion MirilixToolStripDialog

		#region MirilixColorTable
		/// <summary>
		/// Each color property keeps its value in a field together with a 1 px Pen and a SolidBrush
		/// of the same color. The pen and brush are created on the first set and recolored in place
		/// afterwards, so holders of them see later changes. Getters report system or fixed colors
		/// while HIGH_CONTRAST is true, but the pens and brushes always carry the stored color. The
		/// ProfessionalColorTable overrides map the base renderer's slots onto these properties.
		/// </summary>
		public class MirilixColorTable : ProfessionalColorTable
		{
			/// <summary>
			/// The colors as last assigned; getters may report a different color under
			/// HIGH_CONTRAST.
			/// </summary>
			private Color mForeColor;
			private Color mSelectedTextColor;
			private Color mControl;
			private Color mControlLightLight;
			private Color mControlLight;
			private Color mControlDark;
			private Color mControlDarkDark;
			private Color mControlDarkDarkDark;
			private Color mControlHighlightDark;
			private Color mControlHighlight;
			private Color mControlStickySelected;
			private Color mToolbarHighlight;
			private Color mToolbarStickyHighlight;
			private Color mGray;
			private Color mGrayLight;
			private Color mGrayLightLight;
			private Color mNeutral;
			private Color mNeutralLight;
			private Color mFrameBackground;
			private Color mPanelBackground;
			private Color mDocumentBackground;
			private Color mGradientBegin;
			private Color mGradientEnd;
			private Color mSlider;
			private Color mSelection;
			private Color mSelectionHighlight;
			private Color mSelectionAlternate;
			private Color mInactiveBar;
			private Color mInactiveTab;

			/// <summary>
			/// One pen per color except SelectedTextColor, null until the matching property is
			/// first set.
			/// </summary>
			private Pen mForeColorPen;
			private Pen mControlPen;
			private Pen mControlLightLightPen;
			private Pen mControlLightPen;
			private Pen mControlDarkPen;
			private Pen mControlDarkDarkPen;
			private Pen mControlDarkDarkDarkPen;
			private Pen mControlHighlightDarkPen;
			private Pen mControlHighlightPen;
			private Pen mControlStickySelectedPen;
			private Pen mToolbarHighlightPen;
			private Pen mToolbarStickyHighlightPen;
			private Pen mGrayPen;
			private Pen mGrayLightPen;
			private Pen mGrayLightLightPen;
			private Pen mNeutralPen;
			private Pen mNeutralLightPen;
			private Pen mFrameBackgroundPen;
			private Pen mPanelBackgroundPen;
			private Pen mDocumentBackgroundPen;
			private Pen mGradientBeginPen;
			private Pen mGradientEndPen;
			private Pen mSliderPen;
			private Pen mSelectionPen;
			private Pen mSelectionHighlightPen;
			private Pen mSelectionAlternatePen;
			private Pen mInactiveBarPen;
			private Pen mInactiveTabPen;

			/// <summary>
			/// Brushes paired with the pens above, kept by the same rules.
			/// </summary>
			private SolidBrush mForeColorBrush;
			private SolidBrush mControlBrush;
			private SolidBrush mControlLightLightBrush;
			private SolidBrush mControlLightBrush;
			private SolidBrush mControlDarkBrush;
			private SolidBrush mControlDarkDarkBrush;
			private SolidBrush mControlDarkDarkDarkBrush;
			private SolidBrush mControlHighlightDarkBrush;
			private SolidBrush mControlHighlightBrush;
			private SolidBrush mControlStickySelectedBrush;
			private SolidBrush mToolbarHighlightBrush;
			private SolidBrush mToolbarStickyHighlightBrush;
			private SolidBrush mGrayBrush;
			private SolidBrush mGrayLightBrush;
			private SolidBrush mGrayLightLightBrush;
			private SolidBrush mNeutralBrush;
			private SolidBrush mNeutralLightBrush;
			private SolidBrush mFrameBackgroundBrush;
			private SolidBrush mPanelBackgroundBrush;
			private SolidBrush mDocumentBackgroundBrush;
			private SolidBrush mGradientBeginBrush;
			private SolidBrush mGradientEndBrush;
			private SolidBrush mSliderBrush;
			private SolidBrush mSelectionBrush;
			private SolidBrush mSelectionHighlightBrush;
			private SolidBrush mSelectionAlternateBrush;
			private SolidBrush mInactiveBarBrush;
			private SolidBrush mInactiveTabBrush;

			/// <summary>
			/// These defaults equal what SetColorFactor(float, MirilixColorTable) produces at
			/// factor 0, plus the orange SelectionAlternate.
			/// </summary>
			public MirilixColorTable()
			{
				ForeColor = Color.White;
				SelectedTextColor = Color.White;

				// Every assignment goes through its property setter, which also builds the pen and
				// brush, so after construction no Pen or Brush property is null.
				Control = COLOR_60;
				ControlLightLight = COLOR_66;
				ControlLight = COLOR_68;
				ControlDark = COLOR_51;
				ControlDarkDark = COLOR_42;
				ControlDarkDarkDark = COLOR_34;
				ControlHighlightDark = COLOR_37;

				ControlHighlight = COLOR_BLUE_HIGHLIGHT;
				ControlStickySelected = COLOR_BLUE_PRESSED;

				ToolbarHighlight = COLOR_ORANGE_CHECKED;
				ToolbarStickyHighlight = COLOR_BLUE_SELECTED;

				Gray = COLOR_58;
				GrayLight = COLOR_GRAY;
				GrayLightLight = COLOR_GRAY_LIGHT;
				Neutral = COLOR_NEUTRAL;
				NeutralLight = COLOR_NEUTRAL_LIGHT;
				FrameBackground = COLOR_FRAME_BACKGROUND;
				PanelBackground = COLOR_PANEL_BACKGROUND;
				DocumentBackground = COLOR_DOC_BACKGROUND;

				GradientBegin = COLOR_GRADIENT_BEGIN;
				GradientEnd = COLOR_GRADIENT_END;
				Slider = COLOR_SLIDER;

				Selection = COLOR_BLUE_SELECTION;
				SelectionHighlight = COLOR_BLUE_HIGHLIGHT;
				SelectionAlternate = COLOR_ORANGE_BUTTON;

				InactiveBar = COLOR_INACTIVE_BAR;
				InactiveTab = COLOR_INACTIVE_TAB;

				// The field is assigned directly, so the classic setter's overwrite cannot run
				// during construction.
				m_bClassicMode = false;
				ClassicMenu = false;
			}

			protected bool m_bClassicMode;
			/// <summary>
			/// Turning classic mode on overwrites most colors with light and system values. Turning
			/// it off only clears the flag, and the colors stay until SetColorFactor(float,
			/// MirilixColorTable) reassigns them.
			/// </summary>
			public bool ClassicMode
			{
				get
				{
					return m_bClassicMode;
				}
				set
				{
					m_bClassicMode = value;
					if (m_bClassicMode)
					{
						// Classic mode leaves ControlStickySelected, ToolbarStickyHighlight,
						// GrayLightLight and SelectedTextColor at whatever they already held.
						ForeColor = SystemColors.ControlText;

						Control = SystemColors.Control;
						ControlLightLight = Color.FromArgb(0xff, 0xff, 0xff);
						ControlLight = Color.FromArgb(0xfa, 0xfa, 0xfa);
						ControlDark = SystemColors.ControlDark;
						ControlDarkDark = SystemColors.Control;
						ControlDarkDarkDark = Color.FromArgb(0xbe, 0xbe, 0xbe);
						ControlHighlightDark = ColorUtil.BB_LIGHTBLUE;

						ControlHighlight = COLOR_BLUE_BUTTON;

						// These reads go through the getters. Under HIGH_CONTRAST, FrameBackground
						// therefore stores SystemColors.ControlLightLight and the next two store
						// SystemColors.ControlLight, not the values just assigned.
						FrameBackground = ControlLightLight;
						PanelBackground = ControlLight;
						DocumentBackground = ControlLight;

						GradientBegin = Color.FromArgb(0xfa, 0xfa, 0xfa);
						GradientEnd = Color.FromArgb(0xe1, 0xe1, 0xe1);
						Slider = Color.FromArgb(0xaf, 0xaf, 0xaf);

						ToolbarHighlight = ColorUtil.BB_LIGHTBLUE;

						Gray = Color.Gray;
						GrayLight = Color.FromArgb(0xc8, 0xc8, 0xc8);
						Neutral = Color.FromArgb(0xe8, 0xe8, 0xe8);
						NeutralLight = Color.FromArgb(0xf0, 0xf0, 0xf0);

						Selection = COLOR_BLUE_SELECTION;
						SelectionHighlight = COLOR_BLUE_HIGHLIGHT;
						SelectionAlternate = COLOR_ORANGE_BUTTON;

						InactiveBar = Color.FromArgb(0xd7, 0xd7, 0xd7);
						InactiveTab = Color.FromArgb(0xe8, 0xe8, 0xe8);
					}
				}
			}

			private bool mClassicMenu;
			public bool ClassicMenu
			{
				get { return mClassicMenu; }
				set { mClassicMenu = value; }
			}

			public Color ForeColor
			{
				// Under HIGH_CONTRAST this reports SystemColors.ControlText whatever was stored,
				// while PenForeColor and BrushForeColor keep the stored color.
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlText : this.mForeColor; }
				set 
				{ 
					this.mForeColor = value;
					// The pen is created once and only recolored afterwards, so the same Pen
					// object is handed out for the table's lifetime; the brush follows the same
					// pattern, as in every setter below.
					if (this.mForeColorPen == null)
					{
						this.mForeColorPen = new Pen(this.mForeColor, 1.0F);
					}
					else
					{
						this.mForeColorPen.Color = this.mForeColor;
					}

					if (this.mForeColorBrush == null)
					{
						this.mForeColorBrush = new SolidBrush(this.mForeColor);
					}
					else
					{
						this.mForeColorBrush.Color = this.mForeColor;
					}
				}
			}

			public Color SelectedTextColor
			{
				// Has no pen or brush. Under HIGH_CONTRAST it reports SystemColors.ControlText,
				// the same as ForeColor.
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlText : this.mSelectedTextColor; }
				set { this.mSelectedTextColor = value; }
			}

			public Color Control
			{
				// As in every getter here, the high-contrast value replaces the stored one only on
				// read. A set made under HIGH_CONTRAST still updates the field, pen and brush.
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.Control : this.mControl; }
				set
				{
					this.mControl = value;
					if (this.mControlPen == null)
					{
						this.mControlPen = new Pen(this.mControl, 1.0F);
					}
					else
					{
						this.mControlPen.Color = this.mControl;
					}

					if (this.mControlBrush == null)
					{
						this.mControlBrush = new SolidBrush(this.mControl);
					}
					else
					{
						this.mControlBrush.Color = this.mControl;
					}
				}
			}

			public Color ControlLightLight
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlLightLight : this.mControlLightLight; }
				set
				{
					this.mControlLightLight = value;
					if (this.mControlLightLightPen == null)
					{
						this.mControlLightLightPen = new Pen(this.mControlLightLight, 1.0F);
					}
					else
					{
						this.mControlLightLightPen.Color = this.mControlLightLight;
					}

					if (this.mControlLightLightBrush == null)
					{
						this.mControlLightLightBrush = new SolidBrush(this.mControlLightLight);
					}
					else
					{
						this.mControlLightLightBrush.Color = this.mControlLightLight;
					}
				}
			}

			public Color ControlLight
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlLight : this.mControlLight; }
				set
				{
					this.mControlLight = value;
					if (this.mControlLightPen == null)
					{
						this.mControlLightPen = new Pen(this.mControlLight, 1.0F);
					}
					else
					{
						this.mControlLightPen.Color = this.mControlLight;
					}

					if (this.mControlLightBrush == null)
					{
						this.mControlLightBrush = new SolidBrush(this.mControlLight);
					}
					else
					{
						this.mControlLightBrush.Color = this.mControlLight;
					}
				}
			}

			public Color ControlDark
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlDark : this.mControlDark; }
				set
				{
					this.mControlDark = value;
					if (this.mControlDarkPen == null)
					{
						this.mControlDarkPen = new Pen(this.mControlDark, 1.0F);
					}
					else
					{
						this.mControlDarkPen.Color = this.mControlDark;
					}

					if (this.mControlDarkBrush == null)
					{
						this.mControlDarkBrush = new SolidBrush(this.mControlDark);
					}
					else
					{
						this.mControlDarkBrush.Color = this.mControlDark;
					}
				}
			}

			public Color ControlDarkDark
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlDarkDark : this.mControlDarkDark; }
				set
				{
					this.mControlDarkDark = value;
					if (this.mControlDarkDarkPen == null)
					{
						this.mControlDarkDarkPen = new Pen(this.mControlDarkDark, 1.0F);
					}
					else
					{
						this.mControlDarkDarkPen.Color = this.mControlDarkDark;
					}

					if (this.mControlDarkDarkBrush == null)
					{
						this.mControlDarkDarkBrush = new SolidBrush(this.mControlDarkDark);
					}
					else
					{
						this.mControlDarkDarkBrush.Color = this.mControlDarkDark;
					}
				}
			}

			public Color ControlDarkDarkDark
			{
				// Under HIGH_CONTRAST this reports SystemColors.ControlDarkDark, the same as
				// ControlDarkDark.
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlDarkDark : this.mControlDarkDarkDark; }
				set
				{
					this.mControlDarkDarkDark = value;
					if (this.mControlDarkDarkDarkPen == null)
					{
						this.mControlDarkDarkDarkPen = new Pen(this.mControlDarkDarkDark, 1.0F);
					}
					else
					{
						this.mControlDarkDarkDarkPen.Color = this.mControlDarkDarkDark;
					}

					if (this.mControlDarkDarkDarkBrush == null)
					{
						this.mControlDarkDarkDarkBrush = new SolidBrush(this.mControlDarkDarkDark);
					}
					else
					{
						this.mControlDarkDarkDarkBrush.Color = this.mControlDarkDarkDark;
					}
				}
			}

			public Color ControlHighlightDark
			{
				// The high-contrast values here and in the highlight, toolbar and selection
				// getters come from ColorUtil's public BB_ fields, read on each call.
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_DARKBLUE : this.mControlHighlightDark; }
				set
				{
					this.mControlHighlightDark = value;
					if (this.mControlHighlightDarkPen == null)
					{
						this.mControlHighlightDarkPen = new Pen(this.mControlHighlightDark, 1.0F);
					}
					else
					{
						this.mControlHighlightDarkPen.Color = this.mControlHighlightDark;
					}

					if (this.mControlHighlightDarkBrush == null)
					{
						this.mControlHighlightDarkBrush = new SolidBrush(this.mControlHighlightDark);
					}
					else
					{
						this.mControlHighlightDarkBrush.Color = this.mControlHighlightDark;
					}
				}
			}

			public Color ControlHighlight
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_DARKBLUE : this.mControlHighlight; }
				set
				{
					this.mControlHighlight = value;
					if (this.mControlHighlightPen == null)
					{
						this.mControlHighlightPen = new Pen(this.mControlHighlight, 1.0F);
					}
					else
					{
						this.mControlHighlightPen.Color = this.mControlHighlight;
					}

					if (this.mControlHighlightBrush == null)
					{
						this.mControlHighlightBrush = new SolidBrush(this.mControlHighlight);
					}
					else
					{
						this.mControlHighlightBrush.Color = this.mControlHighlight;
					}
				}
			}

			public Color ControlStickySelected
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_LIGHTBLUE : this.mControlStickySelected; }
				set
				{
					this.mControlStickySelected = value;
					if (this.mControlStickySelectedPen == null)
					{
						this.mControlStickySelectedPen = new Pen(this.mControlStickySelected, 1.0F);
					}
					else
					{
						this.mControlStickySelectedPen.Color = this.mControlStickySelected;
					}

					if (this.mControlStickySelectedBrush == null)
					{
						this.mControlStickySelectedBrush = new SolidBrush(this.mControlStickySelected);
					}
					else
					{
						this.mControlStickySelectedBrush.Color = this.mControlStickySelected;
					}
				}
			}

			public Color ToolbarHighlight
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_LIGHTBLUE : this.mToolbarHighlight; }
				set
				{
					this.mToolbarHighlight = value;
					if (this.mToolbarHighlightPen == null)
					{
						this.mToolbarHighlightPen = new Pen(this.mToolbarHighlight, 1.0F);
					}
					else
					{
						this.mToolbarHighlightPen.Color = this.mToolbarHighlight;
					}

					if (this.mToolbarHighlightBrush == null)
					{
						this.mToolbarHighlightBrush = new SolidBrush(this.mToolbarHighlight);
					}
					else
					{
						this.mToolbarHighlightBrush.Color = this.mToolbarHighlight;
					}
				}
			}

			public Color ToolbarStickyHighlight
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_LIGHTBLUE : this.mToolbarStickyHighlight; }
				set
				{
					this.mToolbarStickyHighlight = value;
					if (this.mToolbarStickyHighlightPen == null)
					{
						this.mToolbarStickyHighlightPen = new Pen(this.mToolbarStickyHighlight, 1.0F);
					}
					else
					{
						this.mToolbarStickyHighlightPen.Color = this.mToolbarStickyHighlight;
					}

					if (this.mToolbarStickyHighlightBrush == null)
					{
						this.mToolbarStickyHighlightBrush = new SolidBrush(this.mToolbarStickyHighlight);
					}
					else
					{
						this.mToolbarStickyHighlightBrush.Color = this.mToolbarStickyHighlight;
					}
				}
			}

			public Color Gray
			{
				get { return ColorUtil.HIGH_CONTRAST ? Color.Gray : this.mGray; }
				set
				{
					this.mGray = value;
					if (this.mGrayPen == null)
					{
						this.mGrayPen = new Pen(this.mGray, 1.0F);
					}
					else
					{
						this.mGrayPen.Color = this.mGray;
					}

					if (this.mGrayBrush == null)
					{
						this.mGrayBrush = new SolidBrush(this.mGray);
					}
					else
					{
						this.mGrayBrush.Color = this.mGray;
					}
				}
			}

			public Color GrayLight
			{
				// Under HIGH_CONTRAST this reports a fixed 0xC8C8C8 gray rather than a system
				// color.
				get { return ColorUtil.HIGH_CONTRAST ? Color.FromArgb(0xc8, 0xc8, 0xc8) : this.mGrayLight; }
				set
				{
					this.mGrayLight = value;
					if (this.mGrayLightPen == null)
					{
						this.mGrayLightPen = new Pen(this.mGrayLight, 1.0F);
					}
					else
					{
						this.mGrayLightPen.Color = this.mGrayLight;
					}

					if (this.mGrayLightBrush == null)
					{
						this.mGrayLightBrush = new SolidBrush(this.mGrayLight);
					}
					else
					{
						this.mGrayLightBrush.Color = this.mGrayLight;
					}
				}
			}

			public Color GrayLightLight
			{
				// Under HIGH_CONTRAST this reports plain white.
				get { return ColorUtil.HIGH_CONTRAST ? Color.White : this.mGrayLightLight; }
				set
				{
					this.mGrayLightLight = value;
					if (this.mGrayLightLightPen == null)
					{
						this.mGrayLightLightPen = new Pen(this.mGrayLightLight, 1.0F);
					}
					else
					{
						this.mGrayLightLightPen.Color = this.mGrayLightLight;
					}

					if (this.mGrayLightLightBrush == null)
					{
						this.mGrayLightLightBrush = new SolidBrush(this.mGrayLightLight);
					}
					else
					{
						this.mGrayLightLightBrush.Color = this.mGrayLightLight;
					}
				}
			}

			public Color Neutral
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.Control : this.mNeutral; }
				set
				{
					this.mNeutral = value;
					if (this.mNeutralPen == null)
					{
						this.mNeutralPen = new Pen(this.mNeutral, 1.0F);
					}
					else
					{
						this.mNeutralPen.Color = this.mNeutral;
					}

					if (this.mNeutralBrush == null)
					{
						this.mNeutralBrush = new SolidBrush(this.mNeutral);
					}
					else
					{
						this.mNeutralBrush.Color = this.mNeutral;
					}
				}
			}

			public Color NeutralLight
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.Control : this.mNeutralLight; }
				set
				{
					this.mNeutralLight = value;
					if (this.mNeutralLightPen == null)
					{
						this.mNeutralLightPen = new Pen(this.mNeutralLight, 1.0F);
					}
					else
					{
						this.mNeutralLightPen.Color = this.mNeutralLight;
					}

					if (this.mNeutralLightBrush == null)
					{
						this.mNeutralLightBrush = new SolidBrush(this.mNeutralLight);
					}
					else
					{
						this.mNeutralLightBrush.Color = this.mNeutralLight;
					}
				}
			}

			public Color FrameBackground
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlLightLight : this.mFrameBackground; }
				set
				{
					this.mFrameBackground = value;
					if (this.mFrameBackgroundPen == null)
					{
						this.mFrameBackgroundPen = new Pen(this.mFrameBackground, 1.0F);
					}
					else
					{
						this.mFrameBackgroundPen.Color = this.mFrameBackground;
					}

					if (this.mFrameBackgroundBrush == null)
					{
						this.mFrameBackgroundBrush = new SolidBrush(this.mFrameBackground);
					}
					else
					{
						this.mFrameBackgroundBrush.Color = this.mFrameBackground;
					}
				}
			}

			public Color PanelBackground
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlLight : this.mPanelBackground; }
				set
				{
					this.mPanelBackground = value;
					if (this.mPanelBackgroundPen == null)
					{
						this.mPanelBackgroundPen = new Pen(this.mPanelBackground, 1.0F);
					}
					else
					{
						this.mPanelBackgroundPen.Color = this.mPanelBackground;
					}

					if (this.mPanelBackgroundBrush == null)
					{
						this.mPanelBackgroundBrush = new SolidBrush(this.mPanelBackground);
					}
					else
					{
						this.mPanelBackgroundBrush.Color = this.mPanelBackground;
					}
				}
			}

			public Color DocumentBackground
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlLight : this.mDocumentBackground; }
				set
				{
					this.mDocumentBackground = value;
					if (this.mDocumentBackgroundPen == null)
					{
						this.mDocumentBackgroundPen = new Pen(this.mDocumentBackground, 1.0F);
					}
					else
					{
						this.mDocumentBackgroundPen.Color = this.mDocumentBackground;
					}

					if (this.mDocumentBackgroundBrush == null)
					{
						this.mDocumentBackgroundBrush = new SolidBrush(this.mDocumentBackground);
					}
					else
					{
						this.mDocumentBackgroundBrush.Color = this.mDocumentBackground;
					}
				}
			}

			public Color GradientBegin
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlLight : this.mGradientBegin; }
				set
				{
					this.mGradientBegin = value;
					if (this.mGradientBeginPen == null)
					{
						this.mGradientBeginPen = new Pen(this.mGradientBegin, 1.0F);
					}
					else
					{
						this.mGradientBeginPen.Color = this.mGradientBegin;
					}

					if (this.mGradientBeginBrush == null)
					{
						this.mGradientBeginBrush = new SolidBrush(this.mGradientBegin);
					}
					else
					{
						this.mGradientBeginBrush.Color = this.mGradientBegin;
					}
				}
			}

			public Color GradientEnd
			{
				// Under HIGH_CONTRAST, ProcessOnRenderButtonBackground's pressed fill runs from
				// SystemColors.ControlDarkDark (this getter) at the top to
				// SystemColors.ControlLight (GradientBegin) at the bottom.
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlDarkDark : this.mGradientEnd; }
				set
				{
					this.mGradientEnd = value;
					if (this.mGradientEndPen == null)
					{
						this.mGradientEndPen = new Pen(this.mGradientEnd, 1.0F);
					}
					else
					{
						this.mGradientEndPen.Color = this.mGradientEnd;
					}

					if (this.mGradientEndBrush == null)
					{
						this.mGradientEndBrush = new SolidBrush(this.mGradientEnd);
					}
					else
					{
						this.mGradientEndBrush.Color = this.mGradientEnd;
					}
				}
			}

			public Color Slider
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.Control : this.mSlider; }
				set
				{
					this.mSlider = value;
					if (this.mSliderPen == null)
					{
						this.mSliderPen = new Pen(this.mSlider, 1.0F);
					}
					else
					{
						this.mSliderPen.Color = this.mSlider;
					}

					if (this.mSliderBrush == null)
					{
						this.mSliderBrush = new SolidBrush(this.mSlider);
					}
					else
					{
						this.mSliderBrush.Color = this.mSlider;
					}
				}
			}

			public Color Selection
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_LIGHTBLUE : this.mSelection; }
				set
				{
					this.mSelection = value;
					if (this.mSelectionPen == null)
					{
						this.mSelectionPen = new Pen(this.mSelection, 1.0F);
					}
					else
					{
						this.mSelectionPen.Color = this.mSelection;
					}

					if (this.mSelectionBrush == null)
					{
						this.mSelectionBrush = new SolidBrush(this.mSelection);
					}
					else
					{
						this.mSelectionBrush.Color = this.mSelection;
					}
				}
			}

			public Color SelectionHighlight
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_LIGHTBLUE : this.mSelectionHighlight; }
				set
				{
					this.mSelectionHighlight = value;
					if (this.mSelectionHighlightPen == null)
					{
						this.mSelectionHighlightPen = new Pen(this.mSelectionHighlight, 1.0F);
					}
					else
					{
						this.mSelectionHighlightPen.Color = this.mSelectionHighlight;
					}

					if (this.mSelectionHighlightBrush == null)
					{
						this.mSelectionHighlightBrush = new SolidBrush(this.mSelectionHighlight);
					}
					else
					{
						this.mSelectionHighlightBrush.Color = this.mSelectionHighlight;
					}
				}
			}

			public Color SelectionAlternate
			{
				get { return ColorUtil.HIGH_CONTRAST ? ColorUtil.BB_ORANGE : this.mSelectionAlternate; }
				set
				{
					this.mSelectionAlternate = value;
					if (this.mSelectionAlternatePen == null)
					{
						this.mSelectionAlternatePen = new Pen(this.mSelectionAlternate, 1.0F);
					}
					else
					{
						this.mSelectionAlternatePen.Color = this.mSelectionAlternate;
					}

					if (this.mSelectionAlternateBrush == null)
					{
						this.mSelectionAlternateBrush = new SolidBrush(this.mSelectionAlternate);
					}
					else
					{
						this.mSelectionAlternateBrush.Color = this.mSelectionAlternate;
					}
				}
			}

			public Color InactiveBar
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlDark : this.mInactiveBar; }
				set
				{
					this.mInactiveBar = value;
					if (this.mInactiveBarPen == null)
					{
						this.mInactiveBarPen = new Pen(this.mInactiveBar, 1.0F);
					}
					else
					{
						this.mInactiveBarPen.Color = this.mInactiveBar;
					}

					if (this.mInactiveBarBrush == null)
					{
						this.mInactiveBarBrush = new SolidBrush(this.mInactiveBar);
					}
					else
					{
						this.mInactiveBarBrush.Color = this.mInactiveBar;
					}
				}
			}

			public Color InactiveTab
			{
				get { return ColorUtil.HIGH_CONTRAST ? SystemColors.ControlDark : this.mInactiveTab; }
				set
				{
					this.mInactiveTab = value;
					if (this.mInactiveTabPen == null)
					{
						this.mInactiveTabPen = new Pen(this.mInactiveTab, 1.0F);
					}
					else
					{
						this.mInactiveTabPen.Color = this.mInactiveTab;
					}

					if (this.mInactiveTabBrush == null)
					{
						this.mInactiveTabBrush = new SolidBrush(this.mInactiveTab);
					}
					else
					{
						this.mInactiveTabBrush.Color = this.mInactiveTab;
					}
				}
			}

			/// <summary>
			/// These return the shared cached objects. Disposing one would leave the table handing
			/// out, and later recoloring, a disposed pen or brush.
			/// </summary>
			public Pen PenForeColor { get { return this.mForeColorPen; } }
			public Pen PenControl { get { return this.mControlPen; } }
			public Pen PenControlLightLight { get { return this.mControlLightLightPen; } }
			public Pen PenControlLight { get { return this.mControlLightPen; } }
			public Pen PenControlDark { get { return this.mControlDarkPen; } }
			public Pen PenControlDarkDark { get { return this.mControlDarkDarkPen; } }
			public Pen PenControlDarkDarkDark { get { return this.mControlDarkDarkDarkPen; } }
			public Pen PenControlHighlightDark { get { return this.mControlHighlightDarkPen; } }
			public Pen PenControlHighlight { get { return this.mControlHighlightPen; } }
			public Pen PenControlStickySelected { get { return this.mControlStickySelectedPen; } }

			public Pen PenToolbarHighlight { get { return this.mToolbarHighlightPen; } }
			public Pen PenToolbarStickyHighlight { get { return this.mToolbarStickyHighlightPen; } }
			public Pen PenGray { get { return this.mGrayPen; } }
			public Pen PenGrayLight { get { return this.mGrayLightPen; } }
			public Pen PenGrayLightLight { get { return this.mGrayLightLightPen; } }

			public Pen PenNeutral { get { return this.mNeutralPen; } }
			public Pen PenNeutralLight { get { return this.mNeutralLightPen; } }
			public Pen PenFrameBackground { get { return this.mFrameBackgroundPen; } }
			public Pen PenPanelBackground { get { return this.mPanelBackgroundPen; } }
			public Pen PenDocumentBackground { get { return this.mDocumentBackgroundPen; } }

			public Pen PenGradientBegin { get { return this.mGradientBeginPen; } }
			public Pen PenGradientEnd { get { return this.mGradientEndPen; } }
			public Pen PenSlider { get { return this.mSliderPen; } }

			public Pen PenSelection { get { return this.mSelectionPen; } }
			public Pen PenSelectionHighlight { get { return this.mSelectionHighlightPen; } }
			public Pen PenSelectionAlternate { get { return this.mSelectionAlternatePen; } }

			public Pen PenInactiveBar { get { return this.mInactiveBarPen; } }
			public Pen PenInactiveTab { get { return this.mInactiveTabPen; } }


			

			public Brush BrushForeColor { get { return this.mForeColorBrush; } }
			public Brush BrushControl { get { return this.mControlBrush; } }
			public Brush BrushControlLightLight { get { return this.mControlLightLightBrush; } }
			public Brush BrushControlLight { get { return this.mControlLightBrush; } }
			public Brush BrushControlDark { get { return this.mControlDarkBrush; } }
			public Brush BrushControlDarkDark { get { return this.mControlDarkDarkBrush; } }
			public Brush BrushControlDarkDarkDark { get { return this.mControlDarkDarkDarkBrush; } }
			public Brush BrushControlHighlightDark { get { return this.mControlHighlightDarkBrush; } }
			public Brush BrushControlHighlight { get { return this.mControlHighlightBrush; } }
			public Brush BrushControlStickySelected { get { return this.mControlStickySelectedBrush; } }

			public Brush BrushToolbarHighlight { get { return this.mToolbarHighlightBrush; } }
			public Brush BrushToolbarStickyHighlight { get { return this.mToolbarStickyHighlightBrush; } }

			public Brush BrushGray { get { return this.mGrayBrush; } }
			public Brush BrushGrayLight { get { return this.mGrayLightBrush; } }
			public Brush BrushGrayLightLight { get { return this.mGrayLightLightBrush; } }

			public Brush BrushNeutral { get { return this.mNeutralBrush; } }
			public Brush BrushNeutralLight { get { return this.mNeutralLightBrush; } }
			public Brush BrushFrameBackground { get { return this.mFrameBackgroundBrush; } }
			public Brush BrushPanelBackground { get { return this.mPanelBackgroundBrush; } }
			public Brush BrushDocumentBackground { get { return this.mDocumentBackgroundBrush; } }
			
			public Brush BrushGradientBegin { get { return this.mGradientBeginBrush; } }
			public Brush BrushGradientEnd { get { return this.mGradientEndBrush; } }
			public Brush BrushSlider { get { return this.mSliderBrush; } }
			
			public Brush BrushSelection { get { return this.mSelectionBrush; } }
			public Brush BrushSelectionHighlight { get { return this.mSelectionHighlightBrush; } }
			public Brush BrushSelectionAlternate { get { return this.mSelectionAlternateBrush; } }

			public Brush BrushInactiveBar { get { return this.mInactiveBarBrush; } }
			public Brush BrushInactiveTab { get { return this.mInactiveTabBrush; } }

			#region ProfessionalColorTable Overrides
			/// <summary>
			/// Each override below returns the themed color only when HIGH_CONTRAST is off and this
			/// table's own ClassicMode is off; otherwise it defers to ProfessionalColorTable.
			/// Begin, Middle and End of a gradient map to the same color, so the base renderer
			/// paints checked and pressed buttons flat in ToolbarHighlight, 0xF77B14 at every
			/// factor.
			/// </summary>
			public override Color ButtonCheckedGradientBegin
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.ButtonCheckedGradientBegin;
					}
				}
			}

			public override Color ButtonCheckedGradientEnd
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.ButtonCheckedGradientEnd;
					}
				}
			}

			public override Color ButtonCheckedGradientMiddle
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.ButtonCheckedGradientMiddle;
					}
				}
			}

			/// <summary>
			/// The highlight and border slots for checked, pressed and selected buttons all use
			/// ControlDarkDark, 0x2A2A2A at factor 0.
			/// </summary>
			public override Color ButtonCheckedHighlight
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonCheckedHighlight;
					}
				}
			}

			public override Color ButtonCheckedHighlightBorder
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonCheckedHighlightBorder;
					}
				}
			}

			public override Color ButtonPressedBorder
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonPressedBorder;
					}
				}
			}

			public override Color ButtonPressedGradientBegin
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.ButtonPressedGradientBegin;
					}
				}
			}

			public override Color ButtonPressedGradientEnd
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.ButtonPressedGradientEnd;
					}
				}
			}

			public override Color ButtonPressedGradientMiddle
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.ButtonPressedGradientMiddle;
					}
				}
			}

			public override Color ButtonPressedHighlight
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonPressedHighlight;
					}
				}
			}

			public override Color ButtonPressedHighlightBorder
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonPressedHighlightBorder;
					}
				}
			}

			public override Color ButtonSelectedBorder
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonSelectedBorder;
					}
				}
			}

			/// <summary>
			/// Hovered buttons are painted flat in the Selection blue.
			/// </summary>
			public override Color ButtonSelectedGradientBegin
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.Selection;
					}
					else
					{
						return base.ButtonSelectedGradientBegin;
					}
				}
			}

			public override Color ButtonSelectedGradientEnd
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.Selection;
					}
					else
					{
						return base.ButtonSelectedGradientEnd;
					}
				}
			}

			public override Color ButtonSelectedGradientMiddle
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.Selection;
					}
					else
					{
						return base.ButtonSelectedGradientMiddle;
					}
				}
			}

			public override Color ButtonSelectedHighlight
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonSelectedHighlight;
					}
				}
			}

			public override Color ButtonSelectedHighlightBorder
			{
				get
				{
					if (!ColorUtil.HIGH_CONTRAST && !this.ClassicMode)
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ButtonSelectedHighlightBorder;
					}
				}
			}
			/// <summary>
			/// Check-mark backgrounds share the toolbar orange used for checked buttons.
			/// </summary>
			public override Color CheckBackground
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.CheckBackground;
					}
				}
			}
			public override Color CheckPressedBackground
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.CheckPressedBackground;
					}
				}
			}
			public override Color CheckSelectedBackground
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ToolbarHighlight;
					}
					else
					{
						return base.CheckSelectedBackground;
					}
				}
			}
			/// <summary>
			/// The grip uses black for its dark tone and NeutralLight for its light tone, the same
			/// pairing as the separator slots.
			/// </summary>
			public override Color GripDark
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return Color.Black;
					}
					else
					{
						return base.GripDark;
					}
				}
			}
			public override Color GripLight
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.NeutralLight;
					}
					else
					{
						return base.GripLight;
					}
				}
			}
			/// <summary>
			/// The image margin gradient runs from ControlLight through Control to ControlDarkDark;
			/// the revealed variant is flat ControlLight.
			/// </summary>
			public override Color ImageMarginGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.ImageMarginGradientBegin;
					}
				}
			}
			public override Color ImageMarginGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlDarkDark;
					}
					else
					{
						return base.ImageMarginGradientEnd;
					}
				}
			}
			public override Color ImageMarginGradientMiddle
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Control;
					}
					else
					{
						return base.ImageMarginGradientMiddle;
					}
				}
			}
			public override Color ImageMarginRevealedGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.ImageMarginRevealedGradientBegin;
					}
				}
			}
			public override Color ImageMarginRevealedGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.ImageMarginRevealedGradientEnd;
					}
				}
			}
			public override Color ImageMarginRevealedGradientMiddle
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.ImageMarginRevealedGradientMiddle;
					}
				}
			}
			/// <summary>
			/// The themed drop-down border is the fixed BB_BLUE10, not a table color, so it ignores
			/// the factor but follows reassignment of BB_BLUE10.
			/// </summary>
			public override Color MenuBorder
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return ColorUtil.BB_BLUE10;
					}
					else
					{
						return base.MenuBorder;
					}
				}
			}
			/// <summary>
			/// The border, selection and pressed slots of menu items use ControlHighlight.
			/// MirilixColorTableToolbar replaces only the gradient slots, keeping this border and
			/// MenuItemSelected.
			/// </summary>
			public override Color MenuItemBorder
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemBorder;
					}
				}
			}
			public override Color MenuItemPressedGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemPressedGradientBegin;
					}
				}
			}
			public override Color MenuItemPressedGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemPressedGradientEnd;
					}
				}
			}
			public override Color MenuItemPressedGradientMiddle
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemPressedGradientMiddle;
					}
				}
			}
			public override Color MenuItemSelected
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemSelected;
					}
				}
			}
			public override Color MenuItemSelectedGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemSelectedGradientBegin;
					}
				}
			}
			public override Color MenuItemSelectedGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlHighlight;
					}
					else
					{
						return base.MenuItemSelectedGradientEnd;
					}
				}
			}
			/// <summary>
			/// Menu strips, status strips and tool strip panels are filled flat with
			/// FrameBackground, 0x202020 at factor 0.
			/// </summary>
			public override Color MenuStripGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.FrameBackground;
					}
					else
					{
						return base.MenuStripGradientBegin;
					}
				}
			}
			public override Color MenuStripGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.FrameBackground;
					}
					else
					{
						return base.MenuStripGradientEnd;
					}
				}
			}
			/// <summary>
			/// Overflow buttons and rafting containers are flat ControlLight.
			/// </summary>
			public override Color OverflowButtonGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.OverflowButtonGradientBegin;
					}
				}
			}
			public override Color OverflowButtonGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.OverflowButtonGradientEnd;
					}
				}
			}
			public override Color OverflowButtonGradientMiddle
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.OverflowButtonGradientMiddle;
					}
				}
			}
			public override Color RaftingContainerGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.RaftingContainerGradientBegin;
					}
				}
			}
			public override Color RaftingContainerGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.RaftingContainerGradientEnd;
					}
				}
			}
			/// <summary>
			/// The separator slots use the same black and NeutralLight pairing as the grip colors.
			/// </summary>
			public override Color SeparatorDark
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return Color.Black;
					}
					else
					{
						return base.SeparatorDark;
					}
				}
			}
			public override Color SeparatorLight
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.NeutralLight;
					}
					else
					{
						return base.SeparatorLight;
					}
				}
			}
			public override Color StatusStripGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.FrameBackground;
					}
					else
					{
						return base.StatusStripGradientBegin;
					}
				}
			}
			public override Color StatusStripGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.FrameBackground;
					}
					else
					{
						return base.StatusStripGradientEnd;
					}
				}
			}
			/// <summary>
			/// Transparent, so ordinary strips show no border color in themed mode;
			/// OnRenderToolStripBorder also skips drawing one there.
			/// </summary>
			public override Color ToolStripBorder
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return Color.Transparent;
					}
					else
					{
						return base.ToolStripBorder;
					}
				}
			}
			/// <summary>
			/// Both ends return GradientBegin, so the content panel is flat rather than a gradient.
			/// </summary>
			public override Color ToolStripContentPanelGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.GradientBegin;
					}
					else
					{
						return base.ToolStripContentPanelGradientBegin;
					}
				}
			}
			public override Color ToolStripContentPanelGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.GradientBegin;
					}
					else
					{
						return base.ToolStripContentPanelGradientEnd;
					}
				}
			}
			/// <summary>
			/// Drop-down lists take PanelBackground, 0x202020 at factor 0.
			/// </summary>
			public override Color ToolStripDropDownBackground
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.PanelBackground;
					}
					else
					{
						return base.ToolStripDropDownBackground;
					}
				}
			}
			/// <summary>
			/// Tool strips keep a real three-stop gradient of ControlLight, Control and
			/// ControlDark: 0x444444, 0x3C3C3C and 0x333333 at factor 0.
			/// </summary>
			public override Color ToolStripGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlLight;
					}
					else
					{
						return base.ToolStripGradientBegin;
					}
				}
			}
			public override Color ToolStripGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.ControlDark;
					}
					else
					{
						return base.ToolStripGradientEnd;
					}
				}
			}
			public override Color ToolStripGradientMiddle
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Control;
					}
					else
					{
						return base.ToolStripGradientMiddle;
					}
				}
			}
			public override Color ToolStripPanelGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.FrameBackground;
					}
					else
					{
						return base.ToolStripPanelGradientBegin;
					}
				}
			}
			public override Color ToolStripPanelGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.FrameBackground;
					}
					else
					{
						return base.ToolStripPanelGradientEnd;
					}
				}
			}
			#endregion
		}
		#endregion MirilixColorTable

		#region MirilixColorTableToolbar
		/// <summary>
		/// Same as MirilixColorTable except that pressed and selected menu item gradients use
		/// Neutral instead of ControlHighlight. BB_RENDERER_TOOLBAR draws with it.
		/// </summary>
		public class MirilixColorTableToolbar : MirilixColorTable
		{
			#region MirilixColorTableToolbar Overrides
			/// <summary>
			/// Neutral blends from 0xAFB4B9 at factor 0 to white at factor 1, so items in these
			/// drop-downs are highlighted in a neutral tone instead of ControlHighlight blue.
			/// </summary>
			public override Color MenuItemPressedGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Neutral;
					}
					else
					{
						return base.MenuItemPressedGradientBegin;
					}
				}
			}
			public override Color MenuItemPressedGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Neutral;
					}
					else
					{
						return base.MenuItemPressedGradientEnd;
					}
				}
			}
			public override Color MenuItemPressedGradientMiddle
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Neutral;
					}
					else
					{
						return base.MenuItemPressedGradientMiddle;
					}
				}
			}
			public override Color MenuItemSelectedGradientBegin
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Neutral;
					}
					else
					{
						return base.MenuItemSelectedGradientBegin;
					}
				}
			}
			public override Color MenuItemSelectedGradientEnd
			{
				get
				{
					if ((!ColorUtil.HIGH_CONTRAST && !this.ClassicMode))
					{
						return this.Neutral;
					}
					else
					{
						return base.MenuItemSelectedGradientEnd;
					}
				}
			}
			#endregion
		}
		#endregion MirilixColorTableToolbar
	}
}
