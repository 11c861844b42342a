using Autodesk.Navisworks.Api.Plugins;
using System.ComponentModel;

namespace NavisworksRibbon2014
{
    /// <summary>
    /// The base Command Handler Plugin class, you could have several of these if your plugin requires multiple suites of commands
    /// </summary>
    [Plugin("NavisworksRibbonCommandHandler", "BBSK", DisplayName = "Navisworks Ribbon")]
    [Strings("NavisworksRibbon.name")]
    [RibbonLayout("NavisworksRibbon.xaml")]
    [RibbonTab("ID_MIRILIX", DisplayName = "Mirilix")]
    [Command("ID_CREATEPDF")]
    [Command("ID_CREATEU3D")]
    [Command("ID_COPY2CLIPBOARD")]
    [Command("ID_SETTINGS")]
    public class CommandHandler : CommandHandlerPlugin
    {
        /// <summary>
        /// The class that contains our handler code
        /// </summary>
        private NavisworksRibbonCommandHandler _handler;

        /// <summary>
        /// initializes a new instance of the <see cref="CommandHandler"/> class.
        /// </summary>
        public CommandHandler()
        {
            // connect the assembly resolver so we can find the other custom .dll's
            AssemblyResolver.Connect();
        }

        /// <summary>
        /// initialize the command handler if one hasn't already been initialized
        /// </summary>
        private void Initialize()
        {
            // Creating the handler here rather than in the constructor means the implementation
            // type is not needed until the first call, after the resolver is connected.
            if (_handler == null)
            {
                // If the implementation library cannot be found, this throws, and the same thing
                // happens again on the next call because _handler stays null.
                _handler = new NavisworksRibbonCommandHandler();
            }
        }

        #region ICommandPlugin Members

        /// <summary>
        /// Execute the plugin command to complete the button's action
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override int ExecuteCommand(string name, params string[] parameters)
        {
            // Every override calls Initialize first, because Navisworks may call any of them
            // first.
            Initialize();

            // The command names are the IDs declared in the Command attributes on this class.
            return _handler.ExecuteCommand(name, parameters);
        }

        /// <summary>
        /// Can this command be executed
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        public override CommandState CanExecuteCommand(string commandId)
        {
            // Navisworks queries this to enable or disable buttons, so it may run before any
            // command does.
            Initialize();

            return _handler.CanExecuteCommand(commandId);
        }

        /// <summary>
        /// Show the dialog to the user if available
        /// </summary>
        /// <param name="commandId"></param>
        /// <returns></returns>
        public override bool TryShowCommandHelp(string commandId)
        {
            // Help requests are forwarded to the handler, which decides whether help is shown.
            Initialize();

            return _handler.TryShowCommandHelp(commandId);
        }
        #endregion

        /// <summary>
        /// Tells Navisworks Ribbon if the Ribbon can be executed.
        /// </summary>
        /// <param name="ribbonTabId">The ribbon tab id.</param>
        /// <returns></returns>
        public override bool CanExecuteRibbonTab(string ribbonTabId)
        {
            // The tab ID is the one declared in the RibbonTab attribute on this class.
            Initialize();

            return _handler.CanExecuteRibbonTab(ribbonTabId);
        }
    }
}
