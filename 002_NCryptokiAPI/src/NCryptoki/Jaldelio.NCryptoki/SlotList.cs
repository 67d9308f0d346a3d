/*
 * Holds a fixed set of Slot objects for callers, including COM clients through the dual class
 * interface. Callers can look a slot up by its id, read it by position, count the slots and
 * enumerate them. The list is filled by the constructor and by the internal Add, so only this
 * assembly can change what it holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki {
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("77C3891F-BFAA-4b08-A8E9-79CEAB4A2CDA")]
    [ComVisible(true)]
    public class SlotList : IEnumerable<Slot>, ISlotList {
        List<Slot> m_list = new List<Slot>();

        internal SlotList(ICollection<Slot> collection) {
            m_list.AddRange(collection);
        }

        /// <summary>
        /// Linear search that returns the first slot whose SlotID matches, or null when none does.
        /// A later slot with the same id is never returned.
        /// </summary>
        public Slot GetSlot(int slotID) {
            foreach (Slot s in m_list) {
                if (s.SlotID == slotID) {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Indexes the backing list directly, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Slot this[int idx] {
            get { return m_list[idx]; }
        }

        internal void Add(Slot s) {
            m_list.Add(s);
        }

        #region IEnumerable<Slot> Members
        public int Count {
            get {
                return m_list.Count;
            }
        }

        /// <summary>
        /// Both enumerators walk the same backing list in insertion order.
        /// </summary>
        IEnumerator<Slot> IEnumerable<Slot>.GetEnumerator() {
            return m_list.GetEnumerator();
        }
        #endregion
        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator() {
            return m_list.GetEnumerator();
        }

        #endregion
    }
}
