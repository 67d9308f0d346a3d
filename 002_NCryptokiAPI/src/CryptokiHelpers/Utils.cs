using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Utility class.
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Keeps the viewer from offering to add the shown certificate to a store.
		/// </summary>
		private const int CRYPTUI_DISABLE_ADDTOSTORE = 0x00000010;

		/// <summary>
		/// Displays a dialog showing the certificate given as a parameter.
		/// </summary>
		/// <param name="cert"></param>
		public static void ShowCertificate(Certificate cert)
		{
			// CKA_VALUE holds the encoded certificate; a value that is not a byte[] fails the cast
			// here.
			ShowCertificate((byte[]) cert.Attributes[ObjectAttribute.CKA_VALUE].AttributeValue);
		}

		/// <summary>
		/// Displays a dialog showing the certificate given as a raw array (byte[]).
		/// </summary>
		/// <param name="certRaw"></param>
		public static void ShowCertificate(byte[] certRaw)
		{
			X509Certificate2 cert = new X509Certificate2(certRaw);
			ShowCertificate(cert);
		}

		/// <summary>
		/// Displays a dialog showing the certificate given as a parameter.
		/// </summary>
		/// <param name="cert"></param>
		public static void ShowCertificate(X509Certificate2 cert)
		{
			CRYPTUI_VIEWCERTIFICATE_STRUCT ccs = new CRYPTUI_VIEWCERTIFICATE_STRUCT();
			// The dialog checks dwSize against the structure it expects, so the fields must stay
			// in the native order.
			ccs.dwSize = Marshal.SizeOf(ccs);
			ccs.pCertContext = cert.Handle;
			ccs.hwndParent = IntPtr.Zero;
			ccs.nStartPage = 0;
			ccs.szTitle = "&Certificate";
			ccs.dwFlags = CRYPTUI_DISABLE_ADDTOSTORE;

			bool ignored = false;

			// Blocks until the user closes the dialog.
			CryptUIDlgViewCertificate(ref ccs, ref ignored);
		}


		/// <summary>
		/// Reads a PFX file and returns the corresponding X509Certificate2
		/// </summary>
		/// <param name="rawPFX"></param>
		/// <param name="password"></param>
		public static X509Certificate2 ReadPFX(byte[] rawPFX, string password)
		{
			// Exportable lets the private key be exported again from the returned object.
			return new X509Certificate2(rawPFX, password, X509KeyStorageFlags.Exportable);
		}


		/// <summary>
		/// Reads a PFX file and returns the corresponding X509Certificate2
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="password"></param>
		public static X509Certificate2 ReadPFX(string filePath, string password)
		{
			int i;
			Byte[] rawPFX = new Byte [2000];
			FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			MemoryStream ms = new MemoryStream();

			// Copies the file in 2000-byte chunks until a read comes back short: a 4500-byte file
			// gives two full chunks, then i = 500.
			while((i = fs.Read(rawPFX, 0,  rawPFX.Length)) == rawPFX.Length)
			{
				ms.Write(rawPFX, 0, rawPFX.Length);
			}

			// An empty file leaves the stream empty, and the certificate constructor then rejects
			// it.
			if (i > 0)
				ms.Write(rawPFX, 0, i);

			fs.Close();

			return new X509Certificate2(ms.ToArray(), password, X509KeyStorageFlags.Exportable);
		}

		/// <summary>
		/// Reads a certificate and returns the corresponding X509Certificate2
		/// </summary>
		/// <param name="filePath"></param>
		public static X509Certificate2 ReadCertificate(string filePath)
		{
			int i;
			Byte[] cert = new Byte [2000];
			FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			MemoryStream ms = new MemoryStream();

			// Same chunked read as ReadPFX, with no password or key storage flags.
			while((i = fs.Read(cert, 0,  cert.Length)) == cert.Length)
			{
				ms.Write(cert, 0, cert.Length);
			}

			if (i > 0)
				ms.Write(cert, 0, i);

			fs.Close();

			return new X509Certificate2(ms.ToArray());
		}

		/// <summary>
		/// Converts and X509Certificate object into an X509Certificate2 one.
		/// </summary>
		/// <param name="cert"></param>
		public static X509Certificate2 ConvertCertificate(Jaldelio.NCryptoki.X509Certificate cert)
		{
			// Rebuilds the certificate from CKA_VALUE alone; token attributes such as ID and label
			// are not carried over.
			return new X509Certificate2(cert.CertificateValue);
		}


		/// <summary>
		/// Imports an X509Certificate2 object into a PKCS#11 device using the specified session, ID and label.
		/// </summary>
		/// <param name="cert"></param>
		/// <param name="session"></param>
		/// <param name="id"></param>
		/// <param name="label"></param>
		public static X509Certificate ImportCertificate(X509Certificate2 cert, Session session, byte[] id, string label)
		{
			CryptokiCollection attList = new CryptokiCollection();

			// The serial number attribute holds the DER encoding of the INTEGER; GetSerialNumber gives its bytes low first.
			byte[] serial = cert.GetSerialNumber();
			Array.Reverse(serial);
			// Tag 0x02, then a one-byte length: GetSerialNumber bytes 39 30 reverse to 30 39 and
			// become 02 02 30 39.
			List<byte> derSerial = new List<byte>(new byte[] { 0x02, (byte)serial.Length });
			derSerial.AddRange(serial);

			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_CLASS, ObjectClass.CKO_CERTIFICATE));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_CERTIFICATE_TYPE, CertificateType.CKC_X_509));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_SUBJECT, cert.SubjectName.RawData));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_ISSUER, cert.IssuerName.RawData));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_SERIAL_NUMBER, derSerial));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_ID, id));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_LABEL, label));
			// CKA_TOKEN true stores the certificate on the token so that it outlives the session.
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_TOKEN, true));
			attList.Add(new ObjectAttribute(ObjectAttribute.CKA_VALUE, cert.RawData));

			// The cast throws if Create returns another object type for this template.
			return (X509Certificate) session.Objects.Create(attList);
		}


		/// <summary>
		/// CharSet.Auto binds the wide-character export, which matches the LPWStr title in the
		/// structure.
		/// </summary>
		[DllImport("CryptUI.dll", EntryPoint="CryptUIDlgViewCertificate", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern bool CryptUIDlgViewCertificate(ref CRYPTUI_VIEWCERTIFICATE_STRUCT pCertViewInfo, ref bool pfPropertiesChanged);
		#region Nested type: CRYPTUI_VIEWCERTIFICATE_STRUCT

		private struct CRYPTUI_VIEWCERTIFICATE_STRUCT
		{
			public Int32 dwSize;
			public IntPtr hwndParent;
			public Int32 dwFlags;
			[MarshalAs(UnmanagedType.LPWStr)] public string szTitle;
			public IntPtr pCertContext;
			public IntPtr rgszPurposes;
			public Int32 cPurposes;
			public IntPtr pCryptProviderData;
			public Boolean fpCryptProviderDataTrustedUsage;
			public Int32 idxSigner;
			public Int32 idxCert;
			public Boolean fCounterSigner;
			public Int32 idxCounterSigner;
			public Int32 cStores;
			public IntPtr rghStores;
			public Int32 cPropSheetPages;
			public IntPtr rgPropSheetPages;
			public Int32 nStartPage;
		}


		#endregion
	}
}
