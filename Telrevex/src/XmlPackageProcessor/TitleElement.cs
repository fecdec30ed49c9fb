/*
 * A localized title: a default Language and an array of DescElement entries. It is compared,
 * serialized to XML and named "Title" in the same way as the other package elements.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for TitleElement.
	/// </summary>
	[Serializable]
	public class TitleElement : IElement
	{
		private Language def;
		private DescElement[] descs;
      
		public Language Default
		{
			get
			{
				return def;
			}
			set
			{
				def = value;
			}
		}

		public DescElement[] Descs
		{
			get
			{
				return descs;
			}
			set
			{
				descs = value;
			}
		}

		/// <summary>
		/// Default is compared with ==, and Descs through Misc.CompareArrays. A null argument, or
		/// one that is not a TitleElement, is unequal.
		/// </summary>
		public override bool Equals(object obj)
        {
            TitleElement title = obj as TitleElement;
            bool ret = false;
            if (title != null)
            {
                ret = this.Default == title.Default &&
                        Misc.CompareArrays(this.Descs, title.Descs);
            }
            return ret;
        }

        /// <summary>
        /// Serializes this title through XmlEngine.
        /// </summary>
        public override string ToString()
        {
            return XmlEngine.GetXml(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IElement Members

        public string ElementName
        {
            get
            {
                return "Title";
            }
        }

        #endregion



	}
}
