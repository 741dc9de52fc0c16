using Resto.Front.Api.CloverPlugin.Properties;

namespace Resto.Front.Api.CloverPlugin
{
	/// <summary>
	/// the iiko payment type that tips are paid with
	/// </summary>
	public static class PaymentType
	{
		public static string Name
		{
			get { return Settings.Default.PaymentTypeName; }
		}
	}
}
