/*
 * Keeps paging state where next and previous positions are record offsets instead of page numbers,
 * storing both in private fields that the navigation checks read.
 */
using System;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class OffsetPagingModel : PagingModel
    {
        private int _previousOffset;

        private int _nextOffset;

        public OffsetPagingModel()
        {
        }

        public override int NextPageNumber
        {
            get { return this._nextOffset; }
            set { this._nextOffset = value; }
        }

        public override int PreviousPageNumber
        {
            get { return this._previousOffset; }
            set { this._previousOffset = value; }
        }

        /// <summary>
        /// With ApproximateTotal 45, a next offset of 40 gives true, while 45 gives false.
        /// </summary>
        public override Boolean HasNext { get { return this.NextPageNumber < this.ApproximateTotal; } }

        public override Boolean HasPrevious { get { return this.PreviousPageNumber > 1; } }
    }
}
