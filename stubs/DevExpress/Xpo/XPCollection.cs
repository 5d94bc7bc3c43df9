// Stand-in for DevExpress XPO (DevExpress.Xpo.XPCollection): only the members this project calls,
// built on ADO.NET; bindable to WinForms lists. Not the real DevExpress library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    public class SortProperty
    {
        public SortProperty(string propertyName, SortingDirection direction) { PropertyName = propertyName; Direction = direction; }
        public string PropertyName { get; set; }
        public SortingDirection Direction { get; set; }
    }

    public class SortingCollection : Collection<SortProperty>
    {
        public SortingCollection() { }
        public SortingCollection(params SortProperty[] properties) { foreach (var p in properties) Add(p); }
    }

    // Loads on first use after creation or Reload (Criteria and Sorting in the SQL); deleted objects drop out.
    public abstract class XPBaseCollection : Component, IBindingList, ITypedList, ISupportInitialize
    {
        Session session;
        CriteriaOperator criteria;
        SortingCollection sorting;
        List<object> items = new List<object>();
        List<object> view;                      // visible items; replaced, never changed in place
        int viewStamp;
        bool loaded;
        protected Type objectType;
        internal PersistentBase owner;          // association collections (GetCollection): the owner
        internal XPMemberInfo ownerMember;      // and the item's reference property pointing at it

        protected XPBaseCollection() { }
        protected XPBaseCollection(Session session, Type objectType) { this.session = session; this.objectType = objectType; }

        public event ListChangedEventHandler ListChanged;

        public Session Session { get => session; set { session = value; Reload(); } }
        public Type ObjectType => objectType;
        public CriteriaOperator Criteria { get => criteria; set { criteria = value; Reload(); } }
        public string CriteriaString { set => Criteria = CriteriaOperator.Parse(value); }
        public SortingCollection Sorting { get => sorting ?? (sorting = new SortingCollection()); set { sorting = value; Reload(); } }
        public string DisplayableProperties { get; set; }
        public int Count => View.Count;

        // Forgets the loaded objects; the next access reads them again.
        public void Reload()
        {
            lock (Sync) { loaded = false; items = new List<object>(); view = null; }
            OnListChanged(ListChangedType.Reset, -1);
        }

        public void Load() { lock (Sync) EnsureLoaded(); }

        object Sync => session != null ? session.SyncRoot : this;

        void EnsureLoaded()
        {
            if (loaded) return;
            items = new List<object>();
            view = null;
            loaded = true;
            if (session == null || objectType == null || (owner != null && owner.isNew)) return;
            var where = criteria;
            if (owner != null)
                where = new GroupOperator(false, new[] { new BinaryOperator(new OperandProperty(ownerMember.Name), "=", new OperandValue(owner, true)), criteria });
            try { items = session.LoadObjects(XPClassInfo.Get(objectType), where, sorting).Cast<object>().ToList(); }
            catch { loaded = false; throw; }
        }

        internal List<object> View
        {
            get
            {
                lock (Sync)
                {
                    EnsureLoaded();
                    int stamp = session == null ? 0 : session.Stamp;
                    if (view == null || viewStamp != stamp)
                    {
                        view = items.Where(o => !((PersistentBase)o).isDeleted).ToList();
                        viewStamp = stamp;
                    }
                    return view;
                }
            }
        }

        // An association collection points the item at its owner.
        internal int AddItem(object item)
        {
            lock (Sync)
            {
                EnsureLoaded();
                if (owner != null) ownerMember.SetValue(item, owner);
                if (!items.Contains(item)) { items.Add(item); view = null; }
            }
            int index = View.IndexOf(item);
            OnListChanged(ListChangedType.ItemAdded, index);
            return index;
        }

        // Keeps an already loaded association collection in step with an item's reference.
        internal void SyncItem(object item, bool add)
        {
            lock (Sync)
            {
                if (!loaded || items.Contains(item) == add) return;
                if (add) items.Add(item); else items.Remove(item);
                view = null;
            }
            OnListChanged(ListChangedType.Reset, -1);
        }

        internal bool RemoveItem(object item)
        {
            int index;
            lock (Sync)
            {
                index = View.IndexOf(item);
                if (!items.Remove(item)) return false;
                view = null;
                if (owner != null && ownerMember.GetValue(item) == owner) ownerMember.SetValue(item, null);
            }
            OnListChanged(index >= 0 ? ListChangedType.ItemDeleted : ListChangedType.Reset, index);
            return true;
        }

        void OnListChanged(ListChangedType type, int index) => ListChanged?.Invoke(this, new ListChangedEventArgs(type, index));

        public IEnumerator GetEnumerator() => View.GetEnumerator();

        object IList.this[int index] { get => View[index]; set => throw new NotSupportedException(); }
        int IList.Add(object value) => AddItem(value);
        bool IList.Contains(object value) => View.Contains(value);
        int IList.IndexOf(object value) => View.IndexOf(value);
        void IList.Insert(int index, object value) => throw new NotSupportedException();
        void IList.Remove(object value) => RemoveItem(value);
        void IList.RemoveAt(int index) => RemoveItem(View[index]);
        void IList.Clear() => throw new NotSupportedException();
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)View).CopyTo(array, index);
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;

        /// <summary>
        /// AllowNew is fixed at false and AddNew throws in this stub. XPO's XPCollection can create
        /// new items through IBindingList.AddNew, so a bound grid's "new row" does not work here.
        /// </summary>
        bool IBindingList.AllowNew => false;
        bool IBindingList.AllowEdit => true;
        bool IBindingList.AllowRemove => true;
        bool IBindingList.SupportsChangeNotification => true;
        bool IBindingList.SupportsSearching => false;
        /// <summary>
        /// Sorting through IBindingList is switched off in this stub, and ApplySort and RemoveSort
        /// throw. XPO's XPCollection supports both, so clicking a bound grid's column header to
        /// sort cannot work here. Order comes only from the Sorting property, applied in the SQL.
        /// </summary>
        bool IBindingList.SupportsSorting => false;
        bool IBindingList.IsSorted => false;
        PropertyDescriptor IBindingList.SortProperty => null;
        ListSortDirection IBindingList.SortDirection => ListSortDirection.Ascending;
        object IBindingList.AddNew() => throw new NotSupportedException();
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) => throw new NotSupportedException();
        void IBindingList.RemoveSort() => throw new NotSupportedException();
        int IBindingList.Find(PropertyDescriptor property, object key) => throw new NotSupportedException();

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => objectType == null ? "" : objectType.Name;

        // Public properties of the object type without those of the stand-in's base classes, limited to
        // DisplayableProperties ("A;B;C") when that is set.
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (objectType == null) return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            // Names are compared whole against the top-level public properties only. XPO's
            // DisplayableProperties also accepts dotted paths such as a reference's member, and
            // such entries match nothing here.
            var shown = (DisplayableProperties ?? "").Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(objectType).Cast<PropertyDescriptor>()
                .Where(p => p.ComponentType.Assembly != typeof(PersistentBase).Assembly && (shown.Count == 0 || shown.Contains(p.Name))).ToArray());
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class XPCollection : XPBaseCollection
    {
        public XPCollection() { }
        public XPCollection(IContainer container) { container.Add(this); }

        public new Type ObjectType { get => objectType; set { objectType = value; Reload(); } }
    }

    public class XPCollection<T> : XPBaseCollection, IEnumerable<T> where T : class
    {
        public XPCollection() : this(null) { }
        public XPCollection(Session session) : base(session, typeof(T)) { }

        public T this[int index] => (T)View[index];
        public void Add(T newObject) => AddItem(newObject);
        public new IEnumerator<T> GetEnumerator() => View.Cast<T>().GetEnumerator();
    }
}
