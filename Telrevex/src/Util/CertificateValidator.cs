using System;
using System.Collections;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Telrevex.Util {
    public class CertificateValidator: ICertificatePolicy {

        #region attributes
        public enum CertProblem {
            CertVALID = 0, // The certificate is valid.
            CertEXPIRED=unchecked ((int) 0x800B0101),//-2146762495, // A required certificate is not within its validity period when verifying against the current system clock or the timestamp in the signed file.
            CertVALIDITYPERIODNESTING= unchecked ((int) 0x800B0102),//-2146762494, // The validity periods of the certification chain do not nest correctly.
            CertROLE= unchecked ((int) 0x800B0103),//-2146762493, // A certificate that can only be used as an end-entity is being used as a CA or vice versa.
            CertPATHLENCONST= unchecked ((int) 0x800B0104),//-2146762492, // A path length constraint in the certification chain has been violated.

            CertCRITICAL= unchecked ((int) 0x800B0105),//-2146762491, // A certificate contains an unknown extension that is marked 'critical'.
            CertPURPOSE= unchecked ((int) 0x800B0106),//-2146762490, // A certificate is being used for a purpose that has been detected as invalid by the certification chain.
            CertISSUERCHAINING= unchecked ((int) 0x800B0107),//-2146762489, // A parent of a given certificate did not issue that child certificate.
            CertMALFORMED= unchecked ((int) 0x800B0108),//-2146762488, // A certificate is missing or has an empty value for an important field, such as a subject or issuer name.
            CertUNTRUSTEDROOT= unchecked ((int) 0x800B0109),//-2146762487, // A certificate chain is processed, but is terminated in a root certificate that is not trusted by the trust provider.

            CertCHAINING= unchecked ((int) 0x800B010A),//-2146762486, // A certificate chain could not be built to a trusted root authority.
            CertREVOKED= unchecked ((int) 0x800B010B),//-2146762485, // A certificate was explicitly revoked by its issuer.
            CertUNTRUSTEDTESTROOT= unchecked ((int) 0x800B010C),//-2146762484, // The root certificate is a testing certificate, and policy settings disallow test certificates.
            CertREVOCATION_FAILURE= unchecked ((int) 0x800B010D),//-2146762483, // There is a problem validating the trust of a certificate due to an inability to connect to the revocation server.
            CertCN_NO_MATCH= unchecked ((int) 0x800B010E),//-2146762482,
            CertWRONG_USAGE= unchecked ((int) 0x800B010F),//-2146762481,
            CertUNTRUSTEDCA= unchecked ((int) 0x800B0110),//-2146762480,

        }
        #endregion // attributes
        public static string[] certificates;

        #region methods
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate,
                WebRequest request, int certificateProblem )
        {
            bool trustedCert=false;
			
            
            if(certificateProblem == (int) CertProblem.CertVALID)
            {
              foreach(string cert in certificates)
              {
                if(SubjectMatches(certificate.Subject, cert))
                {
                    trustedCert = true;
                }
              }
            }
            else
            {
              Console.WriteLine("Error type code {0} occur while validating certificate.", certificateProblem);
            }
            return trustedCert;
        }

        /// <summary>
        /// True when one part of the subject is the trusted name, or its CN is that domain or a
        /// host in it: "vendor.example" trusts "CN=www.vendor.example".
        /// </summary>
        internal static bool SubjectMatches(string subject, string name)
        {
            foreach(string part in subject.Split(','))
            {
                string rdn = part.Trim();
                if(rdn == name)
                    return true;
                if(rdn.StartsWith("CN=", StringComparison.OrdinalIgnoreCase) && (rdn.Substring(3) == name || rdn.EndsWith("." + name)))
                    return true;
            }
            return false;
        }
        #endregion // methods

        #region Test
        public static bool Equals(string[] certs)
        {
            if(certs == null && certificates == null)
            {
                return true;
            }

            if(certs == null || certificates == null)
                if(certs != null || certificates != null)
                {
                    return false;
                }

            if(certs.Length != certificates.Length)
            {
                return false;
            }

            IList list=certificates; 
            foreach(string cert in certs)
            {
                if(!list.Contains(cert))
                {
                    return false;
                }
            }
            return true;
        }
        public static void Main()
        {
            string[] ca2;
            string[] ca1 = {"vendor-one.example", "vendor-two.example"  };
            ca2 =  ca1;
            Console.WriteLine(Equals(ca2));
            Console.WriteLine(Equals(null));
            certificates =new string[]{"vendor-one.example", "vendor-two.example"  };
            Console.WriteLine(Equals(ca2));
            ca2 =  new string[]{"vendor-one.example", "vendor-two.example" ,"sample-device.example" };
            Console.WriteLine(Equals(ca2));
        }
        #endregion
    }   // end of CertificateValidator
}    // end of Telrevex.Util
