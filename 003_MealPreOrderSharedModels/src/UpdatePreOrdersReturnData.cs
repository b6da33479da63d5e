/*
 * Reply to a pre-order update: a success flag, false by default, and a message, null by default.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class UpdatePreOrdersReturnData
    {
        [DataMember]
        public bool UpdatePreOrdersResult { get; set; }

        [DataMember]
        public string UpdatePreOrdersResultMessage { get; set; }
    }
}
