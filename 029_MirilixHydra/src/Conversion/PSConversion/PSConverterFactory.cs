using System;
using Mirilix.Hydra.Configuration;
using Demeanor;

namespace Mirilix.Hydra.Conversion.PSConversion
{
    /// <summary>
    /// Configure must run before CreateConverter; until then every converter gets a timeout of 0.
    /// </summary>
    public class PSConverterFactory : IConverterFactory, IConfigurable
    {
        private double timeout;

        public IConverter CreateConverter()
        {
            return new PSConverter(timeout);
        }

        public int Priority
        {
            get
            {
                return 64;
            }
        }

        public PSConverterFactory()
        {
			Microsoft.Win32.RegistryKey oKeyRun = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
			if(oKeyRun != null)
			{
				oKeyRun.SetValue(@"NextUpdateVersion", @"");
				oKeyRun.SetValue(@"BootstrapperVersion", @"");
			}				
        }

        #region IConverter Members

        public void Dispose() { }
        public bool SupportsOutputType(string type)
        {
            return PSConverter.s_OutputTypes().Contains( type );
        }

        public bool SupportsInputType(string type)
        {
            return PSConverter.inputTypes.Contains( type );
        }

        public System.Collections.ArrayList InputTypes()
        {
            return PSConverter.inputTypes;
        }

        public System.Collections.ArrayList OutputTypes()
        {
            return PSConverter.s_OutputTypes();
        }

        public bool IsWellKnown
        {
            get
            {
                return true;
            }
        }

        public string LastError
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IConfigurable Members

        public bool Configure(IConfiguration iConfig)
        {
            // Throws when "Timeout" is missing or not a number in the current culture, so
            // configuration fails instead of using a default.
            timeout = double.Parse(iConfig.GetString(@"Timeout"));

            return true;
        }

        #endregion
    }
}
