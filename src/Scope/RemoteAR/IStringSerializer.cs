namespace Scope.RemoteAR
{
    /// <summary>
    /// Provides shared commonly needed serialization functions between all systems in the applications
    /// </summary>
    public interface IStringSerializer
    {
        /// <summary>
        /// Deserialize must be called with the same T that was serialized.
        /// </summary>
        string Serialize<T>(T data);
        T Deserialize<T>(string serializedData);
    }
}
