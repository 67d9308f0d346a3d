using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// RSA public key.
	/// </summary>
	[GuidAttribute("C6FE6DC3-D402-43dd-8A50-3212B6D2F6FF")]
	public interface IRSAPublicKey
	{
		/// <summary>
		/// The CKA_MODULUS attribute is the modulus n.
		/// </summary>
		byte[] Modulus {get;}

		/// <summary>
		/// The CKA_MODULUS_BITS attribute is the length in bits of modulus n.
		/// </summary>
		int ModulusBit {get;}
		
		/// <summary>
		/// The CKA_PUBLIC_EXPONENT attribute is the RSA public exponent e.
		/// </summary>
		byte[] PublicExponent {get;}

	}
}
