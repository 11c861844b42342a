using System;

namespace DradeZa
{
    /// <summary>
    /// Simple Thread Safe Unique ID Generator
    /// </summary>
    public static class UniqueID
    {
        /// <summary>
        /// Gets whole numbers that are unqiue for each thread
        /// </summary>
        /// <returns>Unique integer</returns>
        public static int Get()
        {
            // The lock makes the increment and read one step, so two threads never get the same
            // value; the first value returned is 100001.
            lock (Lock)
                return ++VALUE;
        }

        /// <summary>Starter Value for the unique id</summary>
        private static int VALUE = 100000;
        /// <summary>Thread lock object</summary>
        private static Object Lock = new Object();
    }
}
