using System.Collections.Generic;
using Quasaren.Core.Business.Validation.Validater;

namespace Quasaren.Core.Business.Validation.Validater
{
    public class ValidationCondition<T> : ValidationBase<T>
    {
        public ValidationCondition()
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="subRules"></param>
        public ValidationCondition(IValidation<T> condition, params IValidation<T>[] subRules) : this()
        {
            Condition = condition;
            SubRules = subRules;
        }


        #region Properties
        /// <summary>
        /// Validation condition.
        /// </summary>
        private IValidation<T> mCondition;
        public IValidation<T> Condition
        {
            get { return mCondition; }
            set { mCondition = value; }
        }

        /// <summary>
        /// Rules to execute if the check succeeds.
        /// </summary>
        private IEnumerable<IValidation<T>> mSubRules;
        public IEnumerable<IValidation<T>> SubRules
        {
            get { return mSubRules; }
            set { mSubRules = value; }
        }

        /// <summary>
        /// Defines whether a failed condition makes the validation fail.
        /// </summary>
        private bool mMandatory;
        public bool Mandatory
        {
            get { return mMandatory; }
            set { mMandatory = value; }
        }

        #endregion

        /// <summary>
        /// Evaluates Condition first and returns before any sub-rule runs when it fails, so a null
        /// Condition throws here rather than being treated as passed.
        /// </summary>
        public override ValidationStatus Validate(T t)
        {

            ValidationStatus vStatus = Condition.Validate(t);

            if (!vStatus.Success)
            {
                // A failed optional condition yields an empty status, which lets the sub-rules be
                // skipped without failing the whole validation.
                if (Mandatory)
                {
                    //current validation has failed -> pass its resulting status
                    return vStatus;
                }
                else
                {
                    //No validation is required
                    return new ValidationStatus();
                }
            }

            //execute subrules
            ValidationStatus vRetStatus = new ValidationStatus();
            // A null SubRules is treated as no rules; the constructor taking params always sets a
            // non-null array, though possibly empty.
            if (SubRules != null)
            {
                foreach (IValidation<T> vSubRule in SubRules)
                {
                    // Every sub-rule runs and its status is appended, so all failures are
                    // collected instead of stopping at the first.
                    vRetStatus.AppendValidation(vSubRule.Validate(t));
                }
            }

            return vRetStatus;
        }


    }
}
