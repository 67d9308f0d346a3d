using System;
using System.Net;
using System.Security.Cryptography;

using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;

namespace Jaldelio.NDigitSign
{
    /// <summary>
    /// Asks an RFC 3161 time-stamp server for a time-stamp token over a signature value.
    /// </summary>
    public class TSAClient
    {
        private string url;

        public TSAClient( string url )
        {
            this.url = url;
        }

        /// <summary>
        /// The DER of the time-stamp token whose message imprint is the SHA-256 of the signature value.
        /// </summary>
        public byte[] GetTimeStampToken( byte[] signatureValue )
        {
            TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
            generator.SetCertReq( true );
            byte[] nonce = new byte[8];
            RandomNumberGenerator.Create().GetBytes( nonce );
            TimeStampRequest request = generator.Generate( TspAlgorithms.Sha256, SHA256.Create().ComputeHash( signatureValue ), new BigInteger( 1, nonce ) );

            byte[] reply;
            using ( WebClient client = new WebClient() )
            {
                client.Headers.Add( HttpRequestHeader.ContentType, "application/timestamp-query" );
                reply = client.UploadData( url, request.GetEncoded() );
            }

            // Throws unless the server granted a token that answers this request (imprint, nonce).
            TimeStampResponse response = new TimeStampResponse( reply );
            response.Validate( request );
            return response.TimeStampToken.GetEncoded();
        }
    }
}
