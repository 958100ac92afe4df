using System;
using System.Linq.Expressions;
using Quasaren.Core.Business.Models;

namespace Quasaren.Core.Business.Manager.Data.Linq
{
    /// <summary>
    /// Combines the activation date check and the status check of a filter; And is the default.
    /// </summary>
    public enum StatusOperator
    {
        And,
        Or
    }

    /// <summary>
    /// Filter that can be used in database query
    /// </summary>
    public interface IDatabaseFilter : ICloneable
    {
        #region BaseActiviationFilter-Properties

        /// <summary>
        /// Datum, zu dem die Daten aktiv sein sollen. Wird <code>null</code> gesetzt, so werden
        /// die aktuell aktiven Daten geladen. <code>ActivationValidationDate</code> ist standradmaessig <code>null</code>.
        /// </summary>
        DateTime? ActivationValidationDate { get; set; }

        #endregion BaseActiviationFilter-Properties

        #region BaseEntityFilter-Properties

        /// <summary>
        /// Wird diese Eigenschaft auf true gesetzt, dann wird eine Laufzeitexception geworfen wenn versucht wird Mitglieder zu laden,
        /// die im Datenbankquery (im SelectExpression und in den Predicates in die FROM Clause rein gehen) nicht miteinbezogen wurden.
        /// Default = <code>false</code>
        /// WICHTIG: wird diese Eigenschaft true gesetzt, dann muessen alle Performnace Optimierungen aktiviert werden
        /// </summary>
        bool ShouldThrowExceptionOnIncompleteMemberBinding { get; set; }

        #endregion BaseEntityFilter-Properties

        #region BaseLocalizeFilter-Properties

        /// <summary>
        /// Gibt die CultureID an: zB 'de-DE'
        /// </summary>
        string CultureID { get; set; }

        #endregion BaseLocalizeFilter-Properties

        #region IStatusFilter-Properties

        /// <summary>
        /// Gibt den Status der zu ladenden Daten an. Wird <code>null</code> gesetzt, so werden
        /// alle Daten geladen. <code>Status</code> ist standradmaessig <code>null</code>
        /// </summary>
        StatusType? Status { get; set; }

        /// <summary>
        /// Gibt den logischen Und/Oder Operator zwischen ActiviationValidationDate und Status an. Ist standradmaessig <code>StatusOperator.And</code>
        /// </summary>
        StatusOperator StatusOperator { get; set; }

        #endregion IStatusFilter-Properties

        #region IUseDefaultCultureFilter-Properties

        /// <summary>
        /// Wird dieser Wert auf "true" gesetzt, so wird in der wirklichen "non-fallback"(das heisst local und public fallback tabelle)
        /// NICHT JEDESMAL eine entsprechend Local Invariant Zeile in der aktiven Sprache erstellt im Falle dessen sie nicht gefunden wird
        /// (was normalerweise der Fall ist).
        /// </summary>
        bool NonExistantLocalInvariantOverride { get; set; }

        #endregion IUseDefaultCultureFilter-Properties
    }
}
