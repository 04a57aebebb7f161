using System;
using System.Data;
using System.Text;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Exporters
{
    public static class ExportToCSV
    {
        /// <summary>
        /// Writes the grid's field names and rows as comma-separated values, Windows-1254 encoded like the TSV
        /// export; a value holding a comma, quote or line break is quoted, its quotes doubled.
        /// </summary>
        public static void ExportDataGridCSV(Xceed.Wpf.DataGrid.DataGridControl _dgReport, string sFileName)
        {
            StringBuilder sbData = new StringBuilder();

            for (int i = 0; i < _dgReport.Columns.Count; i++)
                sbData.Append(i == 0 ? "" : ",").Append(CsvValue(Convert.ToString(_dgReport.Columns[i].FieldName)));

            for (int i = 0; i < _dgReport.Items.Count; i++)
            {
                DataRowView _drv = _dgReport.Items[i] as DataRowView;
                if (_drv == null)
                    continue;

                sbData.Append("\r\n");
                for (int j = 0; j < _dgReport.Columns.Count; j++)
                    sbData.Append(j == 0 ? "" : ",").Append(CsvValue(Convert.ToString(_drv.Row[j])));
            }

            System.IO.File.WriteAllBytes(sFileName, Encoding.GetEncoding(1254).GetBytes(sbData.ToString()));
        }

        private static string CsvValue(string sValue)
        {
            if (sValue.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
                return sValue;

            return "\"" + sValue.Replace("\"", "\"\"") + "\"";
        }
    }
}
