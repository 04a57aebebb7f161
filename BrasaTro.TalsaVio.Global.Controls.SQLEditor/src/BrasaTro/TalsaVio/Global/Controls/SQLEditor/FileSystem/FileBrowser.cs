/*
 * Wraps Windows Forms file dialogs for loading and saving SQL text and for choosing export
 * targets, and keeps each chosen path in a static property. The open and save methods read or
 * write the file themselves. The two results methods only pick a path and return it to a caller
 * that does the writing. These methods never reset the static properties, so a cancelled results
 * dialog returns the path chosen last time, or null on first use.
 */
using System.IO;
using System.Windows.Forms;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.FileSystem
{
    public static class FileBrowser
    {
        public static string OpenFileName { get; set; }
        public static string SaveSQLFileName { get; set; }
        public static string SaveResultsFileName { get; set; }
        public static string SaveResultsXLFileName { get; set; }
        
        #region OPEN SQL FILE
        public static string OpenFile()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.AddExtension = true;
            dlg.DefaultExt = ".sql";
            dlg.Filter = "SQL Files|*.sql|But Sql Files|*.butsql|Tüm dosyalar (*.*)|*.*";
            dlg.FilterIndex = 0;
            dlg.Multiselect = false;
            dlg.Title = "Sql Dosyası Aç";

            string sSqlCommand = string.Empty;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The path is recorded only when the user confirms the dialog.
                OpenFileName = dlg.FileName;

                // StreamReader detects a byte-order mark and otherwise reads the file as UTF-8.
                using (StreamReader _sr = new StreamReader(dlg.FileName))
                {
                    sSqlCommand = _sr.ReadToEnd();
                }
            }
            else
                return string.Empty;
            
            return sSqlCommand;
        }

        #endregion

        #region SAVE SQL FILE
        public static void SaveSQLFile(string sSqlCommand)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = true;
            dlg.OverwritePrompt = true;
            dlg.DefaultExt = ".sql";
            dlg.Filter = "SQL Files|*.sql|But Sql Files|*.butsql|Tüm dosyalar (*.*)|*.*";
            dlg.FilterIndex = 0;
            dlg.Title = "SQL Alanını kaydet";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SaveSQLFileName = dlg.FileName;

                // Passing append false overwrites the whole file, and the text is written as UTF-8
                // without a byte-order mark.
                using (StreamWriter sw = new StreamWriter(dlg.FileName, false))
                {
                    sw.Write(sSqlCommand);
                }
            }
        }

        public static void SaveSQLFile(string sSqlCommand, string sFileName)
        {
            // The name is stored before writing, so it is updated even if the write then throws.
            SaveSQLFileName = sFileName;

            using (StreamWriter sw = new StreamWriter(sFileName, false))
            {
                sw.Write(sSqlCommand);
            }
        }
        #endregion

        #region SAVE RESULTS

        public static string SaveResultsFile()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = true;
            dlg.OverwritePrompt = true;
            dlg.DefaultExt = ".tsv";
            // Choosing CSV changes only the file extension. The content format is decided by
            // whoever writes to the returned path.
            dlg.Filter = "TSV Files|*.tsv|CSV Files|*.csv";
            dlg.FilterIndex = 0;
            dlg.Title = "Sonuçları Dosyaya Kaydet";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SaveResultsFileName = dlg.FileName;
            }

            // On cancel, this returns whatever path the property already held.
            return SaveResultsFileName;
        }

        public static string SaveResultsToExcel()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = true;
            dlg.OverwritePrompt = true;
            dlg.DefaultExt = ".xlsx";
            dlg.Filter = "Excel 2007 (xlsx) files|*.xlsx|Tüm dosyalar (*.*)|*.*";
            dlg.FilterIndex = 0;
            dlg.Title = "Sonuçları Excel (2007+) olarak kaydet";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // On cancel, the earlier Excel path stays and is returned below.
                SaveResultsXLFileName = dlg.FileName;
            }

            return SaveResultsXLFileName;
        }
        #endregion
    }
}
