/*
 * Appends each chunk to a buffer kept across calls, so a packet split over several reads is
 * decoded once it is complete, and several packets in one read are each decoded.
 */
using System.Text;

namespace Tinker.Lightning
{
    /// <summary>
    /// Cuts usbmuxd's byte stream into packets and reports results, attaches and detaches.
    /// </summary>
    public class UsbmuxDecoder
    {
        public IUsbmuxDecoderDelegate Delegate { get; set; }

        private byte[] buffer = [];

        public void ProcessData(byte[] data)
        {
            buffer = [.. buffer, .. data];
            var packet = new UsbmuxPacket(buffer);
            // The packet's Size counts its header. For example, if Size is 30 and only 20 bytes
            // are buffered, the bytes wait for the next call.
            while (buffer.Length >= UsbmuxPacket.HEADER_SIZE && buffer.Length >= packet.Size)
            {
                var payload = buffer[(int)UsbmuxPacket.HEADER_SIZE..(int)packet.Size];
                buffer = buffer[(int)packet.Size..];
                switch (packet.Type)
                {
                    case Usbmux.PacketType.Result:
                        Delegate?.UsbmuxDecoderDidDecodeResultPacket(this, (Usbmux.ResultCode)UsbmuxPacket.IntegerFromData(payload));
                        break;
                    case Usbmux.PacketType.DeviceAdd:
                        // The serial is read as 256 ASCII bytes starting at payload offset 6 and
                        // is cut at the first NUL.
                        Delegate?.UsbmuxDecoderDidDecodeAttachPacket(this, new UsbDevice { DeviceId = UsbmuxPacket.IntegerFromData(payload), SerialNumber = Encoding.ASCII.GetString(payload, 6, 256).Split('\0')[0] });
                        break;
                    case Usbmux.PacketType.DeviceRemove:
                        Delegate?.UsbmuxDecoderDidDecodeDetachPacket(this, new UsbDevice { DeviceId = UsbmuxPacket.IntegerFromData(payload) });
                        break;
                }

                packet = new UsbmuxPacket(buffer);
            }
        }
    }
}
