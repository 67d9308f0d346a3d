/*
 * Describes the attached PKCS #11 library through settable text fields and a flags integer, under
 * a fixed COM interface GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for ICryptokiInfo.
	/// </summary>
	[GuidAttribute("1070B984-3B13-4351-A69F-12A7268F707A")]
	public interface ICryptokiInfo
	{
		int Flags {get; set;}

		string LibDescription {get; set;}

		string LibVersion {get; set;}

		string ManufacturerID {get; set;}

		string Version {get; set;}
	}
}
