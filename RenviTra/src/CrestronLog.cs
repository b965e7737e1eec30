/*
 * Sends tagged messages to the Crestron console or error log, each prefixed with this instance's
 * tag and the current local time.
 */
using System;

using Crestron.SimplSharp;                          // For Basic SIMPL# Classes

namespace RenviTra
{
    public class CrestronLog
    {
        string functionName;
        public CrestronLog(string functionName)
        {
            this.functionName = functionName;
        }

        public void PrintLine(string message, params object[] args)
        {
            CrestronConsole.PrintLine(formString(message), args);
        }

        public void Error(string message, params object[] args)
        {
            ErrorLog.Error(formString(message), args);
        }

        public void Notice(string message, params object[] args)
        {
            ErrorLog.Notice(formString(message), args);
        }

        string formString(string message)
        {
            // Only the prefix is filled in here; the caller's message keeps its placeholders for
            // the later Format call with args.
            return string.Format("****** {0} # {1} # {2}", functionName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), message);
        }
    }
}
