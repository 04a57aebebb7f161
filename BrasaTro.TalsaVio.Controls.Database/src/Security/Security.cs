/*
 * Converts between plain strings and read-only SecureString values for password handling.
 */
namespace BrasaTro.TalsaVio.Controls.Database.Security
{
  using System;
  using System.Security;
  using System.Runtime.InteropServices;

  public static class Security
  {
    public static unsafe SecureString ConvertToSecureString(this string password)
    {
      if (password == null)
        throw new ArgumentNullException("password");
      // Pinning the string lets SecureString copy its characters directly from the pointer;
      // MakeReadOnly then blocks later edits.
      fixed (char* charPtr = password)
      {
        SecureString secureString = new SecureString(charPtr, password.Length);
        secureString.MakeReadOnly();
        return secureString;
      }
    }

    /// <summary>
    /// The password a connection string carries, as the SecureString the settings keep.
    /// </summary>
    public static SecureString DecryptString(string password)
    {
      // Performs no transformation beyond the conversion: the result holds the input's characters,
      // and null throws ArgumentNullException.
      return ConvertToSecureString(password);
    }

    public static string ConvertToUnsecureString(this SecureString securePassword)
    {
      if (securePassword == null)
        throw new ArgumentNullException("securePassword");
      IntPtr unmanagedString = IntPtr.Zero;
      try
      {
        unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
        return Marshal.PtrToStringUni(unmanagedString);
      }
      finally
      {
        // Runs even if the conversion throws; the unmanaged copy is zeroed before it is freed,
        // while the returned managed string stays in memory.
        Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
      }
    }
  }
}
