// Stand-in for the event and response types of Solbevio's BGLib (not served here): the handler
// types that src/Solbevio/BGLib.cs declares events with, and the args, with public fields, of the
// packets that the parser in BGLib.Packets.cs raises.
using System;

namespace Solbevio.BLE.Events.ATTClient
{
    public delegate void GroupFoundEventHandler(object sender, GroupFoundEventArgs e);
    public delegate void AttributeValueEventHandler(object sender, AttributeValueEventArgs e);
    public delegate void ProcedureCompletedEventHandler(object sender, ProcedureCompletedEventArgs e);
    public delegate void AttributeFoundEventHandler(object sender, EventArgs e);
    public delegate void FindInformationFoundEventHandler(object sender, EventArgs e);
    public delegate void ReadMultipleResponseEventHandler(object sender, EventArgs e);

    public class GroupFoundEventArgs : EventArgs { public byte connection; public ushort start; public ushort end; public byte[] uuid; }
    public class AttributeValueEventArgs : EventArgs { public byte connection; public ushort atthandle; public byte type; public byte[] value; }
    public class ProcedureCompletedEventArgs : EventArgs { public byte connection; public ushort result; public ushort chrhandle; }
}

namespace Solbevio.BLE.Events.Connection
{
    public delegate void StatusEventHandler(object sender, StatusEventArgs e);
    public delegate void DisconnectedEventHandler(object sender, DisconnectedEventArgs e);

    public class StatusEventArgs : EventArgs
    {
        public byte connection; public byte flags; public byte[] address; public byte address_type;
        public ushort conn_interval; public ushort timeout; public ushort latency; public byte bonding;
    }
    public class DisconnectedEventArgs : EventArgs { public byte connection; public ushort reason; }
}

// No packet raises it here: it holds the namespace that ClarcDeviceInfo.cs has a using of.
namespace Solbevio.BLE.Events.System
{
    /// <summary>
    /// Empty in this stub, unlike BGLib, whose system boot event carries the firmware version
    /// numbers and the hardware code.
    /// </summary>
    public class BootEventArgs : EventArgs { }
}

namespace Solbevio.BLE.Events.SM
{
    public delegate void SMPDataEventHandler(object sender, EventArgs e);
    public delegate void BondingFailEventHandler(object sender, EventArgs e);
    public delegate void PasskeyDisplayEventHandler(object sender, EventArgs e);
    public delegate void PasskeyRequestEventHandler(object sender, EventArgs e);
    public delegate void BondStatusEventHandler(object sender, EventArgs e);
}

namespace Solbevio.BLE.Events.GAP
{
    /// <summary>
    /// These handlers take plain EventArgs in this stub, unlike BGLib, which passes a type for each
    /// event, such as the scan response's signal strength, sender address and data.
    /// </summary>
    public delegate void ScanResponseEventHandler(object sender, EventArgs e);
    public delegate void ModeChangedEventHandler(object sender, EventArgs e);
}

namespace Solbevio.BLE.Events.Hardware
{
    public delegate void IOPortStatusEventHandler(object sender, EventArgs e);
    public delegate void SoftTimerEventHandler(object sender, EventArgs e);
    public delegate void ADCResultEventHandler(object sender, EventArgs e);
}

namespace Solbevio.BLE.Responses.ATTClient
{
    public delegate void ResultEventHandler<T>(object sender, T e) where T : ResultEventArgs;

    /// <summary>Every ATT client command is answered with its connection and a result code (0 is success).</summary>
    public class ResultEventArgs : EventArgs { public byte connection; public ushort result; }
    public class ReadByTypeEventArgs : ResultEventArgs { }
    public class ReadByHandleEventArgs : ResultEventArgs { }
    public class AttributeWriteEventArgs : ResultEventArgs { }
    public class WriteCommandEventArgs : ResultEventArgs { }
}

namespace Solbevio.BLE.Responses.Connection
{
    public delegate void DisconnectEventHandler(object sender, DisconnectEventArgs e);

    public class DisconnectEventArgs : EventArgs { public byte connection; public ushort result; }
}

namespace Solbevio.BLE.Responses.GAP
{
    public delegate void SetModeEventHandler(object sender, SetModeEventArgs e);

    public class SetModeEventArgs : EventArgs { public ushort result; }
}

namespace Solbevio.BLE.Responses.System
{
    public delegate void GetInfoEventHandler(object sender, GetInfoEventArgs e);

    public class GetInfoEventArgs : EventArgs
    {
        public ushort major; public ushort minor; public ushort patch; public ushort build;
        public ushort ll_version; public byte protocol_version; public byte hw;
    }
}
