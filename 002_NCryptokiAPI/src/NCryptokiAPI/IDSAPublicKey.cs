using System.Runtime.InteropServices;


namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// DSA public key.
	/// </summary>
	[GuidAttribute("284E27EE-F4DD-4a9e-93FE-AC0807048953")]
	public interface IDSAPublicKey
	{
		/// <summary>
		/// The CKA_BASE attribute is the base value g for DSA key pairs
		/// </summary>
		byte[] Base{get;}

		/// <summary>
		/// The CKA_PRIME attribute is the prime p for DSA key pairs 
		/// </summary>
		byte[] Prime{get;}

		/// <summary>
		/// The CKA_SUBPRIME attribute is the subprime q for DSA key pairs 
		/// </summary>
		byte[] SubPrime{get;}

		/// <summary>
		/// The CKA_VALUE attribute is the public value y for DSA public keys
		/// </summary>
		byte[] KeyValue{get;}
	}
}
