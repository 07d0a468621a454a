/*
 * Holds an object that has a Guid identity and a type tag, where equality and hashing use only the
 * Guid. Each constructor passes its values on to the two-argument one, so missing values become
 * Guid.Empty and Unset. IsValid checks whether both have been set.
 */
using System;


namespace EvroTra.Objects {
    public class EvsaVanObject : IEquatable<EvsaVanObject> {
        private EvsaVanObjectTypes type;
        private Guid id;

        public EvsaVanObject()
            : this(default(Guid)) {
            ID = Guid.Empty;
            Type = EvsaVanObjectTypes.Unset;
        }

        public EvsaVanObject(Guid id)
            : this(id, EvsaVanObjectTypes.Unset) {
            ID = id;
            Type = EvsaVanObjectTypes.Unset;
        }

        public EvsaVanObject(Guid id, EvsaVanObjectTypes type) {
            ID = id;
            Type = type;
        }

        /// <summary>
        /// True only when ID is not Guid.Empty and Type is not Unset; for example, new
        /// EvsaVanObject(someId) stays invalid until Type is assigned.
        /// </summary>
        public bool IsValid {
            get {
                if (ID == Guid.Empty) {
                    return false;
                }

                if (Type == EvsaVanObjectTypes.Unset) {
                    return false;
                }

                return true;
            }
        }

        public EvsaVanObjectTypes Type {
            get {
                return type;
            }

            set {
                type = value;
            }
        }

        public Guid ID {
            get {
                return id;
            }

            set {
                id = value;
            }
        }

        /// <summary>
        /// Objects with the same ID but different Type compare equal, matching GetHashCode.
        /// </summary>
        public bool Equals(EvsaVanObject other) {
            if (ID == other.ID) {
                return true;
            }

            return false;
        }

        public override int GetHashCode() {
            return ID.GetHashCode();
        }
    }
}
