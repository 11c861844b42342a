/*
 * A settable singleton. Instance returns whatever was assigned through its setter, and otherwise a
 * lazily created private default, so assigning null falls back to that default. ProductName and
 * Reader are static and shared regardless of instance.
 */
using System;

namespace Mirilix.Studio.Client
{
	public sealed class LegacyStudioContainer
	{
		private LegacyStudioContainer()
		{
		}

		private static LegacyStudioContainer _instance = null;
		private static readonly System.Lazy<LegacyStudioContainer> instance = new System.Lazy<LegacyStudioContainer>(() => new LegacyStudioContainer());

		public static LegacyStudioContainer Instance
		{
			get
			{
				if (_instance != null)
				{
					return _instance;
				}
				else
				{
					return instance.Value;
				}
			}
			set
			{
				_instance = value;
			}
		}
		public static string ProductName { get; set; }
		public static bool Reader { get; set; }
	}
}
