namespace Telrevex.Helpcenter.LocalRepositoryIndexProcessor
{
	/// <summary>
	/// A local repository whose package index the program keeps.
	/// </summary>
	public interface ILocalRepositoryIndexProcessor
	{
	}
}
