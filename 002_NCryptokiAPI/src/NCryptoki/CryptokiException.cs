using System;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// PKCS #11 return codes used by the library.
    /// </summary>
    public enum Err
    {
        Ok = 0x00000000,
        GeneralError = 0x00000005,
        TokenNotPresent = 0x000000E0
    }

    /// <summary>
    /// Thrown when a PKCS #11 call returns an error code.
    /// </summary>
    public class CryptokiException : Exception
    {
        private int _errorCode;

        public CryptokiException(int errorCode)
            : base(string.Format("PKCS#11 error 0x{0:X8}", errorCode))
        {
            _errorCode = errorCode;
        }

        public CryptokiException(long errorCode)
            : this((int)errorCode)
        {
        }

        /// <summary>
        /// Gets the PKCS #11 return code (CK_RV).
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
