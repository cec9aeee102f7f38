/*
 * Starts a device manager whose delegate prints each state change, attach and detach to the
 * console.
 */
#:project ../src/Tinker.Lightning.csproj

using Tinker.Lightning;

var manager = new UsbDeviceManager { Delegate = new Printer() };
manager.Start();
// The socket reader runs on a background thread, so waiting for Enter keeps the process and its
// callbacks alive.
Console.ReadLine();

/// <summary>
/// Prints each callback.
/// </summary>
class Printer : IUsbDeviceManagerDelegate
{
    public void UsbDeviceManagerDidChangeState(UsbDeviceManager deviceManager, UsbDeviceManager.StateType state)
    {
        Console.WriteLine(state);
    }

    public void UsbDeviceManagerDidAttachDevice(UsbDeviceManager deviceManager, UsbDevice device)
    {
        Console.WriteLine($"Attached {device.DeviceId} {device.SerialNumber}");
    }

    public void UsbDeviceManagerDidDetachDevice(UsbDeviceManager deviceManager, UsbDevice device)
    {
        Console.WriteLine($"Detached {device.DeviceId}");
    }
}
