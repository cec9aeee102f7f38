/*
 * Runs a usbmuxd listening session. Start makes this object the delegate of both the socket
 * connection and the decoder, then connects. Once connected, it sends a Listen packet. Received
 * bytes go to the decoder, whose result, attach and detach callbacks are forwarded to Delegate.
 * Started comes only from an OK result packet, while the other states mirror the socket's own
 * state changes.
 */
namespace Tinker.Lightning
{
    /// <summary>
    /// Listens to usbmuxd and reports each iOS device attached and detached.
    /// </summary>
    public class UsbDeviceManager : IUsbmuxSocketConnectionDelegate, IUsbmuxDecoderDelegate
    {
        public enum StateType
        {
            Stopped,
            Starting,
            Started
        }

        public IUsbDeviceManagerDelegate Delegate { get; set; }

        private UsbmuxSocketConnection connection = new();

        private UsbmuxDecoder decoder = new();

        public void Start()
        {
            // Both delegates are set before Connect because Connect reports Connecting
            // synchronously, before it returns.
            connection.Delegate = this;
            decoder.Delegate = this;
            connection.Connect();
        }

        public void Stop()
        {
            connection.Disconnect();
        }

        public void UsbmuxSocketConnectionDidChangeState(UsbmuxSocketConnection connection, UsbmuxSocketConnection.StateType state)
        {
            if (state == UsbmuxSocketConnection.StateType.Connected)
            {
                // The size equals the header size, so the Listen request is a bare header with no
                // payload.
                connection.Send(new UsbmuxPacket { Size = UsbmuxPacket.HEADER_SIZE, Type = Usbmux.PacketType.Listen }.Header);
            }
            else
            {
                // This cast relies on matching order: Disconnected (0) becomes Stopped, and
                // Connecting (1) becomes Starting.
                Delegate?.UsbDeviceManagerDidChangeState(this, (StateType)state);
            }
        }

        public void UsbmuxSocketConnectionDidReceiveData(UsbmuxSocketConnection connection, byte[] data)
        {
            decoder.ProcessData(data);
        }

        public void UsbmuxSocketConnectionDidFailToConnect(UsbmuxSocketConnection connection, string error)
        {
        }

        public void UsbmuxSocketConnectionDidSendData(UsbmuxSocketConnection connection, byte[] data)
        {
        }

        public void UsbmuxDecoderDidDecodeResultPacket(UsbmuxDecoder decoder, Usbmux.ResultCode resultCode)
        {
            if (resultCode == Usbmux.ResultCode.OK)
            {
                Delegate?.UsbDeviceManagerDidChangeState(this, StateType.Started);
            }
            else
            {
                // A non-OK result shuts down the socket; the read loop then ends and reports
                // Disconnected, which reaches Delegate as Stopped.
                Stop();
            }
        }

        public void UsbmuxDecoderDidDecodeAttachPacket(UsbmuxDecoder decoder, UsbDevice device)
        {
            Delegate?.UsbDeviceManagerDidAttachDevice(this, device);
        }

        public void UsbmuxDecoderDidDecodeDetachPacket(UsbmuxDecoder decoder, UsbDevice device)
        {
            Delegate?.UsbDeviceManagerDidDetachDevice(this, device);
        }
    }
}
