namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Positional values: Exist 0, None 1, CRCExist 2, SizeExist 3.
	/// </summary>
	public enum RMLicenseCRCSizeType
	{
        Exist, None// license exist for CRC and Size
		, CRCExist // license only contains CRC
        , SizeExist  // license only contains size
	}
}
