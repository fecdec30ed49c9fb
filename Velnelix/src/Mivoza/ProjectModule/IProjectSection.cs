/*
 * A named part of a project that carries a description, tooltip text and a read-only Status value,
 * plus a StatusChange event through which listeners learn of status updates.
 */
using System;

namespace Velnelix.Mivoza.ProjectModule {

  //*****************************************************************************
  //  INTERFACE:  IProjectSection
  //*****************************************************************************
  public interface IProjectSection {

    event EventHandler StatusChange;

    string SectionName                                  { get; }
    Status SectionStatus                                { get;  }
    string SectionDescription                           { get; }
    string ToolTipText                                  { get; }
    }
}
