/*
 * Request for a forgotten password: the account email, device details, a contact email and name,
 * and the establishment id; the strings default to empty.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class ForgottenPasswordData
    {
        [DataMember]
        public string Email { get; set; } = "";

        [DataMember]
        public string DeviceInfo { get; set; } = "";

        [DataMember]
        public string ContactEmail { get; set; } = "";

        [DataMember]
        public string ContactName { get; set; } = "";

        [DataMember]
        public int EstablishmentId { get; set; }
    }
}
