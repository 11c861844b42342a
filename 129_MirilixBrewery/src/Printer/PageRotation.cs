/*
 * Maps a print job's page orientation and user rotation to a GhostScript page rotation value. The
 * job name picks a per-application lookup table, and the pair is looked up as an "orientation,
 * rotation" string key. The standard-document table is the fallback, and after that the user
 * rotation itself is returned.
 */
using System.Collections.Generic;
using System.Linq;


namespace Mirilix.Brewery.Printer;

public static class PageRotation
{
    // ProperyName
    // |   ReadingOrder(bottom/ left rotation x 2)
    // |   |   PropertyOrientation (PortraitUp, LandscapeCounterclockwise, etc.)
    // |___|___|
    // (  X, Y  ) = GhostScript Page Rotation Value   
    private static readonly Dictionary<string, Dictionary<string, int>> GhostScriptConversionTable = new()
    #region Revu, AutoCAD, DWF, Standard Document
    {
        #region Revu table
        {
            "Revu",
            new Dictionary<string, int>()
            {
                { "1, 4", 3 }
            }
        }, 
        #endregion
        #region AutoCAD table
        {
            "AutoCAD",
            new Dictionary<string, int>()
            {
                { "0, 0", 0 },
                { "0, 1", 3 },
                { "0, 2", 2 },
                { "0, 3", 1 },
                { "1, -1", 1 },
                { "1, 0", 1 },
                { "1, 1", 0 },
                { "1, 2", 3 },
                { "1, 3", 2 }
            }
        }, 
        #endregion
        #region DWF Table
        {
            "DWF",
            new Dictionary<string, int>()
            {
                { "0, 0", 0 },
                { "0, 1", 3 },
                { "1, 0", 0 },
                { "1, 1", 3 }
            }
        }, 
        #endregion
        #region Standard Document table
        {
            DEFAULT,
            new Dictionary<string, int>()
            {
                { "0, 0", 0 },
                { "0, 1", 3 },
                { "0, 2", 2 },
                { "0, 3", 1 },
                { "1, -1", 3 },
                { "1, 0", 3 },
                { "1, 1", 2 },
                { "1, 2", 1 },
                { "1, 3", 0 }
            }
        }
        #endregion
    };
    #endregion

    /// <summary>
    /// Also serves as the fallback table's key, so a job name containing this string selects that
    /// table directly.
    /// </summary>
    private const string DEFAULT = "Standard Document.JobOptions";

    public static int GhostScriptPageRotation(JobOptions jobOptions, int orientation, int userRotation)
    {
        // The rotation is stored on the job options before any lookup, so it is written even when
        // no table entry matches.
        jobOptions.UserRotation = userRotation;

        // Matches by substring, so a name such as "Drawing AutoCAD export" selects the AutoCAD
        // table. With no match, the default pair has a null key.
        var applicationMaker = GhostScriptConversionTable.FirstOrDefault(c => jobOptions.Name.Contains(c.Key));
        var key = applicationMaker.Key ?? DEFAULT;

        var rotationTable = GhostScriptConversionTable[key];
        // The key must match the table text exactly, including the space. For example, orientation
        // 1 and rotation 2 become "1, 2", which gives 3 for AutoCAD and 1 for the standard table.
        if (rotationTable.TryGetValue($"{orientation}, {userRotation}", out var control))
        {
            return control;
        }

        // For example, Revu with "0, 1" is absent from its one-entry table, so it falls through to
        // the standard table and returns 3.
        if (key != DEFAULT)
        {
            rotationTable = GhostScriptConversionTable[DEFAULT];
            if (rotationTable.TryGetValue($"{orientation}, {userRotation}", out control))
            {
                return control;
            }
        }

        // When neither table has an entry, such as for orientation 2, the user rotation passes
        // through unchanged.
        return userRotation;
    }
}
