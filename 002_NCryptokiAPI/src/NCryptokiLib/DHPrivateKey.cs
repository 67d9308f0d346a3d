/*
 * Exposes Diffie-Hellman private key attributes as read-only properties, each fetched through the
 * inherited Attributes indexer on every read, with nothing cached in this class. The session and
 * object handles given to the constructor go straight to the base class.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("E3E48A94-11E2-4d7e-BCCB-AD70424B3B41")]

    public class DHPrivateKey : PrivateKey, IDHPrivateKey
    {
        internal DHPrivateKey(int hSession, int hObj, INCryptokiMngd mgr)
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

        /// <summary>
        /// AttributeValue is unboxed to int, so a null value throws rather than giving zero, and
        /// any other boxed type throws InvalidCastException.
        /// </summary>
        public int ValueBits
        {
            get
            {
                return (int)this.Attributes[ObjectAttribute.CKA_VALUE_BITS].AttributeValue;
            }
        }

    }

}
