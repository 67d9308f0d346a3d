using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Token interface.
	/// </summary>
	[GuidAttribute("2D4D771B-328C-4243-A4E6-DD81A86FF6F9")]
	public interface IToken
	{
		/// <summary>
		/// Gets the token information.
		/// </summary>
		TokenInfo Info{get;}

		/// <summary>
		/// Gets the mechanism list for the token.
		/// </summary>
		MechanismList MechanismList{get;}
		
		/// <summary>
		/// Opens a session to the token.
		/// </summary>
		/// <param name="flags"></param>
		Session OpenSession(int flags);

		/// <summary>
		/// Gets the slot object associated with the token.
		/// </summary>
		Slot Slot{get;}
	}
}
