using System;
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Hydra
{
    /// <summary>
    /// This is a class that provides the text handling and indentation for our logging.
    /// It is not generally expected to be used directly, except for spawing begin/end tag
    /// pairs, but instead to be used in a more general manner with the Logger class.
    /// </summary>
    /// <remarks>
    /// This will be spawned off in case of a life-threatening error to handle the loggin
    /// of a given block of code in a manner where serial logging in real time would just make
    /// the logs too unreadable, and too slow because we have to sleep instead of just writing to disk.
    /// 
    /// Pretty printing is handled by allowing the log to be written similar to XML or source code, with
    /// any Begin() call acting as the 'Start Tag' and subsequently adding two spaces for every depth
    /// level we are currently at in the tree. 
    /// 
    /// Log() acts as 'log message' writing and End() acts as the 'end tag', prefaced by a '/', as in XML
    /// or HTML:
    /// <code>
    /// Begin("blockName")
    ///   Log("logMessage")
    /// End("blockName");
    /// logMessage
    /// </code>
    /// The 'blockName', when logging, appears as "ClassName:FunctionName". The Log() and End() 
    /// calls may skip printing this string in right next to their output if the previous important
    /// logging event was the start or end of a tagged area (ie you don't need to print the name
    /// twice if you start and end a tag)
    /// </remarks>
    public class StringLogger
    {
        #region Constants
        /// <summary>
        /// This is the number of spaces of indentation per open Begin. For example, two open blocks
        /// give 4 spaces.
        /// </summary>
        const int tabStop = 2;
        #endregion
        #region Private Variables
        private StringBuilder logString;
        private Stack<string> depth;

        /// <summary>
        /// These two variables are used to tell whether we need to print the Class:function: message with the log.
        /// We normally want to avoid reprinting this message, so we encapsulate the places where
        /// we expect to print an entire line and leave out the class:function name.
        /// </summary>
        private bool wroteNewLineLast;
        /// <summary>
        /// Once set by Error, this stays true for the life of the logger, and it forces EndLog to
        /// write the buffer out.
        /// </summary>
        private bool errored;
        private string name;


        #endregion
        #region Public Methods
        /// <summary>
        /// Gets the dynamic item name for the calling queue object.
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// This property lets the calling code know if we have had an exception accumulate.
        /// </summary>
        public bool Errored { get { return errored; } }

        /// <summary>
        /// Use this function to see if the logger is finished, that is, all the begin/end pairs have been met.
        /// <example>
        /// Begin("Process");
        /// {
        /// Begin("step1");
        ///     Log("doing step1");
        /// End("step1");
        /// 
        /// Begin("step2");
        ///     Log("doing step2");
        /// End("step2");
        /// 
        /// Log("done with processing");
        /// End("Process");
        /// // Finished is true
        /// </example>
        /// </summary>
        public bool Finished { get { return depth.Count == 0; } }
        #endregion
        #region Logging Methods
        /// <summary>
        /// Constructor for this string logger.
        /// </summary>
        /// <param name="name">The name of this logging queue.</param>
        public StringLogger(string name)
        {
            // Nothing is written here. The first writeln call then appends a leading "\n", because
            // wroteNewLineLast starts false.
            this.name = name;
            logString = new StringBuilder();
            depth = new Stack<string>();
        }

        /// <summary>
        /// Tells the string logger to write a new tag for a region of code, setting the name.
        /// </summary>
        /// <param name="location">The location to start the logging block: Class:function would be a good naming convention here.</param>
        public void Begin(string location)
        {
            // way to tell ahead of time if we're going to indent.
            this.lnwrite("start| ");
            // print "classname:function:"
            writeln(location);

            // remember the location for pretty printing
            depth.Push(location);
        }

        /// <summary>
        /// This function tells the logger that you are ending the logging event, and encapsulates the message. If the endings don't match up, you will
        /// have bad output, therefore, End() and Begin() calls should be carefully made.
        /// </summary>
        /// <param name="location">The location for the end block, this is for readability.</param>
        public void End(string location)
        {
            // remove the name from the stack and see if
            string poppedEntry = depth.Pop();
            // we do not have a match
            if (poppedEntry != location)
            {
                // The stack was already popped, so depth still drops by one on a mismatch and
                // later lines are indented as if the block had closed.
                lnwrite("end  |");
                write(location);
                write(" did not have a matching end; counterpart was ");
                writeln(poppedEntry);
                return;
            }
            // The end line is written after the pop, so it lines up with its matching start line
            // at the outer depth.
            lnwrite("end  |");
            writeln(location);
        }
        /// <summary>
        /// This function is a generic debug message generator; it is indented based upon how many scopes
        /// we are.
        /// </summary>
        /// <param name="message">The message to be sent to the log.</param>
        public void Log(string message)
        {
            // The message always starts on its own line and is indented to the current depth.
            lnwriteln(message);
        }

        /// <summary>
        /// Writes an error message
        /// </summary>
        /// <param name="errorMessage">The error message to print.</param>
        public void Error(string errorMessage)
        {
            lnwrite("error|");
            writeln(errorMessage);
            // Writing the text comes before setting the flag. If a write throws, Errored stays
            // false.
            errored = true;
        }

        /// <summary>
        /// Logs an exception to the log and prints it.
        /// </summary>
        /// <param name="errorException">The exception to log.</param>
        public void Error(Exception errorException)
        {
            lnwrite("erExb|");
            writeln(errorException.ToString());
            errored = true;
        }
        #endregion
        #region Private Logging Methods
        /// <summary>
        /// Just writes, doesn't care.
        /// </summary>
        /// <param name="message">The message.</param>
        private void write(string message)
        {
            // "\r" is dropped and "\n" goes through writeln, so "a\r\nb" becomes two lines, with
            // "b" indented to the current depth.
            foreach (char toWrite in message)
            {
                switch (toWrite)
                {
                    // ignore carriage return
                    case '\r':
                        // ignore this char
                        continue;
                    // deal with newlines by pretty printing
                    case '\n':
                        writeln();
                        break;
                    // default is write letter with prefix
                    default:
                        // do we need to indent?
                        if (wroteNewLineLast)
                        {
                            // Indentation is added lazily, at the first visible character after a
                            // newline. It therefore uses the depth at that moment, not at the time
                            // of the newline.
                            for (int i = 0; i < depth.Count*tabStop; ++i)
                                logString.Append(' ');
                            wroteNewLineLast = false;
                        }

                        // add the letter
                        logString.Append(toWrite);
                        break;
                }
            }

        }

        /// <summary>
        /// Writes a full log message with at least an implied CRLF, writeln() just writes a newline.
        /// </summary>
        /// <param name="message">The log message.</param>
        private void writeln(string message)
        {
            write(message);
            writeln();
        }

        /// <summary>
        /// Writes a trailing newline in case we didn't end with one.
        /// </summary>
        private void writeln()
        {
            // Repeated newlines collapse into one, so the buffer never holds blank lines except
            // for the leading "\n" from the first write.
            if (!wroteNewLineLast)
                logString.Append("\n");
            wroteNewLineLast = true;
        }

        /// <summary>
        /// Similar to write(), saying that you have a log messag (lm); it is encapsulated.
        /// </summary>
        /// <param name="message">The message to print.</param>
        private void lnwriteln(string message)
        {
            // The writeln call ensures the message starts at the beginning of a line, even if
            // earlier output ended mid-line.
            writeln();
            writeln(message);
        }

        /// <summary>
        /// Similar to writeln() function, but doesn't incompletely indent.
        /// </summary>
        /// <param name="message">The message to write.</param>
        private void lnwrite(string message)
        {
            // This starts a fresh line without ending it. Callers finish the line with write or
            // writeln, which is how "start| " and its location share one line.
            writeln();
            write(message);
        }
        #endregion
        #region Output Method
        /// <summary>
        /// Converts the state of the StringLogger to text.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return logString.ToString();
        }
        #endregion
    }
}
