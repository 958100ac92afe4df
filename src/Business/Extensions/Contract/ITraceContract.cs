/*
 * Declares a tracing contract on top of IBaseContract. It has one method for each trace category,
 * and each takes its own args object and returns nothing. A pair of calls enters and leaves a
 * context. Readers load trace entries from a file or a database, either as a flat list or as a
 * BaseTraceEntityList.
 */
using Quasaren.Core.Business.Contract;

namespace Quasaren.Core.Business.Extensions.Contract
{
    public interface ITraceContract : IBaseContract
    {
        #region TraceMethods

        void TraceMessage(Models.Args.TraceMessageArgs args);

        void TraceSql(Models.Args.TraceSqlArgs args);

        void TraceTime(Models.Args.TraceTimeArgs args);

        void TraceSession(Models.Args.TraceSessionArgs args);

        void TraceInput(Models.Args.TraceInputArgs args);

        void TraceOutput(Models.Args.TraceOutputArgs args);

        void TraceException(Models.Args.TraceExceptionArgs args);

        void TraceMethod(Models.Args.TraceMethodArgs args);

        void TraceObject(Models.Args.TraceObjectArgs args);

        void TraceGenerator(Models.Args.TraceGeneratorArgs args);

        #endregion TraceMethods

        /// <summary>
        /// Paired with LeaveCurrentContext. The interface itself cannot force callers to make the
        /// two calls in matching order.
        /// </summary>
        void EnterNewContext(Models.Args.EnterNewContextArgs args);

        void LeaveCurrentContext(Models.Args.LeaveCurrentContextArgs args);

        #region Entities

        Models.Entities.BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromFile(Models.Args.GetBaseFlatTraceEntityListFromFileArgs args);

        Models.Entities.BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromDataBase(Models.Args.GetBaseFlatTraceEntityListFromDataBaseArgs args);

        Models.Entities.BaseTraceEntityList GetBaseTraceEntityListFromFile(Models.Args.GetBaseTraceEntityListFromFileArgs args);

        Models.Entities.BaseTraceEntityList GetBaseTraceEntityListFromDataBase(Models.Args.GetBaseTraceEntityListFromDataBaseArgs args);

        /// <summary>
        /// Turns a flat trace list into BaseTraceEntityList, the same type the non-flat file and
        /// database readers return.
        /// </summary>
        Models.Entities.BaseTraceEntityList ConvertFlatTraceListToBaseTraceEntityList(Models.Args.ConvertFlatTraceListToBaseTraceEntityListArgs args);

        #endregion Entities
    }
}
