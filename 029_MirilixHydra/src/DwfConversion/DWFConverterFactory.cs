/*
 * Gives fixed answers: it accepts any configuration, reports priority 1 and well-known status, and
 * builds a new DWFConverter on each CreateConverter call. Each type list holds one decrypted
 * string. The Supports methods compare against those same strings with ordinal equality, so they
 * agree with what InputTypes and OutputTypes return.
 */
using System;
using System.Collections;
using Mirilix.Hydra.Conversion;
using Mirilix.Hydra.Configuration;
using Demeanor;

namespace Mirilix.Hydra.DwfConversion
{
	/// <summary>
	/// Creates DWF converters.
	/// </summary>
	public class DWFConverterFactory : IConverterFactory
	{
		public DWFConverterFactory()
		{
		}

		#region IConverterFactory Members

		public bool Configure(IConfiguration config)
		{
			return(true);
		}

		public int Priority
		{
			get
			{
				return(1);
			}
		}

		public Conversion.IConverter CreateConverter()
		{
			return(new DWFConverter());
		}

		public bool IsWellKnown
		{
			get
			{
				return(true);
			}
		}

		public ArrayList OutputTypes()
		{
			string[] results = {StringEncryptor.Decrypt("ᓙᓜ")};
			return(new ArrayList(results));
		}

		public ArrayList InputTypes()
		{
			string[] results = {StringEncryptor.Decrypt("ᓍᓠᓏ")};
			return(new ArrayList(results));
		}

		public bool SupportsOutputType(string type)
		{
			return(type == StringEncryptor.Decrypt("ᓙᓜ"));
		}

		public bool SupportsInputType(string type)
		{
			return(type == StringEncryptor.Decrypt("ᓍᓠᓏ"));
		}

		public void Dispose()
		{
		}

		public string LastError
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		#endregion
	}
}
