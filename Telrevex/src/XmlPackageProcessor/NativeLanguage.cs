/*
 * Maps three-letter language codes to fixed integer values, for example ENU = 1033 and CHS = 2052.
 * The values have gaps, so the enum cannot be used as an index range, and a cast from an unlisted
 * integer gives no named member.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum NativeLanguage
  {
    ARA = 1025, 
    BGR = 1026, 
    CHT = 1028, 
    CSY = 1029, 
    DAN = 1030, 
    DEU = 1031, 
    ELL = 1032, 
    ENU = 1033,
    FIN = 1035, 
    FRA = 1036, 
    HEB = 1037,
    HUN = 1038, 
    ITA = 1040, 
    JPN = 1041,
    KOR = 1042,
    NLD = 1043,
    NOR = 1044,
    PLK = 1045,
    PTB = 1046,
    ROM = 1048,
    RUS = 1049,
    SKY = 1051,
    SVE = 1053,
    THA = 1054,
    TRK = 1055,
    UKR = 1058,
    SLV = 1060,
    ETI = 1061,
    LVI = 1062,
    LTH = 1063,
    CHS = 2052, 
    PTG = 2070, 
    SRL = 2074, 
    ZHH = 3076, 
    ESN = 3082, 
    HRB = 4122
  }
}
