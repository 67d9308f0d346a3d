using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Holds information about a PKCS #11 session.
	/// </summary>
	[GuidAttribute("E784DCF1-C882-4133-A19D-A58DFD30AD79")]
	public interface ISessionInfo
	{
		int DeviceError {get; set;}

		/// <summary>
		/// Carries CK_SESSION_INFO bits such as CKF_RW_SESSION; DeviceError holds a device-specific
		/// code outside PKCS #11.
		/// </summary>
		int Flags {get; set;}

		/// <summary>
		/// determines whether the session is currently logged in.
		/// </summary>
		bool IsLoggedIn{get;}

		/// <summary>
		/// Gets the ID of the slot.
		/// </summary>
		int SlotID {get; set;}

		/// <summary>
		/// Gets the state of the session.
		/// </summary>
		int State {get; set;}
	}
}
