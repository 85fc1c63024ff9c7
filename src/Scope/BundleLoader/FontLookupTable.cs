/*
 * A ScriptableObject asset loaded from Resources under the name FontLookupTable, used to find
 * fonts by name.
 */
using System.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class FontLookupTable : ScriptableObject
    {
        public Font[] fonts;

        static FontLookupTable s_instance;
    
        static FontLookupTable Instance
        {
            get
            {
                // Loading is retried on each access until it succeeds; while nothing is found,
                // every call throws.
                if (s_instance == null)
                    s_instance = Resources.Load<FontLookupTable>("FontLookupTable");

                if (s_instance == null)
                    throw new System.Exception("Could not find font lookup table!");

                return s_instance;
            }
        }

        public static Font GetFontByName(string name)
        {
            // Case-sensitive match on the asset name; returns the first match, or null when none
            // matches.
            var font = Instance.fonts
                .FirstOrDefault(candidate => candidate.name == name);

            return font;
        }
    }
}
