/*
 * Declares a callback type that receives a folder name as a string.
 */
namespace Telrevex.Helpcenter.LocalRepository
{
	public delegate void searchingFolderDelegate (string folderName);
 
}
