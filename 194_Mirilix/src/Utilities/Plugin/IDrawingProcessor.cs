/*
 * Disposable processor yielding T records from a drawing, a file or a typed input, which can be
 * queried per layout or as a whole.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{
	public interface IDrawingProcessor<T> : IDisposable
	{
		void Process();
		void Process(string pFileName);
		void Process<D>(D pInput);
		IList<T> IntersectsWith(string pLayoutName);
		IList<T> GetAllData();
		string Name { get; }
	}
}
