/*
 * Base for the login and user models, giving each a JWT holder created along with the instance.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class UserTokenData
    {
        [DataMember]
        public JwtTokenData JWT { get; set; } = new JwtTokenData();
    }
}
