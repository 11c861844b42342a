using System;
using System.Collections.Generic;
using Mirilix.Converters;
using Mirilix.Hydra.Interpretation;
using Mirilix.Hydra.Jobs;

namespace Mirilix.Hydra
{
    /**************************************************************
     * Job Object
     **************************************************************/

    class param
    {
        /// <summary>
        /// Lists of step and file names shared across job processing; none are initialised here, so
        /// users must create them first.
        /// </summary>
        public List<string> steps, chain, outputFiles, input, output, result;
        public IInterpreter interpreter;
        public IJob job;

        public int i;
        public bool ret;
        public string ourpath;
        public string baseFileName;
    }
}
