/*
 * Wraps a token hardware-feature object for .NET and COM callers, returning its feature type and
 * raw value from the object's attributes.
 */
namespace Jaldelio.NCryptoki {
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("07CCE8FF-9118-4ed1-B42D-B901FE109807")]
    public class HardwareFeature : CryptokiObject, IHardwareFeature {
        /// <summary>
        /// PKCS#11 hardware feature type codes that FeatureType can be compared against.
        /// </summary>
        public const uint CKH_MONOTONIC_COUNTER = 1;
        public const uint CKH_CLOCK = 2;
        public const uint CKH_USER_INTERFACE = 3;

        internal HardwareFeature(int session, int handle, INCryptokiMngd cryptoki) : 
            base(session, handle, cryptoki) {
        }

        public int FeatureType {
            // Unboxing to int throws if the attribute value is null or is not a boxed int.
            get { return (int) this.Attributes[ObjectAttribute.CKA_HW_FEATURE_TYPE].AttributeValue; }
        }

        public byte[] FeatureValue {
            get { return (byte[]) this.Attributes[ObjectAttribute.CKA_VALUE].AttributeValue; }
        }
    }
}
