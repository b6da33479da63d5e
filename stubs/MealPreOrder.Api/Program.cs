// Replacement for the school's backend (the real one can't be had here): the command line.
//   dotnet run --project stubs/MealPreOrder.Api [-- --urls http://localhost:5080] [--data path/to/data.json]
// The data file defaults to $MEALPREORDER_API_DATA, else data.json beside the program.
namespace MealPreOrder.Api
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string url = ArgValue(args, "--urls") ?? "http://localhost:5080";
            string dataFile = ArgValue(args, "--data")
                              ?? Environment.GetEnvironmentVariable("MEALPREORDER_API_DATA")
                              ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            if (string.IsNullOrWhiteSpace(dataFile))
                dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");

            ApiServer server = await ApiServer.StartAsync(url, dataFile);
            await server.WaitForShutdownAsync();
        }

        /// <summary>The value after "--name" (or of "--name=value").</summary>
        private static string ArgValue(string[] args, string name)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == name && i + 1 < args.Length)
                    return args[i + 1];
                if (args[i].StartsWith(name + "="))
                    return args[i].Substring(name.Length + 1);
            }
            return null;
        }
    }
}
