/*
 * Reply to a sign-in: a result code and message, the user's identity and name, and a show flag
 * plus an HTML fragment for each portal page. It extends UserTokenData, so every reply also
 * carries a JWT holder. Strings default to empty and the show and enable flags to true, so a reply
 * the server leaves unfilled still shows every page, with blank content.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class LoginReturnData: UserTokenData
    {
        /// <summary>
        /// Failure is the default, so a reply the server never fills in reads as a failed sign-in.
        /// </summary>
        [DataMember]
        public EnumLogInResult LogInResult { get; set; } = EnumLogInResult.Failure;

        [DataMember]
        public string LogInMessage { get; set; } = "";

        /// <summary>
        /// Has no default, so an unset value reads as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime UpdatedDateTime { get; set; }

        [DataMember]
        public string UpdatedDateTimeMessage { get; set; } = "";

        [DataMember]
        public int EstablishmentId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string UserId { get; set; } = "";

        [DataMember]
        public string UserCode { get; set; } = "";

        [DataMember]
        public string FirstName { get; set; } = "";

        [DataMember]
        public string LastName { get; set; } = "";

        [DataMember]
        public string PageHomeHtml { get; set; } = "";

        /// <summary>
        /// The same flag and page names appear in PreOrderConfigDataModel, where they have no
        /// defaults.
        /// </summary>
        [DataMember]
        public bool ShowChangePassword { get; set; } = true;

        [DataMember]
        public bool EnableChangePassword { get; set; } = true;

        [DataMember]
        public string PageChangePasswordHtml { get; set; } = "";

        [DataMember]
        public bool ShowUserDetails { get; set; } = true;

        [DataMember]
        public string PageUserDetailsHtml { get; set; } = "";

        [DataMember]
        public bool ShowPreOrders { get; set; } = true;

        [DataMember]
        public string PagePreOrdersHtml { get; set; } = "";

        [DataMember]
        public bool ShowTransactions { get; set; } = true;

        [DataMember]
        public string PageTransactionHistoryHtml { get; set; } = "";
    }
}
