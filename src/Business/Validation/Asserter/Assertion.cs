/*
 * Assertion kinds; None is explicitly zero, so NotNull implicitly becomes 1.
 */
namespace Quasaren.Core.Business.Validation.Asserter
{
    public enum Assertion
    {
        None = 0,
        NotNull
    }
}
