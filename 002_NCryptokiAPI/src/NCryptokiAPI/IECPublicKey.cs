using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// EC
	/// </summary>
	[GuidAttribute("B88834D9-C9E5-440e-B9EA-DF59825F0D83")]
	public interface IECPublicKey
	{
		/// <summary>
		/// The CKA_EC_PARAMS attribute is the DER-encoding of an ANSI X9.62
		/// Parameters value
		/// </summary>
		byte[] ECParameters{get;}

		/// <summary>
		/// The CKA_EC_POINT attribute is the DER-encoding of the ANSI X9.62
		/// ECPoint value Q
		/// </summary>
		byte[] ECPoint{get;}
	}
}
