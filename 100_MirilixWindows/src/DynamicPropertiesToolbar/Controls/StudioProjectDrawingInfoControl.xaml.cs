using System;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.DynamicPropertiesToolbar.Controls
{
    /// <summary>
    /// Interaction logic for StudioProjectDrawingInfoControl
    /// </summary>
    public partial class StudioProjectDrawingInfoControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the StudioProjectDrawingInfoControl.
        /// </summary>
        public StudioProjectDrawingInfoControl()
        {
            // Loads the markup from the .xaml file, which names this instance "control" so that
            // bindings in the markup can refer to the control's own properties.
            this.InitializeComponent();
        }

        #region DependencyPropertys

        /// <exclude />
        public static readonly DependencyProperty DateIssuedProperty =
            DependencyProperty.Register(nameof(DateIssued), typeof(DateTimeOffset?),
                typeof(StudioProjectDrawingInfoControl), new PropertyMetadata(default));

        /// <summary>
        /// The Date That the document was issued on
        /// </summary>
        public DateTimeOffset DateIssued
        {
            get { return (DateTimeOffset?)GetValue(DateIssuedProperty) ?? default(DateTimeOffset); }
            // Storing through SetValue rather than a field lets bindings, styles and animations on
            // DateIssuedProperty read and change the value.
            set { SetValue(DateIssuedProperty, value); }
        }

        /// <exclude />
        public static readonly DependencyProperty LastModifiedProperty =
            DependencyProperty.Register(nameof(LastModified), typeof(DateTimeOffset?),
                typeof(StudioProjectDrawingInfoControl), new PropertyMetadata(default));

        /// <summary>
        /// The Date that the document was last modified on
        /// </summary>
        public DateTimeOffset LastModified
        {
            get { return (DateTimeOffset?)GetValue(LastModifiedProperty) ?? default(DateTimeOffset); }
            // As with DateIssued, SetValue keeps the value in the dependency property so bindings
            // on LastModifiedProperty are notified.
            set { SetValue(LastModifiedProperty, value); }
        }

        /// <exclude />
        public static readonly DependencyProperty CreatedByProperty =
            DependencyProperty.Register(nameof(CreatedBy), typeof(string),
                typeof(StudioProjectDrawingInfoControl), new PropertyMetadata(default));

        /// <summary>
        /// The CreatorName
        /// </summary>
        public string CreatedBy
        {
            // Until a value is set, this returns null, because the registered default for this
            // property is null.
            get { return (string)this.GetValue(CreatedByProperty); }
            set { this.SetValue(CreatedByProperty, value); }
        }
        #endregion
    }
}
