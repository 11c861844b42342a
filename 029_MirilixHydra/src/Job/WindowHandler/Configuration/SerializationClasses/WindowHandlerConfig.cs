/*
 * Holds the in-memory model of a window-handler configuration: a root HandlerConfig owns a list of
 * programs, each program owns a list of macros, and each macro owns a list of actions, with every
 * child keeping a reference to its parent. Windows form their own tree through windowType, which
 * an action refers to both directly and through its path. Loading from a file is handed to
 * WindowHandlerSerializationPrimitaves.Bridge.Load; these classes only hold data and produce short
 * text forms.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;


namespace Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses
{
    public class WindowHandlerConfig
    {
        public WindowHandlerConfig() 
        { 
        }

        //Root class
        public class HandlerConfig
        {
            public List<programType> programs;

            public HandlerConfig()
            {
                programs = new List<programType>();
            }

            /// <summary>
            /// loadImages is passed through unchanged; what it controls is decided by the loader.
            /// </summary>
            public static HandlerConfig LoadHandler(string fileName, bool loadImages)
            {
                return WindowHandlerSerializationPrimitaves.Bridge.Load(fileName, loadImages);
            }
        }

        // <programs>
        public class programType
        {
            public List<macroType> macros;
            public string name;
            public string exename;
            /// <summary>
            /// Parent links are set only by the constructors; adding an object to another parent's
            /// list does not update them.
            /// </summary>
            public HandlerConfig parent;

            public programType(string pName, string pExename, HandlerConfig pParent)
            {
                macros = new List<macroType>();
                name = pName;
                exename = pExename;
                parent = pParent;
            }

            public override string ToString()
            {
                return name;
            }
        }

        public class macroType
        {
            public List<actionType> actions;
            public programType parent;
            public string name;

            public macroType(string pName, programType pParent)
            {
                actions = new List<actionType>();
                this.name = pName;
                this.parent = pParent;
            }

            public override string ToString()
            {
                return name;
            }
        }

        public class actionType
        {
            // <path>
            public actionTypePath path;

            //<windows>
            public windowType windows;

            // flavor
            public string KeyStrokes;
            public ActionType type;
            public int repeatCount;
            public string Notes;

            public macroType parent;
            /// <summary>
            /// Holds the full-size screenshot; the ScreenShot property never returns this instance.
            /// </summary>
            internal Bitmap mScreenShot;


            public actionType(actionTypePath pPath, windowType pWindows, string pKeyStrokes, ActionType pType, int pRepeatCount, Bitmap pScreenshot, string pNotes, macroType pParent)
            {
                path = pPath;
                windows = pWindows;
                KeyStrokes = pKeyStrokes;
                type = pType;
                repeatCount = pRepeatCount;
                parent = pParent;
                mScreenShot = pScreenshot;
                Notes = pNotes;
            }

            public Bitmap ScreenShot
            {
                get
                {
                    if (mScreenShot == null)
                        return null;
                    // Each read returns a new half-size thumbnail that the caller owns; sizes are
                    // truncated, so an 801 by 600 image gives 400 by 300, and the null callback
                    // with IntPtr.Zero means no abort callback is used.
                    return (Bitmap)mScreenShot.GetThumbnailImage((int)(mScreenShot.Width / 2.0), (int)(mScreenShot.Height / 2.0), null, IntPtr.Zero);
                }
                set
                {
                    mScreenShot = value;
                }
            }

            public override string ToString()
            {
                // Gives the action type and repeat count joined by a fixed separator string.
                return type + Demeanor.StringEncryptor.Decrypt("ᒣ") + repeatCount;
            }
        }

        public class actionTypePath
        {
            public windowType window;
            public actionTypePath(windowType pWindow)
            {
                window = pWindow;
            }
        }

        public class windowType
        {
            public List<windowType> windows;
            public string className;
            public string title;

            public windowType()
            {
                windows = new List<windowType>();
            }

            public override string ToString()
            {
                StringBuilder path = new StringBuilder();
                // Formats title and className through a fixed format string.
                path.AppendFormat(Demeanor.StringEncryptor.Decrypt("ᓤᒚᓦᒉᒖᒉᒋᓤᒙᓦᒋ"), title, className);
                return path.ToString();
            }

            /// <summary>
            /// Writes this window indented by depth tabs and followed by a fixed separator, then
            /// each child recursively at depth + 1; a window with one child, rendered at depth 0,
            /// gives that child one tab of indent.
            /// </summary>
            public string RecursiveToString(int depth)
            {
                StringBuilder path = new StringBuilder();
                string ammount = "";
                for (int i = 0; i < depth; i++)
                {
                    ammount += "\t";
                }
                path.Append(ammount);
                path.Append(this.ToString());
                path.Append(Demeanor.StringEncryptor.Decrypt("ᑳ"));
                for (int i = 0; i < windows.Count; i++)
                {
                    windowType child = windows[i];
                    path.Append(child.RecursiveToString(depth + 1));
                }
                return path.ToString();
            }
        }
    }
}
