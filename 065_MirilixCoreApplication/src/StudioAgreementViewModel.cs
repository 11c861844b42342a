#region

using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Eventing;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
#endregion

namespace Mirilix.Core.Application
{
    using PDF = DradeZa;

    /// <summary>
    ///     Studio Agreement view model.
    /// </summary>
    public class StudioAgreementViewModel : AStudioBaseViewModel
    {
     
        /// <summary>
        ///     Initializes a new instance of the <see cref="StudioAgreementViewModel" /> class.
        /// </summary>
        /// <param name="pViewModel">
        ///     The view model.
        /// </param>
        public StudioAgreementViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            AcceptedCommand = new RelayCommandAsync<object>(AcceptedCommandExecute);
        }

        #region Properties

        /// <summary>
        ///     Gets the AcceptedCommand.
        /// </summary>
        public Utilities.Eventing.IAsyncCommand AcceptedCommand { get; private set; }

        #endregion

        #region Command Actions
        /// <summary>
        ///     Called when the Accepted command is executed
        /// </summary>
        private async Task AcceptedCommandExecute(object pObject)
        {
            // The flag is set before saving so the written settings already say not to show the
            // agreement again.
            PDF.APreferences.Keg.ShowStudioAgreement = false;
            // calling save here to persist the user preference on whether to show the dialog again.
            SaveAgreement();
            StudioViewModel.Descriptor.DialogService.DismissAgreementDialog();
            // The command parameter may carry a follow-up action that runs only after the dialog
            // is dismissed; any other parameter is ignored.
            if (pObject is Func<Task>)
            {
                var action = pObject as Func<Task>;
                await action();
            }
        }

        /// <summary>
        ///     Saves the new keg value.
        /// </summary>
        private void SaveAgreement()
        {
            // Settings are written into a memory stream that is thrown away, so whatever lasting
            // effect there is comes from SaveUserSettings itself.
            using (var ms = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    PDF.APreferences.Keg.SaveUserSettings(writer);
                }
            }
        }
        #endregion

    }
}
