/*
 * Signs generated PDFs through the token-backed signer and checks the results with iTextSharp,
 * BouncyCastle and the external pdfsig tool. Each test instance opens a user session, loads the
 * fixture's PKCS#12 key into it and imports the matching certificate under CertificateLabel, so
 * signing calls can select the certificate by that label. Dispose removes the certificate and
 * closes the session. MakePdf writes the input files into the fixture folder. Verify holds the
 * checks that every signed output must pass and returns the PKCS#7 object for test-specific
 * assertions.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Jaldelio.Examples;
using Jaldelio.NCryptoki;
using Jaldelio.NDigitSign;
using Jaldelio.NPDFDigitSign;
using Jaldelio.Stubs;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Xunit;

namespace Security.Tests
{
    // Jobs 15, 16 and 18: PDF signatures with a certificate and key held on the token.
    [Collection("token")]
    public class PdfTests : IDisposable
    {
        /// <summary>
        /// Label under which the constructor imports the certificate; each LabelSelector that is
        /// meant to succeed uses it.
        /// </summary>
        public const string CertificateLabel = "pdf-signer";

        readonly TokenFixture m_fixture;
        readonly Session m_session;
        readonly Jaldelio.NCryptoki.X509Certificate m_certificate;

        public PdfTests(TokenFixture fixture)
        {
            m_fixture = fixture;
            m_session = fixture.UserSession();
            X509Certificate2 pfx = Utils.ReadPFX(fixture.PfxPath, TokenFixture.PfxPassword);
            // Passing true includes the private parts (D, P, Q, DP, DQ, InverseQ), which the
            // template below copies into the token object.
            RSAParameters rsa = ((RSA)pfx.PrivateKey).ExportParameters(true);
            // The key and the certificate imported at the end of the constructor get this same
            // CKA_ID, the usual PKCS#11 way of pairing a certificate with its private key.
            byte[] id = { 0x15 };
            CryptokiCollection key = new CryptokiCollection();
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_CLASS, ObjectClass.CKO_PRIVATE_KEY));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_KEY_TYPE, Key.CKK_RSA));
            // CKA_TOKEN false makes this a session object, which PKCS#11 destroys when the session
            // closes; that is why Dispose destroys only the certificate.
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_TOKEN, false));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_SIGN, true));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_ID, id));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_MODULUS, rsa.Modulus));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_PUBLIC_EXPONENT, rsa.Exponent));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_PRIVATE_EXPONENT, rsa.D));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_PRIME_1, rsa.P));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_PRIME_2, rsa.Q));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_EXPONENT_1, rsa.DP));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_EXPONENT_2, rsa.DQ));
            key.Add(new ObjectAttribute(ObjectAttribute.CKA_COEFFICIENT, rsa.InverseQ));
            m_session.Objects.Create(key);
            // UtilsTests shows that imported certificates are token objects, so this one outlives
            // the session and has to be destroyed explicitly.
            m_certificate = Utils.ImportCertificate(pfx, m_session, id, CertificateLabel);
        }

        public void Dispose()
        {
            // Runs before Close because the destroy goes through this session.
            m_session.Objects.Destroy(m_certificate);
            m_session.Close();
        }

        public string Path(string name)
        {
            // All inputs and outputs live in the fixture's temporary folder, which the fixture
            // deletes at teardown.
            return System.IO.Path.Combine(m_fixture.Folder, name);
        }

        // A PDF of the given number of pages, optionally with an owner password.
        public string MakePdf(string name, int pages, string ownerPassword)
        {
            // The visible-signature test expects a three-page call to yield exactly three pages,
            // so the NewPage after the last paragraph must not leave a blank trailing page.
            Document document = new Document(PageSize.A4);
            PdfWriter writer = PdfWriter.GetInstance(document, new FileStream(Path(name), FileMode.Create));
            if (ownerPassword != null)
            {
                // A null user password with an owner password means the file opens without a
                // password but is encrypted at 128-bit strength with only printing allowed; the
                // owner test therefore passes the password to both SignPDFFile and Verify.
                writer.SetEncryption(null, System.Text.Encoding.ASCII.GetBytes(ownerPassword), PdfWriter.AllowPrinting, PdfWriter.STRENGTH128BITS);
            }
            document.Open();
            for (int page = 1; page <= pages; page++)
            {
                document.Add(new Paragraph("Page " + page));
                document.NewPage();
            }
            document.Close();
            return Path(name);
        }

        // The signature's checks: it covers the whole document and verifies over its byte range.
        public static PdfPkcs7 Verify(string signedPdf, string ownerPassword)
        {
            PdfReader reader = ownerPassword == null ? new PdfReader(signedPdf) : new PdfReader(signedPdf, System.Text.Encoding.ASCII.GetBytes(ownerPassword));
            AcroFields fields = reader.AcroFields;
            // Assert.Single fails on zero signatures or on several, so each output must carry
            // exactly one.
            string name = Assert.Single(fields.GetSignatureNames());
            // The signature's byte range must span the whole file, so nothing may be appended
            // after signing.
            Assert.True(fields.SignatureCoversWholeDocument(name));
            PdfPkcs7 pkcs7 = fields.VerifySignature(name);
            // Recomputes the digest over the signed byte range and checks it against the signature
            // value.
            Assert.True(pkcs7.Verify());
            // The CN comes from the -subj that the fixture passes to openssl, which ties the
            // signature to the certificate loaded in the constructor.
            Assert.Equal("Test Signer", PdfPkcs7.GetSubjectFields(pkcs7.SigningCertificate).GetField("CN"));
            return pkcs7;
        }

        PDFDigitalSigner Signer()
        {
            // A new signer for each call; all of them share the one session that holds the key and
            // the certificate.
            return new PDFDigitalSigner(new DigitalSigner(m_session));
        }

        [Fact]
        public void InvisibleSignatureIsValid()
        {
            string signedPdf = Path("signed-15.pdf");
            // Reason and location come back through the PKCS#7 object below; with the visibility
            // flag false, the page and rectangle arguments are all zeros.
            Signer().SignPDFFile(MakePdf("in-15.pdf", 1, null), null, new LabelSelector(CertificateLabel), signedPdf,
                "Approval", "signer@example.org", "Rome", false, 0, 0, 0, 0, 0);

            PdfPkcs7 pkcs7 = Verify(signedPdf, null);
            Assert.Equal("Approval", pkcs7.Reason);
            Assert.Equal("Rome", pkcs7.Location);
            // pdfsig reads the file independently of iTextSharp; the type line is the signature's
            // SubFilter and the hash line is the algorithm pdfsig reports for the signer.
            string pdfsig = m_fixture.Run("pdfsig", signedPdf);
            Assert.Contains("Signature Type: adbe.pkcs7.sha1", pdfsig);
            Assert.Contains("Signing Hash Algorithm: SHA-256", pdfsig);
            Assert.Contains("Signature Validation: Signature is Valid.", pdfsig);
        }

        [Fact]
        public void SourceWithAnOwnerPasswordIsSigned()
        {
            string signedPdf = Path("signed-owner.pdf");
            Signer().SignPDFFile(MakePdf("in-owner.pdf", 1, "owner"), "owner", new LabelSelector(CertificateLabel), signedPdf,
                "Approval", null, null, false, 0, 0, 0, 0, 0);
            Verify(signedPdf, "owner");
        }

        [Fact]
        public void VisibleSignatureGoesToTheLastPageAndItsRectangle()
        {
            string source = MakePdf("in-16.pdf", 3, null);
            // Page 0 and page 7, which is past the end of the three-page source, are both expected
            // to land on page 3, the last page.
            int[] pages = { 0, 7 };
            foreach (int page in pages)
            {
                string signedPdf = Path("signed-16-" + page + ".pdf");
                Signer().SignPDFFile(source, null, new LabelSelector(CertificateLabel), signedPdf,
                    "Approval", null, "Rome", true, page, 100, 200, 300, 260);
                Verify(signedPdf, null);
                AcroFields fields = new PdfReader(signedPdf).AcroFields;
                // GetFieldPositions returns the page, then the lower-left x and y, then the
                // upper-right x and y; the rectangle passed in must come back unchanged.
                Assert.Equal(new float[] { 3, 100, 200, 300, 260 }, fields.GetFieldPositions(fields.GetSignatureNames()[0]));
            }

            string withImage = Path("signed-16-image.pdf");
            // A 40x20 solid blue bitmap; the Graphics is disposed before signing, so the fill is
            // finished when the image is used.
            using (Bitmap image = new Bitmap(40, 20))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(System.Drawing.Color.Blue);
                }
                // This overload takes the bitmap and a trailing null; -1 for all four corners gets
                // the default rectangle that is checked below.
                Signer().SignPDFFile(source, null, new LabelSelector(CertificateLabel), withImage,
                    "Approval", null, "Rome", image, true, 2, -1, -1, -1, -1, null);
            }
            Verify(withImage, null);
            AcroFields imageFields = new PdfReader(withImage).AcroFields;
            float width = PageSize.A4.Width;
            // The default rectangle runs from half the page width to 30 points from the right
            // edge, and from y 30 to y 80. On A4, which is 595 points wide, x runs from 297 (297.5
            // truncated by the int cast) to 565.
            Assert.Equal(new float[] { 2, (int)(width / 2), 30, (int)(width - 30), 80 }, imageFields.GetFieldPositions(imageFields.GetSignatureNames()[0]));
            // Finding an image XObject dictionary in the raw bytes shows that the bitmap was
            // embedded in the file.
            Assert.Contains("/Subtype/Image", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(withImage)));
        }

        [Fact]
        public void TimeStampedSignatureCarriesATokenOverTheSignatureValue()
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped at once so that
            // the time-stamp server can bind that port.
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string signedPdf = Path("signed-17.pdf");
            using (TimeStampServer server = new TimeStampServer(port))
            {
                // The extra TSAClient argument makes the signer request a time-stamp token from
                // the local server.
                Signer().SignPDFFile(MakePdf("in-17.pdf", 1, null), null, new LabelSelector(CertificateLabel), signedPdf,
                    "Approval", null, "Rome", false, 0, 0, 0, 0, 0, new TSAClient("http://127.0.0.1:" + port + "/"));

                Verify(signedPdf, null);
                AcroFields fields = new PdfReader(signedPdf).AcroFields;
                // Contents holds the CMS SignedData; GetOriginalBytes returns the string's bytes
                // rather than text.
                byte[] contents = fields.GetSignatureDictionary(fields.GetSignatureNames()[0]).GetAsString(PdfName.Contents).GetOriginalBytes();
                SignerInformation signer = new CmsSignedData(new MemoryStream(contents)).GetSignerInfos().GetSigners()[0];
                // The token is expected as the first signer's unsigned signatureTimeStampToken
                // attribute, as CMS signature time-stamping defines it.
                Org.BouncyCastle.Asn1.Cms.Attribute stamp = signer.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken];
                TimeStampToken token = new TimeStampToken(new CmsSignedData(stamp.AttrValues[0].GetEncoded()));
                // The token's message imprint must equal the SHA-256 of the signature value
                // itself, so the token stamps the signature rather than the document.
                Assert.Equal(SHA256.Create().ComputeHash(signer.GetSignature()), token.TimeStampInfo.GetMessageImprintDigest());
                // Throws unless the token was signed with the server's certificate.
                token.Validate(server.Certificate);
                Assert.Contains("Signature is Valid.", m_fixture.Run("pdfsig", signedPdf));
            }
            // After the server is disposed, nothing listens on the port, so a fresh client must
            // throw a WebException rather than return a token.
            Assert.ThrowsAny<System.Net.WebException>(() => new TSAClient("http://127.0.0.1:" + port + "/").GetTimeStampToken(new byte[] { 1 }));
        }

        [Fact]
        public void NoCertificateChosenIsRefused()
        {
            DigitalSignatureException e = Assert.Throws<DigitalSignatureException>(() => Signer().SignPDFFile(
                MakePdf("in-18.pdf", 1, null), null, new LabelSelector("no such certificate"), Path("signed-18.pdf"),
                "Approval", null, null, false, 0, 0, 0, 0, 0));
            // The literal is above int.MaxValue, so unchecked is needed to compare it with the int
            // Code.
            Assert.Equal(unchecked((int)0x80000068), e.Code);
            // A refused signing must not leave an output file behind.
            Assert.False(File.Exists(Path("signed-18.pdf")));
        }
    }
}
