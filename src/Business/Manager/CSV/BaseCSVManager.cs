/*
 * Abstract layer over BaseManager with no members of its own beyond a protected constructor that
 * defers to the base.
 */
using System.Configuration.Provider;
using System.Linq.Expressions;
using System.Web;
using Quasaren.Core.Helper;

namespace Quasaren.Core.Business.Manager.CSV
{
	public abstract class BaseCSVManager : BaseManager
	{
		#region Constructors
		protected BaseCSVManager () : base()
        {
        }
        
		#endregion
	}
}
