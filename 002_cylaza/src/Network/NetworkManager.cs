/*
 * Fetches a remote feed and parses it into a list of FeedConsejos, and reports whether the device
 * is connected. One shared instance is exposed through Instance. The feed URL is read from the
 * application's ConsejosFeed resource once, when the class is first used, so Application.Current
 * and its resources must already exist by then.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using cylaza.Parser;
using cylaza.Model;

namespace cylaza.Network
{
	public sealed class NetworkManager
	{

		public NetworkManager()
		{
		}
		public static NetworkManager network_manager = new NetworkManager();
		public static string network_url = Xamarin.Forms.Application.Current.Resources["ConsejosFeed"].ToString();

		public static NetworkManager Instance
		{
			get
			{
				return network_manager;
			}
		}
		public async Task<List<FeedConsejos>> GetSyncFeedAsync()
		{
			Uri uri = new Uri(network_url);

			HttpClient client = new HttpClient();
			var resp = await client.GetAsync(uri);

			// An error status throws here, so an error page body never reaches the parser.
			resp.EnsureSuccessStatusCode();
			string network_result = await resp.Content.ReadAsStringAsync();

			FeedItemParser parser = new FeedItemParser();
			// Parsing runs on a thread-pool thread through Task.Run, which keeps the parse work
			// off the caller's context.
			return await Task.Run(() => parser.ParseFeed(network_result));
		}
		public bool IsConnected()
		{
			if (CrossConnectivity.Current.IsConnected)
				return true;
			return false;
		}

	}
}
