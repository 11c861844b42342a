/*
 * Runs delegates on the main thread. The Invoke overloads return results, BeginInvoke returns
 * nothing, and InvokeRequired and CanInvoke report state.
 */
using System;

namespace Mirilix.Core.Utilities
{
	public interface IMainThreadInvoker
	{
		void BeginInvoke(Action pAction);
		void BeginInvoke(Delegate pDelegate, params object[] pArgs);
		void Invoke(Action pAction);
		T Invoke<T>(Func<T> pFunc);
		object Invoke(Delegate pDelegate, params object[] pArgs);
		bool InvokeRequired { get; }
		bool CanInvoke { get; }
	}
}
