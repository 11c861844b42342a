/*
 * Describes the dwf-to-ps converter to its host and creates new DWFConverter instances on request.
 * Its input and output type lists and checks match the converter's own. Configure accepts any
 * configuration without reading it, and Priority is fixed at 1. ConvertTimeout is a settable value
 * that starts at fifteen minutes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mirilix.Converters
{
	public class DWFConverterFactory : MarshalByRefObject, IConverterFactory
	{
		/// <summary>
		/// Stored in milliseconds: 15 * 60 * 1000 = 900000.
		/// </summary>
		int m_oTimeout = 15 * 60 * 1000; // 15 Minutes

		public DWFConverterFactory()
		{
		}
			
		public string Name
		{
			get { return "DWF Converter Module"; }
		}

		public string ProductName
		{
			get { return Mirilix.Windows.Utilities.Brand.BrandManager.SubProductDWFConverter; }
		}
	
        public bool Configure(Mirilix.Configuration.IConfiguration config)
        {
            return true;
        }

		public int Priority
		{
			get { return 1; }
		}

		public int ConvertTimeout
		{
			get { return m_oTimeout; }
			set { m_oTimeout = value; }
		}

        public IConverter CreateConverter()
        {
            // Each call returns a fresh converter, so the result list one job stores is not shared
            // with another.
            return new DWFConverter();
		}

		public List<String> OutputTypes()
		{
			List<String> ret=new List<string>();
			ret.Add("ps");
			return ret;
		}

		public List<String> InputTypes()
		{
			List<String> ret = new List<string>();
			ret.Add("dwf");
			return ret;
		}

		public bool SupportsOutputType(String type)
		{
			return type == "ps";
		}

		public bool SupportsInputType(String type)
		{
			return type == "dwf";
		}

		public void Dispose()
		{
		}

		#region IConverterFactory Members


		public String LastError
		{
			// Reading this property always throws; conversion errors are reported through
			// job.LastError instead.
			get { throw new NotSupportedException(); }
		}

		#endregion
	}

}
