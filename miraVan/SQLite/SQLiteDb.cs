using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(miraVan.SQLite.SQLiteDb))]

namespace miraVan.SQLite
{
    // The app's iSQLite: one connection on the app's database file in its data folder, shared by every page.
    public class SQLiteDb : iSQLite
    {
        public static string Folder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        static SQLiteConnection connection;

        public SQLiteConnection GetConnection()
        {
            var path = Path.Combine(Folder, "miraVan.db3");
            if (connection == null || connection.DatabasePath != path)
            {
                Directory.CreateDirectory(Folder);
                connection = new SQLiteConnection(path);
            }
            return connection;
        }
    }
}
