namespace Velnelix.Beans {
    /// <summary>
    /// State of a package in the local repository. The names are the Status texts of database.xml
    /// and the values of the DefaultUpdateStatus setting.
    /// </summary>
    public enum UpdateStatus {
        None,
        Active,
        Archived,
        Test,
        Draft,
        Hidden
    }
}
