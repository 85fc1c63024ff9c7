using System;
using System.Linq;
using System.Text.RegularExpressions;
using UdpKit.Interfaces;
// ReSharper disable InconsistentNaming

namespace Scope.RemoteAR
{
    public class Version : Scope.Version, IVersion
    {
        public const string AppName = "WorkLink";

        /// <summary>
        /// Made of the Current constants below.
        /// </summary>
        public static Version Current = new Version(CurrentMajorVersion, CurrentMinorVersion, CurrentMaintenanceVersion, CurrentRevisionNumber);
        
        /// <summary>
        /// Current is built from these constants with an empty decoration, so it prints "WorkLink
        /// 2.12.72" and its BuildString is "(Build 1)".
        /// </summary>
        private const int CurrentMajorVersion = 2;
        private const int CurrentMinorVersion = 12;
        private const int CurrentMaintenanceVersion = 72;
        private const int CurrentRevisionNumber = 1;
        
        public int Revision { get; protected set; }

        // Necessary for backwards compatibility when we added Revision.
        // When deserializing, this constructor will be preferentially matched where the json object has a revision;
        // otherwise it will deserialize the BaseVersion's constructor 
        [Newtonsoft.Json.JsonConstructor]
        public Version(int major, int minor, int maintenance, int revision) : base("", major, minor, maintenance)
        {
            Revision = revision;
        }

        public Version(string decoration, int major, int minor, int maintenance, int revision) : base(decoration, major, minor, maintenance)
        {
            Revision = revision;
        }

        public Version(string v)
        {
            // Null or empty text gives a version decorated "unversioned" instead of an exception,
            // and the numbers are not set here.
            if (string.IsNullOrEmpty(v))
            {
                Decoration = "unversioned";
                return;
            }

            Regex r = new Regex(@"^(WorkLink |RemoteAR )?(\d{1,3})\.(\d{1,3})\.(\d{1,3})(\.(\d{1,3}))?(-([^\s]+))?$");
            
            if (!r.IsMatch(v))
            {
                throw new FormatException($"Bad Version: {v}");
            }

            foreach (Match match in r.Matches(v))
            {
                Major = Convert.ToInt32(match.Groups[2].Value);
                Minor = Convert.ToInt32(match.Groups[3].Value);
                Maintenance = Convert.ToInt32(match.Groups[4].Value);
                if (!String.IsNullOrEmpty(match.Groups[5].Value))
                {
                    Revision = Convert.ToInt32(match.Groups[6].Value);
                }
                else
                {
                    Revision = 0;
                }
                Decoration = match.Groups[8].Value;
            }
        }

        public int CompareTo(Version other)
        {
            if(other == null)
            {
                return 1;
            }

            // Returns the first non-zero result of the major and minor comparisons, else 0:
            // 2.12.72 against 2.12.5 gives 0, and 2.11.0 against 2.12.0 gives -1.
            return new[]
            {
                Major.CompareTo(other.Major),
                Minor.CompareTo(other.Minor)
            }.FirstOrDefault(result => result != 0);
        }

        public override int GetHashCode()
        {
            // Equality ignores revision, so the hash does too.
            return base.GetHashCode();
        }

        public System.Version ToSystemVersion()
        {
            return new System.Version(Major, Minor, Maintenance, Revision);
        }

        public string BuildString()
        {
            return $"(Build {Revision})";
        }
        
        /// <summary>
        /// The revision is not written here, so parsing this output back gives Revision 0.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Decoration))
            {
                return $"{AppName} {Major}.{Minor}.{Maintenance}-{Decoration}";
            }

            return $"{AppName} {Major}.{Minor}.{Maintenance}";
        }

        public bool IsCompatibleWith(Version v)
        {
            if (v == null) return false;
            return Major == v.Major && Minor == v.Minor;
        }
        
        public bool IsCompatibleWith(Scope.Version v)
        {
            return v != null && Major == v.Major && Minor == v.Minor;
        }
        
        public int CompareTo(IVersion other)
        {
            var o = other as Version;
            // A non-null IVersion of another type casts to null and compares as greater (1), while
            // a null argument throws.
            if(other != null)
            {
                return CompareTo(o);
            }
            throw new InvalidOperationException();
        }

        public int CompareTo(string other)
        {
            var v = new Version(other);
            return CompareTo(v);
        }

        public int CompareTo(object obj)
        {
            var v = obj as Version;
            if(obj != null)
            {
                return CompareTo(v);
            }
            throw new InvalidOperationException();
        }
    }
}
