/*
 * Defines KEA private and public key wrappers that add nothing to the DSA key classes they extend,
 * so they share those classes' behaviour while giving COM callers distinct types.
 */
namespace Jaldelio.NCryptoki
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("505B1F81-1089-4227-8F91-6776790D1526")]
    public class KEAPrivateKey : DSAPrivateKey
    {
        /// <summary>
        /// Internal constructors limit creation of these objects to this assembly.
        /// </summary>
        internal KEAPrivateKey(int session, int handle, INCryptokiMngd cryptoki) : 
                base(session, handle, cryptoki)
        {
        }
    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("8B588B67-2547-4789-8C84-D71FE1235200")]
    public class KEAPublicKey : DSAPublicKey
    {
        internal KEAPublicKey(int session, int handle, INCryptokiMngd cryptoki) : 
                base(session, handle, cryptoki)
        {
        }
    }
}
