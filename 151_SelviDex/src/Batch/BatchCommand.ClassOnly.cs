/*
 * Holds one step of a batch run: the command to perform, the file it applies to, an ID, a free
 * parameter, a flag and the step's progress state. ToString and StateString turn the command and
 * the state into translated display text, using static strings read once when the class is first
 * used. SetErrorState records a message and moves the state to CMD_ERROR in one call. Assigning
 * Param clears that message but leaves the state as it is, so a caller reusing a command must
 * reset CommandState itself.
 */
namespace SelviDex.Batch {
    using System;

    using Mirilix;

    /// <summary>
    /// A class that represents the BatchCommand
    /// </summary>
    public class BatchCommand {

        /// <summary>
        /// These strings are read once, during type initialization, so a language change after the
        /// class is first used does not reach ToString or StateString.
        /// </summary>
        static readonly string BATCH_OPEN_STR                 = Mirilix.Plugin.Localization.CoreLoc.Translated.OpenToolStripMenuItem;
        static readonly string BATCH_CLOSE_STR                = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonClose;
        static readonly string BATCH_BEGIN_SAVE_STR           = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchCommand_Begin;
        static readonly string BATCH_PLOT_DOC_STR             = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchCommand_Convert;
        static readonly string BATCH_END_SAVE_STR             = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonSaveGlobal;
        static readonly string BATCH_NOTHING_STR              = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchCommand_NoCommand;
        static readonly string BATCH_BEGIN_SAVE_DISTILLERY_STR= Mirilix.Plugin.Localization.CoreLoc.Translated.BatchCommand_BeginDistillery;
        static readonly string BATCH_END_SAVE_DISTILLERY_STR  = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchCommand_SaveDistillery;
        static readonly string BATCH_PLOT_DOC_DISTILLERY_STR  = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchCommand_ConvertDistillery;

        static readonly string BATCH_IDLE_STR                 = Mirilix.Plugin.Localization.CoreLoc.Translated.PbSaveAsResultEnu_StartValue;
        /// <summary>
        /// CMD_START and CMD_PROCESSING read the same translated string, so the two states display
        /// identical text.
        /// </summary>
        static readonly string BATCH_START_STR                = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchStatus_Processing;
        static readonly string BATCH_PROCESSING_STR           = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchStatus_Processing;
        static readonly string BATCH_FINISH_STR               = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchStatus_Finish;
        static readonly string BATCH_CANCEL_STR               = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
        static readonly string BATCH_ERROR_STR                = Mirilix.Plugin.Localization.CoreLoc.Translated.StrError;

        private BatchCommandEnum m_Command;
        private BatchCommandState m_State;
        /// <summary>
        /// Plain unsigned value with no checks; within this class only the constructor assigns it,
        /// setting it to zero.
        /// </summary>
        private uint m_ID;
        private String m_FileName;
        /// <summary>
        /// Untyped payload; this class only stores it, and assigning it clears the error message.
        /// </summary>
        private object m_oParam;
        private bool m_Flag;
        /// <summary>
        /// Starts empty rather than null, so ErrorMessage can be read without a null check unless
        /// SetErrorState is passed null.
        /// </summary>
        private string m_sErrorMessage = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchCommand"/> class.
        /// </summary>
        public BatchCommand() {
            // A new command does nothing and is idle, with an empty file name and an empty error
            // text.
            m_Command = BatchCommandEnum.BATCH_NOTHING;
            m_State = BatchCommandState.CMD_IDLE;
            m_ID = 0;
            m_FileName = "";
            m_oParam = null;
            m_Flag = false;
            m_sErrorMessage = "";
        }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command.</value>
        public BatchCommandEnum Command {

            get { return m_Command; }
            set { m_Command = value; }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public uint ID {

            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName {

            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// Gets or sets the state of the command.
        /// </summary>
        /// <value>The state of the command.</value>
        public BatchCommandState CommandState {

            get { return m_State; }
            set { m_State = value; }
        }

        /// <summary>
        /// Gets or sets the parameter; setting it clears the error message.
        /// </summary>
        public object Param {
            get { return m_oParam; }
            // Clearing the message lets a command be reused after an error, but CommandState stays
            // CMD_ERROR until it is set again.
            set {
                m_oParam = value;
                m_sErrorMessage = "";
            }
        }

        /// <summary>
        /// Gets or sets the B flag.
        /// </summary>
        /// <value>The B flag.</value>
        public bool BFlag {

            get { return m_Flag; }
            set { m_Flag = value; }
        }

        #region Public Methods

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override string ToString() {
            // A command value with no case below returns an empty string rather than throwing.
            String sz = "";
            switch ( m_Command ) {
                case BatchCommandEnum.BATCH_OPEN:
                    sz =  BATCH_OPEN_STR;
                    break;
                case BatchCommandEnum.BATCH_CLOSE:
                    sz = BATCH_CLOSE_STR;
                    break;
                case BatchCommandEnum.BATCH_BEGIN_SAVE:
                    sz = BATCH_BEGIN_SAVE_STR;
                    break;
                case BatchCommandEnum.BATCH_PLOT_DOC:
                    sz = BATCH_PLOT_DOC_STR;
                    break;
                case BatchCommandEnum.BATCH_END_SAVE:
                    sz = BATCH_END_SAVE_STR;
                    break;
                case BatchCommandEnum.BATCH_NOTHING:
                    sz = BATCH_NOTHING_STR;
                    break;

                // cases for DISTILLERY
                case BatchCommandEnum.BATCH_BEGIN_SAVE_DISTILLERY:
                    sz = BATCH_BEGIN_SAVE_DISTILLERY_STR;
                    break;
                case BatchCommandEnum.BATCH_END_SAVE_DISTILLERY:
                    sz = BATCH_END_SAVE_DISTILLERY_STR;
                    break;
                case BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY:
                    sz = BATCH_PLOT_DOC_DISTILLERY_STR;
                    break;
            }
            return sz;
        }

        /// <summary>
        /// States the string.
        /// </summary>
        /// <returns></returns>
        public String StateString() {
            // As in ToString, a state value with no case returns an empty string.
            String sz = "";
            switch ( m_State ) {
                case BatchCommandState.CMD_IDLE:
                    sz = BATCH_IDLE_STR;
                    break;
                case BatchCommandState.CMD_START:
                    sz = BATCH_START_STR;
                    break;
                case BatchCommandState.CMD_PROCESSING:
                    sz = BATCH_PROCESSING_STR;
                    break;
                case BatchCommandState.CMD_FINISH:
                    sz = BATCH_FINISH_STR;
                    break;
                case BatchCommandState.CMD_CANCEL:
                    sz = BATCH_CANCEL_STR;
                    break;
                case BatchCommandState.CMD_ERROR:
                    sz = BATCH_ERROR_STR;
                    break;
            }
            return sz;
        }

        /// <summary>
        /// Read-only to callers; it changes only through SetErrorState or by assigning Param.
        /// </summary>
        public String ErrorMessage {
            get { return m_sErrorMessage; }
        }

        /// <summary>
        /// Sets the message and the error state together. For example, SetErrorState("file not
        /// found") makes ErrorMessage return that text and makes StateString return the translated
        /// error string.
        /// </summary>
        internal void SetErrorState( string pErrMsg ) {

            m_sErrorMessage = pErrMsg;
            m_State = BatchCommandState.CMD_ERROR;
        }

        #endregion
    }
}
