/*
 * Splits an ampersand-separated list of key=value pairs into OpenParameter objects and enumerates
 * them in input order. Parse must run before enumeration, and input not marked as coming from a
 * URL must end with "=openactions" in any case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Framework.Support.OpenParameters
{
	internal class OpenParameter
	{
		private string key;
		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		private string val;
		public string Value
		{
			get { return val; }
			set { val = value; }
		}

		public override string ToString()
		{
            return this.Key + "=" + this.Value;
        }
	}

	internal class OpenParameterParser : IEnumerable<OpenParameter>
	{
		//the data this parser is parsing
		string pdata;
		bool fromURL;
		List<OpenParameter> parsedParameters;
		public OpenParameterParser(string pData, bool pFromURL)
		{
			pdata = pData;
			fromURL = pFromURL;
			parsedParameters = new List<OpenParameter>();
		}

		public void Parse()
		{
			string data = pdata;
			if (fromURL == false)
			{
				if (pdata.EndsWith("=openactions", StringComparison.OrdinalIgnoreCase) == false)
				{
					throw new Exception("Missing =OpenActions");
				}
				// Cuts off the 12-character "=openactions" suffix.
				data = pdata.Substring(0, pdata.Length - 12);
			}
			StringBuilder sb = new StringBuilder();
			string curParam = null;
			// Example: "a=1&b=2=OpenActions" becomes "a=1&b=2", giving a=1 and b=2. Each '=' makes
			// the text so far the key, so "a=b=c" yields key b with value c.
			for (int i = 0; i < data.Length; i++)
			{
				char c = pdata[i];
				switch (c)
				{
					case '&':
						AddParameter(curParam, sb.ToString());
						sb.Length = 0;
						curParam = null;
						break;
					case '=':
						curParam = sb.ToString();
						sb.Length = 0;
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			// A trailing pair is added only when its value text is non-empty, so input ending in
			// "key=" adds nothing and raises no error.
			if (sb.Length > 0)
			{
				AddParameter(curParam, sb.ToString());
			}
		}

		private void AddParameter(string key, string val)
		{
			// An empty segment such as "&&", or a segment with no '=', throws here.
			if (string.IsNullOrEmpty(key))
			{
				throw new Exception("Missing Key");
			}
			if (string.IsNullOrEmpty(val))
			{
				throw new Exception("Missing Value");
			}
			OpenParameter param = new OpenParameter();
			param.Key = key;
			param.Value = val;
			parsedParameters.Add(param);
		}
		/// <summary>
		/// Yields only what Parse has added, so the sequence is empty before Parse runs.
		/// </summary>
		public IEnumerator<OpenParameter> GetEnumerator()
		{
			foreach (OpenParameter p in parsedParameters)
			{
				yield return p;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (OpenParameter p in parsedParameters)
			{
				yield return p;
			}
		}
	}
}
