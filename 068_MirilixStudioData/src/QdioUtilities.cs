/*
 * Groups the names used for task types, sub-task types and job statuses. The two nested classes
 * expose read-only static properties whose getters return a fixed string from StringEncryptor.ᐁ.
 * QdioJobStatus assigns explicit numeric codes, and QdioUtilities itself has only an empty
 * constructor.
 */
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;
using Demeanor;
namespace Mirilix.Studio.Data
{
    public class QdioUtilities
    {
        public QdioUtilities()
        {
        }

        #region public classes
        /// <summary>
        /// task type names
        /// </summary>
        public class QdioTaskTypes
        {
            #region public static properties

            /// <summary>
            /// string task type for thumbnail task
            /// </summary>
            public static string Thumbnail
            {
                get
                {
                    // Every getter calls StringEncryptor.ᐁ again on each access rather than
                    // caching, so callers should compare task types by string equality, not by
                    // reference.
                    return StringEncryptor.ᐁ("ᓜᓝᓞᓍᓒᓘᓝᓑᓞᓖᓋᓗᓊᓒᓕ");
                }
            }

            /// <summary>
            /// string task type for tile task
            /// </summary>
            public static string Tile
            {
                get
                {
                    return StringEncryptor.ᐁ("ᓜᓝᓞᓍᓒᓘᓝᓒᓕᓎ");
                }
            }

            /// <summary>
            /// string task type for finalize task
            /// </summary>
            public static string Finalize
            {
                get
                {
                    return StringEncryptor.ᐁ("ᓜᓝᓞᓍᓒᓘᓏᓒᓗᓊᓕᓒᓣᓎ");
                }
            }

            /// <summary>
            /// string task type for flatten task
            /// </summary>
            public static string Flatten
            {
                get
                {
                    return StringEncryptor.ᐁ("ᓜᓝᓞᓍᓒᓘᓏᓕᓊᓝᓝᓎᓗ");
                }
            }
            #endregion
        }

        /// <summary>
        /// Names the kind of item a task belongs to. It follows the same getter pattern as
        /// QdioTaskTypes.
        /// </summary>
        public class QdioSubTaskTypes
        {
            public static string SessionDocument
            {
                get
                {
                    return StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒭᓘᓌᓞᓖᓎᓗᓝ");
                }
            }

            public static string ProjectItem
            {
                get
                {
                    return StringEncryptor.ᐁ("ᒹᓛᓘᓓᓎᓌᓝᒲᓝᓎᓖ");
                }
            }

            public static string Alert
            {
                get
                {
                    return StringEncryptor.ᐁ("ᒪᓕᓎᓛᓝ");
                }
            }
        }

        /// <summary>
        /// job statuses
        /// </summary>
        public enum QdioJobStatus
        {
            /// <summary>
            /// The values are explicit, so reordering members does not change stored numbers. The
            /// three codes from 500 up form the error group, so a check such as status &gt;= 500
            /// covers Error, NotifiedError and SkippedNotifyError together.
            /// </summary>
            Created = 100,
            Complete = 200,
            Error = 500,
            NotifiedError = 501,
            SkippedNotifyError = 502
        }
        #endregion
    }
}
