/*
 * Receives callbacks from a Clover payment device through the SDK's default listener. It logs
 * connection changes and passes sale, refund, manual refund and payment-confirmation messages on
 * to the plugin through its events. Every override except payment confirmation runs the base
 * listener first and then acts. The Connected flag is the shared state: it is set true only when
 * the device reports ready and cleared on disconnect.
 */
using com.clover.remotepay.sdk;
using Resto.Front.Api;
using System;
using Resto.Front.Api.Data.Orders;


namespace Resto.Front.Api.CloverPlugin
{
    /// <summary>
    /// implementation of the ICloverConnectorListener interface to respond to various requests, responses, and status payloads from the Clover device
    /// </summary>

    public class Clover : DefaultCloverConnectorListener
    {
        public event EventHandler<ConfirmPaymentRequest> OnPayment;
        public event EventHandler<SaleResponse> SaleResponse;
        public event EventHandler<RefundPaymentResponse> RefundResponse;
        public event EventHandler<ManualRefundResponse> ManualRefundResponse;
        public event EventHandler OnDisconnected;

        /// <summary>
        /// Starts false and turns true in OnDeviceReady. OnDeviceConnected leaves it unchanged, so
        /// a device that is connected but not ready keeps its earlier value.
        /// </summary>
        public bool Connected { get; set; }

        public Clover(ICloverConnector cloverConnector) : base(cloverConnector) { }

        #region Connectivity status indicators (overrides)

        public override void OnManualRefundResponse(ManualRefundResponse response)
        {
            base.OnManualRefundResponse(response); 
            ManualRefundResponse(this, response);
        }

        public override void OnConfirmPaymentRequest(ConfirmPaymentRequest request)
        {
            // Base is not called, so the request goes only to OnPayment subscribers; with none
            // attached, this class leaves it unanswered.
            OnPayment?.Invoke(this, request);
        }

        public override void OnDeviceReady(MerchantInfo merchantInfo)
        {
            base.OnDeviceReady(merchantInfo);
            PluginContext.Log.Info("Connected and available to process requests");
            Connected = true;
        }

        /// <summary>
        /// Indicates that the device is connected, but not ready to process requests
        /// </summary>
        public override void OnDeviceConnected()
        {
            base.OnDeviceConnected();
            PluginContext.Log.Info("Connected, but not available to process requests");
        }

        /// <summary>
        /// Indicates that the device is now disconnected
        /// </summary>
        public override void OnDeviceDisconnected()
        {
            base.OnDeviceDisconnected();
            PluginContext.Log.Info("Disconnected");
            // Cleared before OnDisconnected fires, so handlers already see the device as
            // unavailable.
            Connected = false;
            OnDisconnected(this, null);
        }

        #endregion

        #region Transactional responses (overrides)

        public override void OnRefundPaymentResponse(RefundPaymentResponse response)
        {
            base.OnRefundPaymentResponse(response);
            RefundResponse(this, response);
        }

        public override void OnSaleResponse(SaleResponse response)
        {
            base.OnSaleResponse(response);
            SaleResponse(this, response);
        }

        public override void OnVerifySignatureRequest(VerifySignatureRequest request)
        {
            base.OnVerifySignatureRequest(request);
            PluginContext.Log.Info("Verify Signature Request - Signature automatically accepted by default");
            // Every signature is accepted after logging, so sales that need a signature go on
            // without anyone checking it.
            request.Accept();
        }

        #endregion  

    }
}
