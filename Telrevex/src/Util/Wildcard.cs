using System;

namespace Telrevex.Util{

	public class Wildcard {
		
		public Wildcard() { }

		/**
	 	 *This method transfer the OSValue value given to an array of 
		 * possible matches. For example: 2K will be translated to W2K-ADVSRV, W2K-SRV and W2K-PRO
		 * 
		 * @param wildcardOS the OSValue value.
		 * @return String[] an array with all the possible matches with 
		 * 					the original string.
		*/
		public static string[] TransToCompatibleOSs(string wildcardOS){
			// Returns null for any value not listed. Matching is exact and case sensitive, so "xp"
			// gives null.
			string[] str = null;

			if(string.Compare(wildcardOS, "2K")==0){
				str = new string[]{"W2K-ADVSRV", "W2K-SRV", "W2K-PRO"};
			}
			else if(string.Compare(wildcardOS, "2K.SP1")==0){
				str = new string[]{"W2K-ADVSRV.SP1", "W2K-SRV.SP1", "W2K-PRO.SP1"};
			}
			else if(string.Compare(wildcardOS, "2K.SP2")==0){
				str = new string[]{"W2K-ADVSRV.SP2", "W2K-SRV.SP2", "W2K-PRO.SP2"};
			}
			else if(string.Compare(wildcardOS, "2K.SP3")==0){
				str = new string[]{"W2K-ADVSRV.SP3", "W2K-SRV.SP3", "W2K-PRO.SP3"};
			}
			else if(string.Compare(wildcardOS, "2K.SP4")==0){
				str = new string[]{"W2K-ADVSRV.SP4", "W2K-SRV.SP4", "W2K-PRO.SP4"};
			}
			else if(string.Compare(wildcardOS, "2K.*")==0 || 
					string.Compare(wildcardOS, "2K*")==0){
				str = new string[]{"W2K-ADVSRV.*", "W2K-SRV.*", "W2K-PRO.*"};
			}
			else if(string.Compare(wildcardOS, "XP")==0){
				// Plain XP lists both editions without a service pack suffix.
				str = new string[]{"WXP-HOME", "WXP-PRO"};
			}
			else if(string.Compare(wildcardOS, "XP.SP1")==0){
				str = new string[]{"WXP-HOME.SP1", "WXP-PRO.SP1"};
			}
			else if(string.Compare(wildcardOS, "XP.SP2")==0){
				str = new string[]{"WXP-HOME.SP2", "WXP-PRO.SP2"};
			}
			else if(string.Compare(wildcardOS, "XP.*")==0 || 
					string.Compare(wildcardOS, "XP*")==0){
				str = new string[]{"WXP-HOME.*", "WXP-PRO.*"};
			}
			return str;
		}
	}
}
