using System;
using System.Collections;
using System.Windows.Forms;
using Mirilix.Hydra.Configuration;
using SelviDex;

namespace Mirilix.Hydra.Conversion.PluginConversion
{
	/// <summary>
	/// Wraps one plugin described by configuration; the native plugin instance is released on
	/// Dispose, finalization, or application or thread exit, whichever comes first.
	/// </summary>
	public class PluginConverterFactory : IConverterFactory, IConfigurable
	{
        #region data members
        internal PluginDescriptor descriptor;
		internal PushbuttonPub pbPub; //instance of the plugin this descriptor is created from.
		internal object pbPubLock;
		private string lastError;
        #endregion

        #region constructor/destructor
        public int Priority { get { return 1; } }
		
		public PluginConverterFactory()
		{
			pbPubLock = new object();
			// Both events are hooked so the native app is released even if Dispose is never
			// called; the handlers keep this factory reachable until it is disposed.
			System.Windows.Forms.Application.ApplicationExit += new EventHandler(this.Application_ApplicationExit);
			System.Windows.Forms.Application.ThreadExit += new EventHandler(Application_ApplicationExit);
		}
		
		public void Dispose()
		{
			System.Windows.Forms.Application.ApplicationExit -= new EventHandler(this.Application_ApplicationExit);
			System.Windows.Forms.Application.ThreadExit -= new EventHandler(Application_ApplicationExit);
			if(pbPub != null)
			{
				pbPub.ReleaseNativeApp();
				pbPub = null;
			}
		}
		
		~PluginConverterFactory()
		{
			if(pbPub != null)
			{
				// Exceptions are swallowed because a finalizer that throws would end the process.
				try{ pbPub.ReleaseNativeApp(); }catch(Exception){}
				pbPub = null;
			}
		}
        #endregion

        #region IConverterFactory Members

        public IConverter CreateConverter()
        {
            return new PluginConverter(this);
        }

        public bool IsWellKnown
        {
            get { return true; }
        }

        public ArrayList InputTypes()
        {
            return descriptor.InputTypes;
        }

        public bool SupportsInputType(string type)
        {
            return descriptor.InputTypes.Contains(type);
        }

        public ArrayList OutputTypes()
        {
            return descriptor.OutputTypes;
        }

        public bool SupportsOutputType(string type)
        {
            return descriptor.OutputTypes.Contains(type);
        }

        #endregion

        #region IConfigurable Members

        /// <summary>
        /// Configure must run before InputTypes or OutputTypes, which read the descriptor without a
        /// null check.
        /// </summary>
        public bool Configure(IConfiguration config)
        {
            descriptor = new PluginDescriptor();
            return descriptor.Configure(config);
        }

		public string LastError
		{
			get { return lastError; }
		}
        #endregion
		private void Application_ApplicationExit(object sender, EventArgs e)
		{
			if(pbPub != null)
			{
				try{ pbPub.ReleaseNativeApp(); } catch(Exception){}
				pbPub = null;
			}
		}		
	}
}
