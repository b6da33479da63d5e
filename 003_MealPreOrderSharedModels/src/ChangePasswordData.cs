/*
 * Request for a password change: email, current password, the new password entered twice and
 * device details, all starting as empty strings rather than null.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class ChangePasswordData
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
    }
}
