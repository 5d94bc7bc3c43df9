// Stand-in for DevExpress XPO (DevExpress.Xpo.Session / UnitOfWork): only the members this project
// calls, built on ADO.NET. Not the real DevExpress library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    // Keeps new, changed, Save()d and deleted objects in memory; CommitTransaction writes them in one
    // ADO.NET transaction. All database work of a session runs under one lock (sessions are shared by threads).
    public class Session
    {
        readonly object syncRoot = new object();
        readonly Dictionary<(Type, object), PersistentBase> identityMap = new Dictionary<(Type, object), PersistentBase>();   // (class, key)
        readonly List<PersistentBase> pending = new List<PersistentBase>();
        ConnectionProviderSql provider;
        IDisposable[] objectsToDispose;

        public string ConnectionString { get; set; }
        public AutoCreateOption AutoCreateOption { get; set; } = AutoCreateOption.SchemaAlreadyExists;
        internal object SyncRoot => syncRoot;
        // Bumped when objects are deleted, undeleted or committed, so collections refilter their items.
        internal int Stamp;

        /// <summary>
        /// The body is empty in this stub, unlike XPO, where BeginTransaction starts an explicit
        /// transaction on the Session. Here every change is collected from the start and waits for
        /// CommitTransaction or RollbackTransaction.
        /// </summary>
        public void BeginTransaction() { }

        /// <summary>
        /// This stub only queues the object for the next CommitTransaction. In XPO, Session.Save
        /// outside an explicit transaction writes the object to the database at once. Here nothing
        /// reaches the database until CommitTransaction runs.
        /// </summary>
        public void Save(object theObject)
        {
            var obj = (PersistentBase)theObject;
            lock (syncRoot) if (!obj.isDeleted) TrackObject(obj);
        }

        /// <summary>
        /// As with Save, this stub only marks the object and queues it. In XPO, a plain Session
        /// outside a transaction carries out the deletion immediately. Here the row stays in the
        /// database until CommitTransaction.
        /// </summary>
        public void Delete(object theObject)
        {
            if (theObject == null) return;
            var obj = (PersistentBase)theObject;
            lock (syncRoot)
            {
                if (obj.isDeleted) return;
                obj.isDeleted = true;
                TrackObject(obj);
                Stamp++;
            }
        }

        public void Delete(ICollection objects)
        {
            foreach (object obj in objects.Cast<object>().ToList()) Delete(obj);
        }

        public void DropIdentityMap() { lock (syncRoot) identityMap.Clear(); }

        public void Disconnect()
        {
            lock (syncRoot)
            {
                if (provider == null) return;
                provider.Connection.Close();
                provider.Connection.Dispose();
                foreach (var d in objectsToDispose ?? new IDisposable[0]) d.Dispose();
                provider = null;
            }
        }

        // Drops pending work: deleted objects come back, changed members get their previous values.
        public void RollbackTransaction()
        {
            lock (syncRoot)
            {
                foreach (var obj in pending)
                {
                    if (!obj.isNew && obj.originalValues != null)
                    {
                        var info = XPClassInfo.Get(obj.GetType());
                        SetLoading(obj, () => { foreach (var kv in obj.originalValues) info.FindMember(kv.Key).SetValue(obj, kv.Value); });
                    }
                    obj.isDeleted = false;
                    obj.originalValues = null;
                    obj.inPending = false;
                }
                pending.Clear();
                Stamp++;
            }
        }

        // Inserts (referenced new objects first), then updates, then deletes; all or nothing.
        public void CommitTransaction()
        {
            lock (syncRoot)
            {
                if (pending.Count == 0) return;
                var inserted = new List<PersistentBase>();
                using (var transaction = OpenConnection().BeginTransaction())
                {
                    try
                    {
                        foreach (var obj in pending.Where(o => o.isNew && !o.isDeleted).ToList()) Insert(obj, transaction, inserted);
                        foreach (var obj in pending.Where(o => !o.isNew && !o.isDeleted).ToList()) Update(obj, transaction, inserted);
                        var deleted = pending.Where(o => o.isDeleted && !o.isNew).ToList();
                        var done = new HashSet<PersistentBase>();
                        foreach (var obj in deleted) DeleteRow(obj, transaction, deleted, done);
                        transaction.Commit();
                    }
                    catch
                    {
                        try { transaction.Rollback(); } catch { /* the original error is rethrown below */ }
                        foreach (var obj in inserted)
                        {
                            var key = XPClassInfo.Get(obj.GetType()).Key;
                            if (key.IsIdentity) SetLoading(obj, () => key.SetValue(obj, DefaultOf(key.Type)));
                        }
                        throw;
                    }
                }
                foreach (var obj in pending)
                {
                    var id = (obj.GetType(), XPClassInfo.Get(obj.GetType()).Key.GetValue(obj));
                    if (obj.isDeleted) { if (!obj.isNew) identityMap.Remove(id); }
                    else if (obj.isNew) { obj.isNew = false; identityMap[id] = obj; }
                    obj.originalValues = null;
                    obj.inPending = false;
                }
                pending.Clear();
                Stamp++;
            }
        }

        internal void TrackObject(PersistentBase obj)
        {
            lock (syncRoot) if (!obj.inPending) { pending.Add(obj); obj.inPending = true; }
        }

        // A persistent member changed through SetPropertyValue: remember its old value, mark the object changed.
        internal void OnObjectChanged(PersistentBase obj, string propertyName, object oldValue)
        {
            if (XPClassInfo.Get(obj.GetType()).FindMember(propertyName) == null) return;
            lock (syncRoot)
            {
                if (!obj.isNew)
                {
                    if (obj.originalValues == null) obj.originalValues = new Dictionary<string, object>();
                    if (!obj.originalValues.ContainsKey(propertyName)) obj.originalValues[propertyName] = oldValue;
                }
                TrackObject(obj);
            }
        }

        internal List<PersistentBase> LoadObjects(XPClassInfo info, CriteriaOperator criteria, SortingCollection sorting)
        {
            lock (syncRoot)
            {
                var values = new List<object>();
                string sql = "select " + info.ColumnList + " from [" + info.TableName + "]";
                if (!ReferenceEquals(criteria, null)) sql += " where " + criteria.ToSql(values);
                if (sorting != null && sorting.Count > 0)
                    sql += " order by " + string.Join(", ", sorting.Select(s => "[" + s.PropertyName.Trim('[', ']') + "] " + (s.Direction == SortingDirection.Descending ? "desc" : "asc")));
                return ReadRows(sql, values).Select(row => Materialize(info, row)).Where(o => !o.isDeleted).ToList();
            }
        }

        internal void ReloadObject(PersistentBase obj)
        {
            lock (syncRoot)
            {
                if (obj.isNew) return;
                var info = XPClassInfo.Get(obj.GetType());
                var row = ReadByKey(info, info.Key.GetValue(obj));
                if (row == null) return;
                obj.originalValues = null;
                if (!obj.isDeleted && obj.inPending) { pending.Remove(obj); obj.inPending = false; }
                Apply(obj, info, row);
            }
        }

        object[] ReadByKey(XPClassInfo info, object key) =>
            ReadRows("select " + info.ColumnList + " from [" + info.TableName + "] where [" + info.Key.Name + "] = @p0", new List<object> { key }).FirstOrDefault();

        // A row becomes an object through the identity map; an object with unsaved changes keeps its values.
        PersistentBase Materialize(XPClassInfo info, object[] row)
        {
            var id = (info.Type, ConvertValue(row[info.Members.IndexOf(info.Key)], info.Key.Type));
            PersistentBase obj;
            if (identityMap.TryGetValue(id, out obj))
            {
                if (obj.isNew || obj.isDeleted || obj.originalValues != null) return obj;
            }
            else
            {
                PersistentBase.loadingSession = this;
                try { obj = (PersistentBase)Activator.CreateInstance(info.Type, this); }
                finally { PersistentBase.loadingSession = null; }
                identityMap[id] = obj;
            }
            Apply(obj, info, row);
            return obj;
        }

        void Apply(PersistentBase obj, XPClassInfo info, object[] row)
        {
            SetLoading(obj, () =>
            {
                for (int i = 0; i < info.Members.Count; i++)
                {
                    var m = info.Members[i];
                    m.SetValue(obj, m.IsReference ? GetObjectByKey(m.ReferenceClass, row[i]) : ConvertValue(row[i], m.Type));
                }
            });
        }

        PersistentBase GetObjectByKey(XPClassInfo info, object rawKey)
        {
            if (rawKey == null || rawKey is DBNull) return null;
            object key = ConvertValue(rawKey, info.Key.Type);
            PersistentBase obj;
            if (identityMap.TryGetValue((info.Type, key), out obj)) return obj;
            var row = ReadByKey(info, key);
            return row == null ? null : Materialize(info, row);
        }

        void Insert(PersistentBase obj, IDbTransaction transaction, List<PersistentBase> inserted)
        {
            if (inserted.Contains(obj)) return;
            inserted.Add(obj);
            var info = XPClassInfo.Get(obj.GetType());
            InsertReferences(obj, info, transaction, inserted);
            if (info.Key.AutoGenerate && info.Key.Type == typeof(Guid) && (Guid)info.Key.GetValue(obj) == Guid.Empty)
                SetLoading(obj, () => info.Key.SetValue(obj, Guid.NewGuid()));
            var members = info.Members.Where(m => !m.IsIdentity).ToList();
            string sql = "insert into [" + info.TableName + "] (" + string.Join(",", members.Select(m => "[" + m.Name + "]")) + ") values ("
                + string.Join(",", members.Select((m, i) => "@p" + i)) + ")";
            using (var command = CreateCommand(sql, transaction))
            {
                foreach (var m in members) AddParameter(command, m.GetValue(obj), m);
                if (!info.Key.IsIdentity) { command.ExecuteNonQuery(); return; }
                command.CommandText += "; " + provider.GetIdentitySelectSql();
                object id = ConvertValue(command.ExecuteScalar(), info.Key.Type);
                SetLoading(obj, () => info.Key.SetValue(obj, id));
            }
        }

        void InsertReferences(PersistentBase obj, XPClassInfo info, IDbTransaction transaction, List<PersistentBase> inserted)
        {
            foreach (var m in info.Members.Where(m => m.IsReference))
            {
                var target = (PersistentBase)m.GetValue(obj);
                if (target != null && target.isNew && !target.isDeleted) Insert(target, transaction, inserted);
            }
        }

        // The changed members, or every member when the object was only passed to Save().
        void Update(PersistentBase obj, IDbTransaction transaction, List<PersistentBase> inserted)
        {
            var info = XPClassInfo.Get(obj.GetType());
            InsertReferences(obj, info, transaction, inserted);
            var members = info.Members.Where(m => !m.IsKey && (obj.originalValues == null || obj.originalValues.ContainsKey(m.Name))).ToList();
            if (members.Count == 0) return;
            string sql = "update [" + info.TableName + "] set " + string.Join(",", members.Select((m, i) => "[" + m.Name + "]=@p" + i))
                + " where [" + info.Key.Name + "]=@p" + members.Count;
            using (var command = CreateCommand(sql, transaction))
            {
                foreach (var m in members) AddParameter(command, m.GetValue(obj), m);
                AddParameter(command, info.Key.GetValue(obj), info.Key);
                command.ExecuteNonQuery();
            }
        }

        // Deleted objects that reference obj go first.
        void DeleteRow(PersistentBase obj, IDbTransaction transaction, List<PersistentBase> deleted, HashSet<PersistentBase> done)
        {
            if (!done.Add(obj)) return;
            foreach (var other in deleted)
                if (XPClassInfo.Get(other.GetType()).Members.Any(m => m.IsReference && m.GetValue(other) == obj))
                    DeleteRow(other, transaction, deleted, done);
            var info = XPClassInfo.Get(obj.GetType());
            using (var command = CreateCommand("delete from [" + info.TableName + "] where [" + info.Key.Name + "]=@p0", transaction))
            {
                AddParameter(command, info.Key.GetValue(obj), info.Key);
                command.ExecuteNonQuery();
            }
        }

        static void SetLoading(PersistentBase obj, Action action)
        {
            bool wasLoading = obj.isLoading;
            obj.isLoading = true;
            try { action(); }
            finally { obj.isLoading = wasLoading; }
        }

        // The provider named by "XpoProvider=" makes the connection on first use; it is reopened when closed.
        IDbConnection OpenConnection()
        {
            if (provider == null)
            {
                var store = DataStoreBase.CreateFromConnectionString(ConnectionString, AutoCreateOption, out objectsToDispose);
                provider = store as ConnectionProviderSql ?? throw new NotSupportedException("The XPO stand-in needs a ConnectionProviderSql data store.");
            }
            var connection = provider.Connection;
            if (connection.State == ConnectionState.Broken) connection.Close();
            if (connection.State != ConnectionState.Open) connection.Open();
            return connection;
        }

        IDbCommand CreateCommand(string sql, IDbTransaction transaction)
        {
            var command = OpenConnection().CreateCommand();
            command.CommandText = sql;
            command.Transaction = transaction;
            return command;
        }

        List<object[]> ReadRows(string sql, List<object> values)
        {
            var rows = new List<object[]>();
            using (var command = CreateCommand(sql, null))
            {
                foreach (var value in values) AddParameter(command, value, null);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        static readonly Dictionary<Type, DbType> dbTypes = new Dictionary<Type, DbType>
        {
            { typeof(string), DbType.String }, { typeof(bool), DbType.Boolean }, { typeof(byte), DbType.Byte },
            { typeof(short), DbType.Int16 }, { typeof(int), DbType.Int32 }, { typeof(long), DbType.Int64 },
            { typeof(decimal), DbType.Decimal }, { typeof(double), DbType.Double }, { typeof(float), DbType.Single },
            { typeof(DateTime), DbType.DateTime }, { typeof(Guid), DbType.Guid }, { typeof(byte[]), DbType.Binary },
        };

        // Typed parameter @pN, typed by the member (else by the value): a reference becomes its key,
        // an enum its number, null and DateTime.MinValue become NULL.
        static void AddParameter(IDbCommand command, object value, XPMemberInfo member)
        {
            Type type = member != null ? member.Type : value?.GetType();
            if (type != null && typeof(PersistentBase).IsAssignableFrom(type))
            {
                var key = XPClassInfo.Get(value?.GetType() ?? type).Key;
                value = value == null ? null : key.GetValue(value);
                type = key.Type;
            }
            type = type == null ? null : Nullable.GetUnderlyingType(type) ?? type;
            if (type != null && type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
                if (value != null) value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            var parameter = command.CreateParameter();
            parameter.ParameterName = "@p" + command.Parameters.Count;
            DbType dbType;
            if (type != null && dbTypes.TryGetValue(type, out dbType)) parameter.DbType = dbType;
            parameter.Value = value == null || (value is DateTime && (DateTime)value == DateTime.MinValue) ? DBNull.Value : value;
            command.Parameters.Add(parameter);
        }

        static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        // Database value -> property type (NULL -> default, numbers -> enums, tinyint -> byte, ...).
        static object ConvertValue(object value, Type type)
        {
            if (value == null || value is DBNull) return DefaultOf(type);
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(Guid)) return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            if (type == typeof(bool) && value is string) return (string)value == "1" || bool.Parse((string)value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// This stub adds no members to Session. XPO's UnitOfWork has its own CommitChanges method,
    /// which this stub lacks. Here all changes are written through Session.CommitTransaction
    /// instead.
    /// </summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork() { }
    }
}
