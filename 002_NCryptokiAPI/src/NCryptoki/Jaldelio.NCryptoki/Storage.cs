/*
 * Gives the common storage attributes of a token object (token, label, private, modifiable) as
 * typed read-only properties. Each getter reads the inherited Attributes lookup on every access.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("2A1EA96E-1B5D-410c-A779-7A60CA9AB7D2")]
    [ComVisible(true)]
    public class Storage : CryptokiObject, IStorage {
        internal Storage(int session, int handle, INCryptokiMngd cryptoki) :
            base(session, handle, cryptoki) {
        }

        #region IStorage Members
        /// <summary>
        /// The casts expect bool for the three flags and string for the label. An attribute holding
        /// any other type makes the getter throw InvalidCastException.
        /// </summary>
        public bool Token {
            get { return (bool)Attributes[ObjectAttribute.CKA_TOKEN].AttributeValue; }
        }

        public string Label {
            get { return (string)Attributes[ObjectAttribute.CKA_LABEL].AttributeValue; }
        }
        public bool Private {
            get { return (bool)Attributes[ObjectAttribute.CKA_PRIVATE].AttributeValue; }
        }
        public bool Modifiable {
            get { return (bool)Attributes[ObjectAttribute.CKA_MODIFIABLE].AttributeValue; }
        }
        #endregion
    }
}
