/*
 * Contract for audit log entries: async sends of one entry or a batch, each returning a bool, plus
 * synchronous methods that return nothing.
 */
using MealPreOrder.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MealPreOrder.Services
{
    public interface IApiServices_Logging
    {
        Task<bool> AddErrorLoggingAsync(AuditServiceApiLogModel ErrorLog);
        Task<bool> AddErrorLoggingAsync(List<AuditServiceApiLogModel> ErrorLogs);
        void AddErrorsLogs(List<AuditServiceApiLogModel> ErrorLogs);
        void TrimErrorsLogs();
        void AddDeviceInfoToErrorLog(AuditServiceApiLogModel errorLog);
    }
}
