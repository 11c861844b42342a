/*
 * BindingProxy is a Freezable that carries a single Data dependency property; declared in XAML
 * resources, it takes part in Freezable's inheritance context, so a binding on Data lets elements
 * outside the visual tree reach that data.
 */
using System.Windows;
using System.Windows.Controls;
using static System.Windows.Forms.ScrollBar;
using Mirilix.Core;
using Mirilix.Windows.Tabs.ToolChest2;
using System.Runtime;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.WPF;
using Application = System.Windows.Application;
using Size = System.Windows.Size;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// Grant a cleaner xaml access to the tool position data 
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(name: "Data", propertyType: typeof(object), ownerType: typeof(BindingProxy), typeMetadata: new UIPropertyMetadata(defaultValue: null));

        /// <summary>
        /// Freezable calls this factory when it needs a new instance, for example while cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
    }
}
