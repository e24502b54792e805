/*
 * Appends one timestamped line per call to the file at FeedGarner.ErrorLogPath and creates that
 * file if it does not exist yet.
 */
using System;
using System.IO;

namespace FeedGarner.src
{
    public class ErrorLog
    {
        public static void Log(string component, string message)
        {
            FileStream stream = new FileStream(FeedGarner.ErrorLogPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(stream);
            // OpenOrCreate starts at position 0, so seeking to the end keeps earlier entries from
            // being overwritten.
            sw.BaseStream.Seek(0, SeekOrigin.End);
            sw.WriteLine("[{0}] {1}: {2}", DateTime.Now.ToString(), component, message);
            sw.Flush();
            sw.Close();
        }
    }
}
