/*
 * Wraps a caller's list of PolyPointItem behind IPolyPointList. It keeps the list reference rather
 * than a copy, so writes through the indexer or PolyPointList change the caller's list.
 */
using System.Collections.Generic;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core
{
    public class PDFPolyPointList : IPolyPointList
    {
        private readonly List<PolyPointItem> _polyPointList;

        public PDFPolyPointList(List<PolyPointItem> pPolyPointList)
        {
            _polyPointList = pPolyPointList;
        }

        public IPolyPointItem this[int index]
        {
            get => _polyPointList[index];
            // The "as" cast stores null when the assigned item is an IPolyPointItem that is not a
            // PolyPointItem.
            set { _polyPointList[index] = value as PolyPointItem; }
        }

        public int Count => _polyPointList.Count;

        public List<PolyPointItem> PolyPointList => _polyPointList;
    }
}
