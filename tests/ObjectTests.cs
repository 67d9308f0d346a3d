/*
 * Tests object management and cryptographic operations on the shared token. xunit creates a new
 * instance for each test, so each test gets its own session from the fixture, and Dispose closes
 * it afterwards. Template turns alternating type and value arguments into the attribute collection
 * the wrapper passes as a template. AesKey, RsaKeyPair and DhKeyPair build session keys that
 * several tests reuse. Every operation is started with its Init call before its single-part or
 * multi-part calls. Results come back either as return codes or as CryptokiExceptions, so the
 * tests assert whichever form each call uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Jaldelio.NCryptoki;
using Xunit;

namespace Security.Tests
{
    // Jobs 6-12: objects, keys, sign/verify, encrypt/decrypt, digest, random, dual-function and state calls.
    [Collection("token")]
    public class ObjectTests : IDisposable
    {
        /// <summary>
        /// Return codes the module gives for refused or failing operations.
        /// </summary>
        const int CKR_FUNCTION_NOT_PARALLEL = 0x51;
        const int CKR_FUNCTION_NOT_SUPPORTED = 0x54;
        const int CKR_KEY_FUNCTION_NOT_PERMITTED = 0x68;
        const int CKR_OBJECT_HANDLE_INVALID = 0x82;
        const int CKR_SIGNATURE_INVALID = 0xC0;

        // Oakley group 2 (RFC 2409), a 1024-bit MODP group.
        static readonly byte[] DhPrime = Hex(
            "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
            "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
            "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF");
        // DER of the OID of the P-256 curve.
        static readonly byte[] P256 = Hex("06082A8648CE3D030107");

        readonly TokenFixture m_fixture;
        readonly Session m_session;

        public ObjectTests(TokenFixture fixture)
        {
            m_fixture = fixture;
            // The session is used by every helper and test method of this instance.
            m_session = fixture.UserSession();
        }

        public void Dispose()
        {
            // Objects created with CKA_TOKEN false are session objects under PKCS#11 and go away
            // when this session closes. Token objects have to be destroyed explicitly.
            m_session.Close();
        }

        static byte[] Hex(string hex)
        {
            // Every two characters are parsed as one base-16 byte, so "0A1B" gives { 0x0A, 0x1B }.
            // Because of the integer division, an odd trailing character is dropped.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        static CryptokiCollection Template(params object[] typesAndValues)
        {
            CryptokiCollection template = new CryptokiCollection();
            // Arguments come in pairs: even positions must be boxed ints, since they are cast to
            // the attribute type. An odd argument count fails on i + 1. For example,
            // Template(CKA_TOKEN, false) yields a single attribute.
            for (int i = 0; i < typesAndValues.Length; i += 2)
            {
                template.Add(new ObjectAttribute((int)typesAndValues[i], typesAndValues[i + 1]));
            }
            return template;
        }

        SecretKey AesKey()
        {
            // The key is a 16-byte AES session key. It is neither sensitive nor restricted from
            // extraction, so tests can read KeyValue and use it for encryption, decryption,
            // wrapping and unwrapping.
            return (SecretKey)m_session.GenerateKey(Mechanism.AES_KEY_GEN, Template(
                ObjectAttribute.CKA_CLASS, ObjectClass.CKO_SECRET_KEY, ObjectAttribute.CKA_KEY_TYPE, Key.CKK_AES,
                ObjectAttribute.CKA_VALUE_LEN, 16, ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_SENSITIVE, false,
                ObjectAttribute.CKA_EXTRACTABLE, true, ObjectAttribute.CKA_ENCRYPT, true, ObjectAttribute.CKA_DECRYPT, true,
                ObjectAttribute.CKA_WRAP, true, ObjectAttribute.CKA_UNWRAP, true));
        }

        Key[] RsaKeyPair()
        {
            // The public template sets a 1024-bit modulus and exponent bytes { 1, 0, 1 }, which is
            // 0x010001 or 65537. Index 0 of the result is the public key and index 1 the private
            // key.
            return m_session.GenerateKeyPair(Mechanism.RSA_PKCS_KEY_PAIR_GEN,
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_MODULUS_BITS, 1024,
                    ObjectAttribute.CKA_PUBLIC_EXPONENT, new byte[] { 1, 0, 1 },
                    ObjectAttribute.CKA_VERIFY, true, ObjectAttribute.CKA_ENCRYPT, true),
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_SIGN, true, ObjectAttribute.CKA_DECRYPT, true));
        }

        Key[] DhKeyPair()
        {
            // Both pairs made here use the same prime and base 2. That shared group is what lets
            // two pairs derive a common secret.
            return m_session.GenerateKeyPair(Mechanism.DH_PKCS_KEY_PAIR_GEN,
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_PRIME, DhPrime, ObjectAttribute.CKA_BASE, new byte[] { 2 }),
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_DERIVE, true));
        }

        [Fact]
        public void DataObjectsAreCreatedFoundChangedCopiedAndDestroyed()
        {
            // Create returns the object already typed by its class, here Data. Because of
            // CKA_TOKEN true, it outlives the session.
            Data data = (Data)m_session.Objects.Create(Template(ObjectAttribute.CKA_CLASS, ObjectClass.CKO_DATA,
                ObjectAttribute.CKA_TOKEN, true, ObjectAttribute.CKA_PRIVATE, true,
                ObjectAttribute.CKA_LABEL, "data-6", ObjectAttribute.CKA_VALUE, new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, data.DataValue);
            Assert.Equal("data-6", data.Label);
            Assert.True(data.Token && data.Private && data.Modifiable);
            Assert.Equal(ObjectClass.CKO_DATA, data.Class);
            Assert.Equal("DATA", data.ClassName);
            Assert.Equal(-1, data.Size);   // SoftHSM answers CK_UNAVAILABLE_INFORMATION

            CryptokiCollection byLabel = Template(ObjectAttribute.CKA_LABEL, "data-6");
            // Find with only a template returns a single object, or null when nothing matches.
            // With a count it returns a list of up to that many objects.
            Assert.Equal(data.Handle, m_session.Objects.Find(byLabel).Handle);
            Assert.IsType<Data>(m_session.Objects.Find(byLabel, 5)[0]);

            // Assigning through the Attributes indexer writes the new label to the token. The old
            // label then finds nothing.
            data.Attributes[ObjectAttribute.CKA_LABEL] = new ObjectAttribute(ObjectAttribute.CKA_LABEL, "data-6b");
            Assert.Equal("data-6b", data.Attributes[ObjectAttribute.CKA_LABEL].AttributeValue);
            Assert.Null(m_session.Objects.Find(byLabel));

            // The copy takes the label from the template and keeps every other attribute, so both
            // objects match on class and value below.
            Data copy = (Data)data.Copy(Template(ObjectAttribute.CKA_LABEL, "data-6c"));
            Assert.NotEqual(data.Handle, copy.Handle);
            Assert.Equal("data-6c", copy.Label);
            Assert.Equal(data.DataValue, copy.DataValue);
            Assert.Equal(2, m_session.Objects.Find(Template(ObjectAttribute.CKA_CLASS, ObjectClass.CKO_DATA, ObjectAttribute.CKA_VALUE, new byte[] { 1, 2, 3 }), 10).Count);

            Assert.Equal(0, m_session.Objects.Destroy(copy));
            Assert.Null(m_session.Objects.Find(Template(ObjectAttribute.CKA_LABEL, "data-6c")));
            // After Destroy, reading Label goes back to the token and fails with
            // CKR_OBJECT_HANDLE_INVALID.
            Assert.Equal(CKR_OBJECT_HANDLE_INVALID, Assert.Throws<CryptokiException>(() => copy.Label).ErrorCode);
            // This object is a token object, so it has to be destroyed here or it would remain on
            // the token after the session closes.
            Assert.Equal(0, m_session.Objects.Destroy(data));
        }

        [Fact]
        public void CertificateObjectsComeBackAsX509Certificates()
        {
            byte[] der = File.ReadAllBytes(m_fixture.CertificatePath);
            CryptokiObject created = m_session.Objects.Create(Template(ObjectAttribute.CKA_CLASS, ObjectClass.CKO_CERTIFICATE,
                ObjectAttribute.CKA_CERTIFICATE_TYPE, CertificateType.CKC_X_509, ObjectAttribute.CKA_TOKEN, false,
                ObjectAttribute.CKA_SUBJECT, new byte[] { 0x30, 0 }, ObjectAttribute.CKA_ID, new byte[] { 6 },
                ObjectAttribute.CKA_VALUE, der));
            // Create picks X509Certificate because the template gives the certificate class
            // together with the X.509 certificate type.
            X509Certificate cert = Assert.IsType<X509Certificate>(created);
            Assert.Equal(CertificateType.CKC_X_509, cert.CertificateType);
            Assert.Equal(der, cert.CertificateValue);
            Assert.Equal(new byte[] { 6 }, cert.ID);
            Assert.Equal("CERTIFICATE", cert.ClassName);
        }

        [Fact]
        public void SecretKeysAndDomainParametersAreGenerated()
        {
            SecretKey aes = AesKey();
            Assert.Equal(Key.CKK_AES, aes.KeyType);
            Assert.Equal("AES", aes.KeyTypeName);
            Assert.Equal(ObjectClass.CKO_SECRET_KEY, aes.Class);
            // Local is set because the key was generated on the token. Derive is false because the
            // template did not request it.
            Assert.True(aes.Local && aes.Encrypt && !aes.Derive);
            Assert.Equal("AES_KEY_GEN", aes.KeyGenMechanismTypeName);
            Assert.Equal(16, aes.KeyValue.Length);
            // Only CKA_TOKEN is given, and the mechanism itself yields the DES3 key type.
            Key des3 = (Key)m_session.GenerateKey(Mechanism.DES3_KEY_GEN, Template(ObjectAttribute.CKA_TOKEN, false));
            Assert.Equal("DES3", des3.KeyTypeName);
            Assert.Equal("DES3_KEY_GEN", des3.KeyGenMechanismTypeName);

            // GenerateKey returns DomainParameters for this mechanism. A 1024-bit prime gives a
            // 128-byte Prime, since 1024 / 8 = 128.
            DomainParameters dsa = (DomainParameters)m_session.GenerateKey(Mechanism.DSA_PARAMETER_GEN,
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_PRIME_BITS, 1024));
            Assert.Equal(ObjectClass.CKO_DOMAIN_PARAMETERS, dsa.Class);
            Assert.Equal(Key.CKK_DSA, dsa.KeyType);
            Assert.Equal(1024, dsa.PrimeBits);
            Assert.Equal(128, dsa.Prime.Length);
            Assert.True(dsa.Local);
            Assert.NotEmpty(dsa.Base);

            DSAPublicKey dsaPublic = (DSAPublicKey)m_session.GenerateKeyPair(Mechanism.DSA_KEY_PAIR_GEN,
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_PRIME, dsa.Prime,
                    ObjectAttribute.CKA_SUBPRIME, dsa.Attributes[ObjectAttribute.CKA_SUBPRIME].AttributeValue, ObjectAttribute.CKA_BASE, dsa.Base),
                Template(ObjectAttribute.CKA_TOKEN, false))[0];
            Assert.Equal(dsa.Prime, dsaPublic.Prime);
            Assert.Equal("DSA", dsaPublic.KeyTypeName);
        }

        [Fact]
        public void KeyPairsComeBackAsTheirTypedClasses()
        {
            Key[] rsa = RsaKeyPair();
            RSAPublicKey rsaPublic = Assert.IsType<RSAPublicKey>(rsa[0]);
            RSAPrivateKey rsaPrivate = Assert.IsType<RSAPrivateKey>(rsa[1]);
            Assert.Equal(1024, rsaPublic.ModulusBit);
            // Both halves of the pair carry the same modulus.
            Assert.Equal(rsaPublic.Modulus, rsaPrivate.Modulus);
            Assert.Equal(new byte[] { 1, 0, 1 }, rsaPublic.PublicExponent);
            Assert.Equal("RSA_PKCS_KEY_PAIR_GEN", rsaPrivate.KeyGenMechanismTypeName);
            Assert.True(rsaPrivate.Sign && rsaPublic.Verify);
            Assert.Equal("PRIVATE_KEY", rsaPrivate.ClassName);

            Key[] ec = m_session.GenerateKeyPair(Mechanism.EC_KEY_PAIR_GEN,
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_ECDSA_PARAMS, P256),
                Template(ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_SIGN, true));
            ECPublicKey ecPublic = Assert.IsType<ECPublicKey>(ec[0]);
            Assert.Equal(P256, ecPublic.ECParameters);
            Assert.Equal(67, ecPublic.ECPoint.Length);   // DER OCTET STRING of an uncompressed P-256 point
            Assert.Equal("EC", Assert.IsType<ECPrivateKey>(ec[1]).KeyTypeName);

            Key[] dh = DhKeyPair();
            // The generated public key keeps the prime from the template, and the private key
            // keeps base 2.
            Assert.Equal(DhPrime, Assert.IsType<DHPublicKey>(dh[0]).Prime);
            DHPrivateKey dhPrivate = Assert.IsType<DHPrivateKey>(dh[1]);
            Assert.True(dhPrivate.ValueBits > 0);
            Assert.Equal(new byte[] { 2 }, dhPrivate.Base);
        }

        [Fact]
        public void DerivedDhSecretsAgreeAndWrappedKeysUnwrapToTheSameValue()
        {
            Key[] alice = DhKeyPair();
            Key[] bob = DhKeyPair();
            CryptokiCollection secret = Template(ObjectAttribute.CKA_CLASS, ObjectClass.CKO_SECRET_KEY,
                ObjectAttribute.CKA_KEY_TYPE, Key.CKK_GENERIC_SECRET, ObjectAttribute.CKA_VALUE_LEN, 32, ObjectAttribute.CKA_TOKEN, false,
                ObjectAttribute.CKA_SENSITIVE, false, ObjectAttribute.CKA_EXTRACTABLE, true);
            // Each side derives with its own private key and the other side's public value as the
            // mechanism parameter. Both use the same template, so the two 32-byte secrets must be
            // equal. They are not sensitive, so KeyValue can be compared.
            SecretKey aliceSecret = (SecretKey)m_session.DeriveKey(
                new Mechanism(Mechanism.DH_PKCS_DERIVE.MechanismType, ((DHPublicKey)bob[0]).KeyValue), alice[1], secret);
            SecretKey bobSecret = (SecretKey)m_session.DeriveKey(
                new Mechanism(Mechanism.DH_PKCS_DERIVE.MechanismType, ((DHPublicKey)alice[0]).KeyValue), bob[1], secret);
            Assert.Equal(aliceSecret.KeyValue, bobSecret.KeyValue);
            Assert.Equal("GENERIC_SECRET", aliceSecret.KeyTypeName);

            SecretKey wrapping = AesKey();
            SecretKey key = AesKey();
            // AES key wrap adds an 8-byte integrity block, so the 16-byte key wraps to 24 bytes.
            byte[] wrapped = m_session.WrapKey(Mechanism.AES_KEY_WRAP, wrapping, key);
            Assert.Equal(24, wrapped.Length);
            // Unwrapping creates a new object with its own handle, but it holds the same key
            // value.
            SecretKey unwrapped = (SecretKey)m_session.UnwrapKey(Mechanism.AES_KEY_WRAP, wrapping, wrapped, Template(
                ObjectAttribute.CKA_CLASS, ObjectClass.CKO_SECRET_KEY, ObjectAttribute.CKA_KEY_TYPE, Key.CKK_AES,
                ObjectAttribute.CKA_TOKEN, false, ObjectAttribute.CKA_SENSITIVE, false, ObjectAttribute.CKA_EXTRACTABLE, true));
            Assert.NotEqual(key.Handle, unwrapped.Handle);
            Assert.Equal(key.KeyValue, unwrapped.KeyValue);
        }

        [Fact]
        public void SignaturesVerifySingleAndMultiPartAndATamperedOneFails()
        {
            Key[] rsa = RsaKeyPair();
            byte[] data = Encoding.ASCII.GetBytes("to be signed");

            // SHA256 with PKCS#1 v1.5 gives a signature as long as the 1024-bit modulus, which is
            // 128 bytes. The scheme is deterministic, so the two-part run must produce exactly the
            // same bytes.
            Assert.Equal(0, m_session.SignInit(Mechanism.SHA256_RSA_PKCS, rsa[1]));
            byte[] signature = m_session.Sign(data);
            Assert.Equal(128, signature.Length);
            Assert.Equal(0, m_session.SignInit(Mechanism.SHA256_RSA_PKCS, rsa[1]));
            Assert.Equal(0, m_session.SignUpdate(data.Take(5).ToArray()));
            Assert.Equal(0, m_session.SignUpdate(data.Skip(5).ToArray()));
            Assert.Equal(signature, m_session.SignFinal());

            // Under PKCS#11 a completed single-part or final call ends the operation, so each
            // verification starts with a new VerifyInit.
            Assert.Equal(0, m_session.VerifyInit(Mechanism.SHA256_RSA_PKCS, rsa[0]));
            Assert.Equal(0, m_session.Verify(data, signature));
            Assert.Equal(0, m_session.VerifyInit(Mechanism.SHA256_RSA_PKCS, rsa[0]));
            Assert.Equal(0, m_session.VerifyUpdate(data));
            Assert.Equal(0, m_session.VerifyFinal(signature));
            // Flipping one bit of the signature makes the module answer CKR_SIGNATURE_INVALID as a
            // return code.
            signature[10] ^= 1;
            Assert.Equal(0, m_session.VerifyInit(Mechanism.SHA256_RSA_PKCS, rsa[0]));
            Assert.Equal(CKR_SIGNATURE_INVALID, m_session.Verify(data, signature));

            // The public key lacks CKA_SIGN, so signing with it is refused. The module does not
            // offer the recover variants at all.
            Assert.Equal(CKR_KEY_FUNCTION_NOT_PERMITTED, m_session.SignInit(Mechanism.SHA256_RSA_PKCS, rsa[0]));
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, m_session.SignRecoverInit(Mechanism.RSA_PKCS, rsa[1]));
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, m_session.VerifyRecoverInit(Mechanism.RSA_PKCS, rsa[0]));
        }

        [Fact]
        public void EncryptionRoundTripsWithAnIvAndWithRsa()
        {
            SecretKey aes = AesKey();
            // The IV is 16 zero bytes, passed as the mechanism parameter.
            Mechanism cbc = new Mechanism(Mechanism.AES_CBC_PAD.MechanismType, new byte[16]);
            byte[] plain = Encoding.ASCII.GetBytes("forty bytes of plain text to encrypt...");

            Assert.Equal(0, m_session.EncryptInit(cbc, aes));
            byte[] cipher = m_session.Encrypt(plain);
            // The text is 39 bytes long, and CBC padding fills it to the next multiple of 16,
            // which is 48.
            Assert.Equal(48, cipher.Length);
            Assert.Equal(0, m_session.EncryptInit(cbc, aes));
            // Only the concatenated output is compared, so how the module splits bytes between the
            // update calls and the final call does not matter.
            byte[] parts = m_session.EncryptUpdate(plain.Take(20).ToArray())
                .Concat(m_session.EncryptUpdate(plain.Skip(20).ToArray())).Concat(m_session.EncryptFinal()).ToArray();
            Assert.Equal(cipher, parts);
            Assert.Equal(0, m_session.DecryptInit(cbc, aes));
            Assert.Equal(plain, m_session.Decrypt(cipher));
            Assert.Equal(0, m_session.DecryptInit(cbc, aes));
            Assert.Equal(plain, m_session.DecryptUpdate(parts.Take(20).ToArray())
                .Concat(m_session.DecryptUpdate(parts.Skip(20).ToArray())).Concat(m_session.DecryptFinal()).ToArray());

            cbc.Parameter = new byte[] { 1 };   // an IV of the wrong length
            // The mechanism object is altered after the earlier calls, so only this EncryptInit
            // sees the 1-byte IV, and it is refused.
            Assert.NotEqual(0, m_session.EncryptInit(cbc, aes));

            Key[] rsa = RsaKeyPair();
            // 39 bytes fit under the PKCS#1 v1.5 limit of 128 - 11 = 117 bytes for a 1024-bit key.
            Assert.Equal(0, m_session.EncryptInit(Mechanism.RSA_PKCS, rsa[0]));
            byte[] rsaCipher = m_session.Encrypt(plain);
            Assert.Equal(0, m_session.DecryptInit(Mechanism.RSA_PKCS, rsa[1]));
            Assert.Equal(plain, m_session.Decrypt(rsaCipher));
        }

        [Fact]
        public void DigestsMatchDotNetsAndDigestKeyAddsTheKeyValue()
        {
            byte[] data = Encoding.ASCII.GetBytes("digest me");
            Assert.Equal(0, m_session.DigestInit(Mechanism.SHA_1));
            Assert.Equal(SHA1.Create().ComputeHash(data), m_session.Digest(data));

            Assert.Equal(0, m_session.DigestInit(Mechanism.SHA256));
            Assert.Equal(0, m_session.DigestUpdate(data.Take(3).ToArray()));
            Assert.Equal(0, m_session.DigestUpdate(data.Skip(3).ToArray()));
            Assert.Equal(SHA256.Create().ComputeHash(data), m_session.DigestFinal());

            SecretKey aes = AesKey();
            Assert.Equal(0, m_session.DigestInit(Mechanism.SHA256));
            // DigestKey feeds the key's value into the running digest and returns no bytes. The
            // result therefore equals the SHA256 of KeyValue, which is readable because the key is
            // not sensitive.
            Assert.Empty(m_session.DigestKey(aes));
            Assert.Equal(SHA256.Create().ComputeHash(aes.KeyValue), m_session.DigestFinal());
        }

        [Fact]
        public void RandomBytesAreGeneratedAndSeedIsAccepted()
        {
            byte[] random = m_session.GenerateRandom(32);
            Assert.Equal(32, random.Length);
            // Two 32-byte draws are expected to differ.
            Assert.NotEqual(random, m_session.GenerateRandom(32));
            Assert.Equal(0, m_session.SeedRandom(new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void DualFunctionAndStateCallsPassOnTheTokensAnswer()
        {
            SecretKey aes = AesKey();
            // These dual-function and state calls are not supported by the token. Some report that
            // by throwing and others by return code, which is why the assertions differ.
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, Assert.Throws<CryptokiException>(() => m_session.DigestEncryptUpdate(new byte[16], aes)).ErrorCode);
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, Assert.Throws<CryptokiException>(() => m_session.DecryptDigestUpdate(new byte[16])).ErrorCode);
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, Assert.Throws<CryptokiException>(() => m_session.SignEncryptUpdate(new byte[16])).ErrorCode);
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, Assert.Throws<CryptokiException>(() => m_session.DecryptVerifyUpdate(new byte[16])).ErrorCode);
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, Assert.Throws<CryptokiException>(() => m_session.GetOperationState()).ErrorCode);
            Assert.Equal(CKR_FUNCTION_NOT_SUPPORTED, m_session.SetOperationState(new byte[4], aes, aes));
            // GetFunctionStatus comes back with CKR_FUNCTION_NOT_PARALLEL as its return value.
            Assert.Equal(CKR_FUNCTION_NOT_PARALLEL, m_session.GetFunctionStatus());
        }
    }
}
