using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Data object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[GuidAttribute("B13243D4-B75F-41AE-A70E-F087F68B4C06")]
	public class Data : Storage, IData
	{
		internal Data(int session, int handle, INCryptokiMngd cryptokilib): 
			base(session, handle, cryptokilib)
		{
		}

		/// <summary>
		/// The CKA_VALUE attribute is the value of the data object.
		/// </summary>
		public byte[] DataValue
		{
			get
			{
				return (byte[]) Attributes[ObjectAttribute.CKA_VALUE].AttributeValue;
			}
		}
	}
}
