namespace Mirilix.Core.Utilities.Extensions
{
	/// <summary>
	/// This class exists so we do not have to have constant null-propagating operators `?.`
	/// in our code because not all .NET languages (most famously Boo) support them.
	/// The `thisValue` parameter should not be called as such - rather this can be read as
	/// "thisValue is null or..." or "thisValue is not null and..."
	/// </summary>
	public static class NullableExtensions
	{
		public static bool IsNullOrTrue(this bool? pNullableBool)
		{
			return (pNullableBool == null) || (pNullableBool == true);
		}
		public static bool IsNullOrFalse(this bool? pNullableBool)
		{
			return (pNullableBool == null) || (pNullableBool == false);
		}

		public static bool IsNotNullAndTrue(this bool? pNullableBool)
		{
			return (pNullableBool != null) && (pNullableBool == true);
		}
		public static bool IsNotNullAndFalse(this bool? pNullableBool)
		{
			return (pNullableBool != null) && (pNullableBool == false);
		}
	}
}
