/*
 * Declares a WPF menu item that names its vector image by string and adds display settings as
 * dependency properties. Its one behaviour is in OnMouseEnter, which can open the submenu on hover
 * when ExpandOnHover is set. The other properties only store values for a style or template to
 * use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Image;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class NonCheckableSVGMenuItem : MenuItem
    {
        /// <summary>
        /// Registered without metadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(string), typeof(NonCheckableSVGMenuItem));
        public static readonly DependencyProperty ExpandOnHoverProprety = DependencyProperty.Register("ExpandOnHover", typeof(bool), typeof(NonCheckableSVGMenuItem), new PropertyMetadata(false));  
        /// <summary>
        /// Defaults to true; both visibility properties below default to Visible.
        /// </summary>
        public static readonly DependencyProperty ShowFeedbackOnMouseActionsProperty = DependencyProperty.Register("ShowFeedbackOnMouseActions", typeof(bool), typeof(NonCheckableSVGMenuItem), new PropertyMetadata(true));
        public static readonly DependencyProperty ImageVisibilityProperty = DependencyProperty.Register("ImageVisibility", typeof(Visibility), typeof(NonCheckableSVGMenuItem), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty GestureTextVisibilityProperty = DependencyProperty.Register("GestureTextVisibility", typeof(Visibility), typeof(NonCheckableSVGMenuItem), new PropertyMetadata(Visibility.Visible));

        /// <summary>
		/// Value must be a valid vector image name
		/// </summary>
        public string Image
        {
            // Reading through "as string" returns null when no value is set, instead of throwing
            // on a cast.
            get => GetValue(ImageProperty) as string;
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public bool ExpandOnHover
        {
            get => (bool)GetValue(ExpandOnHoverProprety);
            set
            {
                SetValue(ExpandOnHoverProprety, value);
            }
        }

        /// <summary>
        /// The base handler runs first, then the submenu is opened only when the item has children
        /// and ExpandOnHover is true; closing is left to the usual MenuItem behaviour.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (HasItems && ExpandOnHover)
            {
                IsSubmenuOpen = true;
            }
        }

        public bool ShowFeedbackOnMouseActions
        {
            get => (bool)GetValue(ShowFeedbackOnMouseActionsProperty);
            set => SetValue(ShowFeedbackOnMouseActionsProperty, value);
        }

        public Visibility ImageVisibility
        {
            get => (Visibility)GetValue(ImageVisibilityProperty);
            set => SetValue(ImageVisibilityProperty, value);
        }

        public Visibility GestureTextVisibility
        {
            get => (Visibility)GetValue(GestureTextVisibilityProperty);
            set => SetValue(GestureTextVisibilityProperty, value);
        }
    }
}
