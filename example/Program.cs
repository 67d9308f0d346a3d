/*
 * A command-line tool that signs a PDF with a key on a PKCS #11 token. It loads the module, picks
 * the token by label from the slots that hold one, and logs in with the PIN. It then hands the
 * session to PDFDigitalSigner, which uses LabelSelector to fetch the certificate by label.
 * Optional arguments and TSA_URL add a visible signature, an image and a time-stamp. Finalize and
 * Detach run in a finally block once the module is initialized.
 */
using System;
using System.Drawing;

using Jaldelio.NCryptoki;
using Jaldelio.NDigitSign;
using Jaldelio.NPDFDigitSign;

namespace Jaldelio.Examples
{
    /// <summary>
    /// Finds a certificate on the token by its label.
    /// </summary>
    public class LabelSelector : ICertificateSelector
    {
        private string label;

        public LabelSelector( string label )
        {
            this.label = label;
        }

        public Certificate Select( Session session )
        {
            // The template matches only objects whose class is certificate and whose label equals
            // the given one; the found object is cast to Certificate.
            CryptokiCollection template = new CryptokiCollection();
            template.Add( new ObjectAttribute( ObjectAttribute.CKA_CLASS, ObjectClass.CKO_CERTIFICATE ) );
            template.Add( new ObjectAttribute( ObjectAttribute.CKA_LABEL, label ) );
            return ( Certificate )session.Objects.Find( template );
        }
    }

    /// <summary>
    /// Signs a PDF with a certificate and key held on a PKCS#11 token.
    /// </summary>
    public class Program
    {
        public static int Main( string[] args )
        {
            // With fewer than six arguments it prints the usage and exits with code 2 before it
            // loads any module.
            if ( args.Length < 6 )
            {
                Console.Error.WriteLine( "usage: SignPdf.exe module tokenLabel pin certificateLabel in.pdf out.pdf [page [image]]" );
                Console.Error.WriteLine( "  page: a visible signature on that page (below 1 or past the last: the last page)" );
                Console.Error.WriteLine( "  TSA_URL in the environment: time-stamp the signature with that server" );
                return 2;
            }

            Cryptoki cryptoki = new Cryptoki();
            // Check turns a non-Ok code into an exception; these two calls come before the try, so
            // the finally covers only the steps after them.
            Check( cryptoki.Attach( args[0] ), "attach " + args[0] );
            Check( cryptoki.Initialize(), "initialize" );
            try
            {
                Slot slot = null;
                // There is no break, so if several tokens share the label, the last slot in the
                // list is used.
                foreach ( Slot s in cryptoki.ActiveSlots )
                {
                    if ( s.Token.Info.Label == args[1] )
                    {
                        slot = s;
                    }
                }
                if ( slot == null )
                {
                    throw new Exception( "no token labelled " + args[1] );
                }

                Session session = slot.Token.OpenSession( Session.CKF_SERIAL_SESSION );
                Check( session.Login( Session.CKU_USER, args[2] ), "login" );

                // A seventh argument makes the signature visible, and int.Parse throws on a
                // non-numeric page. For example, "... in.pdf out.pdf 2 sig.png" gives page 2 with
                // the image from sig.png; an image always needs a page before it.
                bool visible = args.Length > 6;
                int page = visible ? int.Parse( args[6] ) : 0;
                Image image = args.Length > 7 ? Image.FromFile( args[7] ) : null;
                string tsaUrl = Environment.GetEnvironmentVariable( "TSA_URL" );
                // An unset or empty TSA_URL leaves tsaClient null, so the signature gets no
                // time-stamp.
                TSAClient tsaClient = string.IsNullOrEmpty( tsaUrl ) ? null : new TSAClient( tsaUrl );

                new PDFDigitalSigner( new DigitalSigner( session ) ).SignPDFFile( args[4], null, new LabelSelector( args[3] ), args[5],
                    "Approval", null, "Token " + args[1], image, visible, page,
                    PDFDigitalSigner.Auto, PDFDigitalSigner.Auto, PDFDigitalSigner.Auto, PDFDigitalSigner.Auto, tsaClient );

                // Example output: Signed in.pdf with certificate "C" of token "T" into out.pdf,
                // visible on page 2 with image sig.png.
                Console.WriteLine( "Signed {0} with certificate \"{1}\" of token \"{2}\" into {3}{4}{5}{6}", args[4], args[3], args[1], args[5],
                    visible ? ", visible on page " + page : ", invisible", image != null ? " with image " + args[7] : "",
                    tsaClient != null ? ", time-stamped by " + tsaUrl : "" );
                // Logout and Close run only when signing succeeds; on an exception the finally
                // still finalizes and detaches the module.
                session.Logout();
                session.Close();
                return 0;
            }
            finally
            {
                // PKCS #11 requires the reserved argument of C_Finalize to be null, hence
                // IntPtr.Zero.
                cryptoki.Finalize( IntPtr.Zero );
                cryptoki.Detach();
            }
        }

        /// <summary>
        /// Formats the code as eight hex digits, for example 0x1B gives "login failed: PKCS#11
        /// error 0x0000001B".
        /// </summary>
        private static void Check( int rv, string what )
        {
            if ( rv != ( int )Err.Ok )
            {
                throw new Exception( what + " failed: PKCS#11 error 0x" + rv.ToString( "X8" ) );
            }
        }
    }
}
