/*
 * Models one batch step as a mutable record holding a command kind, its state, an id, a file name,
 * an untyped parameter, a flag and an error message. ToString and StateString map the command and
 * the state to localized display strings, which are read into static fields once, when the type is
 * initialized. SetErrorState sets the message and the error state together. Assigning Param clears
 * the message, so a new parameter does not carry a stale error.
 */
using Mirilix.Plugin.Localization;

namespace SelviDex.Batch
{
	#region " Enumerations"

	/// <summary>
	/// Each member has an explicit value, so adding or reordering members does not shift the
	/// existing numbers.
	/// </summary>
	public enum BatchCommandEnum
	{
		BATCH_OPEN						= 0,
		BATCH_CLOSE						= 1,
		
		BATCH_BEGIN_SAVE				= 2,
		BATCH_PLOT_DOC					= 3,
		BATCH_END_SAVE					= 4,
		BATCH_NOTHING					= 5,

		BATCH_BEGIN_SAVE_DISTILLERY		= 6,
		BATCH_END_SAVE_DISTILLERY		= 7,

		BATCH_PLOT_DOC_DISTILLERY		= 8
	};

	public enum BatchCommandState
	{	
		CMD_IDLE		= 0,
		CMD_START		= 1,
		CMD_PROCESSING	= 2,
		CMD_FINISH		= 3,
		CMD_CANCEL		= 4,
		CMD_ERROR		= 5
	};

	#endregion


	public class BatchCommand
	{
		/// <summary>
		/// A new command starts as BATCH_NOTHING in CMD_IDLE with empty strings, so FileName and
		/// ErrorMessage are not null until a caller assigns null.
		/// </summary>
		public BatchCommand()
		{
			this.m_Command		= BatchCommandEnum.BATCH_NOTHING;
			this.m_State		= BatchCommandState.CMD_IDLE;
			this.m_ID			= 0;
			this.m_FileName		= "";
			this.m_oParam		= null;
			this.m_Flag			= false;

			m_sErrorMessage		= "";
		}

		#region " Accessors and Mutators"

		public BatchCommandEnum Command
		{
			get{ return m_Command; }
			set{ m_Command = value; }
		}

		public uint ID
		{
			get{ return m_ID; }
			set{ m_ID = value; }
		}

		public string FileName
		{
			get{ return m_FileName; }
			set{ m_FileName = value; }
		}

		public BatchCommandState CommandState
		{
			get{ return m_State; }
			set{ m_State = value; }
		}

		public object Param
		{
			get{ return m_oParam; }
			// Clearing the message does not reset CommandState, so a command already in CMD_ERROR
			// stays there with an empty ErrorMessage until its state is set again.
			set
			{ 
				m_oParam			= value;
				m_sErrorMessage		= "";
			}
		}

		public bool BFlag
		{
			get{ return m_Flag; }
			set{ m_Flag = value; }
		}

		#endregion


		#region " Strings, messages"

		/// <summary>
		/// These static readonly fields hold whatever CoreLoc.Translated returned when the type was
		/// initialized, and they do not change afterwards.
		/// </summary>
		private static readonly string BATCH_OPEN_STR					= CoreLoc.Translated.OpenToolStripMenuItem;
		private static readonly string BATCH_CLOSE_STR					= CoreLoc.Translated.ButtonClose;
		private static readonly string BATCH_BEGIN_SAVE_STR				= CoreLoc.Translated.BatchCommand_Begin;
		private static readonly string BATCH_PLOT_DOC_STR				= CoreLoc.Translated.BatchCommand_Convert;
		private static readonly string BATCH_END_SAVE_STR				= CoreLoc.Translated.ButtonSaveGlobal;
		private static readonly string BATCH_NOTHING_STR				= CoreLoc.Translated.BatchCommand_NoCommand;
		private static readonly string BATCH_BEGIN_SAVE_DISTILLERY_STR	= CoreLoc.Translated.BatchCommand_BeginDistillery;
		private static readonly string BATCH_END_SAVE_DISTILLERY_STR	    = CoreLoc.Translated.BatchCommand_SaveDistillery;
		private static readonly string BATCH_PLOT_DOC_DISTILLERY_STR	= CoreLoc.Translated.BatchCommand_ConvertDistillery;

		private static readonly string BATCH_IDLE_STR					= CoreLoc.Translated.PbSaveAsResultEnu_StartValue;
		private static readonly string BATCH_START_STR					= CoreLoc.Translated.BatchStatus_Processing;
		private static readonly string BATCH_PROCESSING_STR			    = CoreLoc.Translated.BatchStatus_Processing;
		private static readonly string BATCH_FINISH_STR					= CoreLoc.Translated.BatchStatus_Finish;
		private static readonly string BATCH_CANCEL_STR					= CoreLoc.Translated.ButtonCancel;
		private static readonly string BATCH_ERROR_STR					= CoreLoc.Translated.StrError;
		
		#endregion


		#region " Methods"

		/// <summary>
		/// A value outside the declared members, such as (BatchCommandEnum)9, matches no case and
		/// yields an empty string.
		/// </summary>
		public override string ToString()
		{
			string lsCommand = "";
			switch(m_Command)
			{
				case BatchCommandEnum.BATCH_OPEN:
					lsCommand = BATCH_OPEN_STR;
					break;

				case BatchCommandEnum.BATCH_CLOSE:
					lsCommand = BATCH_CLOSE_STR;
					break;

				case BatchCommandEnum.BATCH_BEGIN_SAVE:
					lsCommand = BATCH_BEGIN_SAVE_STR;
					break;

				case BatchCommandEnum.BATCH_PLOT_DOC:
					lsCommand = BATCH_PLOT_DOC_STR;
					break;

				case BatchCommandEnum.BATCH_END_SAVE:
					lsCommand = BATCH_END_SAVE_STR;
					break;

				case BatchCommandEnum.BATCH_NOTHING:
					lsCommand = BATCH_NOTHING_STR;
					break;
					
				case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
					lsCommand = BATCH_BEGIN_SAVE_DISTILLERY_STR;
					break;

				case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
					lsCommand = BATCH_END_SAVE_DISTILLERY_STR;
					break;

				case BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY:
					lsCommand = BATCH_PLOT_DOC_DISTILLERY_STR;
					break;
			}
			return lsCommand;
		}

		/// <summary>
		/// As in ToString, a state value with no matching case returns an empty string.
		/// </summary>
		public string StateString()
		{
			string lsState = "";
			switch(m_State)
			{
				case BatchCommandState.CMD_IDLE:
					lsState = BATCH_IDLE_STR;
					break;

				case BatchCommandState.CMD_START:
					lsState = BATCH_START_STR;
					break;

				case BatchCommandState.CMD_PROCESSING:
					lsState = BATCH_PROCESSING_STR;
					break;

				case BatchCommandState.CMD_FINISH:
					lsState = BATCH_FINISH_STR;
					break;

				case BatchCommandState.CMD_CANCEL:
					lsState = BATCH_CANCEL_STR;
					break;

				case BatchCommandState.CMD_ERROR:
					lsState = BATCH_ERROR_STR;
					break;
			}
			return lsState;
		}

		/// <summary>
		/// Read-only from outside, it changes only through SetErrorState and the Param setter.
		/// </summary>
		public string ErrorMessage
		{
			get{ return m_sErrorMessage; }
		}
		# endregion


		#region " Member Methods"

		/// <summary>
		/// Setting the message and the state together keeps ErrorMessage and StateString consistent
		/// for error reporting.
		/// </summary>
		internal void SetErrorState(string pErrMsg)
		{
			m_sErrorMessage = pErrMsg;
			m_State			= BatchCommandState.CMD_ERROR;
		}

		#endregion


		#region " Variables"

		private BatchCommandEnum		m_Command;
		private BatchCommandState		m_State;
		private uint					m_ID;
		private string					m_FileName;
	
		/// <summary>
		/// Holds any object the caller assigns, and this class never reads or casts it.
		/// </summary>
		private object					m_oParam;
		private bool					m_Flag;

		private string					m_sErrorMessage;

		#endregion
	}

}//end namespace
