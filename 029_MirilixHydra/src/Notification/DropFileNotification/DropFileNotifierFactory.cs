/*
 * Factory whose Create returns a new DropFileNotifier each call; Dispose has nothing to release.
 */
using Mirilix.Hydra;
using System.Windows.Forms;
using Mirilix.Brewery;
using Mirilix.Hydra.Collections;

namespace Mirilix.Hydra.Notification.DropFileNotification
{
    public class DropFileNotifierFactory : INotifierFactory
    {
        #region IFactory Members

        public Mirilix.Configuration.IConfigurable Create()
        {
            return new DropFileNotifier();
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
