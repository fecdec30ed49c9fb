/*
 * An editor control contract for one detection rule: it inherits the project-control change and
 * status events and exposes the edited rule through Rule.
 */
using Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.XmlPackageProjectModule;

namespace Velnelix.Mivoza.DetectionMethods {

  //*****************************************************************************
  //  INTERFACE:  IDetectionMethodEditor
  //*****************************************************************************
  public interface IDetectionMethodEditor : IXmlPackageProjectControl {
    IRule Rule { get; set; }
    }
}
