/*
 * Wraps a DSA private key object so its prime, subprime, base and value can be read as byte
 * arrays. The constructor only forwards the session and object handles to the base class, and
 * every getter asks the inherited Attributes indexer afresh, so nothing is cached.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("038D3768-BA40-4c44-9257-2A48C83EAEA2")]

    public class DSAPrivateKey : PrivateKey, IDSAPrivateKey
    {
        internal DSAPrivateKey(int hSession, int hObj, INCryptokiMngd mgr)
            : base(hSession, hObj, mgr)
        {
        }

        public byte[] Prime
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_PRIME].AttributeValue;
            }
        }

        /// <summary>
        /// Reads CKA_SUBPRIME, the one attribute here that the Diffie-Hellman key classes do not
        /// read.
        /// </summary>
        public byte[] SubPrime
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_SUBPRIME].AttributeValue;
            }
        }


        public byte[] Base
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_BASE].AttributeValue;
            }
        }

        public byte[] KeyValue
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_VALUE].AttributeValue;
            }
        }

    }

}
