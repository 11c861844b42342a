namespace Mirilix.Core.Utilities.IO;

/// <summary>
/// The parts of a network (UNC) path, \\server\share\folder...
/// </summary>
public static class UNCPath
{
    /// <summary>
    /// Splits a UNC path into its server and its share (\\srv\docs\plans gives "srv" and "docs");
    /// a path that names a server alone gives an empty share, any other path two empty names.
    /// </summary>
    public static void SplitShareName(string pPath, out string pServerName, out string pShareName)
    {
        pServerName = string.Empty;
        pShareName = string.Empty;
        if (string.IsNullOrEmpty(pPath) || !(pPath.StartsWith(@"\\") || pPath.StartsWith("//")))
            return;

        string[] parts = pPath.Substring(2).Split(new[] { '\\', '/' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length > 0)
            pServerName = parts[0];
        if (parts.Length > 1)
            pShareName = parts[1];
    }
}
