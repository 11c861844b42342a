using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using DradeZa;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Base class for normal application initialization and handling of a single main document window
	/// </summary>
	public abstract class AApplication : AFramework, IApplication
	{
		protected AApplication() 
			: base()
		{
		}

		/// <summary>
		/// Core singleton access point.
		/// </summary>
		public static new AApplication Core
		{
			// Returns null when the framework singleton is not an AApplication.
			get { return AFramework.Core as AApplication; }
		}
	}
}
