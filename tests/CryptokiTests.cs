/*
 * Tests drive a PKCS#11 module through the Cryptoki wrapper and check the numeric codes the module
 * hands back, with 0 meaning success. Failures come back in two ways. Methods such as Attach,
 * Login or Close return the code as an int. Properties such as Info or Token throw a
 * CryptokiException that carries it in ErrorCode. Most tests use the module, slot and token that
 * TokenFixture supplies, and xunit does not run tests of the same collection in parallel. Some
 * tests build their own NCryptokiMngd and wrap a Slot around it directly, and NoTokenMngd alters
 * the slot flags it passes up.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jaldelio.NCryptoki;
using Jaldelio.NCryptoki.CryptokiInternal;
using Xunit;

namespace Security.Tests
{
    // Jobs 1-5: module, slots and tokens, slot events, mechanisms, sessions and PINs.
    [Collection("token")]
    public class CryptokiTests
    {
        /// <summary>
        /// Codes the module returns that the assertions compare against.
        /// </summary>
        const int CKR_SLOT_ID_INVALID = 0x03;
        const int CKR_NO_EVENT = 0x08;
        const int CKR_PIN_INCORRECT = 0xA0;
        const int CKR_SESSION_HANDLE_INVALID = 0xB3;
        const int CKR_CRYPTOKI_NOT_INITIALIZED = 0x190;
        const int CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x191;

        readonly TokenFixture m_fixture;

        public CryptokiTests(TokenFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void ModuleLoadsInitializesReportsInfoAndFinalizes()
        {
            Cryptoki cryptoki = new Cryptoki();
            // Attaching already leaves the module initialized, so the Initialize call right after
            // it is expected to answer CKR_CRYPTOKI_ALREADY_INITIALIZED instead of 0.
            Assert.Equal(0, cryptoki.Attach(TokenFixture.Module));
            Assert.Equal(CKR_CRYPTOKI_ALREADY_INITIALIZED, cryptoki.Initialize());
            CryptokiInfo info = cryptoki.Info;
            Assert.Equal("SoftHSM", info.ManufacturerID);
            Assert.Matches(@"^2\.\d+$", info.Version);
            Assert.Matches(@"^\d+\.\d+$", info.LibVersion);
            Assert.False(string.IsNullOrEmpty(info.LibDescription));

            // PKCS#11 requires the reserved argument of C_Finalize to be null, hence IntPtr.Zero.
            Assert.Equal(0, cryptoki.Finalize(IntPtr.Zero));
            // Once finalized, reading Info reaches the module and comes back as an exception
            // carrying CKR_CRYPTOKI_NOT_INITIALIZED.
            Assert.Equal(CKR_CRYPTOKI_NOT_INITIALIZED, Assert.Throws<CryptokiException>(() => cryptoki.Info).ErrorCode);
            // A second Initialize after Finalize succeeds, so the module is initialized again
            // before Detach.
            Assert.Equal(0, cryptoki.Initialize());
            Assert.Equal(0, cryptoki.Detach());
        }

        [Fact]
        public void AttachToAMissingModuleFails()
        {
            // A library path that cannot be loaded yields Err.GeneralError as a return value
            // rather than an exception.
            Assert.Equal((int)Err.GeneralError, new Cryptoki().Attach("/nonexistent/libpkcs11.so"));
        }

        [Fact]
        public void SlotsAndTokensAreListedWithTheirInfo()
        {
            SlotList slots = m_fixture.Cryptoki.Slots;
            Assert.True(slots.Count >= 2);   // the test token and SoftHSM's free slot
            // With this module the list of active slots is expected to be as long as the full slot
            // list.
            Assert.Equal(slots.Count, m_fixture.Cryptoki.ActiveSlots.Count);
            Slot slot = slots.GetSlot(m_fixture.Slot.SlotID);
            Assert.NotNull(slot);
            // GetSlot returns null for an ID that is not in the list instead of throwing.
            Assert.Null(slots.GetSlot(-2));
            // Enumerating the list yields the same Slot instances the indexer returns, not fresh
            // copies.
            Assert.Same(slots[0], new List<Slot>(slots)[0]);

            SlotInfo info = slot.Info;
            Assert.True(info.IsTokenPresent);
            Assert.False(info.IsHardwareSlot);
            Assert.Equal("SoftHSM project", info.ManufacturerID);
            // Slot.ToString returns the slot description, and Token.ToString below returns the
            // token label.
            Assert.Equal(info.Description, slot.ToString());

            TokenInfo tokenInfo = slot.Token.Info;
            Assert.Equal(TokenFixture.Label, tokenInfo.Label);
            Assert.Equal(TokenFixture.Label, slot.Token.ToString());
            // Flags is a bit mask, so each flag is tested by masking and comparing against zero.
            Assert.NotEqual(0, tokenInfo.Flags & TokenInfo.CKF_TOKEN_INITIALIZED);
            Assert.NotEqual(0, tokenInfo.Flags & TokenInfo.CKF_USER_PIN_INITIALIZED);
            Assert.Equal("SoftHSM v2", tokenInfo.Model);
            // The PKCS#11 token time field is a fixed 16-character string.
            Assert.Equal(16, tokenInfo.UTCTime.Length);
        }

        [Fact]
        public void SlotWithoutTokenRefusesToken()
        {
            // This managed layer is attached on its own, apart from the fixture's Cryptoki, and
            // the Slot is then built on it directly.
            NoTokenMngd mngd = new NoTokenMngd();
            Assert.Equal(0, mngd.Attach2NativeCryptoki(TokenFixture.Module, null, null));
            Slot slot = new Slot(m_fixture.Slot.SlotID, mngd);
            // The token-present bit is cleared by NoTokenMngd, so Token refuses with
            // Err.TokenNotPresent even though the module itself reports a token.
            Assert.False(slot.IsTokenPresent);
            Assert.Equal((int)Err.TokenNotPresent, Assert.Throws<CryptokiException>(() => slot.Token).ErrorCode);
        }

        [Fact]
        public void UnknownSlotGivesTheModulesCode()
        {
            // On a fresh managed layer, a slot ID the module does not know makes Info throw with
            // the module's CKR_SLOT_ID_INVALID.
            Slot slot = new Slot(0x7FFFFFF0, GetMngd());
            Assert.Equal(CKR_SLOT_ID_INVALID, Assert.Throws<CryptokiException>(() => slot.Info).ErrorCode);
        }

        [Fact]
        public void WaitForSlotEventPassesOnTheModulesAnswer()
        {
            // CKF_DONT_BLOCK makes the call return at once. With no event pending, the module's
            // CKR_NO_EVENT comes back as an exception.
            CryptokiException e = Assert.Throws<CryptokiException>(() => m_fixture.Cryptoki.WaitForSlotEvent(Cryptoki.CKF_DONT_BLOCK));
            Assert.Equal(CKR_NO_EVENT, e.ErrorCode);
        }

        [Fact]
        public void MechanismsAreListedWithInfoAndNames()
        {
            MechanismList mechanisms = m_fixture.Slot.Token.MechanismList;
            Assert.True(mechanisms.Count > 10);
            // Contains and FindMechanism take the integer mechanism type, and FindMechanism gives
            // null for a type that is not listed.
            Assert.True(mechanisms.Contains(Mechanism.AES_CBC_PAD.MechanismType));
            Assert.False(mechanisms.Contains(0x7FFFFFF0));
            Assert.Null(mechanisms.FindMechanism(0x7FFFFFF0));

            MechanismInfo sha256 = mechanisms.FindMechanism(Mechanism.SHA256.MechanismType);
            Assert.Equal("SHA256", sha256.MechanismName);
            Assert.NotEqual(0, sha256.Flags & MechanismInfo.CKF_DIGEST);
            MechanismInfo rsaGen = mechanisms.FindMechanism(Mechanism.RSA_PKCS_KEY_PAIR_GEN.MechanismType);
            Assert.NotEqual(0, rsaGen.Flags & MechanismInfo.CKF_GENERATE_KEY_PAIR);
            Assert.True(rsaGen.MinKeySize > 0 && rsaGen.MaxKeySize >= rsaGen.MinKeySize);

            // Every mechanism the token lists must map to a known name, so none may fall back to
            // the "Unrecognized" text.
            foreach (MechanismInfo info in mechanisms)
            {
                Assert.DoesNotContain("Unrecognized", info.ToString());
            }
        }

        [Fact]
        public void SessionsLogInAndOutAndPinsChange()
        {
            // The two null arguments leave the session without notification data.
            Session session = m_fixture.Slot.Token.OpenSession(Session.CKF_SERIAL_SESSION | Session.CKF_RW_SESSION, null, null);
            Assert.True(session.IsOpen);
            Assert.False(session.IsLoggedIn);
            Assert.Equal(SessionInfo.CKS_RW_PUBLIC_SESSION, session.Info.State);
            Assert.Equal(m_fixture.Slot.SlotID, session.Info.SlotID);

            // A wrong PIN is reported as a return code, not an exception. Login accepts the PIN
            // either as a string or as bytes.
            Assert.Equal(CKR_PIN_INCORRECT, session.Login(Session.CKU_USER, "0000"));
            Assert.Equal(0, session.Login(Session.CKU_USER, Encoding.ASCII.GetBytes(TokenFixture.UserPin)));
            Assert.True(session.IsLoggedIn);
            Assert.Equal(SessionInfo.CKS_RW_USER_FUNCTIONS, session.Info.State);
            Assert.Equal(0, session.SetPIN(TokenFixture.UserPin, "4321"));
            Assert.Equal(0, session.Logout());
            Assert.False(session.IsLoggedIn);
            // After SetPIN the old PIN is refused, which shows the change reached the token.
            Assert.Equal(CKR_PIN_INCORRECT, session.Login(Session.CKU_USER, TokenFixture.UserPin));
            Assert.Equal(0, session.Login(Session.CKU_USER, "4321"));
            // The original user PIN is put back because the fixture shares this token with the
            // other tests, which log in with TokenFixture.UserPin.
            Assert.Equal(0, session.SetPIN(Encoding.ASCII.GetBytes("4321"), Encoding.ASCII.GetBytes(TokenFixture.UserPin)));
            Assert.Equal(0, session.Logout());

            Assert.Equal(0, session.Close());
            Assert.False(session.IsOpen);
            // Closing an already closed session returns the module's invalid-handle code instead
            // of throwing.
            Assert.Equal(CKR_SESSION_HANDLE_INVALID, session.Close());
        }

        [Fact]
        public void TokenIsInitializedAndUserPinSetWithBytePins()
        {
            Slot free = m_fixture.FindSlot("");
            // Initializing the free slot's token sets its SO PIN and gives it the label "second",
            // and the slot is then looked up again by that label.
            Assert.Equal(0, free.InitToken(Encoding.ASCII.GetBytes("87654321"), "second"));
            Slot slot = m_fixture.FindSlot("second");
            Session session = slot.Token.OpenSession(Session.CKF_SERIAL_SESSION | Session.CKF_RW_SESSION);
            Assert.Equal(0, session.Login(Session.CKU_SO, "87654321"));
            // InitPIN sets the user PIN and needs the SO login made just before it.
            Assert.Equal(0, session.InitPIN(Encoding.ASCII.GetBytes("11112222")));
            Assert.Equal(0, session.Logout());
            Assert.Equal(0, session.Login(Session.CKU_USER, "11112222"));

            Session other = slot.Token.OpenSession(Session.CKF_SERIAL_SESSION);
            // CloseAllSessions also ends the second session, which was opened separately, so its
            // Info then throws CKR_SESSION_HANDLE_INVALID.
            Assert.Equal(0, slot.CloseAllSessions());
            Assert.Equal(CKR_SESSION_HANDLE_INVALID, Assert.Throws<CryptokiException>(() => other.Info).ErrorCode);
        }

        INCryptokiMngd GetMngd()
        {
            // Each call attaches a new managed layer to the module and asserts that the attach
            // returned 0.
            NCryptokiMngd mngd = new NCryptokiMngd();
            Assert.Equal(0, mngd.Attach2NativeCryptoki(TokenFixture.Module, null, null));
            return mngd;
        }

        // The SoftHSM module always reports a token in its slots: this one reports none.
        class NoTokenMngd : NCryptokiMngd
        {
            /// <summary>
            /// Lets the real call fill in info, then clears only the token-present bit and passes
            /// the module's return code through unchanged.
            /// </summary>
            public override int C_GetSlotInfo(int slotID, SlotInfo info)
            {
                int rv = base.C_GetSlotInfo(slotID, info);
                info.Flags &= ~SlotInfo.CKF_TOKEN_PRESENT;
                return rv;
            }
        }
    }
}
