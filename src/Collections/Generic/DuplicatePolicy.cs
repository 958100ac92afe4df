/*
 * Internal duplicate-handling choices: insert or replace, first or last, or skip.
 */
namespace Quasaren.Core.Collections.Generic
{
    internal enum DuplicatePolicy
    {
        InsertFirst,

        InsertLast,

        ReplaceFirst,

        ReplaceLast,

        DoNothing
    }
}
