/*
 * Forwards PKCS #11 calls to a managed bridge over a native Cryptoki library and exposes them to
 * .NET and COM clients. Attach must run first, because it creates the bridge that every other
 * member calls through. Methods that return int pass the PKCS #11 return code back unchanged. The
 * properties and WaitForSlotEvent throw CryptokiException on any code other than Err.Ok.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Jaldelio.NCryptoki.CryptokiInternal;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
        Guid("BEA8E0C0-8EAA-472A-867B-E8774349A619")]
    [ComVisible(true)]
    public class Cryptoki : ICryptoki {
        public const int CKF_DONT_BLOCK = 0x00000001;

        /// <summary>
        /// Null until Attach runs; each Attach replaces it with a new bridge.
        /// </summary>
        INCryptokiMngd m_cryptoki;

        public int Attach(string cryptokilib) {
            m_cryptoki = new NCryptokiMngd();
            return m_cryptoki.Attach2NativeCryptoki(cryptokilib, null, null);
        }

        public int Detach() {
            return m_cryptoki.Detach();
        }

        public int Initialize() {
            return m_cryptoki.C_Initialize(true);
        }

        public int Finalize(IntPtr ptr) {
            return m_cryptoki.C_Finalize(ptr);
        }

        public CryptokiInfo Info {
            get {
                CryptokiInfo info = new CryptokiInfo();
                int rv = m_cryptoki.C_GetInfo(info);
                if (rv != (int)Err.Ok) {
                    throw new CryptokiException(rv);
                }
                return info;
            }
        }

        public SlotList Slots {
            get { return GetSlotList(false); }
        }

        public SlotList ActiveSlots {
            get { return GetSlotList(true); }
        }

        /// <summary>
        /// With tokenPresent true, PKCS #11 lists only slots that hold a token, so ActiveSlots
        /// gives those slots and Slots gives every slot.
        /// </summary>
        SlotList GetSlotList(bool tokenPresent) {
            List<Slot> slots = new List<Slot>();
            int rv = m_cryptoki.C_GetSlotList(tokenPresent, slots);
            if (rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return new SlotList(slots);
        }

        /// <summary>
        /// With CKF_DONT_BLOCK in flags, PKCS #11 returns at once with CKR_NO_EVENT when no event
        /// is pending, and this method turns that code into an exception.
        /// </summary>
        public Slot WaitForSlotEvent(int flags) {
            int slotId;
            int rv = m_cryptoki.C_WaitForSlotEvent(flags, out slotId);
            if (rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }
            return new Slot(slotId, m_cryptoki);
        }
    }
}
