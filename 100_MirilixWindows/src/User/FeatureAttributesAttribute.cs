using System;

namespace Mirilix.Windows.User
{
	/// <summary>
	/// Marks a method of the feature set as the handler of the feature with the given key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class FeatureAttributesAttribute : Attribute
	{
		public FeatureAttributesAttribute(string pKey)
		{
			Key = pKey;
		}

		/// <summary>
		/// The key of the feature the method handles.
		/// </summary>
		public string Key { get; }
	}
}
