namespace Scope
{
    /// <summary>
    /// Used to indicate that an object is a child of some other object.
    /// This interface is used by Step to specify when another Step should
    /// be used as an ancestor.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IParentReference<T> where T : IParentReference<T>
    {
        /// <summary>
        /// T is constrained to the implementing type, so a parent has the same type as its child.
        /// </summary>
        T Parent { get; set; }
    }
}
