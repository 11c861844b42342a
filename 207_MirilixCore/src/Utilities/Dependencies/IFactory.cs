/*
 * Defines what a platform implementation supplies: product information, a logger, a path resolver
 * and message boxes.
 */
using System.Reflection;
using Mirilix.Core.Logger;

using Mirilix.Core.Utilities.Path;

namespace Mirilix.Core.Utilities.Dependencies
{
	public interface IFactory
	{
		//
		// Abstract methods
		//

		IProductInformation GetProductInformation();
		ILogger GetLogger();
		IUIMsgBox CreateMsgBox(string pResource, Assembly pAssembly, string pHelpFile, string pTitle, ILogger pLogFile);
		IPathResolver GetPathResolver();
	}
}
