using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("398DFA0C-CFA0-4d4d-88EE-9866D2C2DAC9")]

    public class AttributeSet : IAttributeSet
    {
        /// <summary>
        /// Set only by the constructor and used as is on every call to the token.
        /// </summary>
        private INCryptokiMngd mMgrp;
        /// <summary>
        /// -1 means no session until the constructor runs.
        /// </summary>
        private int mnSession = -1;
        private int mnHandleObj = -1;   // default none

        internal AttributeSet(int hSession, int hObj, INCryptokiMngd mgr)
        {
            mMgrp = mgr;
            mnSession = hSession;
            mnHandleObj = hObj;
        }

        /// <summary>
        /// Nothing is cached: each get or set makes one call to the token, so two reads of the same
        /// type make two calls.
        /// </summary>
        public ObjectAttribute this[int type]
        {
            get
            {
                // Create a simple attribute list with one attribute
                // zero length for now because we don't know the size to return.
                ObjectAttribute att = new ObjectAttribute(type);
                List<ObjectAttribute> boxatts = new List<ObjectAttribute>();
                boxatts.Add(att);

                // Call the mngd implementation to wrap the p/invoke and set the att.
                int res = mMgrp.C_GetAttributeValue(mnSession, mnHandleObj, boxatts);
                // Any result other than Ok throws, so a caller never gets a partly filled
                // attribute.
                if (res != (int)Err.Ok)
                {
                    throw new CryptokiException(res);
                }
                return att;
            }
            set
            {
                // Create a simple attribute list with the supplied attribute
                List<ObjectAttribute> boxatts = new List<ObjectAttribute>();
                boxatts.Add(value);

                // note this method may result in a shallow copy of potentially sensistive supplied data, bad?

                long lRes = mMgrp.C_SetAttributeValue(mnSession, mnHandleObj, boxatts);
                // A failed write throws instead of being ignored, so a returned setter means the
                // token accepted the value.
                if (lRes != (int)Err.Ok)
                {
                    throw new CryptokiException(lRes);
                }
            }
        }
    }
}
