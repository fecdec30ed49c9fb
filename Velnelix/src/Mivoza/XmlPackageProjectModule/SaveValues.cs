namespace Velnelix.Mivoza.XmlPackageProjectModule {

  //*****************************************************************************
  //  DELEGATE: SaveValues
  //*****************************************************************************
  public delegate void SaveValues();
}
