/*
 * Declares the callback interfaces through which a USB device connection, a device manager, a
 * usbmux decoder and a usbmux socket connection report events to the object that owns them. These
 * events include state changes, received and sent data, failed connects, decoded result codes and
 * devices that attach or detach.
 */
namespace Tinker.Lightning
{
    public interface IUsbDeviceConnectionDelegate
    {
        void UsbDeviceConnectionDidChangeState(UsbDeviceConnection connection, UsbDeviceConnection.StateType state);
        void UsbDeviceConnectionDidReceiveData(UsbDeviceConnection connection, byte[] data);
        void UsbDeviceConnectionDidFailToConnect(UsbDeviceConnection connection, string error);
        void UsbDeviceConnectionDidSendData(UsbDeviceConnection connection, byte[] data);
    }

    public interface IUsbDeviceManagerDelegate
    {
        void UsbDeviceManagerDidChangeState(UsbDeviceManager deviceManager, UsbDeviceManager.StateType state);
        void UsbDeviceManagerDidAttachDevice(UsbDeviceManager deviceManager, UsbDevice device);
        void UsbDeviceManagerDidDetachDevice(UsbDeviceManager deviceManager, UsbDevice device);
    }

    /// <summary>
    /// Each callback matches one decoded packet kind: a result carries a ResultCode, while an
    /// attach or detach carries a UsbDevice.
    /// </summary>
    public interface IUsbmuxDecoderDelegate
    {
        void UsbmuxDecoderDidDecodeResultPacket(UsbmuxDecoder decoder, Usbmux.ResultCode resultCode);
        void UsbmuxDecoderDidDecodeAttachPacket(UsbmuxDecoder decoder, UsbDevice device);
        void UsbmuxDecoderDidDecodeDetachPacket(UsbmuxDecoder decoder, UsbDevice device);
    }

    /// <summary>
    /// These are the same four events as IUsbDeviceConnectionDelegate, but they are raised by a
    /// UsbmuxSocketConnection.
    /// </summary>
    public interface IUsbmuxSocketConnectionDelegate
    {
        void UsbmuxSocketConnectionDidChangeState(UsbmuxSocketConnection connection, UsbmuxSocketConnection.StateType state);
        void UsbmuxSocketConnectionDidReceiveData(UsbmuxSocketConnection connection, byte[] data);
        void UsbmuxSocketConnectionDidFailToConnect(UsbmuxSocketConnection connection, string error);
        void UsbmuxSocketConnectionDidSendData(UsbmuxSocketConnection connection, byte[] data);
    }
}
