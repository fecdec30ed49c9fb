using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Rule the system must satisfy before install; Comment is not compared.
	/// </summary>
	[Serializable]
	public class DependenciesElement : IElement
	{
		private IRule rule;
		private string[] comment;

		public IRule Rule
		{
			get
			{
				return rule;
			}
			set
			{
				rule = value;
			}
		}

		public string[] Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}

		public override bool Equals(object obj)
		{
			DependenciesElement dependencies = obj as DependenciesElement;
			bool ret = false;
			if (dependencies != null)
			{
				ret = object.Equals(this.Rule, dependencies.Rule);
			}
			return ret;
		}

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
				return "Dependencies";
			}
		}

		#endregion
	}
}
