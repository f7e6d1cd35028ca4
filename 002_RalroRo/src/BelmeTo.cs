/*
 * Collects diagnostic text in one static list shared by all callers. error_handler adds a marked
 * message, then the exception text and, when a stack trace is also given, the method, file and
 * line of each frame. clear_errors empties the list. A passed timer is started only when an
 * exception is logged and is stopped by clear_errors.
 */
using System;
using System.Collections.Generic;


using System.Reflection;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Windows.Forms;

namespace RalroRo
{
    class BelmeTo
    {
        /// <summary>
        /// Grows until clear_errors runs, and entries from every caller interleave in call order.
        /// </summary>
        public static List<string> errorlist = new List<string>();

        public static void error_handler(string errormessage, Exception thisException = null, StackTrace thisStackTrace = null, Timer errorTimer = null)
        {

            // The marker line is added only with a non-empty message, so an exception logged alone
            // carries no marker of its own.
            if (!string.IsNullOrEmpty(errormessage))
            {
                errorlist.Add("*******BEGIN NEW MESSAGE******************");
                errorlist.Add(errormessage);
            }


            if (thisException != null)
            {
                if (thisException.InnerException != null)
                {
                    errorlist.Add(thisException.InnerException.Message);
                }

                errorlist.Add(thisException.ToString());



                if (thisStackTrace != null)
                {
                    for (int i = 0; i < thisStackTrace.FrameCount; i++)
                    {
                        StackFrame frame = thisStackTrace.GetFrame(i);

                        if (frame != null)
                        {

                            if (frame.GetMethod() != null)
                            {
                                errorlist.Add(frame.GetMethod().ToString());
                            }


                            if (frame.GetFileName() != null)
                            {
                                errorlist.Add(frame.GetFileName().ToString());
                            }

                            // Without debug symbols a frame has no file name and its line comes
                            // out as 0.
                            errorlist.Add(frame.GetFileLineNumber().ToString());
                        }
                    }


                }

                if (errorTimer != null) { errorTimer.Start(); }

            }

            return;
        }

        public static void clear_errors(Timer errorTimer = null)
        {


            errorlist.Clear();

            if (errorTimer != null)
            {
                errorTimer.Stop();
            }


        }
    }
}
