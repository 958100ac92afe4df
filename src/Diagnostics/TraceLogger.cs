using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Quasaren.Core.Business.Extensions;
using Quasaren.Core.Business.Extensions.Manager;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Reflection;
using Quasaren.Core.Runtime.Serialization;

namespace Quasaren.Core.Diagnostics
{
    /// <summary>
    /// Static entry point that forwards every trace record to ServiceFactory.Trace. Message, input,
    /// output, object, exception and SQL records each get their own context: it is opened just
    /// before the record is written and closed just after, so every Enter here is matched by a
    /// Leave.
    /// </summary>
    public static class TraceLogger
    {
        /// <summary>
        /// Notifies a new trace context is open.
        /// </summary>
        public static void EnterNewContext(MethodBase method, SectionKind kind)
        {
            ServiceFactory.Trace.EnterNewContext(new EnterNewContextArgs(string.Empty, MethodInfoHelper.GetMethodName(method), kind));
        }

        /// <summary>
        /// Notifies a new trace context is open.
        /// </summary>
        public static void EnterNewContext(string sectionName, SectionKind kind)
        {
            ServiceFactory.Trace.EnterNewContext(new EnterNewContextArgs(string.Empty, sectionName, kind));
        }

        /// <summary>
        /// Notifies a new trace context is open.
        /// </summary>
        public static void EnterNewContext(string sectionName, string id, SectionKind kind)
        {
            ServiceFactory.Trace.EnterNewContext(new EnterNewContextArgs(id, sectionName, kind));
        }

        /// <summary>
        /// Notifies a trace context is about to close.
        /// </summary>
        public static void LeaveCurrentContext(Stopwatch stopWatch)
        {
            // The duration is sent in seconds, so 1500 ms becomes 1.5.
            ServiceFactory.Trace.LeaveCurrentContext(new LeaveCurrentContextArgs(stopWatch.Elapsed.TotalMilliseconds/1000.0));
        }

        /// <summary>
        /// Notifies a trace context is about to close.
        /// </summary>
        public static void LeaveCurrentContext(TimeSpan elapsed)
        {
            ServiceFactory.Trace.LeaveCurrentContext(new LeaveCurrentContextArgs(elapsed.TotalMilliseconds/1000.0));
        }

        /// <summary>
        /// Notifies a trace context is about to close.
        /// </summary>
        public static void LeaveCurrentContext()
        {
            // Closes the context without reporting a duration.
            ServiceFactory.Trace.LeaveCurrentContext(new LeaveCurrentContextArgs());
        }

        /// <summary>
        /// Just log a simple trace message.
        /// </summary>
        /// <param name="msg">Message body</param>
        public static void LogMessage(string msg)
        {
            // The record is written between an enter and a leave so it sits in a section of its
            // own; removing either call unbalances the context stack.
            TraceLogger.EnterNewContext("Message", SectionKind.Message);
            ServiceFactory.Trace.TraceMessage(new TraceMessageArgs(new FlatTraceMessageEntity(TraceContextHelper.ContextString, DateTime.Now, msg)));
            TraceLogger.LeaveCurrentContext();
        }

        /// <summary>
        /// The session key is ip and sectionName joined with no separator. No context is opened
        /// around a session record.
        /// </summary>
        public static void LogSession(string ip, string sectionName)
        {
            ServiceFactory.Trace.TraceSession(new TraceSessionArgs(
                    new FlatTraceSessionEntity(ip + sectionName, DateTime.Now, ip ,sectionName)
                )
            );
        }

        /// <summary>
        /// Logs a method call.
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        public static void LogMethod(string className, string methodName)
        {
            // Unlike LogMessage, no context is opened here; the record goes into whatever context
            // is current.
            ServiceFactory.Trace.TraceMethod(new TraceMethodArgs(
                new FlatTraceMethodEntity(TraceContextHelper.ContextString, DateTime.Now, className, methodName)));
        }

        /// <summary>
        /// Logs Entity Generation
        /// </summary>
        /// <param name="name"></param>
        public static void LogGenerator(string name)
        {
            ServiceFactory.Trace.TraceGenerator(new TraceGeneratorArgs(
                new FlatTraceGeneratorEntity(TraceContextHelper.ContextString, DateTime.Now, name)));
        }

        /// <summary>
        /// Logs method's input parameters
        /// </summary>
        /// <param name="parameters"></param>
        public static void LogInputParameters(string parameters)
        {
            TraceLogger.EnterNewContext("InputParameters", SectionKind.Input);
            ServiceFactory.Trace.TraceInput(new TraceInputArgs(new FlatTraceInputEntity(TraceContextHelper.ContextString, DateTime.Now, parameters)));
            TraceLogger.LeaveCurrentContext();
        }

        /// <summary>
        /// Logs method's output values
        /// </summary>
        /// <param name="returnvalue"></param>
        /// <param name="outputParams"></param>
        public static void LogMethodOutput(string returnvalue, string outputParams)
        {
            TraceLogger.EnterNewContext("MethodOutput", SectionKind.Output);
            ServiceFactory.Trace.TraceOutput(new TraceOutputArgs(new FlatTraceOutputEntity(TraceContextHelper.ContextString, DateTime.Now, returnvalue, outputParams)));
            TraceLogger.LeaveCurrentContext();
        }

        /// <summary>
        /// Logs the description of an object
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="o"></param>
        public static void LogObject(string objectName, object o)
        {
            TraceLogger.EnterNewContext("Object", SectionKind.Object);
            ServiceFactory.Trace.TraceObject(new TraceObjectArgs(new FlatTraceObjectEntity(TraceContextHelper.ContextString, DateTime.Now, objectName, CustomXmlDescriptor.Describe(o))));
            TraceLogger.LeaveCurrentContext();
        }

        /// <summary>
        /// Logs the execution time of specified method
        /// </summary>
        /// <param name="method"></param>
        /// <param name="stopWatch"></param>
        static void LogElapsedTime(MethodBase method, Stopwatch stopWatch, SectionKind kind)
        {
            LogElapsedTime(method, stopWatch.Elapsed, kind);
        }

        /// <summary>
        /// Logs the execution time of specified method
        /// </summary>
        /// <param name="method"></param>
        /// <param name="elapsed"></param>
        static void LogElapsedTime(MethodBase method, TimeSpan elapsed, SectionKind kind)
        {
            LogElapsedTime(MethodInfoHelper.GetMethodName(method), elapsed, kind);
        }
        /// <summary>
        /// Logs the execution time of specified method
        /// </summary>
        static void LogElapsedTime(string method, TimeSpan elapsed, SectionKind kind)
        {
            // Took is stored in seconds, so 250 ms becomes 0.25.
            ServiceFactory.Trace.TraceTime(new TraceTimeArgs(
                new FlatTraceTimeEntity(TraceContextHelper.ContextString, DateTime.Now, method, elapsed.TotalMilliseconds / 1000, kind)));
        }



        /// <summary>
        /// Adds an exception graph to the current trace.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="exceptionXml"></param>
        public static void LogException(Exception ex, string prefix, string exceptionXml)
        {
            TraceLogger.EnterNewContext("Exception", SectionKind.Exception);
            ServiceFactory.Trace.TraceException(new TraceExceptionArgs(
                  new FlatTraceExceptionEntity(TraceContextHelper.ContextString, DateTime.Now, prefix, GetExceptionMessages(ex), exceptionXml)));
            TraceLogger.LeaveCurrentContext();
        }

        /// <summary>
        /// Follows the InnerException chain recursively and lists the innermost message first,
        /// joined by " ; ". An outer "A" wrapping an inner "B" gives "B ; A". ex must not be null.
        /// </summary>
        static string GetExceptionMessages(Exception ex)
        {
            if (ex.InnerException == null)
                return ex.Message;

            return (GetExceptionMessages(ex.InnerException) + " ; " + ex.Message);
        }

        /// <summary>
        /// Dumps Sql Command Object Sql and Parameters to the Trace Object
        /// </summary>
        /// <param name="command"></param>
        public static void LogSql(System.Data.SqlClient.SqlCommand command)
        {
            var builder = new StringBuilder(command.CommandText);

            // Each parameter is appended on its own SQL comment line, such as "-- Param @id value
            // = 5". A null name or value is written as empty.
            if (command.Parameters != null)
            {
                builder.AppendLine();

                foreach (System.Data.SqlClient.SqlParameter parameter in command.Parameters)
                {
                    builder.Append("-- Param ");
                    builder.Append(parameter.ParameterName ?? string.Empty);
                    builder.Append(" value = ");
                    builder.AppendLine((parameter.Value ?? string.Empty).ToString());
                }
            }

            // command.Connection must be set; a null connection throws here.
            LogSql(command.Connection.ConnectionString, builder.ToString());
        }


        /// <summary>
        /// Dumps Sql command and connection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sql"></param>
        public static void LogSql(string connectionString, string sql)
        {
            // The SQL record is opened with an empty section name and SectionKind.Method.
            TraceLogger.EnterNewContext("", SectionKind.Method);
            ServiceFactory.Trace.TraceSql(new TraceSqlArgs(
                    new FlatTraceSqlEntity(TraceContextHelper.ContextString, DateTime.Now, HidePassword(connectionString), sql)));
            TraceLogger.LeaveCurrentContext();
        }

        /// <summary>
        /// Masks the password before the connection string is logged. A null or empty string is
        /// returned as is.
        /// </summary>
        static string HidePassword(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;

            try
            {
                var connectionBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString);
                if (string.IsNullOrEmpty(connectionBuilder.Password))
                    return connectionString;

                // The builder writes the string out again, so key order and spelling can differ
                // from the input.
                connectionBuilder.Password = "*****";
                return connectionBuilder.ConnectionString;
            }
            catch (ArgumentException)
            {
                // A string the builder cannot parse keeps its text, with the value of each
                // Password or Pwd key masked.
                return Regex.Replace(connectionString, @"(?i)\b(password|pwd)\s*=\s*(""[^""]*""|'[^']*'|[^;]*)", "$1=*****");
            }
        }
    }
}
