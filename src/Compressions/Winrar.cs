using System;
using System.Diagnostics;
using System.IO;

namespace Quasaren.Core.Compressions
{
    /// <summary>
    /// The class Winrar, use WinRar software to compress and decompress archives, it's just a tool which call WinRar.exe
    /// http://winrar.wikia.com/wiki/Command_line_switches
    /// http://www.rarlab.com/rar_add.htm
    /// WinRar use CP437 IBM PC MS/DOS LATIN-US (U.S., Australia) encoding for files name
    /// Here's useful options
    /// * ep1: exclude base directory, extract just Last directory, example: extract 'c:\users\someuser\MyRar\*.* ', rar file general will be'.\MyRar\*.*'
    /// * ed: do not extract empty directory 
    /// * o+:  
    /// * ad: create target file's directory, if it's not exist
    /// </summary>
    public static class Winrar
    {
        /// <summary>
        /// Compress parameter, replace {0} by the rar file destination, {1} by the folder to compress
        /// </summary>
        private const string RarCommand = "a -ed -ep1 -o+ -ad -r -m5 \"{0}\" \"{1}\\*.*\"";
        /// <summary>
        /// Decompress parameter, replace {0} by the Rarsource file, {1} by the folder destination
        /// </summary>
        private const string UnrarCommand = "x -o+ -r \"{0}\" \"{1}\"";

        /// <summary>
        /// Compul a set of files, please NOTE: target paths specifed in dstRar is relative to the root folder, not including it (see ep1 parameter to winrar)
        /// </summary>
        /// <param name="src">aboslute path to root folder</param>
        /// <param name="dstRar">aboslute path to Rar file destination File</param>
        /// <param name="millisecsTimeOut">timeout in millisenconds for processing, if less or equal to 0 will wait indefinetely</param>
        /// <param name="rarPath">aboslute path to winrar.exe location</param>
        public static void Rar(string src, string dstRar, int millisecsTimeOut,string rarPath)
        {
            // Quotes are removed so a path cannot close its surrounding quotes and add switches.
            // For example, a"b -x becomes ab -x inside one quoted argument.
            string param = string.Format(RarCommand, StripQuotes(dstRar), StripQuotes(src));

            // No window and no shell, so the archiver runs directly as a hidden console process.
            ExecuteCommand(rarPath, param, millisecsTimeOut, false, false);
        }

        /// <summary>
        /// Uncompul an archive
        /// </summary>
        /// <param name="srcRar">aboslute path to Rar file destination File</param>
        /// <param name="dst">aboslute path to root folder</param>
        /// <param name="millisecsTimeOut">timeout in millisenconds for processing, if less or equal to 0 will wait indefinetely</param>
        /// <param name="unrarPath">aboslute path to unrar.exe location</param>
        public static void Unrar(string srcRar, string dst,int millisecsTimeOut, string unrarPath)
        {
            string param = string.Format(UnrarCommand, StripQuotes(srcRar), StripQuotes(dst));

            ExecuteCommand(unrarPath, param, millisecsTimeOut, false, false);
        }

        /// <summary>
        /// Removes double quotes, which cannot be part of a path, so a value stays a single argument
        /// </summary>
        private static string StripQuotes(string value)
        {
            return value == null ? null : value.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Execute a command line process
        /// </summary>
        /// <param name="command">Process to run</param>
        /// <param name="parms">commandline argument to provide to cmd process</param>
        /// <param name="millisecsTimeOut">timeout in millisenconds for processing, if less or equal to 0 will wait indefinetely</param>
        /// <param name="windowed">is it a console application, should create a window?</param>
        /// <param name="shellExecute">Use shell execute or only CreateProcess Windows API?</param>
        private static void ExecuteCommand(string command, string parms,int millisecsTimeOut, bool windowed, bool shellExecute)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, parms);
            info.CreateNoWindow = !windowed;
            // CreateNoWindow only takes effect when UseShellExecute is false.
            info.UseShellExecute = shellExecute;

            Process process = null;
          
            try
            {

                process = Process.Start(info);
                try
                {
                    // Idle priority keeps archiving from competing with foreground work.
                    process.PriorityClass = ProcessPriorityClass.Idle;
                }
                catch (InvalidOperationException)
                {
                    // An archiver that has already exited has no priority to set.
                }

                // Zero or a negative timeout waits with no limit.
                if (millisecsTimeOut > 0)
                {
                    // An archiver still running when the time is up is a failure; the catch below
                    // kills it.
                    if (!process.WaitForExit(millisecsTimeOut))
                        throw new TimeoutException(string.Format("{0} did not end within {1} ms.", command, millisecsTimeOut));
                }
                else
                    process.WaitForExit();
            }
            catch (Exception ex)
            {
                // Errors are published, then reach the caller, so a failed archive is not taken
                // for a made one.
                Exceptions.ExceptionLogger.Publish(ex);

                // The process is null when Start itself failed. Only a process that is still
                // running is killed.
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
                throw;
            }
            finally
            {
                // Disposed only here, so the catch above can still ask the process whether it runs.
                if (process != null)
                {
                    process.Dispose();
                }
            }
        }
    }
}
