using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Diffie Hellman private key interface.
	/// </summary>
	[GuidAttribute("A9CCECD9-F97D-424e-890D-3631020E93B7")]
	public interface IDHPrivateKey
	{
		/// <summary>
		/// The CKA_BASE attribute is the base value g for D-H key pairs. 
		/// </summary>
		byte[] Base{get;}

		/// <summary>
		/// The CKA_PRIME attribute is the prime p for D-H key pairs.  
		/// </summary>
		byte[] Prime{get;}

		/// <summary>
		/// The CKA_VALUE attribute is the private value x for D-H private keys. 
		/// </summary>
		byte[] KeyValue{get;}

		/// <summary>
		/// The CKA_VALUE_BITS attribute is the length in bits of the private value x for D-H private keys 
		/// </summary>
		int ValueBits{get;}
	}
}
