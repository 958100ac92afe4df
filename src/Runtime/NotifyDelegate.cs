namespace Quasaren.Core.Runtime
{
    /// <summary>
    /// Benachrichtigungsdelegat. Generischer Call-Back Mechansimus.
    /// </summary>
    /// <typeparam name="tCaller">Aufrufer</typeparam>
    public delegate void NotifyDelegate<tCaller>( tCaller caller );
}
