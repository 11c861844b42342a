using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dependencies;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // The framework's main-thread invoker (a control's GetInvoker()), which the program's windows hand to the engine.
    public class MainThreadInvokerTests
    {
        [Fact]
        public void A_control_takes_calls_only_with_a_handle_and_hands_back_the_result_from_another_thread()
        {
            using (Form form = new Form())
            {
                IMainThreadInvoker invoker = form.GetInvoker();
                Assert.False(invoker.CanInvoke);

                Assert.NotEqual(System.IntPtr.Zero, form.Handle);
                Assert.True(invoker.CanInvoke);
                Assert.False(invoker.InvokeRequired);
                Assert.Equal(42, invoker.Invoke(() => 42));

                bool requiredOnWorker = false;
                Thread worker = new Thread(() => requiredOnWorker = invoker.InvokeRequired);
                worker.Start();
                worker.Join();
                Assert.True(requiredOnWorker);
            }
        }
    }
}
