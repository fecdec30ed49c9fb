/*
 * An assembly-internal set of read-write user settings for the local repository, package
 * locations, UNC and CS access, scheduling, administrator e-mail and SMTP, and the list of
 * Systems. Nearly all values are plain strings. The only exceptions are the three Default update
 * properties, which use package-processor and Beans types, and Systems, which is a string array.
 */
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;


namespace Velnelix.SettingsManager {

  //***************************************************************************
  //  INTERFACE: UserInterface
  //***************************************************************************
  internal interface UserInterface {
    string LocalRepositoryTimeOut                       { get; set; }
    string AskBeforeClosing                             { get; set; }
    string AskBeforeRemove                              { get; set; }
    string DisplayLicenseNotice                         { get; set; }
    string LocalRepositoryLocation                      { get; set; }
    string ShowLocalPackage                             { get; set; }

    /// <summary>
    /// DefaultUpdateStatus uses UpdateStatus unqualified, so it resolves through the using
    /// directives, while the next two properties name their namespace in full.
    /// </summary>
    UpdateStatus DefaultUpdateStatus                    { get; set; }
    Telrevex.XmlPackageProcessor.SeverityType DefaultUpdateSeverity  { get; set; }
    Telrevex.XmlPackageProcessor.DisplayUpdateLicense DefaultUpdateLicenseDisplay  { get; set; }

    string PackageDirectoryLocation                     { get; set; }
    string RepositorySearchSubFolder                    { get; set; }

    string UNCMaxAttempts                               { get; set; }
    string User                                         { get; set; }
    string Password                                     { get; set; }
    string CSMaxAttempts                                { get; set; }

    //scheduler
    string SchedulerAbility                             { get; set; }
    string SchedulerLock                                { get; set; }
    string SchedulerSearchMode                          { get; set; }
    string SchedulerNotifyOptions                       { get; set; }
    string SchedulerNotifyMode                          { get; set; }
    string SchedulerFrecuency                           { get; set; }

    string AdminEmailAddress                            { get; set; }
    string AdminSMTPServer                              { get; set; }
    string AdminEmailUser                               { get; set; }
    string AdminEmailPwd                                { get; set; }
    string AdminEmailCc                                 { get; set; }
    string AdminEmailFrom                               { get; set; }
    string AdminEmailBcc                                { get; set; }

    /// <summary>
    /// SmtpServerPort and SmtpUseSsl are strings, so a port number or a true/false flag must be
    /// parsed where it is used.
    /// </summary>
    string SmtpServerPort                               { get; set; }
    string SmtpUseSsl                                   { get; set; }

    /// <summary>
    /// SchedulerRunEvery, SchedulerRunOn and SchedulerRunAt are strings, so any interval, day or
    /// time format is left to the implementation and its readers.
    /// </summary>
    string SchedulerRunEvery                            { get; set; }
    string SchedulerRunOn                               { get; set; }
    string SchedulerRunAt                               { get; set; }

    /// <summary>
    /// Systems has no add or remove members, so changing the list means assigning a whole new
    /// array.
    /// </summary>
    string[] Systems                     { get; set; }
  }
}
