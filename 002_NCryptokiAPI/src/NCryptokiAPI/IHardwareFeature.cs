using System.Runtime.InteropServices;
namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IHardwareFeature.
	/// </summary>
	[GuidAttribute("C5281094-510B-4d38-8BFC-7E0E866830EE")]
	public interface IHardwareFeature
	{
		/// <summary>
		/// CKA_HW_FEATURE_TYPE, which tells how FeatureValue is to be read.
		/// </summary>
		int FeatureType {get;}

		byte[] FeatureValue {get;}
	}
}
