/*
 * Three license display choices, Display, NotDisplay and Default, with values 0 to 2.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum DisplayUpdateLicense
  { 
    Display,
    NotDisplay,
    Default
  }
}
