/*
 * Builds an indented text log in memory. Begin and End push and pop location names, and each line
 * is indented by two spaces per open location. The Error overloads mark the log as errored, and
 * Finished reports whether every Begin has been matched by End, which Logger.EndLog uses to decide
 * whether to dump the text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Converters
{
     /// <summary>
     /// Collects and stores log messages in a string.
     /// Can be used as is, or turned into a sub log of the Logger by using logger.StartLog()
     /// </summary>
     public class StringLogger
     {
          private StringBuilder logString;
          private Stack<string> depth;
          const int tabStop = 2;
          /// <summary>
          /// Set after a line break so that the next character gets the indentation, and used to
          /// drop repeated line breaks. It starts false, so the first lnwrite adds a leading CRLF.
          /// </summary>
          bool wroteNewLineLast;
          bool errored;
          String name;

          public String Name
          {
               get { return name; }
          }

          public bool Errored
          {
               get { return errored; }
          }

          public bool Finished
          {
               get { return (depth.Count == 0); }
          }

          public StringLogger(String name)
          {
               this.name = name;
               logString = new StringBuilder(); 
               depth = new Stack<string>();
          }

          /// <summary>
          /// On a new log, Begin("A") followed by Log("x") yields "\r\nSTART A\r\n  x\r\n". The
          /// location is pushed after its own line is written, so only later text is indented.
          /// </summary>
          public void Begin(string location)
          {
               lnwrite("START ");
               writeln(location);
               depth.Push(location);
          }
          public void End(string location)
          {
               // Popping an empty stack throws InvalidOperationException. The END line is written
               // after the pop, so it lines up with its START; a name that differs from the stored
               // one is recorded, but the stored entry is still removed.
               string stored = depth.Pop();
               if (stored != location)
               {
                    lnwrite("END ");
                    write(location);
                    write(" : wrong location Stored Location=");
                    writeln(stored);
               }
               else
               {
                    lnwrite("END ");
                    writeln(location);
               }
          }
          public void Log(string message)
          {
               lnwriteln(message);
          }
          public void Error(string errorMessage)
          {
               lnwrite("Error ");
               writeln(errorMessage);
               errored = true;
          }
          public void Error(Exception errorException)
          {
               lnwrite("Exception ");
               writeln(errorException.ToString());
               errored = true;
          }

          private void write(string message)
          {
               foreach (char c in message)
               {
                    switch (c)
                    {
                    // '\r' is dropped and '\n' becomes one CRLF, so LF and CRLF input both produce
                    // a single CRLF.
                    case '\r':
                         break;
                    case '\n':
                         writeln();
                         break;
                    default:
                         if (wroteNewLineLast)
                         {
                              for (int i=0; i<depth.Count*tabStop; ++i)
                                   logString.Append(' ');

                              wroteNewLineLast = false;
                         }
                         logString.Append(c);
                         break;
                    }
               }
          }
          private void writeln(string message)
          {
               write(message);
               writeln();
          }
          private void writeln()
          {
               // Consecutive line breaks collapse into one, so the log never contains blank lines.
               if (!wroteNewLineLast) logString.Append("\r\n");
               wroteNewLineLast = true;
          }
          private void lnwriteln(string message)
          {
               writeln(); writeln(message);
          }
          private void lnwrite(string message)
          {
               writeln(); write(message);
          }

          public override string ToString()
          {
               return logString.ToString();
          }
     }
}
