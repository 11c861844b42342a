/*
 * Base form for the registration dialogs: it keeps the registration object given by the derived
 * form's constructor and builds shared texts from it. Each text property and the trial message
 * read IsBeta on that object every time they are used, to choose between a beta and a normal
 * resource. The object must therefore be set before any of them is read.
 */
using System.Windows.Forms;
using Mirilix.Core.Registration.Dependencies;

using Properties = Mirilix.Core.Registration.Properties;

namespace Mirilix.Core.Registration.Dialogs
{
    public class RegistrationDialogs : Form
    {
        /// <summary>
        /// Shared with derived dialogs, which use it for logging, message boxes and web
        /// authorization.
        /// </summary>
        protected IRegistration _registration;
        public RegistrationDialogs(IRegistration registration) {
            this._registration = registration;
        }

        #region Code to be used by derived registration dialogs

        /// <summary>
        /// Example: 3 remaining uses gives the normal format filled with 3, exactly 1 gives the
        /// last-use format, and 0 or any negative count gives the expired text, returned without
        /// formatting.
        /// </summary>
        internal string GetTrialInfoDisplayMessage(IDataLicense license)
        {
            int remainingUses = license.TrialRemainingUses;

            if (remainingUses > 1)
                return string.Format(RegTrialNormalInfoFmt, remainingUses);
            else if (remainingUses == 1)
                return string.Format(RegTrialLastInfoFmt, remainingUses);
            else
                return RegTrialExpiredInfo;
        }

        #endregion

        #region Proterties

        internal string TrialButtonString
        {
            get
            {
                if (_registration.IsBeta)
                    return Properties.Resources.StrBtnStartBeta;
                return Properties.Resources.StrBtnStartTrial;
            }
        }
        internal string RegTrialSubtitle
        {
            get
            {
                if (_registration.IsBeta)
                    return Properties.Resources.RegTrialSubtitle_Beta;
                return Properties.Resources.RegTrialSubtitle;
            }
        }
        internal string RegTrialNormalInfoFmt
        {
            get
            {
                if (_registration.IsBeta)
                    return Properties.Resources.RegTrialNormalInfo_Beta;
                return Properties.Resources.RegTrialNormalInfo;
            }
        }
        internal string RegTrialLastInfoFmt
        {
            get
            {
                if (_registration.IsBeta)
                    return Properties.Resources.RegTrialLastInfo_Beta;
                return Properties.Resources.RegTrialLastInfo;
            }
        }
        internal string RegTrialExpiredInfo
        {
            get
            {
                if (_registration.IsBeta)
                    return Properties.Resources.RegTrialExpiredInfo_Beta;
                return Properties.Resources.RegTrialExpiredInfo;
            }
        }

        /// <summary>
        /// Constant text, the same in beta and normal mode.
        /// </summary>
        internal string ProductKeyMask
        {
            get {
                return "*****-*******";
            }
        }

        #endregion

    }
}
