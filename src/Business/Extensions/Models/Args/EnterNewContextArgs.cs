/*
 * Carries the values for entering a new trace context: an identifier, a section name and a
 * SectionKind. They can be set through the properties after the empty constructor, or all at once
 * through the three-argument constructor.
 */
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Models.Args;



namespace Quasaren.Core.Business.Extensions.Models.Args
{
	public class EnterNewContextArgs : BaseArgs
	{
		#region Private Fields

		private string _id;
		private string _sectionName;
		private SectionKind _kind;

		#endregion

		#region Public Properties

		public string ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string SectionName
		{
			get { return _sectionName; }
			set { _sectionName = value; }
		}

		public SectionKind Kind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		#endregion

		#region Constructor

		public EnterNewContextArgs()
		{ }

		public EnterNewContextArgs(string id, string sectionName, SectionKind kind)
		{
			ID = id;
			SectionName = sectionName;
			Kind = kind;
		}

		#endregion
	}
}
