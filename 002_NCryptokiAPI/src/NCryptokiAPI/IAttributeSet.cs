using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IAttributeSet.
	/// </summary>
	[GuidAttribute("6D31AD92-1C81-4606-A3FB-C71D60272A82")]
	public interface IAttributeSet
	{
		/// <summary>
		/// Keyed by attribute type constant such as ObjectAttribute.CKA_VALUE, not by position in
		/// the set.
		/// </summary>
		ObjectAttribute this[int type] 
		{
			get;
		}
	}
}
