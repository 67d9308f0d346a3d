/*
 * Exception that keeps an int error code and shows it as eight hex digits, so code 31 gives
 * "Digital signature error 0x0000001F".
 */
using System;

namespace Jaldelio.NDigitSign
{
    public class DigitalSignatureException : Exception
    {
        private int code;

        public DigitalSignatureException( int code )
            : base( string.Format( "Digital signature error 0x{0:X8}", code ) )
        {
            this.code = code;
        }

        public int Code
        {
            get { return code; }
        }
    }
}
