// Stand-in of the game's web servers (tables, artwork, scores, ratings, music, versions, licence).
// It serves the files of a data folder at the request's path, whatever host the request names, so
// the fixed hosts of the scripts reach it through http_proxy. Best scores and ratings are kept in
// memory; every licence address answers an empty body: the licence is always refused.
//   dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:8080 --root <data folder>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

public static class GameServer
{
	/// <summary>The paths asked for, in order.</summary>
	public static readonly List<string> requests = new List<string>();
	static readonly string[] licence = { "CheckSubscription.php", "CheckPayPerPlay.php", "CheckRegistration.php", "ChargePayPerPlay.php" };

	public static void Main(string[] args)
	{
		WebApplication app = Start(args);
		app.WaitForShutdown();
	}

	/// <summary>Starts the server; args take --urls and --root.</summary>
	public static WebApplication Start(params string[] args)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		string root = Path.GetFullPath(builder.Configuration["root"] ?? ".");
		WebApplication app = builder.Build();
		Dictionary<string, long> best = new Dictionary<string, long>();
		Dictionary<string, List<int>> ratings = new Dictionary<string, List<int>>();
		app.Run(context => Answer(context, root, best, ratings));
		app.StartAsync().Wait();
		return app;
	}

	static Task Answer(HttpContext context, string root, Dictionary<string, long> best, Dictionary<string, List<int>> ratings)
	{
		string name = Path.GetFileName(context.Request.Path.Value ?? "");
		string table = context.Request.Query["Table"];
		lock (best)
		{
			requests.Add(context.Request.Path.Value);
			if (licence.Contains(name)) return context.Response.WriteAsync("");
			if (name == "GetScore.php")
			{
				long score = long.Parse(context.Request.Query["Score"], CultureInfo.InvariantCulture), kept;
				best[table] = best.TryGetValue(table, out kept) ? Math.Max(kept, score) : score;
				return context.Response.WriteAsync(best[table].ToString(CultureInfo.InvariantCulture));
			}
			if (name == "SetRating.php")
			{
				if (!ratings.ContainsKey(table)) ratings[table] = new List<int>();
				ratings[table].Add(int.Parse(context.Request.Query["Rating"], CultureInfo.InvariantCulture));
			}
			if (name == "GetRating.php" || name == "SetRating.php")
			{
				List<int> list;
				double average = ratings.TryGetValue(table, out list) ? list.Average() : 0;
				return context.Response.WriteAsync(average.ToString(CultureInfo.InvariantCulture));
			}
		}
		string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Path.Value ?? "").TrimStart('/')));
		if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
		{
			context.Response.StatusCode = 404;
			return context.Response.WriteAsync("<html><head><title>404 Not Found</title></head><body>Not Found</body></html>");
		}
		return context.Response.Body.WriteAsync(File.ReadAllBytes(file)).AsTask();
	}
}
