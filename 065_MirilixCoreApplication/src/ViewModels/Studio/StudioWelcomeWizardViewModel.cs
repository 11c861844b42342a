/*
 * Drives the welcome wizard's choice command. Skip does nothing, while CreateAccount or Login
 * first present the agreement dialog. From that dialog's callback, the create-account or login
 * dialog is presented through the worker invoker. The chosen option is captured by the callbacks
 * and read only after the agreement step.
 */
using System.Windows.Input;
using Mirilix.Core.Framework;
using DradeZa.Dependencies;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities;
using DradeZa.Actions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using PDF = DradeZa;
    public class StudioWelcomeWizardViewModel : AStudioBaseViewModel
    {
        #region Fields
        /// <summary>
        /// Values count up from 0, so CreateAccount is 0, Login 1 and Skip 2.
        /// </summary>
        public enum WelcomeWizardOptions
        {
            CreateAccount = 0,
            Login,
            Skip
        }
        #endregion

        #region Constructors
        public StudioWelcomeWizardViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            WelcomeWizardOptionCommand = new RelayCommand(WelcomeWizardOptionCommandExecute, CommandManager);
        }
        #endregion

        #region Properties

        public ICommand WelcomeWizardOptionCommand { get; private set; }
        #endregion

        #region Actions
        private void WelcomeWizardOptionCommandExecute(object pObject)
        {
            // The command parameter must carry a WelcomeWizardOptions value, since it is unboxed
            // directly.
            WelcomeWizardOptions option = (WelcomeWizardOptions)pObject;

            if (option == WelcomeWizardOptions.Skip)
                return;

            StudioViewModel.Descriptor.DialogService.PresentAgreementDialog(new StudioAgreementViewModel(StudioViewModel), async () =>
            {
                PDF.Dependencies.Factory.Worker.GetInvoker().Invoke(() =>
                {
                    switch (option)
                    {
                        case WelcomeWizardOptions.CreateAccount:

                            // The create-account dialog gets a new view model on the shared studio
                            // view model and no completion callback.
                            StudioViewModel.Descriptor.DialogService.PresentCreateAccountDialog(
                                new CreateAccountViewModel(StudioViewModel),
                                null);

                            break;

                        case WelcomeWizardOptions.Login:

                            // The login dialog model is built with both flags false and no
                            // completion callback.
                            StudioViewModel.Descriptor.DialogService.PresentLoginDialog(
                                new LoginDialogViewModel(StudioViewModel, false, false),
                                null);

                            break;
                    }
                });
            });
        }
        #endregion
    }
}
