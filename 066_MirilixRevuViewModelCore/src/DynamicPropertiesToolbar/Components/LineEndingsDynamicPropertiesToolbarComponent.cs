/*
 * A combined line-endings component. It keeps the style and scale paths for both the start and the
 * end, a fill-color path, a ShowStart flag and the transaction manager. It offers the same nine
 * scale choices as the single line-ending scale component.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LineEndingsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The values run 0, 0.25, 0.5, 0.75, 1, 1.25, 1.5, 2 and 4; each instance gets its own
        /// copy.
        /// </summary>
        public List<double> ItemsSource { get; } = new List<double>() { 0, 0.25, 0.5, 0.75, 1, 1.25, 1.5, 2, 4 };

        public LineEndingsDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string startStylePath, string startScalePath,
            string endStylePath, string endScalePath, string fillColorPath, bool showStart, ITransactionManager transactionManager)
            : base(sourceObject, canEditPath: canEditPath)
        {
            // The constructor parameters are saved under longer property names, for example
            // startStylePath becomes StartStyleTypePath.
            StartStyleTypePath = startStylePath;
            StartStyleScalePath = startScalePath;
            EndStyleTypePath = endStylePath;
            EndStyleScalePath = endScalePath;
            FillColorPath = fillColorPath;
            ShowStart = showStart;
            TransactionManager = transactionManager;
        }

        public string StartStyleTypePath { get; }
        public string StartStyleScalePath { get; }
        public string EndStyleTypePath { get; }
        public string EndStyleScalePath { get; }
        public string FillColorPath { get; }
        public bool ShowStart { get; }
        public ITransactionManager TransactionManager { get; }
    }
}
