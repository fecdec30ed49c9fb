/*
 * Status levels; Empty is implicitly 0x01, between Success 0x00 and Warning 0x02.
 */
namespace Velnelix.Mivoza.ProjectModule {
  public enum Status {
    Success = 0x00,
      Empty,
      Warning = 0x02,
      Error = 0x03    
      }
}
