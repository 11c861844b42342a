/*
 * Reports product, company, version and environment details. Most values pass straight through
 * from brand, version and web utility helpers, and a few are read from the local machine registry.
 * Missing registry keys give empty strings rather than errors.
 */
using System;
using System.Text;

using DradeZa.Dependencies;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;

using Microsoft.Win32;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinProductInformationBase : IProductInformation
	{
		public virtual string ProductNameShort
		{
			get { return BrandManager.ProductNameShort; }
		}

		public virtual string SubProductPDFLibrary
		{
			get { return BrandManager.SubProductPDFLibrary; }
		}

		public virtual string CompanyNameLong
		{
			get { return BrandManager.CompanyNameLong; }
		}

		/// <summary>
		/// Setting to 15. Cannot change the major version after release.
		/// </summary>
		public virtual string MajorVersion
		{
			get { return 15.ToString(); }
		}

		public virtual string OSVersionString
		{
			get { return VersionUtil.OSVersionString; }
		}

		public virtual string GetAdditionalDotNetVersion()
		{
			// Joins the Version values of the .NET 3.0 and 3.5 setup keys with " - " when both
			// exist, and gives just one when only one exists. It returns an empty string if
			// neither key exists or if any registry read throws.
			try
			{
				StringBuilder sb = new StringBuilder();
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\NET Framework Setup\NDP\v3.0", false);
				if (key != null)
				{
					sb.Append((string)key.GetValue("Version"));
					key.Close();
				}
				key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\NET Framework Setup\NDP\v3.5", false);
				if (key != null)
				{
					if (sb.Length > 0)
						sb.Append(" - ");
					sb.Append((string)key.GetValue("Version"));
					key.Close();
				}
				return sb.ToString();
			}
			catch { }

			return string.Empty;
		}

		public virtual string URLProductUpdates
		{
			get { return BrandManager.URLProductUpdates; }
		}

		public virtual string GetUserAgentString(bool pForWebService)
		{
			return WebUtilInfo.GetUserAgentString(pForWebService);
		}

		public virtual String Build
		{
			get
			{
				RegistryKey roaming = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Pushbutton PDF", false);
				if (roaming != null)
				{
					// The result is an empty string when the value is missing and null when the
					// value is not a string.
					var value = roaming.GetValue("VersionBuildNo", String.Empty) as String;
					roaming.Close();
					return value;
				}

				return String.Empty;
			}
		}

		public virtual String LogFolderLocation
		{
			get
			{
				// GetTempPath ends with a directory separator, so plain concatenation yields a
				// folder inside the temp directory.
				return System.IO.Path.GetTempPath() + "Mirilix Software";
            }
		}

		/// <summary>
		/// The version of the operating system the program runs on.
		/// </summary>
		public virtual String DeviceVersion
		{
			get { return Environment.OSVersion.Version.ToString(); }
		}
	}
}
