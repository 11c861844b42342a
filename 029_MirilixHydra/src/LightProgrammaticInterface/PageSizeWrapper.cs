/*
 * Exposes a page size's width, height and name as read-only values, forwarding each read to the
 * wrapped object; as a MarshalByRefObject it is reached by reference across application domains.
 */
using System;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
    class PageSizeWrapper : MarshalByRefObject,IPageSize
    {
        #region IPageSize Members
        internal Mirilix.Adaptors.PageSize self;

        public PageSizeWrapper(Mirilix.Adaptors.PageSize pSelf)
        {
            self = pSelf;
        }

        public double Width
        {
            get { return self.Width; }
        }

        public double Height
        {
            get { return self.Height; }
        }

        public string Name
        {
            get { return self.Name; }
        }

        #endregion
    }

 
}
