using System;
using System.Runtime.InteropServices;
using Jaldelio.NCryptoki.CryptokiInternal;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// Represents the format and params for a specific <see cref="Mechanism"/>
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("FDA5299B-0203-48de-8848-FF7B448D5111")]
    public class MechanismInfo : IMechanismInfo
    {
        /// <summary>
        /// These are single-bit masks for Flags; test one with (Flags &amp; CKF_SIGN) != 0.
        /// </summary>
        public const int CKF_HW = 0x00000001;
        public const int CKF_ENCRYPT = 0x00000100;
        public const int CKF_DECRYPT = 0x00000200;
        public const int CKF_DIGEST = 0x00000400;
        public const int CKF_SIGN = 0x00000800;
        public const int CKF_SIGN_RECOVER = 0x00001000;
        public const int CKF_VERIFY = 0x00002000;
        public const int CKF_VERIFY_RECOVER = 0x00004000;
        public const int CKF_GENERATE = 0x00008000;
        public const int CKF_GENERATE_KEY_PAIR = 0x00010000;
        public const int CKF_WRAP = 0x00020000;
        public const int CKF_UNWRAP = 0x00040000;
        public const int CKF_DERIVE = 0x00080000;
        /// <summary>
        /// 0x80000000 is above int.MaxValue, so unchecked is needed and the constant equals
        /// int.MinValue. A test must use (Flags &amp; CKF_EXTENSION) != 0, not a sign check.
        /// </summary>
        public const int CKF_EXTENSION = unchecked((int)0x80000000);

        private int _type;
        private int _minKeySize;

        //Exposed as public for performance improvement
        public int _maxKeySize;
        public int _flags;

        internal MechanismInfo(int slotId, int mechType, INCryptokiMngd pkcs11Internal)
        {
            this._type = mechType;
            // Any result other than Err.Ok throws CryptokiException, so no instance exists for a
            // failed query.
            long rc = pkcs11Internal.C_GetMechanismInfo(slotId, _type, this);
            if (rc != (int)Err.Ok)
            {
                throw new CryptokiException(rc);
            }
        }

        /// <summary>
        /// Gets or sets mechanism type of this <see cref="MechanismInfo"/>.
        /// </summary>
        public int MechanismType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets min key size of this <see cref="MechanismInfo"/>.
        /// </summary>
        public int MinKeySize
        {
            get { return _minKeySize; }
            set { _minKeySize = value; }
        }

        /// <summary>
        /// Gets or sets max key size of this <see cref="MechanismInfo"/>.
        /// </summary>
        public int MaxKeySize
        {
            get { return _maxKeySize; }
            set { _maxKeySize = value; }
        }

        /// <summary>
        /// Gets or sets flags of this <see cref="MechanismInfo"/>.
        /// </summary>
        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Gets the string representation of this <see cref="MechanismInfo"/>.
        /// </summary>
        public string MechanismName
        {
            get
            {
                Type t = typeof(Mechanism);
                // Every public static property of Mechanism is invoked and cast to Mechanism, and
                // the first whose MechanismType matches wins. A public static property of another
                // type would make the cast throw InvalidCastException. Each read repeats the whole
                // scan.
                System.Reflection.MemberInfo[] members = t.GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (System.Reflection.MemberInfo member in members)
                {
                    if (member.MemberType == System.Reflection.MemberTypes.Property)
                    {
                        string name = member.Name;
                        Mechanism m = (Mechanism) t.InvokeMember(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, null, null);
                        if (_type == m.MechanismType)
                        {
                            return name;
                        }
                    }
                }

                // For example, type 0x1234 gives "Unrecognized 0x00001234". A negative type prints
                // its two's complement, so int.MinValue gives "Unrecognized 0x80000000".
                return "Unrecognized 0x" + string.Format("{0:X8}", _type);
            }
        }

        public override string ToString()
        {
            return MechanismName;
        }
    }   // end of MechanismInfo class
} // End of the namespace Jaldelio.NCryptoki
