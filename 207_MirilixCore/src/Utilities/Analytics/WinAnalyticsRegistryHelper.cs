using System;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Implements setting and getting Analytics fields from the registry which are not part of a
    /// RDL installation.
    /// </summary>
    public class WinAnalyticsRegistryHelper : IWinAnalyticsRegistryHelper
    {
        public static ILogger Logger { get; set; }

        #region registry aliases
        public const string REG_VALUE_ANALYTICS_TRACKING = "Tracking";
        private const String REG_VALUE_ANALYTICS_INTERNAL = "Internal";
        private const String REG_VALUE_ANALYTICS_USER_ID = "AnalyticsUid";
        private const String REG_VALUE_ANALYTICS_SALT = "AnalyticsSalt";
        private const String REG_VALUE_ANALYTICS_SESSION_ID = "AnalyticsSessionId";
        public const string REG_VALUE_ANALYTICS_TRACKING_ALLOWED = "TrackingAllowed";
        #endregion

        private readonly IBBRegistry _regHelper;
        private readonly string _machineBaseKey;
        private readonly string _userBaseKey;

        /// <summary>
        /// Create a new helper for analytics registry values. 
        /// </summary>
        /// <param name="machineBaseKey">Base key for machine registry, e.g. Software\Mirilix Software\Revu\21.0.0</param>
        /// <param name="userBaseKey">Base key for user registry, e.g. Software\Mirilix Software\Revu\21.0.0</param>
        /// <param name="regHelper">Helper for setting/getting registry values.</param>
        public WinAnalyticsRegistryHelper(string machineBaseKey, string userBaseKey, IBBRegistry regHelper)
        {
            _regHelper = regHelper;
            _machineBaseKey = machineBaseKey;
            _userBaseKey = userBaseKey;
        }

        /// <summary>
        /// Get whether analytics is to be collected.
        /// </summary>
        public bool AnalyticsEnabled
        {
            get
            {
                if (!AnalyticsAllowed)
                {
                    return false;
                }
                var result = false;
                try
                {
                    // Reads the per-user value only after the machine-level gate has passed. A
                    // missing value means false, and so does a read error or a value that is not a
                    // DWORD, since the int cast then throws and the catch keeps the default.
                    var regValue = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_TRACKING, null);
                    if (regValue != null)
                        result = Convert.ToBoolean((int)regValue);
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.AnalyticsEnabled", null, e);
                }
                return result;
            }
            set
            {
                // Stored as a DWORD: true becomes 1 and false becomes 0. The getter treats any
                // nonzero value as true.
                var regValue = Convert.ToInt32(value);
                _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_TRACKING, regValue, BBRegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Returns true if the analytics tracking registry value exists.
        /// </summary>
        public bool AnalyticsInitializedForUser
        {
            get
            {
                // Only checks that the value exists, whatever its content. This is how a user who
                // explicitly opted out is told apart from one who has never been asked.
                return _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_TRACKING, null) != null;
            }
        }

        /// <summary>
        /// Returns true if analytics tracking is allowed, else false.
        /// </summary>
        public bool AnalyticsAllowed
        {
            get
            {
                // Defaults to allowed, so only an explicit 0 under the machine key blocks
                // tracking. If the read fails, tracking stays allowed.
                var result = true;

                try
                {
                    var regValue = _regHelper.GetValue(_machineBaseKey, REG_VALUE_ANALYTICS_TRACKING_ALLOWED, null);
                    if (regValue != null)
                        result = Convert.ToBoolean((int) regValue);
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.AnalyticsAllowed", null, e);
                }

                return result;
            }
        }
        /// <summary>
        ///     Get whether analytics is initialized. If analytics is not initialized, it returns true by default.
        /// </summary>
        public bool AnalyticsDefaultForUser
        {
            get
            {
                if (!AnalyticsAllowed)
                {
                    return false;
                }

                // Users who have never been asked default to on, while users who have been asked
                // get their stored choice.
                return !AnalyticsInitializedForUser || AnalyticsEnabled;
            }
        }

        /// <summary>
        /// Get the user's current ID, and set a new random one if needed to the registry.
        /// </summary>
        public string AnalyticsUserId
        {
            get
            {
                string result = null;
                try
                {
                    var regValue = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_USER_ID, null);
                    if (regValue != null)
                        result = (string)regValue;
                    else
                    {
                        // Generated once and saved, so later reads return the same ID. If the save
                        // throws, the new ID is still returned for this call but will differ on
                        // the next read.
                        result = Guid.NewGuid().ToString();
                        _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_USER_ID, result, BBRegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.AnalyticsUserId", null, e);
                }
                return result;
            }
        }

        /// <summary>
        /// Get the machine salt ID, and set a new random one if needed to the registry.
        /// </summary>
        public Guid? AnalyticsMachineUniqueSalt
        {
            get
            {
                Guid? result = null;
                try
                {
                    // Read from the user key, not the machine key. If the value is not a string,
                    // the cast throws and the result is null.
                    var regValue = (string) _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_SALT, null);
                    // A missing or unparsable value is replaced with a fresh GUID, which
                    // overwrites the bad value.
                    if (regValue != null && Guid.TryParse(regValue, out var resultGuid))
                        result = resultGuid;
                    else
                    {
                        result = Guid.NewGuid();
                        _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_SALT, result.ToString(),
                            BBRegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.AnalyticsSalt", null, e);
                }
                return result;
            }
        }

        /// <summary>
        /// Increment the session ID counter and return the new session ID.
        /// </summary>
        public int AnalyticsIncrementSessionId()
        {
            // The first session is 1. For example, a stored 5 becomes 6, and 6 is written back.
            var result = 1;

            try
            {
                var regValue = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_SESSION_ID, null);

                if (regValue != null)
                    result = ((int)regValue) + 1;

                _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_SESSION_ID, result,
                    BBRegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                Logger?.Err("GenericRegistryValues.AnalyticsIncrementSessionId", null, e);
            }

            return result;
        }

        /// <summary>
        /// Get whether current user is Mirilix Software employee.
        /// </summary>
        public bool IsAnalyticsInternalUser
        {
            get
            {
                var result = false;
                try
                {
                    // A missing value reads as 0, which is false. Any nonzero DWORD counts as
                    // internal, and a non-int value falls into the catch and returns false.
                    result = Convert.ToBoolean((int)_regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_INTERNAL, 0));
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.IsAnalyticsInternalUser", null, e);
                }
                return result;
            }
        }
    }
}
