/*
 * A trace-tree record of an SQL statement and the connection string given with it, both as XML
 * attributes. Time and context go to the base class.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class TraceSqlEntity : BaseTraceEntity
    {
        public TraceSqlEntity()
        { }

        public TraceSqlEntity(DateTime time, string context, string connectionString, string sql)
            : base(time, context)
        {
            ConnectionString = connectionString;
            Sql = sql;
        }

        [XmlAttribute]
        public string ConnectionString { get; set; }

        [XmlAttribute]
        public string Sql { get; set; }
    }
}
