/*
 * Mirrors the DSA private key class for the public side, reading prime, subprime, base and value
 * through the inherited Attributes indexer each time a property is read.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("5C839D15-BF41-4054-80AC-212AE500BEED")]

    public class DSAPublicKey : PublicKey, IDSAPublicKey
    {
        /// <summary>
        /// Internal, so only code in this assembly can wrap an object handle in this class;
        /// hSession and hObj go to the base unchanged.
        /// </summary>
        internal DSAPublicKey(int hSession, int hObj, INCryptokiMngd mgr)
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

        /// <summary>
        /// A null attribute value comes back from this cast as null rather than throwing.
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
