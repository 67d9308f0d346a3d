using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Domain parameters interface
	/// </summary>
	[GuidAttribute("D10053A5-68B8-4d7a-A268-293D818B4D61")]
	public interface IDomainParameters
	{
		/// <summary>
		/// The CKA_BASE attribute is the base value g for DSA or D-H key pairs. 
		/// </summary>
		byte[] Base{get;}

		/// <summary>
		/// The CKA_KEY_TYPE attribute is the type of a key.
		/// </summary>
		int KeyType{get;}

		/// <summary>
		/// The CKA_LOCAL attribute is true if and only if the value of the
		/// key was originally generated locally. 
		/// </summary>
		bool Local{get;}

		/// <summary>
		/// The CKA_PRIME attribute is the prime p for DSA or D-H key pairs.
		/// </summary>
		byte[] Prime{get;}

		/// <summary>
		/// The CKA_PRIME_BITS attribute is the length in bits of the prime p for DSA or D-H key pairs.
		/// </summary>
		int PrimeBits{get;}


	}
}
