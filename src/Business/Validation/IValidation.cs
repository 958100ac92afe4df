/*
 * Validates a value of type T, reporting the result as ValidationStatus.
 */
namespace Quasaren.Core.Business.Validation
{
    public interface IValidation<T>
    {
        #region Methods

        ValidationStatus Validate(T t);

        #endregion Methods
    }
}
