/*
 * Batches log lines in a shared buffer and flushes them to a file from a one-shot timer. LogToFile
 * appends under a lock and makes sure a flush is scheduled; the callback swaps out the buffer,
 * compresses it when configured, writes it to the file for the current ten-minute window, then
 * re-arms the timer.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Diagnostics.ConfigModels;
using Quasaren.Core.IO;
using Quasaren.Core.Runtime.Serialization;
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Manager.XmlFile
{
	public static class TraceWriter
	{
	    #region Private Variables
        #region LogInFile

        static StringBuilder _sbFileLog = new StringBuilder();
        /// <summary>
        /// Null means no flush is pending.
        /// </summary>
        static Timer _fileWriteTimer = null;
        public const string LogFileExtention = ".nmslog";

        public static void LogToFile(string line)
        {
            // Appends and the callback's buffer swap take the same lock, so no line is lost.
            lock (typeof(TraceWriter))
                _sbFileLog.AppendLine(line);
            ResetWriteCallback();
        }

            static void ResetWriteCallback()
        {
            if (_fileWriteTimer == null)
            {
                lock (typeof(TraceWriter))
                {
                    // Checked again under the lock so two concurrent callers cannot each create a
                    // timer.
                    if (_fileWriteTimer == null)
                    {
                        // An infinite period means the timer fires once; the callback re-arms it.
                        _fileWriteTimer = new Timer(WriteInFileCallback, null, LoggerConfigSection.Default.File.WriteCallbackTimeInt, Timeout.Infinite);
                    }
                }
            }
        }

        static void WriteInFileCallback(Object o)
        {
            // Cleared first so lines logged during this write schedule a new timer, which the
            // final ResetWriteCallback then leaves alone.
            _fileWriteTimer = null;

            StringBuilder buffer;
            lock (typeof(TraceWriter))
            {
                buffer = _sbFileLog;
                _sbFileLog = new StringBuilder();
            }

            string content = buffer.ToString();
            // An empty buffer writes nothing, but the timer is still re-armed below.
            if (!string.IsNullOrEmpty(content))
            {
                if (LoggerConfigSection.Default.File.IsCompressionEnabled)
                {
                    content = SerializationHelper.XmlSerializeToString(new CompressedLogEntity(CompressionHelper.Compress(content)), false);
                }

                // FileName Convention : Every file last for 10 minuite
                string time = DateTime.Now.ToString("yyyy-MM-dd-HH-mm");

                // Sets the last minute digit to 0, so 14-37 becomes 14-30 and lines from 14:30 to
                // 14:39 share one file.
                time = time.Substring(0,time.Length -1) + "0";
                string fileName = "Log_" + time + LogFileExtention;

                var maxSize = LoggerConfigSection.Default.File.MbMaxSizeLong;
                var cleanProb = LoggerConfigSection.Default.File.CleanFileProbabilityInt;

                DiagnosticHelper.WriteLogFile(LoggerConfigSection.Default.File.Directory, fileName, content, true, maxSize, cleanProb);
            }

            ResetWriteCallback();
        }

         #endregion

        #endregion

    }
}
