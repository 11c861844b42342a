/*
 * A colour picker button that sets and shows the text colour of annotations. Picking a colour
 * sends it to the active rich text editor, then returns focus to that editor's container. With no
 * editor active, the font controls restyle the annotation's rich text instead. In both cases the
 * Markups dock tab is asked to process the update for the panel's active annotation.
 * RefreshTextColor sets the button's colour and enabled state from the editor's style queue, its
 * elements, or the markup's default, while RefreshDisplay and UpdateAnnotationData keep BackColor
 * and the annotation's InteriorColor in step.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.UI.WinForms.Dialogs;
using Mirilix.Windows.UI.WinForms;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Redline = Mirilix.Framework.Redline;
    using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

    public class AnnotationTextColorButton : BBColorPickerButton
    {
	    public IAnnotationPropertyPanel PropertyPanel { get; set; }

	    public AnnotationFontPropertyControls FontControls { get; set; }

	    public IShowMessage ShowMessage { get; set; }

        public AnnotationTextColorButton()
        {
            // The button listens to its own colour selection, so every pick, including one from
            // the eye dropper, runs OnSelectedColorChanged.
            this.SelectedColorChanged += OnSelectedColorChanged;
            
            ShowEyeDropper = true;
            ColorSource = ColorSources.Text;

            var docTabs = Redline.Core?.DockTabs;
            Debug.Assert( docTabs != null );
            // Registration is skipped when Redline.Core is null. OnSelectedColorChanged later uses
            // Redline.Core without that check.
            Redline.Core?.EditTextManager.RegisterFocusStealer( this );

		    var service = UtilitiesFactory.Worker.GetEntitlementService();

		    // EntitlementChanged is handled through a WeakEventListener wrapper that forwards to
		    // OnEntitlementChanged.
		    service.EntitlementChanged += new WeakEventListener<EventArgs>( OnEntitlementChanged ).HandleEvent;
        }

	    /// <summary>
	    /// The colour is converted with ToBBColor before going to either the edit manager's
	    /// SetTextColor or the TextColor style key of the font controls.
	    /// </summary>
	    void OnSelectedColorChanged( Color color )
        {
            var pRichTextEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;

            if( pRichTextEditor != null )
            {
                Redline.Core.EditTextManager.SetTextColor( color.ToBBColor() );
                pRichTextEditor.RichTextContainer.FocusJump();
            }
            else
                FontControls.UpdateAnnotationRichText( PDFRichText.RichTextStyleSetEnu.TextColor, color.ToBBColor() );

            ( Redline.Core.DockTabs[ "Markups" ] as DockTabMarkup )?.ProcessAnnotationUpdate( this.PropertyPanel.ActiveAnnotation );
        }

		public void RefreshDisplay()
        {
			Annotation annColor = this.PropertyPanel.ActiveAnnotation;
            if( annColor != null )
                BackColor = annColor.InteriorColor.ToGDIColor();
        }

	    /// <summary>
	    /// Writes BackColor into InteriorColor only when the two differ. A markup with a session
	    /// state history colour is left unchanged, and an error message is shown only if
	    /// ShowMessage is assigned.
	    /// </summary>
	    public void UpdateAnnotationData( Annotation pAnn )
	    {
		    if( BackColor.ToBBColor() != pAnn.InteriorColor )
		    {
				if( pAnn is AnnotationMarkup && ( pAnn as AnnotationMarkup ).HasSessionStateHistoryColor )
		        {
					ShowMessage?.DoErrorMessage( CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession );
					return;
		        }
		        
				pAnn.InteriorColor = BackColor.ToBBColor();
			 }
	     }

		/// <summary>
		/// Starts from Transparent, so a markup without the ColorFont flag shows Transparent and is
		/// disabled. The style queue value is cast to int and read as ARGB. Differing element
		/// colours give BBColor.Empty to signal a mixed selection, and an empty element list keeps
		/// Transparent.
		/// </summary>
		public void RefreshTextColor( RichTextEditor pRichTextEditor, AnnotationMarkup pAnnMarkup, AnnotationPropertyPanel.RefreshEnabledStatusEnu pRefreshEnabled )
        {
            BBColor clrColor = BBColor.Transparent;
            if( ( pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFont ) == AnnotationPropertyEnu.ColorFont )
            {
	            this.Enabled = pRefreshEnabled == AnnotationPropertyPanel.RefreshEnabledStatusEnu.None;

                if( pRichTextEditor != null )
                {
                    object objColor;
                    if( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.TextColor, out objColor ) == true )
                        clrColor = BBColor.FromArgb( (int)objColor );
                    else
                    {
                        // Search through elements
                        bool first = false;

                        foreach( DradeZa.Fonts.RichText.Elements.AElement element in pRichTextEditor.ActiveElements )
                        {
                            BBColor newClr = element.Color;
                            if( first == false )
                            {
                                clrColor = newClr;
                                first = true;
                            }

                            if( newClr != clrColor )
                            {
                                clrColor = BBColor.Empty;
                                break;
                            }
                        }
                    }
                    // Rich text without rich formatting support disables the button even when the
                    // status is None.
                    if( pRichTextEditor.RichText.SupportRichText == false )
                        this.Enabled = false;
                }
                else
                    clrColor = pAnnMarkup.RichText.DefaultColor;
            }
            else
                this.Enabled = false;

            BackColor = clrColor.ToGDIColor();
        }

       /// <summary>
       /// Resets ColorSource to Text on any entitlement change, the same value the constructor
       /// sets.
       /// </summary>
       private void OnEntitlementChanged(object s, EventArgs a)
        {
            ColorSource = ColorSources.Text;
        }
	}
}
