/*
 * Signs a PDF with a certificate taken from the DigitalSigner's token session, and writes the
 * signed copy to a new file. The two shorter overloads forward to the full one. The full method
 * picks the certificate and opens the source PDF. It sets up the appearance and the signature
 * dictionary, then reserves room for the signature with PreClose. It hashes the resulting byte
 * ranges with SHA-256 and has the DigitalSigner sign that hash. Finally it pastes the zero-padded
 * result into the reserved room and calls Close. PreClose must run before RangeStream is read, and
 * Close must come after signing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Jaldelio.NDigitSign;
using Jaldelio.NCryptoki;

using iTextSharp.text.pdf;
using iTextSharp.text;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto;
using System.Security.Cryptography;
using System.Drawing;

namespace Jaldelio.NPDFDigitSign
{
    public class PDFDigitalSigner
    {
        /// <summary>
        /// Any signatureOnPage below 1, including this value, selects the last page.
        /// </summary>
        public const Int32 LastPage = -1;
        /// <summary>
        /// If any one of the four coordinates equals this value, all four are replaced by a default
        /// box.
        /// </summary>
        public const Int32 Auto = -1;

        /// <summary>
        /// Provides the session for certificate selection and computes the signature over the hash.
        /// </summary>
        private Jaldelio.NDigitSign.DigitalSigner digitalSigner;

        public PDFDigitalSigner( Jaldelio.NDigitSign.DigitalSigner digitalSigner )
        {
            this.digitalSigner = digitalSigner;
        }

        public void SignPDFFile( string sourceFilename, string ownerPasswordSourceFilename, ICertificateSelector selector, string destinationFilename, string signatureReason, string signatureContact, string signatureLocation, Boolean signatureVisible, Int32 signatureOnPage, Int32 signaturePositionLowerLeftX, Int32 signaturePositionLowerLeftY, Int32 signaturePositionUpperRightX, Int32 signaturePositionUpperRightY )
        {
            // Forwards with no signature image and no timestamp client.
            SignPDFFile(sourceFilename, ownerPasswordSourceFilename, selector, destinationFilename, signatureReason, signatureContact, signatureLocation, null, signatureVisible, signatureOnPage, signaturePositionLowerLeftX, signaturePositionLowerLeftY, signaturePositionUpperRightX, signaturePositionUpperRightY, null);
        }

        public void SignPDFFile(string sourceFilename, string ownerPasswordSourceFilename, ICertificateSelector selector, string destinationFilename, string signatureReason, string signatureContact, string signatureLocation, Boolean signatureVisible, Int32 signatureOnPage, Int32 signaturePositionLowerLeftX, Int32 signaturePositionLowerLeftY, Int32 signaturePositionUpperRightX, Int32 signaturePositionUpperRightY, TSAClient tsaClient)
        {
            // Forwards with no signature image.
            SignPDFFile(sourceFilename, ownerPasswordSourceFilename, selector, destinationFilename, signatureReason, signatureContact, signatureLocation, null, signatureVisible, signatureOnPage, signaturePositionLowerLeftX, signaturePositionLowerLeftY, signaturePositionUpperRightX, signaturePositionUpperRightY, tsaClient);
        }

        public void SignPDFFile(string sourceFilename, string ownerPasswordSourceFilename, ICertificateSelector selector, string destinationFilename, string signatureReason, string signatureContact, string signatureLocation, System.Drawing.Image signatureImg, Boolean signatureVisible, Int32 signatureOnPage, Int32 signaturePositionLowerLeftX, Int32 signaturePositionLowerLeftY, Int32 signaturePositionUpperRightX, Int32 signaturePositionUpperRightY, TSAClient tsaClient)
        {
            Jaldelio.NCryptoki.Certificate certificate = selector.Select( digitalSigner.Session );

            iTextSharp.text.Image signatureGraphic = null;
            if (signatureImg != null)
            {
                // The System.Drawing image is re-encoded as PNG bytes so that iTextSharp can load
                // it.
                MemoryStream png = new MemoryStream();
                signatureImg.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                signatureGraphic = iTextSharp.text.Image.GetInstance(png.ToArray());
            }

            if ( certificate == null )
            {
                // With no certificate selected, the method throws before the destination file is
                // created.
                throw new DigitalSignatureException( unchecked( ( int )0x80000068 ) );
            }

            PdfReader reader;

            // A null or empty password opens the file without one; otherwise the password is
            // passed as ASCII bytes.
            if (ownerPasswordSourceFilename == null || ownerPasswordSourceFilename.Length == 0)
            {
                reader = new PdfReader(sourceFilename);
            }
            else
            {
                reader = new PdfReader(sourceFilename, System.Text.Encoding.ASCII.GetBytes(ownerPasswordSourceFilename) );
            }

            PdfStamper stamper;
            // The cast requires the selected certificate to be an X509Certificate. Its raw DER is
            // parsed by BouncyCastle into a one-element chain that holds only the signer
            // certificate.
            System.Security.Cryptography.X509Certificates.X509Certificate2 systemCertificate = Jaldelio.NCryptoki.Utils.ConvertCertificate( (Jaldelio.NCryptoki.X509Certificate)certificate );

            // Default
            X509CertificateParser cp = new X509CertificateParser();
            Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[]{ cp.ReadCertificate( systemCertificate.RawData )};

            // CreateSignature( reader, output stream, output pdf version, outputTempDir, allowMultiSignatures )
            FileStream output = new FileStream( destinationFilename, FileMode.Create, FileAccess.Write );
            // Passing true appends the signature as an incremental update, leaving earlier content
            // and signatures in place.
            stamper = PdfStamper.CreateSignature( reader, output, '\x0', null, true );

            PdfSignatureAppearance appearance = stamper.SignatureAppearance;
            appearance.SignDate = System.DateTime.Now;
            appearance.Reason = signatureReason;
            appearance.Contact = signatureContact;
            appearance.Location = signatureLocation;
            appearance.CertificationLevel = PdfSignatureAppearance.CERTIFIED_NO_CHANGES_ALLOWED;

            if ( signatureVisible )
            {
                Int32 page = signatureOnPage;
                // Out-of-range pages are clamped: 0 or LastPage selects the last page, and 12 in a
                // 10-page document becomes 10.
                if ( page < 1 )
                {
                    page = reader.NumberOfPages;
                }
                else if ( page > reader.NumberOfPages )
                {
                    page = reader.NumberOfPages;
                }
                // Default box: on a page 595 units wide it runs from (297,30) to (565,80), a strip
                // near the bottom right.
                if (signaturePositionLowerLeftX == Auto || signaturePositionLowerLeftY == Auto || signaturePositionUpperRightX == Auto || signaturePositionUpperRightY == Auto)
                {
                    iTextSharp.text.Rectangle rect = reader.GetPageSize(page);
                    signaturePositionLowerLeftX = (int)(rect.Width / 2);
                    signaturePositionLowerLeftY = 30;
                    signaturePositionUpperRightX = (int)(rect.Width - 30);
                    signaturePositionUpperRightY = 80;
                }

                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(signaturePositionLowerLeftX, signaturePositionLowerLeftY, signaturePositionUpperRightX, signaturePositionUpperRightY ), page, null);
            }

            // Only the chain is set here. The private-key operation is done separately by
            // digitalSigner.Sign.
            appearance.SetCrypto(null, chain, null, null);
            appearance.Acro6Layers = true;
            appearance.Layer2Font = FontFactory.GetFont("Helvetica",7);

            if (signatureGraphic == null)
            {
                appearance.Render = PdfSignatureAppearance.SignatureRender.Description;
            }
            else
            {
                appearance.Render = PdfSignatureAppearance.SignatureRender.GraphicAndDescription;
                appearance.SignatureGraphic = signatureGraphic;
            }

            PdfSignature dic = new PdfSignature(PdfName.AdobePpkms, PdfName.AdbePkcs7Sha1);
            dic.Date = new PdfDate(appearance.SignDate);
            // The signer name is the CN field of the certificate's subject. Reason and location
            // are copied only when they are not null.
            dic.Name = PdfPkcs7.GetSubjectFields(chain[0]).GetField("CN");
            if (appearance.Reason != null)
                dic.Reason = appearance.Reason;
            if (appearance.Location != null)
                dic.Location = appearance.Location;
            appearance.CryptoDictionary = dic;

            // preClose
            int estimatedSize = 14000;
            System.util.NullValueDictionary<PdfName, int> exc = new System.util.NullValueDictionary<PdfName, int>();
            // Contents is written as hex, two characters per byte plus two delimiters, so 14000
            // bytes reserve 28002 characters.
            exc[PdfName.Contents] = estimatedSize * 2 + 2;
            // Writes the document with a gap left for Contents, so RangeStream yields every byte
            // outside that gap.
            appearance.PreClose(exc);

            SHA256 sha = new SHA256Managed();
            Stream rangeStream = appearance.RangeStream;
            int n = 0;
            byte[] buff = new byte[8192];

            // Hashes the ranges in 8192-byte chunks. The empty final block finishes the hash so
            // that sha.Hash can be read.
            while ((n = rangeStream.Read(buff, 0, buff.Length)) > 0)
            {
                sha.TransformBlock(buff, 0, n, buff, 0);
            }
            sha.TransformFinalBlock(buff, 0, 0);

            // The SHA-256 digest, the certificate and the optional timestamp client go to the
            // signer, and the result is turned into encoded bytes.
            byte[] generated = digitalSigner.Sign( sha.Hash, certificate, tsaClient, false, false, true ).ToByteArray();

            // Paste the signatures
            byte[] paddedSig = new byte[estimatedSize];
            // The signature is zero-padded to the reserved size. A signature longer than 14000
            // bytes makes Array.Copy throw.
            System.Array.Copy( generated, 0, paddedSig, 0, generated.Length );
            PdfDictionary dic2 = new PdfDictionary();
            dic2.Put( PdfName.Contents, new PdfString(paddedSig).SetHexWriting(true));

            // close
            appearance.Close(dic2);
            output.Close();
        }
    }
}
