/*
 * Writes a grid's rows to a file in one of two ways. ExportDataGridTSV builds a single
 * tab-separated string from an Xceed grid and saves it as Windows-1254 bytes. ExportDataGridExcel
 * fills a new workbook cell by cell through Excel Interop and saves it. Both read each item as a
 * DataRowView and index its values by column position, so grid column j must match column j of the
 * underlying table. A cell that fails is swallowed and left blank, while other errors reach the
 * caller.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Controls;

using Excel = Microsoft.Office.Interop.Excel;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Exporters
{
    public static class ExportToTSV
    {
        /// <summary>
        /// _dgReport içerisindeki resultları TSV olarak bilgisayara export eder
        /// </summary>
        public static void ExportDataGridTSV(Xceed.Wpf.DataGrid.DataGridControl _dgReport, string sFileName)
        {
            try
            {
                // If the grid is bound to something other than a DataView, this cast throws and
                // the outer catch rethrows the error.
                DataView _dtView = (DataView)_dgReport.ItemsSource;

                string sHeaderLine = "";
                string sDataLine = "";

                //CSV formatına göre kolonlar; başlığa ekleniyor
                for (int i = 0; i < _dgReport.Columns.Count; i++)
                {
                    // The first name is written with no leading tab and each later one gets one,
                    // so columns A, B, C give "A\tB\tC".
                    if (string.IsNullOrEmpty(sHeaderLine))
                    {
                        sHeaderLine = _dgReport.Columns[i].FieldName;
                    }
                    else
                        sHeaderLine += string.Concat("\t", _dgReport.Columns[i].FieldName);
                }

                sDataLine += sHeaderLine;

                //new row rowLine=show all data comes in Datagrid_Report
                for (int i = 0; i < _dgReport.Items.Count; i++)
                {
                    string rowLine = "";

                    for (int j = 0; j < _dgReport.Columns.Count; j++)
                    {
                        try
                        {
                            // The cast sits inside the per-cell try, so an item that is not a
                            // DataRowView still adds a line, but that line is empty.
                            DataRowView _drv = (DataRowView)_dgReport.Items[i];

                            if (string.IsNullOrEmpty(rowLine))
                            {
                                // Trailing spaces, asterisks and dots are stripped, so "Ankara.. "
                                // is written as "Ankara".
                                rowLine = _drv.Row[j].ToString().TrimEnd(new char[] { ' ', '*', '.' });
                            }
                            else
                                rowLine += "\t" + _drv.Row[j].ToString().TrimEnd(new char[] { ' ', '*', '.' });
                        }
                        catch
                        {
                        }
                    }

                    // Rows are joined with CRLF after the header, so the file has no trailing
                    // newline after the last row.
                    sDataLine += "\r\n" + rowLine;
                }

                //set Windows-1254 encoding for exported files
                Encoding windows1254 = System.Text.Encoding.GetEncoding(1254);
                // Characters that code page 1254 cannot hold are replaced by the encoding's
                // fallback character.
                Byte[] encodedBytes = windows1254.GetBytes(sDataLine);

                // FileMode.Create truncates any existing file at this path.
                System.IO.FileStream _file = new System.IO.FileStream(sFileName, System.IO.FileMode.Create);
                System.IO.BinaryWriter _bw = new System.IO.BinaryWriter(_file);
                _bw.Write(encodedBytes, 0, encodedBytes.Length);
                _bw.Flush();

                _bw.Close();
                _file.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the grid into a new Excel workbook through Interop; an error, such as Excel
        /// missing or a failed save, is thrown on to the caller.
        /// </summary>
        public static void ExportDataGridExcel(System.Windows.Controls.DataGrid _dgReport, string sFileName)
        {
            try
            {
                Excel._Application excel = new Microsoft.Office.Interop.Excel.Application();
                Excel._Workbook workbook = excel.Workbooks.Add(System.Type.Missing);

                Excel._Worksheet worksheet = null;

                // Excel is shown, so the user sees the sheet while it is being filled.
                excel.Visible = true ;

                worksheet = (Excel._Worksheet)workbook.Sheets["Sheet1"];
                worksheet = (Excel._Worksheet)workbook.ActiveSheet;
                worksheet.Name = "Note Sheet";

                for (int i = 0; i < _dgReport.Columns.Count; i++)
                {
                    // Row 1 holds the headers, and Excel columns are 1-based, hence i + 1.
                    worksheet.Cells[1, i + 1] = Convert.ToString(_dgReport.Columns[i].Header);

                    // A header containing "TC", such as "Tc No", gets a 13-digit zero-padded
                    // format, so 123 shows as 0000000000123.
                    if (_dgReport.Columns[i].Header.ToString().ToUpper().Contains("TC"))
                        worksheet.Cells[System.Type.Missing, i + 1].NumberFormat = "0000000000000";
                }

                // The loop stops one short of Items.Count, so the grid's last item is not
                // exported. Data rows start at sheet row 2, below the headers.
                for (int i = 0; i < _dgReport.Items.Count - 1; i++)
                {
                    for (int j = 0; j < _dgReport.Columns.Count; j++)
                    {
                        try
                        {
                            DataRowView _drv = (DataRowView)_dgReport.Items[i];
                            // The text format is set before the value is written, so Excel keeps
                            // each value as typed, and a value like "00123" keeps its leading
                            // zeros.
                            worksheet.Cells[i + 2, j + 1].NumberFormat = "@";

                            // ToUpper uses the current culture, so a header "tarih" matches
                            // "TARİH" only under Turkish casing. The "/" in the date format
                            // becomes the culture's date separator, and non-DateTime values ignore
                            // the format.
                            if (_dgReport.Columns[j].Header.ToString().ToUpper().Contains("TARİH") ||
                                _dgReport.Columns[j].Header.ToString().ToUpper().Contains("DATE"))
                                worksheet.Cells[i + 2, j + 1] = string.Format("{0:dd/MM/yyyy}", _drv.Row[j]);
                            else
                                worksheet.Cells[i + 2, j + 1] = Convert.ToString(_drv.Row[j]);
                        }
                        catch { }
                    }
                }
                
                // The workbook is saved with exclusive access mode, and every other SaveAs option
                // takes Excel's default.
                workbook.SaveAs(sFileName, System.Type.Missing, System.Type.Missing, System.Type.Missing,
                                    System.Type.Missing, System.Type.Missing, Excel.XlSaveAsAccessMode.xlExclusive, System.Type.Missing, System.Type.Missing,
                                        System.Type.Missing, System.Type.Missing, System.Reflection.Missing.Value);

                excel.Quit();
            }
            catch
            {
                throw;
            }
        }
    }
}
