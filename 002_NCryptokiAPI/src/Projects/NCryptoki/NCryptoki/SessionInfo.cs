/*
 * Takes a one-time snapshot of a session's state, flags, device error and slot id from the
 * provider in its constructor. It keeps neither the session handle nor the provider, so fresh
 * values need a new instance. IsLoggedIn works out the login status from the state code.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
	    Guid("53E1EFCF-1D7F-4ed9-BA91-896CFD19DD82")]
    [ComVisible(true)]
    public class SessionInfo : ISessionInfo {
        public const int CKS_RO_PUBLIC_SESSION = 0x00000000;
        public const int CKS_RO_USER_FUNCTIONS = 0x00000001;
        public const int CKS_RW_PUBLIC_SESSION = 0x00000002;
        public const int CKS_RW_USER_FUNCTIONS = 0x00000003;
        public const int CKS_RW_SO_FUNCTIONS = 0x00000004;

        public const int CKF_RW_SESSION = 0x00000002;
        public const int CKF_SERIAL_SESSION = 0x00000004;

        int m_state;
        int m_flags;
        int m_devErr = 0;
        int m_slotId = 0;

        /// <summary>
        /// Any exception from the provider call becomes a CryptokiException with GeneralError, and
        /// a non-Ok return code is thrown as its own CryptokiException. Either way construction
        /// fails and no instance is returned.
        /// </summary>
        internal SessionInfo(int session, INCryptokiMngd cryptoki) {
            long rv;
            try {
                rv = cryptoki.C_GetSessionInfo(session, this);
            } catch(Exception) {
                throw new CryptokiException((int)Err.GeneralError);
            }
            if(rv != (int)Err.Ok) {
                throw new CryptokiException(rv);
            }
        }

        public int State {
            get { return m_state; }
            set { m_state = value; }
        }

        public int Flags {
            get { return m_flags; }
            set { m_flags = value; }
        }

        public int DeviceError {
            get { return m_devErr; }
            set { m_devErr = value; }
        }

        public int SlotID {
            get { return m_slotId; }
            set { m_slotId = value; }
        }

        /// <summary>
        /// States 1, 3 and 4 mean a user or SO is logged in. States 0 and 2, and any other value,
        /// give false. For example, State 3 (a read-write user session) returns true.
        /// </summary>
        public bool IsLoggedIn {
            get {
                switch(State) {
                    case CKS_RO_USER_FUNCTIONS:
                        return true;
                    case CKS_RW_SO_FUNCTIONS:
                        return true;
                    case CKS_RW_USER_FUNCTIONS:
                        return true;
                    default:    // CKS_RO_PUBLIC_SESSION: 
                                // CKS_RW_PUBLIC_SESSION
                        return false;
                }
            }
        }
    }
}
