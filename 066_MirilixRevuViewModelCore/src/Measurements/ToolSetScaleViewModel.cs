using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// The scale picker of a tool set: the page scale picker over the set's own scale, titled with
    /// the set's name. The scale is kept in the tool set, so no page range is offered and nothing
    /// is saved into a page; whether it can calibrate is set by the caller, which knows if a
    /// document is open.
    /// </summary>
    public class ToolSetScaleViewModel : ScaleNotSetViewModel
    {
        private readonly string _toolSetTitle;

        public ToolSetScaleViewModel(Scale pScale, string pToolSetTitle)
            : base(null, pScale, null, null, null, null, false)
        {
            _toolSetTitle = pToolSetTitle;
            CanPageRange = false;
            SaveScaleInPage = false;
        }

        public override string Title => _toolSetTitle;
    }
}
