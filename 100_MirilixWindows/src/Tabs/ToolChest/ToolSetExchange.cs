using System.Threading.Tasks;
using SelviDex.Toolchest;

namespace Mirilix.Windows.Tabs.ToolChest
{
    /// <summary>
    /// The cloud tool set store of a signed-in account: the SelviDex exchange mounted for the
    /// account's actor, holding its tool set documents and the account's user config document,
    /// which lists the account's tool sets and their titles.
    /// </summary>
    public class ToolSetExchange
    {
        private readonly ExchangeMount _mount;
        private readonly DocumentId _userConfigId;

        public ToolSetExchange(ExchangeMount pMount, DocumentId pUserConfigId)
        {
            _mount = pMount;
            _userConfigId = pUserConfigId;
        }

        /// <summary>
        /// The account's user config document; null when the exchange does not hold it.
        /// </summary>
        public Task<UserConfigHandle> UserConfig()
        {
            return _mount.GetHandle().UserConfigCollection().Find(_userConfigId);
        }

        /// <summary>
        /// The tool set documents of the exchange, found and created by their document ids.
        /// </summary>
        public ToolSetCollection ToolSetCollection()
        {
            return _mount.GetHandle().ToolsetCollection();
        }

        /// <summary>
        /// Unmounts the exchange, ending its storage and its peer connections.
        /// </summary>
        public Task Stop()
        {
            return _mount.Stop();
        }
    }
}
