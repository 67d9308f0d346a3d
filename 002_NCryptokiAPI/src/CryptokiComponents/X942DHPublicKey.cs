using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// X9.42 DH public key class.
	/// </summary>
	[ComVisible(true)]
	public class X942DHPublicKey : DSAPublicKey
	{
		/// <summary>
		/// Reuses the DSA key accessors, since X9.42 DH keys also carry prime, subprime and base.
		/// </summary>
		internal X942DHPublicKey(int session, int handle, INCryptokiMngd cryptokilib): 
			base(session, handle, cryptokilib)
		{
		}
	}
}
