using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    // A list of ObjectAttributes (a template handed to the token) or of CryptokiObjects (what Find returns).
    [ComVisible(true)]
    public class CryptokiCollection : ArrayList
    {
    }
}
