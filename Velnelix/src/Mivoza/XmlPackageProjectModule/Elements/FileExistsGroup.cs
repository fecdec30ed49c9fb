using System;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Elements
{
	/// <summary>
	/// _FileExists rules OR'ed together, edited as one list by the FileExists editor. The rule
	/// editor builds the group from an Or of _FileExists rules and writes it back as such.
	/// </summary>
	[Serializable]
	public class FileExistsGroup : IDetectionMethodGroup
	{
		private ILogicalEnclosure expression = new OrElement();

		public FileExistsGroup()
		{
		}

		/// <summary>
		/// The Or that holds the _FileExists rules; never null.
		/// </summary>
		public ILogicalEnclosure Expression
		{
			get
			{
				return expression;
			}
			set
			{
				expression = value != null ? value : new OrElement();
			}
		}

		/// <summary>
		/// The rule the group stands for in a descriptor: the single _FileExists rule, or the Or
		/// of several.
		/// </summary>
		public IRule DetectionMethod
		{
			get
			{
				if (expression.Rules.Count == 1)
				{
					return expression.Rules[0];
				}
				return (IRule)expression;
			}
		}

		public Type DetectionMethodType
		{
			get
			{
				return typeof(_FileExistsElement);
			}
		}

		public void AddDetectionMethod(IRule rule)
		{
			if (!(rule is _FileExistsElement))
			{
				throw new ArgumentException("A FileExistsGroup holds only _FileExists rules");
			}
			expression.Rules.Add(rule);
		}

		public override bool Equals(object obj)
		{
			FileExistsGroup group = obj as FileExistsGroup;
			bool ret = false;
			if (group != null)
			{
				ret = object.Equals(this.expression.Rules, group.Expression.Rules);
			}
			return ret;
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
				return "_FileExists";
			}
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get
			{
				return RuleType.Method;
			}
		}

		#endregion
	}
}
