using System.IO;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Security
{
    public static class FileSecurity
    {
        /// <summary>
        /// True when the user may write the file: it is not read-only and opens for writing, or it
        /// does not exist yet in an existing folder.
        /// </summary>
        public static bool UserHasAccess(string sFileName)
        {
            try
            {
                FileInfo fi = new FileInfo(sFileName);
                if (!fi.Exists)
                    return fi.Directory.Exists;
                if (fi.IsReadOnly)
                    return false;
                using (fi.Open(FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) { }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
