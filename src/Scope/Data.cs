/*
 * Declares a serializable string-to-string dictionary whose base class members are included when
 * published.
 */
namespace Scope {
    using Publishing;

    [System.Serializable]
    [WorkLinkPublishIncludeSuperClass]
    internal class Data : SerializableDictionary<string, string>
    {
        
    }
}
