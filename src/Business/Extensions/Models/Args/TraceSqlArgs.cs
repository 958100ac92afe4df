/*
 * Argument object wrapping one FlatTraceSqlEntity on top of BaseTraceArgs; the parameterless
 * constructor leaves it null until the property is set.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Args
{
    public class TraceSqlArgs : BaseTraceArgs
    {

        private FlatTraceSqlEntity mTraceSql;
        public FlatTraceSqlEntity TraceSql
        {
            get { return mTraceSql; }
            set { mTraceSql = value; }
        }



        public TraceSqlArgs()
        {
        }


        public TraceSqlArgs(FlatTraceSqlEntity traceSql)
        {
            this.TraceSql = traceSql;
        }

    }
}
