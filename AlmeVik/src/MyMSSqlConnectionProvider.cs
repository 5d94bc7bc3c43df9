using System;
using System.Data;
using System.Data.SqlClient;
using DevExpress.Xpo.DB;

namespace AlmeVik
{
    /// <summary>
    /// Dostawca XPO dla SQL Server rejestrowany pod nazwą MyMSSqlServer, której używają ciągi połączeń Polaczenie.
    /// </summary>
    public class MyMSSqlConnectionProvider : MSSqlConnectionProvider
    {
        public new const string XpoProviderTypeString = "MyMSSqlServer";

        public MyMSSqlConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) : base(connection, autoCreateOption) { }

        public static new IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            IDbConnection connection = new SqlConnection(connectionString);
            objectsToDisposeOnDisconnect = new IDisposable[] { connection };
            return new MyMSSqlConnectionProvider(connection, autoCreateOption);
        }

        /// <summary>
        /// Rejestruje dostawcę w XPO.
        /// </summary>
        public static void Register()
        {
            RegisterDataStoreProvider(XpoProviderTypeString, CreateProviderFromString);
        }
    }
}
