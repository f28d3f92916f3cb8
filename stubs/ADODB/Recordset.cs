// Stand-in for the ADO (ADODB) Recordset with a client-side cursor: the rows a Command returned,
// handed out by GetRows as ADO does, a [field, row] array.
using System;
using System.Data;

namespace ADODB
{
    public class Recordset
    {
        private readonly DataTable _Rows;

        internal Recordset(DataTable rows)
        {
            _Rows = rows;
        }

        // Rows -1 gives every row; Fields is an array of field names.
        public object GetRows(int Rows, object Start, object Fields)
        {
            object[] aFields = (object[])Fields;
            int iRows = Rows < 0 ? _Rows.Rows.Count : Math.Min(Rows, _Rows.Rows.Count);
            object[,] aRet = new object[aFields.Length, iRows];
            for (int r = 0; r < iRows; r++)
                for (int f = 0; f < aFields.Length; f++)
                    aRet[f, r] = _Rows.Rows[r][Convert.ToString(aFields[f])];
            return aRet;
        }
    }
}
