namespace SelviDex.Batch
{
	/// <summary>
	/// The DISTILLERY steps mirror the save steps offset by 3: BEGIN_SAVE 3 becomes 6, PLOT_DOC 4
	/// becomes 7, END_SAVE 5 becomes 8.
	/// </summary>
	public enum BatchCommandEnum 
	{
		/// <summary>
		/// BATCH_NOTHING
		/// </summary>
		BATCH_NOTHING                   = 0,

		/// <summary>
		/// BATCH_OPEN
		/// </summary>
        BATCH_OPEN = 1,

		/// <summary>
		/// BATCH_CLOSE
		/// </summary>
		BATCH_CLOSE                     = 2,

		/// <summary>
		/// BATCH_BEGIN_SAVE
		/// </summary>
		BATCH_BEGIN_SAVE = 3,

		/// <summary>
		/// BATCH_PLOT_DOC
		/// </summary>
		BATCH_PLOT_DOC                  = 4,

		/// <summary>
		/// BATCH_END_SAVE
		/// </summary>
		BATCH_END_SAVE                  = 5,

		/// <summary>
		/// BATCH_BEGIN_SAVE_DISTILLERY
		/// </summary>
		BATCH_BEGIN_SAVE_DISTILLERY     = 6,

		/// <summary>
		/// BATCH_PLOT_DOC_DISTILLERY
		/// </summary>
		BATCH_PLOT_DOC_DISTILLERY       = 7,

		/// <summary>
		/// BATCH_END_SAVE_DISTILLERY
		/// </summary>
		BATCH_END_SAVE_DISTILLERY       = 8,

		// BatchCommandManagerRedux.ProcessCommand passes over these five commands without work. Nothing
		// reads their numbers.
		BATCH_DELETE_FILE               = 9,
		BATCH_OVERWRITE_FILE            = 10,
		BATCH_NO_OVERWRITE_FILE         = 11,
		BATCH_RESET                     = 12,
		BATCH_UPDATE                    = 13
	}
}
