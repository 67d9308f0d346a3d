using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Storage object interface.
	/// </summary>
	[GuidAttribute("0D33A576-F484-4ec1-96CA-84197C1F9650" )]
	public interface IStorage
	{
		/// <summary>
		/// The CKA_LABEL attribute is the description of the object (default empty).
		/// </summary>
		string Label {get;}

		/// <summary>
		/// The CKA_MODIFIABLE attribute is true if and only if the object is modifiable.
		/// </summary>
		bool Modifiable {get;}

		/// <summary>
		/// The CKA_PRIVATE attribute is true If and only if a user may not see this object until the user has been authenticated.
		/// </summary>
		bool Private {get;}

		/// <summary>
		/// The CKA_TOKEN attribute is true if and only if the object is a token object on a token.
		/// </summary>
		bool Token {get;}
	}
}
