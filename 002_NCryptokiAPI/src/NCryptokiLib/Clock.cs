using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("A91F28D3-E485-406c-A773-357069EE2416")]

    public class Clock : HardwareFeature, IClock
    {
        internal Clock(int hSession, int hObj, INCryptokiMngd mgr)
            : base(hSession, hObj, mgr)
        {
        }

        /// <summary>
        /// Read from the token on every access. Throws CryptokiException if the read fails, or
        /// InvalidCastException if the value is not a byte array.
        /// </summary>
        public byte[] ClockValue
        {
            get
            {
                return (byte[])this.Attributes[ObjectAttribute.CKA_VALUE].AttributeValue;
            }
        }

    }
}
