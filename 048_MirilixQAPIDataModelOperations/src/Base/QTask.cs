using System.Linq;
using Mirilix.Q.API.DataModel.Internal;

namespace Mirilix.Q.API.DataModel.Operations.Base
{
	/// <summary>
	/// Task.  This is the "child" object of a Job that actually does the work.
	/// This class is abstract, so should not be "new"-ed by itself.
	/// </summary>
	public abstract class QTask
	{
		private OperationOptions _options;
		/// <summary>
		/// Set by subclasses; ConversionScriptTask reads it when it builds its body.
		/// </summary>
		public OperationOptions Options
		{
			get 
			{
				return _options;
			}

			set
			{
				_options = value;
			}
		}

		/// <summary>
		/// Creates an Activity from the task
		/// </summary>
		/// <returns>A clean instance of an <see cref="Mirilix.Q.API.DataModel.Internal.Activity"/></returns>
		public virtual Activity CreateActivity()
		{
			return null;
		}
	}
}
