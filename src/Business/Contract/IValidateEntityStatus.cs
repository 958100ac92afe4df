/*
 * Contract for getting the EntityStatus of an entity of type T from its args.
 */
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Business.Models.Objects;

namespace Quasaren.Core.Business.Contract
{
	public interface IValidateEntityStatus<T> : IBaseContract where T : new()
	{
		EntityStatus<T> GetEntityStatus(GetEntityStatusArgs<T> args);
	}
}
