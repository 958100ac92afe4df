/*
 * Writes or appends text to a log file: it chooses the directory, creates it when absent and
 * sometimes trims that directory's files of the same extension first. The overload without an out
 * parameter catches any exception and passes it to ExceptionLogger instead of its caller. The
 * other overload throws and reports the directory it chose.
 */
using System;
using System.IO;
using Quasaren.Core.Configuration;
using Quasaren.Core.Exceptions;
using Quasaren.Core.Helper;
using Quasaren.Core.IO;

namespace Quasaren.Core.Diagnostics
{
    static class DiagnosticHelper
    {
        internal static void WriteLogFile(string publishDir, string filename, string content, bool append, long maxFileSize, int cleanProbabillity)
        {
            try
            {
                string dummy;
                WriteLogFile(publishDir, filename, content, append, maxFileSize, cleanProbabillity, out dummy);
            }
            catch (Exception ex)
            {
                ExceptionLogger.Publish(ex, "WriteLogFile");
            }
        }
        internal static void WriteLogFile(string publishDir, string filename, string content, bool append, long maxFileSize, int cleanProbabillity, out string determinedDir)
        {
            // Locking on the type serializes all calls through this method in the process, so two
            // callers do not interleave content or trim while another writes.
            lock (typeof(DiagnosticHelper))
            {
                determinedDir = AppDomain.CurrentDomain.BaseDirectory;
                if (Directory.Exists(publishDir))
                {
                    determinedDir = publishDir;
                }
                else
                {
                    // A publishDir that does not exist is combined with the application base
                    // directory, so "logs" becomes <base>\logs. A rooted path stays as given,
                    // because Path.Combine returns a rooted second argument unchanged, and it is
                    // created below.
                    if (!String.IsNullOrEmpty(publishDir))
                    {
                        determinedDir = Path.Combine(determinedDir, publishDir);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(ConfiguratorControler.TemporaryFilesDirectory))
                        {
                            determinedDir = Path.Combine(determinedDir, ConfiguratorControler.TemporaryFilesDirectory);
                        }
                    }
                }
                filename = Path.Combine(determinedDir, filename);

                if (!Directory.Exists(determinedDir))
                {
                    Directory.CreateDirectory(determinedDir);
                }

                // cleanProbabillity is compared with RandomHelper.Next(100): with 5, trimming runs
                // only when the drawn number is below 5.
                if (RandomHelper.Next(100) < cleanProbabillity)
                {
                    DirectoryHelper.TrimDirectoryFileSize(determinedDir, maxFileSize, "*" + Path.GetExtension(filename));
                }

                using (StreamWriter sw = new StreamWriter(filename, append))
                {
                    sw.Write(content);
                }
            }
        }
    }
}
