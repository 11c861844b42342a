namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class RepairOptions : OperationOptions
    {
        #region properties

        public bool FixStripedImages { get; set; }

        public bool CombineStripedImages { get; set; }

        public bool OptimizeSolidColorImages { get; set; }

        public bool ProcessMasks { get; set; }

        public bool RemoveTextClipping { get; set; }

        public bool SimplifyClippingPaths { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Without an explicit base() call the parameterless base constructor still runs first,
        /// just as in the classes that call base() explicitly.
        /// </summary>
        public RepairOptions()
        {
            FixStripedImages = true;
            CombineStripedImages = true;
            OptimizeSolidColorImages = true;
            ProcessMasks = true;
            RemoveTextClipping = true;
            SimplifyClippingPaths = true;
        }

        public override string ToParamString()
        {
            string jsons = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            // Position alone identifies each flag, so reordering these lines changes the meaning;
            // the defaults give True,True,True,True,True,True.
            arrayBuilder.Append(FixStripedImages);
            arrayBuilder.Append("," + CombineStripedImages);
            arrayBuilder.Append("," + OptimizeSolidColorImages);
            arrayBuilder.Append("," + ProcessMasks);
            arrayBuilder.Append("," + RemoveTextClipping);
            arrayBuilder.Append("," + SimplifyClippingPaths);

            jsons = arrayBuilder.ToString();

            return jsons;
        }

        #endregion
    }
}
