/*
 * Wraps a PKCS #11 mechanism as a mutable pair of an int type code and an untyped parameter, and
 * offers one static property per known code that hands out a fresh parameterless instance.
 * MechanismName works backwards: it reflects over those static properties, calls each getter and
 * returns the name of the one whose code equals this instance's, so the property list doubles as
 * the name table. Both constructors go through Set, and the two property setters write the fields
 * directly, so type and parameter can be changed at any time after construction.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// Represents a mechanism: its type and an optional parameter (a byte[] such as an IV, or null).
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("6DAC9CFD-88FA-48A3-82AE-B1B1F059439E")]
    public class Mechanism : IMechanism
    {
        /// <summary>
        /// Raw mechanism code; any int is accepted, including codes that no static property below
        /// carries.
        /// </summary>
        private int _type;
        /// <summary>
        /// Untyped parameter, null unless supplied; the reference is stored as given, so a byte[]
        /// the caller changes after passing it in shows the change here.
        /// </summary>
        private object _parameter;

        /// <summary>
        /// Create a new instance of <see cref="Mechanism"/> without parameter.
        /// </summary>
        public Mechanism(int type)
        {
            // Delegates to Set so both constructors fill the fields the same way; Parameter starts
            // out null.
            Set(type, null);
        }

        /// <summary>
        /// Create a new instance of <see cref="Mechanism"/> with a parameter.
        /// </summary>
        public Mechanism(int type, object param)
        {
            // param may be any object, or null, which leaves the instance the same as one built
            // with the single-argument constructor.
            Set(type, param);
        }

        /// <summary>
        /// Sets type and parameter of the mechanism.
        /// </summary>
        public void Set(int type, object param)
        {
            // Both fields are replaced together; nothing checks that the parameter suits the type.
            _type = type;
            _parameter = param;
        }

        /// <summary>
        /// Gets or sets the parameter of the mechanism.
        /// </summary>
        public object Parameter
        {
            // Returned as stored, with no copy, so a byte[] read here is the same array the
            // mechanism holds.
            get { return _parameter; }
            // Writing Parameter leaves the type untouched; instances taken from the static
            // properties are new objects, so setting it on one affects only that instance.
            set { _parameter = value; }
        }

        /// <summary>
        /// Gets or sets the type of the mechanism.
        /// </summary>
        public int MechanismType
        {
            get { return _type; }
            // Changing the type also changes what MechanismName returns, because the name is
            // looked up from the current code on every read.
            set { _type = value; }
        }

        /// <summary>
        /// Gets the name of the mechanism: the name of the static property that returns its type.
        /// </summary>
        public string MechanismName
        {
            get
            {
                // Every public static property of Mechanism is visited, so each one must return a
                // Mechanism: a static property of any other type makes the cast below throw
                // InvalidCastException.
                foreach (PropertyInfo property in typeof(Mechanism).GetProperties(BindingFlags.Static | BindingFlags.Public))
                {
                    // Each getter call builds a new instance just to read its code, so one lookup
                    // allocates one object per property visited; the codes below are all distinct,
                    // so the answer does not depend on the order GetProperties returns the
                    // properties in.
                    if (((Mechanism)property.GetValue(null, null)).MechanismType == _type)
                    {
                        // The result is the property name exactly, so renaming a property changes
                        // the text returned; a Mechanism built with 0x00001082 yields "AES_CBC".
                        return property.Name;
                    }
                }
                // Reached when no property carries the code: 0x00000281, between SECURID_KEY_GEN
                // and SECURID, gives "Unrecognized 0x00000281", and negative codes print as their
                // two's-complement hex, -1 giving 0xFFFFFFFF.
                return "Unrecognized 0x" + string.Format("{0:X8}", _type);
            }
        }

        /// <summary>
        /// Each static property below returns a new Mechanism with the listed code and a null
        /// Parameter, so callers may set Parameter on what they get without touching any other
        /// instance. The RSA codes run from 0x00 to 0x0E without a break, and 0x0F has no property.
        /// </summary>
        public static Mechanism RSA_PKCS_KEY_PAIR_GEN { get { return new Mechanism(0x00000000); } }
        /// <summary>
        /// Code 0 is also the default of an int, so MechanismName on a Mechanism built with 0
        /// returns "RSA_PKCS_KEY_PAIR_GEN", the entry just above.
        /// </summary>
        public static Mechanism RSA_PKCS { get { return new Mechanism(0x00000001); } }
        public static Mechanism RSA_9796 { get { return new Mechanism(0x00000002); } }
        public static Mechanism RSA_X_509 { get { return new Mechanism(0x00000003); } }
        public static Mechanism MD2_RSA_PKCS { get { return new Mechanism(0x00000004); } }
        public static Mechanism MD5_RSA_PKCS { get { return new Mechanism(0x00000005); } }
        public static Mechanism SHA1_RSA_PKCS { get { return new Mechanism(0x00000006); } }
        public static Mechanism RIPEMD128_RSA_PKCS { get { return new Mechanism(0x00000007); } }
        public static Mechanism RIPEMD160_RSA_PKCS { get { return new Mechanism(0x00000008); } }
        public static Mechanism RSA_PKCS_OAEP { get { return new Mechanism(0x00000009); } }
        public static Mechanism RSA_X9_31_KEY_PAIR_GEN { get { return new Mechanism(0x0000000A); } }
        public static Mechanism RSA_X9_31 { get { return new Mechanism(0x0000000B); } }
        public static Mechanism SHA1_RSA_X9_31 { get { return new Mechanism(0x0000000C); } }
        public static Mechanism RSA_PKCS_PSS { get { return new Mechanism(0x0000000D); } }
        public static Mechanism SHA1_RSA_PKCS_PSS { get { return new Mechanism(0x0000000E); } }
        /// <summary>
        /// DSA codes 0x10 to 0x16 put key-pair generation at the base and raw DSA next, then the
        /// hashed forms in the order SHA-1, 224, 256, 384, 512.
        /// </summary>
        public static Mechanism DSA_KEY_PAIR_GEN { get { return new Mechanism(0x00000010); } }
        public static Mechanism DSA { get { return new Mechanism(0x00000011); } }
        public static Mechanism DSA_SHA1 { get { return new Mechanism(0x00000012); } }
        public static Mechanism DSA_SHA224 { get { return new Mechanism(0x00000013); } }
        public static Mechanism DSA_SHA256 { get { return new Mechanism(0x00000014); } }
        public static Mechanism DSA_SHA384 { get { return new Mechanism(0x00000015); } }
        public static Mechanism DSA_SHA512 { get { return new Mechanism(0x00000016); } }
        /// <summary>
        /// Diffie-Hellman sits at 0x20 and 0x21 and the X9.42 variants at 0x30 to 0x33; 0x22 to
        /// 0x2F have no property, so MechanismName reports them as unrecognized.
        /// </summary>
        public static Mechanism DH_PKCS_KEY_PAIR_GEN { get { return new Mechanism(0x00000020); } }
        public static Mechanism DH_PKCS_DERIVE { get { return new Mechanism(0x00000021); } }
        public static Mechanism X9_42_DH_KEY_PAIR_GEN { get { return new Mechanism(0x00000030); } }
        public static Mechanism X9_42_DH_DERIVE { get { return new Mechanism(0x00000031); } }
        public static Mechanism X9_42_DH_HYBRID_DERIVE { get { return new Mechanism(0x00000032); } }
        public static Mechanism X9_42_MQV_DERIVE { get { return new Mechanism(0x00000033); } }
        /// <summary>
        /// The SHA-2 RSA signing codes 0x40 to 0x47 are not in digest order: the SHA-224 pair sits
        /// at 0x46 and 0x47, after the 512-bit forms.
        /// </summary>
        public static Mechanism SHA256_RSA_PKCS { get { return new Mechanism(0x00000040); } }
        public static Mechanism SHA384_RSA_PKCS { get { return new Mechanism(0x00000041); } }
        public static Mechanism SHA512_RSA_PKCS { get { return new Mechanism(0x00000042); } }
        public static Mechanism SHA256_RSA_PKCS_PSS { get { return new Mechanism(0x00000043); } }
        public static Mechanism SHA384_RSA_PKCS_PSS { get { return new Mechanism(0x00000044); } }
        public static Mechanism SHA512_RSA_PKCS_PSS { get { return new Mechanism(0x00000045); } }
        public static Mechanism SHA224_RSA_PKCS { get { return new Mechanism(0x00000046); } }
        public static Mechanism SHA224_RSA_PKCS_PSS { get { return new Mechanism(0x00000047); } }
        /// <summary>
        /// Truncated SHA-512 codes 0x48 to 0x53 come in runs of four per variant: digest, HMAC,
        /// general-length HMAC, key derivation.
        /// </summary>
        public static Mechanism SHA512_224 { get { return new Mechanism(0x00000048); } }
        public static Mechanism SHA512_224_HMAC { get { return new Mechanism(0x00000049); } }
        public static Mechanism SHA512_224_HMAC_GENERAL { get { return new Mechanism(0x0000004A); } }
        public static Mechanism SHA512_224_KEY_DERIVATION { get { return new Mechanism(0x0000004B); } }
        public static Mechanism SHA512_256 { get { return new Mechanism(0x0000004C); } }
        public static Mechanism SHA512_256_HMAC { get { return new Mechanism(0x0000004D); } }
        public static Mechanism SHA512_256_HMAC_GENERAL { get { return new Mechanism(0x0000004E); } }
        public static Mechanism SHA512_256_KEY_DERIVATION { get { return new Mechanism(0x0000004F); } }
        public static Mechanism SHA512_T { get { return new Mechanism(0x00000050); } }
        public static Mechanism SHA512_T_HMAC { get { return new Mechanism(0x00000051); } }
        public static Mechanism SHA512_T_HMAC_GENERAL { get { return new Mechanism(0x00000052); } }
        public static Mechanism SHA512_T_KEY_DERIVATION { get { return new Mechanism(0x00000053); } }
        /// <summary>
        /// Between 0x100 and 0x15F each cipher family starts on a multiple of 0x10, with key
        /// generation first where it has one; RC2 uses 0x100 to 0x105 in the order key generation,
        /// ECB, CBC, MAC, general MAC, CBC with padding.
        /// </summary>
        public static Mechanism RC2_KEY_GEN { get { return new Mechanism(0x00000100); } }
        public static Mechanism RC2_ECB { get { return new Mechanism(0x00000101); } }
        public static Mechanism RC2_CBC { get { return new Mechanism(0x00000102); } }
        public static Mechanism RC2_MAC { get { return new Mechanism(0x00000103); } }
        public static Mechanism RC2_MAC_GENERAL { get { return new Mechanism(0x00000104); } }
        public static Mechanism RC2_CBC_PAD { get { return new Mechanism(0x00000105); } }
        /// <summary>
        /// RC4 uses only 0x110 and 0x111; the rest of that block has no property.
        /// </summary>
        public static Mechanism RC4_KEY_GEN { get { return new Mechanism(0x00000110); } }
        public static Mechanism RC4 { get { return new Mechanism(0x00000111); } }
        /// <summary>
        /// Single DES uses 0x120 to 0x125 in the same mode order as RC2.
        /// </summary>
        public static Mechanism DES_KEY_GEN { get { return new Mechanism(0x00000120); } }
        public static Mechanism DES_ECB { get { return new Mechanism(0x00000121); } }
        public static Mechanism DES_CBC { get { return new Mechanism(0x00000122); } }
        public static Mechanism DES_MAC { get { return new Mechanism(0x00000123); } }
        public static Mechanism DES_MAC_GENERAL { get { return new Mechanism(0x00000124); } }
        public static Mechanism DES_CBC_PAD { get { return new Mechanism(0x00000125); } }
        /// <summary>
        /// DES2 and DES3 share the 0x130 block: 0x130 and 0x131 are the two key generators, and the
        /// DES3 modes follow from 0x132, ending with the two CMAC codes 0x137 and 0x138.
        /// </summary>
        public static Mechanism DES2_KEY_GEN { get { return new Mechanism(0x00000130); } }
        public static Mechanism DES3_KEY_GEN { get { return new Mechanism(0x00000131); } }
        public static Mechanism DES3_ECB { get { return new Mechanism(0x00000132); } }
        public static Mechanism DES3_CBC { get { return new Mechanism(0x00000133); } }
        public static Mechanism DES3_MAC { get { return new Mechanism(0x00000134); } }
        public static Mechanism DES3_MAC_GENERAL { get { return new Mechanism(0x00000135); } }
        public static Mechanism DES3_CBC_PAD { get { return new Mechanism(0x00000136); } }
        public static Mechanism DES3_CMAC_GENERAL { get { return new Mechanism(0x00000137); } }
        public static Mechanism DES3_CMAC { get { return new Mechanism(0x00000138); } }
        /// <summary>
        /// CDMF repeats the RC2 and DES layout at 0x140 to 0x145.
        /// </summary>
        public static Mechanism CDMF_KEY_GEN { get { return new Mechanism(0x00000140); } }
        public static Mechanism CDMF_ECB { get { return new Mechanism(0x00000141); } }
        public static Mechanism CDMF_CBC { get { return new Mechanism(0x00000142); } }
        public static Mechanism CDMF_MAC { get { return new Mechanism(0x00000143); } }
        public static Mechanism CDMF_MAC_GENERAL { get { return new Mechanism(0x00000144); } }
        public static Mechanism CDMF_CBC_PAD { get { return new Mechanism(0x00000145); } }
        /// <summary>
        /// The DES feedback modes at 0x150 to 0x153 have no key generator in their block; the names
        /// pair each mode with a 64-bit and an 8-bit width.
        /// </summary>
        public static Mechanism DES_OFB64 { get { return new Mechanism(0x00000150); } }
        public static Mechanism DES_OFB8 { get { return new Mechanism(0x00000151); } }
        public static Mechanism DES_CFB64 { get { return new Mechanism(0x00000152); } }
        public static Mechanism DES_CFB8 { get { return new Mechanism(0x00000153); } }
        /// <summary>
        /// Digests and their HMACs come in triples from 0x200: plain digest at each base, HMAC at
        /// base+1, general-length HMAC at base+2.
        /// </summary>
        public static Mechanism MD2 { get { return new Mechanism(0x00000200); } }
        public static Mechanism MD2_HMAC { get { return new Mechanism(0x00000201); } }
        public static Mechanism MD2_HMAC_GENERAL { get { return new Mechanism(0x00000202); } }
        public static Mechanism MD5 { get { return new Mechanism(0x00000210); } }
        public static Mechanism MD5_HMAC { get { return new Mechanism(0x00000211); } }
        public static Mechanism MD5_HMAC_GENERAL { get { return new Mechanism(0x00000212); } }
        /// <summary>
        /// SHA-1 keeps the triple layout at 0x220 to 0x222; its property is spelled SHA_1, and
        /// MechanismName returns it in that form.
        /// </summary>
        public static Mechanism SHA_1 { get { return new Mechanism(0x00000220); } }
        public static Mechanism SHA_1_HMAC { get { return new Mechanism(0x00000221); } }
        public static Mechanism SHA_1_HMAC_GENERAL { get { return new Mechanism(0x00000222); } }
        /// <summary>
        /// RIPEMD-128 and RIPEMD-160 follow at 0x230 and 0x240 with the same three offsets.
        /// </summary>
        public static Mechanism RIPEMD128 { get { return new Mechanism(0x00000230); } }
        public static Mechanism RIPEMD128_HMAC { get { return new Mechanism(0x00000231); } }
        public static Mechanism RIPEMD128_HMAC_GENERAL { get { return new Mechanism(0x00000232); } }
        public static Mechanism RIPEMD160 { get { return new Mechanism(0x00000240); } }
        public static Mechanism RIPEMD160_HMAC { get { return new Mechanism(0x00000241); } }
        public static Mechanism RIPEMD160_HMAC_GENERAL { get { return new Mechanism(0x00000242); } }
        /// <summary>
        /// SHA-256 takes 0x250 to 0x252 and SHA-224 fills 0x255 to 0x257 of the same block, so
        /// numeric order and digest size do not match here.
        /// </summary>
        public static Mechanism SHA256 { get { return new Mechanism(0x00000250); } }
        public static Mechanism SHA256_HMAC { get { return new Mechanism(0x00000251); } }
        public static Mechanism SHA256_HMAC_GENERAL { get { return new Mechanism(0x00000252); } }
        public static Mechanism SHA224 { get { return new Mechanism(0x00000255); } }
        public static Mechanism SHA224_HMAC { get { return new Mechanism(0x00000256); } }
        public static Mechanism SHA224_HMAC_GENERAL { get { return new Mechanism(0x00000257); } }
        /// <summary>
        /// SHA-384 and SHA-512 resume one block each, at 0x260 and 0x270.
        /// </summary>
        public static Mechanism SHA384 { get { return new Mechanism(0x00000260); } }
        public static Mechanism SHA384_HMAC { get { return new Mechanism(0x00000261); } }
        public static Mechanism SHA384_HMAC_GENERAL { get { return new Mechanism(0x00000262); } }
        public static Mechanism SHA512 { get { return new Mechanism(0x00000270); } }
        public static Mechanism SHA512_HMAC { get { return new Mechanism(0x00000271); } }
        public static Mechanism SHA512_HMAC_GENERAL { get { return new Mechanism(0x00000272); } }
        /// <summary>
        /// SECURID uses 0x280 and 0x282; 0x281 has no property, which is the worked case in
        /// MechanismName's fallback.
        /// </summary>
        public static Mechanism SECURID_KEY_GEN { get { return new Mechanism(0x00000280); } }
        public static Mechanism SECURID { get { return new Mechanism(0x00000282); } }
        /// <summary>
        /// HOTP at 0x290 and ACTI at 0x2A0 put key generation at opposite offsets: HOTP_KEY_GEN is
        /// the base, while ACTI_KEY_GEN is 0x2A1, after ACTI.
        /// </summary>
        public static Mechanism HOTP_KEY_GEN { get { return new Mechanism(0x00000290); } }
        public static Mechanism HOTP { get { return new Mechanism(0x00000291); } }
        public static Mechanism ACTI { get { return new Mechanism(0x000002A0); } }
        public static Mechanism ACTI_KEY_GEN { get { return new Mechanism(0x000002A1); } }
        /// <summary>
        /// CAST, CAST3, CAST5, RC5 and IDEA each take six codes from a multiple of 0x10 between
        /// 0x300 and 0x345, in the order key generation, ECB, CBC, MAC, general MAC, CBC with
        /// padding.
        /// </summary>
        public static Mechanism CAST_KEY_GEN { get { return new Mechanism(0x00000300); } }
        public static Mechanism CAST_ECB { get { return new Mechanism(0x00000301); } }
        public static Mechanism CAST_CBC { get { return new Mechanism(0x00000302); } }
        public static Mechanism CAST_MAC { get { return new Mechanism(0x00000303); } }
        public static Mechanism CAST_MAC_GENERAL { get { return new Mechanism(0x00000304); } }
        public static Mechanism CAST_CBC_PAD { get { return new Mechanism(0x00000305); } }
        public static Mechanism CAST3_KEY_GEN { get { return new Mechanism(0x00000310); } }
        public static Mechanism CAST3_ECB { get { return new Mechanism(0x00000311); } }
        public static Mechanism CAST3_CBC { get { return new Mechanism(0x00000312); } }
        public static Mechanism CAST3_MAC { get { return new Mechanism(0x00000313); } }
        public static Mechanism CAST3_MAC_GENERAL { get { return new Mechanism(0x00000314); } }
        public static Mechanism CAST3_CBC_PAD { get { return new Mechanism(0x00000315); } }
        public static Mechanism CAST5_KEY_GEN { get { return new Mechanism(0x00000320); } }
        public static Mechanism CAST5_ECB { get { return new Mechanism(0x00000321); } }
        public static Mechanism CAST5_CBC { get { return new Mechanism(0x00000322); } }
        public static Mechanism CAST5_MAC { get { return new Mechanism(0x00000323); } }
        public static Mechanism CAST5_MAC_GENERAL { get { return new Mechanism(0x00000324); } }
        public static Mechanism CAST5_CBC_PAD { get { return new Mechanism(0x00000325); } }
        public static Mechanism RC5_KEY_GEN { get { return new Mechanism(0x00000330); } }
        public static Mechanism RC5_ECB { get { return new Mechanism(0x00000331); } }
        public static Mechanism RC5_CBC { get { return new Mechanism(0x00000332); } }
        public static Mechanism RC5_MAC { get { return new Mechanism(0x00000333); } }
        public static Mechanism RC5_MAC_GENERAL { get { return new Mechanism(0x00000334); } }
        public static Mechanism RC5_CBC_PAD { get { return new Mechanism(0x00000335); } }
        public static Mechanism IDEA_KEY_GEN { get { return new Mechanism(0x00000340); } }
        public static Mechanism IDEA_ECB { get { return new Mechanism(0x00000341); } }
        public static Mechanism IDEA_CBC { get { return new Mechanism(0x00000342); } }
        public static Mechanism IDEA_MAC { get { return new Mechanism(0x00000343); } }
        public static Mechanism IDEA_MAC_GENERAL { get { return new Mechanism(0x00000344); } }
        public static Mechanism IDEA_CBC_PAD { get { return new Mechanism(0x00000345); } }
        /// <summary>
        /// Generic secret key generation sits alone at 0x350.
        /// </summary>
        public static Mechanism GENERIC_SECRET_KEY_GEN { get { return new Mechanism(0x00000350); } }
        /// <summary>
        /// The key-combining codes run from 0x360 to 0x365, with 0x361 carried by no property.
        /// </summary>
        public static Mechanism CONCATENATE_BASE_AND_KEY { get { return new Mechanism(0x00000360); } }
        public static Mechanism CONCATENATE_BASE_AND_DATA { get { return new Mechanism(0x00000362); } }
        public static Mechanism CONCATENATE_DATA_AND_BASE { get { return new Mechanism(0x00000363); } }
        public static Mechanism XOR_BASE_AND_DATA { get { return new Mechanism(0x00000364); } }
        public static Mechanism EXTRACT_KEY_FROM_KEY { get { return new Mechanism(0x00000365); } }
        /// <summary>
        /// SSL3 uses 0x370 to 0x373 and TLS 0x374 to 0x378 in the same block; the SSL3 MAC codes
        /// follow at 0x380 and 0x381.
        /// </summary>
        public static Mechanism SSL3_PRE_MASTER_KEY_GEN { get { return new Mechanism(0x00000370); } }
        public static Mechanism SSL3_MASTER_KEY_DERIVE { get { return new Mechanism(0x00000371); } }
        public static Mechanism SSL3_KEY_AND_MAC_DERIVE { get { return new Mechanism(0x00000372); } }
        public static Mechanism SSL3_MASTER_KEY_DERIVE_DH { get { return new Mechanism(0x00000373); } }
        public static Mechanism TLS_PRE_MASTER_KEY_GEN { get { return new Mechanism(0x00000374); } }
        public static Mechanism TLS_MASTER_KEY_DERIVE { get { return new Mechanism(0x00000375); } }
        public static Mechanism TLS_KEY_AND_MAC_DERIVE { get { return new Mechanism(0x00000376); } }
        public static Mechanism TLS_MASTER_KEY_DERIVE_DH { get { return new Mechanism(0x00000377); } }
        /// <summary>
        /// TLS_PRF at 0x378 closes the SSL3 and TLS block; 0x379 to 0x37F have no property.
        /// </summary>
        public static Mechanism TLS_PRF { get { return new Mechanism(0x00000378); } }
        public static Mechanism SSL3_MD5_MAC { get { return new Mechanism(0x00000380); } }
        public static Mechanism SSL3_SHA1_MAC { get { return new Mechanism(0x00000381); } }
        /// <summary>
        /// Digest-based key derivation occupies 0x390 to 0x396, with MD5 before MD2 and SHA-224
        /// last at 0x396.
        /// </summary>
        public static Mechanism MD5_KEY_DERIVATION { get { return new Mechanism(0x00000390); } }
        public static Mechanism MD2_KEY_DERIVATION { get { return new Mechanism(0x00000391); } }
        public static Mechanism SHA1_KEY_DERIVATION { get { return new Mechanism(0x00000392); } }
        public static Mechanism SHA256_KEY_DERIVATION { get { return new Mechanism(0x00000393); } }
        public static Mechanism SHA384_KEY_DERIVATION { get { return new Mechanism(0x00000394); } }
        public static Mechanism SHA512_KEY_DERIVATION { get { return new Mechanism(0x00000395); } }
        public static Mechanism SHA224_KEY_DERIVATION { get { return new Mechanism(0x00000396); } }
        /// <summary>
        /// Password-based encryption codes run without a break from 0x3A0 to 0x3AB; PKCS5_PBKD2 and
        /// PBA_SHA1_WITH_SHA1_HMAC then open the 0x3B0 and 0x3C0 blocks alone.
        /// </summary>
        public static Mechanism PBE_MD2_DES_CBC { get { return new Mechanism(0x000003A0); } }
        public static Mechanism PBE_MD5_DES_CBC { get { return new Mechanism(0x000003A1); } }
        public static Mechanism PBE_MD5_CAST_CBC { get { return new Mechanism(0x000003A2); } }
        public static Mechanism PBE_MD5_CAST3_CBC { get { return new Mechanism(0x000003A3); } }
        public static Mechanism PBE_MD5_CAST5_CBC { get { return new Mechanism(0x000003A4); } }
        public static Mechanism PBE_SHA1_CAST5_CBC { get { return new Mechanism(0x000003A5); } }
        public static Mechanism PBE_SHA1_RC4_128 { get { return new Mechanism(0x000003A6); } }
        public static Mechanism PBE_SHA1_RC4_40 { get { return new Mechanism(0x000003A7); } }
        public static Mechanism PBE_SHA1_DES3_EDE_CBC { get { return new Mechanism(0x000003A8); } }
        public static Mechanism PBE_SHA1_DES2_EDE_CBC { get { return new Mechanism(0x000003A9); } }
        public static Mechanism PBE_SHA1_RC2_128_CBC { get { return new Mechanism(0x000003AA); } }
        public static Mechanism PBE_SHA1_RC2_40_CBC { get { return new Mechanism(0x000003AB); } }
        public static Mechanism PKCS5_PBKD2 { get { return new Mechanism(0x000003B0); } }
        public static Mechanism PBA_SHA1_WITH_SHA1_HMAC { get { return new Mechanism(0x000003C0); } }
        /// <summary>
        /// WTLS takes 0x3D0 to 0x3D5, and the TLS 1.0 and 1.2 MAC and KDF codes continue the same
        /// block to 0x3D9; 0x3DA to 0x3DF have no property.
        /// </summary>
        public static Mechanism WTLS_PRE_MASTER_KEY_GEN { get { return new Mechanism(0x000003D0); } }
        public static Mechanism WTLS_MASTER_KEY_DERIVE { get { return new Mechanism(0x000003D1); } }
        public static Mechanism WTLS_MASTER_KEY_DERIVE_DH_ECC { get { return new Mechanism(0x000003D2); } }
        public static Mechanism WTLS_PRF { get { return new Mechanism(0x000003D3); } }
        public static Mechanism WTLS_SERVER_KEY_AND_MAC_DERIVE { get { return new Mechanism(0x000003D4); } }
        public static Mechanism WTLS_CLIENT_KEY_AND_MAC_DERIVE { get { return new Mechanism(0x000003D5); } }
        public static Mechanism TLS10_MAC_SERVER { get { return new Mechanism(0x000003D6); } }
        public static Mechanism TLS10_MAC_CLIENT { get { return new Mechanism(0x000003D7); } }
        public static Mechanism TLS12_MAC { get { return new Mechanism(0x000003D8); } }
        public static Mechanism TLS12_KDF { get { return new Mechanism(0x000003D9); } }
        /// <summary>
        /// The remaining TLS 1.2 and generic TLS codes fill 0x3E0 to 0x3E5.
        /// </summary>
        public static Mechanism TLS12_MASTER_KEY_DERIVE { get { return new Mechanism(0x000003E0); } }
        public static Mechanism TLS12_KEY_AND_MAC_DERIVE { get { return new Mechanism(0x000003E1); } }
        public static Mechanism TLS12_MASTER_KEY_DERIVE_DH { get { return new Mechanism(0x000003E2); } }
        public static Mechanism TLS12_KEY_SAFE_DERIVE { get { return new Mechanism(0x000003E3); } }
        public static Mechanism TLS_MAC { get { return new Mechanism(0x000003E4); } }
        public static Mechanism TLS_KDF { get { return new Mechanism(0x000003E5); } }
        /// <summary>
        /// The key-wrapping codes at 0x400 and 0x401 come before CMS_SIG at 0x500 and the KIP codes
        /// at 0x510 to 0x512.
        /// </summary>
        public static Mechanism KEY_WRAP_LYNKS { get { return new Mechanism(0x00000400); } }
        public static Mechanism KEY_WRAP_SET_OAEP { get { return new Mechanism(0x00000401); } }
        public static Mechanism CMS_SIG { get { return new Mechanism(0x00000500); } }
        public static Mechanism KIP_DERIVE { get { return new Mechanism(0x00000510); } }
        public static Mechanism KIP_WRAP { get { return new Mechanism(0x00000511); } }
        public static Mechanism KIP_MAC { get { return new Mechanism(0x00000512); } }
        /// <summary>
        /// Camellia and ARIA share one layout from their bases 0x550 and 0x560: key generation,
        /// ECB, CBC, MAC, general MAC, CBC with padding, then the two ENCRYPT_DATA derivation
        /// codes; Camellia adds CTR at 0x558.
        /// </summary>
        public static Mechanism CAMELLIA_KEY_GEN { get { return new Mechanism(0x00000550); } }
        public static Mechanism CAMELLIA_ECB { get { return new Mechanism(0x00000551); } }
        public static Mechanism CAMELLIA_CBC { get { return new Mechanism(0x00000552); } }
        public static Mechanism CAMELLIA_MAC { get { return new Mechanism(0x00000553); } }
        public static Mechanism CAMELLIA_MAC_GENERAL { get { return new Mechanism(0x00000554); } }
        public static Mechanism CAMELLIA_CBC_PAD { get { return new Mechanism(0x00000555); } }
        public static Mechanism CAMELLIA_ECB_ENCRYPT_DATA { get { return new Mechanism(0x00000556); } }
        public static Mechanism CAMELLIA_CBC_ENCRYPT_DATA { get { return new Mechanism(0x00000557); } }
        public static Mechanism CAMELLIA_CTR { get { return new Mechanism(0x00000558); } }
        public static Mechanism ARIA_KEY_GEN { get { return new Mechanism(0x00000560); } }
        public static Mechanism ARIA_ECB { get { return new Mechanism(0x00000561); } }
        public static Mechanism ARIA_CBC { get { return new Mechanism(0x00000562); } }
        public static Mechanism ARIA_MAC { get { return new Mechanism(0x00000563); } }
        public static Mechanism ARIA_MAC_GENERAL { get { return new Mechanism(0x00000564); } }
        public static Mechanism ARIA_CBC_PAD { get { return new Mechanism(0x00000565); } }
        public static Mechanism ARIA_ECB_ENCRYPT_DATA { get { return new Mechanism(0x00000566); } }
        public static Mechanism ARIA_CBC_ENCRYPT_DATA { get { return new Mechanism(0x00000567); } }
        /// <summary>
        /// SEED repeats that layout at 0x650 to 0x657, without CTR.
        /// </summary>
        public static Mechanism SEED_KEY_GEN { get { return new Mechanism(0x00000650); } }
        public static Mechanism SEED_ECB { get { return new Mechanism(0x00000651); } }
        public static Mechanism SEED_CBC { get { return new Mechanism(0x00000652); } }
        public static Mechanism SEED_MAC { get { return new Mechanism(0x00000653); } }
        public static Mechanism SEED_MAC_GENERAL { get { return new Mechanism(0x00000654); } }
        public static Mechanism SEED_CBC_PAD { get { return new Mechanism(0x00000655); } }
        public static Mechanism SEED_ECB_ENCRYPT_DATA { get { return new Mechanism(0x00000656); } }
        public static Mechanism SEED_CBC_ENCRYPT_DATA { get { return new Mechanism(0x00000657); } }
        /// <summary>
        /// From 0x1000 the codes climb in blocks of 0x10 again: SKIPJACK fills 0x1000 to 0x100A,
        /// with its feedback modes listed by width from 64 down to 8 bits.
        /// </summary>
        public static Mechanism SKIPJACK_KEY_GEN { get { return new Mechanism(0x00001000); } }
        public static Mechanism SKIPJACK_ECB64 { get { return new Mechanism(0x00001001); } }
        public static Mechanism SKIPJACK_CBC64 { get { return new Mechanism(0x00001002); } }
        public static Mechanism SKIPJACK_OFB64 { get { return new Mechanism(0x00001003); } }
        public static Mechanism SKIPJACK_CFB64 { get { return new Mechanism(0x00001004); } }
        public static Mechanism SKIPJACK_CFB32 { get { return new Mechanism(0x00001005); } }
        public static Mechanism SKIPJACK_CFB16 { get { return new Mechanism(0x00001006); } }
        public static Mechanism SKIPJACK_CFB8 { get { return new Mechanism(0x00001007); } }
        public static Mechanism SKIPJACK_WRAP { get { return new Mechanism(0x00001008); } }
        public static Mechanism SKIPJACK_PRIVATE_WRAP { get { return new Mechanism(0x00001009); } }
        public static Mechanism SKIPJACK_RELAYX { get { return new Mechanism(0x0000100A); } }
        /// <summary>
        /// KEA has three codes from 0x1010, and FORTEZZA_TIMESTAMP stands alone at 0x1020.
        /// </summary>
        public static Mechanism KEA_KEY_PAIR_GEN { get { return new Mechanism(0x00001010); } }
        public static Mechanism KEA_KEY_DERIVE { get { return new Mechanism(0x00001011); } }
        public static Mechanism KEA_DERIVE { get { return new Mechanism(0x00001012); } }
        public static Mechanism FORTEZZA_TIMESTAMP { get { return new Mechanism(0x00001020); } }
        /// <summary>
        /// BATON covers 0x1030 to 0x1036, key generation first.
        /// </summary>
        public static Mechanism BATON_KEY_GEN { get { return new Mechanism(0x00001030); } }
        public static Mechanism BATON_ECB128 { get { return new Mechanism(0x00001031); } }
        public static Mechanism BATON_ECB96 { get { return new Mechanism(0x00001032); } }
        public static Mechanism BATON_CBC128 { get { return new Mechanism(0x00001033); } }
        public static Mechanism BATON_COUNTER { get { return new Mechanism(0x00001034); } }
        public static Mechanism BATON_SHUFFLE { get { return new Mechanism(0x00001035); } }
        public static Mechanism BATON_WRAP { get { return new Mechanism(0x00001036); } }
        /// <summary>
        /// Elliptic-curve codes fill 0x1040 to 0x1057: key-pair generation, raw ECDSA, then ECDSA
        /// with each hash in ascending size, the derive and wrap codes, and the Edwards pair at
        /// 0x1055 and 0x1057 with 0x1056 carried by no property.
        /// </summary>
        public static Mechanism EC_KEY_PAIR_GEN { get { return new Mechanism(0x00001040); } }
        public static Mechanism ECDSA { get { return new Mechanism(0x00001041); } }
        public static Mechanism ECDSA_SHA1 { get { return new Mechanism(0x00001042); } }
        public static Mechanism ECDSA_SHA224 { get { return new Mechanism(0x00001043); } }
        public static Mechanism ECDSA_SHA256 { get { return new Mechanism(0x00001044); } }
        public static Mechanism ECDSA_SHA384 { get { return new Mechanism(0x00001045); } }
        public static Mechanism ECDSA_SHA512 { get { return new Mechanism(0x00001046); } }
        /// <summary>
        /// ECDH derivation and the two AES key-wrap codes follow at 0x1050 to 0x1054;
        /// RSA_AES_KEY_WRAP sits in this elliptic-curve block by number even though its name is
        /// RSA.
        /// </summary>
        public static Mechanism ECDH1_DERIVE { get { return new Mechanism(0x00001050); } }
        public static Mechanism ECDH1_COFACTOR_DERIVE { get { return new Mechanism(0x00001051); } }
        public static Mechanism ECMQV_DERIVE { get { return new Mechanism(0x00001052); } }
        public static Mechanism ECDH_AES_KEY_WRAP { get { return new Mechanism(0x00001053); } }
        public static Mechanism RSA_AES_KEY_WRAP { get { return new Mechanism(0x00001054); } }
        public static Mechanism EC_EDWARDS_KEY_PAIR_GEN { get { return new Mechanism(0x00001055); } }
        public static Mechanism EDDSA { get { return new Mechanism(0x00001057); } }
        /// <summary>
        /// JUNIPER mirrors BATON's layout at 0x1060 to 0x1065, without the ECB96 slot.
        /// </summary>
        public static Mechanism JUNIPER_KEY_GEN { get { return new Mechanism(0x00001060); } }
        public static Mechanism JUNIPER_ECB128 { get { return new Mechanism(0x00001061); } }
        public static Mechanism JUNIPER_CBC128 { get { return new Mechanism(0x00001062); } }
        public static Mechanism JUNIPER_COUNTER { get { return new Mechanism(0x00001063); } }
        public static Mechanism JUNIPER_SHUFFLE { get { return new Mechanism(0x00001064); } }
        public static Mechanism JUNIPER_WRAP { get { return new Mechanism(0x00001065); } }
        /// <summary>
        /// FASTHASH is the only code in the 0x1070 block.
        /// </summary>
        public static Mechanism FASTHASH { get { return new Mechanism(0x00001070); } }
        /// <summary>
        /// AES spans two ranges: 0x1080 to 0x108E for key generation, the common modes and the
        /// MACs, and 0x2104 to 0x210A further down for the feedback modes and key wrapping.
        /// </summary>
        public static Mechanism AES_KEY_GEN { get { return new Mechanism(0x00001080); } }
        public static Mechanism AES_ECB { get { return new Mechanism(0x00001081); } }
        public static Mechanism AES_CBC { get { return new Mechanism(0x00001082); } }
        public static Mechanism AES_MAC { get { return new Mechanism(0x00001083); } }
        public static Mechanism AES_MAC_GENERAL { get { return new Mechanism(0x00001084); } }
        public static Mechanism AES_CBC_PAD { get { return new Mechanism(0x00001085); } }
        public static Mechanism AES_CTR { get { return new Mechanism(0x00001086); } }
        /// <summary>
        /// Like every entry here, AES_GCM and AES_CCM come back with a null Parameter; whatever
        /// parameter object a caller uses has to be assigned to the returned instance.
        /// </summary>
        public static Mechanism AES_GCM { get { return new Mechanism(0x00001087); } }
        public static Mechanism AES_CCM { get { return new Mechanism(0x00001088); } }
        public static Mechanism AES_CTS { get { return new Mechanism(0x00001089); } }
        public static Mechanism AES_CMAC { get { return new Mechanism(0x0000108A); } }
        public static Mechanism AES_CMAC_GENERAL { get { return new Mechanism(0x0000108B); } }
        public static Mechanism AES_XCBC_MAC { get { return new Mechanism(0x0000108C); } }
        public static Mechanism AES_XCBC_MAC_96 { get { return new Mechanism(0x0000108D); } }
        public static Mechanism AES_GMAC { get { return new Mechanism(0x0000108E); } }
        /// <summary>
        /// Blowfish and Twofish interleave in 0x1090 to 0x1095: key generators and CBC first, then
        /// the two padded CBC forms.
        /// </summary>
        public static Mechanism BLOWFISH_KEY_GEN { get { return new Mechanism(0x00001090); } }
        public static Mechanism BLOWFISH_CBC { get { return new Mechanism(0x00001091); } }
        public static Mechanism TWOFISH_KEY_GEN { get { return new Mechanism(0x00001092); } }
        public static Mechanism TWOFISH_CBC { get { return new Mechanism(0x00001093); } }
        public static Mechanism BLOWFISH_CBC_PAD { get { return new Mechanism(0x00001094); } }
        public static Mechanism TWOFISH_CBC_PAD { get { return new Mechanism(0x00001095); } }
        /// <summary>
        /// The ENCRYPT_DATA derivation codes for DES, DES3 and AES run from 0x1100 to 0x1105, apart
        /// from the Camellia, ARIA and SEED ones placed with their ciphers.
        /// </summary>
        public static Mechanism DES_ECB_ENCRYPT_DATA { get { return new Mechanism(0x00001100); } }
        public static Mechanism DES_CBC_ENCRYPT_DATA { get { return new Mechanism(0x00001101); } }
        public static Mechanism DES3_ECB_ENCRYPT_DATA { get { return new Mechanism(0x00001102); } }
        public static Mechanism DES3_CBC_ENCRYPT_DATA { get { return new Mechanism(0x00001103); } }
        public static Mechanism AES_ECB_ENCRYPT_DATA { get { return new Mechanism(0x00001104); } }
        public static Mechanism AES_CBC_ENCRYPT_DATA { get { return new Mechanism(0x00001105); } }
        /// <summary>
        /// GOST codes occupy three blocks: R 34.10 at 0x1200 to 0x1204, R 34.11 at 0x1210 and
        /// 0x1211, and 28147 at 0x1220 to 0x1224.
        /// </summary>
        public static Mechanism GOSTR3410_KEY_PAIR_GEN { get { return new Mechanism(0x00001200); } }
        public static Mechanism GOSTR3410 { get { return new Mechanism(0x00001201); } }
        public static Mechanism GOSTR3410_WITH_GOSTR3411 { get { return new Mechanism(0x00001202); } }
        public static Mechanism GOSTR3410_KEY_WRAP { get { return new Mechanism(0x00001203); } }
        public static Mechanism GOSTR3410_DERIVE { get { return new Mechanism(0x00001204); } }
        public static Mechanism GOSTR3411 { get { return new Mechanism(0x00001210); } }
        public static Mechanism GOSTR3411_HMAC { get { return new Mechanism(0x00001211); } }
        public static Mechanism GOST28147_KEY_GEN { get { return new Mechanism(0x00001220); } }
        public static Mechanism GOST28147_ECB { get { return new Mechanism(0x00001221); } }
        public static Mechanism GOST28147 { get { return new Mechanism(0x00001222); } }
        public static Mechanism GOST28147_MAC { get { return new Mechanism(0x00001223); } }
        public static Mechanism GOST28147_KEY_WRAP { get { return new Mechanism(0x00001224); } }
        /// <summary>
        /// Domain-parameter generation starts a new range at 0x2000 and runs to 0x2004.
        /// </summary>
        public static Mechanism DSA_PARAMETER_GEN { get { return new Mechanism(0x00002000); } }
        public static Mechanism DH_PKCS_PARAMETER_GEN { get { return new Mechanism(0x00002001); } }
        public static Mechanism X9_42_DH_PARAMETER_GEN { get { return new Mechanism(0x00002002); } }
        public static Mechanism DSA_PROBABLISTIC_PARAMETER_GEN { get { return new Mechanism(0x00002003); } }
        public static Mechanism DSA_SHAWE_TAYLOR_PARAMETER_GEN { get { return new Mechanism(0x00002004); } }
        /// <summary>
        /// The second AES range: feedback modes from 0x2104 to 0x2108, then key wrap without and
        /// with padding at 0x2109 and 0x210A.
        /// </summary>
        public static Mechanism AES_OFB { get { return new Mechanism(0x00002104); } }
        public static Mechanism AES_CFB64 { get { return new Mechanism(0x00002105); } }
        public static Mechanism AES_CFB8 { get { return new Mechanism(0x00002106); } }
        public static Mechanism AES_CFB128 { get { return new Mechanism(0x00002107); } }
        public static Mechanism AES_CFB1 { get { return new Mechanism(0x00002108); } }
        /// <summary>
        /// A new property must use a code not already in the list, or MechanismName may return
        /// either name; check against every range, since AES alone is split across the 0x1080 and
        /// 0x2100 blocks.
        /// </summary>
        public static Mechanism AES_KEY_WRAP { get { return new Mechanism(0x00002109); } }
        public static Mechanism AES_KEY_WRAP_PAD { get { return new Mechanism(0x0000210A); } }
        /// <summary>
        /// 0x4002 is the largest code listed; any higher code set through a constructor or
        /// MechanismType falls through to the unrecognized name.
        /// </summary>
        public static Mechanism RSA_PKCS_TPM_1_1 { get { return new Mechanism(0x00004001); } }
        public static Mechanism RSA_PKCS_OAEP_TPM_1_1 { get { return new Mechanism(0x00004002); } }
    }   // end of Mechanism class
} // End of the namespace Jaldelio.NCryptoki
