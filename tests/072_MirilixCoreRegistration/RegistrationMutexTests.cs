using System;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Mirilix.Tests.CoreRegistration
{
    // RegistrationMutex is internal to Mirilix.Core.Registration (reached by reflection). Its exit handler is the one
    // Dependencies.Factory hands to hosts (WinFactory hooks it to Application.ApplicationExit).
    [Collection("Registration")]
    public class RegistrationMutexTests
    {
        private static readonly Type RM = typeof(Mirilix.Core.Registration.Dependencies.Factory).Assembly
            .GetType("Mirilix.Core.Registration.RegistrationMutex", true);
        private const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static string Key => (string)RM.GetProperty("RegistrationCoreMutexKey", Any).GetValue(null);
        private static object New() => Activator.CreateInstance(RM, Any, null, new object[] { Key }, null);
        private static bool GetLock(object m) => (bool)RM.GetMethod("GetLock", Any).Invoke(m, new object[] { 3 });
        private static void FreeLock(object m) => RM.GetMethod("FreeLock", Any).Invoke(m, null);

        // Whether another thread can take the named registration mutex right now.
        private static bool FreeForOthers()
        {
            bool free = false;
            var t = new Thread(() =>
            {
                using (var other = new Mutex(false, Key))
                {
                    free = other.WaitOne(0);
                    if (free) other.ReleaseMutex();
                }
            });
            t.Start();
            t.Join();
            return free;
        }

        [Fact]
        public void Lock_holds_the_named_mutex_until_freed_and_exit_handler_turns_locking_off()
        {
            RM.GetMethod("TurnOnMutexes", Any).Invoke(null, null);
            try
            {
                object m = New();
                Assert.True(GetLock(m));
                Assert.False(FreeForOthers());
                FreeLock(m);
                Assert.True(FreeForOthers());

                var exit = (Action<object, EventArgs>)RM.GetProperty("ApplicationExitHandler", Any).GetValue(null);
                exit(null, EventArgs.Empty);

                // after exit, GetLock reports locking off and leaves the mutex untaken
                object after = New();
                Assert.False(GetLock(after));
                Assert.True(FreeForOthers());
            }
            finally
            {
                RM.GetMethod("TurnOnMutexes", Any).Invoke(null, null);
            }
        }

        [Fact]
        public void A_lock_skipped_while_exit_waits_for_a_holder_is_freed_without_error()
        {
            RM.GetMethod("TurnOnMutexes", Any).Invoke(null, null);
            var held = new ManualResetEventSlim();
            var done = new ManualResetEventSlim();
            var holder = new Thread(() =>
            {
                using (var other = new Mutex(false, Key))
                {
                    other.WaitOne();
                    held.Set();
                    done.Wait();
                    other.ReleaseMutex();
                }
            });
            var exit = (Action<object, EventArgs>)RM.GetProperty("ApplicationExitHandler", Any).GetValue(null);
            var exiting = new Thread(() => exit(null, EventArgs.Empty));
            try
            {
                holder.Start();
                held.Wait();
                // Exit switches registration locking off, then waits for the holder.
                exiting.Start();
                while ((bool)RM.GetField("bInternalRegistrationLock", Any).GetValue(null))
                    Thread.Sleep(10);

                object m = New();
                Assert.False(GetLock(m));
                FreeLock(m);
            }
            finally
            {
                done.Set();
                holder.Join();
                exiting.Join();
                RM.GetMethod("TurnOnMutexes", Any).Invoke(null, null);
            }
        }
    }
}
