/*
 * Attaches to a RichTextBox to keep a bindable HasText flag in step with the document, to restyle
 * its text through a pluggable TextStylerBase, and to reduce every paste to plain Unicode text.
 * When the styler raises StyleText, the behavior reads each block's plain text and hands the list
 * to StyleTextExecute. It then builds Paragraphs of coloured Runs from the result and replaces the
 * document's blocks with them. TextChanged handling is skipped while that replacement runs inside
 * the _redrawSync transaction, and HasText is recomputed once afterwards. Subscriptions to the
 * styler's events follow the TextStyler property, moving from the old value to the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Windows.UI.Themes;
using Mirilix.Xaml.Behaviors;

namespace Mirilix.Windows.UI.WPF.Behaviors {
	public class RichTextBoxBehaviors : Behavior<RichTextBox> {
		public static readonly DependencyProperty HasTextProperty = DependencyProperty.Register(
			nameof( HasText ), typeof ( bool ), typeof ( RichTextBoxBehaviors ),
			new FrameworkPropertyMetadata( false ) );

		public static readonly DependencyProperty TextStylerProperty = DependencyProperty.Register(
			nameof( TextStyler ), typeof ( TextStylerBase ), typeof ( RichTextBoxBehaviors ),
			new FrameworkPropertyMetadata( null, OnTextStylerPropertyChanged ) );

		/// <summary>
		/// The three brushes are read from the theme once, when the type is first used, and every
		/// instance shares them.
		/// </summary>
		private static readonly Brush DefaultBrush =
			new SolidColorBrush( BBTheme.Theme.PrimaryTextColor.ToWPF() );

		private static readonly Brush BlueBrush =
			new SolidColorBrush( BBTheme.Theme.MirilixBlueColor.ToWPF() );

		private static readonly Brush RedBrush =
			new SolidColorBrush( BBTheme.Theme.ErrorColor.ToWPF() );

		/// <summary>
		/// Red maps to the theme's error colour and Blue to the theme blue; any other value falls
		/// back to the primary text colour.
		/// </summary>
		private static Brush GetBrush( TextColorEnum pColor ) {
			switch ( pColor ) {
			case TextColorEnum.Red:
				return RedBrush;
			case TextColorEnum.Blue:
				return BlueBrush;
			default:
				return DefaultBrush;
			}
		}

		/// <summary>
		/// Each outer list entry becomes one Paragraph and each inner entry one Run. For example,
		/// [[("a",Default),("b",Red)],[("c",Blue)]] gives two paragraphs, the first holding runs a
		/// and b. A null or empty input returns an empty list, so RedrawText then leaves the
		/// document with no blocks.
		/// </summary>
		private static List<Paragraph> GetStyledParagraphs( List<List<StyledTextRun>> pStyledText ) {
			var paragraphs = new List<Paragraph>();
			if ( pStyledText.IsNullOrEmpty() ) {
				return paragraphs;
			}

			foreach ( List<StyledTextRun> paragraphRun in pStyledText ) {
				var paragraph = new Paragraph();
				foreach ( StyledTextRun textRun in paragraphRun ) {
					var run = new Run( textRun.Text );
					// Runs with the Default colour leave Foreground unset, so they inherit the
					// box's foreground instead of taking DefaultBrush.
					if ( textRun.TextColor != TextColorEnum.Default ) {
						run.Foreground = GetBrush( textRun.TextColor );
					}

					paragraph.Inlines.Add( run );
				}

				paragraphs.Add( paragraph );
			}

			return paragraphs;
		}

		private readonly Transaction _redrawSync = new Transaction();

		#region Behavior Overrides

		protected override void OnAttached() {
			base.OnAttached();

			AssociatedObject.TextChanged += OnTextChanged;

			DataObject.AddPastingHandler( AssociatedObject, OnRichTextBoxPaste );

			// Passes null arguments because OnTextChanged only uses the sender, so HasText
			// reflects whatever content the box already has when the behavior attaches.
			OnTextChanged( AssociatedObject, null );
		}

		protected override void OnDetaching() {
			base.OnDetaching();

			AssociatedObject.TextChanged -= OnTextChanged;

			DataObject.RemovePastingHandler( AssociatedObject, OnRichTextBoxPaste );
		}

		#endregion

		private static void OnTextStylerPropertyChanged( DependencyObject pObject,
			DependencyPropertyChangedEventArgs pArgs ) {
			var instance = ( RichTextBoxBehaviors )pObject;
			if ( pArgs.NewValue is TextStylerBase newStyler ) {
				newStyler.StyleText += instance.OnStyleText;
				newStyler.Cleanup += instance.OnCleanup;
			}

			if ( pArgs.OldValue is TextStylerBase oldStyler ) {
				oldStyler.StyleText -= instance.OnStyleText;
				oldStyler.Cleanup -= instance.OnCleanup;
			}
		}

		private void OnCleanup( object sender, EventArgs e ) {
			// This is not wrapped in the transaction, so any TextChanged it causes updates HasText
			// normally.
			AssociatedObject.Document.Blocks.Clear();
		}

		private void OnStyleText( object sender, EventArgs pArgs ) {
			if ( sender is TextStylerBase styler ) {
				// Gives one plain string per block, in document order; the styler's result is
				// expected to use the same paragraph layout.
				List<string> texts = AssociatedObject.Document.Blocks.Select( b =>
						new TextRange( b.ContentStart, b.ContentEnd ).Text )
					.ToList();

				List<List<StyledTextRun>> styledParagraphs = styler.StyleTextExecute( texts, pArgs );
				List<Paragraph> paragraphs = GetStyledParagraphs( styledParagraphs );
				RedrawText( paragraphs );
			}
		}

		private void RedrawText( List<Paragraph> pNewParagraphs ) {
			// While the transaction is running, OnTextChanged ignores the changes from clearing
			// and refilling the blocks.
			using ( _redrawSync.Start() ) {
				AssociatedObject.Document.Blocks.Clear();
				AssociatedObject.Document.Blocks.AddRange( pNewParagraphs );
			}

			//Run a normal TextChanged to trigger HasText if the styler has text and nothing else 
			OnTextChanged( AssociatedObject, null );
		}

		public bool HasText {
			get => ( bool )GetValue( HasTextProperty );
			set => SetValue( HasTextProperty, value );
		}

		public TextStylerBase TextStyler {
			get => ( TextStylerBase )GetValue( TextStylerProperty );
			set => SetValue( TextStylerProperty, value );
		}

		private void OnTextChanged( object sender, TextChangedEventArgs e ) {
			if ( sender is RichTextBox rtb && !_redrawSync.IsRunning ) {
				bool curChar = HasText;
				bool newChar = GetHasText( rtb.Document );
				// HasText is written only when the value actually differs, which avoids redundant
				// property change notifications.
				if ( curChar != newChar ) {
					HasText = newChar;
				}
			}
		}

		/// <summary>
		/// A null document or one with no blocks counts as empty.
		/// </summary>
		private bool GetHasText( FlowDocument pFlowDoc ) {
			if ( pFlowDoc is null || !pFlowDoc.Blocks.Any() ) {
				return false;
			}

			//check if there are multiple paragraphs first.  This would mean that no
			//matter what text they have they are not the default placeholder text
			if ( pFlowDoc.Blocks.Count > 1 ) {
				return true;
			}

			// For a single block, the first insertion position after the start and the last one
			// before the end coincide only when the block holds no content. A null result means
			// there is no insertion position, which is treated as empty.
			TextPointer startOfText = pFlowDoc.ContentStart.GetNextInsertionPosition( LogicalDirection.Forward );
			TextPointer endOfText = pFlowDoc.ContentEnd.GetNextInsertionPosition( LogicalDirection.Backward );

			if ( startOfText is null || endOfText is null ) {
				return false;
			}

			return startOfText.CompareTo( endOfText ) != 0;
		}

		private void OnRichTextBoxPaste( object sender, DataObjectPastingEventArgs e ) {
			object pastingText = e.DataObject.GetData( DataFormats.UnicodeText );
			if ( pastingText != null ) {
				// A fresh data object carrying only UnicodeText replaces the original, so any
				// formatting in the pasted data is dropped.
				var newData = new DataObject();
				newData.SetData( DataFormats.UnicodeText, pastingText );
				e.DataObject = newData;
			} else {
				//If the data object doesn't have (or can't be converted into) unicode text
				//the paste operation will fail anyway, so cancel it and avoid
				//the current underlying default bug of rtf pasting making rich text box unresponsive
				e.CancelCommand();
			}
		}
	}
}
