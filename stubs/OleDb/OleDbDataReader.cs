// Stand-in for System.Data.OleDb.OleDbDataReader on the Jet stand-in (see OleDbConnection.cs): what
// OleDbCommand.ExecuteReader returns. The code only hands it on (RestoreQuery returns it) and reads
// nothing from it, so it has no members of its own.
namespace System.Data.OleDb
{
    public sealed class OleDbDataReader
    {
        internal OleDbDataReader()
        {
        }
    }
}
