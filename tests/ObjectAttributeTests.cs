/*
 * Tests how ObjectAttribute converts between typed values and the raw bytes in RawValue, and that
 * the conversion depends on the attribute type. Booleans take one byte and integers are stored
 * little-endian. Strings accept null, byte arrays are kept as given, and an unsupported value type
 * is refused. AttributeName comes from the CKA_ constants, with a fallback text for unknown types.
 */
using System;
using Jaldelio.NCryptoki;
using Xunit;

namespace Security.Tests
{
    public class ObjectAttributeTests
    {
        [Fact]
        public void BoolAttributesConvertToOneByteAndBack()
        {
            ObjectAttribute attr = new ObjectAttribute(ObjectAttribute.CKA_TOKEN, true);
            Assert.Equal(new byte[] { 1 }, attr.RawValue);
            Assert.Equal(true, attr.AttributeValue);
            attr.AttributeValue = false;
            Assert.Equal(false, attr.AttributeValue);
        }

        [Fact]
        public void IntAttributesAreLittleEndianAndReadFromTheLowFourBytes()
        {
            ObjectAttribute attr = new ObjectAttribute(ObjectAttribute.CKA_MODULUS_BITS, 0x01020304);
            // 0x01020304 is stored low byte first, which gives 4, 3, 2, 1.
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, attr.RawValue);
            Assert.Equal(0x01020304, attr.AttributeValue);

            // A ulong is stored in 8 bytes, but reading it back uses only the low four bytes, so
            // 2048 is returned as an int.
            attr.AttributeValue = 2048UL;
            Assert.Equal(8, attr.RawValue.Length);
            Assert.Equal(2048, attr.AttributeValue);
        }

        [Fact]
        public void StringAttributesRoundTripAndEmptyLabelIsEmptyString()
        {
            ObjectAttribute attr = new ObjectAttribute(ObjectAttribute.CKA_LABEL, "signer");
            Assert.Equal("signer", attr.AttributeValue);
            // Setting null clears RawValue, yet reading a label back still yields an empty string,
            // not null.
            attr.AttributeValue = null;
            Assert.Null(attr.RawValue);
            Assert.Equal(string.Empty, attr.AttributeValue);
        }

        [Fact]
        public void ByteArrayAttributesAreKeptAsGiven()
        {
            byte[] id = { 0xAB, 0xCD };
            ObjectAttribute attr = new ObjectAttribute(ObjectAttribute.CKA_ID, id);
            // A byte array is kept by reference, while a List<byte> is converted to a new array.
            Assert.Same(id, attr.AttributeValue);
            attr.AttributeValue = new System.Collections.Generic.List<byte> { 7 };
            Assert.Equal(new byte[] { 7 }, attr.AttributeValue);
        }

        [Fact]
        public void UnsupportedValueTypeIsRefused()
        {
            Assert.Throws<ArgumentException>(() => new ObjectAttribute(ObjectAttribute.CKA_VALUE, 1.5));
        }

        [Fact]
        public void AttributeNameComesFromTheConstants()
        {
            Assert.Equal("MODULUS_BITS", new ObjectAttribute(ObjectAttribute.CKA_MODULUS_BITS).AttributeName);
            // An unknown type falls back to "Unrecognized 0x" followed by the type as eight hex
            // digits.
            Assert.StartsWith("Unrecognized 0x00001234", new ObjectAttribute(0x1234).AttributeName);
        }
    }
}
