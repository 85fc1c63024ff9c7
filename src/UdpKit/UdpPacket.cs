using System;
using System.Text;

namespace UdpKit {
    /// <summary>
    /// A buffer read and written through a pointer counted in bits: Ptr = 8 is just after the first
    /// byte, CanRead(8) asks for one more byte. Bytes are stored least significant bit first, so they
    /// need not be byte-aligned. Ints are 4 bytes little-endian; strings and prefixed byte arrays carry
    /// an int length first (strings in UTF-8, null written as empty). Reading past Size or writing past
    /// the buffer throws.
    /// </summary>
    public class UdpPacket {
        public byte[] Data { get; }

        /// <summary>
        /// Bits of valid data: the received length, or how far writing has reached.
        /// </summary>
        public int Size { get; private set; }

        public int Ptr { get; set; }

        /// <summary>
        /// An empty packet for writing into a buffer of capacity bytes.
        /// </summary>
        public UdpPacket(int capacity) {
            this.Data = new byte[capacity];
        }

        /// <summary>
        /// A packet for reading the first length bytes of data.
        /// </summary>
        public UdpPacket(byte[] data, int length) {
            this.Data = data ?? throw new ArgumentNullException(nameof(data));
            this.Size = length * 8;
        }

        public UdpPacket(byte[] data) : this(data, data.Length) {
        }

        public bool CanRead(int bits) {
            return this.Ptr + bits <= this.Size;
        }

        public byte ReadByte() {
            if (!CanRead(8)) {
                throw new IndexOutOfRangeException($"Cannot read a byte at bit {this.Ptr} of {this.Size}");
            }
            int index = this.Ptr >> 3;
            int shift = this.Ptr & 7;
            int value = this.Data[index] >> shift;
            if (shift != 0) {
                value |= this.Data[index + 1] << (8 - shift);
            }
            this.Ptr += 8;
            return (byte)value;
        }

        public void WriteByte(byte value) {
            if (this.Ptr + 8 > this.Data.Length * 8) {
                throw new IndexOutOfRangeException($"Cannot write a byte at bit {this.Ptr} of {this.Data.Length * 8}");
            }
            int index = this.Ptr >> 3;
            int shift = this.Ptr & 7;
            if (shift == 0) {
                this.Data[index] = value;
            }
            else {
                this.Data[index] = (byte)((this.Data[index] & (0xFF >> (8 - shift))) | (value << shift));
                this.Data[index + 1] = (byte)((this.Data[index + 1] & (0xFF << shift)) | (value >> (8 - shift)));
            }
            this.Ptr += 8;
            this.Size = Math.Max(this.Size, this.Ptr);
        }

        public int ReadInt() {
            if (!CanRead(32)) {
                throw new IndexOutOfRangeException($"Cannot read an int at bit {this.Ptr} of {this.Size}");
            }
            return ReadByte() | (ReadByte() << 8) | (ReadByte() << 16) | (ReadByte() << 24);
        }

        public void WriteInt(int value) {
            WriteByte((byte)value);
            WriteByte((byte)(value >> 8));
            WriteByte((byte)(value >> 16));
            WriteByte((byte)(value >> 24));
        }

        public byte[] ReadByteArray(int length) {
            if (length < 0 || length > (this.Size - this.Ptr) / 8) {
                throw new IndexOutOfRangeException($"Cannot read {length} bytes at bit {this.Ptr} of {this.Size}");
            }
            var result = new byte[length];
            for (int i = 0; i < length; i++) {
                result[i] = ReadByte();
            }
            return result;
        }

        public void WriteByteArray(byte[] array) {
            WriteByteArray(array, array.Length);
        }

        private void WriteByteArray(byte[] array, int length) {
            for (int i = 0; i < length; i++) {
                WriteByte(array[i]);
            }
        }

        public byte[] ReadByteArrayWithPrefix() {
            return ReadByteArray(ReadInt());
        }

        /// <summary>
        /// Writes length, then the first length bytes of array.
        /// </summary>
        public void WriteByteArrayLengthPrefixed(byte[] array, int length) {
            WriteInt(length);
            WriteByteArray(array, length);
        }

        public string ReadString() {
            return Encoding.UTF8.GetString(ReadByteArrayWithPrefix());
        }

        public void WriteString(string value) {
            var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WriteByteArrayLengthPrefixed(bytes, bytes.Length);
        }
    }
}
