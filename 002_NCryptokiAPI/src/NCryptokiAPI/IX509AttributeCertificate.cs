using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Interface for X509 attribute certificate.
	/// </summary>
	[GuidAttribute("3321CAA1-F936-479f-AD58-F7084C4A030C")]
	public interface IX509AttributeCertificate
	{
		/// <summary>
		/// The CKA_AC_ISSUER attribute is the entity which issued an attribute certificate.
		/// </summary>
		byte[] ACIssuer {get;}

		/// <summary>
		/// The CKA_ATTR_TYPES attribute is a compact encoding of the types of the attributes that form part of an attribute certificate.
		/// </summary>
		byte[] AttributeTypes {get;}

		/// <summary>
		/// The CKA_OWNER attribute is the owner for an object. 
		/// </summary>
		byte[] Owner {get;}
	}
}
