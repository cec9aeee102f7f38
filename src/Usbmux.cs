namespace Tinker.Lightning
{
    /// <summary>
    /// usbmuxd's socket path and the protocol values that the library uses.
    /// </summary>
    public static class Usbmux
    {
        public const string SOCKET_PATH = "/var/run/usbmuxd";

        public enum ProtocolType : uint
        {
            Binary = 0
        }

        public enum PacketType : uint
        {
            Result = 1,
            Listen = 3,
            DeviceAdd = 4,
            DeviceRemove = 5
        }

        public enum ResultCode : uint
        {
            OK = 0
        }
    }

    /// <summary>
    /// An iOS device that usbmuxd reports.
    /// </summary>
    public class UsbDevice
    {
        public uint DeviceId { get; set; }

        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// A stream to a port on a device; only its states are written.
    /// </summary>
    public class UsbDeviceConnection
    {
        public enum StateType
        {
            Disconnected,
            Connecting,
            Connected
        }
    }
}
