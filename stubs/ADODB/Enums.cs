// Stand-in for the ADO (ADODB) enumerations the code uses, with ADO's own values.
namespace ADODB
{
    public enum ObjectStateEnum
    {
        adStateClosed = 0,
        adStateOpen = 1
    }

    public enum CursorLocationEnum
    {
        adUseServer = 2,
        adUseClient = 3
    }

    public enum ExecuteOptionEnum
    {
        adExecuteNoRecords = 128
    }
}
