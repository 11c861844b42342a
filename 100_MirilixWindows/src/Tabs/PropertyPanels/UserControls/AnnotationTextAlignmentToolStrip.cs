/*
 * Builds a strip of icon-only buttons: three for horizontal text alignment and three for vertical,
 * with a separator between the groups. Each group behaves like a radio group, and the chosen value
 * is read back from the checked state through FontAlignment and FontVAlignment. A horizontal click
 * goes to the active rich text editor if there is one, and otherwise to the font controls that
 * restyle the annotation's rich text. A vertical click is ignored while a rich text editor is
 * active; otherwise it writes the body's vertical justification on the active markup and redraws
 * it. The two Refresh methods are called from outside to set the enabled and checked state from
 * the editor or the annotation, and the click handlers need EditTextManager, FontControls,
 * PropertyPanel and RefreshView to be assigned first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

	public class AnnotationTextAlignmentToolStrip : NorraReltrip
	{
		/// <summary>
		/// Supplies the active annotation for vertical alignment changes and takes focus back to
		/// the document canvas afterwards.
		/// </summary>
		public IAnnotationPropertyPanel PropertyPanel { get; set; }
		public AnnotationFontPropertyControls FontControls { get; set; }
		/// <summary>
		/// Its ActiveEditor decides whether alignment goes to a live rich text editor or to the
		/// stored annotation. It is dereferenced without a null check in every click handler.
		/// </summary>
		public IEditTextManager EditTextManager { get; set; }
		public IRefreshView RefreshView { get; set; }
		/// <summary>
		/// When this is null, the refresh methods treat the feature check as passed, because the
		/// null result of ?. is not equal to false.
		/// </summary>
		public IEntitlementService EntitlementService { get; set; }

		#region Controls

		private readonly IEntitlementService _entitlementService; 
		private NorraReltripButton toolStripButtonAlignLeft;
		private NorraReltripButton toolStripButtonAlignCenter;
		private NorraReltripButton toolStripButtonAlignRight;
		private NorraReltripSeparator toolStripSeparatorFont;
		private NorraReltripButton toolStripButtonVAlignTop;
		private NorraReltripButton toolStripButtonVAlignMiddle;
		private NorraReltripButton toolStripButtonVAlignBottom;

		#endregion

		public AnnotationTextAlignmentToolStrip()
		{
			_entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
			
			toolStripButtonAlignLeft = new NorraReltripButton( CoreLoc.Translated.StrLeftAlignment, String.Empty, String.Empty );
			toolStripButtonAlignCenter = new NorraReltripButton( CoreLoc.Translated.StrCenterAlignment, String.Empty, String.Empty );
			toolStripButtonAlignRight = new NorraReltripButton( CoreLoc.Translated.StrRightAlignment, String.Empty, String.Empty );
			toolStripSeparatorFont = new NorraReltripSeparator();
			toolStripButtonVAlignTop = new NorraReltripButton( CoreLoc.Translated.StrAlignTop, String.Empty, String.Empty );
			toolStripButtonVAlignMiddle = new NorraReltripButton( CoreLoc.Translated.StrAlignMiddle, String.Empty, String.Empty );
			toolStripButtonVAlignBottom = new NorraReltripButton( CoreLoc.Translated.StrAlignBottom, String.Empty, String.Empty );

			GripStyle = ToolStripGripStyle.Hidden;
			// Item order sets the visible layout: left, center and right, then the separator, then
			// top, middle and bottom.
			Items.AddRange( new ToolStripItem[] {
				toolStripButtonAlignLeft,
				toolStripButtonAlignCenter,
				toolStripButtonAlignRight, 
			    toolStripSeparatorFont, 
				toolStripButtonVAlignTop, 
				toolStripButtonVAlignMiddle, 
				toolStripButtonVAlignBottom, 
			});

			// The separator gets no handler; only the six buttons react to clicks.
			toolStripButtonAlignLeft.Click += new System.EventHandler( this.toolStripButtonAlignLeft_Click );
			toolStripButtonAlignCenter.Click += new System.EventHandler( this.toolStripButtonAlignCenter_Click );
			toolStripButtonAlignRight.Click += new System.EventHandler( this.toolStripButtonAlignRight_Click );
			toolStripButtonVAlignTop.Click += new System.EventHandler( this.toolStripButtonVAlignTop_Click );
			toolStripButtonVAlignMiddle.Click += new System.EventHandler( this.toolStripButtonVAlignMiddle_Click );
			toolStripButtonVAlignBottom.Click += new System.EventHandler( this.toolStripButtonVAlignBottom_Click );

			// Show icons only
			toolStripButtonAlignLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonAlignCenter.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonAlignRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonVAlignTop.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonVAlignMiddle.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonVAlignBottom.DisplayStyle = ToolStripItemDisplayStyle.Image;

			// Set tooltips
			toolStripButtonAlignLeft.Text = CoreLoc.Translated.StrLeftAlignment;
			toolStripButtonAlignCenter.Text = CoreLoc.Translated.StrCenterAlignment;
			toolStripButtonAlignRight.Text = CoreLoc.Translated.StrRightAlignment;
			toolStripButtonVAlignTop.Text = CoreLoc.Translated.StrAlignTop;
			toolStripButtonVAlignMiddle.Text = CoreLoc.Translated.StrAlignMiddle;
			toolStripButtonVAlignBottom.Text = CoreLoc.Translated.StrAlignBottom;

			// Set Icons
			toolStripButtonAlignLeft.ImageName = "TextAlignLeft";
			toolStripButtonAlignCenter.ImageName = "TextAlignCenter";
			toolStripButtonAlignRight.ImageName = "TextAlignRight";
			toolStripButtonVAlignTop.ImageName = "TextVAlignTop";
			toolStripButtonVAlignMiddle.ImageName = "TextVAlignMiddle";
			toolStripButtonVAlignBottom.ImageName = "TextVAlignBottom";
		}

		

		/// <summary>
		/// Derived only from the check state, so Left is the fallback when nothing is checked. For
		/// example, after a refresh marks the text as mixed and clears all three buttons, this
		/// returns Left. Center wins if Center and Right were both checked.
		/// </summary>
		public HorizontalAlignmentEnum FontAlignment
		{
			get
			{
				HorizontalAlignmentEnum mType = HorizontalAlignmentEnum.Left;
				if( toolStripButtonAlignCenter.Checked )
					mType = HorizontalAlignmentEnum.Center;
				else if( toolStripButtonAlignRight.Checked )
					mType = HorizontalAlignmentEnum.Right;

				return mType;
			}
		}

		/// <summary>
		/// Same scheme as FontAlignment, with Top as the fallback when neither Middle nor Bottom is
		/// checked.
		/// </summary>
		public VerticalAlignmentEnum FontVAlignment
		{
			get
			{
				VerticalAlignmentEnum vType = VerticalAlignmentEnum.Top;
				if( toolStripButtonVAlignMiddle.Checked )
					vType = VerticalAlignmentEnum.Middle;
				else if( toolStripButtonVAlignBottom.Checked )
					vType = VerticalAlignmentEnum.Bottom;

				return vType;
			}
		}

		#region Event Handlers

		/// <summary>
		/// The check states are set before FontAlignment is read, so the getter returns the value
		/// just clicked. Clicking Center, for instance, leaves only Center checked and
		/// FontAlignment yields Center.
		/// </summary>
		protected void toolStripButtonAlignLeft_Click( object sender, EventArgs e )
		{
			toolStripButtonAlignLeft.Checked = true;
			toolStripButtonAlignCenter.Checked = false;
			toolStripButtonAlignRight.Checked = false;

			HorizontalAlignmentEnum horJustification = FontAlignment;

			// Text under live editing gets the justification through the edit manager; otherwise
			// the annotation's rich text is restyled with the Justification style key.
			if( ( EditTextManager.ActiveEditor is RichTextEditor ) )
				EditTextManager.SetJustification( horJustification );
			else
				FontControls.UpdateAnnotationRichText( PDFRichText.RichTextStyleSetEnu.Justification, horJustification );
		}


		protected void toolStripButtonAlignCenter_Click( object sender, EventArgs e )
		{
			toolStripButtonAlignLeft.Checked = false;
			toolStripButtonAlignCenter.Checked = true;
			toolStripButtonAlignRight.Checked = false;

			HorizontalAlignmentEnum horJustification = FontAlignment;

			if( ( EditTextManager.ActiveEditor is RichTextEditor ) )
				EditTextManager.SetJustification( horJustification );
			else
				FontControls.UpdateAnnotationRichText( PDFRichText.RichTextStyleSetEnu.Justification, horJustification );
		}

		private void toolStripButtonAlignRight_Click( object sender, EventArgs e )
		{
			toolStripButtonAlignLeft.Checked = false;
			toolStripButtonAlignCenter.Checked = false;
			toolStripButtonAlignRight.Checked = true;

			HorizontalAlignmentEnum horJustification = FontAlignment;

			if( ( EditTextManager.ActiveEditor is RichTextEditor ) )
				EditTextManager.SetJustification( horJustification );
			else
				FontControls.UpdateAnnotationRichText( PDFRichText.RichTextStyleSetEnu.Justification, horJustification );
		}

		/// <summary>
		/// Returns before touching the check state while a rich text editor is active, which
		/// matches RefreshFontVJustification disabling these buttons in that case.
		/// </summary>
		private void toolStripButtonVAlignTop_Click( object sender, EventArgs e )
		{
			if( EditTextManager.ActiveEditor is RichTextEditor ) return;

			toolStripButtonVAlignTop.Checked = true;
			toolStripButtonVAlignMiddle.Checked = false;
			toolStripButtonVAlignBottom.Checked = false;

			SetVJustification( FontVAlignment );
		}

		private void toolStripButtonVAlignMiddle_Click( object sender, EventArgs e )
		{
			if( EditTextManager.ActiveEditor is RichTextEditor ) return;

			toolStripButtonVAlignTop.Checked = false;
			toolStripButtonVAlignMiddle.Checked = true;
			toolStripButtonVAlignBottom.Checked = false;

			SetVJustification( FontVAlignment );
		}

		private void toolStripButtonVAlignBottom_Click( object sender, EventArgs e )
		{
			if( EditTextManager.ActiveEditor is RichTextEditor ) return;

			toolStripButtonVAlignTop.Checked = false;
			toolStripButtonVAlignMiddle.Checked = false;
			toolStripButtonVAlignBottom.Checked = true;

			SetVJustification( FontVAlignment );
		}

		/// <summary>
		/// Does nothing unless the active annotation is an AnnotationMarkup. In that case it calls
		/// Edit, sets VJustification on the rich text body, and calls Rebuild. It then refreshes
		/// the view of the markup's document and moves focus back to the canvas.
		/// </summary>
		private void SetVJustification( VerticalAlignmentEnum pVJustification )
		{
			AnnotationMarkup markup = this.PropertyPanel.ActiveAnnotation as AnnotationMarkup;

			if( markup != null )
			{
				markup.Edit();
				markup.RichText.Body.VJustification = pVJustification;

				markup.Rebuild();

				RefreshView.DoViewRefresh( markup.Document, GraphicsUtil.RefreshFlags.Refresh );
				this.PropertyPanel.FocusDocumentCanvas();
			}
		}

		#endregion Event Handlers



		#region External Refreshes

		/// <summary>
		/// Enables the three horizontal buttons only when the refresh status is None and the
		/// entitlement check does not return false. The justification comes from the editor's style
		/// queue, or from the editor's active elements, or from the markup's default when no editor
		/// is given. In that last case pAnnMarkup must not be null.
		/// </summary>
		public void RefreshFontJustification( RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled )
		{
			HorizontalAlignmentEnum horJustification = HorizontalAlignmentEnum.Left;
			
			bool diffrentAligns = false;
			// Example: with status None and EntitlementService null, the expression is true &&
			// (null != false), which is true.
			bool enabled = pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None && EntitlementService?.IsFeatureEnabled( "Collaboration.MarkupProperties" ) != false;

			toolStripButtonAlignLeft.Enabled = enabled;
			toolStripButtonAlignCenter.Enabled = toolStripButtonAlignRight.Enabled = enabled;

			if( pRichTextEditor != null )
			{
				object justObj;

				// This object should always be in the style queue, but it's possible that
				// it doesn't get set since it is a non-visible property so loop through its elements also.
				if( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.Justification, out justObj ) == true )
					horJustification = (HorizontalAlignmentEnum)justObj;
				else
				{
					// Search through elements
					bool first = false;

					// The first element sets the reference value, and the first later element that
					// differs marks the selection as mixed and ends the loop. With no active
					// elements, the value stays Left and is not mixed, so Left gets checked.
					foreach( AElement element in pRichTextEditor.ActiveElements )
					{
						HorizontalAlignmentEnum textJust = element.Justification;

						if( first == false )
						{
							horJustification = textJust;
							first = true;
						}

						if( textJust != horJustification )
						{
							diffrentAligns = true;
							break;
						}
					}
				}

				// Rich text that does not support rich formatting disables all three buttons, even
				// if the status and entitlement allowed them.
				if( pRichTextEditor.RichText.SupportRichText == false )
					toolStripButtonAlignLeft.Enabled = toolStripButtonAlignCenter.Enabled = toolStripButtonAlignRight.Enabled = false;
			}
			else 
				horJustification = pAnnMarkup.RichText.DefaultJustification;

			if( diffrentAligns ) // When it is a mixed then uncheck all buttons
			{
				toolStripButtonAlignLeft.Checked = toolStripButtonAlignCenter.Checked = toolStripButtonAlignRight.Checked = false;
			}
			else
			{
				// Exactly one button is checked for Left, Center or Right. Any other value leaves
				// all three unchecked.
				toolStripButtonAlignLeft.Checked = horJustification == HorizontalAlignmentEnum.Left;
				toolStripButtonAlignCenter.Checked = horJustification == HorizontalAlignmentEnum.Center;
				toolStripButtonAlignRight.Checked = horJustification == HorizontalAlignmentEnum.Right;
			}
		}

		/// <summary>
		/// The buttons are enabled only when no rich text editor is active, the markup supports
		/// FontVAlignment, the status is None and the entitlement check does not return false. The
		/// check state still shows the markup's body VJustification while the buttons are disabled,
		/// for example while an editor is open. pAnnMarkup is dereferenced unconditionally.
		/// </summary>
		public void RefreshFontVJustification( RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled )
		{
			bool hasVAlignmentSupport = pAnnMarkup.SupportedProperties.HasFlag( AnnotationPropertyEnu.FontVAlignment );

			var enabled = ( pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None
			                && pRichTextEditor == null && hasVAlignmentSupport
			                && EntitlementService?.IsFeatureEnabled( "Collaboration.MarkupProperties" ) != false );

			toolStripButtonVAlignTop.Enabled = toolStripButtonVAlignMiddle.Enabled = toolStripButtonVAlignBottom.Enabled = enabled;

			// A markup without vertical alignment support shows all three buttons unchecked rather
			// than a stale value.
			if( hasVAlignmentSupport )
			{
				VerticalAlignmentEnum vJust = pAnnMarkup.RichText.Body.VJustification;

				toolStripButtonVAlignTop.Checked = vJust == VerticalAlignmentEnum.Top;
				toolStripButtonVAlignMiddle.Checked = vJust == VerticalAlignmentEnum.Middle;
				toolStripButtonVAlignBottom.Checked = vJust == VerticalAlignmentEnum.Bottom;
			}
			else
				toolStripButtonVAlignTop.Checked = toolStripButtonVAlignMiddle.Checked = toolStripButtonVAlignBottom.Checked = false;
		}

		#endregion External Refreshes
	}
}
