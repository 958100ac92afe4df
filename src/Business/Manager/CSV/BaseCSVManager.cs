using System.Configuration.Provider;
using System.Linq.Expressions;
using System.Web;
using Quasaren.Core.Business.Filter.Models.Args;
using Quasaren.Core.Business.Filter.Models.Entities;
using Quasaren.Core.Business.Filter.Models.Enum;
using Quasaren.Core.Business.Manager.Models;
using Quasaren.Core.Business.Models.Collections;
using Quasaren.Core.Business.Models.Exceptions;
using Quasaren.Core.Business.Models.Exceptions.Managers;
using Quasaren.Core.Helper;
using Quasaren.Core.Linq.Filter;
using Quasaren.Core.Linq.Filter.Collections;

namespace Quasaren.Core.Business.Manager.CSV
{
	/// <summary>
	/// Adds no members to BaseManager. The protected constructor lets only derived managers be
	/// created.
	/// </summary>
	public abstract class BaseCSVManager : BaseManager
	{
		#region Constructors
		protected BaseCSVManager () : base()
        {
        }
        
		#endregion
	}
}
