using Mirilix.Configuration;

namespace Mirilix.Hydra.Notification
{
    /// <summary>
    /// Each call to Create returns a new TestNotifier; the factory holds no state to dispose.
    /// </summary>
    public class TestNotifierFactory : INotifierFactory
    {
        public TestNotifierFactory()
        {}

        public IConfigurable Create()
        {
            return new TestNotifier();
        }

        public void Dispose()
        {
        }
    }
}
