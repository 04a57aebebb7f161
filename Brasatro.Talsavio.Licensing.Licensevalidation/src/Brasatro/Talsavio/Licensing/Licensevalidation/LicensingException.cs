/*
 * An exception for licensing failures, built only from a message together with the exception that
 * caused it.
 */
using System;

namespace Brasatro.Talsavio.Licensing.Licensevalidation
{
    public class LicensingException : Exception
    {
        public LicensingException(string message, Exception innerException) : base(message, innerException) { }
    }
}
