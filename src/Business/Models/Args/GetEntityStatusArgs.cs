/*
 * Filter arguments carrying one entity of type T; the new() constraint lets both constructors
 * create a default T, which the second one then replaces with the given entity.
 */
using System.Globalization;
using System.Linq.Expressions;


namespace Quasaren.Core.Business.Models.Args
{
	public class GetEntityStatusArgs<T> : BaseFilterArgs
		where T : new()
	{
		T _entity;

		public GetEntityStatusArgs ()
		{
			_entity = new T();
		}

		public GetEntityStatusArgs ( T entity , CultureInfo culture )
			: base( culture )
		{
			_entity = new T();
			Entity = entity ;
		}

		public T Entity
		{
			get
			{
				return _entity;
			}
			set
			{
				_entity = value;
			}
		}
	}
}
