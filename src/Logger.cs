/*
 * Writes timestamped log lines through Console, optionally sending all console output to a log
 * file opened for appending. Open must run first: it sets the output mode that Close and every
 * WriteLine overload check, and until then the mode is None, so writes are dropped. Close writes a
 * closing line, then flushes and closes the file writer if one was opened.
 */
using System;
using System.IO;

namespace DeskNotes
{
    public static class Logger
    {
        internal enum Output { File, Console, None };
        static private Output outputType = Output.None;
        static internal string logFile = "DeskNotes_Log.txt";
        static StreamWriter sw = null;

        static internal void Open(Output output)
        {
            outputType = output;
            if (Output.File == output)
            {
                // Appends to the log file under the roaming application data folder, so earlier
                // sessions are kept. The MB\DeskNotes folder is created when it does not exist.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\MB\\DeskNotes");
                FileStream fs = File.Open(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\MB\\DeskNotes\\" + logFile, FileMode.Append, FileAccess.Write);
                sw = new StreamWriter(fs);
                // AutoFlush pushes each line to the file as it is written, so entries written
                // before a failure stay in the file even if Close is never reached.
                sw.AutoFlush = true;
                // Console.SetOut replaces Console.Out for the whole process, so any
                // Console.WriteLine from other code also lands in the log file.
                Console.SetOut(sw);
            }
            
            // In Console mode no writer is created; lines go to whatever Console.Out already is.
            if (Output.None != outputType)
                Console.WriteLine("LOG OPENED: " + TimeStamp);
        }
        static internal void Close()
        {
            if (Output.None != outputType)
                Console.WriteLine("LOG NORMALLY CLOSED: " + TimeStamp);

            // sw is only set in File mode, so Console and None modes skip this step.
            if (null != sw)
            {
                sw.Flush();
                sw.Close();
            }

        }

        static private string TimeStamp
        {
            get
            {
                DateTime t = DateTime.Now;
                // Both formats follow the current culture; the trailing space separates the
                // bracketed prefix from the message.
                return "[" + t.ToShortDateString() + " " + t.ToLongTimeString() + "] ";
            }
        }

        static internal void WriteLine(string s)
        {
            if (Output.None == outputType)
                return;

            Console.WriteLine(TimeStamp + s);
        }
        static internal void WriteLine(string format, object[] arg)
        {
            if (Output.None == outputType)
                return;

            Console.WriteLine(TimeStamp + format, arg);
        }
        static internal void WriteLine(string format, object arg)
        {
            if (Output.None == outputType)
                return;

            Console.WriteLine(TimeStamp + format, arg);
        }
        static internal void WriteLine(string format, object arg0, object arg1)
        {
            if (Output.None == outputType)
                return;

            Console.WriteLine(TimeStamp + format, arg0, arg1);
        }
        static internal void WriteLine(string format, object arg0, object arg1, object arg2)
        {
            if (Output.None == outputType)
                return;

            Console.WriteLine(TimeStamp + format, arg0, arg1, arg2);
        }
    }
}
