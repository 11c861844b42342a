using System;
using Mirilix.Hydra.Jobs;
using Mirilix.Hydra.Job.WindowHandler;
using Mirilix.Converters;
using Mirilix.Configuration;

namespace Mirilix.Hydra.Job.WindowHandler
{
    class HandlerJobListener : MarshalByRefObject, IJobListener
    {
        private String lastError;

        public HandlerJobListener()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Registers every current sub-job's input file with WindowHandler and subscribes so
        /// renamed or later-added sub-jobs are tracked too.
        /// </summary>
        public void LinkWithJob(IJob j)
        {
            for ( int i = 0; i < j.SubJobs.Count; i++ )
            {
                WindowHandler.Instance.AddInputFileName( j.SubJobs[ i ].InputFileName );
                j.SubJobs[ i ].AfterChange +=new SubJobAfterEventHandler( HandlerJobListener_InputFileNameChanged );
            }
            // A sub-job added later is only subscribed for changes here; its input file is
            // registered when its InputFileName changes.
            j.SubJobs.AfterAdded += new EventList<ISubJob>.voidItemDelegate( HandlerJobListener_SubJobAdded );
            j.AfterStageEnd +=new JobAfterStageEventHandler( j_JobEnded );
            j.JobFailed +=new JobEventHandler( j_JobFailed );
        }

        void j_JobFailed( IJob job )
        {
            for ( int i = 0; i < job.SubJobs.Count; i++ )
            {
                // Removal passes the job and the sub-job index as well as the name, so the same
                // file name used by several jobs can be told apart.
                WindowHandler.Instance.RemoveInputFileName( job, i, job.SubJobs[ i ].InputFileName );
            }
        }

        void j_JobEnded( IJob job, JobStageEnum stage )
        {
            // Input files are released only when the notifying stage ends, after outputs are
            // delivered, and not at any earlier stage.
            if ( stage == JobStageEnum.NotifyingEnd )
            {
                for ( int i = 0; i < job.SubJobs.Count; i++ )
                {
                    WindowHandler.Instance.RemoveInputFileName( job, i, job.SubJobs[ i ].InputFileName );
                }
            }
        }

        void HandlerJobListener_InputFileNameChanged( IJob job, ISubJob subjob, SubJobChangeEnum change )
        {
            if ( change == SubJobChangeEnum.InputFileName )
            {
                // Only the new name is added; the previous name is not removed here.
                WindowHandler.Instance.AddInputFileName( subjob.InputFileName );
            }
        }

        void HandlerJobListener_SubJobAdded( EventList<ISubJob> sender, ISubJob item )
        {
            item.AfterChange += new SubJobAfterEventHandler( HandlerJobListener_InputFileNameChanged );
        }

        public String LastError
        {
            get
            {
                return lastError;
            }
        }

        //IConfigurable
        public bool Configure( IConfiguration iConfig )
        {
            //Blank configure for the window handler job listener
            WindowHandler wh = WindowHandler.Instance;
            return true;
        }
        //End IConfigurable

        public void JobCreated( IJob j )
        {
            LinkWithJob( j );
        }

        public bool BeforeJobCreated( IJob j )
        {
            return true;
        }


        public bool BeforeJobCreatedLegacy( Mirilix.Converters.IJob job )
        {
            return true;
        }
    }
}
