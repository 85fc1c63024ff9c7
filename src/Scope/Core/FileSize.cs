namespace Scope.Core
{
    /// <summary>
    /// Defines an file size limit and provides convert methods to stringify the value.
    /// </summary>
    public class FileSize
    {
        /// <summary>
        /// Represents an unlimited file size.
        /// </summary>
        public static FileSize Unlimited = new FileSize()
        {
            Bytes = -1
        };

        /// <summary>
        /// Gets or sets the file size in bytes.
        /// </summary>
        public int Bytes { get; set; }

        /// <summary>
        /// Gets or sets the file size in kilobytes.
        /// </summary>
        public int Kilobytes
        {
            // Units are decimal and use integer division, for example 1999 bytes is 1 kB and 999
            // bytes is 0 kB.
            get { return Bytes / 1000; }
            // int overflows beyond about 2.1 billion bytes, so setting Kilobytes above 2147483
            // wraps around.
            set { Bytes = value * 1000;}
        }

        /// <summary>
        /// Gets or sets the file size in megabytes.
        /// </summary>
        public int Megabytes
        {
            get { return Kilobytes / 1000; }
            set { Kilobytes = value * 1000;}
        }

        /// <summary>
        /// Gets or sets the file size in gigabytes.
        /// </summary>
        public int Gigabytes
        {
            get { return Megabytes / 1000; }
            // Setting Gigabytes to 3 overflows, since 3,000,000,000 bytes does not fit in an int.
            set { Megabytes = value * 1000;}
        }

        /// <summary>
        /// Converts the bytes property to a friendly string.
        /// </summary>
        /// <returns>The file size in bytes as a string.</returns>
        public string BytesToString()
        {
            return $"{Bytes} B";
        }

        /// <summary>
        /// Converts the kilobytes property to a friendly string.
        /// </summary>
        /// <returns>The file size in kilobytes as a string.</returns>
        public string KilobytesToString()
        {
            return $"{Kilobytes} kB";
        }

        /// <summary>
        /// Converts the megabytes property to a friendly string.
        /// </summary>
        /// <returns>The file size in megabytes as a string.</returns>
        public string MegabytesToString()
        {
            return $"{Megabytes} MB";
        }

        /// <summary>
        /// Converts the gigabytes property to a friendly string.
        /// </summary>
        /// <returns>The file size in gigabytes as a string.</returns>
        public string GigabytesToString()
        {
            return $"{Gigabytes} GB";
        }
    }
}
