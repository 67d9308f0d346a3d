/*
 * Wraps one open session on a token's slot and forwards each operation to the managed provider
 * together with the stored session handle. The constructor opens the session first and only then
 * creates the CryptokiObjects bound to that handle. The handle stays the same for the object's
 * lifetime. Two error styles are mixed: methods returning int hand back the provider's return code
 * unchanged, while methods returning bytes or keys throw CryptokiException on any non-Ok code.
 * Multi-part operations take an Init call first, then either one single-shot call or a series of
 * Update calls closed by a Final call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
	    Guid("C7E3B2FC-7541-4a99-ADDF-C167CB40F46F")]
    [ComVisible(true)]
    public class Session : ISession {
        /// <summary>
        /// User types for Login, with PKCS#11 values.
        /// </summary>
        public const int CKU_SO = 0x00000000;
        public const int CKU_USER = 0x00000001;
        public const int CKU_CONTEXT_SPECIFIC = 0x00000002;

        /// <summary>
        /// Session flags for OpenSession, combined with OR. For example, CKF_RW_SESSION |
        /// CKF_SERIAL_SESSION gives 0x6, a read-write serial session.
        /// </summary>
        public const int CKF_RW_SESSION = 0x00000002;
        public const int CKF_SERIAL_SESSION = 0x00000004;

        int m_session;
        INCryptokiMngd m_provider;
        int m_flags;
        int m_slotId;
        /// <summary>
        /// Starts false and is set only by a Close that succeeds.
        /// </summary>
        bool m_closed;
        Token m_token;
        CryptokiObjects m_objs;

        /// <summary>
        /// If C_OpenSession fails, the exception is thrown before any field is set, so no partly
        /// built Session is returned.
        /// </summary>
        internal Session(Token t, int flags, object app, Delegate notify, INCryptokiMngd cryptoki) {
            int session;

            m_provider = cryptoki;
            int rv = m_provider.C_OpenSession(t.Slot.SlotID, flags, out session);
            if (rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }

            m_objs = new CryptokiObjects(session, m_provider);

            m_session = session;
            m_flags = flags;
            m_slotId = t.Slot.SlotID;
            m_token = t;
        }

        public Token Token {
            get { return m_token; }
        }

        /// <summary>
        /// Builds a new SessionInfo on each read, so every check is a fresh provider query and can
        /// throw CryptokiException.
        /// </summary>
        public bool IsLoggedIn {
            get {
                return Info.IsLoggedIn;
            }
        }

        public bool IsOpen {
            get {
                return !m_closed;
            }
        }

        public CryptokiObjects Objects {
            get { return m_objs; }
        }

        /// <summary>
        /// Not cached. Each read returns a new snapshot of the session state.
        /// </summary>
        public SessionInfo Info {
            get {
                return new SessionInfo(m_session, m_provider);
            }
        }

        /// <summary>
        /// A failing close returns the provider code and leaves IsOpen true. Only an Ok result
        /// marks the session closed.
        /// </summary>
        public int Close() {
            int rv = m_provider.C_CloseSession(m_session);
            if (rv != (int)Err.Ok) {
                return rv;
            }
            m_closed = true;
            return (int)Err.Ok;
        }

        /// <summary>
        /// Both PINs are converted with Encoding.Default, so the bytes sent depend on the machine's
        /// default encoding. A null PIN makes GetBytes throw ArgumentNullException. Use the byte[]
        /// overload to control the exact bytes.
        /// </summary>
        public int SetPIN(string oldPin, string newPin) {
            byte[] aOldPin = Encoding.Default.GetBytes(oldPin);
            byte[] aNewPin = Encoding.Default.GetBytes(newPin);

            return m_provider.C_SetPIN(m_session, aOldPin, aNewPin);
        }

        public int SetPIN(
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] oldPin, 
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] newPin) {
            return m_provider.C_SetPIN(m_session, oldPin, newPin);
        }

        /// <summary>
        /// Passes the string straight to the provider, unlike SetPIN and InitPIN, which encode it
        /// here first.
        /// </summary>
        public int Login(int userType, string pin) {
            return m_provider.C_Login(m_session, userType, pin);
        }

        public int Login(int userType, [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pin) {
            return m_provider.C_Login(m_session, userType, pin);
        }

        public int Logout() {
            return m_provider.C_Logout(m_session);
        }

        public int InitPIN(string pin) {
            byte[] aPin = Encoding.Default.GetBytes(pin);
            return m_provider.C_InitPIN(m_session, aPin);
        }

        public int InitPIN([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pin) {
            return m_provider.C_InitPIN(m_session, pin);
        }

        /// <summary>
        /// Starts a sign operation. Follow it with one Sign call, or with SignUpdate calls and then
        /// SignFinal. A null key throws NullReferenceException when its Handle is read.
        /// </summary>
        public int SignInit(Mechanism mech, Key key) {
            return m_provider.C_SignInit(m_session, mech, key.Handle);
        }

        public int SignUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            return m_provider.C_SignUpdate(m_session, data);
        }

        /// <summary>
        /// The signature is collected in a list handed to the provider and is turned into an array
        /// only after an Ok return. Any other code is thrown.
        /// </summary>
        public byte[] Sign([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> signature = new List<byte>();
            long rv = m_provider.C_Sign(m_session, data, signature);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return signature.ToArray();
        }

        public byte[] SignFinal() {
            List<byte> signature = new List<byte>();
            long rv = m_provider.C_SignFinal(m_session, signature);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return signature.ToArray();
        }

        public int SignRecoverInit(Mechanism mech, Key key) {
            return m_provider.C_SignRecoverInit(m_session, mech, key.Handle);
        }

        public byte[] SignRecover([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> signature = new List<byte>();
            long rv = m_provider.C_SignRecover(m_session, data, signature);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return signature.ToArray();
        }

        /// <summary>
        /// Starts encryption. Follow it with one Encrypt call, or with EncryptUpdate for each part
        /// and then EncryptFinal for any remaining output.
        /// </summary>
        public int EncryptInit(Mechanism mech, Key key) {
            return m_provider.C_EncryptInit(m_session, mech, key.Handle);
        }

        public byte[] Encrypt([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> encData = new List<byte>();
            long rv = m_provider.C_Encrypt(m_session, data, encData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return encData.ToArray();
        }

        public byte[] EncryptFinal() {
            List<byte> encData = new List<byte>();
            long rv = m_provider.C_EncryptFinal(m_session, encData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return encData.ToArray();
        }

        public byte[] EncryptUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> encData = new List<byte>();
            long rv = m_provider.C_EncryptUpdate(m_session, data, encData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return encData.ToArray();
        }

        /// <summary>
        /// The verify methods return the provider code instead of throwing, so the caller must
        /// check that code to learn whether verification passed.
        /// </summary>
        public int VerifyInit(Mechanism mech, Key key) {
            return m_provider.C_VerifyInit(m_session, mech, key.Handle);
        }

        public int VerifyUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            return m_provider.C_VerifyUpdate(m_session, data);
        }

        public int Verify([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data, [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] signature) {
            return m_provider.C_Verify(m_session, data, signature);
        }

        public int VerifyFinal([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] signature) {
            return m_provider.C_VerifyFinal(m_session, signature);
        }

        public int VerifyRecoverInit(Mechanism mech, Key key) {
            return m_provider.C_VerifyRecoverInit(m_session, mech, key.Handle);
        }

        public int VerifyRecover([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data, [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] signature) {
            return m_provider.C_VerifyRecover(m_session, data, signature);
        }

        /// <summary>
        /// Takes no key. Follow it with one Digest call, or with DigestUpdate calls and then
        /// DigestFinal.
        /// </summary>
        public int DigestInit(Mechanism mech) {
            return m_provider.C_DigestInit(m_session, mech);
        }

        public byte[] Digest([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> digestedData = new List<byte>();
            long rv = m_provider.C_Digest(m_session, data, digestedData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return digestedData.ToArray();
        }

        public byte[] DigestFinal() {
            List<byte> digestedData = new List<byte>();
            long rv = m_provider.C_DigestFinal(m_session, digestedData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return digestedData.ToArray();
        }

        public int DigestUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            return m_provider.C_DigestUpdate(m_session, data);
        }

        public byte[] DigestKey(Key key) {
            List<byte> keyDigest = new List<byte>();
            long rv = m_provider.C_DigestKey(m_session, key.Handle);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return keyDigest.ToArray();
        }

        public byte[] DigestEncryptUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data, Key key) {
            List<byte> encData = new List<byte>();
            long rv = m_provider.C_DigestEncryptUpdate(m_session, data, encData);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return encData.ToArray();
        }

        /// <summary>
        /// Starts decryption for one Decrypt call, or for DecryptUpdate calls followed by
        /// DecryptFinal.
        /// </summary>
        public int DecryptInit(Mechanism mech, Key key) {
            return m_provider.C_DecryptInit(m_session, mech, key.Handle);
        }

        public byte[] Decrypt([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> retData = new List<byte>();
            long rv = m_provider.C_Decrypt(m_session, data, retData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return retData.ToArray();
        }

        /// <summary>
        /// Builds the new key object from the returned handle and this session's handle. The cast
        /// throws InvalidCastException if Create returns an object that is not a Key. UnwrapKey and
        /// GenerateKey use the same pattern.
        /// </summary>
        public Key DeriveKey(Mechanism mechanism, Key baseKey, CryptokiCollection template) {
            int handle;
            long rv = m_provider.C_DeriveKey(m_session, mechanism, baseKey.Handle, template, out handle);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return (Key)CryptokiObject.Create(m_session, handle, m_provider);            
        }

        public byte[] DecryptUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> retData = new List<byte>();
            long rv = m_provider.C_DecryptUpdate(m_session, data, retData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return retData.ToArray();
        }

        public byte[] DecryptFinal() {
            List<byte> retData = new List<byte>();
            long rv = m_provider.C_DecryptFinal(m_session, retData);
            if (rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return retData.ToArray();
        }

        /// <summary>
        /// Each dual-function update (DecryptDigestUpdate, DecryptVerifyUpdate, SignEncryptUpdate)
        /// returns the bytes the provider produces for one part and throws on a non-Ok code.
        /// </summary>
        public byte[] DecryptDigestUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> retData = new List<byte>();
            long rv = m_provider.C_DecryptDigestUpdate(m_session, data, retData);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return retData.ToArray();
        }

        public byte[] DecryptVerifyUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> retData = new List<byte>();
            long rv = m_provider.C_DecryptVerifyUpdate(m_session, data, retData);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return retData.ToArray();
        }

        public byte[] SignEncryptUpdate([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data) {
            List<byte> signature = new List<byte>();
            long rv = m_provider.C_SignEncryptUpdate(m_session, data, signature);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return signature.ToArray();
        }

        /// <summary>
        /// Returns keyToWrap encrypted under wrappingKey with mech, as bytes.
        /// </summary>
        public byte[] WrapKey(Mechanism mech, Key wrappingKey, Key keyToWrap) {
            List<byte> data = new List<byte>();
            long rv = m_provider.C_WrapKey(m_session, mech, wrappingKey.Handle, keyToWrap.Handle, data);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return data.ToArray();
        }

        public Key UnwrapKey(Mechanism mech, Key unwrappingKey, [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] wrappedKey, CryptokiCollection attList) {
            int handle;
            long rv = m_provider.C_UnwrapKey(m_session, mech, unwrappingKey.Handle, wrappedKey, attList, out handle);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return (Key)CryptokiObject.Create(m_session, handle, m_provider);
        }

        public Key GenerateKey(Mechanism mech, CryptokiCollection attList) {
            int handle;
            long rv = m_provider.C_GenerateKey(m_session, mech, attList, out handle);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return (Key)CryptokiObject.Create(m_session, handle, m_provider);
        }

        /// <summary>
        /// Element 0 holds the public key and element 1 the private key, matching the order of the
        /// out handles.
        /// </summary>
        public Key[] GenerateKeyPair(Mechanism mech, CryptokiCollection attListPub, CryptokiCollection attListPri) {
            int handlePub, handlePri;
            long rv = m_provider.C_GenerateKeyPair(m_session, mech, attListPub, attListPri, out handlePub, out handlePri);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            Key[] pair = new Key[2];
            pair[0] = (Key)CryptokiObject.Create(m_session, handlePub, m_provider);
            pair[1] = (Key)CryptokiObject.Create(m_session, handlePri, m_provider);
            return pair;
        }

        /// <summary>
        /// len only sets the list's initial capacity; the list starts empty and the provider fills
        /// it. A negative len makes the List constructor throw ArgumentOutOfRangeException before
        /// any provider call.
        /// </summary>
        public byte[] GenerateRandom(int len) {
            List<byte> rand = new List<byte>(len);
            long rv = m_provider.C_GenerateRandom(m_session, rand, len);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return rand.ToArray();
        }

        public int GetFunctionStatus() {
            return m_provider.C_GetFunctionStatus(m_session);
        }

        /// <summary>
        /// Returns the saved state of the current operation. SetOperationState takes such bytes
        /// back along with the encryption and authentication keys.
        /// </summary>
        public byte[] GetOperationState() {
            List<byte> state = new List<byte>();
            long rv = m_provider.C_GetOperationState(m_session, state);
            if(rv != (long)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return state.ToArray();
        }

        public int SeedRandom([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] seed) {            
            return m_provider.C_SeedRandom(m_session, seed);
        }

        /// <summary>
        /// Both key arguments are read for their handles, so passing null for either throws
        /// NullReferenceException.
        /// </summary>
        public int SetOperationState([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] data, Key encKey, Key autKey) {
            return m_provider.C_SetOperationState(m_session, data, encKey.Handle, autKey.Handle);
        }
    }
}
