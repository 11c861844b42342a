using System;
using System.ComponentModel;
using System.Globalization;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Shows an enum value as its Description attribute text and parses that text back, falling
	/// back to the member name when no description exists.
	/// </summary>
	public class EnumDescriptionConverter : EnumConverter
	{
		private Type CachedEnumType;

		/// <summary>
		/// When we create the EnumDescriptionConverter, we have to say what Type it's
		/// converting for. So We have to pass that along to the base class
		/// </summary>
		public EnumDescriptionConverter(Type type) :
			base(type)
		{
			// Kept separately because every conversion reflects over this type's fields.
			CachedEnumType = type;
		}

		/// <summary>
		/// This is used by the TypeConverter framework to determine if we want to be
		/// able to convert To a certain type
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type pToType)
		{
			// Only string targets are offered, so the base enum conversions to other types are not
			// advertised.
			if(pToType == typeof(string))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Once we commit to converting, this function actually performs the conversion
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext pContext, CultureInfo pCulture, object pValue, Type pToType)
		{
			// get the field for the current value (whatever it might be)
			string sName = Enum.GetName(CachedEnumType, pValue);
			if (sName == null)
			{
				return pValue.ToString();
			}
			System.Reflection.FieldInfo oFieldInfo = CachedEnumType.GetField(sName);

			// get the description attribute of the specified field
			DescriptionAttribute oDescriptionAttribute = System.Attribute.GetCustomAttribute(oFieldInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;

			// if we found one, return it
			if (oDescriptionAttribute != null)
			{
				return oDescriptionAttribute.Description; // return the desc
			}
			else // if we didn't find one, fall through and just return the original
			{
				// Members without a Description attribute display as their plain name, which
				// ConvertFrom can still parse through Enum.Parse.
				return pValue.ToString(); // return the name
			}
		}

		public override bool CanConvertFrom(ITypeDescriptorContext pContext, Type pFromType)
		{
			if(pFromType == typeof(string))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override object ConvertFrom(ITypeDescriptorContext pContext, CultureInfo pCulture, object pVvalue)
		{
			// A null input throws here rather than returning a default value.
			String sValue = pVvalue.ToString();

			// now we want to enumerate the fields, checking to see if any of the descriptions match the value
			foreach (System.Reflection.FieldInfo oFieldInfo in CachedEnumType.GetFields())
			{
				DescriptionAttribute oDescriptionAttribute = System.Attribute.GetCustomAttribute(oFieldInfo, typeof(DescriptionAttribute)) as DescriptionAttribute;
				// Comparison is exact and case-sensitive; the first field whose description
				// matches wins if two share the same text.
				if (oDescriptionAttribute != null && sValue == oDescriptionAttribute.Description)
				{
					// The field name goes through Enum.Parse so the result is a boxed value of the
					// enum type.
					return Enum.Parse(CachedEnumType, oFieldInfo.Name);
				}
			}

			// we're going to try to get the value out of the original text/string:
			return Enum.Parse(CachedEnumType, sValue);
		}
	}
}
