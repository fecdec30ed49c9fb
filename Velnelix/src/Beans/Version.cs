using System;

namespace Velnelix.Beans {
    /// <summary>
    /// A package version as written in the descriptor, e.g. "1.02" or "2.10a". Versions compare
    /// part by part at the dots, by their leading numbers first, so "1.10" is newer than
    /// "1.9". Not System.Version, which rejects such texts.
    /// </summary>
    [Serializable]
    public class Version : IComparable<Version> {
        private string version;

        public Version(string version) {
            this.version = (version == null) ? "" : version;
        }

        public int CompareTo(Version other) {
            if (other == null) {
                return 1;
            }

            string[] parts = this.version.Split('.');
            string[] otherParts = other.version.Split('.');
            int result;
            for (int i = 0; i < parts.Length && i < otherParts.Length; i++) {
                result = ComparePart(parts[i], otherParts[i]);
                if (result != 0) {
                    return result;
                }
            }
            if (parts.Length != otherParts.Length) {
                return parts.Length.CompareTo(otherParts.Length);
            }
            // "1.0" and "1.00" differ only here, which keeps CompareTo in line with Equals.
            return String.Compare(this.version, other.version, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Leading digits compare as numbers, the rest as text: "9" &lt; "10" &lt; "10a".
        /// </summary>
        private static int ComparePart(string part, string otherPart) {
            int digits = CountDigits(part);
            int otherDigits = CountDigits(otherPart);
            if (digits == 0 || otherDigits == 0) {
                return String.Compare(part, otherPart, StringComparison.OrdinalIgnoreCase);
            }

            string number = part.Substring(0, digits).TrimStart('0');
            string otherNumber = otherPart.Substring(0, otherDigits).TrimStart('0');
            int result = (number.Length != otherNumber.Length) ? number.Length.CompareTo(otherNumber.Length) : String.CompareOrdinal(number, otherNumber);
            if (result != 0) {
                return result;
            }
            return String.Compare(part.Substring(digits), otherPart.Substring(otherDigits), StringComparison.OrdinalIgnoreCase);
        }

        private static int CountDigits(string part) {
            int count = 0;
            while (count < part.Length && part[count] >= '0' && part[count] <= '9') {
                count++;
            }
            return count;
        }

        public override bool Equals(object obj) {
            Version other = obj as Version;
            return other != null && String.Equals(this.version, other.version, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.version);
        }

        public override string ToString() {
            return this.version;
        }
    }
}
