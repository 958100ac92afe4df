/*
 * Builds LINQ to SQL filters from an IDatabaseFilter. These are status and activation-date
 * predicates, plus a culture filter that keeps one row per content key. Filter starts a where
 * clause from constant true and ANDs on the activation test and then the status test.
 * FilterCulture finds the mapped primary keys and builds a correlated subquery over sibling rows
 * that share those keys. The subquery maps each sibling to a culture string, orders the strings
 * descending and takes the first. It keeps the outer row whose CultureID matches that string, then
 * applies Filter. Visit and ArrangeExpression rewrite an editable copy of a query: they find a
 * FilterCulture call, pull the DataContext and filter out of closure fields, run FilterCulture on
 * the live table, and splice its expression back in before executing.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Quasaren.Core.Business.Models;
using Quasaren.Core.Reflection;
using Quasaren.Core.Linq.Expressions.MetaLinq.Expressions;

namespace Quasaren.Core.Business.Manager.Data.Linq
{
    public static class LinqFilterExtension
    {
        /// <summary>
        /// These tokens are property names looked up by reflection on the entity type, so an entity
        /// must expose members with exactly these names for the matching test to be built; a
        /// CultureID spelled with different case makes GetTablePrimaryKey throw.
        /// </summary>
        private const string ActivationStartToken = "ActiveFrom";
        private const string ActivationEndToken = "ActiveTo";
        private const string StatusToken = "Status";
        private const string CultureToken = "CultureID";

        #region ExpressionPredicate

        /// <summary>
        /// Returns null as a seed: Or and And treat a null left side as empty and return the other
        /// operand, so Make&lt;T&gt;().Or(a) yields a itself.
        /// </summary>
        public static Expression<Func<T, bool>> Make<T>()
        {
            return null;
        }

        /// <summary>
        /// Identity overload that lets a lambda literal be typed as an expression so Or and And can
        /// be chained onto it.
        /// </summary>
        public static Expression<Func<T, bool>> Make<T>(this Expression<Func<T, bool>> predicate)
        {
            return predicate;
        }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr, Expression<Func<T, bool>> or)
        {
            if (expr == null)
                return or;

            // Invoking the second lambda with the first lambda's parameters makes both bodies
            // refer to one parameter, so the combined lambda takes a single T.
            var invokedExpr = Expression.Invoke(or, expr.Parameters.Cast<Expression>());
            // Expression.Or on two bool bodies is the non-short-circuiting operator, so both sides
            // are part of the resulting predicate.
            return Expression.Lambda<Func<T, bool>>
                  (Expression.Or(expr.Body, invokedExpr), expr.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr, Expression<Func<T, bool>> and)
        {
            if (expr == null)
                return and;

            // Same parameter sharing as in Or, so the result is a single-parameter lambda over
            // both bodies.
            var invokedExpr = Expression.Invoke(and, expr.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.And(expr.Body, invokedExpr), expr.Parameters);
        }

        #endregion

        /// <summary>
        /// Activation is appended before status; each step only ANDs a new test onto the clause it
        /// receives, so either step may leave it unchanged.
        /// </summary>
        private static Expression AppendFilters<T>(IDatabaseFilter filter, Expression whereClause, ParameterExpression q)
            where T : class
        {
            whereClause = AppendActivationValidator<T>(filter, whereClause, q);
            whereClause = AppendStatusValidator<T>(filter, whereClause, q);
            return whereClause;
        }
        
        public static IQueryable<T> Filter<T>(this IQueryable<T> t, IDatabaseFilter filter)
            where T : class
        {
            // A null filter leaves the query untouched rather than adding a where clause.
            if (filter == null)
                return t;

            // Seeding with constant true lets every appender use AndAlso unconditionally; if
            // neither adds a test the query gets q => true.
            Expression whereClause = Expression.Constant(true, typeof(bool));
            ParameterExpression q = Expression.Parameter(typeof(T), "q");
            whereClause = AppendFilters<T>(filter, whereClause, q);

            // The non-generic Lambda infers Func<T, bool> from the bool body and the T parameter,
            // which is why the cast below succeeds.
            LambdaExpression filterExpr = Expression.Lambda(whereClause, q);
            return t.Where((Expression<Func<T, bool>>)filterExpr);
        }

        /// <summary>
        /// Rewrites an editable expression tree in place and returns the node to store back. It
        /// only descends through method calls, conditionals, lambdas, object creation, member
        /// access and unary nodes; any other node type, binary ones included, is returned without
        /// visiting its children.
        /// </summary>
        public static EditableExpression Visit(EditableExpression ex)
        {
            switch (ex.NodeType)
            {
                case ExpressionType.Call:
                    {
                        EditableMethodCallExpression call = ex as EditableMethodCallExpression;
                        bool filterCulture = false;
                        int filterCultureIndex = 0;
                        // Counts the arguments that come before the first FilterCulture call. For
                        // arguments [table, FilterCulture(...), lambda] the index ends at 1, and
                        // later FilterCulture calls do not move it.
                        call.Arguments.ForEach((exp) =>
                        {
                            if (exp is EditableMethodCallExpression && ((EditableMethodCallExpression)exp).Method.Name == "FilterCulture")
                            {
                                filterCulture = true;
                            }
                            if (!filterCulture)
                            {
                                filterCultureIndex++;
                            }
                        });

                        // When a FilterCulture argument is found, only that argument is replaced;
                        // the call's other arguments are not visited, because recursion happens
                        // only in the else branch.
                        if (filterCulture)
                        {
                            EditableExpression filterCultureCall = call.Arguments[filterCultureIndex];
                            if (filterCultureCall is EditableMethodCallExpression)
                            {
                                IDatabaseFilter filter = null;
                                System.Data.Linq.DataContext dataContext = null;

                                // Captured variables appear as member accesses on a closure
                                // constant, either directly or one member deeper. The public
                                // fields of that closure object are scanned for the first
                                // DataContext and the first IDatabaseFilter.
                                foreach (EditableExpression argument in ((EditableMethodCallExpression)filterCultureCall).Arguments)
                                {
                                    if (argument is EditableMemberExpression)
                                    {
                                        EditableMemberExpression memberExpression = ((EditableMemberExpression)argument);

                                        EditableConstantExpression closureConstant = null;
                                        if (memberExpression.Expression is EditableConstantExpression)
                                        {
                                            closureConstant = ((EditableConstantExpression)memberExpression.Expression);
                                        } else if (memberExpression.Expression is EditableMemberExpression && ((EditableMemberExpression)memberExpression.Expression).Expression is EditableConstantExpression)
                                        {
                                            closureConstant = ((EditableConstantExpression)((EditableMemberExpression)memberExpression.Expression).Expression);
                                        }
                                        if (closureConstant != null)
                                        {
                                            object closure = closureConstant.Value;
                                            var fields = closure.GetType().GetFields();
                                            if (fields.Length > 0)
                                            {
                                                foreach (var field in fields)
                                                {
                                                    if (dataContext == null && field.GetValue(closure) is System.Data.Linq.DataContext)
                                                    {
                                                        dataContext = (System.Data.Linq.DataContext)field.GetValue(closure);
                                                    }
                                                    if (filter == null && field.GetValue(closure) is IDatabaseFilter)
                                                    {
                                                        filter = (IDatabaseFilter)field.GetValue(closure);
                                                    }
                                                }
                                            }
                                            // Stops scanning arguments once both values are known;
                                            // otherwise later closures could still supply the
                                            // missing one.
                                            if (filter != null && dataContext != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                // A missing filter is tolerated, since FilterCulture then returns
                                // the table unfiltered, but without a context there is no live
                                // table to filter.
                                if (dataContext == null)
                                {
                                    throw new Exception("Context non trouver");
                                }
                                // The first argument of FilterCulture must be a member access such
                                // as a context table property. The property of the same name is
                                // read from the found DataContext to get the actual Table<E>.
                                EditableExpression tableArgument = ((EditableMethodCallExpression)filterCultureCall).Arguments[0];
                                MemberInfo tableMember = ((EditableMemberExpression)tableArgument).Member;
                                PropertyInfo prop = dataContext.GetType().GetProperty(tableMember.Name);
                                object table = prop.GetValue(dataContext, null);
                                Type tableType = table.GetType();
                                // The table's generic argument E selects FilterCulture<E> with the
                                // (Table<>, IDatabaseFilter) signature, so the keys are derived
                                // from E's mapping.
                                Type firstGenericArgument = tableType.GetGenericArguments()[0];
                                MethodInfo filterCultureMethod = MethodInfoHelper.GetGenericMethod(typeof(LinqFilterExtension), "FilterCulture", new Type[] { firstGenericArgument }, new Type[] { typeof(System.Data.Linq.Table<>), typeof(IDatabaseFilter) }, typeof(IQueryable<>));
                                // Running FilterCulture yields a query whose expression tree, with
                                // the correlated subquery already built, replaces the original
                                // call argument.
                                var filteredQuery = filterCultureMethod.Invoke(null, new object[] { table, filter });
                                Expression filteredExpression = ((IQueryable)filteredQuery).Expression;
                                call.Arguments[filterCultureIndex] = EditableExpression.CreateEditableExpression(filteredExpression);
                                ex = call;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < call.Arguments.Count; i++)
                            {
                                call.Arguments[i] = Visit(call.Arguments[i]);
                            }
                        }
                        break;
                    }
                case ExpressionType.Conditional:
                    {
                        // All three parts of a conditional are visited, so a FilterCulture call in
                        // a branch or in the test is rewritten too.
                        EditableConditionalExpression cEx = ex as EditableConditionalExpression;
                        cEx.IfFalse = Visit(cEx.IfFalse);
                        cEx.IfTrue = Visit(cEx.IfTrue);
                        cEx.Test = Visit(cEx.Test);
                        ex = cEx;
                        break;
                    }
                case ExpressionType.Lambda:
                    {
                        // Only the body is visited; lambda parameters are left as they are.
                        EditableLambdaExpression lEx = ex as EditableLambdaExpression;
                        lEx.Body = Visit(lEx.Body);
                        ex = lEx;
                        break;
                    }
                case ExpressionType.New:
                    {
                        // Constructor arguments are visited one by one and written back at the
                        // same position.
                        EditableNewExpression nEx = ex as EditableNewExpression;
                        for (int i = 0; i < nEx.Arguments.Count; i++)
                        {
                            nEx.Arguments[i] = Visit(nEx.Arguments[i]);
                        }
                        ex = nEx;
                        break;
                    }
                case ExpressionType.MemberAccess:
                    {
                        EditableMemberExpression mEx = ex as EditableMemberExpression;
                        // A static member has no target to visit.
                        if (mEx.Expression != null)
                            mEx.Expression = Visit(mEx.Expression);
                        ex = mEx;
                        break;
                    }
            }
            // Unary nodes such as Quote wrap the lambdas passed to query operators. Visiting their
            // operand is what lets the rewrite reach a FilterCulture call nested inside a quoted
            // lambda.
            if (ex is EditableUnaryExpression)
            {
                EditableUnaryExpression uEx = ex as EditableUnaryExpression;
                uEx.Operand = Visit(uEx.Operand);
                ex = uEx;
            }
            return ex;
        }

        /// <summary>
        /// Executes the rewritten query immediately through the original provider and buffers the
        /// results. The call therefore hits the database once, at call time, instead of deferring,
        /// and the returned array is detached from the query.
        /// </summary>
        public static IEnumerable<T> ArrangeExpression<T>(this IQueryable<T> oEx)
        {
            EditableExpression newExpression = EditableExpression.CreateEditableExpression(oEx.Expression);
            EditableExpression updatedQuery = Visit(newExpression);
            Expression newQuery = updatedQuery.ToExpression();
            // The cast assumes the rewritten expression still evaluates to a sequence of T, as the
            // original query did.
            List<T> results = new List<T>((IEnumerable<T>)oEx.Provider.Execute(newQuery));
            return results.ToArray();
        }

        /// <summary>
        /// Walks the properties of T in reflection order. The first property mapped as a primary
        /// key becomes the result and any later key properties go to additionalKeys, with CultureID
        /// always excluded. For keys ProductID and CultureID it returns "ProductID" with an empty
        /// array; with no mapped key it returns an empty string.
        /// </summary>
        public static string GetTablePrimaryKey<T>(Table<T> table, out string[] additionalKeys)
            where T : class
        {
            string result = string.Empty;
            var primaryKeys = new List<string>();

            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                // CultureID is compared case-insensitively here so that a wrongly cased spelling
                // reaches the else branch instead of being treated as an ordinary key.
                if (prop.Name.ToLower().Trim() != CultureToken.ToLower().Trim())
                {
                    var cols = (prop.GetCustomAttributes(typeof(ColumnAttribute), true)) as ColumnAttribute[];
                    if (cols != null)
                    {
                        // A property counts as a key when any of its Column attributes has
                        // IsPrimaryKey set.
                        var pk = from item in cols
                                 select item.IsPrimaryKey;
                        if (pk.Contains(true))
                        {
                            if (string.IsNullOrEmpty(result))
                                result = prop.Name;
                            else
                                primaryKeys.Add(prop.Name);
                        }
                    }
                }
                else
                {
                    // A property that matches CultureID only when case is ignored is rejected,
                    // because the culture filter refers to the member by its exact name.
                    if (prop.Name != CultureToken) { throw new Exception("Le champs " + prop.Name + " doit être écrit de la façon suivante CultureID (case sensitive)"); }
                }
            }

            additionalKeys = primaryKeys.ToArray();

            return result;
        }


        /// <summary>
        /// Derives the key names from the mapping and delegates; this two-argument form is the one
        /// Visit locates and invokes by reflection.
        /// </summary>
        public static IQueryable<T> FilterCulture<T>(this Table<T> t, IDatabaseFilter filter)
            where T : class
        {
            string[] additionalCulturedPkNames;
            var culturedPkName = GetTablePrimaryKey<T>(t, out additionalCulturedPkNames);

            return FilterCulture<T>(t, filter, culturedPkName, additionalCulturedPkNames.ToArray());
        }

        /// <summary>
        /// Builds, for each row pl, a subquery over the siblings pl2 that share its key values.
        /// Each sibling is mapped to a culture string, the strings are ordered descending, and pl
        /// is kept only when its CultureID equals the first string after adjustment. The status and
        /// activation filters then apply.
        /// </summary>
        public static IQueryable<T> FilterCulture<T>(this Table<T> t, IDatabaseFilter filter, string culturedPKName, params string[] additionnalCulturedPKName)
            where T : class
        {
            // A null filter skips both the culture filter and Filter.
            if (filter == null) return t;

            // This changes the caller's filter object: an unset Status becomes UseDefaultCulture
            // with the override enabled, and later uses of the same filter see those values.
            if (!filter.Status.HasValue)
            {
                filter.NonExistantLocalInvariantOverride = true;
                filter.Status = StatusType.UseDefaultCulture;
            }

            // With the override on, the UseDefaultCulture bit is always set, without clearing any
            // other bits.
            if (filter.NonExistantLocalInvariantOverride)
            {
                if ((filter.Status & StatusType.UseDefaultCulture) != StatusType.UseDefaultCulture)
                    filter.Status = filter.Status | StatusType.UseDefaultCulture;
            }

            // Only checked when the filter asks for strict binding; otherwise a null CultureID
            // flows into the equality tests below.
            if (filter.ShouldThrowExceptionOnIncompleteMemberBinding)
                if (filter.CultureID == null) throw new NotSupportedException("The object of class " + typeof(T).Name + " does not support culture filter null");

            // Filter
            const string CultureDef = "1";
            // StatusDefault and StatusDeleted are single-bit masks tested against both the filter
            // status and each sibling's Status column.
            const int StatusDefault = 4;
            const int StatusDeleted = 8;
            // Status always has a value here, because the block above fills it when empty.
            int StatusIn = (int)filter.Status;

            // Siblings in a culture other than the requested one are mapped to this value in the
            // fallback branch.
            string cultureNeutralCulturedPK = "0";
            // The anonymous instance only supplies a projection type with one string member,
            // CultureIDValue, for the subquery's Select.
            var tuple = new { CultureIDValue = "" };

            // The outer row pl and the siblings are separate parameters. The two named pl2 are
            // distinct objects, each bound by its own lambda, one in Where and one in Select.
            var xParameter = Expression.Parameter(tuple.GetType(), "x");
            var siblingParameter = Expression.Parameter(typeof(T), "pl2");
            var rowParameter = Expression.Parameter(typeof(T), "pl");
            var siblingWhereParameter = Expression.Parameter(typeof(T), "pl2");

            var emptyString = Expression.Constant("", typeof(string)); // ''
            var cultureDefConstant = Expression.Constant(CultureDef, typeof(string));

            // Matches the rows sharing the primary key values of the current content.
            var leftContentTest = Expression.Equal(Expression.PropertyOrField(siblingWhereParameter, culturedPKName), Expression.PropertyOrField(rowParameter, culturedPKName));
            // Every additional key column is ANDed on, so siblings must match pl on all mapped key
            // columns except CultureID.
            if (additionnalCulturedPKName != null)
            {
                for (int i = 0; i < additionnalCulturedPKName.Length; i++)
                {
                    leftContentTest = Expression.AndAlso(leftContentTest, Expression.Equal(Expression.PropertyOrField(siblingWhereParameter, additionnalCulturedPKName[i]), Expression.PropertyOrField(rowParameter, additionnalCulturedPKName[i])));

                }
            }

            // string.Replace(string, string) is used both to turn blanks in a culture into
            // CultureDef and to strip CultureDef from the winner.
            var replaceMethod = typeof(string).GetMethod("Replace", new[] { typeof(string), typeof(string) });
            var cultureIDValueMember = Expression.PropertyOrField(xParameter, "CultureIDValue");
            // Orders the projected tuples by their CultureIDValue, giving x => x.CultureIDValue
            // quoted for OrderByDescending.
            var orderKeyLambda = Expression.Lambda(cultureIDValueMember, xParameter);
            var orderKeyQuote = Expression.Quote(orderKeyLambda);

            // A null or empty requested culture is replaced by CultureDef in the fallback branch.
            var filterCultureIDConstant = Expression.Constant(string.IsNullOrEmpty(filter.CultureID) ? CultureDef : filter.CultureID, typeof(string));
            var otherCultureConstant = Expression.Constant(cultureNeutralCulturedPK, typeof(string));

            // pl2.CultureID <> filter.CultureID
            var notFilterCultureTest = Expression.NotEqual(Expression.PropertyOrField(siblingParameter, CultureToken), Expression.Constant(filter.CultureID, typeof(string)));


            #region leftside
            // Fallback mapping: a sibling in another culture gives "0" and a sibling in the
            // requested culture gives that culture. With culture "fr" and siblings "fr" and "en",
            // the values are "fr" and "0".
            var baselineCondition = Expression.Condition(notFilterCultureTest, otherCultureConstant, filterCultureIDConstant);
            #endregion leftside

            // When the invalid branch is chosen for the winner, the outer row survives only if its
            // own CultureID equals this string.
            var invalidCultureConstant = Expression.Constant("ZZZInv");

            // filter.CultureID = cultureTest.CultureID
            var filterCultureTest = Expression.Equal(Expression.PropertyOrField(siblingParameter, CultureToken), Expression.Constant(filter.CultureID, typeof(string)));

            // (pl2.Status & 4) = 4 AND pl2.CultureID = filter.CultureID
            var statusDefaultConstant = Expression.Constant(StatusDefault, typeof(int));
            // Tests whether a sibling has the StatusDefault bit and is in the requested culture.
            var statusDefaultMaskConstant = Expression.Constant(StatusDefault, typeof(int));
            var siblingStatus = Expression.PropertyOrField(siblingParameter, StatusToken);
            var statusDefaultMask = Expression.And(siblingStatus, statusDefaultMaskConstant);
            var siblingStatusDefaultTest = Expression.Equal(statusDefaultMask, statusDefaultConstant);
            var siblingDefaultInFilterCultureTest = Expression.AndAlso(siblingStatusDefaultTest, filterCultureTest);

            var filterStatusDefaultConstant = Expression.Constant(StatusDefault, typeof(int));
            var filterStatusDefaultMask = Expression.Constant(StatusDefault, typeof(int));


            // Evaluated now from the filter, so the filter half of the invalid test is a constant
            // within the generated SQL.
            var filterStatus = Expression.Constant((int)filter.Status);
            var filterStatusDefaultBits = Expression.And(filterStatus, filterStatusDefaultMask);
            var filterLacksStatusDefaultTest = Expression.NotEqual(filterStatusDefaultBits, filterStatusDefaultConstant);
            // Invalid branch: the filter status lacks the StatusDefault bit while a sibling in the
            // requested culture has it set.
            var invalidTest = Expression.AndAlso(filterLacksStatusDefaultTest, siblingDefaultInFilterCultureTest);

            // pl2.CultureID = filter.CultureID OR pl2.CultureID = ''
            var cultureProperty = Expression.PropertyOrField(siblingParameter, CultureToken);
            var emptyCultureConstant = Expression.Constant("", typeof(string));
            var emptyCultureTest = Expression.Equal(Expression.PropertyOrField(siblingParameter, CultureToken), emptyCultureConstant);
            var filterCultureConstant = Expression.Constant(filter.CultureID, typeof(string));
            var sameCultureTest = Expression.Equal(Expression.PropertyOrField(siblingParameter, CultureToken), filterCultureConstant);
            // Uses the sibling parameter, so a sibling stored with an empty culture also qualifies
            // for the override branch.
            var cultureOrEmptyTest = Expression.OrElse(sameCultureTest, emptyCultureTest);

            // override AND (filter.Status & 8) = 8 AND (culture matches or is empty)
            var statusDeletedConstant = Expression.Constant(StatusDeleted, typeof(int));
            var statusDeletedMask = Expression.Constant(StatusDeleted, typeof(int));
            var filterStatusConstant = Expression.Constant(StatusIn, typeof(int));
            var filterStatusDeletedTest = Expression.Equal(Expression.And(filterStatusConstant, statusDeletedMask), statusDeletedConstant);
            var overrideConstant = Expression.Constant(filter.NonExistantLocalInvariantOverride, typeof(bool));
            // Override branch: the override is on, the filter status has the StatusDeleted bit,
            // and the sibling is in the requested culture or has an empty culture.
            var overrideTest = Expression.AndAlso(Expression.AndAlso(overrideConstant, filterStatusDeletedTest), cultureOrEmptyTest);

            // Blanks in the sibling's culture become CultureDef, so a blank-padded culture of two
            // spaces yields "11".
            var spaceReplacedCulture = Expression.Call(cultureProperty, replaceMethod, Expression.Constant(" ", typeof(string)), cultureDefConstant);
            var overrideCondition = Expression.Condition(overrideTest, spaceReplacedCulture, baselineCondition);
            // Conditions are checked in nesting order: the default test first, then invalid, then
            // override, then the fallback mapping.
            var invalidCondition = Expression.Condition(invalidTest, invalidCultureConstant, overrideCondition);

            // NOT override AND (pl2.Status & 8) = 8 AND pl2.CultureID = filter.CultureID
            var contentStatusDeletedTest = Expression.Equal(Expression.And(Expression.PropertyOrField(siblingParameter, StatusToken), Expression.Constant(StatusDeleted, typeof(int))), Expression.Constant(StatusDeleted, typeof(int)));
            var noOverrideTest = Expression.Not(Expression.Constant(filter.NonExistantLocalInvariantOverride, typeof(bool)));
            var defaultCultureTest = Expression.AndAlso(Expression.AndAlso(noOverrideTest, contentStatusDeletedTest), Expression.Equal(Expression.PropertyOrField(siblingParameter, CultureToken), Expression.Constant(filter.CultureID, typeof(string))));
            // Default branch: with the override off, a sibling in the requested culture whose
            // Status has the StatusDeleted bit maps to CultureDef.
            var cultureSelection = Expression.Condition(defaultCultureTest, Expression.Constant(CultureDef, typeof(string)), invalidCondition);

            //Return a generate type
            Type tupleType = tuple.GetType();
            // The anonymous type has a single constructor taking the string, which Expression.New
            // binds below.
            var tupleConstructor = tupleType.GetConstructor(new[] { typeof(string) });

            var ctorArguments = new List<Expression>();
            ctorArguments.Add(cultureSelection);

            // Passing the member list tells the query provider that the constructor argument
            // populates CultureIDValue, so the later ordering and member access can be translated.
            var newTuple = Expression.New(tupleConstructor, ctorArguments, new[] { tupleType.GetProperty("CultureIDValue") });
            var selectLambda = Expression.Lambda(newTuple, siblingParameter);
            var selectQuote = Expression.Quote(selectLambda);

            // Where test
            var whereLambda = Expression.Lambda(leftContentTest, siblingWhereParameter);
            var whereQuote = Expression.Quote(whereLambda);

            // Extracts the Queryable.Where<T> method from a sample call, so the correlated Where
            // can be built as a method call node.
            var whereMethod = MethodInfoHelper.GetMethodInfo<IQueryable<T>>(() => t.Where(x => true));

            // The table itself is embedded as a constant, so the subquery reads the same table as
            // the outer query and relates to pl only through the key test.
            var tableConstant = Expression.Constant(t, t.GetType());
            var predicate = Expression.Call(null, whereMethod, tableConstant, whereQuote); // .Where(pl2 => same keys as pl)

            // Projects each matching sibling to the tuple holding its selected culture string.
            var siblingCultures = Expression.Call(null, MethodInfoHelper.GetGenericMethod(typeof(Queryable), "Select", new[] { typeof(T), tupleType }, new[] { typeof(IQueryable<>), typeof(Expression<>) }, typeof(IQueryable<>)), predicate, selectQuote);

            // Descending order puts the greatest culture string first, so which sibling wins
            // depends on the database's string ordering.
            var orderedSiblingCultures = Expression.Call(null, MethodInfoHelper.GetGenericMethod(typeof(Queryable), "OrderByDescending", new[] { tupleType, typeof(string) }, new[] { typeof(IQueryable<>), typeof(Expression<>) }, typeof(IOrderedQueryable<>)), siblingCultures, orderKeyQuote);

            MethodInfo firstOrDefaultMethod = MethodInfoHelper.GetGenericMethod(typeof(Queryable), "FirstOrDefault", new[] { tupleType }, new[] { typeof(IQueryable<>) }, null);
            //returns the first match
            var winner = Expression.Call(null, firstOrDefaultMethod, orderedSiblingCultures);

            //Test to know if the query match what was expected.
            var winnerCulture = Expression.PropertyOrField(winner, "CultureIDValue");
            // A winner made of CultureDef alone maps onto rows stored with an empty or blank culture.
            // For example, a winner "1" or "11111" (blanks replaced above) becomes "" and matches a
            // row whose CultureID is "" or "     "; any other winner, such as es-419, is kept whole.
            var replacedString = Expression.Condition(Expression.Equal(Expression.Call(winnerCulture, replaceMethod, new[] { cultureDefConstant, emptyString }), emptyString), emptyString, winnerCulture);

            // The outer row is kept only when its own CultureID equals the adjusted winning value.
            var cultureMatchTest = Expression.Equal(Expression.PropertyOrField(rowParameter, CultureToken), replacedString);

            var cultureFilterLambda = Expression.Lambda<Func<T, bool>>(cultureMatchTest, rowParameter);

            // on retourne la query
            return t.Where(cultureFilterLambda).Filter(filter);
        }

        /// <summary>
        /// Only acts when a validation date is set. It keeps rows where ActiveFrom &lt;= date and
        /// date &lt;= ActiveTo; a missing property either throws under strict binding or drops its
        /// half of the test. With date 10, ActiveFrom 5 and ActiveTo 20, the row is kept.
        /// </summary>
        private static Expression AppendActivationValidator<T>(IDatabaseFilter filter, Expression whereClause, ParameterExpression q)
            where T : class
        {
            if (filter.ActivationValidationDate.HasValue)
            {
                PropertyInfo propActivationStart = typeof(T).GetProperty(ActivationStartToken);
                PropertyInfo propActivationEnd = typeof(T).GetProperty(ActivationEndToken);

                if (filter.ShouldThrowExceptionOnIncompleteMemberBinding)
                    if (propActivationStart == null || propActivationEnd == null)
                        throw new NotSupportedException("The object of class " + typeof(T).Name + " does not support activation filter");

                Expression activationExpr = null;
                // Each side gets a comparison value typed to its own property, so one entity may
                // use DateTime and DateTime? for the two columns.
                UnaryExpression activationStartExpr = propActivationStart != null ? GetActivationDateValidationExpression(filter, propActivationStart) : null;
                UnaryExpression activationEndExpr = propActivationEnd != null ? GetActivationDateValidationExpression(filter, propActivationEnd) : null;

                BinaryExpression activationStartValidation = null;
                if (propActivationStart != null)
                {
                    activationStartValidation = Expression.LessThanOrEqual(Expression.MakeMemberAccess(q, propActivationStart), activationStartExpr);
                    activationExpr = activationStartValidation;
                }

                BinaryExpression activationEndValidation = null;
                if (propActivationEnd != null)
                {
                    activationEndValidation = Expression.LessThanOrEqual(activationEndExpr, Expression.MakeMemberAccess(q, propActivationEnd));
                    // When only ActiveTo exists, this overwrites nothing and is the whole test;
                    // when both exist, the block below combines them.
                    activationExpr = activationEndValidation;
                }

                if (activationStartValidation != null && activationEndValidation != null)
                {
                    // Add AndAlso between bot validations if both validations exists.
                    activationExpr = Expression.AndAlso(activationStartValidation, activationEndValidation);
                }

                // Only reachable without strict binding when neither property exists.
                if (activationExpr == null)
                    return whereClause;

                return Expression.AndAlso(whereClause, activationExpr);
            }

            return whereClause;
        }

        /// <summary>
        /// Builds the date operand typed like the property. For DateTime the nullable date's Value
        /// is taken from a constant. For DateTime? the filter object is embedded and its
        /// ActivationValidationDate read when the expression is evaluated. Any other property type
        /// throws NotSupportedException.
        /// </summary>
        private static UnaryExpression GetActivationDateValidationExpression(IDatabaseFilter filter, PropertyInfo propActivation)
        {
            Type activationType = propActivation.PropertyType;

            if (activationType == typeof(DateTime))
            {
                return Expression.Convert(
                    Expression.MakeMemberAccess(
                        Expression.Constant(filter.ActivationValidationDate, typeof(DateTime?)),
                        typeof(DateTime?).GetProperty("Value")),
                    typeof(DateTime));
            }
            else if (activationType == typeof(DateTime?))
            {
                return Expression.Convert(
                    Expression.MakeMemberAccess(
                        Expression.Constant(filter, typeof(IDatabaseFilter)),
                        typeof(IDatabaseFilter).GetProperty("ActivationValidationDate")),
                    typeof(DateTime?));
            }
            else
                throw new NotSupportedException("The activation property " + propActivation.Name + " does not support a recognized DateTime.");
        }

        /// <summary>
        /// Adds a bitmask test on the row's Status column. With operator And, (S &amp; Status) == S
        /// keeps rows having every bit of S. With Or, (S | Status) == S keeps rows having no bit
        /// outside S. For S = 3: Status 7 passes And but fails Or, and Status 1 fails And but
        /// passes Or.
        /// </summary>
        private static Expression AppendStatusValidator<T>(IDatabaseFilter filter, Expression whereClause, ParameterExpression q)
            where T : class
        {
            if (filter.Status == null) return whereClause;

            // The culture-related bits are consumed by FilterCulture, so they are removed before
            // comparing with the Status column.
            const StatusType excludedFromValidation = StatusType.UseDefaultCulture | StatusType.InvaliteCulturedObject;
            StatusType filterStatus = filter.Status.Value & ~excludedFromValidation;
            // If only culture bits were set, no status test is added, as with the
            // UseDefaultCulture status that FilterCulture assigns to an unset filter.
            if (filterStatus == StatusType.None) return whereClause;

            var filterStatusExpr = Expression.Constant((int)filterStatus);

            Expression statusExpr = null;
            switch (filter.StatusOperator)
            {
                case StatusOperator.And:
                    statusExpr = Expression.And(filterStatusExpr, Expression.PropertyOrField(q, StatusToken));
                    break;
                case StatusOperator.Or:
                    statusExpr = Expression.Or(filterStatusExpr, Expression.PropertyOrField(q, StatusToken));
                    break;
            }
            // The test is ANDed onto the running clause, keeping any activation test already
            // appended.
            whereClause = Expression.AndAlso(whereClause, Expression.Equal(statusExpr, filterStatusExpr));
            return whereClause;
        }
        
    }
}
