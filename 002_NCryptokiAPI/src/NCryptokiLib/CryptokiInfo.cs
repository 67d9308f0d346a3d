/*
 * Holds library-wide information as plain values. Nothing here queries the token, so the assembly
 * code that creates an instance (the constructor is internal) must fill each property through its
 * setter.
 */
using System;
using System.Runtime.InteropServices;

// Guid attribute sets the GUID for this class and required when the parent interface is a managed interface.
namespace Jaldelio.NCryptoki
{
    [ComVisible(true),
        System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual),
        Guid("C34D5989-B762-4273-B111-845BF7A0E96D")]

    public class CryptokiInfo : ICryptokiInfo
    {
        private string mVersion;
        private string mManufacturerID;
        private int mnFlags;
        private string mLibraryDescription;
        private string mLibraryVersion;

        /// <summary>
        /// Internal, so outside callers can only receive instances. Until the setters run, the
        /// strings are null and Flags is zero.
        /// </summary>
        internal CryptokiInfo()
        {
        }
        
        public string Version
        {
            set { mVersion = value; }
            get { return mVersion; }
        }
        
        public string ManufacturerID
        {
            set { mManufacturerID = value; }
            get { return mManufacturerID; }
        }
        
        /// <summary>
        /// Flags is kept as a raw int; no bit meanings are decoded here.
        /// </summary>
        public int Flags
        {
            set { mnFlags= value; }
            get { return mnFlags; }
        }
        
        public string LibDescription
        {
            set { mLibraryDescription = value; }
            get { return mLibraryDescription; }
        }
        
        public string LibVersion
        {
            set { mLibraryVersion = value; }
            get { return mLibraryVersion; }
        }

    }


}
