/*
 * Carries whichever Clover reply came back: a sale, a payment refund or a manual refund.
 */
using com.clover.remotepay.sdk;

namespace Resto.Front.Api.CloverPlugin
{
	public class CloverResponse
	{
		public SaleResponse Response { get; set; }
		public RefundPaymentResponse RefundResponse { get; set; }
		public ManualRefundResponse ManualRefundResponse { get; set; }
	}
}
