using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Private key interface.
	/// </summary>
	[GuidAttribute( "51402EEF-4A5B-4f58-B699-B96094030999" )]
	public interface IPrivateKey
	{
		/// <summary>
		/// The CKA_ALWAYS_SENSITIVE attribute is true if and only if the key has always had the CKA_SENSITIVE attribute set to CK_TRUE.
		/// </summary>
		bool AlwaysSensitive {get;}

		/// <summary>
		/// The CKA_DECRYPT attribute is true if the key supports decryption.
		/// </summary>
		bool Decrypt {get;}

		/// <summary>
		/// The CKA_EXTRACTABLE attribute is true if the key is extractable and can be wrapped.
		/// </summary>
		bool Extractable {get;}

		/// <summary>
		/// The CKA_NEVER_EXTRACTABLE attribute is true if and only if the key has never had the CKA_EXTRACTABLE attribute set to CK_TRUE.
		/// </summary>
		bool NeverExtractable {get;}

		/// <summary>
		/// The CKA_SENSITIVE attribute is true if the key is sensitive. 
		/// When the CKA_SENSITIVE attribute is true, the contents
		/// of the key or the key-specific attributes cannot be revealed in plaintext outside the token.
		/// </summary>
		bool Sensitive {get;}

		/// <summary>
		/// The CKA_SIGN attribute is true if the key supports signatures where the signature is an appendix to the data.
		/// </summary>
		bool Sign {get;}

		/// <summary>
		/// The CKA_SIGN_RECOVER attribute is true if the key supports signatures where the data can be recovered from the signature.
		/// </summary>
		bool SignRecover {get;}

		/// <summary>
		/// The CKA_SUBJECT attribute is the DER-encoding of the certificate subject name.
		/// </summary>
		byte[] Subject {get;}

		/// <summary>
		/// Gets the CKA_UNWRAP attribute. 
		/// The CKA_UNWRAP attribute is true if the key supports unwrapping (i.e., can be used to unwrap other keys).
		/// </summary>
		bool Unwrap {get;}

	}
}
