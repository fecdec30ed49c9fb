/*
 * Five language choices, Override through Error, with implicit values 0 to 4.
 */
namespace Telrevex.Nls
{
  public enum LanguageType{Override,OS,Default,English,Error}
}
