/*
 * Exposes an elliptic-curve public key to .NET and COM callers, reading the curve parameters and
 * the point through the object's Attributes table each time a property is read.
 */
namespace Jaldelio.NCryptoki
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("C9F18C70-9D82-4569-871C-0A9E53E5F278")]
    public class ECPublicKey : PublicKey, IECPublicKey
    {
        internal ECPublicKey(int session, int handle, INCryptokiMngd cryptoki) : 
                base(session, handle, cryptoki)
        {
        }

        public byte[] ECParameters
        {
            // Casting a null attribute value to byte[] gives null rather than throwing.
            get { return (byte[])this.Attributes[ObjectAttribute.CKA_ECDSA_PARAMS].AttributeValue;}
        }

        public byte[] ECPoint
        {
            get { return (byte[])this.Attributes[ObjectAttribute.CKA_EC_POINT].AttributeValue;}
        }
    }
}
