/*
 * A rule that is also an element and groups detection methods: Expression holds a settable logical
 * enclosure, AddDetectionMethod accepts a rule, and DetectionMethod and DetectionMethodType expose
 * a rule and its Type.
 */
using System;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Elements {

  //*****************************************************************************
  //  INTERFACE: IDetectionMethodGroup
  //*****************************************************************************
  public interface IDetectionMethodGroup : IRule, IElement {
    ILogicalEnclosure Expression { get; set; }
    IRule DetectionMethod { get; }
    Type DetectionMethodType { get; }

    void AddDetectionMethod(IRule rule);
    }
}
