using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IClock.
	/// </summary>
	[GuidAttribute("682A1EC0-4CE6-4029-AE18-3CD8C93C147C")]
	public interface IClock
	{
		/// <summary>
		/// Raw clock bytes; PKCS #11 gives them as sixteen characters, YYYYMMDDhhmmss00.
		/// </summary>
		byte[] ClockValue {get;}
	}
}
