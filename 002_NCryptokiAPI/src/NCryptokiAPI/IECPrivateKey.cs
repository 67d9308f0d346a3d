using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// EC private key interface.
	/// </summary>
	[GuidAttribute("3E9744BE-0F63-42cd-85FC-C94BD5DA6CCC")]
	public interface IECPrivateKey
	{
		/// <summary>
		/// The CKA_EC_PARAMS attribute is the DER-encoding of an ANSI X9.62
		/// Parameters value
		/// </summary>
		byte[] ECParameters{get;}

		/// <summary>
		/// The CKA_VALUE attribute is the private value
		/// </summary>
		byte[] KeyValue{get;}

	}
}
