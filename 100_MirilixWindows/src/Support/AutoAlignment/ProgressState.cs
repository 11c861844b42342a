/*
 * Counts preprocessing and processing steps separately against one fixed total and reports their
 * combined share of it as a fraction.
 */
namespace Mirilix.Windows.Support.AutoAlignment
{
    /// <summary>
    /// Tracks the preprocessing and processing steps of an auto-alignment run.
    /// </summary>
    internal struct ProgressState
    {
        private int _totalSteps;
        private int _preprocessStep;
        private int _processStep;

        public ProgressState(int total)
        {
            _totalSteps = total;
            _preprocessStep = 0;
            _processStep = 0;
        }

        public int TotalSteps
        {
            get { return _totalSteps; }
        }

        public float PercentComplete
        {
            // The float division keeps partial progress: 3 steps done out of 8 gives 0.375 instead
            // of integer 0.
            get { return (float)(_preprocessStep + _processStep) / (float)_totalSteps; }
        }

        public void IncrementPreprocessStep()
        {
            _preprocessStep++;
        }

        public void IncrementProcessStep()
        {
            _processStep++;
        }
    }
}
