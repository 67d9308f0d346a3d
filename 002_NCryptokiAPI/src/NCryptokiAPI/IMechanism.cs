/*
 * Pairs a mechanism type code with a parameter object, and Set assigns both at once.
 */
using System.Runtime.InteropServices;
namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IMechanism.
	/// </summary>
	[GuidAttribute("10873015-EDB5-48f8-B2B2-7DEB0FBA84AC")]
	public interface IMechanism
	{
		object Parameter{get; set;}

		int MechanismType {get; set;}

		/// <summary>
		/// COM callers pass param as a VARIANT.
		/// </summary>
		void Set(int type,  [In, MarshalAs(UnmanagedType.Struct)] object param);

		string MechanismName {get;}
	}
}
