using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// PKCS #11 interface.
	/// </summary>
	[GuidAttribute("40F27E05-6F57-4345-A841-3A7389E5650F")]
	public interface ICryptoki
	{
		/// <summary>
		/// Gets the slots that have tokens attached.
		/// </summary>
		SlotList ActiveSlots{get;}

		/// <summary>
		/// Attach a pkcs#11 library to the cryptoki object.
		/// </summary>
		/// <param name="cryptokilib"></param>
		int Attach(string cryptokilib);

		/// <summary>
		/// Unloads the library loaded by Attach. Under PKCS #11, finalize the library before
		/// unloading it, and stop using objects obtained through it.
		/// </summary>
		int Detach();

		/// <summary>
		/// Calls the C_Finalize method with the given argument.
		/// </summary>
		int Finalize(IntPtr ptr);

		/// <summary>
		/// Gets information about the cryptographic library
		/// </summary>
		CryptokiInfo Info{get;}

		/// <summary>
		/// Initializes the PKCS #11 library.
		/// </summary>
		int Initialize();

		/// <summary>
		/// Gets All slots on the device
		/// </summary>
		SlotList Slots{get;}

		/// <summary>
		/// Waits for a slot event to occur and assigns the corresponding slot.
		/// </summary>
		/// <param name="flags"></param>
		Slot WaitForSlotEvent(int flags);
	}
}
