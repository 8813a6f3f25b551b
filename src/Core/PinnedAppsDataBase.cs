/*
 * Keeps the pinned app ids in a SQLite table behind a lazily created singleton, where the
 * autoincrement Id records the order of pinning. InitializeDataBase must run before any other
 * call, because it opens the one connection they all share; Disconnect closes it. Reads sort by
 * Id, so the oldest pin comes first.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Tizen.Applications;

namespace TaskBar.Core
{
    /// <summary>
    /// The pinned apps, in pin order, in the SQLite file pinnedapps.db in the app's data folder.
    /// </summary>
    internal class PinnedAppsDataBase
    {
        private static PinnedAppsDataBase instance;
        private SqliteConnection connection;

        public static PinnedAppsDataBase Instance => instance ??= new PinnedAppsDataBase();

        public void InitializeDataBase()
        {
            string path = Path.Combine(Application.Current.DirectoryInfo.Data, "pinnedapps.db");
            // With pooling off, closing the connection releases the file instead of returning it
            // to a pool.
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
            // IF NOT EXISTS keeps the pins stored by earlier runs.
            Execute("CREATE TABLE IF NOT EXISTS PinnedApps (Id INTEGER PRIMARY KEY AUTOINCREMENT, AppId TEXT NOT NULL UNIQUE)", null);
        }

        public List<string> GetPinnedApps()
        {
            var pinnedApps = new List<string>();
            using SqliteCommand command = new SqliteCommand("SELECT AppId FROM PinnedApps ORDER BY Id", connection);
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                pinnedApps.Add(reader.GetString(0));
            }

            return pinnedApps;
        }

        public void AddPinnedApp(string appId)
        {
            // UNIQUE with OR IGNORE makes pinning an already pinned app a no-op that keeps its
            // place in the order.
            Execute("INSERT OR IGNORE INTO PinnedApps (AppId) VALUES ($appId)", appId);
        }

        public void RemovePinnedApp(string appId)
        {
            // AUTOINCREMENT never reuses an Id, so an app that is unpinned and pinned again moves
            // to the end of the order.
            Execute("DELETE FROM PinnedApps WHERE AppId = $appId", appId);
        }

        public void Disconnect()
        {
            connection?.Close();
        }

        private void Execute(string sql, string appId)
        {
            using SqliteCommand command = new SqliteCommand(sql, connection);
            // A null appId binds no parameter, which fits statements without $appId, such as the
            // CREATE in InitializeDataBase.
            if (appId != null)
            {
                command.Parameters.AddWithValue("$appId", appId);
            }

            command.ExecuteNonQuery();
        }
    }
}
