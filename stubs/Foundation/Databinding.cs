// Stand-in for the Foundation data-binding library: observable models, a binding context and binders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Foundation.Databinding
{
    /// <summary>A change notice from a model: member name, sender and new value.</summary>
    public class ObservableMessage
    {
        public string Name;
        public object Sender;
        public object Value;

        public ObservableMessage(string name, object value, object sender = null) { Name = name; Value = value; Sender = sender; }

        public T CastValue<T>() => Value == null ? default : (T)Value;

        public override string ToString() => $"{Name}: {Value}";
    }

    /// <summary>A model whose member changes reach its binders.</summary>
    public interface IObservableModel
    {
        event Action<ObservableMessage> OnBindingUpdate;
    }

    /// <summary>Base model: NotifyProperty raises OnBindingUpdate with the member's new value.</summary>
    public class ObservableObject : IObservableModel, IDisposable
    {
        public event Action<ObservableMessage> OnBindingUpdate;

        public virtual void NotifyProperty(string memberName, object value) =>
            OnBindingUpdate?.Invoke(new ObservableMessage(memberName, value, this));

        public virtual void Dispose() => OnBindingUpdate = null;
    }

    /// <summary>Which members a binding may address: N = property or field, 1 = method with one parameter, 0 = method without.</summary>
    [Flags]
    public enum BindingFilter
    {
        Filter0 = 1,
        Filter1 = 2,
        FilterN = 4,
        FilterN1 = FilterN | Filter1,
        FilterN10 = FilterN | Filter1 | Filter0,
    }

    /// <summary>One slot of a binder: the model member it is bound to and what runs when that member changes.</summary>
    [Serializable]
    public class BindingInfo
    {
        public string BindingName;
        public string MemberName;
        public BindingFilter Filters = BindingFilter.FilterN10;
        public Type[] FilterTypes;
        [NonSerialized] public Action<object> Action;

        /// <summary>True when the value (or, for null, the member's type) passes FilterTypes.</summary>
        public bool Accepts(object value, Type memberType)
        {
            if (FilterTypes == null || FilterTypes.Length == 0) return true;
            var t = value?.GetType() ?? memberType;
            if (t == null) return value == null && FilterTypes.Any(f => !f.IsValueType);
            if (value == null && t.IsValueType && Nullable.GetUnderlyingType(t) == null) return false;
            return FilterTypes.Any(f => f.IsAssignableFrom(t) || f == Nullable.GetUnderlyingType(t));
        }

        public override string ToString() => $"{BindingName} -> {MemberName}";
    }

    /// <summary>Reflection access to a model's members by name.</summary>
    internal static class Members
    {
        const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static Type TypeOf(object model, string name)
        {
            var t = model?.GetType();
            return t?.GetProperty(name, Flags)?.PropertyType ?? t?.GetField(name, Flags)?.FieldType;
        }

        public static bool TryGet(object model, string name, out object value)
        {
            value = null;
            var t = model?.GetType();
            if (t == null || string.IsNullOrEmpty(name)) return false;
            var p = t.GetProperty(name, Flags);
            if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) { value = p.GetValue(model); return true; }
            var f = t.GetField(name, Flags);
            if (f != null) { value = f.GetValue(model); return true; }
            return false;
        }

        /// <summary>Sets a property or field, or calls a method with no parameter or with the value.</summary>
        public static void Set(object model, string name, object value)
        {
            var t = model?.GetType();
            if (t == null || string.IsNullOrEmpty(name)) return;
            var p = t.GetProperty(name, Flags);
            if (p != null && p.CanWrite) { p.SetValue(model, Convert(value, p.PropertyType)); return; }
            var f = t.GetField(name, Flags);
            if (f != null) { f.SetValue(model, Convert(value, f.FieldType)); return; }
            var m = t.GetMethods(Flags).Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).ToArray();
            var one = m.FirstOrDefault(x => x.GetParameters().Length == 1);
            if (value != null && one != null) { one.Invoke(model, new[] { Convert(value, one.GetParameters()[0].ParameterType) }); return; }
            var none = m.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (none != null) { none.Invoke(model, null); return; }
            if (one != null) { one.Invoke(model, new object[] { null }); return; }
            throw new MissingMemberException(t.Name, name);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(type) ?? type;
            if (u.IsEnum) return Enum.Parse(u, value.ToString());
            return System.Convert.ChangeType(value, u, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Holds the model (DataInstance) that the binders under it bind to. Setting a new model rebinds them:
    /// each binding gets its member's current value; afterwards the model's notices reach the bindings of that member.
    /// </summary>
    public class BindingContext : MonoBehaviour
    {
        [NonSerialized] private readonly List<BindingBase> binders = new List<BindingBase>();
        [NonSerialized] private object dataInstance;

        public object DataInstance
        {
            get => dataInstance;
            set
            {
                if (ReferenceEquals(dataInstance, value)) return;
                if (dataInstance is IObservableModel old) old.OnBindingUpdate -= Relay;
                dataInstance = value;
                if (value is IObservableModel model) model.OnBindingUpdate += Relay;
                foreach (var b in GetComponentsInChildren<BindingBase>(true))
                    if (b.Context == this) Register(b);
                foreach (var b in binders.ToArray()) b.Rebind();
            }
        }

        public void Register(BindingBase binder) { if (!binders.Contains(binder)) binders.Add(binder); }

        public void Unregister(BindingBase binder) => binders.Remove(binder);

        public bool TryGetValue(string memberName, out object value) => Members.TryGet(dataInstance, memberName, out value);

        public Type GetMemberType(string memberName) => Members.TypeOf(dataInstance, memberName);

        /// <summary>Sets a model property or field, or calls a model method, by name.</summary>
        public void SetValue(string memberName, object value)
        {
            if (dataInstance != null) Members.Set(dataInstance, memberName, value);
        }

        private void Relay(ObservableMessage message)
        {
            foreach (var b in binders.ToArray())
                if (b) b.Receive(message);
        }

        protected virtual void OnDestroy()
        {
            if (dataInstance is IObservableModel model) model.OnBindingUpdate -= Relay;
        }
    }

    /// <summary>
    /// A component bound to the nearest BindingContext in its parents through its public BindingInfo fields.
    /// </summary>
    public abstract class BindingBase : MonoBehaviour
    {
        public bool DebugMode;
        [NonSerialized] private BindingContext context;

        public BindingContext Context
        {
            get
            {
                if (!context) context = GetComponentInParent<BindingContext>(true);
                return context;
            }
        }

        public virtual void Init() { }

        /// <summary>The binder's BindingInfo fields.</summary>
        public BindingInfo[] GetInfo() =>
            GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.FieldType == typeof(BindingInfo))
                .Select(f => (BindingInfo)f.GetValue(this)).Where(i => i != null).ToArray();

        protected virtual void OnEnable()
        {
            Init();
            var c = Context;
            if (!c) return;
            c.Register(this);
            Rebind();
        }

        protected virtual void OnDisable()
        {
            if (context) context.Unregister(this);
        }

        /// <summary>Writes a value to the model's member (or calls the model's method) of that name.</summary>
        protected void SetValue(string memberName, object value)
        {
            if (string.IsNullOrEmpty(memberName)) return;
            if (DebugMode) Debug.Log($"{name}: SetValue {memberName} = {value}");
            var c = Context;
            if (c) c.SetValue(memberName, value);
        }

        /// <summary>Pushes the model's current values into every binding that has an action.</summary>
        public void Rebind()
        {
            var c = Context;
            if (!c || c.DataInstance == null) return;
            foreach (var info in GetInfo())
                if (info.Action != null && c.TryGetValue(info.MemberName, out var value))
                    Apply(info, value, c.GetMemberType(info.MemberName));
        }

        internal void Receive(ObservableMessage message)
        {
            foreach (var info in GetInfo())
                if (info.Action != null && info.MemberName == message.Name)
                    Apply(info, message.Value, Context ? Context.GetMemberType(message.Name) : null);
        }

        private void Apply(BindingInfo info, object value, Type memberType)
        {
            if (!info.Accepts(value, memberType)) return;
            if (DebugMode) Debug.Log($"{name}: {info.BindingName} <- {value}");
            info.Action(value);
        }
    }

    /// <summary>Plays short 2D interface sounds.</summary>
    public static class Audio2DListener
    {
        private static AudioSource source;

        public static void PlayUI(AudioClip clip, float volume)
        {
            if (clip == null) return;
            if (!source) source = new GameObject(nameof(Audio2DListener)).AddComponent<AudioSource>();
            source.PlayOneShot(clip, volume);
        }
    }
}
