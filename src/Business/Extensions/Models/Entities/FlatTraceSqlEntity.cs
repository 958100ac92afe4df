/*
 * Holds one traced SQL statement with its connection string, serialized under a Sql root element
 * with both values as XML attributes; Title is the fixed text Sql.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable()]
    [XmlRoot("Sql")]
    public class FlatTraceSqlEntity : BaseFlatTraceEntity
    {
        public FlatTraceSqlEntity()
        { }
        public FlatTraceSqlEntity(string context, DateTime time, string connectionString, string sql)
            : base(context, time)
        {
            ConnectionString = connectionString;
            Sql = sql;
        }

        public override string Title
        {
            get { return "Sql"; }
        }

        /// <summary>
        /// The connection string as TraceLogger.LogSql hands it on, its password masked.
        /// </summary>
        [XmlAttribute]
        public string ConnectionString { get; set; }

        [XmlAttribute]
        public string Sql { get; set; }

        /// <summary>
        /// Produces two lines of text, for example "Connection: Server=db" followed by the
        /// statement itself on the next line.
        /// </summary>
        public override string ToString()
        {
            return "Connection: " + ConnectionString + Environment.NewLine + Sql;
        }
    }
}
