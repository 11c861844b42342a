namespace Mirilix.Core.Utilities.Extensions;
/// <summary>
/// Passed straight to GetDpiForMonitor, so the values must stay 0, 1 and 2 to match the native
/// monitor DPI type.
/// </summary>
public enum DpiType
{
    Effective = 0,
    Angular = 1,
    Raw = 2
}
