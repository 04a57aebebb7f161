using System;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors
{
    internal static class OdbcManager
    {
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLAllocEnv(ref int env);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLAllocConnect(int env, ref int lHdbc);

        [DllImport("ODBC32.DLL", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLDriverConnect(int hDBC, int hWnd, string constr, short constrlen, StringBuilder buf, short buflen, ref short outlen, short prompt);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLFreeConnect(int lHdbc);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLFreeEnv(int env);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLDisconnect(int lHdbc);

        public static string GetODBCConnectionString(Form ownerForm)
        {
            // Holds the completed connection text, at most 1024 characters. It stays empty if
            // allocation fails or the user cancels, so callers receive an empty string.
            StringBuilder str = new StringBuilder(1024);
            String str1 = "";

            short outlen = 0;
            int env = 0, hdbc = 0;
            if (SQLAllocEnv(ref env) == 0)
            {
                if (SQLAllocConnect(env, ref hdbc) == 0)
                {
                    // The empty input string makes the ODBC dialog open with nothing preset.
                    // Prompt value 2 is the standard ODBC "always prompt" mode, so the dialog is
                    // shown over the owner window. A return of 0 (success) means a live connection
                    // was opened only to build the text, so it is closed here.
                    if (SQLDriverConnect(hdbc, (ownerForm.Handle).ToInt32(), str1, (short)str1.Length, str, 1024, ref outlen, 2) == 0)
                        SQLDisconnect(hdbc);
                    // Handles are freed in reverse order of allocation, connection before
                    // environment.
                    SQLFreeConnect(hdbc);
                }
                SQLFreeEnv(env);
            }
            return str.ToString();
        }
    }
}
