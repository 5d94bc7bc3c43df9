// Stand-in for DevExpress XPO (DevExpress.Xpo): persistent object base classes, attributes and class
// metadata; only the members this project calls, built on ADO.NET. Not the real DevExpress library.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Xpo
{
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
        // int/long/short key: identity assigned by the database; Guid key: new Guid on insert.
        public bool AutoGenerate { get; set; }
    }

    public sealed class SizeAttribute : Attribute
    {
        public const int Unlimited = -1;
        public SizeAttribute(int size) { Size = size; }
        public int Size { get; }
    }

    public sealed class AssociationAttribute : Attribute
    {
        public AssociationAttribute() { }
        public AssociationAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class NonPersistentAttribute : Attribute { }

    // The state fields are read and written by the session under its lock.
    public abstract class PersistentBase
    {
        [ThreadStatic] internal static Session loadingSession;   // set while the session builds an object from a row
        internal bool isNew, isDeleted, isLoading, inPending;
        internal Dictionary<string, object> originalValues;     // member -> value before the first unsaved change
        Dictionary<string, XPBaseCollection> collections;

        protected PersistentBase(Session session)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            if (ReferenceEquals(loadingSession, session)) { loadingSession = null; return; }
            isNew = true;
            session.TrackObject(this);
            AfterConstruction();
        }

        public Session Session { get; }
        public bool IsDeleted => isDeleted;

        public virtual void AfterConstruction() { }

        // The value and its change mark are set under the session's lock, so that a row being read on
        // another thread cannot overwrite the new value.
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            T oldValue;
            lock (Session.SyncRoot)
            {
                if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
                oldValue = propertyValueHolder;
                propertyValueHolder = newValue;
                if (isLoading) return true;
                Session.OnObjectChanged(this, propertyName, oldValue);
            }
            SyncAssociation(propertyName, oldValue, newValue);
            return true;
        }

        // A loaded association collection follows the reference that points at its owner.
        void SyncAssociation(string propertyName, object oldValue, object newValue)
        {
            var member = XPClassInfo.Get(GetType()).FindMember(propertyName);
            if (member == null || !member.IsReference) return;
            (oldValue as PersistentBase)?.AssociationCollection(member)?.SyncItem(this, false);
            (newValue as PersistentBase)?.AssociationCollection(member)?.SyncItem(this, true);
        }

        XPBaseCollection AssociationCollection(XPMemberInfo member)
        {
            lock (Session.SyncRoot) return collections?.Values.FirstOrDefault(c => c.ownerMember == member);
        }

        // One collection per owner and property: items whose reference (same [Association] name) is this object.
        protected XPCollection<T> GetCollection<T>(string propertyName) where T : class
        {
            lock (Session.SyncRoot)
            {
                if (collections == null) collections = new Dictionary<string, XPBaseCollection>();
                XPBaseCollection collection;
                if (!collections.TryGetValue(propertyName, out collection))
                {
                    var member = XPClassInfo.FindAssociationMember(GetType(), propertyName, typeof(T));
                    collections.Add(propertyName, collection = new XPCollection<T>(Session) { owner = this, ownerMember = member });
                }
                return (XPCollection<T>)collection;
            }
        }

        public void Save() => Session.Save(this);
        public void Delete() => Session.Delete(this);
    }

    public abstract class XPBaseObject : PersistentBase
    {
        protected XPBaseObject(Session session) : base(session) { }
        // Re-reads this object's row, dropping its unsaved changes.
        public void Reload() => Session.ReloadObject(this);
    }

    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject(Session session) : base(session) { }
    }

    sealed class XPMemberInfo
    {
        public PropertyInfo Property;
        public string Name, Association;
        public Type Type;
        public bool IsKey, AutoGenerate, IsReference;

        public object GetValue(object obj) => Property.GetValue(obj, null);
        public void SetValue(object obj, object value) => Property.SetValue(obj, value, null);
        public XPClassInfo ReferenceClass => XPClassInfo.Get(Type);
        // Assigned by the database, so left out of INSERT.
        public bool IsIdentity => IsKey && AutoGenerate && (Type == typeof(int) || Type == typeof(long) || Type == typeof(short));
    }

    // Table = class name, column = property name; persistent = public read/write, not [NonPersistent], not a collection.
    sealed class XPClassInfo
    {
        static readonly ConcurrentDictionary<Type, XPClassInfo> cache = new ConcurrentDictionary<Type, XPClassInfo>();

        public Type Type;
        public string TableName, ColumnList;
        public List<XPMemberInfo> Members = new List<XPMemberInfo>();
        public XPMemberInfo Key;

        public static XPClassInfo Get(Type type) => cache.GetOrAdd(type, t => new XPClassInfo(t));

        static T Attribute<T>(PropertyInfo p) where T : Attribute => (T)p.GetCustomAttributes(typeof(T), true).FirstOrDefault();

        XPClassInfo(Type type)
        {
            Type = type;
            TableName = type.Name;
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetSetMethod() == null || p.GetIndexParameters().Length > 0 || Attribute<NonPersistentAttribute>(p) != null) continue;
                if (p.PropertyType != typeof(string) && p.PropertyType != typeof(byte[]) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType)) continue;
                var key = Attribute<KeyAttribute>(p);
                var member = new XPMemberInfo
                {
                    Property = p, Name = p.Name, Type = p.PropertyType, IsKey = key != null, AutoGenerate = key != null && key.AutoGenerate,
                    IsReference = typeof(PersistentBase).IsAssignableFrom(p.PropertyType), Association = Attribute<AssociationAttribute>(p)?.Name
                };
                Members.Add(member);
                if (member.IsKey) Key = member;
            }
            if (Key == null) throw new InvalidOperationException("Persistent class " + type.FullName + " has no [Key] property.");
            ColumnList = string.Join(",", Members.Select(m => "[" + m.Name + "]"));
        }

        public XPMemberInfo FindMember(string name) => Members.FirstOrDefault(m => m.Name == name);

        // The reference property of itemType that points at ownerType, matched by the association name
        // on owner.propertyName, else the only candidate.
        public static XPMemberInfo FindAssociationMember(Type ownerType, string propertyName, Type itemType)
        {
            var property = ownerType.GetProperty(propertyName);
            string name = property == null ? null : Attribute<AssociationAttribute>(property)?.Name;
            var candidates = Get(itemType).Members.Where(m => m.IsReference && m.Type.IsAssignableFrom(ownerType)).ToList();
            return candidates.FirstOrDefault(m => name != null && m.Association == name) ?? (candidates.Count == 1 ? candidates[0]
                : throw new InvalidOperationException("No reference property of " + itemType.Name + " matches association " + ownerType.Name + "." + propertyName + "."));
        }
    }
}
