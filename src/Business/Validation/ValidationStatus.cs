/*
 * Collects validation errors and decides success: a status succeeds when its Errors list is null
 * or empty. AppendError adds one error, and AppendValidation copies the errors of another status.
 * AssertValide turns a failed status into a ValidationException whose message is the status's
 * ErrorMessages. Two statuses are equal when their error lists match item by item in the same
 * order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using Quasaren.Core.Resources;


namespace Quasaren.Core.Business.Validation
{
    /// <summary>
    /// The debugger shows either "Success" or the error count followed by ErrorMessages.
    /// </summary>
    [DebuggerDisplay("{Success ? \"Success\" : Errors.Count.ToString() + \" errors : \" + ErrorMessages} ")]
    public class ValidationStatus : IEquatable<ValidationStatus>
    {
        #region Attribute

        ErrorList _warnings;

        #endregion

        #region Constructors

        public ValidationStatus()
        {
            // Starts with an empty list, so a newly built status is successful.
            Errors = new ErrorList();
        }

        public ValidationStatus(string message, string propertyName, string propertyDisplayName)
            : this()
        {
            // A {0} placeholder is filled with the display name when one is given, otherwise with
            // the property name or an empty string. For example, "{0} is required" with the
            // display name "Name" becomes "Name is required".
            if (message.Contains("{0}"))
            {
                if (!string.IsNullOrEmpty(propertyDisplayName))
                {
                    message = string.Format(message, propertyDisplayName);
                }
                else
                {
                    message = string.Format(message, propertyName ?? string.Empty);
                }
            }
            // The single error is recorded under propertyName, not under the display name.
            AppendError(message, propertyName);
        }

        #endregion

        #region Properties

        public ErrorList Errors
        {
            get { return _warnings; }
            set { _warnings = value; }
        }

        public bool Success
        {
            get
            {
                // A null list counts as success, because the setter can assign null to Errors.
                return (Errors == null || Errors.Count == 0);
            }
        }


        #endregion

        #region Methods

        public void AppendError(string message, string propertyName)
        {
            // Recreates the list if it was set to null, so that adding does not need a list to
            // exist beforehand.
            if (Errors == null)
            {
                Errors = new ErrorList();
            }
            Errors.Add(new Error
            {
                Message = message,
                PropertyName = propertyName
            });
        }

        public void AppendValidation(ValidationStatus status)
        {
            // A null or successful status adds nothing; otherwise all of its errors are appended
            // after the existing ones.
            if (status != null && !status.Success)
            {
                if (Errors == null)
                {
                    Errors = new ErrorList();
                }
                Errors.AddRange(status.Errors);
            }
        }

        public string ErrorMessages
        {
            get { 

                // The text comes from ErrorList; a null list gives an empty string.
                if (Errors != null) {
                    return Errors.ErrorMessages; 
                }
                else return string.Empty;

            }
           
        }

        

        #endregion

        #region Static Methods

        public static void AssertValide(ValidationStatus status)
        {
            // A null status throws NullReferenceException with a resource message instead of
            // passing as valid.
            if (status == null)
                throw new NullReferenceException(ValidationMessages.StatusCanNotBeNull);

            if (status != null && !status.Success)
            {
                throw new ValidationException(status.ErrorMessages);
            }
        }

        #endregion

        #region IEquatable<ValidationStatus> Members

        /// <summary>
        /// Another ValidationStatus goes to the typed Equals; any other type falls back to the base
        /// object comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            } else if (obj is ValidationStatus) {
                return Equals(obj as ValidationStatus);
            }
            else return base.Equals(obj);
        }

        public bool Equals(ValidationStatus other)
        {
            if (other == null)
                return false;

            // Two null lists are equal. A null list never equals a non-null one, not even an empty
            // one, although both count as Success.
            if (Errors == null && other.Errors == null)
                return true;

            if (Errors == null && other.Errors != null)
                return false;

            if (Errors != null && other.Errors == null)
                return false;

            if (Errors.Count != other.Errors.Count)
                return false;

            // Errors must match in the same order, and each pair is compared with Error.Equals.
            for (int i = 0; i < Errors.Count; i++)
            {
                Error a = Errors[i];
                Error b = other.Errors[i];

                if (a == null && b != null)
                    return false;

                if (!a.Equals(b))
                    return false;
            }

            return true;
        }

        #endregion
    }
}
