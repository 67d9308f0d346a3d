using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// Represents a key object: the base of secret, public and private keys.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("615F6AC2-A41F-4496-BFDA-56B2963A4262")]
    public class Key : Storage, IKey
    {
        /// <summary>
        /// These are the PKCS#11 key type codes that CKA_KEY_TYPE holds. KeyTypeName passes this
        /// class and the "CKK_" prefix to ConstantName, so a new key type needs a constant here
        /// with that prefix.
        /// </summary>
        public const int CKK_RSA = 0x00000000;
        public const int CKK_DSA = 0x00000001;
        public const int CKK_DH = 0x00000002;
        public const int CKK_EC = 0x00000003;
        public const int CKK_X9_42_DH = 0x00000004;
        public const int CKK_KEA = 0x00000005;
        public const int CKK_GENERIC_SECRET = 0x00000010;
        public const int CKK_RC2 = 0x00000011;
        public const int CKK_RC4 = 0x00000012;
        public const int CKK_DES = 0x00000013;
        public const int CKK_DES2 = 0x00000014;
        public const int CKK_DES3 = 0x00000015;
        public const int CKK_CAST = 0x00000016;
        public const int CKK_CAST3 = 0x00000017;
        public const int CKK_CAST5 = 0x00000018;
        public const int CKK_RC5 = 0x00000019;
        public const int CKK_IDEA = 0x0000001A;
        public const int CKK_SKIPJACK = 0x0000001B;
        public const int CKK_BATON = 0x0000001C;
        public const int CKK_JUNIPER = 0x0000001D;
        public const int CKK_CDMF = 0x0000001E;
        public const int CKK_AES = 0x0000001F;
        public const int CKK_BLOWFISH = 0x00000020;
        public const int CKK_TWOFISH = 0x00000021;
        public const int CKK_SECURID = 0x00000022;
        public const int CKK_HOTP = 0x00000023;
        public const int CKK_ACTI = 0x00000024;
        public const int CKK_CAMELLIA = 0x00000025;
        public const int CKK_ARIA = 0x00000026;
        public const int CKK_MD5_HMAC = 0x00000027;
        public const int CKK_SHA_1_HMAC = 0x00000028;
        public const int CKK_RIPEMD128_HMAC = 0x00000029;
        public const int CKK_RIPEMD160_HMAC = 0x0000002A;
        public const int CKK_SHA256_HMAC = 0x0000002B;
        public const int CKK_SHA384_HMAC = 0x0000002C;
        public const int CKK_SHA512_HMAC = 0x0000002D;
        public const int CKK_SHA224_HMAC = 0x0000002E;
        public const int CKK_SEED = 0x0000002F;
        public const int CKK_GOSTR3410 = 0x00000030;
        public const int CKK_GOSTR3411 = 0x00000031;
        public const int CKK_GOST28147 = 0x00000032;

        /// <summary>
        /// Key does not set Class. Each subclass constructor assigns it after the Key and Storage
        /// constructors have returned.
        /// </summary>
        internal Key(int session, int handle, INCryptokiMngd cryptoki) : base(session, handle, cryptoki)
        {
        }

        /// <summary>
        /// Gets the value of the CKA_KEY_TYPE attribute.
        /// </summary>
        public int KeyType
        {
            // The unboxing cast to int holds because ObjectAttribute decodes CKA_KEY_TYPE through
            // its integer branch, which yields a boxed int, or 0 when no bytes are stored.
            get { return (int)Attributes[ObjectAttribute.CKA_KEY_TYPE].AttributeValue; }
        }

        /// <summary>
        /// Gets the name of the key type.
        /// </summary>
        public string KeyTypeName
        {
            get { return ConstantName(typeof(Key), "CKK_", KeyType); }
        }

        /// <summary>
        /// Gets the value of the CKA_ID attribute.
        /// </summary>
        public byte[] ID
        {
            // CKA_ID falls into the default branch of ObjectAttribute.AttributeValue. This is
            // therefore the stored array itself, or null when no value is held, and writing into
            // it changes the attribute.
            get { return (byte[])Attributes[ObjectAttribute.CKA_ID].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_START_DATE attribute.
        /// </summary>
        public string StartDate
        {
            // Both dates come back as text decoded with Encoding.Default and are not parsed. When
            // no value is stored, the result is an empty string.
            get { return (string)Attributes[ObjectAttribute.CKA_START_DATE].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_END_DATE attribute.
        /// </summary>
        public string EndDate
        {
            get { return (string)Attributes[ObjectAttribute.CKA_END_DATE].AttributeValue; }
        }

        /// <summary>
        /// Gets the Derive attribute.
        /// </summary>
        public bool Derive
        {
            // Boolean attributes test only the first stored byte: no value reads as false and any
            // nonzero byte as true. The same holds for every bool property below.
            get { return (bool)Attributes[ObjectAttribute.CKA_DERIVE].AttributeValue; }
        }

        /// <summary>
        /// Gets the Local attribute: true when the key was generated on the token.
        /// </summary>
        public bool Local
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_LOCAL].AttributeValue; }
        }

        /// <summary>
        /// Gets the mechanism that generated the key (CKA_KEY_GEN_MECHANISM).
        /// </summary>
        public int KeyGenMechanismType
        {
            // This is decoded as a little-endian int from the first four stored bytes; no value
            // gives 0.
            get { return (int)Attributes[ObjectAttribute.CKA_KEY_GEN_MECHANISM].AttributeValue; }
        }

        /// <summary>
        /// Gets the name of the mechanism that generated the key.
        /// </summary>
        public string KeyGenMechanismTypeName
        {
            // A new Mechanism is built on every read, so the name lookup runs again each time.
            get { return new Mechanism(KeyGenMechanismType).MechanismName; }
        }
    }   // end of Key class

    /// <summary>
    /// Represents a secret key object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("33509F04-B327-40d8-80DF-151930C33770")]
    public class SecretKey : Key, ISecretKey
    {
        internal SecretKey(int session, int handle, INCryptokiMngd cryptoki) : base(session, handle, cryptoki)
        {
            Class = ObjectClass.CKO_SECRET_KEY;
        }

        /// <summary>
        /// Gets the Encrypt attribute.
        /// </summary>
        public bool Encrypt
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_ENCRYPT].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_VALUE attribute.
        /// </summary>
        public byte[] KeyValue
        {
            // Like every byte[] property of these key classes, this hands back the attribute's own
            // array. Callers that must not alter the attribute should copy it.
            get { return (byte[])Attributes[ObjectAttribute.CKA_VALUE].AttributeValue; }
        }
    }   // end of SecretKey class


    /// <summary>
    /// Represents a private key object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("4F5F70E7-C8F8-43c5-B404-E2454A96F68F")]
    public class PrivateKey : Key, IPrivateKey
    {
        internal PrivateKey(int session, int handle, INCryptokiMngd cryptoki)
            : base(session, handle, cryptoki)
        {
            // RSAPrivateKey sets no class of its own, so it keeps CKO_PRIVATE_KEY from here.
            Class = ObjectClass.CKO_PRIVATE_KEY;
        }

        /// <summary>
        /// Gets the value of the CKA_SUBJECT attribute.
        /// </summary>
        public byte[] Subject
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_SUBJECT].AttributeValue; }
        }

        /// <summary>
        /// Gets the Sensitive attribute.
        /// </summary>
        public bool Sensitive
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_SENSITIVE].AttributeValue; }
        }

        /// <summary>
        /// Gets the Decrypt attribute.
        /// </summary>
        public bool Decrypt
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_DECRYPT].AttributeValue; }
        }

        /// <summary>
        /// Gets the Sign attribute.
        /// </summary>
        public bool Sign
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_SIGN].AttributeValue; }
        }

        /// <summary>
        /// Gets the SignRecover attribute.
        /// </summary>
        public bool SignRecover
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_SIGN_RECOVER].AttributeValue; }
        }

        /// <summary>
        /// Gets the Unwrap attribute.
        /// </summary>
        public bool Unwrap
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_UNWRAP].AttributeValue; }
        }

        /// <summary>
        /// Gets the Extractable attribute.
        /// </summary>
        public bool Extractable
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_EXTRACTABLE].AttributeValue; }
        }

        /// <summary>
        /// Gets the AlwaysSensitive attribute.
        /// </summary>
        public bool AlwaysSensitive
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_ALWAYS_SENSITIVE].AttributeValue; }
        }

        /// <summary>
        /// Gets the NeverExtractable attribute.
        /// </summary>
        public bool NeverExtractable
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_NEVER_EXTRACTABLE].AttributeValue; }
        }
    }   // end of PrivateKey class

    /// <summary>
    /// Represents a public key object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("BF7B60FE-8DF4-4039-80A1-23454A942C67")]
    public class PublicKey : Key, IPublicKey
    {
        internal PublicKey(int session, int handle, INCryptokiMngd cryptoki)
            : base(session, handle, cryptoki)
        {
            // RSAPublicKey sets no class of its own, so it keeps CKO_PUBLIC_KEY from here.
            Class = ObjectClass.CKO_PUBLIC_KEY;
        }

        /// <summary>
        /// Gets the value of the CKA_SUBJECT attribute.
        /// </summary>
        public byte[] Subject
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_SUBJECT].AttributeValue; }
        }
        /// <summary>
        /// Gets the Encrypt attribute.
        /// </summary>
        public bool Encrypt
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_ENCRYPT].AttributeValue; }
        }

        /// <summary>
        /// Gets the Verify attribute.
        /// </summary>
        public bool Verify
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_VERIFY].AttributeValue; }
        }

        /// <summary>
        /// Gets the VerifyRecover attribute.
        /// </summary>
        public bool VerifyRecover
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_VERIFY_RECOVER].AttributeValue; }
        }

        /// <summary>
        /// Gets the Wrap attribute.
        /// </summary>
        public bool Wrap
        {
            get { return (bool)Attributes[ObjectAttribute.CKA_WRAP].AttributeValue; }
        }
    }   // end of PublicKey class

    /// <summary>
    /// Represents an RSA private key object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("FA4590F4-F0AC-44e3-A487-34A429564827")]
    public class RSAPrivateKey : PrivateKey, IRSAPrivateKey
    {
        internal RSAPrivateKey(int session, int handle, INCryptokiMngd cryptoki)
            : base(session, handle, cryptoki)
        {
        }

        /// <summary>
        /// Gets the modulus value of the key.
        /// </summary>
        public byte[] Modulus
        {
            // Modulus and the other RSA components below are returned as the stored bytes, with no
            // conversion to a number. Null means no value is held.
            get { return (byte[])Attributes[ObjectAttribute.CKA_MODULUS].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_PUBLIC_EXPONENT.
        /// </summary>
        public byte[] PublicExponent
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_PUBLIC_EXPONENT].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_PRIVATE_EXPONENT.
        /// </summary>
        public byte[] PrivateExponent
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_PRIVATE_EXPONENT].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_PRIME_1.
        /// </summary>
        public byte[] Prime1
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_PRIME_1].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_PRIME_2.
        /// </summary>
        public byte[] Prime2
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_PRIME_2].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_EXPONENT_1.
        /// </summary>
        public byte[] Exponent1
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_EXPONENT_1].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_EXPONENT_2.
        /// </summary>
        public byte[] Exponent2
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_EXPONENT_2].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_COEFFICIENT.
        /// </summary>
        public byte[] Coefficient
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_COEFFICIENT].AttributeValue; }
        }
    }

    /// <summary>
    /// Represents an RSA public key object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("3FCABE49-1999-46b6-9E2C-0E71C2B95CDA")]
    public class RSAPublicKey : PublicKey, IRSAPublicKey
    {
        internal RSAPublicKey(int session, int handle, INCryptokiMngd cryptoki)
            : base(session, handle, cryptoki)
        {
        }

        /// <summary>
        /// Gets the modulus value of the key.
        /// </summary>
        public byte[] Modulus
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_MODULUS].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_PUBLIC_EXPONENT.
        /// </summary>
        public byte[] PublicExponent
        {
            get { return (byte[])Attributes[ObjectAttribute.CKA_PUBLIC_EXPONENT].AttributeValue; }
        }

        /// <summary>
        /// Gets the value of the CKA_MODULUS_BITS.
        /// </summary>
        public int ModulusBit
        {
            // The int branch reads exactly four bytes. If fewer are stored, the read throws
            // IndexOutOfRangeException.
            get { return (int)Attributes[ObjectAttribute.CKA_MODULUS_BITS].AttributeValue; }
        }
    }   // end of RSAPublicKey class
} // End of the namespace Jaldelio.NCryptoki
