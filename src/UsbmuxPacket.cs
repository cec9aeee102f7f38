/*
 * Builds and parses the fixed header of a usbmux packet, which is four unsigned 32-bit fields
 * (size, protocol, type and tag) stored little-endian in 16 bytes. The Header property encodes the
 * fields in that order, and the byte-array constructor decodes them from the same offsets, so the
 * two must change together.
 */
using System;
using System.Collections.Generic;

namespace Tinker.Lightning
{
    public class UsbmuxPacket
    {
        public const uint HEADER_SIZE = 16;

        public uint Size { get; set; }

        public Usbmux.ProtocolType Protocol { get; set; }

        public Usbmux.PacketType Type { get; set; }

        public uint Tag { get; set; }

        /// <summary>
        /// Each read builds a new 16-byte array: bytes 0-3 hold Size, 4-7 Protocol, 8-11 Type and
        /// 12-15 Tag.
        /// </summary>
        public byte[] Header
        {
            get
            {
                var header = new List<byte>();
                header.AddRange(UsbmuxPacket.DataFromInteger(Size));
                header.AddRange(UsbmuxPacket.DataFromInteger((uint)Protocol));
                header.AddRange(UsbmuxPacket.DataFromInteger((uint)Type));
                header.AddRange(UsbmuxPacket.DataFromInteger(Tag));
                return header.ToArray();
            }
        }

        public byte[] Payload { get; set; }

        public UsbmuxPacket()
        {
        }

        /// <summary>
        /// Only the first 16 bytes are read, and Payload is not set. Input that is null or shorter
        /// than 16 bytes leaves every field at its default.
        /// </summary>
        public UsbmuxPacket(byte[] data)
        {
            if (data == null || data.Length < UsbmuxPacket.HEADER_SIZE)
            {
                return;
            }

            var bytes = new List<byte>(data);
            try
            {
                this.Size = UsbmuxPacket.IntegerFromData(bytes.GetRange(0, 4).ToArray());
                this.Protocol = (Usbmux.ProtocolType)UsbmuxPacket.IntegerFromData(bytes.GetRange(4, 4).ToArray());
                this.Type = (Usbmux.PacketType)UsbmuxPacket.IntegerFromData(bytes.GetRange(8, 4).ToArray());
                this.Tag = UsbmuxPacket.IntegerFromData(bytes.GetRange(12, 4).ToArray());
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// Encodes the value little-endian, lowest byte first; for example, 0x01020304 becomes 04
        /// 03 02 01.
        /// </summary>
        public static byte[] DataFromInteger(uint integer)
        {
            var bytes = new byte[4];
            bytes[0] = (byte)(integer & 0xFF);
            bytes[1] = (byte)((integer & 0xFF00) >> 8);
            bytes[2] = (byte)((integer & 0xFF0000) >> 16);
            bytes[3] = (byte)((integer & 0xFF000000) >> 24);
            return bytes;
        }

        /// <summary>
        /// Reverses DataFromInteger using the first four bytes and ignores any bytes after them. An
        /// input shorter than four bytes returns 0.
        /// </summary>
        public static uint IntegerFromData(byte[] data)
        {
            if (data.Length < 4)
            {
                return 0;
            }

            return (uint)data[3] << 24 | (uint)data[2] << 16 | (uint)data[1] << 8 | data[0];
        }
    }
}
