/*
 * Holds, as read from configuration XML, which trace categories are switched on: method calls,
 * HTTP context, method input and output, SQL, timing and exceptions. Each category is stored as
 * the raw attribute string and exposed through a matching Boolean flag.
 */
namespace Quasaren.Core.Diagnostics.ConfigModels
{
	using Quasaren.Core.Math;
    using System;
    using System.Xml.Serialization;

	public class TraceFilter
	{
		#region Propriétés bindées sur les paramètres de configuration.
		
        [XmlAttribute]
		public string Method 
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// Worked out on every read by passing the raw string and false to
		/// ParseHelper.ParseWithDefault. XmlIgnore keeps these derived flags out of the XML, so
		/// only the strings are read and written.
		/// </summary>
		[XmlIgnore]
		public Boolean IsMethodEnabled
		{
			get 
			{ 
				return ParseHelper.ParseWithDefault(this.Method, false); } }

		[XmlAttribute]
		public string HttpContext 
		{ 
			get; 
			set; 
		}

        [XmlIgnore]
		public Boolean IsHttpContextEnabled
		{
			get 
			{ 
				return ParseHelper.ParseWithDefault(this.HttpContext, false); } 
			}

        [XmlAttribute]
		public string MethodInput 
		{ 
			get; 
			set; 
		}

		[XmlIgnore]
		public Boolean IsMethodInputEnabled
		{
			get 
			{ 
				return ParseHelper.ParseWithDefault(this.MethodInput, false); } }

		[XmlAttribute]
		public string MethodOutput 
		{ 
			get; 
			set; 
		}

        [XmlIgnore]
		public Boolean IsMethodOutputEnabled
		{
			get 
			{
				return ParseHelper.ParseWithDefault(this.MethodOutput, false);
			}
		}

		[XmlAttribute]
		public string Sql 
		{ 
			get; 
			set; 
		}

        [XmlIgnore]
		public Boolean IsSqlEnabled
		{
			get 
			{
				return ParseHelper.ParseWithDefault(this.Sql, false);
			}
		}

		[XmlAttribute]
		public string Time 
		{ 
			get; 
			set; 
		}

        [XmlIgnore]
		public Boolean IsTimeEnabled
		{
			get 
			{
				return ParseHelper.ParseWithDefault(this.Time, false);
			} 
		}

		[XmlAttribute]
		public string Exception 
		{ 
			get; 
			set; 
		}

        [XmlIgnore]
		public Boolean IsExceptionEnabled
		{
			get 
			{ 
				return ParseHelper.ParseWithDefault(this.Exception, false);
			} 
		}
        #endregion
    }
}
