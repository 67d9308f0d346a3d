/*
 * Stores one object attribute as a type code plus a raw byte buffer and converts between that
 * buffer and .NET values. The AttributeValue setter encodes booleans, integers, strings and byte
 * collections into little-endian bytes without looking at the type code. The getter decodes the
 * same bytes according to the type code, returning a bool, an int, a string or the raw array. The
 * key classes read attributes through this getter and cast the result, so those casts hold only
 * because each type code maps to one result type here. AttributeName maps the type code back to a
 * constant name by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Jaldelio.NCryptoki.CryptokiInternal;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// Represents the attributes of an object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("FE73230F-9283-4d44-B0F6-2DAF374EF5EC")]
    public class ObjectAttribute : IObjectAttribute
    {
        /// <summary>
        /// Flag OR-ed into the template and allowed-mechanism codes below; those codes hit no case
        /// in the getter and come back as raw bytes.
        /// </summary>
        public const int CKF_ARRAY_ATTRIBUTE = (0x40000000);

        /* The following hardware feature types are supported */
        public const int CKH_MONOTONIC_COUNTER = 0x00000001;
        /// <summary>
        /// CKH_ constants are not CKA_-prefixed, so AttributeName skips them even when a value
        /// collides with an attribute code.
        /// </summary>
        public const int CKH_CLOCK = 0x00000002;
        public const int CKH_VENDOR_DEFINED = unchecked((int)0x80000000);


        /* CK_ATTRIBUTE_TYPE
         * CK_ATTRIBUTE_TYPE is a value that identifies an attribute
         * type */

        public const int CKA_CLASS = 0x00000000;
        public const int CKA_TOKEN = 0x00000001;
        public const int CKA_PRIVATE = 0x00000002;
        public const int CKA_LABEL = 0x00000003;
        public const int CKA_APPLICATION = 0x00000010;
        public const int CKA_VALUE = 0x00000011;
        public const int CKA_OBJECT_ID = 0x00000012;
        public const int CKA_CERTIFICATE_TYPE = 0x00000080;
        public const int CKA_ISSUER = 0x00000081;
        public const int CKA_SERIAL_NUMBER = 0x00000082;
        public const int CKA_AC_ISSUER = 0x00000083;
        public const int CKA_OWNER = 0x00000084;
        public const int CKA_ATTR_TYPES = 0x00000085;
        public const int CKA_TRUSTED = 0x00000086;
        public const int CKA_CERTIFICATE_CATEGORY = 0x00000087;
        public const int CKA_JAVA_MIDP_SECURITY_DOMAIN = 0x00000088;
        public const int CKA_URL = 0x00000089;
        public const int CKA_HASH_OF_SUBJECT_PUBLIC_KEY = 0x0000008A;
        public const int CKA_HASH_OF_ISSUER_PUBLIC_KEY = 0x0000008B;
        public const int CKA_CHECK_VALUE = 0x00000090;
        public const int CKA_KEY_TYPE = 0x00000100;
        public const int CKA_SUBJECT = 0x00000101;
        public const int CKA_ID = 0x00000102;
        public const int CKA_SENSITIVE = 0x00000103;
        public const int CKA_ENCRYPT = 0x00000104;
        public const int CKA_DECRYPT = 0x00000105;
        public const int CKA_WRAP = 0x00000106;
        public const int CKA_UNWRAP = 0x00000107;
        public const int CKA_SIGN = 0x00000108;
        public const int CKA_SIGN_RECOVER = 0x00000109;
        public const int CKA_VERIFY = 0x0000010A;
        public const int CKA_VERIFY_RECOVER = 0x0000010B;
        public const int CKA_DERIVE = 0x0000010C;
        public const int CKA_START_DATE = 0x00000110;
        public const int CKA_END_DATE = 0x00000111;
        public const int CKA_MODULUS = 0x00000120;
        public const int CKA_MODULUS_BITS = 0x00000121;
        public const int CKA_PUBLIC_EXPONENT = 0x00000122;
        public const int CKA_PRIVATE_EXPONENT = 0x00000123;
        public const int CKA_PRIME_1 = 0x00000124;
        public const int CKA_PRIME_2 = 0x00000125;
        public const int CKA_EXPONENT_1 = 0x00000126;
        public const int CKA_EXPONENT_2 = 0x00000127;
        public const int CKA_COEFFICIENT = 0x00000128;
        public const int CKA_PRIME = 0x00000130;
        public const int CKA_SUBPRIME = 0x00000131;
        public const int CKA_BASE = 0x00000132;
        public const int CKA_PRIME_BITS = 0x00000133;
        public const int CKA_SUBPRIME_BITS = 0x00000134;
        /// <summary>
        /// Alias with the same value as CKA_SUBPRIME_BITS, so AttributeName returns whichever of
        /// the two reflection yields first. This code is not in the integer case list, so it reads
        /// as a raw byte array.
        /// </summary>
        public const int CKA_SUB_PRIME_BITS = CKA_SUBPRIME_BITS;
        public const int CKA_VALUE_BITS = 0x00000160;
        public const int CKA_VALUE_LEN = 0x00000161;
        public const int CKA_EXTRACTABLE = 0x00000162;
        public const int CKA_LOCAL = 0x00000163;
        public const int CKA_NEVER_EXTRACTABLE = 0x00000164;
        public const int CKA_ALWAYS_SENSITIVE = 0x00000165;
        public const int CKA_KEY_GEN_MECHANISM = 0x00000166;
        public const int CKA_MODIFIABLE = 0x00000170;
        public const int CKA_ECDSA_PARAMS = 0x00000180;
        public const int CKA_EC_POINT = 0x00000181;
        public const int CKA_SECONDARY_AUTH = 0x00000200;
        public const int CKA_AUTH_PIN_FLAGS = 0x00000201;
        public const int CKA_ALWAYS_AUTHENTICATE = 0x00000202;
        public const int CKA_WRAP_WITH_TRUSTED = 0x00000210;
        public const int CKA_WRAP_TEMPLATE = (CKF_ARRAY_ATTRIBUTE | 0x00000211);
        public const int CKA_UNWRAP_TEMPLATE = (CKF_ARRAY_ATTRIBUTE | 0x00000212);
        public const int CKA_HW_FEATURE_TYPE = 0x00000300;
        public const int CKA_RESET_ON_INIT = 0x00000301;
        public const int CKA_HAS_RESET = 0x00000302;
        public const int CKA_PIXEL_X = 0x00000400;
        public const int CKA_PIXEL_Y = 0x00000401;
        public const int CKA_RESOLUTION = 0x00000402;
        public const int CKA_CHAR_ROWS = 0x00000403;
        public const int CKA_CHAR_COLUMNS = 0x00000404;
        public const int CKA_COLOR = 0x00000405;
        public const int CKA_BITS_PER_PIXEL = 0x00000406;
        public const int CKA_CHAR_SETS = 0x00000480;
        public const int CKA_ENCODING_METHODS = 0x00000481;
        public const int CKA_MIME_TYPES = 0x00000482;
        public const int CKA_MECHANISM_TYPE = 0x00000500;
        public const int CKA_REQUIRED_CMS_ATTRIBUTES = 0x00000501;
        public const int CKA_DEFAULT_CMS_ATTRIBUTES = 0x00000502;
        public const int CKA_SUPPORTED_CMS_ATTRIBUTES = 0x00000503;
        public const int CKA_ALLOWED_MECHANISMS = (CKF_ARRAY_ATTRIBUTE | 0x00000600);

        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so unchecked stores it as int.MinValue.
        /// </summary>
        public const int CKA_VENDOR_DEFINED	 = unchecked((int)0x80000000);

        /// <summary>
        /// Encoded attribute bytes; null means no value, which the getter turns into false, 0, an
        /// empty string or null depending on the type.
        /// </summary>
        private byte[] _value;
        private int _type;

        /// <summary>
        /// Create a new instance of <see cref="ObjectAttribute"/>.
        /// </summary>
        public ObjectAttribute()
        {
            // Type 0 is CKA_CLASS, so a fresh attribute reads back as the integer 0.
            _type = 0;
            _value = null;
        }

        /// <summary>
        /// Create a new instance of <see cref="ObjectAttribute"/>.
        /// </summary>
        /// <param name="type">Attribute type to be assigned</param>
        public ObjectAttribute(int type)
        {
            // With no value set, the getter returns the empty default for this type code.
            _type = type;
            _value = null;
        }

        /// <summary>
        /// Create a new instance of <see cref="ObjectAttribute"/>.
        /// </summary>
        /// <param name="type">Attribute type to be assigned</param>
        /// <param name="value">Attribute value to be assigned</param>
        public ObjectAttribute(int type, object value)
        {
            // Encoding goes through the AttributeValue setter, so an unsupported value type throws
            // ArgumentException here.
            Set(type, value);
        }

        /// <summary>
        /// Sets type and value of the attribute.
        /// </summary>
        /// <param name="type">Attribute type to be assigned</param>
        /// <param name="value">Attribute value to be assigned</param>
        public void Set(int type, object value)
        {
            // The setter encodes by the runtime type of value alone, so the bytes are stored as
            // given even if they do not suit this type code; they are decoded by the type code
            // only when read.
            _type = type;
            AttributeValue = value;
        }

        /// <summary>
        /// Gets or sets the value of this <see cref="ObjectAttribute"/>.
        /// </summary>
        public object AttributeValue
        {
            get
            {
                // The decoding branch is picked by the type code, not by how the bytes were
                // written.
                switch (_type)
                {
                    case CKA_TOKEN:
                    case CKA_PRIVATE:
                    case CKA_SENSITIVE:
                    case CKA_ENCRYPT:
                    case CKA_DECRYPT:
                    case CKA_WRAP:
                    case CKA_UNWRAP:
                    case CKA_SIGN:
                    case CKA_SIGN_RECOVER:
                    case CKA_VERIFY:
                    case CKA_VERIFY_RECOVER:
                    case CKA_DERIVE:
                    case CKA_EXTRACTABLE:
                    case CKA_LOCAL:
                    case CKA_NEVER_EXTRACTABLE:
                    case CKA_ALWAYS_SENSITIVE:
                    case CKA_MODIFIABLE:
                    case CKA_SECONDARY_AUTH:
                    case CKA_RESET_ON_INIT:
                    case CKA_HAS_RESET:
                        // Only the first byte is tested: any nonzero byte is true, matching the 1
                        // or 0 that the bool setter writes.
                        return (_value == null || _value[0] == 0) ? false : true;

                    case CKA_CLASS:
                    case CKA_CERTIFICATE_TYPE:
                    case CKA_KEY_TYPE:
                    case CKA_MODULUS_BITS:
                    case CKA_PRIME_BITS:
                    case CKA_VALUE_BITS:
                    case CKA_VALUE_LEN:
                    case CKA_KEY_GEN_MECHANISM:
                    case CKA_AUTH_PIN_FLAGS:
                    case CKA_HW_FEATURE_TYPE:
                        // Reads the first four bytes as little-endian: {0x00,0x01,0x00,0x00} gives
                        // 256. Because 0xff000000 is a uint literal, the last term is computed as
                        // a long. In the default unchecked context, {0,0,0,0x80} sums to
                        // 2147483648 and the int cast wraps it to int.MinValue. An eight-byte
                        // value from the ulong setter is read only through its low four bytes.
                        return (_value == null) ? 0 : (int)(_value[0] + ((_value[1] << 8) & 0xff00) + ((_value[2] << 16) & 0xff0000) + ((_value[3] << 24) & 0xff000000));

                    case CKA_LABEL:
                    case CKA_APPLICATION:
                    case CKA_URL:
                        if (_value != null)
                        { // transform byte array unicode String
                            // Decoded with Encoding.Default, the same encoding the string setter
                            // uses, so the text depends on the platform's default encoding.
                            return Encoding.Default.GetString(_value);
                        }
                        else
                        {
                            return string.Empty;
                        }

                    // Dates are returned as text with no parsing, which is what the StartDate and
                    // EndDate casts to string rely on.
                    case CKA_START_DATE:
                    case CKA_END_DATE:
                        if (_value != null)
                        { // transform byte array unicode String
                            return Encoding.Default.GetString(_value);
                        }
                        else
                        {
                            return string.Empty;
                        }

                    default:
                        // Returns the stored array itself, so changes the caller makes to it
                        // change this attribute.
                        return _value;
                }
            }
            set
            {
                // The branch is picked by the exact boxed type, so long, an enum or any other type
                // reaches the ArgumentException at the end.
                if (value is uint)
                {
                    // Little-endian split: 0x01020304 becomes {0x04,0x03,0x02,0x01}.
                    byte[] b = new byte[4];
                    b[0] = (byte)(((uint)value) & 0xff);
                    b[1] = (byte)((((uint)value) & 0xff00) >> 8);
                    b[2] = (byte)((((uint)value) & 0xff0000) >> 16);
                    b[3] = (byte)((((uint)value) & 0xff000000) >> 24);
                    _value = b;
                }
                else if (value is ulong)
                {
                    // Sized to the pointer width: eight bytes in a 64-bit process, four in a
                    // 32-bit one, where the high half of the value is dropped.
                    byte[] b = new byte[System.IntPtr.Size];
                    b[0] = (byte)(((ulong)value) & 0xff);
                    b[1] = (byte)((((ulong)value) & 0xff00) >> 8);
                    b[2] = (byte)((((ulong)value) & 0xff0000) >> 16);
                    b[3] = (byte)((((ulong)value) & 0xff000000) >> 24);
                    if (b.Length == 8)
                    { // a 32-bit process holds a CK_ULONG in four bytes
                        b[4] = (byte)((((ulong)value) & 0xff00000000) >> 32);
                        b[5] = (byte)((((ulong)value) & 0xff0000000000) >> 40);
                        b[6] = (byte)((((ulong)value) & 0xff000000000000) >> 48);
                        b[7] = (byte)((((ulong)value) & 0xff00000000000000) >> 56);
                    }
                    _value = b;
                }
                else if (value is int)
                {
                    // Negative values keep their two's-complement bytes: -1 becomes
                    // {0xFF,0xFF,0xFF,0xFF}, because masking with the uint literal widens the
                    // value to long first.
                    byte[] b = new byte[4];
                    b[0] = (byte)(((int)value) & 0xff);
                    b[1] = (byte)((((int)value) & 0xff00) >> 8);
                    b[2] = (byte)((((int)value) & 0xff0000) >> 16);
                    b[3] = (byte)((((int)value) & 0xff000000) >> 24);
                    _value = b;
                }
                else if (value is short)
                {
                    // Two little-endian bytes: -2 becomes {0xFE,0xFF}.
                    byte[] b = new byte[2];
                    b[0] = (byte)(((short)value) & 0xff);
                    b[1] = (byte)((((short)value) & 0xff00) >> 8);
                    _value = b;
                }
                else if (value is byte)
                {
                    byte[] b = new byte[1];
                    b[0] = (byte)value;
                    _value = b;
                }
                else if (value is bool)
                {
                    // Writes 1 or 0, matching the getter's first-byte test.
                    byte[] b = new byte[1];
                    b[0] = (byte)(((bool)value) ? 1 : 0);
                    _value = b;
                }
                else if (value is string)
                {
                    // No terminator is added; the length of the array is the length of the encoded
                    // text.
                    _value = Encoding.Default.GetBytes((string)value); // transform unicode char to byte
                }
                else if (value is byte[])
                {
                    // Stores the caller's array reference, not a copy.
                    _value = (byte[])value;
                }
                else  if (value is List<Byte>)
                {
                    // ToArray copies the list, so later changes to the list do not reach this
                    // attribute.
                    _value = ((List<Byte>)value).ToArray();
                }
                else if (value == null)
                {
                    // Clears the value, so reads return the empty default for the current type
                    // code.
                    _value = null;
                }
                else
                {
                    // The message carries the full type name of the rejected value.
                    throw new ArgumentException("Invalid attribute value: " + value.GetType().ToString());
                }
            }
        }

        /// <summary>
        /// Gets the raw value of an <see cref="ObjectAttribute"/>.
        /// </summary>
        public byte[] RawValue
        {
            // Returns the stored array without decoding, whatever the type code.
            get { return _value; }
        }

        /// <summary>
        /// Gets or sets the type of this <see cref="ObjectAttribute"/>.
        /// </summary>
        public int AttributeType
        {
            get { return _type; }
            // Changing the type afterwards reinterprets the same bytes on the next read, for
            // example a one-byte boolean re-read as a label.
            set { _type = value; }
        }

        /// <summary>
        /// Gets the string representation of this <see cref="ObjectAttribute"/>.
        /// </summary>
        public string AttributeName
        {
            get
            {
                // Reverse lookup done on every call: it scans all public static members and
                // compares each CKA_ constant with the stored type.
                Type t = typeof(ObjectAttribute);
                System.Reflection.MemberInfo[] members = t.GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (System.Reflection.MemberInfo member in members)
                {
                    string name = member.Name;
                    if (!name.StartsWith("CKA_"))
                    {
                        continue;
                    }
                    // GetField reads the constant's value, which comes back boxed and is unboxed
                    // to int.
                    int value = (int)t.InvokeMember(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField, null, null, null);
                    if (value == _type)
                    {
                        // Drops the four-character prefix: CKA_MODULUS_BITS yields "MODULUS_BITS".
                        return name.Substring(4);
                    }
                }

                // Eight uppercase hex digits of the code: type 0x00000999 yields "Unrecognized
                // 0x00000999", and a negative code prints its two's-complement form.
                return "Unrecognized 0x" + string.Format("{0:X8}", _type);
            }
        }
    }   // end of ObjectAttribute class
} // End of the namespace Jaldelio.NCryptoki
