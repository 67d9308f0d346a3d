using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// DSA Private key.
	/// </summary>
	[GuidAttribute("64AEB39E-8316-4b2e-A963-F8C888747307")]
	public interface IDSAPrivateKey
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
		/// The CKA_VALUE attribute is the private value x for DSA private keys
		/// </summary>
		byte[] KeyValue{get;}
	}
}
