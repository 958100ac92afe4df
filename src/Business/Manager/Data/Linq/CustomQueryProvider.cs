/*
 * Implements the LINQ IQueryProvider contract. Each of its four query-creation and execution
 * members throws NotImplementedException, so a query bound to this provider fails when it is
 * composed or run.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Quasaren.Core.Business.Manager.Data.Linq
{
    public class CustomQueryProvider : IQueryProvider
    {
        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            throw new NotImplementedException();
        }

        public IQueryable CreateQuery(Expression expression)
        {
            throw new NotImplementedException();
        }

        public TResult Execute<TResult>(Expression expression)
        {
            throw new NotImplementedException();
        }

        public object Execute(Expression expression)
        {
            throw new NotImplementedException();
        }
    }
}
