/*
 * Declares the three possible outcomes of a check and a connection check that yields a sequence of
 * CheckResult values.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
    public enum CheckResultType
    {
        Unclear,
        Fail,
        Pass
    }

    public interface IConnectionCheck
    {
        IEnumerable<CheckResult> VerifyConnection();
    }
}
