using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Certificate interface.
	/// </summary>
	[GuidAttribute("8172FF74-01D7-4116-A557-8D73544E6195")]
	public interface ICertificate
	{
		/// <summary>
		/// The CKA_SERIAL_NUMBER attribute is the DER metadata for a certificate.
		/// </summary>
		byte[] SerialNumber {get;}

		/// <summary>
		/// The CKA_CERTIFICATE_TYPE attribute is the type of a certificate.
		/// </summary>
		int CertificateType {get;}

		/// <summary>
		/// Gets the CKA_VALUE attribute.
		/// </summary>
		byte[] CertificateValue {get;}
	}
}
