using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;

namespace Jaldelio.NDigitSign
{
    /// <summary>
    /// A PKCS#7 (CMS) SignedData made by <see cref="DigitalSigner"/>.
    /// </summary>
    public class DigitalSignature
    {
        private CmsSignedData signedData;

        public DigitalSignature( CmsSignedData signedData )
        {
            this.signedData = signedData;
        }

        /// <summary>
        /// The DER encoding of the signature.
        /// </summary>
        public byte[] ToByteArray()
        {
            return signedData.GetEncoded( Asn1Encodable.Der );
        }
    }
}
