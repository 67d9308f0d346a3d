using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for RSAPrivateKey.
	/// </summary>
	[GuidAttribute("37DA6198-4728-457f-A0C1-51BC5C6FD2F5")]
	public interface IRSAPrivateKey
	{
		/// <summary>
		/// The CKA_COEFFICIENT attribute is the Chinese Remainder Theorem coefficient q-1 mod p.
		/// </summary>
		byte[] Coefficient {get;}

		/// <summary>
		/// The CKA_EXPONENT_1 attribute is the RSA private exponent d modulo p-1. 
		/// </summary>
		byte[] Exponent1 {get;}

		/// <summary>
		/// The CKA_EXPONENT_2 attribute is the RSA private exponent d modulo q-1.
		/// </summary>
		byte[] Exponent2 {get;}

		/// <summary>
		/// The CKA_MODULUS attribute is the modulus n. 
		/// </summary>
		byte[] Modulus {get;}

		/// <summary>
		/// The CKA_PRIME_1 attribute is the prime p. 
		/// </summary>
		byte[] Prime1 {get;}

		/// <summary>
		/// The CKA_PRIME_2 attribute is the prime q. 
		/// </summary>
		byte[] Prime2 {get;}

		/// <summary>
		/// The CKA_PRIVATE_EXPONENT attribute is the RSA private exponent d.
		/// </summary>
		byte[] PrivateExponent {get;}

		/// <summary>
		/// The CKA_PUBLIC_EXPONENT attribute is the RSA public exponent e.
		/// </summary>
		byte[] PublicExponent {get;}

	}
}
