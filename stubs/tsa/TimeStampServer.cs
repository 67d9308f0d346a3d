// Stand-in for a time-stamp authority (RFC 3161), for tests and tries on this machine.
// It listens on 127.0.0.1 at the port it is given and answers each time-stamp query with a token that
// BouncyCastle's TimeStampTokenGenerator makes over the query's imprint and nonce, signed with a key and
// a certificate (extended key usage timeStamping) that the server makes when it starts.
using System;
using System.IO;
using System.Net;
using System.Threading;

using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Jaldelio.Stubs
{
    public class TimeStampServer : IDisposable
    {
        private HttpListener listener = new HttpListener();
        private TimeStampResponseGenerator responder;
        private X509Certificate certificate;
        private long serial;

        public TimeStampServer( int port )
        {
            RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
            keys.Init( new KeyGenerationParameters( new SecureRandom(), 2048 ) );
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();

            X509V3CertificateGenerator cert = new X509V3CertificateGenerator();
            // Issuer and subject are the same name, so the certificate is self-signed and new on
            // each start. A public time-stamp authority's certificate chains to a CA, so a
            // verifier that checks trust rejects these tokens unless it trusts this certificate.
            X509Name name = new X509Name( "CN=Stand-in Time-Stamp Authority" );
            cert.SetSerialNumber( BigInteger.One );
            cert.SetIssuerDN( name );
            cert.SetSubjectDN( name );
            cert.SetNotBefore( DateTime.UtcNow.AddDays( -1 ) );
            cert.SetNotAfter( DateTime.UtcNow.AddYears( 1 ) );
            cert.SetPublicKey( pair.Public );
            cert.AddExtension( X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage( KeyPurposeID.id_kp_timeStamping ) );
            certificate = cert.Generate( new Asn1SignatureFactory( "SHA256WITHRSA", pair.Private ) );

            TimeStampTokenGenerator tokens = new TimeStampTokenGenerator( pair.Private, certificate, TspAlgorithms.Sha256, "1.3.6.1.4.1.99999.1" );
            tokens.SetCertificates( CollectionUtilities.CreateStore( new[] { certificate } ) );
            responder = new TimeStampResponseGenerator( tokens, TspAlgorithms.Allowed );

            listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
            listener.Start();
            new Thread( Serve ) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The certificate that the tokens are signed with.
        /// </summary>
        public X509Certificate Certificate
        {
            get { return certificate; }
        }

        private void Serve()
        {
            while ( listener.IsListening )
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch ( HttpListenerException )
                {
                    return;
                }
                catch ( ObjectDisposedException )
                {
                    return;
                }
                try
                {
                    MemoryStream query = new MemoryStream();
                    context.Request.InputStream.CopyTo( query );
                    TimeStampRequest request = new TimeStampRequest( query.ToArray() );
                    byte[] reply = responder.Generate( request, BigInteger.ValueOf( Interlocked.Increment( ref serial ) ), DateTime.UtcNow ).GetEncoded();
                    Console.WriteLine( "time-stamp {0} for a {1} imprint", serial, request.MessageImprintAlgOid );
                    context.Response.ContentType = "application/timestamp-reply";
                    context.Response.OutputStream.Write( reply, 0, reply.Length );
                }
                catch ( Exception e )
                {
                    Console.WriteLine( "bad request: " + e.Message );
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main( string[] args )
        {
            int port = args.Length > 0 ? int.Parse( args[0] ) : 8318;
            using ( new TimeStampServer( port ) )
            {
                Console.WriteLine( "Stand-in time-stamp server on http://127.0.0.1:{0}/ (Ctrl-C stops it)", port );
                Thread.Sleep( Timeout.Infinite );
            }
        }
    }
}
