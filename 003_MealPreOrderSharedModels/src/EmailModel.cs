/*
 * Describes one outgoing email: recipient, subject and body with an HTML flag, the establishment
 * it belongs to, and switches that choose between pre-order and no-reply sender settings.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class EmailModel
    {
        [DataMember]
        public int EstablishmentId { get; set; }

        [DataMember]
        public string UserEmail { get; set; }

        [DataMember]
        public string UserFullname { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }

        [DataMember]
        public bool IsBodyHtml { get; set; }

        [DataMember]
        public bool UsePreOrderEmailConfig { get; set; }

        [DataMember]
        public bool UseNoReplyEmail { get; set; }

        [DataMember]
        public string NoReplyEmail { get; set; }

        [DataMember]
        public string ContactEmail { get; set; }

        [DataMember]
        public string ContactName { get; set; }

        /// <summary>
        /// Both return message strings have no default, so on a new instance they start as null,
        /// like every other string in this class.
        /// </summary>
        [DataMember]
        public string ReturnMessageSuccess { get; set; }
        [DataMember]
        public string ReturnMessageError { get; set; }
    }
}
