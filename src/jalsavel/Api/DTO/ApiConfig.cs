/*
 * Carries keys and a blacklisted word list between client and service, plus status fields filled
 * on failure.
 */
using System.Collections.Generic;

namespace jalsavel.Api.DTO
{
    public class ApiConfig
    {
        public string APIPrivateKey { get; set; }
        public string APISecret { get; set; }
        public List<string> BlacklistedWords { get; set; }

        //return values data
        public bool IsRequestStatusOK { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Set from APIConfiguration.ApiSerializeFormat before every send.
        /// </summary>
        public int SerializeFormat { get; set; }
    }
}
