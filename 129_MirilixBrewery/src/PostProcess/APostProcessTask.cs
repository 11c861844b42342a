/*
 * Base type for passes that each run once over a document and report success.
 */
using Mirilix.Core.Utilities.GUI;
using DradeZa;

namespace Mirilix.Brewery.PostProcess
{
    abstract class APostProcessTask
    {
        public abstract bool Process(PsDoc pPsDoc, Document pDoc, IProgressCallback pCallBack);
    }
}
