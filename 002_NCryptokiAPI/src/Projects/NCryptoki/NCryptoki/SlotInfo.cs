/*
 * Holds the information of one slot as settable properties, filled by the provider's slot info
 * call in Update, which the constructor runs once. Flags carries the bits tested by
 * IsTokenPresent, IsRemovableDevice and IsHardwareSlot. Unlike TokenInfo.Update, exceptions from
 * the provider call pass through unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("FAA58450-02BD-4f2e-B220-996559547CD8")]
    [ComVisible(true)]
    public class SlotInfo : ISlotInfo {
        /// <summary>
        /// PKCS#11 slot flag bits. For example, Flags 0x5 means a token is present in a hardware
        /// slot that is not removable.
        /// </summary>
        public const int CKF_TOKEN_PRESENT = 0x00000001;
        public const int CKF_REMOVABLE_DEVICE = 0x00000002;
        public const int CKF_HW_SLOT = 0x00000004;

        INCryptokiMngd m_cryptoki;
        int m_slotId;
        String m_description;
        int m_flags;
        String m_hardwareVersion;
        String m_firmwareVersion;
        String m_manufacturerId;

        internal SlotInfo(int slotId, INCryptokiMngd cryptoki) {
            m_slotId = slotId;
            m_cryptoki = cryptoki;
            Update();
        }

        public string Description {
            get { return m_description; }
            set { m_description = value; }
        }

        public int Flags {
            get { return m_flags; }
            set { m_flags = value; }
        }

        /// <summary>
        /// Masks one bit and compares the result with zero, so the other bits have no effect. These
        /// properties read m_flags from the last Update and make no new query.
        /// </summary>
        public bool IsTokenPresent {
            get { return (m_flags & CKF_TOKEN_PRESENT) > 0; }
        }

        public bool IsRemovableDevice {
            get { return (m_flags & CKF_REMOVABLE_DEVICE) > 0; }
        }

        public bool IsHardwareSlot {
            get { return (m_flags & CKF_HW_SLOT) > 0; }
        }

        public String HardwareVersion {
            get { return m_hardwareVersion; }
            set { m_hardwareVersion = value; }
        }

        public String FirmwareVersion {
            get { return m_firmwareVersion; }
            set { m_firmwareVersion = value; }
        }

        public string ManufacturerID {
            get { return m_manufacturerId; }
            set { m_manufacturerId = value; }
        }

        /// <summary>
        /// A non-Ok code becomes a CryptokiException. An exception thrown by the provider call
        /// itself is not wrapped.
        /// </summary>
        internal void Update() {
            long rv = m_cryptoki.C_GetSlotInfo(m_slotId, this);
            if (rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }
        }

        public override string ToString() {
            return this.Description;
        }
    }
}
