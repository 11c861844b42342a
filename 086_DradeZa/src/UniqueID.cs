/*
 * Hands out increasing integer IDs, starting at 100001, under a lock.
 */
namespace DradeZa {

    public static class UniqueID {

        private static int BASE_ID = 100000;
        private static object SYNC_ROOT = new object();

        public static int Get() { lock (SYNC_ROOT) { BASE_ID++; return BASE_ID; } }
    }
}
