/*
 * Small file helpers: copying a file into the folder named by the TEMP environment variable, and
 * deleting a file if it exists.
 */
using System;
using System.Data.SqlClient;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions
{
    internal static class FileFunctions
    {
        /// <summary>
        /// The returned path is TEMP plus the source's file name, e.g. C:\a\b.dwg gives TEMP\b.dwg;
        /// the source folder is dropped, so same-named files from different folders share one
        /// target.
        /// </summary>
        internal static string  CopyToTempFolder(string sFileName)
        {
            System.IO.FileInfo fiFile = new System.IO.FileInfo(sFileName);

            string sTargetFileName = System.Environment.GetEnvironmentVariable("TEMP") + @"\" + fiFile.Name;

            // An existing target (an earlier copy, or a file of the same name) is overwritten.
            System.IO.File.Copy(sFileName, System.Environment.GetEnvironmentVariable("TEMP") +  @"\" + fiFile.Name, true);

            return sTargetFileName;
        }

        internal static void DeleteFile(string sFileName)
        {
            // A missing file is ignored.
            if (System.IO.File.Exists(sFileName))
            {
                System.IO.File.Delete(sFileName);
            }
        }
    }
}
