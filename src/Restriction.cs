/*
 * Maps restriction names, keyed by the Restrictions enum's ToString, to integer limits. Validate
 * fails when RequiredLevel exceeds the pet's level or when Alive or Eatable is 0. Absent keys
 * pass, so a RequiredLevel of 5 alone rejects a level 3 pet.
 */
using System.Collections.Generic;

    public class Restriction : Dictionary<string, int>
    {
        public Restriction()
        {
        }

        public bool Validate(Pet pet)
        {
            if (ContainsKey(Restrictions.RequiredLevel.ToString()) && this[Restrictions.RequiredLevel.ToString()] > pet.Level)
            {
                return false;
            }

            if (ContainsKey(Restrictions.Alive.ToString()) && this[Restrictions.Alive.ToString()] == 0)
            {
                return false;
            }

            if (ContainsKey(Restrictions.Eatable.ToString()) && this[Restrictions.Eatable.ToString()] == 0)
            {
                return false;
            }
            return true;
        }
    }
