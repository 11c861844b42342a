using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Stamp.StampElements
{
	/// <summary>
	/// Text element whose text properties reuse the TextBox definitions through AddOwner, so the
	/// inner TextBox in the template can bind to them. Most changes are reported through
	/// StampElementData.OnPropertyChanged.
	/// </summary>
	public class StampTextBox : StampElementData
	{
		#region Public Properties

		/// <summary>
		/// Identifies the TextWrapping dependency property
		/// </summary>
		public static readonly DependencyProperty TextWrappingProperty;

		/// <summary>
		/// False if it's a truetype font or if it was converted into a path.
		/// </summary>
		public static readonly DependencyProperty IsStandardFontProperty;

		/// <summary>
		/// Identifies the TextAlignment dependency property
		/// </summary>
		public static readonly DependencyProperty TextAlignmentProperty;

		/// <summary>
		/// Identifies the TextDecorations dependency property
		/// </summary>
		public static readonly DependencyProperty TextDecorationsProperty;

		/// <summary>Identifies the Text dependency property</summary>
		public static readonly DependencyProperty TextProperty;

		/// <summary>
		/// Initialization
		/// </summary>
		static StampTextBox()
		{
			#region Metadata Overrides

			// AddOwner shares the TextBox property identity. Only the default changes here: Wrap
			// instead of TextBox's NoWrap.
			TextWrappingProperty = TextBox.TextWrappingProperty.AddOwner(typeof(StampTextBox), new FrameworkPropertyMetadata(TextWrapping.Wrap, new PropertyChangedCallback(StampElementData.OnPropertyChanged)));
			// Has no change callback, so unlike the other properties, setting it is not reported
			// through OnPropertyChanged.
			IsStandardFontProperty = DependencyProperty.Register("IsStandardFont", typeof(Boolean), typeof(StampTextBox), new FrameworkPropertyMetadata(false ));
			TextAlignmentProperty = TextBox.TextAlignmentProperty.AddOwner(typeof(StampTextBox), new FrameworkPropertyMetadata(TextAlignment.Left, new PropertyChangedCallback(StampElementData.OnPropertyChanged)));
			TextDecorationsProperty = TextBox.TextDecorationsProperty.AddOwner(typeof(StampTextBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(StampElementData.OnPropertyChanged)));
			TextProperty = TextBox.TextProperty.AddOwner(typeof(StampTextBox), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnPropertyChanged)));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(StampTextBox), new FrameworkPropertyMetadata(typeof(StampTextBox)));
			ForegroundProperty.OverrideMetadata( typeof( StampTextBox ), new FrameworkPropertyMetadata( Brushes.Black, new PropertyChangedCallback( StampElementData.OnPropertyChanged ) ) );
			FontWeightProperty.OverrideMetadata( typeof( StampTextBox ), new FrameworkPropertyMetadata( FontWeights.Normal, new PropertyChangedCallback( StampElementData.OnPropertyChanged ) ) );
			FontStyleProperty.OverrideMetadata( typeof( StampTextBox ), new FrameworkPropertyMetadata( FontStyles.Normal, new PropertyChangedCallback( StampElementData.OnPropertyChanged ) ) );
			// Keeps the inherited default family and only adds the change callback.
			FontFamilyProperty.OverrideMetadata( typeof( StampTextBox ), new FrameworkPropertyMetadata( new PropertyChangedCallback( StampElementData.OnPropertyChanged ) ) );
			BorderThicknessProperty.OverrideMetadata( typeof( StampTextBox ), new FrameworkPropertyMetadata( new Thickness( 1, 1, 1, 1 ), new PropertyChangedCallback( StampElementData.OnPropertyChanged ) ) );
			
			//This will blow up if you try to use the font designer on a machine where the specified font is not installed.
			//This must be wrapped in a try catch
			try
			{
				// A number without a unit is read as device-independent pixels, so this is 12 at
				// 96 dpi, not 12 points. An exception escaping a static constructor would make the
				// whole type unusable, hence the catch.
				FontSizeProperty.OverrideMetadata( typeof( StampTextBox ), new FrameworkPropertyMetadata( ( new FontSizeConverter() ).ConvertFromString( "12" ), new PropertyChangedCallback( StampElementData.OnPropertyChanged ) ) );
			}
			catch
			{ /*do nothing, use the xaml font size specification*/  }
			#endregion
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public StampTextBox() 
		{
			
		}

		/// <summary>
		/// Gets or sets a value that indicates whether text will wrap to multiple lines when it reaches the right edge of an editing control.
		/// </summary>
		/// <returns>A value that indicates whether and when text will wrap.
		/// 
		/// The default value is <see cref="F:System.Windows.TextWrapping.Wrap" />.</returns>
		public TextWrapping TextWrapping
		{
			get { return (TextWrapping)this.GetValue(TextWrappingProperty); }
			set { this.SetValue(TextWrappingProperty, value); }
		}

		/// <summary>
		/// Returns whether or not the font type is a standard 14 font, or if it has been converted into a font name
		/// </summary>
		public Boolean IsStandardFont
		{
			get { return ( Boolean )this.GetValue( IsStandardFontProperty); }
			set { this.SetValue(IsStandardFontProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value describing the horizontal alignment of the contents of a control.
		/// </summary>
		/// <returns>One of the <see cref="T:System.Windows.TextAlignment" /> values. 
		/// 
		/// The default is <see cref="F:System.Windows.TextAlignment.Left" />.</returns>
		public TextAlignment TextAlignment
		{
			get { return (TextAlignment)this.GetValue(TextAlignmentProperty); }
			set { this.SetValue(TextAlignmentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the text decorations to add to a control's text. 
		/// </summary>
		/// <returns>The text decorations that are applied to a control's text.</returns>
		public TextDecorationCollection TextDecorations
		{
			get { return (TextDecorationCollection)this.GetValue(TextDecorationsProperty); }
			set { this.SetValue(TextDecorationsProperty, value); }
		}

		/// <summary>Gets or sets the text contents of a text box.</summary>
		/// <returns>The text contents of the <see cref="T:System.Windows.Controls.TextBox" />.</returns>
		public string Text
		{
		  get { return (string)this.GetValue(TextProperty); }
		  set { this.SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Gets all the lines of text in the text box
		/// </summary>
		/// <returns>Returns all the lines of text in the text box.</returns>
		public List< String > GetLines()
		{
			List< String > oLines = new List< String >();

			// Call only after the template is applied and contains a TextBox named
			// FocusableControl. Lines follow the current wrapping, so results depend on the
			// laid-out width. LineCount is -1 before layout, which gives an empty list.
			TextBox pText = base.Template.FindName( "FocusableControl", this ) as TextBox;
			Int32 nCount = pText.LineCount;
			for( Int32 nIndex = 0; nIndex < nCount; ++nIndex )
			{
				oLines.Add( pText.GetLineText( nIndex ) );
			}

			return( oLines );
		}

		#endregion

		#region Methods that fail when you try to cast

		public override StampElementData CreateNewInstance()
		{
			// Returns a box with default text settings.
			return( new StampTextBox() );
		}
		#endregion 
	}
}
