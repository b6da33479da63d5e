/*
 * Holds a token string, its expiry and a timeout in minutes.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class JwtTokenData
    {
        [DataMember]
        public string Token { get; set; }

        /// <summary>
        /// Set once, when the object is built: local time plus one day.
        /// </summary>
        [DataMember]
        public DateTime Expiration { get; set; } = DateTime.Now.AddDays(1);

        [DataMember]
        public int TimeOutMinutes { get; set; }
    }
}
