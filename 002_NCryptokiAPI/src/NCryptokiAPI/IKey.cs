using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Key interface.
	/// </summary>
	[GuidAttribute("57DC3943-90DD-4d70-8429-DA6FCF59F65E")]
	public interface IKey
	{
		bool Derive {get;}

		/// <summary>
		/// StartDate and EndDate are strings; PKCS #11 lets either date be empty.
		/// </summary>
		string EndDate {get;}

		byte[] ID {get;}

		int KeyGenMechanismType {get;}

		string KeyGenMechanismTypeName {get;}

		string KeyTypeName {get;}

		bool Local {get;}

		string StartDate {get;}

		/// <summary>
		/// Gets the CKA_KEY_TYPE attribute.
		/// </summary>
		int KeyType {get;}
	}
}
