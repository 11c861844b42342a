/*
 * Converts enum values to and from display text using the DescriptionAttribute on each enum
 * member, falling back to the member name when a member has no description. ConvertTo turns a
 * value into its description, and ConvertFrom scans the enum's fields for a matching description
 * before parsing the text as a member name. Both directions work only with strings.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Mirilix.Windows.Tabs.Studio
{
    public class EnumDescriptionConverter : EnumConverter
    {
        /// <summary>
        /// The enum type passed to the constructor; every reflection lookup below runs against it.
        /// </summary>
        private Type _enumType;
        public EnumDescriptionConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type pToType)
        {
            // Only string is reported as a target, so any other conversion the base EnumConverter
            // could offer is not advertised.
            return pToType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext pContext,
            CultureInfo pCulture, object pValue, Type pToType)
        {
            // The field is looked up by name; a value with no single name, such as combined
            // flags, is shown as its plain text.
            string name = Enum.GetName(_enumType, pValue);
            if (name == null)
                return pValue.ToString();
            FieldInfo fieldInfo = _enumType.GetField(name);
            DescriptionAttribute descriptionAttr =
                Attribute.GetCustomAttribute(fieldInfo,
                typeof(DescriptionAttribute)) as DescriptionAttribute;

            if (descriptionAttr != null)
                return descriptionAttr.Description;

            // A single named member without a Description shows its member name.
            return pValue.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext pContext,
            Type pFromType)
        {
            return pFromType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext pContext,
            CultureInfo pCulture, object pVvalue)
        {
            string strValue = pVvalue.ToString();

            // The first field whose description exactly equals the text wins, and the comparison
            // is case-sensitive; fields without a description, including the enum's instance value
            // field, are skipped.
            foreach (FieldInfo fieldInfo in _enumType.GetFields())
            {
                DescriptionAttribute descriptionAttr =
                    Attribute.GetCustomAttribute(fieldInfo,
                    typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (descriptionAttr != null &&
                    strValue == descriptionAttr.Description)
                    return Enum.Parse(_enumType, fieldInfo.Name);
            }

            // With no description match, Enum.Parse accepts a member name or a numeric string and
            // throws ArgumentException for anything else.
            return Enum.Parse(_enumType, strValue);
        }
    }
}
