/*
 * Holds the web API base and version URLs, plus a debug flag that defaults to true.
 */
namespace MealPreOrder.Models
{
    public class AppSettings
    {
        public string WebApiBaseUrl { get; set; }
        public string WebApiVersionUrl { get; set; }
        public bool IsDebugMode { get; set; } = true;
    }
}
