/*
 * Holds trace records for XML serialization. A BaseTraceEntity carries a time, a context string
 * and a list of nested traces, and it derives a nesting level from the context. TraceObjectEntity
 * adds an object name and an XML description of that object. Time, Context and ObjectName are
 * written as XML attributes, and XmlDescription is written as an element.
 */
using System;
using System.Xml.Serialization;
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Business.Models.Entities;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    [Serializable]
    public class BaseTraceEntity : BaseEntity
    {
        #region attribut privé

        DateTime _time;
        string _context;
        BaseTraceEntityList _innerTraces;

        #endregion

        #region constructors

        public BaseTraceEntity()
        {
            // Each constructor creates an empty InnerTraces list, so a new entity starts with a
            // list rather than null; the setter can still replace it with anything.
            _innerTraces = new BaseTraceEntityList();
        }

        public BaseTraceEntity(DateTime time)
        {
            this.Time = time;
            _innerTraces = new BaseTraceEntityList();
        }

        public BaseTraceEntity(DateTime time, string context)
        {
            this.Time = time;
            this.Context = context;
            _innerTraces = new BaseTraceEntityList();
        }

        #endregion


        #region properties

        [XmlAttribute]
        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        [XmlAttribute]
        public string Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public BaseTraceEntityList InnerTraces
        {
            get { return _innerTraces; }
            set { _innerTraces = value; }
        }

        public int Level
        {
            get {
                // Level counts the dash-separated parts of Context: "A-B-C" splits into 3 parts
                // and gives 3, a context with no dash gives 1, and a null or empty context gives
                // -1. Empty segments count too, so "A--B" gives 3.
                if (string.IsNullOrEmpty(Context)) 
                {
                    return -1;
                }
                else
                {
                    return Context.Split('-').Length;
                }
            }
        }

        #endregion
    }

    public class TraceObjectEntity : BaseTraceEntity
    {
        private string _objectName;
        private string _xmlDescription;

        public TraceObjectEntity()
        { }
        /// <summary>
        /// Passes time and context to the base constructor, which also creates the InnerTraces
        /// list.
        /// </summary>
        public TraceObjectEntity(DateTime time, string context, string objectName, string xmlDescription)
            : base(time, context)
        {
           ObjectName = objectName;
           XmlDescription = xmlDescription;
        }

        [XmlAttribute]
        public string ObjectName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }

        [XmlElement]
        public string XmlDescription
        {
            get { return _xmlDescription; }
            set { _xmlDescription = value; }
        }
    }
}
