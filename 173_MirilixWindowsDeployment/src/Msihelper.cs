/*
 * Wraps the Windows Installer database functions of msi.dll to open an installer package, check
 * that its ProductName contains "Mirilix Revu", read values from its Property table, apply
 * transforms to it and build new transforms from property changes. OpenAndValidateMSI stores an
 * open database handle in _msiHandle. ApplyTransform and GetProperty use that handle, so
 * OpenAndValidateMSI must run first, and CloseMSI or Dispose releases it. GetBooleanProperty
 * builds on GetProperty, which turns a stored "0" into null. CreateTransform does not use that
 * handle: it edits a temporary copy of a package and saves the difference from the original as an
 * .mst file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Mirilix.Windows.Deployment.Localization.Properties;

namespace Mirilix.Windows.Deployment
{
    /// <summary>
    /// Holds at most one open database handle at a time, because OpenAndValidateMSI closes any
    /// previous one before it opens the next.
    /// </summary>
    public class Msihelper : IDisposable
    {
        /// <summary>
        /// Success code that the result of each msi.dll call is compared with; ValidatePatch uses
        /// the literal 0 instead.
        /// </summary>
        private static readonly uint ERROR_SUCCESS = 0;
        /// <summary>
        /// Passed as the persist argument only when CreateTransform opens its temporary copy.
        /// </summary>
        private static readonly uint MSIDBOPEN_READONLY = 2;
        /// <summary>
        /// Property read by OpenAndValidateMSI; its value must contain REVU_PRODUCT_FAMILY as a
        /// case-sensitive substring for the package to pass.
        /// </summary>
        public const string PRODUCT_NAME_FIELD = "ProductName";
        public const string REVU_PRODUCT_FAMILY = "Mirilix Revu";

        #region APIs

        /// <summary>
        /// The uint-returning imports report success as ERROR_SUCCESS, and every view, record or
        /// database handle they return is released with MsiCloseHandle.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true)]
        private static extern uint MsiOpenDatabase(string szDatabasePath, IntPtr phPersist, out IntPtr phDatabase);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiViewFetch(IntPtr hView, out IntPtr hRecord);

        [DllImport("msi.dll", ExactSpelling = true)]
        private static extern int MsiRecordGetInteger(IntPtr hRecord, int iField);

        /// <summary>
        /// pcchValueBuf passes in the buffer size in characters and receives the number of
        /// characters written.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiRecordGetString(IntPtr hRecord, int iField, StringBuilder szValueBuf,
            ref int pcchValueBuf);

        /// <summary>
        /// The query text may contain ? markers, filled from the record later passed to
        /// MsiViewExecute.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiDatabaseOpenView(IntPtr hDatabase, [MarshalAs(UnmanagedType.LPWStr)] string szQuery,
            out IntPtr phView);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiViewExecute(IntPtr hView, IntPtr hRecord);

        [DllImport("msi.dll", ExactSpelling = true)]
        private static extern IntPtr MsiCreateRecord(uint cParams);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiRecordSetString(IntPtr hRecord, int iField, string szValue);

        [DllImport("msi.dll", ExactSpelling = true)]
        private static extern uint MsiViewModify(IntPtr hView, uint eModifyMode, IntPtr hRecord);

        [DllImport("msi.dll", ExactSpelling = true)]
        private static extern uint MsiCloseHandle(IntPtr hAny);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern uint MsiDatabaseGenerateTransform(IntPtr hDatabase, IntPtr hDatabaseReference,
            string szTransformFile, uint iReserved1, uint iReserved2);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern uint MsiCreateTransformSummaryInfo(IntPtr hDatabase, IntPtr hDatabaseReference,
            string szTransformFile, uint iErrorConditions, uint iValidation);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern uint MsiDatabaseApplyTransform(IntPtr hDatabase, string szTransformFile,
            uint iErrorConditions);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern uint MsiExtractPatchXMLData(string szPatchPath, int dwReserved, StringBuilder szXMLData,
            ref int pcchXMLData);

        #endregion

        #region Public Functions

        /// <summary>
        /// Set by Dispose(bool) so the handle is released only on the first call.
        /// </summary>
        private bool disposedValue;

        public bool OpenAndValidateMSI(string msiPath, string mstPath = null)
        {
            var retVal = false;

            try
            {
                // Releases any database from an earlier call so that reopening does not leave the
                // old handle open.
                CloseMSI();

                // Open the MSI database in read mode
                var err = MsiOpenDatabase(msiPath, IntPtr.Zero, out _msiHandle);
                // On failure the handle is reset to zero so CloseMSI and Dispose will not try to
                // close it, and false is returned without a dialog.
                if (ERROR_SUCCESS != err)
                {
                    _msiHandle = IntPtr.Zero;
                    return false;
                }

                try
                {
                    // A ProductName missing from the table makes GetProperty throw, and a stored
                    // "0" comes back as null so Contains throws; either way the check just fails.
                    // The handle stays open even when the check fails.
                    retVal = GetProperty(PRODUCT_NAME_FIELD).Contains(REVU_PRODUCT_FAMILY);
                }
                catch (Exception)
                {
                    retVal = false;
                }

                // The transform is applied even if the product check failed; a failed transform
                // turns a passing check into false but leaves the handle open.
                if (!String.IsNullOrEmpty(mstPath))
                {
                    // Apply Transform
                    err = MsiDatabaseApplyTransform(_msiHandle, mstPath, 0);
                    if (ERROR_SUCCESS != err)
                    {
                        retVal = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are shown to the user, and the method returns whatever
                // retVal held at that point.
                MessageBox.Show(ex.Message, Resources.StrMirilixRevuConfigurationEditor,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return retVal;
        }

        /// <summary>
        /// Applies a further transform to the database already opened by OpenAndValidateMSI; a null
        /// or empty path does nothing and returns true.
        /// </summary>
        public bool ApplyTransform(string mstPath)
        {
            var retVal = true;

            try
            {
                if (!String.IsNullOrEmpty(mstPath))
                {
                    var err = MsiDatabaseApplyTransform(_msiHandle, mstPath, 0);
                    if (ERROR_SUCCESS != err)
                    {
                        retVal = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.StrMirilixRevuConfigurationEditor,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Reached with false only when msi.dll returned an error code, because exceptions are
            // reported by the catch above.
            if (!retVal)
            {
                MessageBox.Show(Resources.StrErrorApplyingTransform, Resources.StrMirilixRevuConfigurationEditor,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return retVal;
        }

        /// <summary>
        ///     Close all open handles
        /// </summary>
        public void CloseMSI()
        {
            // Zero marks that no database is open, so calling this again does nothing.
            if (_msiHandle != IntPtr.Zero)
            {
                MsiCloseHandle(_msiHandle);
                _msiHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        ///     Returns true if the patch XML data can be extracted from this patch.
        /// </summary>
        public bool ValidatePatch(string patchPath)
        {
            // The 4000-character size is passed in max; only a zero return code counts as a valid
            // patch, so any error, including XML that does not fit the buffer, gives false.
            var xmlBuf = new StringBuilder(4000);
            var max = xmlBuf.Capacity;

            if (MsiExtractPatchXMLData(patchPath, 0, xmlBuf, ref max) == 0) return true;
            return false;
        }

        /// <summary>
        ///     Read the MSI property as a boolean value
        /// </summary>
        /// <param name="propertyName">The boolean to read</param>
        /// <returns>Property value, or defaultValue if the value cannot be parsed</returns>
        public bool GetBooleanProperty(string propertyName, bool defaultValue = false)
        {
            // For example, "1" or "5" parse as integers and give true, "true" or "False" go
            // through bool.TryParse, and text such as "yes" returns defaultValue. GetProperty
            // throws for an absent property, so defaultValue does not cover that case.
            var propVal = GetProperty(propertyName);
            bool propBool;
            if (int.TryParse(propVal, out var propInt))
                // property is int value
                propBool = Convert.ToBoolean(propInt);
            else
                // try parsing a boolean; a stored "0" comes back as null and stays false
                if (!bool.TryParse(propVal, out propBool) && propVal != null) propBool = defaultValue;

            return propBool;
        }

        /// <summary>
        ///     Read the MSI property for the specified name
        /// </summary>
        /// <param name="propertyName">The property name to read</param>
        /// <returns>Property value, or null if the value is "0"</returns>
        public string GetProperty(string propertyName)
        {
            // Guards against use before OpenAndValidateMSI or after CloseMSI.
            if (_msiHandle == IntPtr.Zero)
            {
                throw new InvalidOperationException("MSI must be opened before calling GetProperty");
            }

            var activeView = IntPtr.Zero;
            var queryResult = IntPtr.Zero;
            // A value longer than 1024 characters does not fit, so MsiRecordGetString returns an
            // error that is thrown below.
            var resultBuffer = new StringBuilder(1024);

            // The name is bound as a parameter rather than written into the SQL text, so quotes
            // inside it need no escaping.
            var sql = "SELECT Value FROM Property WHERE Property = ?";
            var err = MsiDatabaseOpenView(_msiHandle, sql, out activeView);
            if (ERROR_SUCCESS != err)
            {
                throw new MissingFieldException(string.Format(
                    "Error {0}, Failed to open query view for property '{1}'", err, propertyName));
            }

            try
            {
                // This one-field record supplies the ? value. It is closed right after execution
                // and before the error check, so it is released whether the query succeeds or
                // fails.
                var paramRecord = MsiCreateRecord(1);
                MsiRecordSetString(paramRecord, 1, propertyName);
                err = MsiViewExecute(activeView, paramRecord);
                if (IntPtr.Zero != paramRecord) MsiCloseHandle(paramRecord);
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format(
                        "Error {0}, Failed to execute query for property '{1}'", err, propertyName));
                }

                // A property that is not in the table makes the fetch fail, which surfaces as
                // MissingFieldException.
                err = MsiViewFetch(activeView, out queryResult);
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format(
                        "Error {0}, Failed to fetch property '{1}'", err, propertyName));
                }

                var cchBuf = resultBuffer.Capacity;
                // Field 1 is the Value column, the only column selected.
                err = MsiRecordGetString(queryResult, 1, resultBuffer, ref cchBuf);
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format(
                        "Error {0}, Failed to read string value for property '{1}'", err, propertyName));
                }
            }
            finally
            {
                // The record and view handles are closed whether or not an exception was thrown.
                if (IntPtr.Zero != queryResult) MsiCloseHandle(queryResult);
                if (IntPtr.Zero != activeView) MsiCloseHandle(activeView);
            }

            var propertyValue = resultBuffer.ToString().Trim();
            // Maps "0" to null, which GetBooleanProperty relies on to read such values as false;
            // an empty value comes back as an empty string.
            if (propertyValue == "0") propertyValue = null;
            return propertyValue;
        }

        /// <summary>
        ///     Create an MSI Transform (.mst) that modifies certain MSI properties
        ///     - Copies the input MSI to a temp file
        ///     - Applies desired property changes
        ///     - Uses the diff between the temp modified MSI and the original
        ///         to create an MST
        ///     - Deletes the temp MSI
        /// </summary>
        /// <param name="msiPath">Path to the base MSI for the transform</param>
        /// <param name="mstPath">Path where the transform will be saved to</param>
        /// <param name="replacements">New property values, keyed by property name</param>
        public void CreateTransform(string msiPath,
            string mstPath,
            IDictionary<string, string> replacements)
        {
            var newMsiHandle = IntPtr.Zero;
            var baseMsiHandle = IntPtr.Zero;
            var view = IntPtr.Zero;

            // current object may not be used to access this in case it has
            // had additional transforms applied...
            var tempFile = Path.Combine(Path.GetTempPath(), "tempFileToHelpCreateMST.msi");
            // Any old transform and leftover temporary copy are removed first, and File.Delete
            // ignores missing files. File.Copy then throws if msiPath is missing, before any
            // handle is opened.
            File.Delete(mstPath);
            File.Delete(tempFile);
            File.Copy(msiPath, tempFile);
            try
            {
                // open the base msi on its own handle, since _msiHandle may hold another package
                // or have had transforms applied
                var err = MsiOpenDatabase(msiPath, IntPtr.Zero, out baseMsiHandle);
                // The zero reset keeps the finally block from closing a handle that was never
                // opened.
                if (ERROR_SUCCESS != err)
                {
                    baseMsiHandle = IntPtr.Zero;
                    throw new Exception(string.Format("CreateTransform error {0}, Failed to open MSI at '{1}'",
                        err, msiPath));
                }

                // The copy is the one that gets edited and the base stays unchanged, so the later
                // diff holds only the replacements.
                err = MsiOpenDatabase(tempFile, (IntPtr) MSIDBOPEN_READONLY, out newMsiHandle);
                if (ERROR_SUCCESS != err)
                {
                    throw new Exception(string.Format("CreateTransform error {0}, Failed to open copy of MSI at '{1}'",
                        err, tempFile));
                }

                // Apply property changes

                // - Open the Property view
                err = MsiDatabaseOpenView(newMsiHandle, "SELECT Property, Value FROM Property", out view);
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format(
                        "CreateTransform error {0}, Failed to open query view for properties", err));
                }

                // - Execute the Property query
                err = MsiViewExecute(view, IntPtr.Zero);
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format(
                        "CreateTransform error {0}, Failed to execute query for properties", err));
                }

                // - Iterate through all properties to look for specific desired values to change
                while (true)
                {
                    var queryResult = IntPtr.Zero;
                    // The loop ends at the first fetch that does not succeed, normally when no
                    // rows are left.
                    err = MsiViewFetch(view, out queryResult);
                    if (ERROR_SUCCESS != err)
                        break;

                    try
                    {
                        // A property name longer than 256 characters fails to read, and that row
                        // is skipped.
                        var resultBuffer = new StringBuilder(256);
                        var cchBuf = resultBuffer.Capacity;
                        err = MsiRecordGetString(queryResult, 1, resultBuffer, ref cchBuf);
                        if (ERROR_SUCCESS == err)
                        {
                            var propName = resultBuffer.ToString().Trim();
                            // Matching uses the dictionary's own comparer. Names in replacements
                            // that are not already rows in the table are never added, since only
                            // fetched rows are changed.
                            if (replacements.ContainsKey(propName))
                            {
                                MsiRecordSetString(queryResult, 2, replacements[propName]);
                                // Writes the changed record back through the view into the
                                // temporary copy.
                                MsiViewModify(view, 2, queryResult);
                            }
                        }
                    }
                    finally
                    {
                        // Each fetched record is closed before the next fetch.
                        if (queryResult != IntPtr.Zero)
                            MsiCloseHandle(queryResult);
                    }
                }

                // Generate Diff and save to an MST file
                // - MST will contain all properties changed between the
                // new db and the old db.
                err = MsiDatabaseGenerateTransform(newMsiHandle, baseMsiHandle, mstPath, 0, 0);
                // The summary step below writes into the .mst produced here, so generation must
                // succeed first and the two calls must keep this order.
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format("CreateTransform error {0}, Failed to generate transform", err));
                }

                // Update the MST summary info
                err = MsiCreateTransformSummaryInfo(newMsiHandle, baseMsiHandle, mstPath, 0, 0);
                if (ERROR_SUCCESS != err)
                {
                    throw new MissingFieldException(string.Format("CreateTransform error {0}, Failed to create transform summary", err));
                }
            }
            finally
            {
                // Handles are closed and the temporary copy is deleted on every path, including
                // failures partway through; an .mst already generated stays in place if the
                // summary step fails.
                if (newMsiHandle != IntPtr.Zero) MsiCloseHandle(newMsiHandle);
                if (baseMsiHandle != IntPtr.Zero) MsiCloseHandle(baseMsiHandle);
                if (view != IntPtr.Zero) MsiCloseHandle(view);
                File.Delete(tempFile);
            }
        }

        #endregion

        #region Protected functions

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (_msiHandle != IntPtr.Zero)
                {
                    MsiCloseHandle(_msiHandle);
                    _msiHandle = IntPtr.Zero;
                }

                disposedValue = true;
            }
        }
        /// <summary>
        /// Releases the database handle; on the first call it has the same effect as CloseMSI.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// Database opened by OpenAndValidateMSI and shared with ApplyTransform, GetProperty,
        /// CloseMSI and Dispose; zero means no database is open, and CreateTransform never uses it.
        /// </summary>
        private IntPtr _msiHandle = IntPtr.Zero;

        #endregion

    }
}
