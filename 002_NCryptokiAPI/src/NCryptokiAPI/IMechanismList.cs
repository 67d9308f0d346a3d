using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IMechanismList.
	/// </summary>
	[GuidAttribute("CCA4CCFC-E5C9-401a-9D91-64652144B173")]
	public  interface IMechanismList
	{
		bool Contains(int type);

		int Count{get;}

		/// <summary>
		/// Looks up by mechanism type constant, not by position in the list.
		/// </summary>
		MechanismInfo FindMechanism(int type);
	}
}
