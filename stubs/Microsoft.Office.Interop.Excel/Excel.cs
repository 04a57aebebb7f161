// Stand-in for the Excel interop types called here; with no Excel installed, making an Application fails as COM does (class not registered).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        Workbooks Workbooks { get; }
        bool Visible { get; set; }
        void Quit();
    }

    public class Application : _Application
    {
        public Application()
        {
            throw new COMException("Microsoft Excel is not installed on this machine.", unchecked((int)0x80040154));
        }

        /// <summary>
        /// Workbooks gives null here, unlike Excel, which gives the collection of open workbooks.
        /// </summary>
        public Workbooks Workbooks { get { return null; } }
        public bool Visible { get; set; }
        public void Quit() { }
    }

    public interface Workbooks
    {
        _Workbook Add(object Template);
    }

    public interface _Workbook
    {
        Sheets Sheets { get; }
        object ActiveSheet { get; }
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru,
            object TextCodepage, object TextVisualLayout, object Local);
    }

    public interface Sheets
    {
        object this[object Index] { get; }
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        Range Cells { get; }
    }

    public interface Range
    {
        dynamic this[object RowIndex, object ColumnIndex] { get; set; }
        object NumberFormat { get; set; }
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3
    }
}
