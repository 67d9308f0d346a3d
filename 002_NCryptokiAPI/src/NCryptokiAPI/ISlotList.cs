namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for ISlotList.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("214B1436-900E-43f4-A418-771C38E102B0")]
	public interface ISlotList
	{
		/// <summary>
		/// GetSlot looks up by PKCS #11 slot ID; the indexer looks up by position.
		/// </summary>
		Slot GetSlot(int slotID);

		Slot this[int idx]{get;}
	}
}
