using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// Represents a mechanism: its type and an optional parameter (a byte[] such as an IV, or null).
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("6DAC9CFD-88FA-48A3-82AE-B1B1F059439E")]
    public class Mechanism : IMechanism
    {
        private int _type;
        private object _parameter;

        /// <summary>
        /// Create a new instance of <see cref="Mechanism"/> without parameter.
        /// </summary>
        public Mechanism(int type)
        {
            Set(type, null);
        }

        /// <summary>
        /// Create a new instance of <see cref="Mechanism"/> with a parameter.
        /// </summary>
        public Mechanism(int type, object param)
        {
            Set(type, param);
        }

        /// <summary>
        /// Sets type and parameter of the mechanism.
        /// </summary>
        public void Set(int type, object param)
        {
            _type = type;
            _parameter = param;
        }

        /// <summary>
        /// Gets or sets the parameter of the mechanism.
        /// </summary>
        public object Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        /// <summary>
        /// Gets or sets the type of the mechanism.
        /// </summary>
        public int MechanismType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets the name of the mechanism: the name of the static property that returns its type.
        /// </summary>
        public string MechanismName
        {
            get
            {
                foreach (PropertyInfo property in typeof(Mechanism).GetProperties(BindingFlags.Static | BindingFlags.Public))
                {
                    if (((Mechanism)property.GetValue(null, null)).MechanismType == _type)
                    {
                        return property.Name;
                    }
                }
                return "Unrecognized 0x" + string.Format("{0:X8}", _type);
            }
        }

        public static Mechanism RSA_PKCS_KEY_PAIR_GEN { get { return new Mechanism(0x00000000); } }
        public static Mechanism RSA_PKCS { get { return new Mechanism(0x00000001); } }
        public static Mechanism SHA1_RSA_PKCS { get { return new Mechanism(0x00000006); } }
        public static Mechanism DSA_KEY_PAIR_GEN { get { return new Mechanism(0x00000010); } }
        public static Mechanism DH_PKCS_KEY_PAIR_GEN { get { return new Mechanism(0x00000020); } }
        public static Mechanism DH_PKCS_DERIVE { get { return new Mechanism(0x00000021); } }
        public static Mechanism SHA256_RSA_PKCS { get { return new Mechanism(0x00000040); } }
        public static Mechanism SHA_1 { get { return new Mechanism(0x00000220); } }
        public static Mechanism SHA256 { get { return new Mechanism(0x00000250); } }
        public static Mechanism EC_KEY_PAIR_GEN { get { return new Mechanism(0x00001040); } }
        public static Mechanism AES_KEY_GEN { get { return new Mechanism(0x00001080); } }
        public static Mechanism AES_CBC_PAD { get { return new Mechanism(0x00001085); } }
        public static Mechanism DSA_PARAMETER_GEN { get { return new Mechanism(0x00002000); } }
        public static Mechanism DH_PKCS_PARAMETER_GEN { get { return new Mechanism(0x00002001); } }
        public static Mechanism AES_KEY_WRAP { get { return new Mechanism(0x00002109); } }
    }   // end of Mechanism class
} // End of the namespace Jaldelio.NCryptoki
