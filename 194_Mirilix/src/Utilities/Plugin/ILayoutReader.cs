/*
 * Adds Process overloads with a pSkipModel flag to a layout-data processor.
 */
using System;

namespace Mirilix.Utilities.Plugin
{
	public interface ILayoutReader : IDrawingProcessor<LayoutData>, IDisposable
	{
		void Process(bool pSkipModel);
		void Process(string pFileName, bool pSkipModel);
		void Process<D>(D pInput, bool pSkipModel);
	}
}
