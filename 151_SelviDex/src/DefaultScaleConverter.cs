using System;
using System.Collections.Generic;

namespace SelviDex
{
    /// <summary>
    /// Basic class that creates a null page scale converter
    /// zero for the scale index
    /// empty string for the scale
    /// empty list for the available scales
    /// </summary>
    public class DefaultScaleConverter: IScaleConverter
    {
        static List<String> EMPTY_LIST;
        static DefaultScaleConverter()
        {
            EMPTY_LIST = new List<string>();
        }

        #region IScaleConverter Members

        public int GetScaleIndex(string pScale)
        {
            return 0;
        }

        public string GetScale(int pIndex)
        {
            return String.Empty;
        }

        public List<string> AvailablePageScales
        {
            // The same shared list instance is returned on every call, so anything added to it is
            // seen by all callers.
            get { return EMPTY_LIST; }
        }

       
        #endregion
    }
}
