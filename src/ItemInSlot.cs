/*
 * Pairs an item id with a slot index, as built by Rigging.ItemsInSlots; IsEmpty holds when the id
 * is null or empty. Equals and GetHashCode use both the id and the index.
 */
using System;

    public class ItemInSlot
    {
        public ItemInSlot()
        {
        }

        public string ID { get; set; }
        public int Index { get; set; }

        public bool IsEmpty
        {
            get { return (string.IsNullOrEmpty(ID)); }
        }

        public bool Equals(ItemInSlot other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The static object.Equals handles null ids, so two entries with null ids and the same
            // index are equal.
            return Equals(other.ID, ID) && other.Index == this.Index;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact type check means an instance of a derived type is never equal to an
            // ItemInSlot.
            if (obj.GetType() != typeof (ItemInSlot))
            {
                return false;
            }
            return Equals((ItemInSlot) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiplication wrap on overflow instead of throwing. A null
                // id hashes as 0, so a null id with Index 3 gives 0*397 ^ 3 = 3.
                var result = (ID != null ? ID.GetHashCode() : 0);
                result = (result*397) ^ Index;
                return result;
            }
        }

        /// <summary>
        /// These operators compare ID only, unlike Equals, which also compares Index. Two entries
        /// with the same ID and different indices are == but not Equals. A null is == only to null.
        /// </summary>
        public static bool operator ==(ItemInSlot a, ItemInSlot b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.ID == b.ID;
        }

        public static bool operator !=(ItemInSlot a, ItemInSlot b)
        {
            return !(a == b);
        }
    }
