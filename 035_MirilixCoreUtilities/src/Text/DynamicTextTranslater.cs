/*
 * Expands &[Name] placeholders in text, either in a plain string or in place through any
 * IStringTranslatable editor. Values come from one snapshot of the local clock, the user name, the
 * file and path arguments, and a dictionary of custom fields. That dictionary and the user
 * override are static, so setting them affects every later translation until they are cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mirilix.Core.Utilities.Text
{
	public class DynamicTextTranslater
	{
		public interface IStringTranslatable
		{
			int Count { get; }
			char GetCharAt(int pIndex);
			void Delete(int pIndex, int pCount);
			void Insert(int pIndex, string pString);
		}

		private class SimpleStringTranslatable : IStringTranslatable
		{
			public SimpleStringTranslatable(string pString)
			{
				m_sString = pString;
			}

			public string Value => m_sString;
			public int Count => m_sString.Length;

			public char GetCharAt(int pIndex)
			{
				return m_sString[pIndex];
			}

			public void Delete(int pIndex, int pCount)
			{
				m_sString = m_sString.Remove(pIndex, pCount);
			}

			public void Insert(int pIndex, string pString)
			{
				m_sString = m_sString.Insert(pIndex, pString);
			}

			private string m_sString;
		}

		static private Dictionary<string, string> CUSTOM_FIELDS;
		static private string USER_OVERRIDE;

		static public void SetCustomFields(Dictionary<string, string> pCustomFields)
		{
			CUSTOM_FIELDS = pCustomFields;
		}

		static public void ClearCustomFields()
		{
			CUSTOM_FIELDS = null;
		}

		static public void SetUserOverride(string pUser)
		{
			USER_OVERRIDE = pUser;
		}

		static public void ClearUserOverride()
		{
			USER_OVERRIDE = null;
		}

		static public string Translate(string pUnformatted, string pFileName, string pPathName)
		{
			var translatable = new SimpleStringTranslatable(pUnformatted);
			Translate(pFileName, pPathName, translatable);

			return translatable.Value;
		}

		static public bool Translate(string pFileName, string pPathName, IStringTranslatable pTranslatable)
		{
			bool bChanged = false;
			DateTime currentTime = DateTime.Now;
			// en-US keeps a fixed month/day/year pattern; any other culture uses its own short
			// date pattern.
			string shortDatePattern = "MM/dd/yyyy";

			CultureInfo cultureInfo = CultureInfo.CurrentCulture;
			if (cultureInfo.Name != "en-US")
			{
				shortDatePattern = cultureInfo.DateTimeFormat.ShortDatePattern;
			}

			StringBuilder identifierBuilder = new StringBuilder();

			for (int i = 0; i < pTranslatable.Count; i++)
			{
				var unichar = pTranslatable.GetCharAt(i);
				// The bound requires at least three characters after the '&': room for '[', one
				// identifier character and ']'.
				if (unichar == '&' && i < (pTranslatable.Count - 3) && pTranslatable.GetCharAt(i + 1) == '[')
				{
					identifierBuilder.Length = 0;
					for (int j = i + 2; j < pTranslatable.Count; ++j)
					{
						bool bFound = false;
						unichar = pTranslatable.GetCharAt(j);

						// On ']' with an unknown or empty name, the scan keeps going and the ']'
						// is not added to the name, so later text joins it. The outer loop still
						// reaches each later '&' on its own.
						if (unichar == ']')
						{
							if (identifierBuilder.Length > 0)
							{
								var identifier = identifierBuilder.ToString();
								string unitext = null;

								switch (identifier)
								{
									case "Date":
										unitext = currentTime.ToString(shortDatePattern);
										break;

									case "Time":
										unitext = currentTime.ToString(cultureInfo.DateTimeFormat.LongTimePattern);
										break;

									// Names are case-sensitive: lowercase mm, mmm and mmmm give
									// the month, while uppercase MM gives minutes.
									case "mm":
										unitext = currentTime.ToString("MM");
										break;

									case "mmm":
										unitext = currentTime.ToString("MMM");
										break;

									case "mmmm":
										unitext = currentTime.ToString("MMMM");
										break;

									case "dd":
										unitext = currentTime.ToString("dd");
										break;

									case "yy":
										unitext = currentTime.ToString("yy");
										break;

									case "yyyy":
										unitext = currentTime.ToString("yyyy");
										break;

									case "HH":
										unitext = currentTime.ToString("HH");
										break;

									case "MM":
										unitext = currentTime.ToString("mm");
										break;

									case "SS":
										unitext = currentTime.ToString("ss");
										break;

									case "User":
										unitext = string.IsNullOrEmpty(USER_OVERRIDE) ? Environment.UserName : USER_OVERRIDE;
										break;

									case "File":
										unitext = pFileName;
										break;

									case "FileNoExt":
										unitext = System.IO.Path.GetFileNameWithoutExtension(pFileName);
										break;

									case "Path":
										unitext = pPathName;
										break;

									// Built-in names are matched first, so a custom field with the
									// same name is never used.
									default:
										if (CUSTOM_FIELDS != null && CUSTOM_FIELDS.TryGetValue(identifier, out var val))
										{
											unitext = val;
										}
										break;
								}

								if (unitext != null)
								{
									var startIndex = i;
									var identifierLength = identifier.Length + 3;
									// Inserting after the placeholder before deleting it keeps
									// startIndex valid. For "&[dd]" at 0, the length is 5: "07"
									// goes in at 5, the first 5 characters are removed, and i
									// becomes 1. The loop's increment then lands past the inserted
									// text, so it is never rescanned.
									pTranslatable.Insert(startIndex + identifierLength, unitext);
									pTranslatable.Delete(startIndex, identifierLength);
									i += unitext.Length - 1;
									bFound = true;
									bChanged = true;
								}
							}
						}
						else
						{
							identifierBuilder.Append(unichar);
						}

						if (bFound)
						{
							break;
						}
					}
				}
			}

			return bChanged;
		}
	}
}
