using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Threading;
using System.Reflection;

namespace Mirilix.Hydra.Job.WindowHandler
{
    /// <summary>
    /// Watches converter program windows while input files are registered and applies configured
    /// click, key, close, hide, show, minimize or maximize actions to windows that match a pattern.
    /// </summary>
    class WindowHandler
    {
        /// <summary>
        /// The shared instance loads the default configuration and starts the watcher thread as
        /// soon as the class is first touched.
        /// </summary>
        public static WindowHandler Instance = new WindowHandler();

        private WindowHandler()
        {
            init(null);
            StartNow();
        }

        /// <summary>
        /// Loads the named file but does not start; the caller must call StartNow, or nothing runs
        /// and no reloads are raised.
        /// </summary>
        internal WindowHandler(String fileName)
        {
            init(fileName);
        }

        private void init(String filename)
        {
            // Background thread so a running loop never keeps the process alive on exit.
            daemon = new Thread(daemonFunction);

            daemon.Name = "WindowsHandler";

            daemon.IsBackground = true;

            // With no name, the default lookup runs and may copy the embedded default file to
            // disk; it returns null only when no embedded copy exists either.
            if (filename == null)
            {
                filename = initWGC();
            }
            else
            {
                initWGC(filename);
            }

            if (filename == null)
            {
                Logger.SysLog.Error("WindowHandler", "init", "Failed to find a configuration file.  Couldn't find anything at the default locations.");
            }

            // If no file was found the filename is null here, so the watcher is built on a null
            // directory and name.
            remActFSW = FileSystemWatcher.FileSystemWatcherFactory.CreateIFileSystemWatcher(Path.GetDirectoryName(filename), Path.GetFileName(filename));

            remActFSW.Changed += new FileSystemEventHandler(remActFSW_Changed);
        }

        private String initWGC()
        {
            // Order of lookup: the configured location, then windowhandlerconfig.xml beside the
            // entry assembly, then the embedded resource written out to that path.
            string file = Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses.WindowHandlerSerializationPrimitaves.Bridge.FindConfigurationFileName();

            if (file == null || (!File.Exists(file)))
            {
                file = Path.GetDirectoryName(Assembly.GetEntryAssembly().GetFiles()[0].Name) + "\\windowhandlerconfig.xml";

                if (!File.Exists(file))
                {
                    using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Mirilix.Hydra.Job.WindowHandler.windowhandlerconfig.xml"))
                    {
                        if (s == null)
                        {
                            return null;
                        }

                        using (FileStream f = File.OpenWrite(file))
                        {
                            // Copies byte by byte until the resource stream is exhausted, which
                            // needs a stream with a known length.
                            while (s.Position < s.Length)
                            {
                                f.WriteByte((Byte)s.ReadByte());
                            }

                            f.Close();
                        }
                        s.Close();
                    }
                }
            }

            initWGC(file);

            return file;
        }

        private String initWGC(String fileName)
        {
            wgc = Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses.WindowHandlerSerializationPrimitaves.Bridge.Load(fileName, false);

            return fileName;
        }

        private FileSystemWatcher.IFileSystemWatcher remActFSW;

        internal void StartNow()
        {
            daemon.Start();

            // Events are enabled only after the thread starts, so a change seen before StartNow
            // never triggers a reload.
            remActFSW.CurrentConfiguration.EnableRaisingEvents = true;
        }

        private Thread daemon;

        private void daemonFunction()
        {
            while (true)
            {
                try
                {
                    // One pass per second at most; each pass walks every desktop window.
                    Thread.Sleep(1000);

                    // Checked again under the lock so an add between the test and the lock is not
                    // missed; the thread then sleeps until AddInputFileName or RemoveInputFileName
                    // pulses.
                    if (fileNameList.Count == 0)
                    {
                        lock (fileNameList)
                        {
                            if (fileNameList.Count == 0)
                            {
                                Monitor.Wait(fileNameList);
                            }
                        }
                    }

                    IEnumerator<Window> wins = Window.DesktopWindows;

                    while (wins.MoveNext())
                    {
                        Window current = wins.Current;

                        // The executable name is compared case-insensitively by file name only, so
                        // any path to the same exe matches.
                        foreach (Configuration.SerializationClasses.WindowHandlerConfig.programType xProgram in wgc.programs)
                        {
                            if (String.Compare(xProgram.exename, Path.GetFileName(current.ExecutableName), true) == 0)
                            {
                                foreach (Configuration.SerializationClasses.WindowHandlerConfig.macroType macro in xProgram.macros)
                                {
                                    foreach (Configuration.SerializationClasses.WindowHandlerConfig.actionType action in macro.actions)
                                    {
                                        if (windowsMatch(action.windows, current))
                                        {
                                            // The action acts on the window reached by its path
                                            // from the matched top window, not always on the
                                            // matched window itself.
                                            Window win = gotoWindow(current, action.path.window);

                                            if (win != null)
                                            {
                                                string msg = String.Format(@"Carrying out macro '{0}' - '{1}' - '{2}' - '{3}'.", xProgram.name, macro.name, (action.type).ToString(), win.Title);
                                                Logger.SysLog.Debug("WindowHandler", null, msg);

                                                // A repeat count of zero or less runs nothing.
                                                for (int cnt = 0; cnt < action.repeatCount; cnt++)
                                                {
                                                    switch (action.type)
                                                    {
                                                        case Configuration.SerializationClasses.ActionType.leftClick:
                                                            win.LeftClick();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.rightClick:
                                                            win.RightClick();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.doubleLeftClick:
                                                            win.DoubleLeftClick();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.doubleRightClick:
                                                            win.DoubleRightClick();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.keyEntry:
                                                            win.keyEntry(action.KeyStrokes);
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.closeWindow:
                                                            win.Close();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.hideWindow:
                                                            win.Hide();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.showWindow:
                                                            win.Show();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.minimizeWindow:
                                                            win.Minimize();
                                                            break;
                                                        case Configuration.SerializationClasses.ActionType.maximizeWindow:
                                                            win.Maximize();
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Only the first program entry with a matching exe name is used
                                // for this window.
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A repeated failure with the same message is logged once, so a window that
                    // fails every second does not flood the log.
                    if (lastError != e.Message)
                    {
                        Logger.SysLog.Error("WindowHandler", "daemonFunction", e);
                        lastError = e.Message;
                    }
                }
            }
        }

        private String lastError;

        /// <summary>
        /// Compares case-insensitively with '*' as a wildcard for any run of characters, after
        /// trimming outer whitespace, removing newlines and turning carriage returns into spaces.
        /// Example: "save*as" matches "Save File As" because "save" is a prefix and "as" ends it.
        /// </summary>
        public bool titleEquals(String stored, String live)
        {
            int start = 0;

            //clear all whitespace off the strings.
            stored = stored.Trim(new char[] { '\n', '\r', ' ', '\t', '\b' }).ToLower().Replace("\n", "").Replace("\r", " ");

            //clear all whitespace off the strings.
            live = live.Trim(new char[] { '\n', '\r', ' ', '\t', '\b' }).ToLower().Replace("\n", "").Replace("\r", " ");

            String[] pieces = stored.Split(new char[] { '*' });

            // String.Split always returns at least one piece, so with no '*' the strings must be
            // equal.
            if (pieces.Length == 0)
            {
                return live == "";
            }

            if (pieces.Length == 1)
            {
                return live == stored;
            }

            // Text before the first '*' must be a prefix; an empty first piece means the pattern
            // starts with '*'.
            if (pieces[0].Length != 0)
            {
                if (!live.StartsWith(pieces[0]))
                {
                    return false;
                }

                start = pieces[0].Length;
            }

            for (int i = 1; i < pieces.Length; i++)
            {
                String a = pieces[i];

                int b = live.IndexOf(a, start);

                if (b == -1)
                {
                    return false;
                }

                start = b + a.Length;
            }

            // A non-empty last piece must also end the title; an empty one means a trailing '*'
            // allows anything after.
            return ((pieces[pieces.Length - 1].Length == 0) || live.EndsWith(pieces[pieces.Length - 1]));
        }

        public bool windowsMatch(Configuration.SerializationClasses.WindowHandlerConfig.windowType wd, Window w)
        {
            // A window matches when the class and the title match and every child window pairs
            // one-to-one with a distinct child pattern.
            if (!titleEquals(wd.className, w.ClassName)) return false;

            String title1 = wd.title;

            String title2 = w.Title;
            // Current input file names are removed from both titles so a pattern holds regardless
            // of which document is open.
            foreach (String fn in fileNameList)
            {
                title2 = title2.Replace(fn, "");
                title1 = title1.Replace(fn, "");
            }

            if (!titleEquals(title1, title2)) return false;

            // Indexes of child patterns not yet used; each child takes the first free pattern it
            // matches.
            List<int> found = new List<int>(wd.windows.Count);

            for (int i = 0; i < wd.windows.Count; i++)
            {
                found.Add(i);
            }

            IEnumerator<Window> children = w.ChildWindows;

            while (children.MoveNext())
            {
                Window wc = children.Current;

                Boolean b = false;

                for (int i = 0; i < found.Count; i++)
                {
                    Configuration.SerializationClasses.WindowHandlerConfig.windowType wt = wd.windows[found[i]];

                    if (windowsMatch(wt, wc))
                    {
                        found.RemoveAt(i);

                        b = true;

                        break;
                    }
                }

                // A child with no free pattern fails the whole match, and so do extra children.
                if (b == false) return false;
            }

            // Every child pattern must be used; fewer children than patterns fails.
            if (found.Count != 0) return false;

            return true;
        }

        /// <summary>
        /// Depth-first search for the first descendant reached by following the first child pattern
        /// at each level; null if nothing along the way matches.
        /// </summary>
        public Window gotoWindow(Window s, Configuration.SerializationClasses.WindowHandlerConfig.windowType path)
        {
            if (!titleEquals(path.title, s.Title) || !titleEquals(path.className, s.ClassName))
            {
                return null;
            }

            if (path.windows.Count == 0)
            {
                return s;
            }

            IEnumerator<Window> children = s.ChildWindows;

            while (children.MoveNext())
            {
                Window w = children.Current;

                Window ret = gotoWindow(w, path.windows[0]);

                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }

        List<string> fileNameList = new List<string>();

        public void AddJob(Converters.IJob job, int which)
        {
        }

        /// <summary>
        /// Both the full path and the bare file name are kept, so titles that show either form are
        /// reduced.
        /// </summary>
        public void AddInputFileName(string value)
        {
            lock (fileNameList)
            {
                fileNameList.Add(value);

                fileNameList.Add(Path.GetFileName(value));

                Monitor.PulseAll(fileNameList);
            }
        }

        public void RemoveInputFileName(Converters.IJob job, int which, string value)
        {
            lock (fileNameList)
            {
                // Remove drops one occurrence each, so a file added twice stays until removed
                // twice.
                fileNameList.Remove(value);

                fileNameList.Remove(Path.GetFileName(value));

                Monitor.PulseAll(fileNameList);
            }
        }

        public void FrozenJob(Converters.IJob job, int which)
        {
        }

        Configuration.SerializationClasses.WindowHandlerConfig.HandlerConfig wgc = new Configuration.SerializationClasses.WindowHandlerConfig.HandlerConfig();

        private object rememberedActionsLock = new object();

        /// <summary>
        /// On any load failure the previous configuration is put back, so the loop keeps the last
        /// one that loaded.
        /// </summary>
        private void remActFSW_Changed(object sender, FileSystemEventArgs e)
        {
            lock (rememberedActionsLock)
            {
                Configuration.SerializationClasses.WindowHandlerConfig.HandlerConfig oldWGC = wgc;

                try
                {
                    // Waits up to 60000 ms for the file to be readable before reloading, since the
                    // change event can come while the writer still holds it.
                    HydraServer.SecureFileRead(e.FullPath, 60000L);

                    // Reloads through the default lookup, not from the changed path, so a file
                    // given to the constructor is not the one reread.
                    initWGC();
                }
                catch (Exception ex)
                {
                    Logger.SysLog.Error("WindowHandler", "Remembered file load change failure", ex);

                    wgc = oldWGC;
                }
            }
        }
    }
}
