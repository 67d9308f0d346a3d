/*
 * Holds the token information of one slot as plain settable properties and fills them by asking
 * the provider for that slot's token info. The constructor runs Update at once, so every TokenInfo
 * has been filled at least once. Token keeps one instance and calls Update again on each later
 * read, overwriting the same fields. Flags is a bit field whose bits are named by the CKF
 * constants.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
	    Guid("44CA90CA-7BB5-41d8-A6ED-1D5661A2630B")]
    [ComVisible(true)]
    public class TokenInfo : ITokenInfo {
		/// <summary>
		/// Bit masks for Flags, with PKCS#11 token flag values. Test a bit with (Flags &amp; mask)
		/// != 0. For example, Flags 0x00000404 has CKF_LOGIN_REQUIRED (0x4) and
		/// CKF_TOKEN_INITIALIZED (0x400) set and every other bit clear.
		/// </summary>
		public const int CKF_RNG = 0x00000001;
		public const int CKF_WRITE_PROTECTED = 0x00000002;
		public const int CKF_LOGIN_REQUIRED = 0x00000004;
		public const int CKF_USER_PIN_INITIALIZED = 0x00000008;
		public const int CKF_RESTORE_KEY_NOT_NEEDED = 0x00000020;
		public const int CKF_CLOCK_ON_TOKEN = 0x00000040;
		public const int CKF_PROTECTED_AUTHENTICATION_PATH = 0x00000100;
		public const int CKF_DUAL_CRYPTO_OPERATIONS = 0x00000200;
		public const int CKF_TOKEN_INITIALIZED = 0x00000400;
		public const int CKF_SECONDARY_AUTHENTICATION = 0x00000800;
		public const int CKF_USER_PIN_COUNT_LOW = 0x00010000;
		public const int CKF_USER_PIN_FINAL_TRY = 0x00020000;
		public const int CKF_USER_PIN_LOCKED = 0x00040000;
		public const int CKF_USER_PIN_TO_BE_CHANGED = 0x00080000;
		public const int CKF_SO_PIN_COUNT_LOW = 0x00100000;
		public const int CKF_SO_PIN_FINAL_TRY = 0x00200000;
		public const int CKF_SO_PIN_LOCKED = 0x00400000;
		public const int CKF_SO_PIN_TO_BE_CHANGED = 0x00800000;
		
		/// <summary>
		/// The slot id and provider are kept so that Update can repeat the same query later.
		/// </summary>
		INCryptokiMngd m_cryptoki;
		int m_slotId;
		String m_label;
		String m_manufacturerId;
		String m_model;
		String m_serial;
		int m_flags;
		int m_maxSessCnt;
		int m_sessCnt;
		int m_maxRwSessCnt;
		int m_rwSessCnt;
		int m_maxPinLen;
		int m_minPinLen;
		int m_totPubMem;
		int m_freePubMem;
		int m_totalPriMem;
		int m_freePriMem;
		String m_hardwareVersion;
		String m_firmwareVersion;
		String m_utcTime;
		
		internal TokenInfo(int slotId, INCryptokiMngd cryptoki) {
			m_slotId = slotId;
			m_cryptoki = cryptoki;
            Update();
		}

        public string Label {
			get { return m_label; }
			set {m_label = value; }
		}

		public string ManufacturerID {
			get { return m_manufacturerId; }
			set {m_manufacturerId = value; }
		}
		public string Model {
			get { return m_model; }
			set {m_model = value; }
		}
		public string SerialNumber {
			get { return m_serial; }
			set {m_serial = value; }
		}
		public int Flags {
			get { return m_flags; }
			set {m_flags = value; }
		}
		public int MaxSessionCount {
			get { return m_maxSessCnt; }
			set {m_maxSessCnt = value; }
		}
		public int SessionCount {
			get { return m_sessCnt; }
			set {m_sessCnt = value; }
		}
		public int MaxRWSessionCount {
			get { return m_maxRwSessCnt; }
			set {m_maxRwSessCnt = value; }
		}
		public int RWSessionCount {
			get { return m_rwSessCnt; }
			set {m_rwSessCnt = value; }
		}
		public int MaxPINLen {
			get { return m_maxPinLen; }
			set{ m_maxPinLen = value; }
		}
		public int MinPINLen {
			get { return m_minPinLen; }
			set { m_minPinLen = value; }
		}
		public int TotalPublicMemory {
			get { return m_totPubMem; }
			set { m_totPubMem = value; }
		}
		public int FreePublicMemory {
			get { return m_freePubMem; }
			set { m_freePubMem = value; }
		}
		public int TotalPrivateMemory {
			get { return m_totalPriMem; }
			set { m_totalPriMem = value; }
		}
		public int FreePrivateMemory {
			get { return m_freePriMem; }
			set { m_freePriMem = value; }
		}
		public String HardwareVersion {
			get { return m_hardwareVersion; }
			set { m_hardwareVersion = value; }
		}
		public String FirmwareVersion {
			get { return m_firmwareVersion; }
			set { m_firmwareVersion = value; }
		}
		public String UTCTime {
			get { return m_utcTime; }
			set { m_utcTime = value; }
		}

        /// <summary>
        /// Hands this instance to the provider as the destination for the slot's token fields. Any
        /// exception thrown by the call is replaced by a CryptokiException with GeneralError, which
        /// drops the original exception. A non-Ok return code is thrown as its own
        /// CryptokiException.
        /// </summary>
        internal void Update() {
            long rv;
            try {
                rv = m_cryptoki.C_GetTokenInfo(m_slotId, this);
            }
            catch(Exception) {
                throw new CryptokiException((int)Err.GeneralError);
            }
            if(rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }
        }

        /// <summary>
        /// Returns the label from the last Update without making a new query.
        /// </summary>
        public override string ToString() {
            return this.Label;
        }
	}
}
