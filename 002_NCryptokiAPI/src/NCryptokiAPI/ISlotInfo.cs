/*
 * Describes a slot through settable text fields and a flags integer, plus three read-only
 * yes-or-no properties for hardware, removability and token presence.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Slot information interface.
	/// </summary>
	[GuidAttribute("B672DA8A-B8BC-425a-9DE4-4D48B09B6FB4")]
	public interface ISlotInfo
	{
		string Description {get; set;}

		string FirmwareVersion {get; set;}

		int Flags {get; set;}

		string HardwareVersion {get; set;}

		bool IsHardwareSlot{get;}

		bool IsRemovableDevice{get;}

		bool IsTokenPresent{get;}

		string ManufacturerID {get; set;}
	}
}
