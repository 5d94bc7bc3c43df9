// Stand-in for DevExpress XPO (DevExpress.Xpo.DB): only the members this project calls, built on
// ADO.NET. Not the real DevExpress library.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DevExpress.Xpo.DB
{
    /// <summary>
    /// Only two of XPO's options exist here, and the stub only stores the one it is given, never
    /// creating a database or tables, whereas XPO also offers DatabaseAndSchema and SchemaOnly,
    /// which create missing ones.
    /// </summary>
    public enum AutoCreateOption { None, SchemaAlreadyExists }

    public enum SortingDirection { Ascending, Descending }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    public delegate IDataStore DataStoreCreationFromStringDelegate(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect);

    public abstract class DataStoreBase : IDataStore
    {
        static readonly Dictionary<string, DataStoreCreationFromStringDelegate> providers =
            new Dictionary<string, DataStoreCreationFromStringDelegate>(StringComparer.OrdinalIgnoreCase)
            {
                { MSSqlConnectionProvider.XpoProviderTypeString, MSSqlConnectionProvider.CreateProviderFromString }
            };

        protected DataStoreBase(AutoCreateOption autoCreateOption) { AutoCreateOption = autoCreateOption; }

        public AutoCreateOption AutoCreateOption { get; }

        public static void RegisterDataStoreProvider(string providerName, DataStoreCreationFromStringDelegate createFromString)
        {
            lock (providers) providers[providerName] = createFromString;
        }

        // Splits "XpoProvider=NAME; rest" and asks the provider registered under NAME (MSSqlServer
        // when the string names none) for a data store built from the rest.
        internal static IDataStore CreateFromConnectionString(string connectionString, AutoCreateOption option, out IDisposable[] toDispose)
        {
            string name = MSSqlConnectionProvider.XpoProviderTypeString;
            var rest = new List<string>();
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("XpoProvider", StringComparison.OrdinalIgnoreCase))
                    name = part.Substring(eq + 1).Trim();
                else if (part.Trim().Length > 0)
                    rest.Add(part.Trim());
            }
            DataStoreCreationFromStringDelegate create;
            lock (providers)
                if (!providers.TryGetValue(name, out create))
                    throw new InvalidOperationException("XPO provider '" + name + "' is not registered.");
            return create(string.Join(";", rest), option, out toDispose);
        }
    }

    public class ConnectionProviderSql : DataStoreBase
    {
        public ConnectionProviderSql(IDbConnection connection, AutoCreateOption autoCreateOption) : base(autoCreateOption)
        {
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public IDbConnection Connection { get; }

        // Appended after an INSERT to read the identity value the database assigned.
        public virtual string GetIdentitySelectSql() { return "select SCOPE_IDENTITY()"; }
    }

    public class MSSqlConnectionProvider : ConnectionProviderSql
    {
        public const string XpoProviderTypeString = "MSSqlServer";

        public MSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        public static IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            var connection = new SqlConnection(connectionString);
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return new MSSqlConnectionProvider(connection, autoCreateOption);
        }
    }
}
