/*
 * Holds one object attribute: a type code and an untyped value, which Set assigns together.
 */
using System.Runtime.InteropServices;
namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Summary description for IObjectAttribute.
	/// </summary>
	[GuidAttribute("D492711C-B896-4ebf-BA14-24095157A4B0")]
	public interface IObjectAttribute
	{
		byte[] RawValue {get;}
	
		int AttributeType {get; set;}

		/// <summary>
		/// Readers cast this value, as the certificate properties cast it to byte[].
		/// </summary>
		object AttributeValue {get; set;}

		void Set(int type, object value);

		string AttributeName {get;}
	}
}
