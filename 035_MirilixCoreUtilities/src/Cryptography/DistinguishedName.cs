namespace Mirilix.Core.Utilities.Cryptography
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using Mirilix.Core.Utilities.Email;

	/// <summary>
	/// The distinguished name used in a certificate
	/// </summary>
	public class DistinguishedName
	{
		#region Fields (7)

		/// <summary>
		/// The items
		/// </summary>
		protected Dictionary<string, string> m_oItems;

		/// <summary>
		/// The COMMON name
		/// </summary>
		protected string m_sCommonName;

		/// <summary>
		/// The country
		/// </summary>
		protected string m_sCountry;

		/// <summary>
		/// The email
		/// </summary>
		protected string m_sEmail;

		/// <summary>
		/// The name
		/// </summary>
		protected string m_sName;

		/// <summary>
		/// The organizational unit
		/// </summary>
		protected string m_sOrganizationalUnit;

		/// <summary>
		/// The organization name
		/// </summary>
		protected string m_sOrganizationName;

		#endregion Fields

		#region Constructors (2)

		/// <summary>
		/// Initializes a new instance of the <see cref="DistinguishedName"/> class.
		/// </summary>
		/// <param name="pName">The p name.</param>
		public DistinguishedName(string pName)
		{
			this.m_oItems = new Dictionary<string, string>();
			this.m_sName = pName;
			this.Parse();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DistinguishedName"/> class.
		/// </summary>
		/// <param name="pItems">The p items.</param>
		public DistinguishedName(Dictionary<string, string> pItems)
		{
			this.m_oItems = pItems;
			this.Build();
			this.ParseItems();
		}

		#endregion Constructors


		#region Methods (5)

		// Public Methods (1) 
		/// <summary>
		/// Decodes the distinguished name.
		/// </summary>
		/// <remarks> Replace the encoded email with the decoded email.</remarks>
		/// <param name="pName">Name of the p.</param>
		/// <returns></returns>
		public static string DecodeDistinguishedName(string pName)
		{
			int iEmailIndex = pName.IndexOf(", E=");

			if (iEmailIndex == -1)
				iEmailIndex = pName.IndexOf(",E=");

			if (iEmailIndex == -1)
				return pName;

			iEmailIndex = pName.IndexOf('=', iEmailIndex);
			int iEmailEndIndex = pName.IndexOf(',', iEmailIndex);

			if (iEmailEndIndex == -1)
				iEmailEndIndex = pName.Length;

			string sDecoded = EmailIdnEncoder.Decode(pName.Substring(iEmailIndex + 1, iEmailEndIndex - iEmailIndex - 1));
			pName = pName.Remove(iEmailIndex + 1, iEmailEndIndex - iEmailIndex - 1);
			pName = pName.Insert(iEmailIndex + 1, sDecoded);
			return pName;
		}

		#endregion Methods

		#region Properties (6)

		/// <summary>
		/// Gets the COMMON name.
		/// </summary>
		/// <value>The name of the COMMON.</value>
		public string CommonName
		{
			get { return this.m_sCommonName; }
		}

		/// <summary>
		/// Gets the country.
		/// </summary>
		/// <value>The country.</value>
		public string Country
		{
			get { return this.m_sCountry; }
		}

		/// <summary>
		/// Gets the email.
		/// </summary>
		/// <value>The email.</value>
		public string Email
		{
			get { return this.m_sEmail; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return this.m_sName; }
		}

		/// <summary>
		/// Gets the organizational unit.
		/// </summary>
		/// <value>The organizational unit.</value>
		public string OrganizationalUnit
		{
			get { return this.m_sOrganizationalUnit; }
		}

		/// <summary>
		/// Gets the name of the organization.
		/// </summary>
		/// <value>The name of the organization.</value>
		public string OrganizationName
		{
			get { return this.m_sOrganizationName; }
		}

		#endregion Properties

		private void Parse()
		{
			List<string> oList = new List<string>();
			StringBuilder oItem = new StringBuilder();

			bool bQuoted = false;
			bool bEscaped = false;

			for (int iIndex = 0; iIndex < this.m_sName.Length; iIndex++)
			{
				char cValue = this.m_sName[iIndex];

				switch (cValue)
				{
					case ',':
					case ';':
					case '+':
					{
						if (bQuoted || bEscaped)
						{
							oItem.Append(cValue);
							bEscaped = false;
						}
						else
						{
							if (oItem.Length > 0)
							{
								oList.Add(oItem.ToString());
								oItem.Length = 0;
							}
						}

						break;
					}

					case '\\':
					{
						if (bEscaped)
							oItem.Append(cValue);

						bEscaped = !bEscaped;
						break;
					}

					case '"':
					{
						if (bEscaped)
						{
							oItem.Append(cValue);
							bEscaped = false;
						}
						else
							bQuoted = !bQuoted;

						break;
					}

					default:
					{
						oItem.Append(cValue);
						bEscaped = false;
						break;
					}
				}
			}

			if (oItem.Length > 0)
				oList.Add(oItem.ToString());

			this.m_oItems.Clear();
			foreach (string sItem in oList)
			{
				int iDelimiterIndex = sItem.IndexOf("=");
				string sKey = sItem.Substring(0, iDelimiterIndex).Trim();
				string sValue = sItem.Substring(iDelimiterIndex + 1).Trim();

				if (sKey == "OID.0.9.2342.19200300.100.1.1")
					sKey = "UID";

				if (this.m_oItems.TryGetValue(sKey, out string sExisting))
				{
					StringBuilder oBuilder = new StringBuilder();
					oBuilder.Append(sExisting);
					oBuilder.Append(", ");
					oBuilder.Append(sValue);
					this.m_oItems[sKey] = oBuilder.ToString();
				}
				else
					this.m_oItems.Add(sKey, sValue);
			}

			this.ParseItems();
		}

		private void ParseItems()
		{
			if (!this.m_oItems.TryGetValue("CN", out this.m_sCommonName))
				this.m_sCommonName = string.Empty;

			if (!this.m_oItems.TryGetValue("O", out this.m_sOrganizationName))
				this.m_sOrganizationName = string.Empty;

			if (!this.m_oItems.TryGetValue("OU", out this.m_sOrganizationalUnit))
				this.m_sOrganizationalUnit = string.Empty;

			if (!this.m_oItems.TryGetValue("E", out this.m_sEmail))
				this.m_sEmail = string.Empty;

			if (!this.m_oItems.TryGetValue("C", out this.m_sCountry))
				this.m_sCountry = string.Empty;
		}

		private void Build()
		{
			StringBuilder oBuilder = new StringBuilder();

			bool bFirst = true;
			foreach (string sKey in this.m_oItems.Keys)
			{
				string sValue = this.m_oItems[sKey];

				if (string.IsNullOrEmpty(sValue))
					continue;

				if (!bFirst)
					oBuilder.Append(',');

				bFirst = false;
				oBuilder.Append(sKey);
				oBuilder.Append('=');

				sValue = sValue.Replace("\\", "\\\\");
				sValue = sValue.Replace("\"", "\\\"");

				char[] oSpecialChars = { ',', '+', '=', '"', '<', '>', '#', ';' };

				bool bQuotes = false;
				foreach (char c in oSpecialChars)
				{
					if (sValue.IndexOf(c) >= 0)
						bQuotes = true;
				}

				if (sValue[0] == ' ' || sValue[sValue.Length - 1] == ' ')
					bQuotes = true;

				if (bQuotes)
					oBuilder.Append('"');

				oBuilder.Append(sValue);

				if (bQuotes)
					oBuilder.Append('"');
			}

			this.m_sName = oBuilder.ToString();
		}

		#region Nested Classes (1) 

		public class Builder
		{
			#region Properties (5)

			/// <summary>
			/// Gets or sets the COMMON name.
			/// </summary>
			/// <value>The COMMON name.</value>
			public string CommonName { get; set; }

			/// <summary>
			/// Gets or sets the country.
			/// </summary>
			/// <value>The country.</value>
			public string Country { get; set; }

			/// <summary>
			/// Gets or sets the email.
			/// </summary>
			/// <value>The email.</value>
			public string Email { get; set; }

			/// <summary>
			/// Gets or sets the name of the organization.
			/// </summary>
			/// <value>The name of the organization.</value>
			public string OrganizationName { get; set; }

			/// <summary>
			/// Gets or sets the organization unit.
			/// </summary>
			/// <value>The organization unit.</value>
			public string OrganizationUnit { get; set; }

			#endregion Properties

			#region Methods (2)

			// Private Methods (1) 

			private string MakeQuotedString(string pInput)
			{
				string sResult = pInput;
				sResult = sResult.Replace("\\", "\\\\");
				sResult = sResult.Replace("\"", "\\\"");
				return string.Format("\"{0}\"", sResult);
			}

			// Public Methods (1) 

			/// <summary>
			/// Converts to string.
			/// </summary>
			/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
			public override string ToString()
			{
				StringBuilder oBuilder = new StringBuilder();

				if (!string.IsNullOrEmpty(this.Email))
					oBuilder.AppendFormat("E={0}, ", MakeQuotedString(this.Email));

				if (!string.IsNullOrEmpty(this.CommonName))
					oBuilder.AppendFormat("CN={0}, ", MakeQuotedString(this.CommonName));

				if (!string.IsNullOrEmpty(this.OrganizationUnit))
					oBuilder.AppendFormat("OU={0}, ", MakeQuotedString(this.OrganizationUnit));

				if (!string.IsNullOrEmpty(this.OrganizationName))
					oBuilder.AppendFormat("O={0}, ", MakeQuotedString(this.OrganizationName));

				if (!string.IsNullOrEmpty(this.Country))
					oBuilder.AppendFormat("C={0}, ", MakeQuotedString(this.Country));
				return oBuilder.ToString().TrimEnd(' ', ',');
			}

			#endregion Methods
		}
		#endregion Nested Classes
	}
}
