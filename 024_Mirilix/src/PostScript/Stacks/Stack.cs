/*
 * Holds the three stacks of a PostScript interpreter as lists whose last element is the top.
 * DictionaryStack resolves names by searching from the top dictionary down to the shared system
 * dictionary. ExecutionStack tracks which PSFile supplies bytes and lines, re-pointing it as files
 * are pushed and popped. OperandStack is a plain stack of PSObject values.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Dictionaries;

namespace Mirilix.PostScript.Stacks
{
    internal class DictionaryStack
    {
        private GlobalDict m_oGlobalDict;
        private UserDict m_oUserDict;
        private List<PSDictionary> m_oDictionaryStack;

        /// <summary>
        /// Starts with system, global and user dictionaries in that order, so user entries shadow
        /// global ones and global entries shadow system ones.
        /// </summary>
        public DictionaryStack(PSInterpreter pInterpreter)
        {
            m_oGlobalDict = new GlobalDict();
            m_oUserDict = new UserDict();

            m_oDictionaryStack = new List<PSDictionary>();

            m_oDictionaryStack.Add(SYSTEM_DICT);
            m_oDictionaryStack.Add(m_oGlobalDict);
            m_oDictionaryStack.Add(m_oUserDict);
        }

        /// <summary>
        /// Keeps the same global dictionary but gives a fresh, empty user dictionary, so user
        /// definitions are lost while global ones survive.
        /// </summary>
        internal void Reset()
        {
            m_oDictionaryStack.Clear();
            m_oUserDict = new UserDict();

            m_oDictionaryStack.Add(SYSTEM_DICT);
            m_oDictionaryStack.Add(m_oGlobalDict);
            m_oDictionaryStack.Add(m_oUserDict);
        }

        /// <summary>
        /// Runs the first dictionary from the top that holds the key; with stack [system, global,
        /// user, D], D is checked first and system last.
        /// </summary>
        public PSObject.ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSName pKey)
        {
            for (int i = m_oDictionaryStack.Count - 1; i >= 0; i--)
            {
                PSDictionary oDict = m_oDictionaryStack[i];
                if (oDict.ContainsKey(pKey))
                {
                    return oDict.ExecuteKey(pInterpreter, pKey);
                }
            }

            // For an undefined key named "Four", objects are read and dropped until the name
            // "encryption", end of file or a null object, and then the not-implemented message is
            // still logged.
            if (pKey.Name == "Four")
            {
                PSObject obj = null;
                do
                {
                    obj = pInterpreter.NextObject();
                } while (obj != null && obj != PSObject.EOF_OBJ && !(obj is PSName && (obj as PSName).Name == "encryption"));

            }


            Fonts.FontUtil.DebugMessage(@"Postscript\Commands", "Command Not Implemented: " + pKey.Name);
            return PSObject.ExecuteReturnEnum.None;
        }

        /// <summary>
        /// Same top-down search as ExecuteKey but returns the stored object; null means no
        /// dictionary holds the key.
        /// </summary>
        public PSObject Load(PSName pKey)
        {
            for (int i = m_oDictionaryStack.Count - 1; i >= 0; i--)
            {
                PSDictionary oDict = m_oDictionaryStack[i];
                if (oDict.ContainsKey(pKey))
                {
                    return oDict[pKey];
                }
            }

            return null;
        }

        public PSDictionary Where(PSName pKey)
        {
            for (int i = m_oDictionaryStack.Count - 1; i >= 0; i--)
            {
                PSDictionary oDict = m_oDictionaryStack[i];
                if (oDict.ContainsKey(pKey))
                {
                    return oDict;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads and writes only the top dictionary, unlike Load, so a key defined lower down is
        /// not found here.
        /// </summary>
        public PSObject this[PSName pKey]
        {
            get
            {
                // return the key from the current top dictionary
                return m_oDictionaryStack[m_oDictionaryStack.Count - 1][pKey];
            }
            set
            {
                m_oDictionaryStack[m_oDictionaryStack.Count - 1][pKey] = value;
            }
        }

        /// <summary>
        /// Gets the current dictionary.
        /// </summary>
        /// <value>The current dictionary.</value>
        public PSDictionary CurrentDict
        {
            get { return m_oDictionaryStack[m_oDictionaryStack.Count - 1]; }
        }


        /// <summary>
        /// Gets the system dictionary
        /// </summary>
        /// <value>The system dict.</value>
        public PSDictionary SystemDict
        {
            get { return SYSTEM_DICT; }
        }

        /// <summary>
        /// Gets the user dictionary
        /// </summary>
        /// <value>The user dict.</value>
        public PSDictionary UserDict
        {
            get 
            { return m_oUserDict; }
        }

        public void Push(PSDictionary pDict)
        {
            m_oDictionaryStack.Add(pDict);
        }

        /// <summary>
        /// Removes the top with no floor check, so it can also pop the user, global or system
        /// dictionary, and it throws on an empty stack.
        /// </summary>
        public void Pop()
        {
            m_oDictionaryStack.RemoveAt(m_oDictionaryStack.Count - 1);
        }

        /// <summary>
        /// A single instance shared by every DictionaryStack and kept across Reset.
        /// </summary>
        private static readonly Dictionaries.SystemDict SYSTEM_DICT = new Dictionaries.SystemDict();
    }

    internal class ExecutionStack
    {
        private List<PSObject> m_oObjects;
        private PSFile m_oCurrentFile;

        /// <summary>
        /// The given stream becomes the bottom entry and the first current file.
        /// </summary>
        public ExecutionStack(PSInterpreter pInterpreter, Streams.PSReadStream pReadStream)
        {
            m_oObjects = new List<PSObject>();
            m_oCurrentFile = new PSFile(pReadStream);
            m_oObjects.Add(m_oCurrentFile);
        }

        public void Push(PSObject pObj)
        {
            m_oObjects.Add(pObj);

            if (pObj is PSFile)
            {
                m_oCurrentFile = (PSFile)pObj;
            }
        }

        /// <summary>
        /// Throws on an empty stack.
        /// </summary>
        public PSObject Pop()
        {
            // tricky: do it in two steps rather than
            // just return result of Pop for easier set break point
            PSObject obj = m_oObjects[m_oObjects.Count - 1];
            m_oObjects.RemoveAt(m_oObjects.Count - 1);

            // When a file is popped, the nearest file below becomes current; if no file is left,
            // the popped file stays current.
            if (obj is PSFile)
            {
                // find the next highest file on the stack, if we cant
                // find any leave current
                for (int i = m_oObjects.Count - 1; i >= 0; i--)
                {
                    PSFile oFileType = m_oObjects[i] as PSFile;

                    if (oFileType != null)
                    {
                        m_oCurrentFile = oFileType;
                        break;
                    }
                }
            }

            return obj;
        }

        public int ReadByte()
        {
            return m_oCurrentFile.ReadByte();
        }

        public string ReadLine()
        {
            return m_oCurrentFile.ReadLine();
        }

        public PSFile CurrentFile
        {
            get { return m_oCurrentFile; }
        }

        /// <summary>
        /// Leaves no current file, so ReadByte, ReadLine and CurrentFile have nothing to read from
        /// until a PSFile is pushed again.
        /// </summary>
        public void Reset()
        {
            m_oObjects.Clear();
            m_oCurrentFile = null;
        }
    }

    internal class OperandStack : Stack<PSObject>
    {
    }
}
