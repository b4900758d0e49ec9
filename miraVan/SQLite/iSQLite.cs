/*
 * Platform service supplying the SQLite connection; SalesUploader resolves it through
 * DependencyService.
 */
using SQLite;

namespace miraVan.SQLite
{
    public interface iSQLite
    {
        SQLiteConnection GetConnection();
    }
}
