using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

// Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
namespace Jaldelio.NCryptoki
{
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("2EB233FA-E7BA-4a38-82BF-D370A4925AC6")]

    // This class manages access to the NCryptokiManaged, this class is used to create objects from
    // attributes (AKA template), destroy objects and find objects in the token

    public class CryptokiObjects : ICryptokiObjects
    {
        private INCryptokiMngd mMgrp;
        private int mnSessionHandle;

        // Constructor, to be used internally
        internal CryptokiObjects(int nSessionHandle, INCryptokiMngd mgr)
        {
            mMgrp = mgr;
            mnSessionHandle = nSessionHandle;

        }

        // Find objects function, provide template (collection of attributes) and this function
        // returns and array of objects found in the token
        public CryptokiCollection Find(CryptokiCollection attList, int nMaxCount)
        {
            // Initailises the Search function by sending the template

            long lRes = mMgrp.C_FindObjectsInit(mnSessionHandle, attList);

            // When init fails no search is open, so it throws without ending one.
            if (lRes != (int)Err.Ok)
            {
                throw new CryptokiException(lRes);
            }

            // Array capacity should be set to the max count

            List<int> objhdls = new List<int>(nMaxCount);

            // Call the find method

            lRes = mMgrp.C_FindObjects(mnSessionHandle, nMaxCount, objhdls);

            if (lRes != (int)Err.Ok)
            {
                // Ends the open search before throwing, so the session can start another search.
                mMgrp.C_FindObjectsFinal(mnSessionHandle);
                throw new CryptokiException(lRes);
            }

            CryptokiCollection arObjList = new CryptokiCollection();

            try
            {
                foreach (int objhdl in objhdls)
                {
                    arObjList.Add(CryptokiObject.Create(mnSessionHandle, objhdl, mMgrp));
                }
            }
            catch
            {
                // ends the search before handing on the error, so later searches can start
                mMgrp.C_FindObjectsFinal(mnSessionHandle);
                throw;
            }

            // Runs only after every handle became an object. A failure here still throws and
            // discards the objects found.
            lRes = mMgrp.C_FindObjectsFinal(mnSessionHandle);

            if (lRes != (int)Err.Ok)
            {
                throw new CryptokiException(lRes);
            }

            return arObjList;
        }

        // Same as above but returns the first object found
        public CryptokiObject Find(CryptokiCollection attList)
        {
            // Pass the object list to return a max of 1 object
            CryptokiCollection cobjs = Find(attList, 1);

            // No match gives null, not an exception.
            if (cobjs.Count > 0)
            {
                return (CryptokiObject)cobjs[0];
            }

            return null;
        }
        
        public CryptokiObject Create(CryptokiCollection attList)
        {
            int hObj;
            // hObj is used only when the result is Ok.
            long lRes = mMgrp.C_CreateObject(mnSessionHandle, attList, out hObj);

            if (lRes != (int)Err.Ok)
            {
                throw new CryptokiException(lRes);
            }

            return CryptokiObject.Create(mnSessionHandle, hObj, mMgrp);
        }

        /// <summary>
        /// Unlike the other methods, this returns the raw result code instead of throwing, so
        /// callers must compare it with Err.Ok. A null obj throws NullReferenceException.
        /// </summary>
        public int Destroy(CryptokiObject obj)
        {
            return mMgrp.C_DestroyObject(mnSessionHandle, obj.Handle);
        }

    }

}
