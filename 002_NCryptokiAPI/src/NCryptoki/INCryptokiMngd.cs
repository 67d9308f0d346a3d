/*
 * Declares the managed contract for a PKCS#11 (Cryptoki) module: one abstract method per C_
 * function plus attach and detach calls, each returning an int outcome. Sessions and objects
 * travel as int handles. Results such as slot lists, mechanism lists, found handles and output
 * bytes come back through caller-supplied collections or out parameters. Under the standard,
 * C_Initialize comes before the other C_ calls and C_Finalize ends their use. Cryptographic
 * operations on a session run as Init, then Update calls and Final, or as Init followed by one
 * single-shot call.
 */
namespace Jaldelio.NCryptoki
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public abstract class INCryptokiMngd
    {
        /// <summary>
        /// Attach2NativeCryptoki and Detach sit outside the C_ set and take no slot or session
        /// handles.
        /// </summary>
        public abstract int Attach2NativeCryptoki(String strCryptokiLib, String strLicensee, String strProductKey);
        public abstract int Detach();

        //Global/General functions
        public abstract int C_Initialize(bool multithreading);
        /// <summary>
        /// PKCS#11 defines this argument as reserved and requiring null, so callers pass
        /// IntPtr.Zero.
        /// </summary>
        public abstract int C_Finalize(IntPtr ptr);
        public abstract int C_GetInfo(CryptokiInfo pInfo);
        /// <summary>
        /// tokenPresent limits the list to slots holding a token, and the caller supplies the
        /// collection that receives the slots.
        /// </summary>
        public abstract int C_GetSlotList(bool tokenPresent, ICollection<Slot> slotList);
        public abstract int C_GetSlotInfo(int slotID, SlotInfo info);
        public abstract int C_GetTokenInfo(int slotID, TokenInfo tinfo);
        /// <summary>
        /// Waits for a slot event unless flags ask not to block, and reports the affected slot
        /// through slotID.
        /// </summary>
        public abstract int C_WaitForSlotEvent(int flags, out int slotID);
        public abstract int C_GetMechanismList(int slotID, List<int> mechList);
        public abstract int C_GetMechanismInfo(int slotID, int type, MechanismInfo mechInfo);
    
        //Session functions
        public abstract int C_OpenSession(int slotID, int flags, out int phSession);
        public abstract int C_GetSessionInfo(int hSession, SessionInfo info);
        public abstract int C_CloseSession(int hSession);
        public abstract int C_CloseAllSessions(int slotid);
        
        /// <summary>
        /// C_SetPIN and C_Login each come in a byte-list overload and a string overload, so a PIN
        /// can be passed either way.
        /// </summary>
        public abstract int C_SetPIN(int hSession, IList<byte> oldpin, IList<byte> newpin);
        public abstract int C_SetPIN(int hSession, String oldpin, String newpin);
        public abstract int C_InitPIN(int hSession, IList<byte> pin);
        public abstract int C_Login(int hSession, int userType, IList<byte> pin);
        public abstract int C_Login(int hSession, int userType, String pin);
        public abstract int C_Logout(int hSession);
        
        //Object management functions
        public abstract int C_CreateObject(int hSession, ICollection attrsColl, out int hObject);
        public abstract int C_DestroyObject(int hSession, int hObject);
        public abstract int C_CopyObject(int hSession, int hObject, ICollection attrsColl, out int phObject);
        /// <summary>
        /// A search runs in a fixed order: C_FindObjectsInit with the template, then C_FindObjects
        /// repeatedly with wanted as the most handles per call, then C_FindObjectsFinal. PKCS#11
        /// allows one active search per session.
        /// </summary>
        public abstract int C_FindObjectsInit(int hSession, ICollection attrsColl);
        public abstract int C_FindObjects(int hSession, int wanted, List<int> hObjects);
        public abstract int C_FindObjectsFinal(int hSession);
        public abstract int C_GetObjectSize(int hSession, int hObject, out int pSize);
        /// <summary>
        /// The attribute collection acts as the template whose values are read from, or written to,
        /// the object hObject.
        /// </summary>
        public abstract int C_GetAttributeValue(int hSession, int hObject, ICollection attrsColl);
        public abstract int C_SetAttributeValue(int hSession, int hObject, ICollection attrsColl);

        //Cryptographic functions
        public abstract int C_DigestInit(int hSession,Mechanism mech);
        public abstract int C_DigestUpdate(int hSession,IList<byte> part);
        public abstract int C_DigestFinal(int hSession,IList<byte> digest);
        public abstract int C_Digest(int hSession, IList<byte> data, IList<byte> digest);

        public abstract int C_SignInit(int hSession, Mechanism mech, int hKey);
        public abstract int C_SignUpdate(int hSession, IList<byte> part);
        public abstract int C_SignFinal(int hSession, IList<byte> signature);
        public abstract int C_Sign(int hSession, IList<byte> data, IList<byte> signature);

        /// <summary>
        /// The recover variants sign or verify in one pass, where the data is recoverable from the
        /// signature, and no Update or Final step is declared for them.
        /// </summary>
        public abstract int C_SignRecoverInit(int hSession, Mechanism mech, int hKey);
        public abstract int C_SignRecover(int hSession, IList<byte> data, IList<byte> signature);

        public abstract int C_VerifyInit(int hSession, Mechanism mech, int hKey);
        public abstract int C_VerifyUpdate(int hSession, IList<byte> part);
        public abstract int C_VerifyFinal(int hSession, IList<byte> signature);
        public abstract int C_Verify(int hSession, IList<byte> data, IList<byte> signature);

        public abstract int C_VerifyRecoverInit(int hSession, Mechanism mech, int hKey);
        public abstract int C_VerifyRecover(int hSession, IList<byte> data, IList<byte> signature);

        public abstract int C_EncryptInit(int hSession, Mechanism mech, int hKey);
        public abstract int C_EncryptUpdate(int hSession, IList<byte> part, IList<byte> encrypt);
        public abstract int C_EncryptFinal(int hSession, IList<byte> encrypt);
        public abstract int C_Encrypt(int hSession, IList<byte> data, IList<byte> encrypt);

        /// <summary>
        /// These dual-function updates combine two operations that their separate Init calls have
        /// already started on the session.
        /// </summary>
        public abstract int C_DigestEncryptUpdate(int hSession, IList<byte> part, IList<byte> encrypt);
        public abstract int C_SignEncryptUpdate(int hSession, IList<byte> part, IList<byte> encrypt);

        public abstract int C_DecryptInit(int hSession, Mechanism mech, int hKey);
        public abstract int C_DecryptUpdate(int hSession, IList<byte> part, IList<byte> decrypt);
        public abstract int C_DecryptDigestUpdate(int hSession, IList<byte> part, IList<byte> decrypt);
        public abstract int C_DecryptFinal(int hSession, IList<byte> decrypt);
        public abstract int C_Decrypt(int hSession, IList<byte> data, IList<byte> decrypt);
        
        public abstract int C_DecryptVerifyUpdate(int hSession, IList<byte> part, IList<byte> decrypt);

        //Key management functions
        public abstract int C_WrapKey(int hSession, Mechanism mech, int hWrappingKey, int hKey, IList<byte> wrappedKey);
        public abstract int C_UnwrapKey(int hSession, Mechanism pMechanism, int hUnwrappingKey, IList<byte> pWrappedKey, ICollection attrsColl, out int hKey);
        public abstract int C_DigestKey(int hSession, int hKey);

        public abstract int C_DeriveKey(int hSession, Mechanism pMechanism, int hBaseKey, ICollection pTemplate, out int phKey);
        public abstract int C_GenerateKey(int hSession, Mechanism pMechanism, ICollection pTemplate, out int phKey);
        /// <summary>
        /// Separate templates shape the public key and the private key, and each new handle comes
        /// back through its own out parameter.
        /// </summary>
        public abstract int C_GenerateKeyPair(int hSession, Mechanism pMechanism, ICollection pubKeyAttrsColl, ICollection priKeyAttrsColl, out int phPubKey, out int phPriKey);

        //Extra functions
        public abstract int C_CancelFunction(int hSession);
        public abstract int C_GetFunctionStatus(int hSession);
        public abstract int C_InitToken(int slotID, IList<byte> pin, String label);
        /// <summary>
        /// len gives the number of random bytes requested into the random list.
        /// </summary>
        public abstract int C_GenerateRandom(int hSession, IList<byte> random, int len);
        public abstract int C_SeedRandom(int hSession, IList<byte> pSeed);
        /// <summary>
        /// Saved state can later go back through C_SetOperationState, which also takes any
        /// encryption and authentication key handles the state needs.
        /// </summary>
        public abstract int C_GetOperationState(int hSession, IList<byte> pOperationState);
        public abstract int C_SetOperationState(int hSession, IList<byte> pOperationState, int hEncryptionKey, int hAuthenticationKey);
    }
}
