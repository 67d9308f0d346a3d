/*
 * Stands for one slot by its id and gives access to its slot info, its token and slot-level
 * provider calls. SlotInfo is cached and refreshed on every later read. The Token object is
 * created once and then reused, but each Token read first checks presence through a fresh SlotInfo
 * query.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("85A08ACA-6EAE-48f1-9DC4-35089ABCDECD")]
    [ComVisible(true)]
    public class Slot : ISlot {
        INCryptokiMngd m_cryptoki;
        int m_slotId;
        SlotInfo m_info;
        Token m_token;

        public Slot(int slotID, INCryptokiMngd cryptokimngd) {
            m_slotId = slotID;
            m_cryptoki = cryptokimngd;
        }

        public int SlotID {
            get { return m_slotId; }
        }

        public SlotInfo Info {
            get {
                if (m_info == null) {
                    m_info = new SlotInfo(m_slotId, m_cryptoki);
                }
                else {
                    m_info.Update();
                }
                return m_info;
            }
        }

        /// <summary>
        /// Throws CryptokiException with TokenNotPresent when the latest slot info shows no token.
        /// The check runs before the cached token is returned, so if the token is removed later
        /// this throws even though m_token is still kept.
        /// </summary>
        public Token Token {
            get {
                if (!IsTokenPresent) {
                    throw new CryptokiException((int)Err.TokenNotPresent);
                }
                if (m_token == null) {
                    m_token = new Token(this, m_cryptoki);
                }
                return m_token;
            }
        }

        public bool IsTokenPresent {
            get { return Info.IsTokenPresent; }
        }

        public int CloseAllSessions() {
            return m_cryptoki.C_CloseAllSessions(m_slotId);
        }

        /// <summary>
        /// The PIN is turned into bytes with Encoding.Default, while the label is passed on as a
        /// string.
        /// </summary>
        public int InitToken(string pin, string label) {
            byte[] aPin = Encoding.Default.GetBytes(pin);
            return m_cryptoki.C_InitToken(m_slotId, aPin, label);
        }

        public int InitToken([In, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pin, string label) {
            return m_cryptoki.C_InitToken(m_slotId, pin, label);
        }

        /// <summary>
        /// Reads Info, so ToString queries the provider and can throw.
        /// </summary>
        public override string ToString() {
            return this.Info.Description;
        }
    }
}
