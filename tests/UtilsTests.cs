/*
 * Exercises the certificate helpers against the fixture's generated files and token. It reads DER
 * and PKCS#12 files, imports a certificate into the token and finds it by label, then checks its
 * PKCS#11 attributes against the .NET view of the same certificate before converting it back and
 * showing it. At the end, the test destroys the imported object and closes its session.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using X509Certificate = Jaldelio.NCryptoki.X509Certificate;
using Jaldelio.NCryptoki;
using Xunit;

namespace Security.Tests
{
    // Jobs 13-14: certificate helpers, and ShowCertificate through the stand-in for CryptUI.dll.
    [Collection("token")]
    public class UtilsTests
    {
        readonly TokenFixture m_fixture;

        public UtilsTests(TokenFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void CertificatesAreReadImportedFoundAndConverted()
        {
            // Files that another reader holds open, sharing only reading, can still be read.
            FileStream heldCertificate = File.OpenRead(m_fixture.CertificatePath), heldPfx = File.OpenRead(m_fixture.PfxPath);
            X509Certificate2 cert = Utils.ReadCertificate(m_fixture.CertificatePath);
            // ReadCertificate must keep the DER bytes exactly as they are in the file.
            Assert.Equal(File.ReadAllBytes(m_fixture.CertificatePath), cert.RawData);
            X509Certificate2 pfx = Utils.ReadPFX(m_fixture.PfxPath, TokenFixture.PfxPassword);
            Assert.True(pfx.HasPrivateKey);
            Assert.Equal(cert.Thumbprint, pfx.Thumbprint);
            // The byte-array overload must yield the same certificate as the path overload.
            Assert.Equal(cert.Thumbprint, Utils.ReadPFX(File.ReadAllBytes(m_fixture.PfxPath), TokenFixture.PfxPassword).Thumbprint);
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => Utils.ReadPFX(m_fixture.PfxPath, "wrong"));
            heldCertificate.Close();
            heldPfx.Close();

            Session session = m_fixture.UserSession();
            Utils.ImportCertificate(cert, session, new byte[] { 0x13 }, "imported-13");
            CryptokiCollection template = new CryptokiCollection();
            template.Add(new ObjectAttribute(ObjectAttribute.CKA_LABEL, "imported-13"));
            // IsType requires exactly the token certificate class, not a subclass.
            X509Certificate found = Assert.IsType<X509Certificate>(session.Objects.Find(template));
            Assert.Equal(new byte[] { 0x13 }, found.ID);
            // Subject and issuer are compared as DER-encoded names.
            Assert.Equal(cert.SubjectName.RawData, found.Subject);
            Assert.Equal(cert.IssuerName.RawData, found.Issuer);
            // The serial number attribute holds the DER INTEGER encoding (tag, length, value)
            // rather than the bare serial bytes, so the expected value is built with DerInteger.
            Assert.Equal(new Org.BouncyCastle.Asn1.DerInteger(new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(cert.RawData).SerialNumber).GetEncoded(), found.SerialNumber);
            // Imported certificates are token objects that outlive the session, hence the Destroy
            // below.
            Assert.True(found.Token);
            Assert.Equal(cert.RawData, Utils.ConvertCertificate(found).RawData);

            // Called only to show that it completes without throwing.
            Utils.ShowCertificate(found);
            Assert.Equal(0, session.Objects.Destroy(found));
            session.Close();
        }
    }
}
