/*
 * Builds a throwaway SoftHSM token for the test run. It writes a private config in a temporary
 * folder, initializes a token with SO and user PINs through the library, and uses openssl to make
 * a self-signed certificate with its key as DER and PKCS#12 files in the same folder. The order
 * matters: the config path is set before the module is attached, the token is initialized before
 * the slot is looked up by label, and the files are generated last. Tests share one instance
 * through the token collection and open their own user sessions from it; Dispose finalizes the
 * library and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Jaldelio.NCryptoki;
using Xunit;

namespace Security.Tests
{
    // A fresh SoftHSM token folder per test run; the token is set up through the library itself.
    public class TokenFixture : IDisposable
    {
        public const string Module = "/usr/lib/softhsm/libsofthsm2.so";
        public const string Label = "test";
        public const string SoPin = "5678";
        public const string UserPin = "1234";

        /// <summary>
        /// The GUID makes the folder unique, so separate runs do not share tokens.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ncryptoki-" + Guid.NewGuid().ToString("N"));
        public const string PfxPassword = "secret";

        public readonly Cryptoki Cryptoki = new Cryptoki();
        public readonly string CertificatePath;   // DER
        public readonly string PfxPath;           // PKCS#12 of the same certificate and its RSA key

        // Found by label each time: SoftHSM numbers its slots anew after C_Finalize and C_Initialize.
        public Slot Slot
        {
            get { return FindSlot(Label); }
        }

        public TokenFixture()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "tokens"));
            File.WriteAllText(Path.Combine(Folder, "softhsm2.conf"), "directories.tokendir = " + Path.Combine(Folder, "tokens") + "\n");
            // Set before Attach and Initialize so that the module picks up this config file.
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(Folder, "softhsm2.conf"));
            Assert.Equal(0, Cryptoki.Attach(Module));
            Assert.Equal(0, Cryptoki.Initialize());

            // On a fresh token directory, slot 0 is the uninitialized one; after this call, the
            // token is found by its label.
            Assert.Equal(0, Cryptoki.Slots[0].InitToken(SoPin, Label));
            Session session = Slot.Token.OpenSession(Session.CKF_SERIAL_SESSION | Session.CKF_RW_SESSION);
            // The user PIN can only be set by the security officer, so the session logs in as SO
            // first.
            Assert.Equal(0, session.Login(Session.CKU_SO, SoPin));
            Assert.Equal(0, session.InitPIN(UserPin));
            session.Close();

            CertificatePath = Path.Combine(Folder, "cert.der");
            PfxPath = Path.Combine(Folder, "cert.pfx");
            // Run uses Folder as the working directory, so these relative file names land there;
            // the CN is the name Verify in PdfTests expects, and -nodes leaves key.pem unencrypted
            // so the later commands need no passphrase.
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 30 -subj \"/CN=Test Signer/O=Security\" -keyout key.pem -out cert.pem");
            Run("openssl", "x509 -in cert.pem -outform DER -out cert.der");
            // The PBE and MAC algorithms are named explicitly, so the PKCS#12 file does not depend
            // on the installed openssl's defaults.
            Run("openssl", "pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:" + PfxPassword
                + " -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
        }

        // Runs a program in the fixture's folder and returns what it printed.
        public string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.WorkingDirectory = Folder;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps a full pipe from blocking the child;
                // only standard output is captured.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A nonzero exit code fails the test, with the command and its output as the
                // message.
                Assert.True(process.ExitCode == 0, program + " " + arguments + ": " + output);
                return output;
            }
        }

        public Slot FindSlot(string label)
        {
            foreach (Slot slot in Cryptoki.Slots)
            {
                if (slot.Token.Info.Label == label)
                {
                    return slot;
                }
            }
            // The Slot property's users dereference the result directly, so a missing label ends
            // in a NullReferenceException.
            return null;
        }

        // A read-write session logged in as the user.
        public Session UserSession()
        {
            Session session = Slot.Token.OpenSession(Session.CKF_SERIAL_SESSION | Session.CKF_RW_SESSION);
            Assert.Equal(0, session.Login(Session.CKU_USER, UserPin));
            // The caller owns the returned session and must close it.
            return session;
        }

        public void Dispose()
        {
            // PKCS#11 requires the reserved argument of C_Finalize to be null, hence IntPtr.Zero.
            Cryptoki.Finalize(IntPtr.Zero);
            Cryptoki.Detach();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// xUnit creates one TokenFixture for all classes in the "token" collection and does not run
    /// those classes in parallel, so they share the single token without racing.
    /// </summary>
    [CollectionDefinition("token")]
    public class TokenCollection : ICollectionFixture<TokenFixture>
    {
    }
}
