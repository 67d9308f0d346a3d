using Jaldelio.NCryptoki;

namespace Jaldelio.NDigitSign
{
    /// <summary>
    /// Chooses the certificate to sign with among those the session sees; null when there is none.
    /// </summary>
    public interface ICertificateSelector
    {
        Certificate Select( Session session );
    }
}
