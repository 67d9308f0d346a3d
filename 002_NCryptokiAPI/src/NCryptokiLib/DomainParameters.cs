/*
 * Represents a domain parameters object. The constructor sets Class to CKO_DOMAIN_PARAMETERS after
 * the base constructor has run, and each property reads its attribute through the inherited
 * Attributes indexer on every access.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("810F9A18-56F0-42d0-A074-3B487ECCDDDE")]

    public class DomainParameters : Key, IDomainParameters
    {
        internal DomainParameters(int hSession, int hObj, INCryptokiMngd mgr)
            : base(hSession, hObj, mgr)
        {
            // Domain parameters object class.
            Class = ObjectClass.CKO_DOMAIN_PARAMETERS;
        }

        /// <summary>
        /// The new modifier hides the base member only for calls made through a DomainParameters
        /// reference; code holding this object as a Key reaches the inherited member instead.
        /// </summary>
        public new bool Local
        {
            get
            {
                return (bool)this.Attributes[ObjectAttribute.CKA_LOCAL].AttributeValue;
            }
        }

        public new int KeyType
        {
            get
            {
                return (int)this.Attributes[ObjectAttribute.CKA_KEY_TYPE].AttributeValue;
            }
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

        /// <summary>
        /// Unboxed to int, so a null or non-int attribute value throws instead of returning zero.
        /// </summary>
        public int PrimeBits
        {
            get
            {
                return (int)this.Attributes[ObjectAttribute.CKA_PRIME_BITS].AttributeValue;
            }
        }

    }

}
