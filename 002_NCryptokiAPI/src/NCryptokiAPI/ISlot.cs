using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Slot interface.
	/// </summary>
	[GuidAttribute("D5DE893F-30B5-46b8-9036-DEC2747D90AB")]
	public interface ISlot
	{
		/// <summary>
		/// Closes all sessions with a slot.
		/// </summary>
		int CloseAllSessions();

		/// <summary>
		/// Gets information about a slot.
		/// </summary>
		SlotInfo Info{get;}

		/// <summary>
		/// Indicates whether a token is present in the slot.
		/// </summary>
		bool IsTokenPresent{get;}

		/// <summary>
		/// Initializes a token.
		/// </summary>
		/// <param name="pin"></param>
		/// <param name="label"></param>
		int InitToken(string pin, string label);

		/// <summary>
		/// Takes the security officer PIN as raw bytes. Initializing a token destroys the objects
		/// it holds, and PKCS #11 refuses it while sessions are open.
		/// </summary>
		int InitToken([In, MarshalAs(UnmanagedType.LPArray)] byte[] pin, string label);

		/// <summary>
		/// Gets the ID value of the slot.
		/// </summary>
		int SlotID{get;}

		/// <summary>
		/// Gets the token object associated with the slot.
		/// </summary>
		Token Token{get;}		
	}
}
