/*
 * Holds establishment, user, email and session ids; unlike the other models, none of its
 * properties carries [DataMember].
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class SessionModel
    {
        public int EstablishmentID { get; set; }

        public string UserID { get; set; }

        public string UserEmail { get; set; }

        public string SessionID { get; set; }
    }
}
