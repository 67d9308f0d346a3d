using System;
using System.IO;

using Jaldelio.NCryptoki;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Jaldelio.NDigitSign
{
    /// <summary>
    /// Makes PKCS#7 (CMS) signatures with the private key that a token holds beside a certificate:
    /// the key is found by the certificate's CKA_ID and signs on the token.
    /// </summary>
    public class DigitalSigner
    {
        public const Int32 KeyNotFound = 0x60; // CKR_KEY_HANDLE_INVALID

        private Session session;

        public DigitalSigner( Session session )
        {
            this.session = session;
        }

        public Session Session
        {
            get { return session; }
        }

        /// <summary>
        /// Signs data (SHA-256 with RSA on the token).
        /// </summary>
        /// <param name="detached">true: the signature leaves data out; false: data is encapsulated in it.</param>
        /// <param name="addSignedAttributes">true: signs the content type, signing time and message digest attributes; false: signs data directly.</param>
        /// <param name="includeCertificate">true: the signer's certificate travels in the signature.</param>
        /// <param name="tsaClient">when not null, the signature carries a time-stamp token from its server.</param>
        public DigitalSignature Sign( byte[] data, Certificate certificate, TSAClient tsaClient, bool detached, bool addSignedAttributes, bool includeCertificate )
        {
            // The private key is tied to the certificate only by an equal CKA_ID; no other
            // attribute is compared.
            CryptokiCollection template = new CryptokiCollection();
            template.Add( new ObjectAttribute( ObjectAttribute.CKA_CLASS, ObjectClass.CKO_PRIVATE_KEY ) );
            template.Add( new ObjectAttribute( ObjectAttribute.CKA_ID, certificate.Attributes[ObjectAttribute.CKA_ID].AttributeValue ) );
            PrivateKey key = ( PrivateKey )session.Objects.Find( template );
            // With no matching key the error carries KeyNotFound rather than a code returned by
            // the token.
            if ( key == null )
            {
                throw new DigitalSignatureException( KeyNotFound );
            }

            Org.BouncyCastle.X509.X509Certificate signer = new X509CertificateParser().ReadCertificate( certificate.CertificateValue );
            // A direct signature has no signed attributes, so the token signs the content bytes
            // themselves; otherwise it signs the DER of the signed attributes.
            SignerInfoGeneratorBuilder builder = new SignerInfoGeneratorBuilder().SetDirectSignature( !addSignedAttributes );
            CmsSignedDataGenerator generator = new CmsSignedDataGenerator();
            // BouncyCastle writes the bytes to sign into the factory's stream and then takes the
            // signature from GetResult.
            generator.AddSignerInfoGenerator( builder.Build( new TokenSignatureFactory( session, key ), signer ) );
            if ( includeCertificate )
            {
                generator.AddCertificates( CollectionUtilities.CreateStore( new[] { signer } ) );
            }
            // The second argument asks to encapsulate the content, hence the negation of detached.
            CmsSignedData signedData = generator.Generate( new CmsProcessableByteArray( data ), !detached );

            if ( tsaClient != null )
            {
                // The time-stamp token over the signature value goes in as an unsigned attribute.
                SignerInformation signerInfo = signedData.GetSignerInfos().GetSigners()[0];
                // This must follow Generate because the server stamps the signature value; only
                // one signer was added, so index 0 is that signer.
                byte[] token = tsaClient.GetTimeStampToken( signerInfo.GetSignature() );
                Asn1EncodableVector attributes = new Asn1EncodableVector();
                attributes.Add( new Org.BouncyCastle.Asn1.Cms.Attribute( PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet( Asn1Object.FromByteArray( token ) ) ) );
                // Unsigned attributes lie outside the signed bytes, so adding the token needs no
                // new signature; any unsigned attributes already present are replaced.
                signerInfo = SignerInformation.ReplaceUnsignedAttributes( signerInfo, new Org.BouncyCastle.Asn1.Cms.AttributeTable( attributes ) );
                signedData = CmsSignedData.ReplaceSigners( signedData, new SignerInformationStore( signerInfo ) );
            }

            return new DigitalSignature( signedData );
        }

        /// <summary>
        /// SHA-256 with RSA (CKM_SHA256_RSA_PKCS) by a private key on the token.
        /// </summary>
        private class TokenSignatureFactory : ISignatureFactory, IStreamCalculator<IBlockResult>
        {
            private Session session;
            private PrivateKey key;
            /// <summary>
            /// There is one buffer per factory: CreateCalculator clears it and returns this object,
            /// so a factory serves one signature at a time.
            /// </summary>
            private MemoryStream toSign = new MemoryStream();

            public TokenSignatureFactory( Session session, PrivateKey key )
            {
                this.session = session;
                this.key = key;
            }

            public object AlgorithmDetails
            {
                // This must name the same algorithm as the mechanism in GetResult, or the
                // signature is checked against the wrong algorithm.
                get { return new AlgorithmIdentifier( PkcsObjectIdentifiers.Sha256WithRsaEncryption, DerNull.Instance ); }
            }

            public IStreamCalculator<IBlockResult> CreateCalculator()
            {
                toSign.SetLength( 0 );
                return this;
            }

            public Stream Stream
            {
                get { return toSign; }
            }

            public IBlockResult GetResult()
            {
                // The mechanism hashes on the token, so the buffered bytes go in undigested;
                // SignInit runs on every call because Sign ends the operation.
                int rv = session.SignInit( Mechanism.SHA256_RSA_PKCS, key );
                if ( rv != ( int )Err.Ok )
                {
                    throw new CryptokiException( rv );
                }
                return new SimpleBlockResult( session.Sign( toSign.ToArray() ) );
            }
        }
    }
}
