/*
 * Plain holder for a page run: start page, page count, orientation and an id, with no logic.
 */
using Mirilix.Core.Utilities;
using SelviDex;
using System.Windows.Forms;

namespace Mirilix.DistilleryMS
{
    public class PageSize
    {
        public int StartPage { get; set; }

        public int Count { get; set; }

        public int Orientation { get; set; }

        public int Id { get; set; }
    }
}
