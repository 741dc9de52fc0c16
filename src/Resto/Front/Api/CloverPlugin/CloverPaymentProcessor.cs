/*
 * Runs card sales and refunds on a payment terminal through the remote-pay connector and reports
 * the results back to the POS host. The sale and refund methods send a request, then poll the
 * shared responses dictionary every 100 ms while a wait window is shown. The listener event
 * handlers fill that dictionary from another thread, keyed by the current id field. Sale results
 * are stored via Storage so a later return can refund by order and payment ids. Tips become
 * donations, and a receipt can be built from a configurable line template. SetConnectors must be
 * called before any payment, or Pay throws.
 */
using com.clover.remotepay.sdk;
using com.clover.remotepay.transport;
using com.clover.sdk.v3.payments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Resto.Front.Api.CloverPlugin.Properties;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;


namespace Resto.Front.Api.CloverPlugin
{
	/// <summary>
	/// Payment processor registered under the key and name "Clover"; its terminal operations are
	/// synchronous to the host because each one blocks until a response arrives or the wait window
	/// is closed.
	/// </summary>
	public sealed class CloverPaymentProcessor : MarshalByRefObject, IPaymentProcessor, IDisposable
	{
		/// <summary>
		/// Shared mailbox between the waiting methods and the listener handlers: the key is the
		/// current id, and the value collects whichever response type arrived for it.
		/// </summary>
		public Dictionary<string, CloverResponse> responses { get; set; } = new Dictionary<string, CloverResponse>();

		private const string paymentSystemKey = "Clover";
		private const string paymentSystemName = "Clover";
		/// <summary>
		/// Set only by SetConnectors; every terminal call goes through it.
		/// </summary>
		private ICloverConnector connector;
		/// <summary>
		/// Becomes true once SetConnectors has run; Pay refuses to start while it is false.
		/// </summary>
		private bool ready;
		/// <summary>
		/// A single wait window is reused across operations; each operation closes any previous one
		/// before opening its own.
		/// </summary>
		private WaitWindow wait_window;
		private Clover listener;

		/// <summary>
		/// Key of the operation in progress, read by the listener handlers to decide where to store
		/// a response; an empty or null id makes them drop the response.
		/// </summary>
		public string id { get; set; }
		public string PaymentSystemKey 
		{
			get { return paymentSystemKey; }
		}
		public string PaymentSystemName 
		{ 
			get { return paymentSystemName; } 
		}
		private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();

		public CloverPaymentProcessor()
		{
			responses = new Dictionary<string, CloverResponse>();
		}

		/// <summary>
		/// Returning null gives this remoting object an infinite lease, so it is not collected
		/// while the host still holds a proxy to it.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			return null;
		}

		public void CollectData(
			Guid orderId,
			Guid paymentTypeId,
			IUser cashier,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context) { }

		/// <summary>
		/// Sends a sale, waits for its response, records the payment, then adds any tip as a
		/// donation and prints a receipt if configured. Failures before the payment is recorded are
		/// reported as PaymentActionFailedException; after recording, they are only logged.
		/// </summary>
		public void Pay(
			Decimal sum,
			IOrder order,
			IPaymentItem paymentItem,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IOperationService operationService,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context)
		{
			// The transaction Guid without dashes (32 hex characters) serves both as the sale's
			// ExternalId and as the responses key that Listener_SaleResponse fills.
			id = transactionId.ToString().Replace("-", "");

			PluginContext.Log.Info("Pay order " + order.Id.ToString() + " transaction " + transactionId.ToString());
			// Guards against running before SetConnectors has supplied the connector and listener.
			if (ready == false)
			{
				throw new PaymentActionFailedException("Необходимо первоначально настроить подключение", false);
			}

			bool paymentRecorded = false;
			try
			{
				// Amounts go to the terminal in cents; the cast truncates, so 12.34 becomes 1234
				// and 12.345 also becomes 1234.
				connector.Sale(new SaleRequest()
				{
					ExternalId = id,
					Amount = (int)(sum * 100),
					AutoAcceptSignature = true,
					DisableDuplicateChecking = Settings.Default.DisableDuplicateChecking,
					DisablePrinting = Settings.Default.DisablePrinting,
					DisableReceiptSelection = Settings.Default.DisableReceiptSelection
				});

				// wait response
				SaleResponse response = null;
				bool cancel = false;
				// The window is created on the UI dispatcher thread; closing it by hand sets
				// cancel, which ends the polling loop below without a response.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					if (wait_window != null) wait_window.Close();
					wait_window = new WaitWindow("Please wait");   
					wait_window.Closing += (o, e) =>
					{
						cancel = true;
					};
					wait_window.Show();
				}));
				// Polls every 100 ms until the listener stores a SaleResponse under id or the user
				// closes the window; there is no other timeout.
				do
				{
					Thread.Sleep(100);
					response = responses.ContainsKey(id) ? responses[id].Response : null;
				} while (response == null && !cancel);
				// When the user cancelled, the window is already closing, so it is closed here
				// only in the response case.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					if (!cancel) wait_window.Close();
				}));

				// No response means the user gave up waiting: the terminal gets an ESC key press
				// and a closeout for this id before the failure is reported.
				if (response == null)
				{
					connector.InvokeInputOption(new InputOption() 
					{ 
						keyPress = KeyPress.ESC,  
						description = "Cancel"
					});

					// close batch
					connector.Closeout(new CloseoutRequest()
					{
						 AllowOpenTabs = true,
						 BatchId = id
					});
					
					throw new PaymentActionFailedException("Could not get any response", false);
				}
				// A response that is present but unsuccessful is turned into a failure carrying
				// the terminal's message.
				if (!response.Success) 
				{
					throw new PaymentActionFailedException(response.Message, false);
				}
				
				var payment = response.Payment;
				PluginContext.Log.Info("Sale request successful");
				PluginContext.Log.Info(" ID: " + payment.id);
				PluginContext.Log.Info(" External ID: " + payment.externalPaymentId);
				PluginContext.Log.Info(" Order ID: " + payment.order.id);
				PluginContext.Log.Info(" Amount: " + payment.amount.ToString());
				PluginContext.Log.Info(" Tip Amount: " + payment.tipAmount.ToString());
				PluginContext.Log.Info(" Tax Amount: " + payment.taxAmount.ToString());
				PluginContext.Log.Info(" Offline: " + payment.offline.ToString());
				PluginContext.Log.Info(" Authorization Code: " + payment.cardTransaction.authCode);
				PluginContext.Log.Info(" Card Type: " + payment.cardTransaction.cardType.ToString());
				PluginContext.Log.Info(" Last 4: " + payment.cardTransaction.last4);

				// Stores the terminal's order and payment ids under the POS order and transaction,
				// so ReturnPayment can later find them with Storage.GetData.
				Storage.AddData(new CloverData
				{
					Id = order.Id,
					Transaction = transactionId,
					OrderId = payment.order.id,
					PaymentId = payment.id
				});
				// From here on the sale counts as done: the general catch below logs later errors
				// instead of failing the payment.
				paymentRecorded = true;

				PluginContext.Log.Info("Saving data in context");
				// process donation
				if (response.Payment.tipAmount > 0)
				{
					// tipAmount is in cents, so 250 becomes a donation of 2.50.
					decimal donation = (decimal)response.Payment.tipAmount.Value / 100;
					// Picks the last donation type that accepts an external payment type with the
					// same name as this processor's payment type; both lookups below use the same
					// condition.
					var donation_type = operationService.GetDonationTypesCompatibleWith(order).LastOrDefault(dt => dt.PaymentTypes.Any(pt => pt.Kind == PaymentTypeKind.External && pt.Name == PaymentType.Name));
					if (donation_type == null)
					{
						PluginContext.Operations.AddWarningMessage("Tips are not configured. Please check settings. Payment processed in braratro without tips.", paymentSystemName);
						// Returning here leaves the sale recorded without the tip and also skips
						// the receipt printing below.
						return;
					}
					var payment_type = donation_type.PaymentTypes.FirstOrDefault(x => x.Kind == PaymentTypeKind.External && x.Name == PaymentType.Name);
					if (payment_type == null)
					{
						PluginContext.Operations.AddWarningMessage("Tips are not configured. Please check settings. Payment processed in braratro without tips.", paymentSystemName);
						return;
					}
					// The donation is added under the user authenticated by the configured
					// integration PIN, not under the cashier passed to Pay.
					operationService.AddDonation(order, donation_type, payment_type, null, true, donation, operationService.AuthenticateByPin(Settings.Default.IntegrationUserPin));
				}

				// send to printing
				
				if (Settings.Default.PrintReceiptOnPOS)
				{
					// Builds the receipt from the template setting and sends it to the report
					// printer, not to the printer passed in by the host.
					var markup = GetMarkup(payment, order);
					var reportPrinter = PluginContext.Operations.GetReportPrinter();
					var document = new Document
					{
						Markup = markup,
					};
					PluginContext.Operations.Print(reportPrinter, document);
				}
				
			}
			catch (PaymentActionFailedException)
			{
				// Already-formed failures pass through unchanged, so the general catch below does
				// not wrap them a second time.
				throw;
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.ToString());
				// Only exceptions before the payment was stored fail the operation; after that the
				// host still sees a successful payment.
				if (!paymentRecorded)
				{
					throw new PaymentActionFailedException(e.Message, false);
				}
			}
		}

		public void EmergencyCancelPayment(
			Decimal sum,
			Guid? orderId,
			Guid paymentTypeId,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context)
		{
			// An emergency cancel is handled exactly as a return of the same sum.
			ReturnPayment(sum, orderId, paymentTypeId, transactionId, pointOfSale, cashier, printer, viewManager, context);
		}

		public void ReturnPayment(
			Decimal sum,
			Guid? orderId,
			Guid paymentTypeId,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context)
		{
			try
			{
				// Uses the same dash-free transaction id as Pay, so the refund response is stored
				// under the key this method polls.
				id = transactionId.ToString().Replace("-", "");

				PluginContext.Log.Info("ReturnPayment " + sum.ToString() + " order " + (orderId ?? new Guid()).ToString() + " transaction " + transactionId.ToString());

				// The stored sale data is looked up only when an order id is given; a null order
				// id goes straight to the manual refund path.
				var data = orderId.HasValue ? Storage.GetData(orderId.Value, transactionId) : null;

				// Without stored sale ids the refund cannot be tied to a terminal payment, so a
				// standalone manual refund of the sum is done instead; the rollback data is only
				// logged.
				if (data == null)
				{
					string rollbackString = context.GetRollbackData();
					PluginContext.Log.Info("In context: " + rollbackString);
					PluginContext.Log.Info("There is no data in context");

					// return payment without order if exists
					ReturnPaymentWithoutOrder(sum, orderId, paymentTypeId, pointOfSale, cashier, printer, viewManager);

					return;
				}

				// A full refund of the stored payment, with the sum converted to cents the same
				// way as in Pay.
				connector.RefundPayment(new RefundPaymentRequest()
				{
					Amount = (int)(sum * 100),
					OrderId = data.OrderId,
					PaymentId = data.PaymentId,
					FullRefund = true
				});

				// wait response
				RefundPaymentResponse response = null;
				bool cancel = false;
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					if (wait_window != null) wait_window.Close();
					wait_window = new WaitWindow("Please wait");
					wait_window.Closing += (o, e) =>
					{
						cancel = true;
					};
					wait_window.Show();
				}));
				// Same polling scheme as in Pay, but waiting for a RefundPaymentResponse under id.
				do
				{
					Thread.Sleep(100);
					response = responses.ContainsKey(id) ? responses[id].RefundResponse : null;
				} while (response == null && !cancel);
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					if (!cancel) wait_window.Close();
				}));

				// The closeout here uses the terminal order id as batch id, unlike Pay and
				// ReturnPaymentWithoutOrder, which pass the local id.
				if (response == null)
				{
					connector.InvokeInputOption(new InputOption() { keyPress = KeyPress.ESC, description = "Cancel" });

					// close batch
					connector.Closeout(new CloseoutRequest()
					{
						 AllowOpenTabs = true,
						 BatchId = data.OrderId
					});
					
					throw new PaymentActionFailedException("Could not get any response", false);
				}
				if (!response.Success)
				{
					throw new PaymentActionFailedException(response.Message, false);
				}
				// succcess response
				var refund = response.Refund;
				PluginContext.Log.Info("Refund request successful");
				PluginContext.Log.Info(" ID: " + refund.id);
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.ToString());
				// Every failure, including ones already raised as PaymentActionFailedException, is
				// rewrapped with its message.
				throw new PaymentActionFailedException(e.Message, false);
			}
			finally
			{
				PluginContext.Log.Info("Finally for return payment");
				// Runs on every path, including the manual refund fallback; clearing id makes late
				// responses from this operation be dropped by the handlers.
				connector.ResetDevice();
				id = null;
			}
		}

		public void OnPaymentAdded(
			IOrder order,
			IPaymentItem paymentItem,
			IUser cashier,
			IOperationService operationService,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context)
		{
		}

		public bool OnPreliminaryPaymentEditing(
			IOrder order,
			IPaymentItem paymentItem,
			IUser cashier,
			IOperationService operationService,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context)
		{
			return false;
		}

		public void ReturnPaymentWithoutOrder(
			Decimal sum,
			Guid? orderId,
			Guid paymentTypeId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IReceiptPrinter printer,
			IViewManager viewManager)
		{
			try
			{
				// A fresh 12-character id is used, since there is no transaction to derive one
				// from; it is both the ExternalId and the responses key.
				id = Guid.NewGuid().ToString().Replace("-", "").Substring(0,12);
				PluginContext.Log.Info("ReturnPaymentWithoutOrder " + sum.ToString() + " ExternalId (substr): " + id);

				// A standalone credit of the sum in cents, with duplicate checking disabled and
				// payment confirmations auto-accepted.
				connector.ManualRefund(new ManualRefundRequest()
				{
					Amount = (int)(sum * 100),
					ExternalId = id,
					AutoAcceptPaymentConfirmations = true,
					DisableDuplicateChecking = true
				});

				// wait response
				ManualRefundResponse response = null;
				bool cancel = false;
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					if (wait_window != null) wait_window.Close();
					wait_window = new WaitWindow("Please wait");
					wait_window.Closing += (o, e) =>
					{
						cancel = true;
					};
					wait_window.Show();
				}));
				do
				{
					Thread.Sleep(100);
					// Waits for the ManualRefundResponse that Listener_ManualRefundResponse stores
					// under the new id.
					response = responses.ContainsKey(id) ? responses[id].ManualRefundResponse : null;
				} while (response == null && !cancel);
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					if (!cancel) wait_window.Close();
				}));

				if (response == null)
				{
					connector.InvokeInputOption(new InputOption() { keyPress = KeyPress.ESC, description = "Cancel" });

					// close batch
					connector.Closeout(new CloseoutRequest()
					{
						 AllowOpenTabs = true,
						 BatchId = id
					});
					
					throw new PaymentActionFailedException("Could not get any response", false);
				}
				if (!response.Success)
				{
					throw new PaymentActionFailedException(response.Message, false);
				}
				// success response
				var credit = response.Credit;
				PluginContext.Log.Info("Refund request successful");
				PluginContext.Log.Info(" ID: " + credit.id);

			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.ToString());
				throw new PaymentActionFailedException(e.Message, false);
			}
			finally
			{
				// Resets the terminal and clears id whether the refund succeeded, failed or was
				// cancelled.
				connector.ResetDevice();
				id = null;
				PluginContext.Log.Info("Finally for return payment without order");
			}
		}

		public void PaySilently(
			Decimal sum,
			IOrder order,
			IPaymentItem paymentItem,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IReceiptPrinter printer,
			IPaymentDataContext context)
		{
			// Silent operations are not supported, and each of them fails with the same message.
			throw new PaymentActionFailedException("Not supported action", false);
		}

		public void EmergencyCancelPaymentSilently(
			Decimal sum,
			Guid? orderId,
			Guid paymentTypeId,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IReceiptPrinter printer,
			IPaymentDataContext context)
		{
			throw new PaymentActionFailedException("Not supported action", false);
		}

		public bool CanPaySilently(
			Decimal sum,
			Guid? orderId,
			Guid paymentTypeId,
			IPaymentDataContext context)
		{
			// Always reports that silent payment is not available.
			return false;
		}

		public void Dispose()
		{
		}

		public void ReturnPaymentSilently(
			Decimal sum,
			Guid? orderId,
			Guid paymentTypeId,
			Guid transactionId,
			IPointOfSale pointOfSale,
			IUser cashier,
			IReceiptPrinter printer,
			IPaymentDataContext context)
		{
			throw new PaymentActionFailedException("Not supported action", false);
		}

		public void OnPaymentDeleting(
			IOrder order,
			IPaymentItem paymentItem,
			IUser cashier,
			IOperationService operationService,
			IReceiptPrinter printer,
			IViewManager viewManager,
			IPaymentDataContext context)
		{
			// Any attempt to delete a payment of this type fails.
			throw new PaymentActionFailedException("Not supported action", false);
		}

		private System.Xml.Linq.XElement GetMarkup(Payment payment, IOrder order)
		{
			PluginContext.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(payment));

			// The template setting is a list of lines; each one becomes one child of the "doc"
			// root, in order.
			var lines = Properties.Settings.Default.template;
			System.Xml.Linq.XElement root = new System.Xml.Linq.XElement("doc");
			foreach (string line in lines)
			{
				// Lines with no known prefix produce null, and adding null to an XElement adds
				// nothing, so such lines are skipped.
				root.Add(ParseLine(line, payment, order));
			}
			return root;
		}

		private System.Xml.Linq.XElement ParseLine(string line, Payment payment, IOrder order)
		{
			line = FillLine(line, payment, order);

			// Placeholders are filled first, then the prefix chooses the element; "[center]" is
			// not a prefix of "[center bold]", so the checks do not overlap.
			if (line.StartsWith("[center]"))
			{
				return new System.Xml.Linq.XElement("center", line.Replace("[center]", ""));
			}
			if (line.StartsWith("[center bold]"))
			{
				var el = new System.Xml.Linq.XElement("center", line.Replace("[center bold]", ""));
				el.SetAttributeValue("font", "bold");
				return el;
			}
			if (line.StartsWith("[left]"))
			{
				return new System.Xml.Linq.XElement("left", line.Replace("[left]", ""));
			}
			if (line.StartsWith("[left bold]"))
			{
				var el = new System.Xml.Linq.XElement("left", line.Replace("[left bold]", ""));
				el.SetAttributeValue("font", "bold");
				return el;
			}
			if (line.StartsWith("[pair]"))
			{
				// Text before the first '|' is the left column and text after it, up to any next
				// '|', is the right; "[pair]Total|{total}" with amount 1234 gives left "Total" and
				// right "12.34".
				return GetPair(line.Replace("[pair]", "").Split('|')[0], line.Replace("[pair]", "").Split('|')[1]);
			}
			if (line.StartsWith("[pair bold]"))
			{
				var el = GetPair(line.Replace("[pair bold]", "").Split('|')[0], line.Replace("[pair bold]", "").Split('|')[1]);
				el.SetAttributeValue("font", "bold");
				return el;
			}
			return null;
		}
		private String FillLine(string line, Payment payment, IOrder order)
		{
			// Replaces each placeholder with payment data: amounts are cents shown with two
			// decimals, the date is the creation time in Unix milliseconds converted to local
			// time, and the cashier falls back to the waiter. Both {sum} and {total} show the same
			// amount.
			return line
				.Replace("{cashier}", order.Cashier?.Name ?? order.Waiter?.Name)
				.Replace("{date}", DateTimeOffset.FromUnixTimeMilliseconds(payment.createdTime).LocalDateTime.ToString())
				.Replace("{transaction}", payment.cardTransaction.transactionNo)
				.Replace("{sum}", (payment.amount / 100m).ToString("0.00"))
				.Replace("{total}", (payment.amount / 100m).ToString("0.00"))
				.Replace("{card_type}", payment.tender.label.ToUpper())
				.Replace("{type}", payment.cardTransaction.extra["authorizingNetworkName"])
				.Replace("{last}", payment.cardTransaction.last4)
				.Replace("{method}", payment.cardTransaction.entryType.ToString())
				.Replace("{rid}", payment.cardTransaction.referenceId)
				.Replace("{auth}", payment.cardTransaction.authCode)
				.Replace("{aid}", payment.cardTransaction.extra["applicationIdentifier"])
				.Replace("{order}", payment.order.id)
				.Replace("{payment}", payment.id);
		}
		private System.Xml.Linq.XElement GetPair(string left, Object right)
		{
			// A pair element with both columns held as attributes.
			return new System.Xml.Linq.XElement("pair",
				new System.Xml.Linq.XAttribute("left", left),
				new System.Xml.Linq.XAttribute("right", right.ToString()));
		}

		public void SetConnectors(Clover listener, ICloverConnector connector)
		{
			// Detaches the handlers from any previous listener, so a repeated call does not leave
			// two listeners writing into responses.
			if (this.listener != null)
			{
				this.listener.OnPayment -= Listener_OnPayment;
				this.listener.SaleResponse -= Listener_SaleResponse;
				this.listener.RefundResponse -= Listener_RefundResponse;
				this.listener.ManualRefundResponse -= Listener_ManualRefundResponse;
			}
			this.listener = listener;
			listener.OnPayment += Listener_OnPayment;
			listener.SaleResponse += Listener_SaleResponse;
			listener.RefundResponse += Listener_RefundResponse;
			listener.ManualRefundResponse += Listener_ManualRefundResponse;
			this.connector = connector;

			// Marks the processor usable only after both the listener and the connector are in
			// place.
			ready = true;
		}

		private void Listener_ManualRefundResponse(object sender, ManualRefundResponse e)
		{
			PluginContext.Log.Info("Manual refund reponse '" + e?.Message + "'");
			if (e != null)
			{
				PluginContext.Log.Info("Response is not null");
				if (!String.IsNullOrEmpty(e.Message))
				{
					if (!e.Success)
					{
						PluginContext.Operations.AddWarningMessage("Manual refund: " + e.Message, paymentSystemName);
					}
				}
				else
				{
					PluginContext.Log.Info("Message is null");
				}
			}
			else
			{
				PluginContext.Log.Info("Response is null");
			}

			try
			{
				PluginContext.Log.Info("data: " + Newtonsoft.Json.JsonConvert.SerializeObject(e));
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.ToString());
			}
			
			// The manual refund response is stored under the current id, creating the entry or
			// updating only its ManualRefundResponse field; nothing is stored when id is empty.
			if (responses == null) responses = new Dictionary<string, CloverResponse>();
			if (!string.IsNullOrEmpty(id) && !responses.ContainsKey(id))
			{
				responses.Add(id, new CloverResponse() { ManualRefundResponse = e });
			}
			else if (!string.IsNullOrEmpty(id))
			{
				responses[id].ManualRefundResponse = e;
			}
		}

		private void Listener_RefundResponse(object sender, RefundPaymentResponse e)
		{
			try
			{
				PluginContext.Log.Info("Listener_RefundResponse " + e.PaymentId);

				if (e != null)
				{
					PluginContext.Log.Info("Response is not null");
					if (!String.IsNullOrEmpty(e.Message))
					{
						if (!e.Success)
						{
							PluginContext.Operations.AddWarningMessage("Refund: " + e.Message, paymentSystemName);
						}
					}
					else
					{
						PluginContext.Log.Info("Message is null");
					}
				}
				else
				{
					PluginContext.Log.Info("Response is null");
				}

				try
				{
					PluginContext.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(e));
				}
				catch (Exception ex)
				{
					PluginContext.Log.Error(ex.ToString());
				}

				// Only non-null refund responses are stored, and only while an operation holds an
				// id.
				if (e != null && !string.IsNullOrEmpty(id))
				{
					if (responses == null) responses = new Dictionary<string, CloverResponse>();
					if (!responses.ContainsKey(id))
					{
						responses.Add(id, new CloverResponse() { RefundResponse = e });
					}
					else
					{
						responses[id].RefundResponse = e;
					}
				}
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.ToString());
			}
		}
		
		private void Listener_SaleResponse(object sender, SaleResponse e)
		{
			try
			{
				PluginContext.Log.Info("Salr response");
				if (e != null)
				{
					PluginContext.Log.Info("Response is not null");
					if (!String.IsNullOrEmpty(e.Message))
					{
						if (!e.Success)
						{
							PluginContext.Operations.AddWarningMessage(e.Message, paymentSystemName);
						}
					}
					else
					{
						PluginContext.Log.Info("Message is null");
					}
				}
				else
				{
					PluginContext.Log.Info("Response is null");
				}

				try
				{
					PluginContext.Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(e));
				}
				catch (Exception ex)
				{
					PluginContext.Log.Error(ex.ToString());
				}

				if (responses == null) responses = new Dictionary<string, CloverResponse>();
				// Creates the entry for the current id or sets its Response field, keeping any
				// other response types already stored there.
				if (e != null && !string.IsNullOrEmpty(id))
				{
					if (!responses.ContainsKey(id))
					{
						responses.Add(id, new CloverResponse() { Response = e });
					}
					else
					{
						responses[id].Response = e;
					}
				}
				else
				{
					PluginContext.Log.Info(e.Message);
				}
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.ToString());
			}
		}

		private void Listener_OnPayment(object sender, ConfirmPaymentRequest request)
		{
			PluginContext.Log.Info("Confirm Payment Request");
			var challenges = request.Challenges;
			if (challenges != null && challenges.Count > 0)
			{
				foreach (var challenge in challenges)
				{
					PluginContext.Log.Info("Received a challenge: " + challenge.type.ToString());
				}
			}

			PluginContext.Log.Info("Automatically processing challenges");
			// Every payment confirmation is accepted without prompting; the challenges are only
			// logged.
			connector.AcceptPayment(request.Payment);
		}
	}
}
