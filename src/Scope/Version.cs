/*
 * Defines the running version and the oldest project version accepted; IsCompatible passes any
 * project version that compares greater than or equal to OldestCompatible under the comparison
 * operator these types use.
 */
namespace Scope
{
    public class Version : BaseVersion
    {
        public Version(string decoration, int major, int minor, int maintenance)
            : base(decoration, major, minor, maintenance)
        {
        }

        public Version(string version)
            : base(version)
        {
        }

        protected Version()
        {
        }

        public static readonly Version Current = new("1.7.0");
        public static readonly Version OldestCompatible = new("1.6.5");

        public static bool IsCompatible(Version projVersion)
        {
            return projVersion >= OldestCompatible;
        }
    }
}
