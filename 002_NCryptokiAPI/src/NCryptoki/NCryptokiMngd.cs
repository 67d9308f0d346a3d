/*
 * Implements the INCryptokiMngd calls over a native PKCS #11 module loaded by
 * Attach2NativeCryptoki. Each call translates the managed API's int handles, IList<byte> buffers
 * and ObjectAttribute collections into LowLevelAPI80 structures, and copies the results back.
 * Results come back as CK_RV codes cast to int. Shared helpers carry the repeated patterns: Output
 * does the length query and then the fetch, WithTemplate and WithMechanism build unmanaged
 * templates and mechanisms and free them in finally blocks, and Bytes and Length pass input
 * buffers. Attach2NativeCryptoki must run first, and PKCS #11 wants C_Initialize before the other
 * module functions; Detach drops the module, so later calls need a new attach.
 */
namespace Jaldelio.NCryptoki.CryptokiInternal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using Net.Pkcs11Interop.Common;
    using Net.Pkcs11Interop.LowLevelAPI80;
    using NativeULong = System.UInt64;

    /// <summary>
    /// Binding of <see cref="INCryptokiMngd"/> to a native PKCS #11 module through Pkcs11Interop's
    /// LowLevelAPI80 (CK_ULONG of 8 bytes, as on 64-bit Linux).
    /// </summary>
    internal class NCryptokiMngd : INCryptokiMngd
    {
        /// <summary>
        /// Signature shared by every PKCS #11 function that writes a variable-length output; a null
        /// buffer asks only for the length. A named delegate is needed because Func cannot declare
        /// a ref parameter.
        /// </summary>
        private delegate CKR OutputCall(byte[] output, ref NativeULong outputLen);
        /// <summary>
        /// Pkcs11Interop takes CK_MECHANISM by ref, so the lambdas handed to WithMechanism need
        /// this explicit delegate type with a ref parameter.
        /// </summary>
        private delegate CKR MechanismCall(ref CK_MECHANISM mech);

        /// <summary>
        /// The loaded module; null before Attach2NativeCryptoki succeeds and again after Detach, so
        /// any C_ call then fails with a NullReferenceException.
        /// </summary>
        private Pkcs11Library _library;

        /// <summary>
        /// strLicensee and strProductKey are not used here; only the module path matters.
        /// </summary>
        public override int Attach2NativeCryptoki(String strCryptokiLib, String strLicensee, String strProductKey)
        {
            try
            {
                _library = new Pkcs11Library(strCryptokiLib);
            }
            catch (Exception)
            {
                // Any load failure, such as a missing file or a library without the PKCS #11 entry
                // points, collapses into GeneralError, and the exception detail is dropped.
                return (int)Err.GeneralError;
            }
            return (int)Err.Ok;
        }

        public override int Detach()
        {
            // Disposing unloads the native module, so any session or object handle obtained
            // through it stops meaning anything.
            _library.Dispose();
            _library = null;
            return (int)Err.Ok;
        }

        #region Conversions

        // Handles and slot ids are CK_ULONGs that the callers keep in an int.
        private static NativeULong U(int value)
        {
            // Casting through uint keeps the 32-bit pattern instead of sign-extending. For
            // example, a handle 0x80000001 kept as the int -2147483647 becomes 2147483649, not
            // 0xFFFFFFFF80000001.
            return (uint)value;
        }

        private static string Text(byte[] padded)
        {
            // PKCS #11 info fields are fixed-width and blank-padded, so trailing spaces and any
            // NULs are cut. A 32-byte label "Token" plus 27 blanks becomes "Token".
            return Encoding.UTF8.GetString(padded).TrimEnd(' ', '\0');
        }

        private static string Version(CK_VERSION version)
        {
            // The version bytes go out as decimal text, so major 2 and minor 40 give "2.40".
            return version.Major[0] + "." + version.Minor[0];
        }

        private static byte[] Bytes(IList<byte> list)
        {
            // A null list, or one that already is a byte[], passes through with no copy; the
            // module then reads the caller's own array.
            if (list == null || list is byte[])
            {
                return (byte[])list;
            }
            // Any other IList<byte>, such as a List<byte>, is copied into a new array.
            return new List<byte>(list).ToArray();
        }

        private static NativeULong Length(IList<byte> list)
        {
            // Paired with Bytes so that a null buffer is passed with length 0.
            return (NativeULong)(list == null ? 0 : list.Count);
        }

        private static void Add(IList<byte> output, byte[] buffer, NativeULong length)
        {
            // Appends exactly length bytes, which may be fewer than buffer.Length when the second
            // call reports a shorter result.
            for (NativeULong i = 0; i < length; i++)
            {
                output.Add(buffer[i]);
            }
        }

        // Asks the module for the output length, then for the output, and adds it to the list.
        private static int Output(OutputCall call, IList<byte> output)
        {
            // First pass: the null buffer makes the module store only the needed size in length.
            NativeULong length = 0;
            CKR rv = call(null, ref length);
            if (rv != CKR.CKR_OK)
            {
                // The list is left untouched when the size query fails.
                return (int)rv;
            }
            byte[] buffer = new byte[length];
            // Second pass: length goes in as the buffer size and comes back as the bytes actually
            // written, which Add then uses.
            rv = call(buffer, ref length);
            if (rv == CKR.CKR_OK)
            {
                Add(output, buffer, length);
            }
            return (int)rv;
        }

        // Hands the mechanism, with its byte[] parameter if any, to the call.
        private static int WithMechanism(Mechanism mech, MechanismCall call)
        {
            // A parameter that is not a byte[] is passed as no parameter at all; CreateMechanism
            // copies a byte[] parameter into unmanaged memory.
            CK_MECHANISM ckMech = CkmUtils.CreateMechanism(U(mech.MechanismType), mech.Parameter as byte[]);
            try
            {
                return (int)call(ref ckMech);
            }
            finally
            {
                // Freed in finally so that the unmanaged copy of the parameter is released even
                // when the call throws.
                UnmanagedMemory.Free(ref ckMech.Parameter);
            }
        }

        // Builds a template from ObjectAttributes; a CK_ULONG attribute held in 4 bytes goes as 8.
        private static CK_ATTRIBUTE[] Template(ICollection attrsColl)
        {
            List<CK_ATTRIBUTE> template = new List<CK_ATTRIBUTE>();
            if (attrsColl != null)
            {
                foreach (ObjectAttribute attr in attrsColl)
                {
                    byte[] value = attr.RawValue;
                    // An int attribute serialized as 4 bytes would be the wrong size for an 8-byte
                    // CK_ULONG. Resizing appends four zero bytes, so 03 00 00 00 becomes 03 00 00
                    // 00 00 00 00 00. Other sizes and non-int values go unchanged.
                    if (value != null && value.Length == 4 && attr.AttributeValue is int)
                    {
                        Array.Resize(ref value, 8);
                    }
                    // CreateAttribute copies the value into unmanaged memory that Free must
                    // release later.
                    template.Add(CkaUtils.CreateAttribute(U(attr.AttributeType), value));
                }
            }
            // A null collection gives an empty template, so the module is told there are 0
            // attributes.
            return template.ToArray();
        }

        private static void Free(CK_ATTRIBUTE[] template)
        {
            for (int i = 0; i < template.Length; i++)
            {
                // Each value allocated by CreateAttribute or by Allocate is released, whether or
                // not the call succeeded.
                UnmanagedMemory.Free(ref template[i].value);
            }
        }

        private static int WithTemplate(ICollection attrsColl, Func<CK_ATTRIBUTE[], CKR> call)
        {
            CK_ATTRIBUTE[] template = Template(attrsColl);
            try
            {
                return (int)call(template);
            }
            finally
            {
                // The template is freed in finally, so the unmanaged attribute values never
                // outlive the call, even on an exception.
                Free(template);
            }
        }

        #endregion

        //Global/General functions
        public override int C_Initialize(bool multithreading)
        {
            // Null arguments tell the module that the application makes no threaded calls.
            CK_C_INITIALIZE_ARGS args = null;
            if (multithreading)
            {
                args = new CK_C_INITIALIZE_ARGS();
                // With OS locking allowed, the module may guard itself with the operating system's
                // own locking primitives for calls from several threads.
                args.Flags = CKF.CKF_OS_LOCKING_OK;
            }
            return (int)_library.C_Initialize(args);
        }

        public override int C_Finalize(IntPtr ptr)
        {
            return (int)_library.C_Finalize(ptr);
        }

        public override int C_GetInfo(CryptokiInfo pInfo)
        {
            CK_INFO info = new CK_INFO();
            CKR rv = _library.C_GetInfo(ref info);
            if (rv == CKR.CKR_OK)
            {
                pInfo.Version = Version(info.CryptokiVersion);
                pInfo.ManufacturerID = Text(info.ManufacturerId);
                pInfo.Flags = (int)info.Flags;
                pInfo.LibDescription = Text(info.LibraryDescription);
                pInfo.LibVersion = Version(info.LibraryVersion);
            }
            return (int)rv;
        }

        public override int C_GetSlotList(bool tokenPresent, ICollection<Slot> slotList)
        {
            NativeULong count = 0;
            // Size query: count receives the number of slots and nothing is written.
            CKR rv = _library.C_GetSlotList(tokenPresent, null, ref count);
            if (rv != CKR.CKR_OK)
            {
                return (int)rv;
            }
            NativeULong[] slots = new NativeULong[count];
            // The second call may lower count if slots changed in between, so the loop below runs
            // only to the returned count.
            rv = _library.C_GetSlotList(tokenPresent, slots, ref count);
            // Slots are added only when the second call succeeds; on any error the list stays
            // unchanged.
            for (NativeULong i = 0; rv == CKR.CKR_OK && i < count; i++)
            {
                // Each Slot keeps this binding so that its own calls come back through the same
                // module.
                slotList.Add(new Slot((int)slots[i], this));
            }
            return (int)rv;
        }

        public override int C_GetSlotInfo(int slotID, SlotInfo info)
        {
            CK_SLOT_INFO slotInfo = new CK_SLOT_INFO();
            // The info fields are copied only when rv is CKR_OK; otherwise the caller's object
            // keeps its old values.
            CKR rv = _library.C_GetSlotInfo(U(slotID), ref slotInfo);
            if (rv == CKR.CKR_OK)
            {
                info.Description = Text(slotInfo.SlotDescription);
                info.ManufacturerID = Text(slotInfo.ManufacturerId);
                info.Flags = (int)slotInfo.Flags;
                info.HardwareVersion = Version(slotInfo.HardwareVersion);
                info.FirmwareVersion = Version(slotInfo.FirmwareVersion);
            }
            return (int)rv;
        }

        public override int C_GetTokenInfo(int slotID, TokenInfo tinfo)
        {
            CK_TOKEN_INFO info = new CK_TOKEN_INFO();
            CKR rv = _library.C_GetTokenInfo(U(slotID), ref info);
            if (rv == CKR.CKR_OK)
            {
                tinfo.Label = Text(info.Label);
                tinfo.ManufacturerID = Text(info.ManufacturerId);
                tinfo.Model = Text(info.Model);
                tinfo.SerialNumber = Text(info.SerialNumber);
                tinfo.Flags = (int)info.Flags;
                // These CK_ULONG counts are cast to int unchecked, keeping the low 32 bits, so a
                // value whose bits are all one, such as CK_UNAVAILABLE_INFORMATION, reads back as
                // -1.
                tinfo.MaxSessionCount = (int)info.MaxSessionCount;
                tinfo.SessionCount = (int)info.SessionCount;
                tinfo.MaxRWSessionCount = (int)info.MaxRwSessionCount;
                tinfo.RWSessionCount = (int)info.RwSessionCount;
                tinfo.MaxPINLen = (int)info.MaxPinLen;
                tinfo.MinPINLen = (int)info.MinPinLen;
                tinfo.TotalPublicMemory = (int)info.TotalPublicMemory;
                tinfo.FreePublicMemory = (int)info.FreePublicMemory;
                tinfo.TotalPrivateMemory = (int)info.TotalPrivateMemory;
                tinfo.FreePrivateMemory = (int)info.FreePrivateMemory;
                tinfo.HardwareVersion = Version(info.HardwareVersion);
                tinfo.FirmwareVersion = Version(info.FirmwareVersion);
                tinfo.UTCTime = Text(info.UtcTime);
            }
            return (int)rv;
        }

        public override int C_WaitForSlotEvent(int flags, out int slotID)
        {
            NativeULong slot = 0;
            // The null reserved pointer follows the PKCS #11 calling rules; flags chooses whether
            // the wait blocks.
            CKR rv = _library.C_WaitForSlotEvent(U(flags), ref slot, IntPtr.Zero);
            // The out value is set even on failure, where it is whatever the module left, starting
            // from 0.
            slotID = (int)slot;
            return (int)rv;
        }

        public override int C_GetMechanismList(int slotID, List<int> mechList)
        {
            NativeULong count = 0;
            // Same two-call pattern as C_GetSlotList: count first, then the mechanism types.
            CKR rv = _library.C_GetMechanismList(U(slotID), null, ref count);
            if (rv != CKR.CKR_OK)
            {
                return (int)rv;
            }
            CKM[] mechs = new CKM[count];
            rv = _library.C_GetMechanismList(U(slotID), mechs, ref count);
            for (NativeULong i = 0; rv == CKR.CKR_OK && i < count; i++)
            {
                // Vendor-defined types at or above 0x80000000 come out as negative ints.
                mechList.Add((int)mechs[i]);
            }
            return (int)rv;
        }

        public override int C_GetMechanismInfo(int slotID, int type, MechanismInfo mechInfo)
        {
            CK_MECHANISM_INFO info = new CK_MECHANISM_INFO();
            // Casting through uint lets a negative int name a vendor-defined mechanism at
            // 0x80000000 or above.
            CKR rv = _library.C_GetMechanismInfo(U(slotID), (CKM)(uint)type, ref info);
            if (rv == CKR.CKR_OK)
            {
                mechInfo.MinKeySize = (int)info.MinKeySize;
                mechInfo.MaxKeySize = (int)info.MaxKeySize;
                mechInfo.Flags = (int)info.Flags;
            }
            return (int)rv;
        }

        //Session functions
        public override int C_OpenSession(int slotID, int flags, out int phSession)
        {
            NativeULong session = 0;
            // Both the application pointer and the notify callback are null, so the module sends
            // no session notifications.
            CKR rv = _library.C_OpenSession(U(slotID), U(flags), IntPtr.Zero, IntPtr.Zero, ref session);
            phSession = (int)session;
            return (int)rv;
        }

        public override int C_GetSessionInfo(int hSession, SessionInfo info)
        {
            CK_SESSION_INFO sessionInfo = new CK_SESSION_INFO();
            CKR rv = _library.C_GetSessionInfo(U(hSession), ref sessionInfo);
            if (rv == CKR.CKR_OK)
            {
                info.SlotID = (int)sessionInfo.SlotId;
                info.State = (int)sessionInfo.State;
                info.Flags = (int)sessionInfo.Flags;
                info.DeviceError = (int)sessionInfo.DeviceError;
            }
            return (int)rv;
        }

        public override int C_CloseSession(int hSession)
        {
            return (int)_library.C_CloseSession(U(hSession));
        }

        public override int C_CloseAllSessions(int slotid)
        {
            return (int)_library.C_CloseAllSessions(U(slotid));
        }

        public override int C_SetPIN(int hSession, IList<byte> oldpin, IList<byte> newpin)
        {
            return (int)_library.C_SetPIN(U(hSession), Bytes(oldpin), Length(oldpin), Bytes(newpin), Length(newpin));
        }

        public override int C_SetPIN(int hSession, String oldpin, String newpin)
        {
            // The PINs are encoded in the platform's default encoding, so non-ASCII PINs may give
            // different bytes on different systems.
            return C_SetPIN(hSession, Encoding.Default.GetBytes(oldpin), Encoding.Default.GetBytes(newpin));
        }

        public override int C_InitPIN(int hSession, IList<byte> pin)
        {
            return (int)_library.C_InitPIN(U(hSession), Bytes(pin), Length(pin));
        }

        public override int C_Login(int hSession, int userType, IList<byte> pin)
        {
            return (int)_library.C_Login(U(hSession), (CKU)(uint)userType, Bytes(pin), Length(pin));
        }

        public override int C_Login(int hSession, int userType, String pin)
        {
            // Uses the same default encoding as the string C_SetPIN.
            return C_Login(hSession, userType, Encoding.Default.GetBytes(pin));
        }

        public override int C_Logout(int hSession)
        {
            return (int)_library.C_Logout(U(hSession));
        }

        //Object management functions
        public override int C_CreateObject(int hSession, ICollection attrsColl, out int hObject)
        {
            NativeULong handle = 0;
            // The handle stays 0 when creation fails; WithTemplate frees the template once the
            // call returns.
            int rv = WithTemplate(attrsColl, t => _library.C_CreateObject(U(hSession), t, (NativeULong)t.Length, ref handle));
            hObject = (int)handle;
            return rv;
        }

        public override int C_DestroyObject(int hSession, int hObject)
        {
            return (int)_library.C_DestroyObject(U(hSession), U(hObject));
        }

        public override int C_CopyObject(int hSession, int hObject, ICollection attrsColl, out int phObject)
        {
            NativeULong handle = 0;
            // Copies hObject, with the template's attributes changed in the copy; the new handle
            // stays 0 on failure.
            int rv = WithTemplate(attrsColl, t => _library.C_CopyObject(U(hSession), U(hObject), t, (NativeULong)t.Length, ref handle));
            phObject = (int)handle;
            return rv;
        }

        public override int C_FindObjectsInit(int hSession, ICollection attrsColl)
        {
            return WithTemplate(attrsColl, t => _library.C_FindObjectsInit(U(hSession), t, (NativeULong)t.Length));
        }

        public override int C_FindObjects(int hSession, int wanted, List<int> hObjects)
        {
            // Returns at most wanted handles; count tells how many were found, and 0 means the
            // search is done.
            NativeULong[] found = new NativeULong[wanted];
            NativeULong count = 0;
            CKR rv = _library.C_FindObjects(U(hSession), found, (NativeULong)wanted, ref count);
            // Only the first count entries are valid; the rest of the array stays zero.
            for (NativeULong i = 0; rv == CKR.CKR_OK && i < count; i++)
            {
                hObjects.Add((int)found[i]);
            }
            return (int)rv;
        }

        public override int C_FindObjectsFinal(int hSession)
        {
            return (int)_library.C_FindObjectsFinal(U(hSession));
        }

        public override int C_GetObjectSize(int hSession, int hObject, out int pSize)
        {
            NativeULong size = 0;
            CKR rv = _library.C_GetObjectSize(U(hSession), U(hObject), ref size);
            pSize = (int)size;
            return (int)rv;
        }

        public override int C_GetAttributeValue(int hSession, int hObject, ICollection attrsColl)
        {
            // The collection is copied to a list so that results can be written back by position,
            // since ICollection has no indexer.
            List<ObjectAttribute> attrs = new List<ObjectAttribute>();
            foreach (ObjectAttribute attr in attrsColl)
            {
                attrs.Add(attr);
            }
            CK_ATTRIBUTE[] template = new CK_ATTRIBUTE[attrs.Count];
            for (int i = 0; i < template.Length; i++)
            {
                // Without a value buffer, the first call only reports each attribute's length in
                // valueLen.
                template[i] = CkaUtils.CreateAttribute(U(attrs[i].AttributeType));
            }
            CKR rv = _library.C_GetAttributeValue(U(hSession), U(hObject), template, (NativeULong)template.Length);
            if (rv != CKR.CKR_OK)
            {
                // If the length query fails, for example on a sensitive attribute, no
                // AttributeValue is touched.
                return (int)rv;
            }
            try
            {
                for (int i = 0; i < template.Length; i++)
                {
                    // Buffers are sized by the lengths the first call reported; a length of 0
                    // gives an empty buffer.
                    template[i].value = UnmanagedMemory.Allocate((int)template[i].valueLen);
                }
                rv = _library.C_GetAttributeValue(U(hSession), U(hObject), template, (NativeULong)template.Length);
                // Results are written back only on success, as raw bytes, so a numeric attribute
                // becomes a byte[] too.
                for (int i = 0; rv == CKR.CKR_OK && i < template.Length; i++)
                {
                    byte[] value;
                    CkaUtils.ConvertValue(ref template[i], out value);
                    attrs[i].AttributeValue = value;
                }
            }
            finally
            {
                // Releases the buffers allocated above even when the second call or a conversion
                // fails.
                Free(template);
            }
            return (int)rv;
        }

        public override int C_SetAttributeValue(int hSession, int hObject, ICollection attrsColl)
        {
            return WithTemplate(attrsColl, t => _library.C_SetAttributeValue(U(hSession), U(hObject), t, (NativeULong)t.Length));
        }

        //Cryptographic functions
        public override int C_DigestInit(int hSession, Mechanism mech)
        {
            // The mechanism's unmanaged parameter is freed once DigestInit returns; the module has
            // no need of it after initialization.
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_DigestInit(U(hSession), ref m));
        }

        public override int C_DigestUpdate(int hSession, IList<byte> part)
        {
            return (int)_library.C_DigestUpdate(U(hSession), Bytes(part), Length(part));
        }

        public override int C_DigestFinal(int hSession, IList<byte> digest)
        {
            // Output finishes the multi-part digest using the two-call size pattern.
            return Output((byte[] o, ref NativeULong l) => _library.C_DigestFinal(U(hSession), o, ref l), digest);
        }

        public override int C_Digest(int hSession, IList<byte> data, IList<byte> digest)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_Digest(U(hSession), Bytes(data), Length(data), o, ref l), digest);
        }

        public override int C_SignInit(int hSession, Mechanism mech, int hKey)
        {
            // The mechanism and key are bound here; later C_Sign or C_SignUpdate calls on the
            // session use them.
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_SignInit(U(hSession), ref m, U(hKey)));
        }

        public override int C_SignUpdate(int hSession, IList<byte> part)
        {
            return (int)_library.C_SignUpdate(U(hSession), Bytes(part), Length(part));
        }

        public override int C_SignFinal(int hSession, IList<byte> signature)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_SignFinal(U(hSession), o, ref l), signature);
        }

        public override int C_Sign(int hSession, IList<byte> data, IList<byte> signature)
        {
            // Single-part sign; as PKCS #11 prescribes, the size query leaves the operation
            // active, so the second call does the actual signing.
            return Output((byte[] o, ref NativeULong l) => _library.C_Sign(U(hSession), Bytes(data), Length(data), o, ref l), signature);
        }

        public override int C_SignRecoverInit(int hSession, Mechanism mech, int hKey)
        {
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_SignRecoverInit(U(hSession), ref m, U(hKey)));
        }

        public override int C_SignRecover(int hSession, IList<byte> data, IList<byte> signature)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_SignRecover(U(hSession), Bytes(data), Length(data), o, ref l), signature);
        }

        public override int C_VerifyInit(int hSession, Mechanism mech, int hKey)
        {
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_VerifyInit(U(hSession), ref m, U(hKey)));
        }

        public override int C_VerifyUpdate(int hSession, IList<byte> part)
        {
            return (int)_library.C_VerifyUpdate(U(hSession), Bytes(part), Length(part));
        }

        public override int C_VerifyFinal(int hSession, IList<byte> signature)
        {
            // No output buffer: the result is only the return code, with CKR_OK for a valid
            // signature.
            return (int)_library.C_VerifyFinal(U(hSession), Bytes(signature), Length(signature));
        }

        public override int C_Verify(int hSession, IList<byte> data, IList<byte> signature)
        {
            return (int)_library.C_Verify(U(hSession), Bytes(data), Length(data), Bytes(signature), Length(signature));
        }

        public override int C_VerifyRecoverInit(int hSession, Mechanism mech, int hKey)
        {
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_VerifyRecoverInit(U(hSession), ref m, U(hKey)));
        }

        // Recovers the data from the signature: a list grows as with the other outputs, an array is filled from its start.
        public override int C_VerifyRecover(int hSession, IList<byte> data, IList<byte> signature)
        {
            // The lambda is built once because both branches below run the same two-call recovery.
            OutputCall call = (byte[] o, ref NativeULong l) => _library.C_VerifyRecover(U(hSession), Bytes(signature), Length(signature), o, ref l);
            // A growable list takes the recovered bytes appended. A byte[] reports IsReadOnly as
            // true, since it cannot grow, so it goes to the copy branch.
            if (!data.IsReadOnly)
            {
                return Output(call, data);
            }
            List<byte> recovered = new List<byte>();
            int rv = Output(call, recovered);
            // Example: a 16-byte array cannot hold 20 recovered bytes, so CKR_BUFFER_TOO_SMALL is
            // returned and the array is left unchanged.
            if (recovered.Count > data.Count)
            {
                return (int)CKR.CKR_BUFFER_TOO_SMALL;
            }
            // With 20 recovered bytes and a 256-byte array, only indexes 0 to 19 are written and
            // the rest keeps its old contents.
            for (int i = 0; i < recovered.Count; i++)
            {
                data[i] = recovered[i];
            }
            return rv;
        }

        public override int C_EncryptInit(int hSession, Mechanism mech, int hKey)
        {
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_EncryptInit(U(hSession), ref m, U(hKey)));
        }

        public override int C_EncryptUpdate(int hSession, IList<byte> part, IList<byte> encrypt)
        {
            // Each update appends whatever output the module produces for this part, which may be
            // none.
            return Output((byte[] o, ref NativeULong l) => _library.C_EncryptUpdate(U(hSession), Bytes(part), Length(part), o, ref l), encrypt);
        }

        public override int C_EncryptFinal(int hSession, IList<byte> encrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_EncryptFinal(U(hSession), o, ref l), encrypt);
        }

        public override int C_Encrypt(int hSession, IList<byte> data, IList<byte> encrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_Encrypt(U(hSession), Bytes(data), Length(data), o, ref l), encrypt);
        }

        public override int C_DigestEncryptUpdate(int hSession, IList<byte> part, IList<byte> encrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_DigestEncryptUpdate(U(hSession), Bytes(part), Length(part), o, ref l), encrypt);
        }

        public override int C_SignEncryptUpdate(int hSession, IList<byte> part, IList<byte> encrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_SignEncryptUpdate(U(hSession), Bytes(part), Length(part), o, ref l), encrypt);
        }

        public override int C_DecryptInit(int hSession, Mechanism mech, int hKey)
        {
            return WithMechanism(mech, (ref CK_MECHANISM m) => _library.C_DecryptInit(U(hSession), ref m, U(hKey)));
        }

        public override int C_DecryptUpdate(int hSession, IList<byte> part, IList<byte> decrypt)
        {
            // Decrypted output is appended to the caller's list with the same two-call pattern.
            return Output((byte[] o, ref NativeULong l) => _library.C_DecryptUpdate(U(hSession), Bytes(part), Length(part), o, ref l), decrypt);
        }

        public override int C_DecryptDigestUpdate(int hSession, IList<byte> part, IList<byte> decrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_DecryptDigestUpdate(U(hSession), Bytes(part), Length(part), o, ref l), decrypt);
        }

        public override int C_DecryptFinal(int hSession, IList<byte> decrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_DecryptFinal(U(hSession), o, ref l), decrypt);
        }

        public override int C_Decrypt(int hSession, IList<byte> data, IList<byte> decrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_Decrypt(U(hSession), Bytes(data), Length(data), o, ref l), decrypt);
        }

        public override int C_DecryptVerifyUpdate(int hSession, IList<byte> part, IList<byte> decrypt)
        {
            return Output((byte[] o, ref NativeULong l) => _library.C_DecryptVerifyUpdate(U(hSession), Bytes(part), Length(part), o, ref l), decrypt);
        }

        //Key management functions
        public override int C_WrapKey(int hSession, Mechanism mech, int hWrappingKey, int hKey, IList<byte> wrappedKey)
        {
            return WithMechanism(mech, (ref CK_MECHANISM m) =>
            {
                // A ref parameter cannot be captured by the inner lambda, so the mechanism struct
                // is copied. The copy shares the parameter pointer, which WithMechanism frees
                // after this returns.
                CK_MECHANISM ckMech = m;
                return (CKR)Output((byte[] o, ref NativeULong l) => _library.C_WrapKey(U(hSession), ref ckMech, U(hWrappingKey), U(hKey), o, ref l), wrappedKey);
            });
        }

        public override int C_UnwrapKey(int hSession, Mechanism pMechanism, int hUnwrappingKey, IList<byte> pWrappedKey, ICollection attrsColl, out int hKey)
        {
            NativeULong handle = 0;
            // The template is built first and the mechanism inside it, so the mechanism is freed
            // before the template. The casts to CKR match the Func and delegate return types.
            int rv = WithTemplate(attrsColl, t => (CKR)WithMechanism(pMechanism, (ref CK_MECHANISM m) =>
                _library.C_UnwrapKey(U(hSession), ref m, U(hUnwrappingKey), Bytes(pWrappedKey), Length(pWrappedKey), t, (NativeULong)t.Length, ref handle)));
            hKey = (int)handle;
            return rv;
        }

        public override int C_DigestKey(int hSession, int hKey)
        {
            return (int)_library.C_DigestKey(U(hSession), U(hKey));
        }

        public override int C_DeriveKey(int hSession, Mechanism pMechanism, int hBaseKey, ICollection pTemplate, out int phKey)
        {
            NativeULong handle = 0;
            // Same nesting as C_UnwrapKey; the derived key's handle stays 0 on failure.
            int rv = WithTemplate(pTemplate, t => (CKR)WithMechanism(pMechanism, (ref CK_MECHANISM m) =>
                _library.C_DeriveKey(U(hSession), ref m, U(hBaseKey), t, (NativeULong)t.Length, ref handle)));
            phKey = (int)handle;
            return rv;
        }

        public override int C_GenerateKey(int hSession, Mechanism pMechanism, ICollection pTemplate, out int phKey)
        {
            NativeULong handle = 0;
            int rv = WithTemplate(pTemplate, t => (CKR)WithMechanism(pMechanism, (ref CK_MECHANISM m) =>
                _library.C_GenerateKey(U(hSession), ref m, t, (NativeULong)t.Length, ref handle)));
            phKey = (int)handle;
            return rv;
        }

        public override int C_GenerateKeyPair(int hSession, Mechanism pMechanism, ICollection pubKeyAttrsColl, ICollection priKeyAttrsColl, out int phPubKey, out int phPriKey)
        {
            NativeULong pub = 0;
            NativeULong pri = 0;
            // Both templates and the mechanism stay alive for the single native call and are freed
            // in reverse order of creation.
            int rv = WithTemplate(pubKeyAttrsColl, tPub => (CKR)WithTemplate(priKeyAttrsColl, tPri => (CKR)WithMechanism(pMechanism, (ref CK_MECHANISM m) =>
                _library.C_GenerateKeyPair(U(hSession), ref m, tPub, (NativeULong)tPub.Length, tPri, (NativeULong)tPri.Length, ref pub, ref pri))));
            phPubKey = (int)pub;
            phPriKey = (int)pri;
            return rv;
        }

        //Extra functions
        public override int C_CancelFunction(int hSession)
        {
            return (int)_library.C_CancelFunction(U(hSession));
        }

        public override int C_GetFunctionStatus(int hSession)
        {
            return (int)_library.C_GetFunctionStatus(U(hSession));
        }

        public override int C_InitToken(int slotID, IList<byte> pin, String label)
        {
            // The label is 32 bytes, padded with blanks.
            byte[] paddedLabel = new byte[32];
            for (int i = 0; i < paddedLabel.Length; i++)
            {
                paddedLabel[i] = (byte)' ';
            }
            // The label is UTF-8; bytes past the 32nd are cut off, and a shorter label keeps the
            // blank padding at the end.
            byte[] labelBytes = Encoding.UTF8.GetBytes(label);
            Array.Copy(labelBytes, paddedLabel, Math.Min(labelBytes.Length, paddedLabel.Length));
            return (int)_library.C_InitToken(U(slotID), Bytes(pin), Length(pin), paddedLabel);
        }

        public override int C_GenerateRandom(int hSession, IList<byte> random, int len)
        {
            byte[] buffer = new byte[len];
            // Exactly len bytes are requested, and they are appended to the list only when the
            // call succeeds.
            CKR rv = _library.C_GenerateRandom(U(hSession), buffer, (NativeULong)len);
            if (rv == CKR.CKR_OK)
            {
                Add(random, buffer, (NativeULong)len);
            }
            return (int)rv;
        }

        public override int C_SeedRandom(int hSession, IList<byte> pSeed)
        {
            return (int)_library.C_SeedRandom(U(hSession), Bytes(pSeed), Length(pSeed));
        }

        public override int C_GetOperationState(int hSession, IList<byte> pOperationState)
        {
            // The saved operation state is an opaque blob; C_SetOperationState takes it back for
            // the same session's operation.
            return Output((byte[] o, ref NativeULong l) => _library.C_GetOperationState(U(hSession), o, ref l), pOperationState);
        }

        public override int C_SetOperationState(int hSession, IList<byte> pOperationState, int hEncryptionKey, int hAuthenticationKey)
        {
            return (int)_library.C_SetOperationState(U(hSession), Bytes(pOperationState), Length(pOperationState), U(hEncryptionKey), U(hAuthenticationKey));
        }
    }
}
