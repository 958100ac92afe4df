/*
 * Trace entity that records a class name and a method name, both serialized as XML attributes; the
 * constructors pass the time, and optionally a context, to the base before setting the two names.
 */
using System;
using System.Xml.Serialization;

namespace Quasaren.Core.Business.Extensions.Models.Entities
{
	public class TraceMethodEntity : BaseTraceEntity
	{
		string _methodName;
		string _className;

		public TraceMethodEntity ()
			: base ()
		{
		}

		public TraceMethodEntity ( DateTime time , string className , string methodName )
			: base( time )
		{
			MethodName = methodName;
			ClassName = className;
		}

		public TraceMethodEntity ( DateTime time , string context , string className , string methodName )
			: base( time , context )
		{
			MethodName = methodName;
			ClassName = className;
		}

		[XmlAttribute()]
		public string MethodName
		{
			get { return _methodName; }
			set { _methodName = value; }
		}

		[XmlAttribute()]
		public string ClassName
		{
			get { return _className; }
			set { _className = value; }
		}
	}
}
