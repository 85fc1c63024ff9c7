/*
 * A typed key-value store: the non-generic interface groups int, string, bool and Guid stores.
 * Each store supports existence checks, delete, get, set, and get with a fallback default.
 */
using System;

namespace Scope.Core
{
    public interface IKeyValueStore
    {
        IKeyValueStore<int> Int { get; }
        IKeyValueStore<string> String { get; }
        IKeyValueStore<bool> Bool { get; }
        IKeyValueStore<Guid> Guid { get; }
    }

    public interface IKeyValueStore<T>
    {
        bool HasKey(string key);
        void Delete(string key);
        T Get(string key);
        void Set(string key, T value);
        T GetOrDefault(string key, T defaultValue);
    }
}
