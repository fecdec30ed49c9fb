/*
 * Twenty-four language codes, from EN = 0 to CHT = 23, followed by NULLTYPE = 24.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum Language
  {
    EN,	FR, IT,	DE,	ES,	NO,	SV,	FI,	DA,	NL,	PTB, PTG,	AR,	CS,	EL,	HE,	HU,	PL,	RU,	TR,	JP,	KO,	CHS, CHT,NULLTYPE
  }
  
}
