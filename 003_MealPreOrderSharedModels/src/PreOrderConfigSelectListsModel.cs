/*
 * Gathers eight lists of EstablishmentEntityNameModel, one for each kind: establishments, email
 * types, pricing groups, security product types, account templates, menu groups, till operators
 * and tills.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class PreOrderConfigSelectListsModel
    {
        /// <summary>
        /// No list is initialised, so each one stays null until it is assigned.
        /// </summary>
        [DataMember]
        public List<EstablishmentEntityNameModel> EstablishmentList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> EmailTypeList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> PricingGroupList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> SecurityProductTypeList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> AccountTemplateList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> MenuGroupList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> TillOperatorList { get; set; }

        [DataMember]
        public List<EstablishmentEntityNameModel> TillList { get; set; }
    }
}
