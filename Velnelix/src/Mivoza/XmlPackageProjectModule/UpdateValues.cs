namespace Velnelix.Mivoza.XmlPackageProjectModule {

  //*****************************************************************************
  //  DELEGATE: UpdateValues
  //*****************************************************************************
  public delegate void UpdateValues();
}
