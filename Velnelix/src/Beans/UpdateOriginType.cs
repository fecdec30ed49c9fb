namespace Velnelix.Beans {
    /// <summary>
    /// Where a package came from: the content server or a local folder.
    /// </summary>
    public enum UpdateOriginType {
        Quest,
        Local
    }
}
