/*
 * Wraps one PKCS #11 object, named by a session and an object handle, behind the managed
 * INCryptokiMngd interface. Create is the factory: it reads CKA_CLASS and, for certificates, keys
 * and hardware features, a second type attribute, then builds the most specific wrapper and stamps
 * the class code on it. Size and Copy call into the library with the stored session and handle and
 * turn any non-Ok return code into a CryptokiException; Copy passes its new handle back through
 * Create. ConstantName turns class codes into readable names by reflection, with a hex fallback.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("75A8DDBC-11D1-4D3E-B39A-E1E8000594D6")]
    [ComVisible(true)]
    public class CryptokiObject : ICryptokiObject {
        /// <summary>
        /// Library through which Size and Copy reach the token; Create hands the same instance on
        /// to every object it builds.
        /// </summary>
        INCryptokiMngd m_cryptoki;
        int m_session;
        /// <summary>
        /// Object handle; together with m_session it identifies the object in every library call
        /// this class makes.
        /// </summary>
        int m_handle;
        /// <summary>
        /// Object class code; it stays zero until Create or a subclass assigns it, because the
        /// constructor never sets it.
        /// </summary>
        int m_class;
        AttributeSet m_attributes;

        internal CryptokiObject(int session, int handle, INCryptokiMngd cryptoki) {
            m_session = session;
            m_handle = handle;
            m_cryptoki = cryptoki;
            // Each wrapper owns its own AttributeSet, separate from the one Create builds only to
            // choose the type.
            m_attributes = new AttributeSet(session, handle, cryptoki);
        }

        /// <summary>
        /// Reads the object's class (and key, certificate or feature type) and returns the typed object.
        /// </summary>
        internal static CryptokiObject Create(int session, int handle, INCryptokiMngd cryptoki) {
            AttributeSet attributes = new AttributeSet(session, handle, cryptoki);
            // The cast requires CKA_CLASS to come back as a boxed int; any other value type throws
            // InvalidCastException before any wrapper is built.
            int objClass = (int)attributes[ObjectAttribute.CKA_CLASS].AttributeValue;
            CryptokiObject obj;
            switch (objClass) {
                case ObjectClass.CKO_DATA:
                    obj = new Data(session, handle, cryptoki);
                    break;
                case ObjectClass.CKO_CERTIFICATE:
                    // Certificates and keys need a second attribute to pick a subclass; unknown
                    // subtypes fall back to the plain Certificate, PublicKey or PrivateKey
                    // wrapper.
                    switch ((int)attributes[ObjectAttribute.CKA_CERTIFICATE_TYPE].AttributeValue) {
                        case CertificateType.CKC_X_509:
                            obj = new X509Certificate(session, handle, cryptoki);
                            break;
                        case CertificateType.CKC_X_509_ATTR_CERT:
                            obj = new X509AttributeCertificate(session, handle, cryptoki);
                            break;
                        default:
                            obj = new Certificate(session, handle, cryptoki);
                            break;
                    }
                    break;
                case ObjectClass.CKO_PUBLIC_KEY:
                    switch ((int)attributes[ObjectAttribute.CKA_KEY_TYPE].AttributeValue) {
                        case Key.CKK_RSA: obj = new RSAPublicKey(session, handle, cryptoki); break;
                        case Key.CKK_DSA: obj = new DSAPublicKey(session, handle, cryptoki); break;
                        case Key.CKK_DH: obj = new DHPublicKey(session, handle, cryptoki); break;
                        case Key.CKK_EC: obj = new ECPublicKey(session, handle, cryptoki); break;
                        case Key.CKK_X9_42_DH: obj = new X942DHPublicKey(session, handle, cryptoki); break;
                        case Key.CKK_KEA: obj = new KEAPublicKey(session, handle, cryptoki); break;
                        default: obj = new PublicKey(session, handle, cryptoki); break;
                    }
                    break;
                case ObjectClass.CKO_PRIVATE_KEY:
                    switch ((int)attributes[ObjectAttribute.CKA_KEY_TYPE].AttributeValue) {
                        case Key.CKK_RSA: obj = new RSAPrivateKey(session, handle, cryptoki); break;
                        case Key.CKK_DSA: obj = new DSAPrivateKey(session, handle, cryptoki); break;
                        case Key.CKK_DH: obj = new DHPrivateKey(session, handle, cryptoki); break;
                        case Key.CKK_EC: obj = new ECPrivateKey(session, handle, cryptoki); break;
                        case Key.CKK_X9_42_DH: obj = new X942DHPrivateKey(session, handle, cryptoki); break;
                        case Key.CKK_KEA: obj = new KEAPrivateKey(session, handle, cryptoki); break;
                        default: obj = new PrivateKey(session, handle, cryptoki); break;
                    }
                    break;
                case ObjectClass.CKO_SECRET_KEY:
                    obj = new SecretKey(session, handle, cryptoki);
                    break;
                case ObjectClass.CKO_HW_FEATURE:
                    // Only the clock feature has its own wrapper; every other hardware feature
                    // type becomes a generic HardwareFeature.
                    if ((int)attributes[ObjectAttribute.CKA_HW_FEATURE_TYPE].AttributeValue == HardwareFeature.CKH_CLOCK) {
                        obj = new Clock(session, handle, cryptoki);
                    } else {
                        obj = new HardwareFeature(session, handle, cryptoki);
                    }
                    break;
                case ObjectClass.CKO_DOMAIN_PARAMETERS:
                    obj = new DomainParameters(session, handle, cryptoki);
                    break;
                default:
                    // A class code outside the handled ones still yields a usable base
                    // CryptokiObject instead of failing.
                    obj = new CryptokiObject(session, handle, cryptoki);
                    break;
            }
            // Set here, after construction, so the wrapper reports the code read from the token
            // whichever branch built it.
            obj.m_class = objClass;
            return obj;
        }

        /// <summary>
        /// Name, without its prefix, of the public constant of type t that starts with prefix and has the given value.
        /// </summary>
        internal static string ConstantName(Type t, string prefix, int value) {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Static | BindingFlags.Public)) {
                // The is check skips non-int static fields; the first matching field reflection
                // returns wins, so a field CKO_DATA equal to value yields "DATA".
                if (field.Name.StartsWith(prefix) && field.GetValue(null) is int && (int)field.GetValue(null) == value) {
                    return field.Name.Substring(prefix.Length);
                }
            }
            // With no match, value -1 gives "Unrecognized 0xFFFFFFFF".
            return "Unrecognized 0x" + string.Format("{0:X8}", value);
        }

        public AttributeSet Attributes {
            get { return m_attributes; }
        }

        public int Handle {
            get { return m_handle; }
        }

        public int Class {
            get { return m_class; }
            protected set { m_class = value; }
        }

        public string ClassName {
            get { return ConstantName(typeof(ObjectClass), "CKO_", m_class); }
        }

        public int Size {
            get {
                int size;
                // The size is fetched from the library on every read, never cached.
                int rv = m_cryptoki.C_GetObjectSize(m_session, m_handle, out size);
                if (rv != (int)Err.Ok) {
                    throw new CryptokiException(rv);
                }
                return size;
            }
        }

        public CryptokiObject Copy(CryptokiCollection attList) {
            int handle;
            // attList is the attribute template for the copy, which is made in this object's own
            // session.
            int rv = m_cryptoki.C_CopyObject(m_session, m_handle, attList, out handle);
            if (rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }
            // The new handle is typed afresh by Create, so the copy's wrapper follows the
            // attributes the copy actually has.
            return Create(m_session, handle, m_cryptoki);
        }
    }
}
