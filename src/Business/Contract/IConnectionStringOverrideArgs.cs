namespace Quasaren.Core.Business.Contract
{
	/// <summary>
	/// Defines an interface for connection string overriding logic in multi-database environments.
	/// </summary>
	public interface IConnectionStringOverrideArgs
	{
	 	/// <summary>
		/// When overridden in a deriving class, gets or sets the ConnectionString.
		/// </summary>
		string ConnectionStringOverride { get; set; }
	}
}
