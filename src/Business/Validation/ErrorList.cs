using System;
using System.Collections.Generic;
using System.Linq;

namespace Quasaren.Core.Business.Validation
{
    /// <summary>
    /// The errors of a ValidationStatus.
    /// </summary>
    public class ErrorList : List<Error>
    {
        /// <summary>
        /// Every message, one a line.
        /// </summary>
        public string ErrorMessages
        {
            get { return string.Join(Environment.NewLine, this.Select(e => e.Message)); }
        }
    }
}
