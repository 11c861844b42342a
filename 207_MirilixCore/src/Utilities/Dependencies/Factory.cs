/*
 * Holds one process-wide IFactory in a static field that Create sets and Worker reads. Create must
 * run before Worker is used, or Worker returns null. Subclasses supply the abstract service
 * methods.
 */
using System.Reflection;
using Mirilix.Core.Logger;

using Mirilix.Core.Utilities.Path;

namespace Mirilix.Core.Utilities.Dependencies
{
	public abstract class Factory : IFactory
	{
		static private IFactory m_worker;

		//
		// Properties
		//

		static public IFactory Worker
		{
			get { return m_worker; }
		}

		//
		// Public methods
		//

		static public void Create(IFactory pFactory)
		{
			// A later call replaces the earlier worker.
			m_worker = pFactory;
		}

		//
		// Abstract methods
		//

		public abstract IProductInformation GetProductInformation();
		public abstract IUIMsgBox CreateMsgBox(string pResource, Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile);
		public abstract ILogger GetLogger();
		public abstract IPathResolver GetPathResolver();
	}
}
