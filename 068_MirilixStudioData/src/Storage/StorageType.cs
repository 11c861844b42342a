/*
 * Picks one of two storage kinds, numbered 0 and 1 in declared order.
 */
namespace Mirilix.Studio.Data.Storage
{
	public enum StorageType
	{
		Dynamo,
		InMemory
	}
}
