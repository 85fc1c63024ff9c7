/*
 * Holds a width and height pair that prints as, for example, 1920x1080. Pairs are ordered by width
 * first, and height only breaks ties; Equals, the comparison operators and the hash all build on
 * CompareTo.
 */
using System;

namespace Scope.Core
{
    public struct ResolutionType : IComparable
    {
        public int Width;

        public int Height;

        public ResolutionType(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public override string ToString()
        {
            return $"{Width}x{Height}";
        }

        /// <summary>
        /// For example, 1280x1024 sorts before 1920x480 because the widths differ, and 1920x720
        /// sorts before 1920x1080 because equal widths fall back to height.
        /// </summary>
        public int CompareTo(object o)
        {
            ResolutionType c = (ResolutionType) o;
            if(c.Width != this.Width)
            {
                return this.Width.CompareTo(c.Width);
            }
            else
            {
                return this.Height.CompareTo(c.Height);
            }
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // The width's hash is rotated left by 2 bits before the XOR, so swapped pairs hash
            // differently: 2x3 gives 8^3=11, while 3x2 gives 12^2=14.
            return ShiftAndWrap(Width.GetHashCode(), 2) ^ Height.GetHashCode();
        }

        public static bool operator ==(ResolutionType lhs, ResolutionType rhs) { return lhs.CompareTo(rhs) == 0; }
        public static bool operator !=(ResolutionType lhs, ResolutionType rhs) { return lhs.CompareTo(rhs) != 0; }
        public static bool operator <(ResolutionType lhs, ResolutionType rhs) { return lhs.CompareTo(rhs) < 0; }
        public static bool operator >(ResolutionType lhs, ResolutionType rhs) { return lhs.CompareTo(rhs) > 0; }
        public static bool operator <=(ResolutionType lhs, ResolutionType rhs) { return lhs.CompareTo(rhs) <= 0; }
        public static bool operator >=(ResolutionType lhs, ResolutionType rhs) { return lhs.CompareTo(rhs) >= 0; }

        /// <summary>
        /// Rotates the bits left, and bits pushed off the top reappear at the bottom; with
        /// positions 2, 0x80000001 becomes 0x00000006.
        /// </summary>
        private int ShiftAndWrap(int value, int positions)
        {
            // Masking keeps only the low five bits, so the shift stays within 0 to 31 (34 becomes
            // 2).
            positions = positions & 0x1F;

            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }
    }
}
