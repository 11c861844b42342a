/*
 * Routes bound values through an optional IValueConverterWinForms: the Format step, from source to
 * control, calls Convert, and the Parse step, from control to source, calls ConvertBack. Each call
 * gets the desired type, with null for the parameter and the culture. With no converter, values
 * pass through unchanged.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.UI.WinForms.Converters
{
    public class ConverterBinding : Binding
    {
        public ConverterBinding(string propertyName, object dataSource, 
            string dataMember, IValueConverterWinForms converter = null) :
            base(propertyName, dataSource, dataMember)
        {
            Converter = converter;
        }

        /// <summary>
        /// Works like the first constructor, but also sets when the source is updated and passes
        /// formatting as disabled to the base binding.
        /// </summary>
        public ConverterBinding(string propertyName, object dataSource, string dataMember,
            DataSourceUpdateMode dataSourceUpdateMode, IValueConverterWinForms converter = null) :
            base(propertyName, dataSource, dataMember, false, dataSourceUpdateMode)
        {
            Converter = converter;
        }

        public IValueConverterWinForms Converter { get; }

        /// <summary>
        /// Base OnFormat is not called, so the converter's result is the value the control
        /// receives.
        /// </summary>
        protected override void OnFormat(ConvertEventArgs e)
        {
            if (Converter != null)
                e.Value = Converter.Convert(e.Value, e.DesiredType, null, null);
        }

        protected override void OnParse(ConvertEventArgs e)
        {
            if (Converter != null)
                e.Value = Converter.ConvertBack(e.Value, e.DesiredType, null, null);
        }
    }
}
