/*
 * Serializable data contract pairing raw license bytes with a flag telling whether the license has
 * expired.
 */
using System.Runtime.Serialization;

namespace Devart.ReviewAssistant.Contracts
{
    [DataContract]
    public class LicenseData
    {
        public LicenseData()
        { }

        [DataMember]
        public byte[] BinaryData { get; set; }

        [DataMember]
        public bool IsExpired { get; set; }
    }
}
