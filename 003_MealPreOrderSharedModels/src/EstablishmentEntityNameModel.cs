/*
 * Pairs an establishment id and an entity id with a name; PreOrderConfigSelectListsModel builds
 * its lists from it.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class EstablishmentEntityNameModel
    {
        [DataMember]
        public int EstablishmentId { get; set; }

        [DataMember]
        public int EntityId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
