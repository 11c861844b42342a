/*
 * Supplies PSConverter instances built from settings: Configure reads the timeout in minutes, the
 * silent flag and the creator name, and CreateConverter passes their current values to each new
 * converter. Type queries read PSConverter's static lists, so the factory and its converters
 * report the same types. Threads reported through the handlers are kept in a list that Cancel
 * aborts and clears. Configure should run before CreateConverter, since the timeout otherwise
 * stays at 0.
 */
using System.Collections.Generic;

namespace Mirilix.Converters 
{
    using System;
    using Mirilix.Core.Localization;
    using Configuration;
    using System.Threading;

    public class PSConverterFactory : MarshalByRefObject, IConverterFactory, IConfigurable, IFactory 
    {

        /// <summary>
        /// Minutes until a conversion times out; the converter turns it into milliseconds.
        /// </summary>
        private double timeout;
        private bool silent = true;
        /// <summary>
        /// Default creator name, replaced by a non-empty "Creator" setting.
        /// </summary>
        private string m_sCreator = "Mirilix Software";
        /// <summary>
        /// Save threads added by PSConverter_OnThreadCreated and removed on completion; Cancel
        /// aborts whatever remains.
        /// </summary>
        private List<Thread> m_oGSThreads;
        /// <summary>
        /// Only stored and returned through ConvertTimeout; converters receive timeout instead.
        /// </summary>
        private int m_oTimeout = 900000;
        public bool Silent 
        {
            get 
            {
                return silent;
            }

            set 
            {
                silent = value;
            }
        }
        
        public double Timeout 
        {
            get 
            {
                return timeout;
            }

            set 
            {
                timeout = value;
            }
        }
        
        public PSConverterFactory() 
        {
            m_oGSThreads = new List<Thread>();
        }

        
        #region IConverterFactory Members

        /// <summary>
        /// Each call returns a new converter holding a snapshot of timeout, silent and creator;
        /// later Configure calls do not change converters already created.
        /// </summary>
        public IConverter CreateConverter() 
        {
            PSConverter converter = new PSConverter(this.timeout, this.silent,m_sCreator);
            
            return converter;
        }

        private void PSConverter_OnThreadCreated(Thread pThread)
        {
            m_oGSThreads.Add(pThread);
        }

        /// <summary>
        /// Removes the thread if present; an unknown thread, or null, is ignored.
        /// </summary>
        private void PSConverter_OnThreadCompleted(Thread pThread)
        {
            if (m_oGSThreads.Contains(pThread))
            {
                m_oGSThreads.Remove(pThread);
            }

        }
        #endregion

        #region IDisposable Members

        public void Dispose() 
        {
        }

        #endregion
        
        #region IConverterFactory Members

        public bool SupportsOutputType(string type)
        {
            return PSConverter.s_OutputTypes().Contains(type);
        }

        public bool SupportsInputType(string type)
        {
            return PSConverter.inputTypes.Contains(type);            
        }

        public List<string> InputTypes()
        {
            return PSConverter.inputTypes;
        }

        public List<string> OutputTypes()
        {
            return PSConverter.s_OutputTypes();
        }

        /// <summary>
        /// No error is tracked at factory level, so this is always null.
        /// </summary>
        public string LastError 
        {
            get 
            {
                return null;
            }
        }
        #endregion
        #region IConfigurable Members

        public bool Configure(IConfiguration iConfig) 
        {
            // double.Parse throws when "minutesUntilTimeout" is missing or not a number in the
            // current culture's format, so Configure fails before reading the other settings.
            timeout = double.Parse(iConfig.GetString("minutesUntilTimeout"));
            string silentFlag = iConfig.GetString("silent");
            // Only the exact string "false" turns silent mode off; any other value leaves the
            // current setting, and nothing here turns it back on.
            if ((silentFlag != null) && (silentFlag == "false"))
            {
                silent = false;
            }

            string creator = iConfig.GetString("Creator");
            if (!string.IsNullOrEmpty(creator))
            {
                m_sCreator = creator;
            }
            return true;
        }
        #endregion

        #region IFactory Members

        public string Name 
        {
            get 
            {
                return "PostScript Converter Module";
            }
        }

        public string ProductName 
        {
            get 
            {
                return CoreLoc.Translated.SubProductPSEngine;
            }
        }

        #endregion
        #region IKernel Members

        public int Priority 
        {
            get 
            {
                return 64;
            }
        }

        public int ConvertTimeout
        {
            get
            {
                return m_oTimeout;
            }
            set
            {
                m_oTimeout = value;
            }

        }
        #endregion

        /// <summary>
        /// Aborts every tracked thread, ignoring any exception Abort throws, then empties the list.
        /// </summary>
        public void Cancel()
        {
            foreach (Thread t in m_oGSThreads)
            {
                try
                {
                    t.Abort();
                }
                catch
                {
                }
            }
            m_oGSThreads.Clear();                
        }
    }
}
