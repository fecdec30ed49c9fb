/*
 * Five reboot kinds, from NoReboot = 0 to Shutdown = 4, with Reserved at 2.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum RebootType
  {
    NoReboot,
    RebootForced,
    Reserved,
    RebootRequired,
    Shutdown
  }
}
