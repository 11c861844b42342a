using System;
using System.Collections;
using System.Windows.Forms;

using DradeZa.Util;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Dictionaries;


namespace Mirilix.PostScript.Stacks
{
    /// <summary>
    /// Class that implements the dictionary stack of a PostScript interpreter.
    /// </summary>
    internal class DictionaryStack
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="pInterpreter"></param>
        public DictionaryStack( PSInterpreter pInterpreter )
        {
            m_oGlobalDict = new GlobalDict();
            m_oUserDict   = new UserDict();
            m_oStack      = new ArrayList();

            // The system dictionary is at the bottom and the user dictionary on top, so lookups
            // search user, then global, then system.
            m_oStack.Add( m_oSystemDict );
            m_oStack.Add( m_oGlobalDict );
            m_oStack.Add( m_oUserDict );
        }

        #region Public methods




        /// <summary>
        /// Method that resets the dictionary stack to its base status.
        /// </summary>
        internal void Reset()
        {
            m_oStack.Clear();
            // Reset gives a fresh user dictionary but keeps the global and the shared system
            // dictionary, so global definitions live across resets.
            m_oUserDict = new UserDict();

            m_oStack.Add( m_oSystemDict );
            m_oStack.Add( m_oGlobalDict );
            m_oStack.Add( m_oUserDict );
        }



        /// <summary>
        /// Method that executes a PSName on the stack.
        /// </summary>
        /// <param name="pInterpreter">
        /// A <see cref="Mirilix.PostScript.PSInterpreter"/> containing the PostScript interpreter.
        /// </param>
        /// <param name="pKey">
        /// A <see cref="Mirilix.PostScript.PSTypes.PSName"/> containing the key.
        /// </param>
        public PSObject.ExecuteReturnEnum ExecuteKey( PSInterpreter pInterpreter, PSName pKey )
        {
            // Searches from the top so the latest definition of a name hides earlier ones.
            for( Int32 l2_nIndex = m_oStack.Count - 1; l2_nIndex >= 0; l2_nIndex-- )
            {
                PSDictionary l2_oDict = ( PSDictionary )m_oStack[ l2_nIndex ];
                if( l2_oDict.ContainsKey( pKey ) )
                {
                    return l2_oDict.ExecuteKey( pInterpreter, pKey );
                }
            }

            // An unknown "Four" skips objects up to the name "encryption" or the end of input,
            // then still reports the command as not implemented.
            if( pKey.Name == "Four" )
            {
                PSObject l2 = null;
                do
                {
                    l2 = pInterpreter.GetNext();
                }
                while( l2 != null && l2 != PSObject.NonObject && !( ( l2 is PSName ) && ( ( l2 as PSName ).Name == "encryption" ) ) );
            }

            PDFUtil.Report.MsgSilent( "Postscript\\Commands", "Command Not Implemented: " + pKey.Name );
            return PSObject.ExecuteReturnEnum.None;
        } // End Execute



        /// <summary>
        /// Method that loads a PSObject from the key.
        /// </summary>
        public PSObject Load( PSName pKey )
        {
            for( Int32 l1_nIndex = m_oStack.Count - 1; l1_nIndex >= 0; --l1_nIndex )
            {
                PSDictionary l1_oDict = ( PSDictionary )m_oStack[ l1_nIndex ];
                if( l1_oDict.ContainsKey( pKey ) )
                {
                    return l1_oDict[ pKey ];
                }
            }

            return null;
        } // End Load



        /// <summary>
        /// Method that returns the dictionary containing the key.
        /// </summary>
        public PSDictionary Where( PSName pKey )
        {
            for( Int32 l1_nIndex = m_oStack.Count - 1; l1_nIndex >= 0; --l1_nIndex )
            {
                PSDictionary l1_oDict = ( PSDictionary )m_oStack[ l1_nIndex ];
                if( l1_oDict.ContainsKey( pKey ) )
                {
                    return l1_oDict;
                }
            }

            return null;
        } // End Where
        #endregion Public methods




        #region Properties

        /// <summary>
        /// Method that sets a key in the dictionary.
        /// </summary>
        public PSObject this[ PSName pKey ]
        {
            get
            {
                // Indexer reads and writes only the top dictionary; use Load to search the whole
                // stack.
                return ( ( PSDictionary )m_oStack[ m_oStack.Count - 1 ] )[ pKey ];
            }
            set
            {
                ( ( PSDictionary )m_oStack[ m_oStack.Count - 1 ] )[ pKey ] = value;
            }
        } // End indexer



        /// <summary>
        /// Method used to access the dictionary on the top of the stack.
        /// </summary>
        public PSDictionary CurrentDict
        {
            get
            {
                return ( PSDictionary )m_oStack[ m_oStack.Count - 1 ];
            }
        } // End CurrentDict
        

        

        /// <summary>
        /// Method used to access the system dictionary.
        /// </summary>
        public PSDictionary SystemDict
        {
            get
            {
                return m_oSystemDict;
            }
        } // End SystemDict
        


        /// <summary>
        /// Method used to access the user dictionary.
        /// </summary>
        public PSDictionary UserDict
        {
            get
            {
                return m_oUserDict;
            }
        } // End UserDict

        #endregion Propeties




        #region Stack methods

        /// <summary>
        /// Method that pushes a dictionary onto the stack.
        /// </summary>
        /// <param name="pDict"></param>
        public void Push( PSDictionary pDict )
        {
            m_oStack.Add( pDict );
        } // End Push



        /// <summary>
        /// Method that pops a dictionary off the stack.
        /// </summary>
        public void Pop()
        {
            // Popping is not limited, so it can also remove the three base dictionaries; popping
            // an empty stack throws.
            m_oStack.RemoveAt( m_oStack.Count - 1 );
        } // End Pop

        #endregion Stack methods



        #region Private Members
        private GlobalDict m_oGlobalDict;
        private UserDict m_oUserDict;
        private ArrayList m_oStack;
        #endregion Private Members



        #region Static Members
        /// <summary>
        /// Static, so every interpreter shares one system dictionary.
        /// </summary>
        private static readonly SystemDict m_oSystemDict = new SystemDict();  // Creating a new version of this dictionary will cause problems
        #endregion Static Members
    } // End class DictionaryStack

}// End namespace Mirilix.PostScript.Stacks
