/*
 * Opens a Unix stream socket to usbmuxd and reports Connecting, then either Connected or a failure
 * followed by Disconnected. After it connects, a background thread reads into a 64 KiB buffer and
 * passes each chunk to the delegate. Data and the final Disconnected callback therefore arrive on
 * that thread, not on the caller's.
 */
using System.Net.Sockets;

namespace Tinker.Lightning
{
    /// <summary>
    /// A Unix socket to usbmuxd that reports its states and data.
    /// </summary>
    public class UsbmuxSocketConnection
    {
        public enum StateType
        {
            Disconnected,
            Connecting,
            Connected
        }

        public IUsbmuxSocketConnectionDelegate Delegate { get; set; }

        private Socket socket;

        public void Connect()
        {
            Delegate?.UsbmuxSocketConnectionDidChangeState(this, StateType.Connecting);
            socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                socket.Connect(new UnixDomainSocketEndPoint(Usbmux.SOCKET_PATH));
            }
            catch (Exception e)
            {
                socket.Close();
                Delegate?.UsbmuxSocketConnectionDidFailToConnect(this, e.Message);
                Delegate?.UsbmuxSocketConnectionDidChangeState(this, StateType.Disconnected);
                return;
            }

            Delegate?.UsbmuxSocketConnectionDidChangeState(this, StateType.Connected);
            // Connected is reported before the reader starts, so a delegate that sends on
            // Connected writes its request first.
            new Thread(Read) { IsBackground = true }.Start();
        }

        public void Send(byte[] data)
        {
            socket.Send(data);
            Delegate?.UsbmuxSocketConnectionDidSendData(this, data);
        }

        public void Disconnect()
        {
            socket.Shutdown(SocketShutdown.Both);
        }

        private void Read()
        {
            var buffer = new byte[65536];
            try
            {
                int count;
                // A return of 0 means the peer closed or the socket was shut down, and it ends the
                // loop just as an exception does.
                while ((count = socket.Receive(buffer)) > 0)
                {
                    // Only the received bytes are copied out, so the buffer can be reused by the
                    // next Receive.
                    Delegate?.UsbmuxSocketConnectionDidReceiveData(this, buffer[..count]);
                }
            }
            catch (Exception)
            {
                // Ignore
            }

            socket.Close();
            Delegate?.UsbmuxSocketConnectionDidChangeState(this, StateType.Disconnected);
        }
    }
}
