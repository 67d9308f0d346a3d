using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
    /// <summary>
    /// Represents the collection of <see cref="MechanismInfo"/>.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("39D57137-6F2E-433e-9278-811C0165691C")]
    public class MechanismList : System.Collections.Generic.IEnumerable<MechanismInfo>, System.Collections.IEnumerable, IMechanismList
    {
        System.Collections.Generic.Dictionary<int, MechanismInfo> _mech;
        
        internal MechanismList()
        {
            _mech = new System.Collections.Generic.Dictionary<int, MechanismInfo>();
        }

        /// <summary>
        /// Gets the specified <see cref="MechanismInfo"/>.
        /// </summary>
        /// <param name="type">Type of the <see cref="MechanismInfo"/>.</param>
        /// <returns> If exists, the specified <see cref="MechanismInfo"/>, otherwise null.</returns>
        public MechanismInfo FindMechanism(int type)
        {
            
            // An absent type returns null rather than throwing KeyNotFoundException.
            if (_mech.ContainsKey(type))
            {
                return _mech[type];
            }
            return null;
        }

        /// <summary>
        /// Add the specified <see cref="MechanismInfo"/> to the list.
        /// </summary>
        /// <param name="mech">The <see cref="MechanismInfo"/> to add.</param>
        internal void AddMechanism(MechanismInfo mech)
        {
            // Dictionary.Add throws ArgumentException when the mechanism type is already present.
            // The key is taken now, so setting MechanismType afterwards leaves the entry under its
            // old type.
            _mech.Add(mech.MechanismType, mech);
        }

        /// <summary>
        /// Determines whether a specified <see cref="Mechanism"/> exists in this list. 
        /// </summary>
        /// <param name="type">The type of the mechanism.</param>
        /// <returns>True if the list contains the <see cref="Mechanism"/> you are looking for, otherwise false.</returns>
        public bool Contains(int type)
        {
            return _mech.ContainsKey(type);
        }

        /// <summary>
        /// Gets the number of <see cref="MechanismInfo"/> in the <see cref="MechanismList"/>.
        /// </summary>
        public int Count
        {
            get { return _mech.Count; }
        }

        System.Collections.Generic.IEnumerator<MechanismInfo> System.Collections.Generic.IEnumerable<MechanismInfo>.GetEnumerator()
        {
            // Enumeration follows Dictionary order, which is not guaranteed to match insertion or
            // type order.
            return _mech.Values.GetEnumerator();
        }
        /// <summary>
        /// Both enumerators walk the same dictionary values.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return _mech.Values.GetEnumerator();
        }
    }   // end of MechanismList class
} // End of the namespace Jaldelio.NCryptoki
