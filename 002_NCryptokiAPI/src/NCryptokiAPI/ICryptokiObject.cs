using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for ICryptokiObject.
	/// </summary>
	[GuidAttribute("612973DE-BCE4-49da-819E-6A8B6A1664CE")]
	public interface ICryptokiObject
	{
		/// <summary>
		/// Gets the object attribute set.
		/// </summary>
		AttributeSet Attributes{get;}

		/// <summary>
		/// CKA_CLASS value of the object, for example CKO_CERTIFICATE.
		/// </summary>
		int Class{get;}

		/// <summary>
		/// Creates a copy of the object.
		/// </summary>
		/// <param name="attList">
		/// Template for the new object.
		/// </param>
		CryptokiObject Copy(CryptokiCollection attList);

		/// <summary>
		/// Gets the handle with which the object resides on a PKCS #11 device.
		/// </summary>
		int Handle{get;}

		/// <summary>
		/// Object size as reported by the token; PKCS #11 lets a token report it as unavailable.
		/// </summary>
		int Size{get;}

		string ClassName{get;}
	}
}
