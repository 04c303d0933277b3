using System;
using System.Linq;
using System.Text;

using Solbevio.BLE.Events.ATTClient;
using Solbevio.BLE.Events.GAP;
using Solbevio.BLE.Events.SM;
using Solbevio.BLE.Events.Hardware;

namespace Solbevio
{
	public partial class BGLib
    {
		////////////////////////////////////////////////////////////
		// BLE Event Handler Delegate Definitions
		////////////////////////////////////////////////////////////
		public event Solbevio.BLE.Events.ATTClient.GroupFoundEventHandler BLEEventATTClientGroupFound;
		public event Solbevio.BLE.Events.ATTClient.AttributeFoundEventHandler BLEEventATTClientAttributeFound;
		public event Solbevio.BLE.Events.ATTClient.FindInformationFoundEventHandler BLEEventATTClientFindInformationFound;
		public event Solbevio.BLE.Events.ATTClient.AttributeValueEventHandler BLEEventATTClientAttributeValue;
		public event Solbevio.BLE.Events.ATTClient.ReadMultipleResponseEventHandler BLEEventATTClientReadMultipleResponse;
		public event Solbevio.BLE.Events.SM.SMPDataEventHandler BLEEventSMSMPData;
		public event Solbevio.BLE.Events.SM.BondingFailEventHandler BLEEventSMBondingFail;
		public event Solbevio.BLE.Events.SM.PasskeyDisplayEventHandler BLEEventSMPasskeyDisplay;
		public event Solbevio.BLE.Events.SM.PasskeyRequestEventHandler BLEEventSMPasskeyRequest;
		public event Solbevio.BLE.Events.SM.BondStatusEventHandler BLEEventSMBondStatus;
		public event Solbevio.BLE.Events.GAP.ScanResponseEventHandler BLEEventGAPScanResponse;
		public event Solbevio.BLE.Events.GAP.ModeChangedEventHandler BLEEventGAPModeChanged;
		public event Solbevio.BLE.Events.Hardware.IOPortStatusEventHandler BLEEventHardwareIOPortStatus;
		public event Solbevio.BLE.Events.Hardware.SoftTimerEventHandler BLEEventHardwareSoftTimer;
		public event Solbevio.BLE.Events.Hardware.ADCResultEventHandler BLEEventHardwareADCResult;

        ////////////////////////////////////////////////////////////
        // Event handler & TX/RX event declarations
        ////////////////////////////////////////////////////////////
        public event LogEventHandler LogEvent;
        public event LogEventHandler LogTx;



        // needed specifically for events triggered by parse function
        /// <summary>
        /// Manually sets the parser BUSY flag for multi-threading using "out-of-band" methods (e.g. UART TX/RX)
        /// </summary>
        /// <param name="isBusy">BUSY flag value</param>
        public void SetBusy(bool isBusy)
        {
            parserBusy = isBusy;
        }

        /// <summary>
        /// Manually reads the parser BUSY flag for multi-threading using "out-of-band" methods (e.g. UART TX/RX)
        /// </summary>
        /// <returns>True if busy, false if not busy</returns>
        public bool IsBusy()
        {
            return parserBusy;
        }

        /// <summary>
        /// Manually enables/disables packet mode and byte count validation for TX (outgoing) data
        /// </summary>
        /// <param name="packetMode">True for packet mode enable, false for disable</param>
        public void SetPacketMode(bool packetMode)
        {
            // Only records the mode; the TX path reads this flag for packet framing and byte count
            // checks.
            bgapiPacketMode = packetMode;
        }

        /// <summary>
        /// Raises the typed event first, then builds a log line from the args' public fields. An
        /// exception from the handler is wrapped by DynamicInvoke and stops the log line from being
        /// written.
        /// </summary>
        private void NotifyEvent<TEventArgs>(Delegate handler, TEventArgs args) where TEventArgs:System.EventArgs {
            if (handler != null) {
                handler.DynamicInvoke(this, args);
            }
            if (LogEvent != null) {
                StringBuilder sb = new StringBuilder();
                Type t = args.GetType();
                // Every "Args" is removed, not only the suffix, so
                // "Solbevio.BLE.Events.GAP.ScanResponseEventArgs" logs as
                // "Events.GAP.ScanResponseEvent".
                string name = t.FullName.Replace("Args", "").Replace("Solbevio.BLE.", "");
                sb.Append(name);
                sb.Append(" {");
                // Only public fields are listed; properties on the args type do not appear in the
                // log.
                foreach(var item in t.GetFields()) {
                    var itemValue = item.GetValue(args);
                    sb.Append(item.Name);
                    sb.Append(" = ");
                      
                    if (itemValue is byte[]) {
                        sb.Append("{");
                        var bytes = itemValue as byte[];
                        // Byte arrays log as hex, e.g. {0x01, 0xAB}; an empty array logs as {}.
                        sb.Append(string.Join(", ", bytes.Select( x => "0x" + x.ToString("X2"))));
                        sb.Append("}");
                    } else {
                        sb.Append(itemValue.ToString());
                    }
                    // Every field, including the last, is followed by ", " before the closing
                    // brace.
                    sb.Append(", ");
                }
                sb.Append("}\r\n");
                // Stamped with local time; the text already ends in CRLF, so listeners can append
                // it directly.
                LogEvent(this, DateTime.Now, sb.ToString());
            }
        }
    }
}
