/*
 * Holds one process-wide storage type in a static field. It starts as Dynamo and any later
 * assignment replaces it for all callers.
 */
namespace Mirilix.Studio.Data.Storage
{
    public class StorageFactory
    {
        private static StorageType storage;

        public static StorageType Storage
        {
            get
            {
                return storage;
            }

            set
            {
                storage = value;
            }
        }

        static StorageFactory()
        {
            Storage = StorageType.Dynamo;
        }
    }
}
