using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// X.509 certificate object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[GuidAttribute("614DDD0B-D46B-435b-8910-EC7225D4B927")]
	public class X509Certificate : Certificate, IX509Certificate
	{
		/// <summary>
		/// Built only inside the library, from an open session and the object's handle on the
		/// token.
		/// </summary>
		internal X509Certificate(int session, int handle, INCryptokiMngd cryptokilib): 
			base(session, handle, cryptokilib)
		{

		}

		/// <summary>
		/// The CKA_ISSUER attribute is the issuer of the certificate. 
		/// </summary>
		public byte[] Issuer
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_ISSUER].AttributeValue;
			}
		}

		/// <summary>
		/// The CKA_SUBJECT attribute is the subject of the certificate. 
		/// </summary>
		public byte[] Subject
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_SUBJECT].AttributeValue;
			}
		}

		/// <summary>
		/// The CKA_ID attribute is the key identifier for the public key and public key. 
		/// </summary>
		public byte[] ID
		{
			get
			{
				// CKA_ID lets a certificate be matched with keys that carry the same ID;
				// ImportCertificate sets it from the caller's id.
				return (byte[]) Attributes[ObjectAttribute.CKA_ID].AttributeValue;
			}
		}

	}
}
