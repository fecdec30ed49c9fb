/*
 * The base contract for project controls: ContentChange and ControlStatusChange let owners react
 * to edits and to changes in the read-only ControlStatus.
 */
using System;
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.XmlPackageProjectModule {

  //*****************************************************************************
  //  INTERFACE:  IXmlPackageProjectControl
  //*****************************************************************************
  public interface IXmlPackageProjectControl {
    event EventHandler ContentChange;
    event EventHandler ControlStatusChange;

    Status ControlStatus                                { get; }
    }
}
