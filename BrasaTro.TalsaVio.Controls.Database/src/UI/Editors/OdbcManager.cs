/*
 * Lets the user build an ODBC connection string through the driver manager's dialogs and returns
 * it as text. An environment handle and then a connection handle are allocated, and
 * SQLDriverConnect prompts with the given form as owner. The connection opened by the dialog is
 * closed at once, so only its completed string is kept. If any step fails, the buffer stays empty
 * and "" is returned.
 */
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
        public static extern short SQLAllocEnv(ref IntPtr env);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLAllocConnect(IntPtr env, ref IntPtr lHdbc);

        [DllImport("ODBC32.DLL", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLDriverConnect(IntPtr hDBC, IntPtr hWnd, string constr, short constrlen, StringBuilder buf, short buflen, ref short outlen, short prompt);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLFreeConnect(IntPtr lHdbc);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLFreeEnv(IntPtr env);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern short SQLDisconnect(IntPtr lHdbc);

        public static string GetODBCConnectionString(Form ownerForm)
        {
            // Capacity matches the 1024 passed as buflen below.
            StringBuilder outConnectionString = new StringBuilder(1024);
            String inConnectionString = "";

            short outlen = 0;
            IntPtr env = IntPtr.Zero, hdbc = IntPtr.Zero;
            if (SQLAllocEnv(ref env) == 0)
            {
                if (SQLAllocConnect(env, ref hdbc) == 0)
                {
                    // Prompt value 2 is SQL_DRIVER_PROMPT, so the dialog always appears. A zero
                    // return means a live connection that must be disconnected.
                    if (SQLDriverConnect(hdbc, ownerForm.Handle, inConnectionString, (short)inConnectionString.Length, outConnectionString, 1024, ref outlen, 2) == 0)
                        SQLDisconnect(hdbc);
                    // Frees the connection before the environment it was allocated from.
                    SQLFreeConnect(hdbc);
                }
                SQLFreeEnv(env);
            }
            return outConnectionString.ToString();
        }
    }
}
