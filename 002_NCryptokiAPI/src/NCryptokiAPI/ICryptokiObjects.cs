using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Interface for managing objects on the token.
	/// </summary>
	[GuidAttribute("EB1C011A-EDDB-448d-9A0A-F863EF32B0AD")]
	public interface ICryptokiObjects
	{
		/// <summary>
		/// Creates a cryptoki object on the token.
		/// </summary>
		/// <param name="attList">Attributes of the new object.</param>
		CryptokiObject Create(CryptokiCollection attList);

		/// <summary>
		/// Destroys the object on the token.
		/// </summary>
		/// <param name="obj">The object to be destroyed.</param>
		int Destroy(CryptokiObject obj);

		/// <summary>
		/// Finds objects on the token matching the criteria passed as an attribute collection
		/// </summary>
		/// <param name="attList">Collection attributes with which to match objects.</param>
		CryptokiCollection Find(CryptokiCollection attList, int maxCount);
	}
}
