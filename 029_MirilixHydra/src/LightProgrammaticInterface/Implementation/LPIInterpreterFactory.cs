using Mirilix.Configuration;
using Mirilix.Hydra;
using Mirilix.Utilities;
using Mirilix.Hydra.Interpretation;

namespace Mirilix.Hydra.LightProgrammaticInterface.Implementation
{
	/// <summary>
	/// Interpreter Factory for LPI requests.
	/// </summary>
	public class LPIInterpreterFactory : IInterpreterFactory
	{
		public LPIInterpreterFactory ()
		{

		}
		#region IInterpreterFactory Members

		/// <summary>
		/// Creates a <see cref="LPIInterpreter"></see>.
		/// </summary>
		/// <returns>The <see cref="LPIInterpreter"></see></returns>
		public IConfigurable Create()
		{
			// Hands out one shared instance, so every created interpreter is the same object and
			// Dispose here releases nothing.
			return LPIInterpreter.instance;
		}

		#endregion

		#region IFactory Members

		public void Dispose()
		{
			
		}

		#endregion
	}
}
