using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// X.509 attribute certificate object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[GuidAttribute("CA222290-243D-4ccf-9159-C33EC237068F")]
	public class X509AttributeCertificate : Certificate, IX509AttributeCertificate
	{
		/// <summary>
		/// Built only inside the library, from an open session and the object's handle on the
		/// token.
		/// </summary>
		internal X509AttributeCertificate(int session, int handle, INCryptokiMngd cryptokilib): 
			base(session, handle, cryptokilib)
		{

		}

		/// <summary>
		/// The CKA_AC_ISSUER attribute is the entity which issued an attribute certificate.
		/// </summary>
		public byte[] ACIssuer
		{
			get
			{
				// Each getter reads the value from the object's attribute set and throws if that
				// value is not a byte[].
				return (byte[]) Attributes[ObjectAttribute.CKA_AC_ISSUER].AttributeValue;
			}
		}

		/// <summary>
		/// The CKA_OWNER attribute is the owner for an object.
		/// </summary>
		public byte[] Owner
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_OWNER].AttributeValue;
			}
		}

		/// <summary>
		/// The CKA_ATTR_TYPES attribute is a compact encoding of the types of the attributes that form part of an attribute certificate.
		/// </summary>
		public byte[] AttributeTypes
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_ATTR_TYPES].AttributeValue;
			}
		}
	}
}
