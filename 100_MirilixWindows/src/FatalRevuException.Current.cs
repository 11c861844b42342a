/*
 * Exception whose message is the localized CoreLoc fatal Revu error text.
 */
using System;

using Mirilix.Core.Localization;

namespace Mirilix.Windows
{
	public class FatalRevuException : Exception
	{
		public FatalRevuException() : base(CoreLoc.Translated.ErrorFatalRevu)
		{
		}
	}
}
