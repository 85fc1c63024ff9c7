/*
 * Parses and compares three-part version numbers of the form MAJOR.MINOR.MAINTENANCE with an
 * optional dash-separated decoration. Ordering, equality and hashing use only the three numbers,
 * so the decoration affects ToString alone: 1.2.3-beta equals 1.2.3. The regex both validates
 * input in IsValid and extracts the parts in the string constructor.
 */
using System;
using System.Text.RegularExpressions;

namespace Scope
{
    /// <summary>
    /// Implementation of Versioning with CompareTo
    /// </summary>
    public class BaseVersion : IComparable<BaseVersion>
    {
        /// <summary>
        /// Anchored at both ends, each number is one to four digits, and group 5 holds the
        /// decoration without its dash; whitespace is not allowed in the decoration.
        /// </summary>
        private static Regex versionPattern = new Regex(@"^(\d{1,4})\.(\d{1,4})\.(\d{1,4})(-([^\s]+))?$");

        public int Major { get; protected set; }

        public int Minor { get; protected set; }

        public int Maintenance { get; protected set; }

        public string Decoration { get; protected set; }

        public BaseVersion(string decoration, int major, int minor, int maintenance) {
            this.Decoration = decoration;
            this.Major = major;
            this.Minor = minor;
            this.Maintenance = maintenance;
        }

        protected BaseVersion() {
            this.Major = 0;
            this.Minor = 0;
            this.Maintenance = 0;
            this.Decoration = "";
        }

        public string MajorMinor => $"{this.Major}.{this.Minor}";

        public string MajorMinorMaintenance => $"{this.MajorMinor}.{this.Maintenance}";

        /// <summary>
        /// Constructor taking the version string MAJOR.MINOR.MAINTENANCE[-Decoration]
        /// </summary>
        /// <param name="v">
        /// Version string, must be in the form MAJOR.MINOR.MAINTENANCE[-DECORATION].
        /// If the string is null, the version will be 0.0.0-unversioned.
        /// </param>
        public BaseVersion(string v)
        {
            // Null gives 0.0.0-unversioned: the numeric properties keep their default of zero.
            if (v == null) {
                this.Decoration = "unversioned";
                return;
            }

            if (!IsValid(v))
                throw new FormatException("Bad Version.");

            // The pattern is anchored, so this loop runs once. Example: 2.10.3-rc1 yields 2, 10, 3
            // and rc1; without a decoration, group 5 is empty.
            foreach (Match match in versionPattern.Matches(v)) {
                this.Major = Convert.ToInt32(match.Groups[1].Value);
                this.Minor = Convert.ToInt32(match.Groups[2].Value);
                this.Maintenance = Convert.ToInt32(match.Groups[3].Value);
                this.Decoration = match.Groups[5].Value;
            }
        }

        public int CompareTo(BaseVersion other)
        {
            if (other == (BaseVersion)null) // When compare to a non-existent version, always return this version as higher
                return 1;
            if (other != (BaseVersion)null) {
                // Parts are compared as numbers, not text, and the first part that differs
                // decides: 1.10.0 against 1.9.5 compares minor 10 with 9, giving a positive
                // result.
                int majorComparison = this.Major.CompareTo(other.Major);
                int minorComparison = this.Minor.CompareTo(other.Minor);
                int maintenanceComparison = this.Maintenance.CompareTo(other.Maintenance);

                if (majorComparison == 0) {
                    if (minorComparison == 0) {
                        return maintenanceComparison;
                    } else {
                        return minorComparison;
                    }
                } else {
                    return majorComparison;
                }
            } else
                throw new ArgumentException("Object is not a Version");
        }

        public override int GetHashCode()
        {
            // Each part gets three decimal digits of room, so 1.2.3 hashes to 1002003; Decoration
            // is left out, matching CompareTo.
            return this.Major * 1000 * 1000 + this.Minor * 1000 + this.Maintenance;
        }

        public override bool Equals(object other)
        {
            return this.CompareTo((BaseVersion)other) == 0;
        }

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(this.Decoration))
                return this.Major.ToString() + "." + this.Minor.ToString() + "." + this.Maintenance.ToString() + "-" + this.Decoration;
            else
                return this.Major.ToString() + "." + this.Minor.ToString() + "." + this.Maintenance.ToString();
        }

        public static bool operator ==(BaseVersion a, BaseVersion b)
        {
            // If exactly one side is null they differ; identical references, including both null,
            // are equal before CompareTo is reached.
            if (ReferenceEquals(a, null) ^ ReferenceEquals(b, null))
                return false;

            if (ReferenceEquals(a, b))
                return true;

            return a.CompareTo(b) == 0;
        }

        public static bool operator !=(BaseVersion a, BaseVersion b)
        {
            return !(a == b);
        }

        public static bool operator >(BaseVersion a, BaseVersion b)
        {
            return a.CompareTo(b) > 0;
        }

        public static bool operator <(BaseVersion a, BaseVersion b)
        {
            return a.CompareTo(b) < 0;
        }

        public static bool operator >=(BaseVersion a, BaseVersion b)
        {
            return a.CompareTo(b) >= 0;
        }

        public static bool operator <=(BaseVersion a, BaseVersion b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Regex.IsMatch throws ArgumentNullException for null, so the string constructor checks
        /// for null before calling this.
        /// </summary>
        public static bool IsValid(string v)
        {
            return versionPattern.IsMatch(v);
        }
    }
}
