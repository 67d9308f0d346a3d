using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Public key interface
	/// </summary>
	[GuidAttribute( "58D2CD96-DFDD-471f-BC37-EB22CFB2FD7A" )]
	public interface IPublicKey
	{
		/// <summary>
		/// The CKA_ENCRYPT attribute is true if the key supports
		/// encryption (i.e., can be used to encrypt other keys).
		/// </summary>
		bool Encrypt {get;}

		/// <summary>
		/// The CKA_SUBJECT attribute is the DER-encoding of the certificate subject name. 
		/// </summary>
		byte[] Subject {get;}

		/// <summary>
		/// The CKA_VERIFY attribute is true if the key supports signatures where the signature is an appendix to the data.
		/// </summary>
		bool Verify {get;}

		/// <summary>
		/// The CKA_VERIFY_RECOVER attribute is true if the key supports signatures where the data can be recovered from the signature.
		/// </summary>
		bool VerifyRecover {get;}

		/// <summary>
		/// The CKA_WRAP attribute is true if the key supports wrapping (i.e., can be used to wrap other keys).
		/// </summary>
		bool Wrap {get;}

	}
}
