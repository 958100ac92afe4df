/*
 * Message-receiving argument type adding no members beyond BaseArgs.
 */
using Quasaren.Core.Business.Models.Args;


namespace Quasaren.Core.Messaging.Models.Args
{
	public class ReceiveMessageArgs : BaseArgs
	{ }
}
