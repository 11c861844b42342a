/*
 * Warns the user with a modal message box when the cached machine license is close to, or past,
 * its expiry. CheckExpiration returns quietly when no license is cached or when seven or more days
 * remain. Otherwise GenerateDialogComponents picks the title, text and icon from the fractional
 * number of days left.
 */
using System;
using System.Text;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Entitlement.MachineLicense
{
    public class MachineLicenseExpirationChecker
    {
        /// <summary>
        /// Warnings start once fewer than this many days remain, for example at 6.9 days but not at
        /// exactly 7.
        /// </summary>
        private readonly int _daysBeforeExpirationToStartDisplayingWarnings = 7;

        public void CheckExpiration()
        {
            var entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            if (!entitlementService.MachineLicenseEntitlements.MachineLicenseCache
                    .TryGetLicense(out var license))
                return;

            // TotalDays keeps the fraction, so 0.4 days left is handled differently from zero.
            var daysRemaining = entitlementService.MachineLicenseEntitlements.TimeRemaining(license).TotalDays;

            if (daysRemaining >= _daysBeforeExpirationToStartDisplayingWarnings)
                return;

            GenerateDialogComponents(daysRemaining, 
                out var message, out var title, out var icon);

            var dialogViewModel = new MessageBoxViewModel(title, message, AlertButtons.Ok, icon);
            dialogViewModel.DialogService.ShowModal(dialogViewModel);
        }

        private static void GenerateDialogComponents(double daysRemaining, out string message, out string title, out AlertIcons icon)
        {
            var stringBuilder = new StringBuilder();
            // Ranges are tested in order: zero or below counts as expired and gets an error icon,
            // and above 0 up to below 1 and 1 up to below 2 each get their own text. Anything else
            // falls through to the default.
            switch (daysRemaining)
            {
                case double days when days <= 0:
                    title = CoreLoc.Translated.StrMachineLicenseExpired;
                    stringBuilder.AppendLine(CoreLoc.Translated.WarnStrMachineLicenseExpired);
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine(CoreLoc.Translated.PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense);
                    icon = AlertIcons.Error;
                    break;
                case double days when days < 1 && days > 0:
                    title = CoreLoc.Translated.StrMachineLicenseExpiring;
                    stringBuilder.AppendLine(CoreLoc.Translated.WarnStrMachineLicenseWillExpireLessThan1Day);
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine(CoreLoc.Translated.PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense);
                    icon = AlertIcons.Warning;
                    break;
                case double days when days < 2 && days >= 1:
                    title = CoreLoc.Translated.StrMachineLicenseExpiring;
                    stringBuilder.AppendLine(CoreLoc.Translated.WarnStrMachineLicenseWillExpire1Day);
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine(CoreLoc.Translated.PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense);
                    icon = AlertIcons.Warning;
                    break;
                // When called from CheckExpiration, this case covers 2 to just under 7 days.
                // Math.Round rounds halves to even by default, so 2.5 shows as 2 and 3.6 as 4.
                default:
                    title = CoreLoc.Translated.StrMachineLicenseExpiring;
                    stringBuilder.AppendLine(
                        string.Format(CoreLoc.Translated.WarnStrMachineLicenseWillExpireInDays,
                            Math.Round(daysRemaining)));
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine(CoreLoc.Translated.PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense);
                    icon = AlertIcons.Warning;
                    break;
            }

            // Every branch ends with a blank line and the contact text, so the message always
            // closes with that paragraph.
            message = stringBuilder.ToString();
        }
    }
}
