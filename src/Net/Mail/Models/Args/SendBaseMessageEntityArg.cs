/*
 * Carries one mail message as a BaseArgs argument; the constructor stores it without a check, so
 * it may be null.
 */
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Net.Mail.Models.Entities;

namespace Quasaren.Core.Net.Mail.Models.Args
{
	/// <summary>
	/// The mail BaseSmtpClientManager.Send delivers.
	/// </summary>
	public class SendBaseMessageEntityArg : BaseArgs
	{
		public SendBaseMessageEntityArg(BaseMessageEntity message)
		{
			Message = message;
		}

		public BaseMessageEntity Message { get; set; }
	}
}
