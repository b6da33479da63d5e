/*
 * Carries one log entry: a Serilog event level, a message and an exception that may be null.
 */
using Serilog.Events;
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class AuditModel
    {
        [DataMember]
        public LogEventLevel EventLevel { get; set; }

        [DataMember]
        public string EventMessage { get; set; }

        [DataMember]
        public Exception EventException { get; set; }
    }
}
