/*
 * Edits the properties of a redaction annotation in a WinForms panel. RefreshDisplay copies the
 * annotation's colors, overlay text or redaction code, font, size, repeat flag and alignment into
 * the controls, and UpdateAnnotationData copies the controls back onto it. Event handlers keep
 * linked controls consistent (custom text versus code, auto-size versus repeat, the alignment
 * buttons) and then call the inherited UpdateAnnotation. While RefreshDisplay runs, m_bLoading is
 * true, so the guarded handlers return early and the values being loaded are not written straight
 * back. A redaction code is stored as a pair holding the set's position in the sets list and the
 * entry's position in that set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs.Redaction;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.Tabs.PropertyPanels.UserControls;
using Mirilix.Windows.UI.WinForms.Controls;
using AFontItem = DradeZa.Fonts.Cache.FontItem.AFontItem;
using CoreLoc = Mirilix.Core.Localization.Properties;

namespace Mirilix.Windows.Redaction {
	using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
	using Redline = Mirilix.Framework.Redline;

	public class AnnotationRedactPropertyPanel : AnnotationPropertyPanel, IAnnotationPropertyPanel {
		/// <summary>
		/// Controls whether RefreshDisplay refills the sets combo box; buttonEditCodes_Click clears
		/// it after the code editor closes so the sets are reloaded.
		/// </summary>
		private bool m_bRedactionSetsLoaded;

		/// <summary>
		/// Exposes the inherited loading flag, which is true only while RefreshDisplay is running.
		/// </summary>
		public bool IsLoading => m_bLoading;

		public bool PreventFocusStealing => m_bPreventFocusStealing;

		public AnnotationRedactPropertyPanel() {
			InitializeComponent();

			// This must come after InitializeComponent, which sets ShowMessage to null.
			annotationColorButton1.ShowMessage = Redline.Core;

			checkBoxUseOverlayText.Text = CoreLoc.Resources.StrUseOverlayText;
			groupBoxOverlayText.Text = CoreLoc.Resources.StrOverlayText;
			radioButtonCustomText.Text = CoreLoc.Resources.StrCustomTextColon;
			labelEntries.Text = CoreLoc.Resources.StrEntriesColon;
			labelSets.Text = CoreLoc.Resources.StrSetsColon;
			checkBoxRepeatText.Text = CoreLoc.Resources.StrRepeatText;
			checkBoxAutoSizeText.Text = CoreLoc.Resources.StrAutosizeText;
			labelTextColor.Text = CoreLoc.Resources.StrTextColorColon;
			labelFontSize.Text = CoreLoc.Resources.StrFontSizeColon;
			labelFont.Text = CoreLoc.Resources.StrFontColon;
			labelAlignment.Text = CoreLoc.Resources.StrAlignmentColon;
			labelFontStyle.Text = CoreLoc.Resources.StrFontStyleColon;
			bbLabelRedactColor.Text = CoreLoc.Resources.StrRedactColorColon;
			bbLabelColor.Text = CoreLoc.Resources.StrColorColon;
			radioButtonRedactionCode.Text = CoreLoc.Resources.StrRedactionCodeColon;
			buttonEditCodes.Text = CoreLoc.Resources.StrEditEllipses;
			PanelCaption = CoreLoc.Resources.StrRedactProperties;

			this.m_bRedactionSetsLoaded = false;

			// The rotation controls are hidden for this annotation type.
			labelRotation.Visible = numericUpDownRotation.Visible = labelDegrees.Visible = false;

			toolStripButtonFontBold.Text = CoreLoc.Resources.StrBold;
			toolStripButtonFontItalic.Text = CoreLoc.Resources.StrItalic;
			toolStripButtonFontBold.ImageName = "Bold";
			toolStripButtonFontItalic.ImageName = "Italic";

			toolStripButtonAlignLeft.Text = CoreLoc.Resources.StrLeftAlignment;
			toolStripButtonAlignCenter.Text = CoreLoc.Resources.StrCenterAlignment;
			toolStripButtonAlignRight.Text = CoreLoc.Resources.StrRightAlignment;
			toolStripButtonAlignLeft.ImageName = "TextAlignLeft";
			toolStripButtonAlignCenter.ImageName = "TextAlignCenter";
			toolStripButtonAlignRight.ImageName = "TextAlignRight";

			textBoxOverlayText.Enter += new EventHandler(this.textBoxCache_Enter);
			textBoxOverlayText.Leave += new EventHandler(this.textBoxCache_Leave);
			textBoxOverlayText.KeyDown += new KeyEventHandler(this.textBoxCache_KeyDown);

			this.buttonTextColor.SelectedColorChanged += new ColorChangeDelegate(this.OnTextColorSelected);

			this.SetupFontComboBox();
		}

		#region Font stuff

		/// <summary>
		/// Fills the size list from the shared constant and the font list from the application's
		/// display list. The font list is owner-drawn so that each FontFamilyItem paints itself.
		/// </summary>
		private void SetupFontComboBox() {
			comboBoxFontSize.Items.Clear();
			comboBoxFontSize.Items.AddRange(Mirilix.Framework.Constants.SUPPORTED_FONT_SIZES);

			comboBoxFont.Items.Clear();
			comboBoxFont.MaxDropDownItems = 16;
			comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
			comboBoxFont.DrawItem += ComboBoxFontFamily_DrawItem;

			foreach (FontFamilyItem pCurrentFontItem in Revu.Application.AnnotationPropertyManager.FontDisplayList) {
				this.comboBoxFont.Items.Add(pCurrentFontItem);
			}
		}

		private void ComboBoxFontFamily_DrawItem(object sender, DrawItemEventArgs e) {
			// An index of -1 means there is no item to draw, so only the background is filled, in
			// the control color when disabled and the window color otherwise.
			if (e.Index > -1) {
				FontFamilyItem item = comboBoxFont.Items[e.Index] as FontFamilyItem;
				if (item != null)
					item.DrawItem(e);
			} else {
				Brush brush = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
				e.Graphics.FillRectangle(brush, e.Bounds);
			}
		}

		#endregion

		/// <summary>
		/// Loads the active annotation into the controls. The finally block clears m_bLoading even
		/// if a step throws, so the handlers are not left muted. If the active annotation is not an
		/// AnnotationRedact, only RefreshEnabled and the sets list run, and base.RefreshDisplay is
		/// skipped.
		/// </summary>
		public override void RefreshDisplay() {
			m_bLoading = true;

			try {
				RefreshEnabled();

				if (!this.m_bRedactionSetsLoaded) {
					this.comboBoxSets.Items.Clear();
					this.comboBoxSets.Items.AddRange(Revu.Application.RedactionManager.RedactionCodeManager.Sets.ToArray());

					this.m_bRedactionSetsLoaded = false;
				}

				AnnotationRedact ann = ActiveAnnotation as AnnotationRedact;

				if (ann != null) {
					AnnotationColorButton1Refresh();
					bbColorPickerButton1.BackColor = WinExtentions.ToGDIColor(ann.InteriorColor);

					// beenUpdated stays true unless the stored code resolves to an entry whose
					// value equals the overlay text. In that case the sets and entries are reset
					// to the first set below.
					bool beenUpdated = true;
					string overlayText = ann.OverlayText;
					bool useOverlayText = (overlayText != null);
					int[] overlayCode = ann.OverlayCode;
					bool useSetAndEntries = (overlayCode != null);

					// For example, with OverlayCode {1, 3}, GetCode looks up the second set and
					// its fourth entry. If that entry's value still equals OverlayText, the entry
					// is selected and code mode is used. Otherwise the panel falls back to custom
					// text.
					if (overlayCode != null && overlayCode.Length == 2) {
						RedactionCodeSet set;
						RedactionCodeEntry entry;

						if (Revu.Application.RedactionManager.RedactionCodeManager.GetCode(overlayCode[0], overlayCode[1], out set, out entry)) {
							this.comboBoxSets.SelectedItem = set;

							// The entries list is refilled only when it doesn't already hold this
							// entry, which avoids rebuilding it on every refresh.
							if (!this.listBoxEntries.Items.Contains(entry)) {
								this.listBoxEntries.Items.Clear();
								this.listBoxEntries.Items.AddRange(set.Entries.ToArray());
							}

							if (entry.Value == overlayText) {
								this.listBoxEntries.SelectedItem = entry;
								beenUpdated = false;
							} else {
								useSetAndEntries = false;
								this.listBoxEntries.SelectedItem = null;
							}
						} else {
							useSetAndEntries = false;
						}
					}

					//Everything hasn't been updated...
					if (beenUpdated) {
						if (this.comboBoxSets.Items.Count > 0) {
							this.comboBoxSets.SelectedIndex = 0;
							RedactionCodeSet set = this.comboBoxSets.SelectedItem as RedactionCodeSet;

							if (set.Entries.Count > 0) {
								if (!this.listBoxEntries.Items.Contains(set.Entries[0])) {
									this.listBoxEntries.Items.Clear();
									this.listBoxEntries.Items.AddRange(set.Entries.ToArray());
								}
							} else {
								this.listBoxEntries.Items.Clear();
							}
						} else {
							this.listBoxEntries.Items.Clear();
						}
					}

					checkBoxUseOverlayText.Checked = useOverlayText;
					groupBoxOverlayText.Enabled = useOverlayText;

					radioButtonCustomText.Checked = !useSetAndEntries;
					radioButtonRedactionCode.Checked = useSetAndEntries;
					// The code radio button can only be chosen when there is at least one entry to
					// pick.
					radioButtonRedactionCode.Enabled = listBoxEntries.Items.Count > 0;

					textBoxOverlayText.Enabled = !useSetAndEntries;
					labelSets.Enabled = comboBoxSets.Enabled = useSetAndEntries;
					labelEntries.Enabled = listBoxEntries.Enabled = useSetAndEntries;

					buttonEditCodes.Enabled = useOverlayText;

					textBoxOverlayText.Text = overlayText;

					bool repeat = ann.Repeat;
					checkBoxRepeatText.Checked = repeat;
					checkBoxAutoSizeText.Enabled = !repeat;

					float fontSize = ann.FontSize;
					// A font size of 0 means auto-size. Repeated text needs a real size, so the
					// combination is shown as 10 with auto-size off.
					bool isReallyAutoSize = (fontSize == 0f);

					if (isReallyAutoSize && repeat) {
						//we need a default text size here
						fontSize = 10f;
						isReallyAutoSize = false;
					}

					if (isReallyAutoSize) {
						comboBoxFontSize.SelectedItem = null;
						comboBoxFontSize.Enabled = false;
					} else {
						string fontString;

						// Whole sizes show without decimals and others with one decimal place. For
						// example, 12 becomes "12" and 10.5 becomes "10.5".
						if (BBMath.IsZero(fontSize - (float)Math.Round(fontSize))) {
							fontString = fontSize.ToString("0");
						} else {
							fontString = fontSize.ToString("0.0");
						}

						comboBoxFontSize.Text = fontString;
						comboBoxFontSize.Enabled = true;
					}

					checkBoxAutoSizeText.Checked = isReallyAutoSize;

					AFontItem pFont = ann.FontItem;

					// With no font on the annotation, the font cache's Helvetica is shown.
					if (pFont == null) {
						pFont = DradeZa.Dependencies.PDFFactory.Worker.GetFontCache().Helvetica;
					}

					List<AFontItem> fonts = new List<AFontItem>();

					if (pFont != null) {
						fonts.Add(pFont);
					}

					List<FontFamilyItem> families = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(fonts);
					// The top of the font list holds the families of the current font, followed by
					// the PDF separator and then the standard list. The previous top block is
					// removed before the new one is inserted. For example, with items [A, SEP,
					// ...] and families [B], separatorCount is 1, so A is removed and B is
					// inserted, giving [B, SEP, ...]. With no families, the separator is removed
					// as well.
					int separatorCount = this.comboBoxFont.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);

					if (separatorCount < 0) {
						if (families.Count > 0) {
							this.comboBoxFont.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
						}
					} else {
						for (int i = 0; i < separatorCount; i++) {
							this.comboBoxFont.Items.RemoveAt(0);
						}

						if (families.Count == 0) {
							this.comboBoxFont.Items.RemoveAt(0);
						}
					}

					// Inserting at 0 in reverse order keeps the families in their original order.
					for (int i = families.Count - 1; i >= 0; i--) {
						this.comboBoxFont.Items.Insert(0, families[i]);
					}

					FontFamilyItem family = null;

					if (pFont != null) {
						family = Revu.Application.AnnotationPropertyManager.FindFamily(families, pFont);
					}

					bool supportsCustomStyle = false;
					bool supportsBold = false;
					bool supportsItalic = false;

					if (family != null) {
						family.CheckSupportedStyles(out supportsItalic, out supportsBold, out supportsCustomStyle);
					}

					// Bold is offered only when the family supports it and either the font is not
					// italic or the family supports custom styles; italic follows the same rule.
					// When family is null, every supports flag is false and the && short-circuits,
					// so pFont is only read when a family was found for it.
					toolStripButtonFontBold.Enabled = supportsBold && (!pFont.Italic || supportsCustomStyle);
					toolStripButtonFontItalic.Enabled = supportsItalic && (!pFont.Bold || supportsCustomStyle);

					if (!toolStripButtonFontBold.Enabled) {
						toolStripButtonFontBold.Checked = false;
					} else {
						toolStripButtonFontBold.Checked = pFont.Bold;
					}

					if (!toolStripButtonFontItalic.Enabled) {
						toolStripButtonFontItalic.Checked = false;
					} else {
						toolStripButtonFontItalic.Checked = pFont.Italic;
					}

					this.comboBoxFont.SelectedItem = family;

					buttonTextColor.BackColor = WinExtentions.ToGDIColor(ann.TextColor);

					// Other justification values leave the alignment buttons as they were.
					switch (ann.Justification) {
						case HorizontalAlignmentEnum.Left: {
								toolStripButtonAlignLeft.Checked = true;
								toolStripButtonAlignCenter.Checked = false;
								toolStripButtonAlignRight.Checked = false;
								break;
							}
						case HorizontalAlignmentEnum.Center: {
								toolStripButtonAlignLeft.Checked = false;
								toolStripButtonAlignCenter.Checked = true;
								toolStripButtonAlignRight.Checked = false;
								break;
							}
						case HorizontalAlignmentEnum.Right: {
								toolStripButtonAlignLeft.Checked = false;
								toolStripButtonAlignCenter.Checked = false;
								toolStripButtonAlignRight.Checked = true;
								break;
							}
					}


					base.RefreshDisplay();
				}
			} finally {
				m_bLoading = false;
			}
		}

		private void AnnotationColorButton1Refresh() {
			annotationColorButton1.RefreshDisplay();
		}

		/// <summary>
		/// Writes the controls onto the active annotation. With overlay text turned off, only the
		/// text and code are cleared, so the font, size, repeat and alignment settings on the
		/// annotation are left as they were.
		/// </summary>
		protected override void UpdateAnnotationData(Annotation pAnn) {
			AnnotationRedact ann = ActiveAnnotation as AnnotationRedact;
			if (ann != null) {
				annotationColorButton1.UpdateAnnotationData(ann);
				ann.InteriorColor = WinExtentions.ToBBColor(bbColorPickerButton1.BackColor);
				if (checkBoxUseOverlayText.Checked) {
					ann.OverlayText = textBoxOverlayText.Text;

					// The code is saved as the current positions in the sets combo box and the
					// entries list; RefreshDisplay resolves it again through GetCode. If either
					// list has no selection, no code is stored.
					if (radioButtonRedactionCode.Checked) {
						int setIndex = this.comboBoxSets.SelectedIndex;
						int entryIndex = this.listBoxEntries.SelectedIndex;

						if (setIndex >= 0 && entryIndex >= 0) {
							ann.OverlayCode = new int[] { setIndex, entryIndex };
						} else {
							ann.OverlayCode = null;
						}
					} else {
						ann.OverlayCode = null;
					}

					// Auto-size is stored as a size of 0, and empty size text is stored as 10.
					if (checkBoxAutoSizeText.Checked) {
						ann.FontSize = 0f;
					} else {
						string fontSizeString = comboBoxFontSize.Text;

						if (fontSizeString != null && fontSizeString.Length > 0) {
							ann.FontSize = float.Parse(fontSizeString);
						} else {
							ann.FontSize = 10f;
						}
					}

					ann.Repeat = checkBoxRepeatText.Checked;

					FontFamilyItem family = comboBoxFont.SelectedItem as FontFamilyItem;

					if (family != null) {
						AFontItem font = family.Lookup(toolStripButtonFontItalic.Checked, toolStripButtonFontBold.Checked);
						ann.FontItem = font;
					} else {
						ann.FontItem = null;
					}

					ann.TextColor = WinExtentions.ToBBColor(buttonTextColor.BackColor);

					// If neither Left nor Center is checked, the alignment is Right.
					HorizontalAlignmentEnum alignment = HorizontalAlignmentEnum.Left;

					if (toolStripButtonAlignLeft.Checked) {
						alignment = HorizontalAlignmentEnum.Left;
					} else if (toolStripButtonAlignCenter.Checked) {
						alignment = HorizontalAlignmentEnum.Center;
					} else {
						alignment = HorizontalAlignmentEnum.Right;
					}

					ann.Justification = alignment;
				} else {
					ann.OverlayText = null;
					ann.OverlayCode = null;
				}

				base.UpdateAnnotationData(pAnn);
			}
		}
		private void checkBoxUseOverlayText_CheckedChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			UpdateAnnotation();
		}

		/// <summary>
		/// The two radio buttons set each other. The m_bLoading guard and the Checked values
		/// already agreeing stop the exchange after one round.
		/// </summary>
		private void radioButtonCustomText_CheckedChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			radioButtonRedactionCode.Checked = !radioButtonCustomText.Checked;
			textBoxOverlayText.Enabled = radioButtonCustomText.Checked;
		}

		/// <summary>
		/// Switching to code mode selects the entry that matches the current text, or else the
		/// first entry. With no entries, the panel goes back to custom text.
		/// </summary>
		private void radioButtonRedactionCode_CheckedChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			radioButtonCustomText.Checked = !radioButtonRedactionCode.Checked;

			bool enabled = radioButtonRedactionCode.Checked;
			labelSets.Enabled = comboBoxSets.Enabled = enabled;
			labelEntries.Enabled = listBoxEntries.Enabled = enabled;
			buttonEditCodes.Enabled = enabled;

			if (enabled) {
				if (this.listBoxEntries.Items.Count > 0) {
					foreach (RedactionCodeEntry entry in this.listBoxEntries.Items) {
						if (entry.Value == this.textBoxOverlayText.Text) {
							this.listBoxEntries.SelectedItem = entry;
							return;
						}
					}

					this.listBoxEntries.SelectedIndex = 0;

				} else {
					this.radioButtonCustomText.Checked = true;
					return;
				}
			} else {
				this.listBoxEntries.SelectedItem = null;
			}
		}

		/// <summary>
		/// Refills the entries from the chosen set and selects its first entry. That selection
		/// fires listBoxEntries_SelectedIndexChanged, which copies the value into the text box and
		/// updates the annotation. An empty set forces custom text.
		/// </summary>
		private void comboBoxSets_SelectedIndexChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			RedactionCodeSet set = this.comboBoxSets.SelectedItem as RedactionCodeSet;

			this.listBoxEntries.Items.Clear();
			this.listBoxEntries.Items.AddRange(set.Entries.ToArray());

			if (set.Entries.Count > 0) {
				this.listBoxEntries.SelectedItem = set.Entries[0];
			} else {
				this.radioButtonCustomText.Checked = true;
				return;
			}
		}

		/// <summary>
		/// The entry's value becomes the overlay text, so UpdateAnnotationData stores both the text
		/// and the code.
		/// </summary>
		private void listBoxEntries_SelectedIndexChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			RedactionCodeEntry entry = this.listBoxEntries.SelectedItem as RedactionCodeEntry;

			if (entry != null) {
				this.textBoxOverlayText.Text = entry.Value;
			}

			UpdateAnnotation();
		}

		/// <summary>
		/// Auto-size and repeat exclude each other, matching the size rule in RefreshDisplay:
		/// checking one clears and disables the other.
		/// </summary>
		private void checkBoxAutoSizeText_CheckedChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			if (checkBoxAutoSizeText.Checked) {
				checkBoxRepeatText.Checked = false;
				checkBoxRepeatText.Enabled = false;
			} else {
				checkBoxRepeatText.Enabled = true;
			}

			UpdateAnnotation();
		}

		private void checkBoxRepeatText_CheckedChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			if (checkBoxRepeatText.Checked) {
				checkBoxAutoSizeText.Checked = false;
				checkBoxAutoSizeText.Enabled = false;
			} else {
				checkBoxAutoSizeText.Enabled = true;
			}

			UpdateAnnotation();
		}

		private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			FontFamilyItem family = this.comboBoxFont.SelectedItem as FontFamilyItem;

			// A separator cannot be a font, so the selection moves to the next item. That change
			// fires this handler again with a real family.
			if (family == FontFamilyItem.SEPARATOR_ITEM_STANDARD || family == FontFamilyItem.SEPARATOR_ITEM_PDF) {
				this.comboBoxFont.SelectedIndex += 1;
				return;
			}

			this.UpdateAnnotation();
		}

		private void comboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e) {
			if (m_bLoading)
				return;

			UpdateAnnotation();
		}

		private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e) {
			Revu.Application.ProcessComboBoxNumberEntryKeyPress(this.comboBoxFontSize.Text, e);
		}

		/// <summary>
		/// On Return, a size that parses is clamped: below 1 becomes 8, and above 144 becomes 144.
		/// For example, 0.5 is shown as 8 and 200 as 144. The annotation is updated even if the
		/// text doesn't parse.
		/// </summary>
		private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e) {
			Keys keys = e.KeyCode;

			switch (keys) {
				case Keys.Return: {
						float p;

						if (float.TryParse(this.comboBoxFontSize.Text, out p)) {
							if (p < 1f) {
								p = 8f;
							}

							if (p > 144f) {
								p = 144f;
							}
							this.comboBoxFontSize.Text = p.ToString();
						}

						this.UpdateAnnotation();
						break;
					}
			}
		}

		private void OnTextColorSelected(Color pColor) {
			UpdateAnnotation();
		}

		/// <summary>
		/// Clicking an alignment button that is already checked does nothing, so exactly one stays
		/// checked once any is chosen.
		/// </summary>
		private void toolStripButtonAlignLeft_Click(object sender, EventArgs e) {
			if (!toolStripButtonAlignLeft.Checked) {
				toolStripButtonAlignLeft.Checked = true;
				toolStripButtonAlignCenter.Checked = false;
				toolStripButtonAlignRight.Checked = false;
				UpdateAnnotation();
			}
		}

		private void toolStripButtonAlignCenter_Click(object sender, EventArgs e) {
			if (!toolStripButtonAlignCenter.Checked) {
				toolStripButtonAlignLeft.Checked = false;
				toolStripButtonAlignCenter.Checked = true;
				toolStripButtonAlignRight.Checked = false;
				UpdateAnnotation();
			}

		}

		private void toolStripButtonAlignRight_Click(object sender, EventArgs e) {
			if (!toolStripButtonAlignRight.Checked) {
				toolStripButtonAlignLeft.Checked = false;
				toolStripButtonAlignCenter.Checked = false;
				toolStripButtonAlignRight.Checked = true;
				UpdateAnnotation();
			}

		}

		/// <summary>
		/// After the modal code editor closes, the sets flag is cleared and the panel refreshed so
		/// that edited sets and entries appear.
		/// </summary>
		private void buttonEditCodes_Click(object sender, EventArgs e) {
			DialogRedactionCodeEditor dlg = new DialogRedactionCodeEditor(Revu.Application.RedactionManager.RedactionCodeManager);
			dlg.ShowDialog(Redline.Core.ParentWindow);
			dlg.Dispose();

			this.m_bRedactionSetsLoaded = false;
			this.RefreshDisplay();
		}

		/// <summary>
		/// Bold and italic toggle independently; UpdateAnnotationData asks the selected family for
		/// the matching face.
		/// </summary>
		private void toolStripButtonFontBold_Click(object sender, EventArgs e) {
			toolStripButtonFontBold.Checked = !toolStripButtonFontBold.Checked;
			UpdateAnnotation();
		}

		private void toolStripButtonFontItalic_Click(object sender, EventArgs e) {
			toolStripButtonFontItalic.Checked = !toolStripButtonFontItalic.Checked;
			UpdateAnnotation();
		}

		#region Overrides
		/// <summary>
		/// Once the layout is known, the text box is placed just right of the custom-text radio
		/// button, including both margins, and stretched to the right edge of the edit-codes
		/// button.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			textBoxOverlayText.Left = radioButtonCustomText.Right + radioButtonCustomText.Margin.Right + textBoxOverlayText.Margin.Left;
			textBoxOverlayText.Width = buttonEditCodes.Right - textBoxOverlayText.Left;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion


		private IContainer components = null;

		#region Designer
		/// <summary>
		/// Builds the layout. The outer table has the color, redact color, overlay checkbox and
		/// overlay group box in rows 0 to 3. Inside the group box, row 0 holds the custom text, row
		/// 1 the code radio button and edit button, row 2 the sets, and rows 3 to 4 the entries.
		/// Row 5 holds auto-size and repeat, and rows 6 to 10 hold font, size, text color,
		/// alignment and style.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationRedactPropertyPanel));
			this.checkBoxUseOverlayText = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
			this.groupBoxOverlayText = new Mirilix.Windows.UI.WinForms.Controls.BBGroupBox();
			this.bbTableLayoutOverlayText = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
			this.panelStyleHolder = new Mirilix.Windows.UI.WinForms.Controls.BBPanel();
			this.toolStripFontStyle = new Mirilix.Windows.UI.WinForms.Controls.NorraReltrip();
			this.toolStripButtonFontBold = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Mirilix.Core.Localization.Properties.Resources.StrBold, "", "");
			this.toolStripButtonFontItalic = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Mirilix.Core.Localization.Properties.Resources.StrItalic, "", "");
			this.labelFontStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.panelAlignment = new Mirilix.Windows.UI.WinForms.Controls.BBPanel();
			this.toolStripTextAlign = new Mirilix.Windows.UI.WinForms.Controls.NorraReltrip();
			this.toolStripButtonAlignLeft = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Mirilix.Core.Localization.Properties.Resources.StrLeftAlignment, "", "");
			this.toolStripButtonAlignCenter = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Mirilix.Core.Localization.Properties.Resources.StrCenterAlignment, "", "");
			this.toolStripButtonAlignRight = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Mirilix.Core.Localization.Properties.Resources.StrRightAlignment, "", "");
			this.labelAlignment = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.buttonTextColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
			this.labelTextColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.comboBoxFontSize = new Mirilix.Windows.UI.WinForms.Controls.BBDropDownEditable();
			this.labelFontSize = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.comboBoxFont = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
			this.labelFont = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.labelEntries = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.labelSets = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.comboBoxSets = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
			this.listBoxEntries = new Mirilix.Windows.UI.WinForms.Controls.BBListBox();
			this.bbTableLayoutCustomText = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
			this.textBoxOverlayText = new Mirilix.Windows.UI.WinForms.Controls.BBTextBox();
			this.radioButtonCustomText = new Mirilix.Windows.UI.WinForms.Controls.BBRadioButton();
			this.bbTableLayout4 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
			this.checkBoxRepeatText = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
			this.checkBoxAutoSizeText = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
			this.bbPanelRedactionCode = new Mirilix.Windows.UI.WinForms.Controls.BBPanel();
			this.radioButtonRedactionCode = new Mirilix.Windows.UI.WinForms.Controls.BBRadioButton();
			this.buttonEditCodes = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
			this.bbTableLayout1 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
			this.bbLabelRedactColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.bbLabelColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
			this.annotationColorButton1 = new Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationColorButton();
			this.bbColorPickerButton1 = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
			this.panelMain.SuspendLayout();
			this.collapsePanelAppearance.SuspendLayout();
			this.collapsePanelOptions.SuspendLayout();
			this.groupBoxOverlayText.SuspendLayout();
			this.bbTableLayoutOverlayText.SuspendLayout();
			this.panelStyleHolder.SuspendLayout();
			this.toolStripFontStyle.SuspendLayout();
			this.panelAlignment.SuspendLayout();
			this.toolStripTextAlign.SuspendLayout();
			this.bbTableLayoutCustomText.SuspendLayout();
			this.bbTableLayout4.SuspendLayout();
			this.bbPanelRedactionCode.SuspendLayout();
			this.bbTableLayout1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			// 
			// collapsePanelGeneral
			// 
			resources.ApplyResources(this.collapsePanelGeneral, "collapsePanelGeneral");
			// 
			// collapsePanelAppearance
			// 
			this.collapsePanelAppearance.Controls.Add(this.bbTableLayout1);
			resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
			// 
			// collapsePanelOptions
			// 
			resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
			// 
			// collapsePanelLayout
			// 
			resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
			// 
			// checkBoxUseOverlayText
			// 
			this.bbTableLayout1.SetColumnSpan(this.checkBoxUseOverlayText, 2);
			this.checkBoxUseOverlayText.Command = null;
			this.checkBoxUseOverlayText.CommandParameter = null;
			resources.ApplyResources(this.checkBoxUseOverlayText, "checkBoxUseOverlayText");
			this.checkBoxUseOverlayText.Name = "checkBoxUseOverlayText";
			this.checkBoxUseOverlayText.UseVisualStyleBackColor = false;
			this.checkBoxUseOverlayText.AutoSize = true;
			this.checkBoxUseOverlayText.CheckedChanged += new System.EventHandler(this.checkBoxUseOverlayText_CheckedChanged);
			// 
			// groupBoxOverlayText
			// 
			this.groupBoxOverlayText.AutoElipsis = true;
			this.bbTableLayout1.SetColumnSpan(this.groupBoxOverlayText, 2);
			this.groupBoxOverlayText.Controls.Add(this.bbTableLayoutOverlayText);
			resources.ApplyResources(this.groupBoxOverlayText, "groupBoxOverlayText");
			this.groupBoxOverlayText.Name = "groupBoxOverlayText";
			this.groupBoxOverlayText.TabStop = false;
			// 
			// bbTableLayoutOverlayText
			// 
			resources.ApplyResources(this.bbTableLayoutOverlayText, "bbTableLayoutOverlayText");
			this.bbTableLayoutOverlayText.Controls.Add(this.panelStyleHolder, 1, 10);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelFontStyle, 0, 10);
			this.bbTableLayoutOverlayText.Controls.Add(this.panelAlignment, 1, 9);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelAlignment, 0, 9);
			this.bbTableLayoutOverlayText.Controls.Add(this.buttonTextColor, 1, 8);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelTextColor, 0, 8);
			this.bbTableLayoutOverlayText.Controls.Add(this.comboBoxFontSize, 1, 7);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelFontSize, 0, 7);
			this.bbTableLayoutOverlayText.Controls.Add(this.comboBoxFont, 1, 6);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelFont, 0, 6);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelEntries, 0, 3);
			this.bbTableLayoutOverlayText.Controls.Add(this.labelSets, 0, 2);
			this.bbTableLayoutOverlayText.Controls.Add(this.comboBoxSets, 1, 2);
			this.bbTableLayoutOverlayText.Controls.Add(this.listBoxEntries, 1, 3);
			this.bbTableLayoutOverlayText.Controls.Add(this.bbTableLayoutCustomText, 0, 0);
			this.bbTableLayoutOverlayText.Controls.Add(this.bbTableLayout4, 0, 5);
			this.bbTableLayoutOverlayText.Controls.Add(this.bbPanelRedactionCode, 0, 1);
			this.bbTableLayoutOverlayText.Name = "bbTableLayoutOverlayText";
			// 
			// panelStyleHolder
			// 
			this.bbTableLayoutOverlayText.SetColumnSpan(this.panelStyleHolder, 3);
			this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
			resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
			this.panelStyleHolder.Name = "panelStyleHolder";
			// 
			// toolStripFontStyle
			// 
			resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
			this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripFontStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic});
			this.toolStripFontStyle.Name = "toolStripFontStyle";
			// 
			// toolStripButtonFontBold
			// 
			this.toolStripButtonFontBold.Command = null;
			this.toolStripButtonFontBold.CommandParameter = null;
			this.toolStripButtonFontBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
			this.toolStripButtonFontBold.ImageName = null;
			this.toolStripButtonFontBold.Margin = new System.Windows.Forms.Padding(0);
			this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
			this.toolStripButtonFontBold.Padding = new System.Windows.Forms.Padding(6);
			this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
			// 
			// toolStripButtonFontItalic
			// 
			this.toolStripButtonFontItalic.Command = null;
			this.toolStripButtonFontItalic.CommandParameter = null;
			this.toolStripButtonFontItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
			this.toolStripButtonFontItalic.ImageName = null;
			this.toolStripButtonFontItalic.Margin = new System.Windows.Forms.Padding(0);
			this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
			this.toolStripButtonFontItalic.Padding = new System.Windows.Forms.Padding(6);
			this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
			// 
			// labelFontStyle
			// 
			resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
			this.labelFontStyle.Name = "labelFontStyle";
			// 
			// panelAlignment
			// 
			this.bbTableLayoutOverlayText.SetColumnSpan(this.panelAlignment, 3);
			this.panelAlignment.Controls.Add(this.toolStripTextAlign);
			resources.ApplyResources(this.panelAlignment, "panelAlignment");
			this.panelAlignment.Name = "panelAlignment";
			// 
			// toolStripTextAlign
			// 
			resources.ApplyResources(this.toolStripTextAlign, "toolStripTextAlign");
			this.toolStripTextAlign.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripTextAlign.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStripTextAlign.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAlignLeft,
            this.toolStripButtonAlignCenter,
            this.toolStripButtonAlignRight});
			this.toolStripTextAlign.Name = "toolStripTextAlign";
			// 
			// toolStripButtonAlignLeft
			// 
			this.toolStripButtonAlignLeft.Command = null;
			this.toolStripButtonAlignLeft.CommandParameter = null;
			this.toolStripButtonAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAlignLeft, "toolStripButtonAlignLeft");
			this.toolStripButtonAlignLeft.ImageName = null;
			this.toolStripButtonAlignLeft.Margin = new System.Windows.Forms.Padding(0);
			this.toolStripButtonAlignLeft.Name = "toolStripButtonAlignLeft";
			this.toolStripButtonAlignLeft.Padding = new System.Windows.Forms.Padding(6);
			this.toolStripButtonAlignLeft.Click += new System.EventHandler(this.toolStripButtonAlignLeft_Click);
			// 
			// toolStripButtonAlignCenter
			// 
			this.toolStripButtonAlignCenter.Command = null;
			this.toolStripButtonAlignCenter.CommandParameter = null;
			this.toolStripButtonAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAlignCenter, "toolStripButtonAlignCenter");
			this.toolStripButtonAlignCenter.ImageName = null;
			this.toolStripButtonAlignCenter.Margin = new System.Windows.Forms.Padding(0);
			this.toolStripButtonAlignCenter.Name = "toolStripButtonAlignCenter";
			this.toolStripButtonAlignCenter.Padding = new System.Windows.Forms.Padding(6);
			this.toolStripButtonAlignCenter.Click += new System.EventHandler(this.toolStripButtonAlignCenter_Click);
			// 
			// toolStripButtonAlignRight
			// 
			this.toolStripButtonAlignRight.Command = null;
			this.toolStripButtonAlignRight.CommandParameter = null;
			this.toolStripButtonAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAlignRight, "toolStripButtonAlignRight");
			this.toolStripButtonAlignRight.ImageName = null;
			this.toolStripButtonAlignRight.Margin = new System.Windows.Forms.Padding(0);
			this.toolStripButtonAlignRight.Name = "toolStripButtonAlignRight";
			this.toolStripButtonAlignRight.Padding = new System.Windows.Forms.Padding(6);
			this.toolStripButtonAlignRight.Click += new System.EventHandler(this.toolStripButtonAlignRight_Click);
			// 
			// labelAlignment
			// 
			resources.ApplyResources(this.labelAlignment, "labelAlignment");
			this.labelAlignment.Name = "labelAlignment";
			// 
			// buttonTextColor
			// 
			resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
			this.buttonTextColor.Name = "buttonTextColor";
			// 
			// labelTextColor
			// 
			resources.ApplyResources(this.labelTextColor, "labelTextColor");
			this.labelTextColor.Name = "labelTextColor";
			// 
			// comboBoxFontSize
			// 
			resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
			this.bbTableLayoutOverlayText.SetColumnSpan(this.comboBoxFontSize, 3);
			this.comboBoxFontSize.Command = null;
			this.comboBoxFontSize.CommandParameter = null;
			this.comboBoxFontSize.FormattingEnabled = true;
			this.comboBoxFontSize.Name = "comboBoxFontSize";
			this.comboBoxFontSize.SelectionStart = 0;
			this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFontSize_SelectedIndexChanged);
			this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
			this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxFontSize_KeyUp);
			// 
			// labelFontSize
			// 
			resources.ApplyResources(this.labelFontSize, "labelFontSize");
			this.labelFontSize.Name = "labelFontSize";
			// 
			// comboBoxFont
			// 
			resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
			this.bbTableLayoutOverlayText.SetColumnSpan(this.comboBoxFont, 3);
			this.comboBoxFont.Command = null;
			this.comboBoxFont.CommandParameter = null;
			this.comboBoxFont.FormattingEnabled = true;
			this.comboBoxFont.ItemsSource = null;
			this.comboBoxFont.Name = "comboBoxFont";
			this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
			// 
			// labelFont
			// 
			resources.ApplyResources(this.labelFont, "labelFont");
			this.labelFont.Name = "labelFont";
			// 
			// labelEntries
			// 
			resources.ApplyResources(this.labelEntries, "labelEntries");
			this.labelEntries.Name = "labelEntries";
			// 
			// labelSets
			// 
			resources.ApplyResources(this.labelSets, "labelSets");
			this.labelSets.Name = "labelSets";
			// 
			// comboBoxSets
			// 
			resources.ApplyResources(this.comboBoxSets, "comboBoxSets");
			this.bbTableLayoutOverlayText.SetColumnSpan(this.comboBoxSets, 3);
			this.comboBoxSets.Command = null;
			this.comboBoxSets.CommandParameter = null;
			this.comboBoxSets.FormattingEnabled = true;
			this.comboBoxSets.ItemsSource = null;
			this.comboBoxSets.Name = "comboBoxSets";
			this.comboBoxSets.SelectedIndexChanged += new System.EventHandler(this.comboBoxSets_SelectedIndexChanged);
			// 
			// listBoxEntries
			// 
			resources.ApplyResources(this.listBoxEntries, "listBoxEntries");
			this.listBoxEntries.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.bbTableLayoutOverlayText.SetColumnSpan(this.listBoxEntries, 3);
			this.listBoxEntries.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBoxEntries.FormattingEnabled = true;
			this.listBoxEntries.Name = "listBoxEntries";
			this.bbTableLayoutOverlayText.SetRowSpan(this.listBoxEntries, 2);
			this.listBoxEntries.SelectedIndexChanged += new System.EventHandler(this.listBoxEntries_SelectedIndexChanged);
			// 
			// bbTableLayoutCustomText
			// 
			resources.ApplyResources(this.bbTableLayoutCustomText, "bbTableLayoutCustomText");
			this.bbTableLayoutOverlayText.SetColumnSpan(this.bbTableLayoutCustomText, 4);
			this.bbTableLayoutCustomText.Controls.Add(this.textBoxOverlayText, 1, 0);
			this.bbTableLayoutCustomText.Controls.Add(this.radioButtonCustomText, 0, 0);
			this.bbTableLayoutCustomText.Name = "bbTableLayoutCustomText";
			// 
			// textBoxOverlayText
			// 
			this.textBoxOverlayText.AcceptsReturn = false;
			this.textBoxOverlayText.AcceptsTab = false;
			resources.ApplyResources(this.textBoxOverlayText, "textBoxOverlayText");
			this.textBoxOverlayText.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.textBoxOverlayText.HideTextBoxOnDisabled = true;
			this.textBoxOverlayText.Lines = new string[0];
			this.textBoxOverlayText.MultiLine = false;
			this.textBoxOverlayText.Name = "textBoxOverlayText";
			this.textBoxOverlayText.Numeric = false;
			this.textBoxOverlayText.PasswordChar = '\0';
			this.textBoxOverlayText.ReadOnly = false;
			this.textBoxOverlayText.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.textBoxOverlayText.SelectedText = "";
			this.textBoxOverlayText.SelectionLength = 0;
			this.textBoxOverlayText.SelectionStart = 0;
			this.textBoxOverlayText.ShortcutsEnabled = true;
			this.textBoxOverlayText.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.textBoxOverlayText.UseSystemPasswordChar = false;
			this.textBoxOverlayText.WordWrap = true;
			// 
			// radioButtonCustomText
			// 
			this.radioButtonCustomText.Command = null;
			this.radioButtonCustomText.CommandParameter = null;
			resources.ApplyResources(this.radioButtonCustomText, "radioButtonCustomText");
			this.radioButtonCustomText.Name = "radioButtonCustomText";
			this.radioButtonCustomText.TabStop = true;
			this.radioButtonCustomText.UseVisualStyleBackColor = false;
			this.radioButtonCustomText.CheckedChanged += new System.EventHandler(this.radioButtonCustomText_CheckedChanged);
			// 
			// bbTableLayout4
			// 
			resources.ApplyResources(this.bbTableLayout4, "bbTableLayout4");
			this.bbTableLayoutOverlayText.SetColumnSpan(this.bbTableLayout4, 4);
			this.bbTableLayout4.Controls.Add(this.checkBoxRepeatText, 1, 0);
			this.bbTableLayout4.Controls.Add(this.checkBoxAutoSizeText, 0, 0);
			this.bbTableLayout4.Name = "bbTableLayout4";
			// 
			// checkBoxRepeatText
			// 
			this.checkBoxRepeatText.Command = null;
			this.checkBoxRepeatText.CommandParameter = null;
			resources.ApplyResources(this.checkBoxRepeatText, "checkBoxRepeatText");
			this.checkBoxRepeatText.Name = "checkBoxRepeatText";
			this.checkBoxRepeatText.UseVisualStyleBackColor = false;
			this.checkBoxRepeatText.AutoSize = true;
			this.checkBoxRepeatText.CheckedChanged += new System.EventHandler(this.checkBoxRepeatText_CheckedChanged);
			// 
			// checkBoxAutoSizeText
			// 
			this.checkBoxAutoSizeText.Command = null;
			this.checkBoxAutoSizeText.CommandParameter = null;
			resources.ApplyResources(this.checkBoxAutoSizeText, "checkBoxAutoSizeText");
			this.checkBoxAutoSizeText.Name = "checkBoxAutoSizeText";
			this.checkBoxAutoSizeText.UseVisualStyleBackColor = false;
			this.checkBoxAutoSizeText.AutoSize = true;
			this.checkBoxAutoSizeText.CheckedChanged += new System.EventHandler(this.checkBoxAutoSizeText_CheckedChanged);
			// 
			// bbPanelRedactionCode
			// 
			resources.ApplyResources(this.bbPanelRedactionCode, "bbPanelRedactionCode");
			this.bbTableLayoutOverlayText.SetColumnSpan(this.bbPanelRedactionCode, 4);
			this.bbPanelRedactionCode.Controls.Add(this.radioButtonRedactionCode);
			this.bbPanelRedactionCode.Controls.Add(this.buttonEditCodes);
			this.bbPanelRedactionCode.Name = "bbPanelRedactionCode";
			// 
			// radioButtonRedactionCode
			// 
			this.radioButtonRedactionCode.Command = null;
			this.radioButtonRedactionCode.CommandParameter = null;
			resources.ApplyResources(this.radioButtonRedactionCode, "radioButtonRedactionCode");
			this.radioButtonRedactionCode.Name = "radioButtonRedactionCode";
			this.radioButtonRedactionCode.TabStop = true;
			this.radioButtonRedactionCode.UseVisualStyleBackColor = false;
			this.radioButtonRedactionCode.CheckedChanged += new System.EventHandler(this.radioButtonRedactionCode_CheckedChanged);
			// 
			// buttonEditCodes
			// 
			resources.ApplyResources(this.buttonEditCodes, "buttonEditCodes");
			this.buttonEditCodes.Command = null;
			this.buttonEditCodes.CommandParameter = null;
			this.buttonEditCodes.ImageName = null;
			this.buttonEditCodes.Name = "buttonEditCodes";
			this.buttonEditCodes.ToolTipText = "";
			this.buttonEditCodes.UseVisualStyleBackColor = false;
			this.buttonEditCodes.Click += new System.EventHandler(this.buttonEditCodes_Click);
			// 
			// bbTableLayout1
			// 
			resources.ApplyResources(this.bbTableLayout1, "bbTableLayout1");
			this.bbTableLayout1.Controls.Add(this.groupBoxOverlayText, 0, 3);
			this.bbTableLayout1.Controls.Add(this.checkBoxUseOverlayText, 0, 2);
			this.bbTableLayout1.Controls.Add(this.bbLabelRedactColor, 0, 1);
			this.bbTableLayout1.Controls.Add(this.bbLabelColor, 0, 0);
			this.bbTableLayout1.Controls.Add(this.annotationColorButton1, 1, 0);
			this.bbTableLayout1.Controls.Add(this.bbColorPickerButton1, 1, 1);
			this.bbTableLayout1.Name = "bbTableLayout1";
			// 
			// bbLabelRedactColor
			// 
			resources.ApplyResources(this.bbLabelRedactColor, "bbLabelRedactColor");
			this.bbLabelRedactColor.Name = "bbLabelRedactColor";
			// 
			// bbLabelColor
			// 
			resources.ApplyResources(this.bbLabelColor, "bbLabelColor");
			this.bbLabelColor.Name = "bbLabelColor";
			// 
			// annotationColorButton1
			// 
			this.annotationColorButton1.BorderThickness = null;
			resources.ApplyResources(this.annotationColorButton1, "annotationColorButton1");
			this.annotationColorButton1.Name = "annotationColorButton1";
			this.annotationColorButton1.PropertyPanel = this;
			this.annotationColorButton1.ShowMessage = null;
			// 
			// bbColorPickerButton1
			// 
			resources.ApplyResources(this.bbColorPickerButton1, "bbColorPickerButton1");
			this.bbColorPickerButton1.Name = "bbColorPickerButton1";
			// 
			// AnnotationRedactPropertyPanel
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "AnnotationRedactPropertyPanel";
			this.panelMain.ResumeLayout(false);
			this.collapsePanelAppearance.ResumeLayout(false);
			this.collapsePanelOptions.ResumeLayout(false);
			this.groupBoxOverlayText.ResumeLayout(false);
			this.bbTableLayoutOverlayText.ResumeLayout(false);
			this.bbTableLayoutOverlayText.PerformLayout();
			this.panelStyleHolder.ResumeLayout(false);
			this.panelStyleHolder.PerformLayout();
			this.toolStripFontStyle.ResumeLayout(false);
			this.toolStripFontStyle.PerformLayout();
			this.panelAlignment.ResumeLayout(false);
			this.panelAlignment.PerformLayout();
			this.toolStripTextAlign.ResumeLayout(false);
			this.toolStripTextAlign.PerformLayout();
			this.bbTableLayoutCustomText.ResumeLayout(false);
			this.bbTableLayout4.ResumeLayout(false);
			this.bbPanelRedactionCode.ResumeLayout(false);
			this.bbTableLayout1.ResumeLayout(false);
			this.bbTableLayout1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private BBCheckBox checkBoxUseOverlayText;
		private BBGroupBox groupBoxOverlayText;
		private BBRadioButton radioButtonCustomText;
		private BBTextBox textBoxOverlayText;
		private BBListBox listBoxEntries;
		private BBLabel labelEntries;
		private BBLabel labelSets;
		private BBCheckBox checkBoxRepeatText;
		private BBCheckBox checkBoxAutoSizeText;
		private BBLabel labelTextColor;
		private BBLabel labelFontSize;
		private BBLabel labelFont;
		/// <summary>
		/// This combo box is editable, so its Text can hold a typed size that is not in the list.
		/// </summary>
		private BBDropDownEditable comboBoxFontSize;
		private BBDropDown comboBoxFont;
		private BBColorPickerButton buttonTextColor;
		private BBPanel panelAlignment;
		private NorraReltrip toolStripTextAlign;
		private NorraReltripButton toolStripButtonAlignLeft;
		private NorraReltripButton toolStripButtonAlignCenter;
		private NorraReltripButton toolStripButtonAlignRight;
		private BBLabel labelAlignment;
		private BBDropDown comboBoxSets;
		protected BBLabel labelFontStyle;
		private BBPanel panelStyleHolder;
		public NorraReltrip toolStripFontStyle;
		public NorraReltripButton toolStripButtonFontBold;
		public NorraReltripButton toolStripButtonFontItalic;
		private BBTableLayout bbTableLayout1;
		private BBLabel bbLabelRedactColor;
		private BBLabel bbLabelColor;
		private AnnotationColorButton annotationColorButton1;
		/// <summary>
		/// Holds the redaction fill color, which is read and written as the annotation's
		/// InteriorColor.
		/// </summary>
		private BBColorPickerButton bbColorPickerButton1;
		private BBTableLayout bbTableLayoutOverlayText;
		private BBTableLayout bbTableLayoutCustomText;
		private BBTableLayout bbTableLayout4;
		private BBPanel bbPanelRedactionCode;
		private BBRadioButton radioButtonRedactionCode;
		private BBButton buttonEditCodes;
	}
}
