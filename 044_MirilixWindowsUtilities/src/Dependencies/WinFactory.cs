using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Utilities.Paths;

namespace Mirilix.Windows.Utilities.Dependencies
{
	/// <summary>
	/// Framework level WinForms factory to generate Win versions of the various platform services.  
	/// </summary>
	public class WinFactory : IFactory
	{
		/// <summary>
		/// Each service below is created on first request and then shared by all callers of this
		/// factory instance. Nothing locks the null check.
		/// </summary>
		WinProductInformation m_oProductInformation = null;
		WinLogger m_oLogger = null;
		DefaultPathResolver m_pathResolve = null;
		
		/// <summary>
		/// Runs once per factory, before any service is handed out.
		/// </summary>
		public WinFactory()
		{
			// make sure the Web proxy properties are set
			Mirilix.Utilities.WebUtilInfo.CheckProxyRequired();
		}

		/// <summary>
		/// Get the platform specific product class containing all product dependent
		/// strings.
		/// </summary>
		/// <returns></returns>
		public IProductInformation GetProductInformation()
		{
			if (m_oProductInformation == null)
			{
				m_oProductInformation = new WinProductInformation();
			}
			
			return m_oProductInformation;
		}

		/// <summary>
		/// Create an object supporting the IMsgBox interface.
		/// </summary>
		/// <returns>IMsgBox object.</returns>
		public IUIMsgBox CreateMsgBox(string pResource, System.Reflection.Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile)
		{
			// Unlike the getters, this returns a new dialog on every call, so each message box
			// carries its own title, help file and logger.
			return new WinMsgBox(pResource, pAssembly, pHelpFile, pTitle, pLogFile);
		}

		/// <summary>
		/// Create an object supporting the ILog interface.
		/// </summary>
		/// <returns>ILog object.</returns>
		public ILogger GetLogger()
		{
			if (m_oLogger == null)
			{
				m_oLogger = new WinLogger();
			}

			return m_oLogger;
		}

		/// <summary>
		/// Create an object supporting the IPathResolver interface.
		/// </summary>
		/// <returns>IPathResolver object.</returns>
		public Mirilix.Core.Utilities.Path.IPathResolver GetPathResolver()
		{
			if (m_pathResolve == null)
			{
				m_pathResolve = new DefaultPathResolver();
			}

			return m_pathResolve;
		}
	}
}
