/*
 * Holds one message: the command name that selects a registered handler, and its key/value data.
 * Both properties can be reassigned after construction.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Utilities.Collaboration
{
    public class Transport
    {
        #region VARIABLES

        private String m_sCommand;
        /// <summary>
        /// Handlers receive this dictionary object itself, since Process and ProcessUdpCommand pass
        /// Data straight on.
        /// </summary>
        private Dictionary<String, String> m_oData;

        #endregion

        #region CONSTRUCTOR

        public Transport(String command, Dictionary<String, String> data)
        {
            Command = command;
            Data = data;
        }

        #endregion

        #region PROPERTIES

        public String Command
        {
            get
            {
                return m_sCommand;
            }
            set
            {
                m_sCommand = value;
            }
        }

        public Dictionary<String, String> Data
        {
            get
            {
                return m_oData;
            }
            set
            {
                m_oData = value;
            }
        }

        #endregion
    }
}
