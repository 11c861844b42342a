/*
 * Reads and writes analytics settings in the registry through IBBRegistry, under a machine key and
 * a user key. AnalyticsAllowed reads the machine key, defaults to true and gates both
 * AnalyticsEnabled and AnalyticsDefaultForUser. The user id and the salt are created and stored
 * the first time they are read. The session id is read, incremented and written back. Most getters
 * catch and log errors and return a fallback, but AnalyticsInitializedForUser and the
 * AnalyticsEnabled setter let exceptions propagate.
 */
using System;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.Analytics
{
    public class WinAnalyticsRegistryHelper : IWinAnalyticsRegistryHelper
    {
        public const string REG_VALUE_ANALYTICS_TRACKING = "Tracking";
        public const string REG_VALUE_ANALYTICS_TRACKING_ALLOWED = "TrackingAllowed";
        private const string REG_VALUE_ANALYTICS_INTERNAL = "Internal";
        private const string REG_VALUE_ANALYTICS_USER_ID = "AnalyticsUid";
        private const string REG_VALUE_ANALYTICS_SALT = "AnalyticsSalt";
        private const string REG_VALUE_ANALYTICS_SESSION_ID = "AnalyticsSessionId";

        /// <summary>
        /// Static, so every instance shares it; when it is null, caught errors are swallowed
        /// without a trace.
        /// </summary>
        public static ILogger Logger { get; set; }

        private readonly IBBRegistry _regHelper;
        private readonly string _machineBaseKey;
        private readonly string _userBaseKey;

        /// <summary>
        /// The arguments are stored without null checks.
        /// </summary>
        public WinAnalyticsRegistryHelper(string machineBaseKey, string userBaseKey, IBBRegistry regHelper)
        {
            _regHelper = regHelper;
            _machineBaseKey = machineBaseKey;
            _userBaseKey = userBaseKey;
        }

        public bool AnalyticsEnabled
        {
            get
            {
                // A disallowed machine setting overrides whatever the user value says.
                if (!AnalyticsAllowed)
                {
                    return false;
                }

                var realValue = false;

                try
                {
                    var val = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_TRACKING);
                    if (val != null)
                    {
                        // The stored value must be an int, and any non-zero value means true. A
                        // value of another type throws InvalidCastException, which is logged, and
                        // false is returned.
                        realValue = Convert.ToBoolean((int)val);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues." + nameof(AnalyticsEnabled), null, e);
                }
                
                return realValue;
            }
            set
            {
                // True is stored as 1 and false as 0, as a DWord. This is not gated by
                // AnalyticsAllowed, and exceptions propagate.
                var intValue = Convert.ToInt32(value);
                _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_TRACKING, intValue, BBRegistryValueKind.DWord);
            }
        }

        public bool AnalyticsInitializedForUser
        {
            get
            {
                var val = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_TRACKING);
                // Any stored Tracking value, including 0, counts as initialized, so a single use
                // of the setter marks the user as initialized.
                return val != null;
            }
        }

        public bool AnalyticsAllowed
        {
            get
            {
                // A missing machine value, or one that fails to read, means allowed.
                var realValue = true;
                try
                {
                    var val = _regHelper.GetValue(_machineBaseKey, REG_VALUE_ANALYTICS_TRACKING_ALLOWED);
                    if (val != null)
                    {
                        // A stored 0 gives false and 1 gives true.
                        realValue = Convert.ToBoolean((int)val);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues." + nameof(AnalyticsAllowed), null, e);
                }
                return realValue;
            }
        }

        /// <summary>
        /// Allowed with no user value gives true, allowed with Tracking=0 gives false, and not
        /// allowed always gives false.
        /// </summary>
        public bool AnalyticsDefaultForUser
        {
            get
            {
                if(!AnalyticsAllowed)
                {
                    return false;
                }

                if (!AnalyticsInitializedForUser)
                {
                    return true;
                }

                return AnalyticsEnabled;
            }
        }

        /// <summary>
        /// Returns a persistent UID for the local machine.  Will always return
        /// a valid value. may be null in case of an exception
        /// </summary>
        public string AnalyticsUserId
        {
            get
            {
                string userId = null;

                try
                {
                    var val = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_USER_ID);
                    if (val != null)
                    {
                        // A non-string value throws InvalidCastException, which is logged, and
                        // null is returned.
                        userId = (string)val;
                    }
                    else
                    {
                        // If SetValue throws, this fresh id is still returned but not stored, so
                        // the next read creates a different one.
                        userId = Guid.NewGuid().ToString();
                        _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_USER_ID, userId,
                            BBRegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues." + nameof(AnalyticsUserId), null, e);
                }

                return userId;
            }
        }

        /// <summary>
        /// Returns a persistent UID for the local machine.  Will always return
        /// a valid value. may be null / default in case of an exception or not found
        /// </summary>
        public Guid? AnalyticsMachineUniqueSalt
        {
            get
            {
                Guid? salt = default;

                try
                {
                    // A non-string value throws before the branch, so the salt stays null and
                    // nothing is written.
                    var val = (string)_regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_SALT);

                    // A missing or unparsable string is replaced with a new GUID.
                    if (val != null && Guid.TryParse(val, out var v))
                    {
                        salt = v;
                    }
                    else
                    {
                        salt = Guid.NewGuid();
                        // If this write throws, the new salt is still returned but not stored, and
                        // the next read generates another.
                        _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_SALT, salt.ToString(), BBRegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.AnalyticsSalt", null, e);
                }

                return salt;
            }
        }

        public int AnalyticsIncrementSessionId()
        {
            // With no stored value the first call stores and returns 1; a stored 5 becomes 6.
            var id = 1; //as a fallback return one (very unliekly to have an error in regkeys but can't hurt)

            try
            {
                var val = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_SESSION_ID);
                if (val != null)
                {
                    // A non-int value throws here and 1 is returned. In the default unchecked
                    // context, int.MaxValue would wrap to int.MinValue.
                    var current = (int)val;
                    id = current + 1;
                }
                // If the write fails, the incremented id is still returned, so the same number can
                // come back next time.
                _regHelper.SetValue(_userBaseKey, REG_VALUE_ANALYTICS_SESSION_ID, id, BBRegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                Logger?.Err("GenericRegistryValues." + nameof(AnalyticsIncrementSessionId), null, e);
            }

            return id;
        }

        public bool IsAnalyticsInternalUser
        {
            get
            {
                bool isInternal = false;
                try
                {
                    var val = _regHelper.GetValue(_userBaseKey, REG_VALUE_ANALYTICS_INTERNAL, 0);
                    // Read from the user key, not the machine key. A value that is not an int
                    // throws, is logged, and leaves the result false.
                    isInternal = Convert.ToBoolean((int)val);
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues." + nameof(IsAnalyticsInternalUser), null, e);
                }

                return isInternal;
            }
        }

    }
}
