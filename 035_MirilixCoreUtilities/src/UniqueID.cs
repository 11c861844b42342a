/*
 * Hands out increasing int IDs under a lock, so concurrent callers never share one; the first call
 * returns 0x186a1.
 */
namespace Mirilix.Core.Utilities
{
    public static class UniqueID
    {
        private static int BASE_ID = 0x186a0;
        private static object SYNC_ROOT = new object();

        public static int Get()
        {
            lock (SYNC_ROOT)
            {
                BASE_ID++;
                return BASE_ID;
            }
        }
    }
}
