using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Data interface.
	/// </summary>
	/// <remarks>
	/// Holds an arbitrary value.
	/// </remarks>
	[GuidAttribute("3CA2B0CB-FB4E-482f-849D-9775478ADDBD")]
	public interface IData
	{
		/// <summary>
		/// Gets the CKA_VALUE attribute.
		/// </summary>
		byte[] DataValue{get;}
	}
}
