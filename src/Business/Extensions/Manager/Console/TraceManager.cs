/*
 * Writes each kind of trace record as one text entry through System.Diagnostics.Trace, so it goes
 * to whatever trace listeners the process has configured. Every write method takes the record
 * object from its args, joins a header, the record's time and its fields with newline separators,
 * and emits them in a single WriteLine call. Only the writing side of ITraceContract works here;
 * context tracking and reading or converting trace lists throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Manager;
using Quasaren.Core.Business.Extensions.Contract;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Diagnostics.ConfigModels;
using Quasaren.Core.IO;

namespace Quasaren.Core.Business.Extensions.Manager.Console
{
	/// <summary>
    /// Manages the tracing of information to a console log.
    /// </summary>
    public class TraceManager : BaseManager, ITraceContract
    {
        /// <summary>
        /// ToLongTimeString drops the date and follows the current culture's time format; every
        /// method below formats Time the same way.
        /// </summary>
        public void TraceMessage(Models.Args.TraceMessageArgs args)
        {
            // A null args or null record throws NullReferenceException, while null string fields
            // just show up as empty text.
            Trace.WriteLine("*** Log Message *** Title: " + args.TraceMessage.Title +
                " Time : " + args.TraceMessage.Time.ToLongTimeString()
                + " \n -- Message : " + args.TraceMessage.Text);
        }

        public void TraceSql(TraceSqlArgs args)
        {
            // The connection string goes into the trace output verbatim, next to the SQL text.
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceSql.Title + 
                " Time : " + args.TraceSql.Time.ToLongTimeString() 
                + " \n  --  ConnectionString : " + args.TraceSql.ConnectionString 
                + " \n  -- Sql : "  + args.TraceSql.Sql);
        }

        public void TraceTime(TraceTimeArgs args)
        {
            // Enum.GetName gives the member name for Kind; a value with no defined member yields
            // null, which concatenates as empty text.
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceTime.Title +
                " Time : " + args.TraceTime.Time.ToLongTimeString()
                + " Kind : " + Enum.GetName(typeof(SectionKind),args.TraceTime.Kind)
                + " \n  --  Method : " + args.TraceTime.Section
                + " \n  -- Took : " + args.TraceTime.Took);
        }

        public void TraceSession(TraceSessionArgs args)
        {
            // ClientIP and SessionID are written as they are, each on its own line.
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceSession.Title +
                " Time : " + args.TraceSession.Time.ToLongTimeString() 
                + " \n  --  ClientIP : " + args.TraceSession.ClientIP 
                + " \n  -- SessionID : " + args.TraceSession.SessionID);
        }

        public void TraceInput(TraceInputArgs args)
        {
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceInput.Title +
                " Time : " + args.TraceInput.Time.ToLongTimeString()
                + " \n  --  Input : " + args.TraceInput.Parameters);
        }

        public void TraceOutput(TraceOutputArgs args)
        {
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceOuput.Title +
                " Time : " + args.TraceOuput.Time.ToLongTimeString() 
                + " \n  --  ReturnValue : " + args.TraceOuput.ReturnValue
                + " \n  --  OutputsParams : " + args.TraceOuput.OutputParams);
        }

        public void TraceObject(TraceObjectArgs args)
        {
            // This entry is headed by ObjectName instead of Title and carries the object's XML
            // description.
            Trace.WriteLine("*** Log Object *** Name: " + args.TraceObject.ObjectName+
                " Time : " + args.TraceObject.Time.ToLongTimeString()
                + " \n  -- Xml : " + args.TraceObject.XmlDescription);
        }

        public void TraceException(TraceExceptionArgs args)
        {
            // Prefix and Content are taken straight from the exception record, with no formatting
            // added here.
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceException.Title +
                " Time : " + args.TraceException.Time.ToLongTimeString()
                + " \n  --  Prefix : " + args.TraceException.Prefix
                + " \n  --  Exception : " +args.TraceException.Content );
        }

        public void TraceMethod(TraceMethodArgs args)
        {
            // The empty string literal adds nothing to the output.
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceMethod.Title + "" +
                " Time : " + args.TraceMethod.Time.ToLongTimeString()
                + " \n  --  Method : " + args.TraceMethod.MethodName
                + " \n  --  Class : " + args.TraceMethod.ClassName);
        }

        #region ITraceContract Members


        /// <summary>
        /// Writes only the header and the time; no other field of the generator record is output.
        /// </summary>
        public void TraceGenerator(Models.Args.TraceGeneratorArgs args)
        {
            Trace.WriteLine("*** Log Sql *** Title: " + args.TraceGenerator.Title +
                " Time : " + args.TraceGenerator.Time.ToLongTimeString());
        }

        // Contexts and reads are the XML file manager's: TraceService never routes them here.

        public void EnterNewContext(EnterNewContextArgs args)
        {
            // Throws for every input, including null args, because args is never read.
            throw new NotSupportedException();
        }

        public void LeaveCurrentContext(LeaveCurrentContextArgs args)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This and each read or conversion method below throws the same way for any input, so none
        /// of them ever returns a list.
        /// </summary>
        public BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromFile(GetBaseFlatTraceEntityListFromFileArgs args)
        {
            throw new NotSupportedException();
        }

        public BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromDataBase(GetBaseFlatTraceEntityListFromDataBaseArgs args)
        {
            throw new NotSupportedException();
        }

        public BaseTraceEntityList GetBaseTraceEntityListFromFile(GetBaseTraceEntityListFromFileArgs args)
        {
            throw new NotSupportedException();
        }

        public BaseTraceEntityList GetBaseTraceEntityListFromDataBase(GetBaseTraceEntityListFromDataBaseArgs args)
        {
            throw new NotSupportedException();
        }

        public BaseTraceEntityList ConvertFlatTraceListToBaseTraceEntityList(ConvertFlatTraceListToBaseTraceEntityListArgs args)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
