/*
 * Maps between enum members and the XML names given to them by XFAXMLEnumAttribute, using
 * reflection. GetEnumValue first compares a name with each member's attribute name, then with the
 * member names themselves, and returns default(TEnum) when neither matches. GetStringValue goes
 * the other way: it returns the first attribute's XML name, or the member name when the member has
 * no attribute.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Mirilix.Core.XFA.Common
{
    internal static class EnumHelpers // static: its callers read GetStringValue as an extension (value.GetStringValue())
    {
        public static TEnum GetEnumValue<TEnum>(string name) where TEnum : struct
        {
            string[] names = Enum.GetNames(typeof(TEnum));

            foreach (string enumName in names)
            {
                MemberInfo enumMemInfo = typeof(TEnum).GetTypeInfo().DeclaredMembers
                    .FirstOrDefault(m => (m.Name == enumName));
                if (enumMemInfo != null)
                {
                    // Only the first attribute is tested, although the attribute allows several
                    // per field.
                    var attr = (DOMAbstractFactory.XFAXMLEnumAttribute)enumMemInfo.GetCustomAttributes(typeof(DOMAbstractFactory.XFAXMLEnumAttribute), false).FirstOrDefault();
                    if (attr != null && attr.XMLElementName == name)
                    {
                        return (TEnum)Enum.Parse(typeof(TEnum), enumName);
                    }
                }
            }

            // if we didn't find a match on the XMLElementName name, look for direct name
            foreach (string enumName in names)
            {
                if (enumName == name)
                {
                    return (TEnum)Enum.Parse(typeof(TEnum), enumName);
                }
            }
            // An unmatched or null name yields the zero value of the enum, so a miss cannot be
            // told apart from a real match on that value.
            return default(TEnum);
        }

        public static string GetStringValue(this Enum value)
        {
            string output = value.ToString();

            DOMAbstractFactory.XFAXMLEnumAttribute[] attributes = value.GetType().GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttributes(
                typeof(DOMAbstractFactory.XFAXMLEnumAttribute),
                false) as DOMAbstractFactory.XFAXMLEnumAttribute[];
            if (attributes.Length > 0)
            {
                output = attributes[0].XMLElementName;
            }
            return output;
        }
    }
}
