using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Secret key interface.
	/// </summary>
	[GuidAttribute("A4832A61-471A-43f6-B39A-CD49984637E9")]
	public interface ISecretKey
	{
		/// <summary>
		/// The CKA_ENCRYPT attribute is true if the key supports
		/// encryption (i.e., can be used to encrypt other keys).
		/// </summary>
		bool Encrypt {get;}

		/// <summary>
		/// The CKA_VALUE attribute is the value of the key. 
		/// </summary>
		byte[] KeyValue {get;}
	}
}
