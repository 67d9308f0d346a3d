using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// DH public key interface.
	/// </summary>
	[GuidAttribute("4CA6E25E-D906-4faa-B0AE-2BBB4A9A9931")]
	public interface IDHPublicKey
	{
		/// <summary>
		/// The CKA_BASE attribute is the base value g for D-H key pairs 
		/// </summary>
		byte[] Base{get;}

		/// <summary>
		/// The CKA_PRIME attribute is the prime p for D-H key pairs
		/// </summary>
		byte[] Prime{get;}

		/// <summary>
		/// The CKA_VALUE attribute is the public value y for D-H public keys 
		/// </summary>
		byte[] KeyValue{get;}
	}
}
