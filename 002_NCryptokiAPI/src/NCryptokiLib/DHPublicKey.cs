/*
 * Gives read-only access to a Diffie-Hellman public key's prime, base and value. Each getter looks
 * the attribute up through the inherited Attributes indexer at read time, so repeated reads go
 * back to the token.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("47F47D79-B1DE-4c57-838B-23DAB3F4F460")]

    public class DHPublicKey : PublicKey, IDHPublicKey
    {
        internal DHPublicKey(int hSession, int hObj, INCryptokiMngd mgr) : base(hSession, hObj, mgr)
        {
        }

        public byte[] Prime
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_PRIME].AttributeValue;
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
                // The cast expects a byte array: a null value passes through as null, and any
                // other type throws InvalidCastException.
                return (byte[])this.Attributes[ObjectAttribute.CKA_VALUE].AttributeValue;
            }
        }

    }

}
