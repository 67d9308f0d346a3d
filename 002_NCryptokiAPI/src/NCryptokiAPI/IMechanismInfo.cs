/*
 * Reports a mechanism's type, flag bits and supported key size range, with a read-only name for
 * the type.
 */
using System;
using System.Runtime.InteropServices;
namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IMechanismInfo.
	/// </summary>
	[GuidAttribute("29EF8FB3-B1CB-4d41-B655-E5822E520396")]
	public interface IMechanismInfo
	{
		int Flags{get; set;}

		int MaxKeySize{get; set;}

		int MinKeySize{get; set;}

		int MechanismType {get; set;}
		
		string MechanismName {get;}
	}
}
