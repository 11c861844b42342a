/*
 * Creates ImageConverter instances and answers type queries from that class's static input and
 * output type lists. Priority is fixed at 3, IsWellKnown is always true, and Configure returns
 * true without reading the configuration.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Hydra;
using Mirilix.Hydra.Configuration;
using Mirilix.Hydra.Conversion;

namespace Mirilix.Hydra.ImageConversion
{
	public class ImageConverterFactory : IConverterFactory, IConfigurable
	{
		#region IConverterManager Members

		public int Priority
		{
			get
			{
				return 3;
			}
		}

		public IConverter CreateConverter()
		{
			return new ImageConverter();
		}

		public bool SupportsOutputType(string type)
		{
			return ImageConverter.sOutputTypes.Contains(type);
		}

		public bool SupportsInputType(string type)
		{
			return ImageConverter.sInputTypes.Contains(type);
		}

		public bool IsWellKnown
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns the shared static list itself, so a caller that changes it also changes what
		/// SupportsInputType reports.
		/// </summary>
		public ArrayList InputTypes()
		{
			return ImageConverter.sInputTypes;
		}

		public ArrayList OutputTypes()
		{
			return ImageConverter.sOutputTypes;
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
		}
		#endregion

		#region IConfigurable

		public bool Configure(IConfiguration config)
		{
			return true;
		}

		public string LastError
		{
			get { throw new NotImplementedException(); }
		}
		#endregion
	}
}
