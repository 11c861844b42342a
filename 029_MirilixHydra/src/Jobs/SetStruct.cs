/*
 * Serializable record of one named setting, with its value, plugin and a restore flag.
 */
using System;

namespace Mirilix.Hydra.Jobs
{
	[Serializable]
	public struct SetStruct
	{
		public string name;
		public string value;
		public string plugin;
		public bool restore;
	}
}
