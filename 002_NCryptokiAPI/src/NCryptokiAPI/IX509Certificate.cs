using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IX509Certificate.
	/// </summary>
	[GuidAttribute("6761A1A6-2798-427a-882A-35C1D7006F2D")]
	public interface IX509Certificate
	{
		/// <summary>
		/// The CKA_ID attribute is the key identifier for the public key and public key. 
		/// </summary>
		byte[] ID {get;}

		/// <summary>
		/// The CKA_ISSUER attribute is the issuer of the certificate. 
		/// </summary>
		byte[] Issuer {get;}


		/// <summary>
		/// The CKA_SUBJECT attribute is the subject of the certificate. 
		/// </summary>
		byte[] Subject {get;}		
	}
}
