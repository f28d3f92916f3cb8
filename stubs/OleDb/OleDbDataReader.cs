// Stand-in for System.Data.OleDb.OleDbDataReader on the Jet stand-in (see OleDbConnection.cs): the
// rows of an OleDbCommand, as the SQLite reader it holds. The code only hands it on (RestoreQuery
// returns it) and reads nothing from it, so it has no members of its own.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader
    {
        internal readonly SqliteDataReader Reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            Reader = reader;
        }
    }
}
