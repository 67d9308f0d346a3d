using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("6E0CAAD9-DFBE-4bab-B694-52C9F5F28584")]

    public class ECPrivateKey : PrivateKey, IECPrivateKey
    {
        internal ECPrivateKey(int hSession, int hObj, INCryptokiMngd mgr)
            : base(hSession, hObj, mgr)
        {
        }

        /// <summary>
        /// Read from CKA_ECDSA_PARAMS on every access and throws CryptokiException on failure.
        /// </summary>
        public byte[] ECParameters
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_ECDSA_PARAMS].AttributeValue;
            }
        }

        /// <summary>
        /// The token may refuse to reveal a sensitive private value, and then this getter throws.
        /// </summary>
        public byte[] KeyValue
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_VALUE].AttributeValue;
            }
        }

    }

}
