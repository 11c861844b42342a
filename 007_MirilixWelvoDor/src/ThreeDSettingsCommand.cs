/*
 * Shows the 3D export settings dialog. Execute initializes the shared plugin state, requires the
 * registration check to pass, then lets Revit3DConversion edit the settings. The license is
 * released in the finally of the settings step, so after a passed check it is released whether the
 * dialog succeeds, fails or throws; a failed check returns early without releasing it. Exceptions
 * in the settings step are reported to analytics when available and logged.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;
using Mirilix.WelvoDor.U3D;
using Mirilix.Core.Analytics;

namespace Mirilix.WelvoDor
{
    [TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
    [RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class ThreeDSettingsCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand Members Implementation

        //-------------------------------------------------------------------------------------------------------
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.pbSuccess)
                {
                    message = GetErrorMessageString(result);
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Result.Failed;
            }

            // A failed check returns Failed with message left empty.
            if (!CheckRegistration())
            {
                return Result.Failed;
            }

            try
            {
                if (!Show3DSettings())
                {
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Result.Failed;
            }
            finally
            {
                ReleaseLicense();
            }

            return Result.Succeeded;
        }

        //-------------------------------------------------------------------------------------------------------
        private bool Show3DSettings()
        {
            bool bRetval = true;
            try
            {
                Revit3DConversion oConversion = new Revit3DConversion(m_oApplication);
                // Set3DSettings' result becomes the command outcome, so false from the dialog
                // fails the command.
                bRetval = oConversion.Set3DSettings();
            }
            catch (System.Exception ex)
            {
                // _analytics is null when UtilitiesFactory.Worker is null, and ?. then skips
                // reporting.
                _analytics?.HandledException(ex, RevitConstants.ERROR_IN_3D_SETTINGS);
                SelviDex.PushbuttonPub.log.Err("ThreeDSettingsCommand.Show3DSettings", null, ex);
                bRetval = false;
            }
            return bRetval;
        }
        #endregion
    }
}
