/*
 * An assembly-internal set of read-write settings covering repository, quest, logger, install,
 * HTTPS package and run-state values. Every member is a property with a getter and a setter, so
 * callers can read and change each value. Most settings are plain strings, list values are string
 * arrays, and LoggerDuration is the one int.
 */
namespace Velnelix.SettingsManager {

  //***************************************************************************
  //  INTERFACE: UCInterface
  //***************************************************************************
  internal interface UCInterface {
    string LocalRepositoryBlockSize                   { get; set; }
    string RecoveryFlag                               { get; set; }
    string ClientLevel                                { get; set; }
    string ContactQuest                               { get; set; }
    /// <summary>
    /// The interface has no add or remove members for OsList, LanguagesCodes or Domains, so
    /// changing one entry means assigning a whole new array.
    /// </summary>
    string[] OsList                                   { get; set; }
    string[] LanguagesCodes                           { get; set; }
    string Disable                                    { get; set; }
    string QuestTemporarilyUnavailable                { get; set; }
    string QuestRetryAfter                            { get; set; }
    string QuestUnavailableStartTime                  { get; set; }
    string QuestTimeOut                               { get; set; }
    string DownloadTimeOut                            { get; set; }
    string[] Domains                                  { get; set; }
    string SelectionServer                            { get; set; }

    string LoggerLevel                                { get; set; }
    string LoggerFileName                             { get; set; }
    /// <summary>
    /// LoggerDuration is the only int member, so unlike the string settings it needs no parsing by
    /// callers.
    /// </summary>
    int     LoggerDuration                            { get; set; }

    string LastRunDate                                { get; set; }

    string Installed                                  { get; set; }
    string Path                                       { get; set; }
    
    string HTTPSPackageBlockSize                      { get; set; }
    string HTTPSPackageRetryLimit                     { get; set; }
    string HTTPSPackageRetryWaitTime                  { get; set; }
    string HTTPSPackageServerName                     { get; set; }
    string HTTPSHelloServerName                       { get; set; }
    /// <summary>
    /// HTTPSPackageDomains is a list of its own, separate from Domains above.
    /// </summary>
    string [] HTTPSPackageDomains                     { get; set; }

    string InvokeStyle                                { get; set; }

    /// <summary>
    /// Valid_TimeSpan and FirstTimeRunning are strings too, so any time or flag meaning is left to
    /// whoever reads them.
    /// </summary>
    string Valid_TimeSpan                             { get; set; }
    string   FirstTimeRunning                         { get; set; }
    }
}
