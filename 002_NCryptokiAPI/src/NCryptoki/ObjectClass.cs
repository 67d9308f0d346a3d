/*
 * Holds the PKCS #11 numeric codes for object classes and certificate types as int constants, so
 * callers can put them into search templates, for example CKA_CLASS set to CKO_CERTIFICATE to find
 * certificates on a token.
 */
namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// PKCS #11 object classes (CK_OBJECT_CLASS).
    /// </summary>
    public class ObjectClass
    {
        public const int CKO_DATA = 0x00000000;
        public const int CKO_CERTIFICATE = 0x00000001;
        public const int CKO_PUBLIC_KEY = 0x00000002;
        public const int CKO_PRIVATE_KEY = 0x00000003;
        public const int CKO_SECRET_KEY = 0x00000004;
        public const int CKO_HW_FEATURE = 0x00000005;
        public const int CKO_DOMAIN_PARAMETERS = 0x00000006;
    }

    /// <summary>
    /// PKCS #11 certificate types (CK_CERTIFICATE_TYPE).
    /// </summary>
    public class CertificateType
    {
        public const int CKC_X_509 = 0x00000000;
        public const int CKC_X_509_ATTR_CERT = 0x00000001;
    }
}
