using System;

namespace Velnelix.Beans {
    /// <summary>
    /// A system: machine type (MTM), operating system (OS) and an optional description. Two
    /// triplets are equal when MTM and OS match, ignoring case; Desc takes no part.
    /// </summary>
    [Serializable]
    public class Triplet {
        private string mtm;
        private string os;
        private string desc;

        public string MTM {
            get { return this.mtm; }
            set { this.mtm = value; }
        }

        public string OS {
            get { return this.os; }
            set { this.os = value; }
        }

        public string Desc {
            get { return this.desc; }
            set { this.desc = value; }
        }

        /// <summary>
        /// The "MTM,OS[,Desc]" form that TryParse reads back with the "," delimiter.
        /// </summary>
        public override string ToString() {
            return this.ToFullString(",");
        }

        /// <summary>
        /// MTM and OS only, e.g. "2373-WIN7" for "-"; the key of a system.
        /// </summary>
        public string ToString(string sep) {
            return this.mtm + sep + this.os;
        }

        /// <summary>
        /// The machine type as shown: "MTM", or "MTM [Desc]" when there is a description.
        /// </summary>
        public string ToSystem() {
            if (String.IsNullOrEmpty(this.desc)) {
                return this.mtm;
            }
            return this.mtm + " [" + this.desc + "]";
        }

        /// <summary>
        /// MTM, OS and the description when there is one, e.g. "2373-WIN7-Office".
        /// </summary>
        public string ToFullString(string sep) {
            if (String.IsNullOrEmpty(this.desc)) {
                return this.ToString(sep);
            }
            return this.ToString(sep) + sep + this.desc;
        }

        /// <summary>
        /// Reads "MTM{delim}OS[{delim}Desc]"; the description keeps any further delimiters. On
        /// failure the result is an empty triplet (MTM and OS null).
        /// </summary>
        public static bool TryParse(string s, string delim, out Triplet triplet) {
            triplet = new Triplet();
            if (s == null || String.IsNullOrEmpty(delim)) {
                return false;
            }

            string[] parts = s.Split(new string[] { delim }, 3, StringSplitOptions.None);
            if (parts.Length < 2 || parts[0].Trim().Length == 0 || parts[1].Trim().Length == 0) {
                return false;
            }

            triplet.MTM = parts[0].Trim();
            triplet.OS = parts[1].Trim();
            triplet.Desc = (parts.Length == 3) ? parts[2].Trim() : "";
            return true;
        }

        public override bool Equals(object obj) {
            Triplet triplet = obj as Triplet;
            if (triplet == null) {
                return false;
            }
            return String.Equals(this.mtm, triplet.mtm, StringComparison.OrdinalIgnoreCase) &&
                   String.Equals(this.os, triplet.os, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() {
            int hash = (this.mtm == null) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.mtm);
            return (hash * 31) ^ ((this.os == null) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.os));
        }
    }
}
