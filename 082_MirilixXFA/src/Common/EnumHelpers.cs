/*
 * Turns a string into a TEnum member by first matching the XML element name in each member's
 * XFAXMLEnumAttribute, then the member's own name, and otherwise returning default(TEnum).
 */
namespace Mirilix.XFA.Common
{
    using System;
    using System.Linq;
    using Mirilix.XFA.DOMAbstractFactory;

    /// <summary>
    /// Enum helper class
    /// </summary>
    internal class EnumHelpers
    {
        /// <summary>
        /// Gets the enum value.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum.</typeparam>
        /// <param name="name">The name.</param>
        /// <returns>Value of enum.</returns>
        public static TEnum GetEnumValue<TEnum>(string name) where TEnum : struct
        {
            var names = Enum.GetNames(typeof(TEnum));
            foreach (var enumIndividualName in names)
            {
                var memInfo = typeof(TEnum).GetMember(enumIndividualName).FirstOrDefault();
                if (memInfo != null)
                {
                    var xmlEnumInfo = memInfo.GetCustomAttributes(typeof(XFAXMLEnumAttribute), false).FirstOrDefault() as XFAXMLEnumAttribute;
                    // The attribute pass runs first, so a member whose XML name equals another
                    // member's name wins over that member.
                    if (xmlEnumInfo != null && xmlEnumInfo.XMLElementName == name)
                    {
                        return (TEnum)Enum.Parse(typeof(TEnum), enumIndividualName);
                    }
                }
            }

            // The name comparison is case-sensitive.
            foreach (var enumIndividualName in names)
            {
                if (enumIndividualName == name)
                {
                    return (TEnum)Enum.Parse(typeof(TEnum), enumIndividualName);
                }
            }

            // With no match, the result is the zero value, which is indistinguishable from a
            // member whose value is zero.
            return default(TEnum);
        }
    }
}
