/*
 * Represents the token in one slot and is where sessions on that token are opened. It keeps the
 * owning Slot and the managed provider. The mechanism list is built anew on each request. A single
 * TokenInfo is cached and then refreshed from the provider on every later read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("214625F1-5550-4875-989D-F36FED265879")]
    [ComVisible(true)]
    public class Token : IToken {
		INCryptokiMngd m_cryptoki;
		Slot m_slot;
		TokenInfo m_info;
		
		internal Token(Slot s, INCryptokiMngd cryptoki) {
			m_slot = s;
			m_cryptoki = cryptoki;
		}
		
		public Slot Slot {
			get { return m_slot; }
		}
		
		/// <summary>
		/// Each read asks the provider for this slot's mechanism ids and wraps every id in a
		/// MechanismInfo. A non-Ok return code throws before any list is returned.
		/// </summary>
		public MechanismList MechanismList {
			get {
				MechanismList ml = new MechanismList();
				List<int> mechs = new List<int>();
				int rv = m_cryptoki.C_GetMechanismList(m_slot.SlotID, mechs);
				if (rv != (int)Err.Ok) {
					throw new CryptokiException(rv);
				}
				foreach (int i in mechs) {
					ml.AddMechanism(new MechanismInfo(m_slot.SlotID, i, m_cryptoki));
				}
				return ml;
			}
		}

		/// <summary>
		/// The first read builds the info, which queries the provider in its constructor. Later
		/// reads reuse that object and refresh it in place, so references handed out earlier see
		/// the new values.
		/// </summary>
		public TokenInfo Info {
			get {
				if (m_info == null) {
					m_info = new TokenInfo(m_slot.SlotID, m_cryptoki);
				}
                else {
                    m_info.Update();
                }
                return m_info;
			}
		}
		
		/// <summary>
		/// Opens a session with no application object and no notify delegate. The overload below is
		/// hidden from COM because it takes a Delegate.
		/// </summary>
		public Session OpenSession(int flags) {
			return new Session(this, flags, null, null, m_cryptoki);
		}

        [ComVisible(false)]
        public Session OpenSession(int flags, object app, Delegate notify) {
            return new Session(this, flags, app, notify, m_cryptoki);
        }

		/// <summary>
		/// Goes through Info, so every call makes a provider query and can throw.
		/// </summary>
		public override string ToString() {
			return this.Info.Label;
		}

    }
}
