using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// X9.42 DH private key class.
	/// </summary>
	[ComVisible(true)]
	public class X942DHPrivateKey : DSAPrivateKey
	{
		/// <summary>
		/// Reuses the DSA key accessors, since X9.42 DH keys also carry prime, subprime and base.
		/// </summary>
		internal X942DHPrivateKey(int session, int handle, INCryptokiMngd cryptokilib): 
			base(session, handle, cryptokilib)
		{
		}
	}
}
