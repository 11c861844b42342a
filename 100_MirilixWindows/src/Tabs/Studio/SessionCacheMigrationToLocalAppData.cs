/*
 * Moves the Studio session cache from its old location under the temp folder into
 * SessionCacheService.SessionCacheRoot, logging any exception instead of throwing. MoveDirectory
 * walks the tree with a stack of source and target pairs, moves the files and finally deletes the
 * source tree.
 */
using Mirilix.Studio.Client.Cache.Services;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    public class SessionCacheMigrationToLocalAppData
    {
        public static void PerformMigration()
        {
            try
            {
                var oldSessionCacheDir = Path.Combine(Path.GetTempPath(), "Mirilix Software", "Revu", "Studio");
                if (Directory.Exists(oldSessionCacheDir))
                {
                    //Move Cache to AppDataFolder
                    MoveDirectory(oldSessionCacheDir, SessionCacheService.SessionCacheRoot);
                }
            }
            catch (Exception ex)
            {
                RevuStudioContainer.LogStatic(ex);
            }
        }

        public static void MoveDirectory(string source, string target)
        {
            // An explicit stack replaces recursion, and each popped pair creates its target folder
            // before moving files.
            var stack = new Stack<Folders>();
            stack.Push(new Folders(source, target));

            while (stack.Count > 0)
            {
                var folders = stack.Pop();
                Directory.CreateDirectory(folders.Target);

                foreach (var file in Directory.GetFiles(folders.Source, "*.*"))
                {
                    string targetFile = Path.Combine(folders.Target, Path.GetFileName(file));
                    // Files already at the target win: the duplicate source file is deleted, not
                    // moved over.
                    if (!File.Exists(targetFile))
                        File.Move(file, targetFile);
                    else
                        File.Delete(file);
                }

                foreach (var folder in Directory.GetDirectories(folders.Source))
                {
                    stack.Push(new Folders(folder, Path.Combine(folders.Target, Path.GetFileName(folder))));
                }
            }

            // The recursive delete removes the source folders emptied by the moves; an exception
            // here reaches PerformMigration's catch.
            Directory.Delete(source, true);
        }

        public class Folders
        {
            public string Source { get; private set; }
            public string Target { get; private set; }

            public Folders(string source, string target)
            {
                Source = source;
                Target = target;
            }
        }
    }
}
