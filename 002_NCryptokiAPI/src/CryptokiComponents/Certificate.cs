using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Certificate object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[GuidAttribute("8A018199-05DB-460A-94EF-FEAB5D2D9104")]
	public class Certificate : Storage, ICertificate
	{
		internal Certificate(int session, int handle, INCryptokiMngd cryptokilib): 
			base(session, handle, cryptokilib)
		{
		}

		/// <summary>
		/// The CKA_SERIAL_NUMBER attribute is the serial number of the certificate.
		/// </summary>
		public byte[] SerialNumber
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_SERIAL_NUMBER].AttributeValue;
			}
		}

		/// <summary>
		/// The CKA_CERTIFICATE_TYPE attribute is the type of the certificate.
		/// </summary>
		public int CertificateType
		{
			get
			{
				return (int) Attributes[ObjectAttribute.CKA_CERTIFICATE_TYPE].AttributeValue;
			}
		}

		/// <summary>
		/// The CKA_VALUE attribute is the encoding of the certificate.
		/// </summary>
		public byte[] CertificateValue
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_VALUE].AttributeValue;
			}
		}
	}
}
