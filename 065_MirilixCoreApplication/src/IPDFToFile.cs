using System.Collections.Generic;
using System.Threading.Tasks;
using DradeZa;

namespace Mirilix.Core.Application
{
    public interface IPDFToFile
    {
        /// <summary>
        /// Async method set PDF document export to file as content extension
        /// </summary>
        /// <returns>Task bool if succeeded or failed the export</returns>
        Task<bool> Save(Document pDocument, string pDestPath, List<int> pSelectedPages, bool pRenderPages, ProgressDialogViewModel pProgressViewModel);
    }
}
