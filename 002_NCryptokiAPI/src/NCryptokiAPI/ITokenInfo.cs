/*
 * Describes a token through settable properties: text identity fields, a flags integer, PIN length
 * bounds, session counts and limits, memory totals and free amounts, and the token's clock.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Token information interface.
	/// </summary>
	[GuidAttribute("A4C486E3-E221-4416-B152-8943BDDBFC3C")]
	public interface ITokenInfo
	{
		string FirmwareVersion {get; set;}

		int Flags {get; set;}

		int FreePrivateMemory {get; set;}

		int FreePublicMemory {get; set;}

		string HardwareVersion {get; set;}

		string Label {get; set;}

		string ManufacturerID {get; set;}

		int MaxPINLen {get; set;}

		int MaxRWSessionCount {get; set;}

		int MaxSessionCount {get; set;}

		int MinPINLen {get; set;}

		string Model {get; set;}

		int RWSessionCount {get; set;}

		string SerialNumber {get; set;}

		int SessionCount {get; set;}

		int TotalPrivateMemory {get; set;}

		int TotalPublicMemory {get; set;}

		/// <summary>
		/// The time is carried as text, not as a DateTime.
		/// </summary>
		string UTCTime {get; set;}
	}
}
