/*
 * Sign-in request that extends UserTokenData, so it also carries a JWT holder. It adds email,
 * password, a new password entered twice, device details, a ResetPassword flag and the
 * establishment id; strings default to empty and the flag to false.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class LoginData: UserTokenData
    {
        [DataMember]
        public string Email { get; set; } = "";

        [DataMember]
        public string Password { get; set; } = "";

        [DataMember]
        public string NewPassword { get; set; } = "";

        [DataMember]
        public string NewPasswordConfirm { get; set; } = "";

        [DataMember]
        public string DeviceInfo { get; set; } = "";

        [DataMember]
        public bool ResetPassword { get; set; }

        [DataMember]
        public int EstablishmentId { get; set; }
    }
}
