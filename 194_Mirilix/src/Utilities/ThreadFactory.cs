using System;
using System.Threading;

namespace Mirilix.Utilities
{
    #region ThreadFactory Class
    /// <summary>
    /// This class encapsulates the creation of the threads in the Studio PDF.  This
    /// class guarantees that the threads created will be configured correctly for use
    /// in the application.
    /// </summary>
    public static class ThreadFactory
    {
        /// <summary>
        /// Every Create overload, and so every CreateBackgroundThread overload, passes its thread
        /// through here. A setting added here therefore applies to all threads this class creates;
        /// for now the threads are left as constructed.
        /// </summary>
        private static void ConfigureThread(Thread pThread)
        {
        }
        #region Foreground Thread methods
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ParameterizedThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        public static Thread Create(ParameterizedThreadStart pStart)
        {
            // The thread is returned unstarted; the caller must call Start.
            Thread thread = new Thread(pStart);
            ConfigureThread(thread);
            return thread;
        }
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        public static Thread Create(ThreadStart pStart)
        {
            Thread thread = new Thread(pStart);
            ConfigureThread(thread);
            return thread;
        }
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ParameterizedThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <param name="pMaxStackSize">
        /// The maximum stack size to be used by the thread, or 0 to use the default maximum stack
        /// size specified in the header for the executable.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        public static Thread Create(ParameterizedThreadStart pStart, int pMaxStackSize)
        {
            // The Thread constructor throws ArgumentOutOfRangeException for a negative
            // pMaxStackSize; 0 uses the executable's default stack size.
            Thread thread = new Thread(pStart, pMaxStackSize);
            ConfigureThread(thread);
            return thread;
        }
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <param name="pMaxStackSize">
        /// The maximum stack size to be used by the thread, or 0 to use the default maximum stack
        /// size specified in the header for the executable.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        public static Thread Create(ThreadStart pStart, int pMaxStackSize)
        {
            Thread thread = new Thread(pStart, pMaxStackSize);
            ConfigureThread(thread);
            return thread;
        }
        #endregion

        #region Background Thread methods
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ParameterizedThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        /// <remarks>
        /// The created thread is a background thread.
        /// </remarks>
        public static Thread CreateBackgroundThread(ParameterizedThreadStart pStart)
        {
            // IsBackground is set after ConfigureThread, so it overrides any value set there. A
            // background thread does not keep the process alive when the last foreground thread
            // ends.
            Thread thread = Create(pStart);
            thread.IsBackground = true;
            return thread;
        }
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        /// <remarks>
        /// The created thread is a background thread.
        /// </remarks>
        public static Thread CreateBackgroundThread(ThreadStart pStart)
        {
            // Same as the overload above; the thread is returned unstarted.
            Thread thread = Create(pStart);
            thread.IsBackground = true;
            return thread;
        }
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ParameterizedThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <param name="pMaxStackSize">
        /// The maximum stack size to be used by the thread, or 0 to use the default maximum stack
        /// size specified in the header for the executable.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        /// <remarks>
        /// The created thread is a background thread.
        /// </remarks>
        public static Thread CreateBackgroundThread(ParameterizedThreadStart pStart, int pMaxStackSize)
        {
            Thread thread = Create(pStart, pMaxStackSize);
            thread.IsBackground = true;
            return thread;
        }
        /// <summary>
        /// Creates a new thread and sets it up with all the settings we want in our threads.
        /// </summary>
        /// <param name="pStart">
        /// A System.Threading.ThreadStart delegate that represents the methods to
        /// be invoked when this thread begins executing.
        /// </param>
        /// <param name="pMaxStackSize">
        /// The maximum stack size to be used by the thread, or 0 to use the default maximum stack
        /// size specified in the header for the executable.
        /// </param>
        /// <returns>The thread that has been created.</returns>
        /// <exception cref="ArgumentNullException">pStart is null</exception>
        /// <remarks>
        /// The created thread is a background thread.
        /// </remarks>
        public static Thread CreateBackgroundThread(ThreadStart pStart, int pMaxStackSize)
        {
            Thread thread = Create(pStart, pMaxStackSize);
            thread.IsBackground = true;
            return thread;
        }
        #endregion
    }
    #endregion
}
