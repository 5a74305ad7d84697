// Stand-in for the video search server the Video screen asks (YoutubeManager): a loopback HTTP server that
// answers the search path from the list in videos.json (the channel's items, newest first, up to maxResults)
// and serves a small generated PNG thumbnail for each video. Run: dotnet run --project stubs/VideoServer -- [PORT]
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public sealed class VideoServer : IDisposable
{
	readonly TcpListener listener;
	readonly JsonNode[] videos;

	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	// Port 0 takes a free one.
	public VideoServer(int port = 0)
	{
		videos = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "videos.json")))["videos"].AsArray().ToArray();
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose() => listener.Stop();

	static void Main(string[] args)
	{
		using var server = new VideoServer(args.Length > 0 ? int.Parse(args[0]) : 8123);
		Console.WriteLine("Video server on http://127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	void Serve()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; } // stopped
			using (client)
				try { Answer(client.GetStream()); }
				catch (IOException) { }
		}
	}

	// One GET a connection: the request line and headers are read, the answer sent, the connection closed.
	void Answer(Stream stream)
	{
		var reader = new StreamReader(stream, Encoding.ASCII);
		string[] request = (reader.ReadLine() ?? "").Split(' ');
		string host = "127.0.0.1:" + Port;
		for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
			if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
		var uri = new Uri("http://" + host + (request.Length > 1 ? request[1] : "/"));
		string path = uri.AbsolutePath;

		if (path == "/youtube/v3/search")
		{
			var query = HttpUtility.ParseQueryString(uri.Query);
			int max = int.TryParse(query["maxResults"], out int m) ? Math.Clamp(m, 0, 50) : 5;
			// Only the channelId and maxResults parameters are read. Order, key and the rest are
			// ignored, and results always come newest first, whereas the YouTube search API sorts
			// by its order parameter, relevance by default.
			var items = videos.Where(v => (string)v["channelId"] == query["channelId"])
				.OrderByDescending(v => (string)v["publishedAt"]).Take(max).Select(v => Item(v, host));
			// The body holds only items. The YouTube search response also carries kind, etag,
			// pageInfo and page tokens, so no further pages can be requested.
			Send(stream, 200, "application/json", Encoding.UTF8.GetBytes(new JsonObject { ["items"] = new JsonArray(items.ToArray()) }.ToJsonString()));
		}
		else if (path.StartsWith("/thumbnails/") && path.EndsWith(".png") && videos.Any(v => (string)v["id"] == path[12..^4]))
			Send(stream, 200, "image/png", Png(480, 360, path[12..^4]));
		else
			Send(stream, 404, "text/plain", Encoding.ASCII.GetBytes("Not Found"));
	}

	// A search result: a video carries id.videoId, a playlist id.playlistId.
	static JsonNode Item(JsonNode v, string host)
	{
		string id = (string)v["id"];
		bool playlist = (string)v["kind"] == "playlist";
		return new JsonObject
		{
			["id"] = playlist ? new JsonObject { ["kind"] = "youtube#playlist", ["playlistId"] = id } : new JsonObject { ["kind"] = "youtube#video", ["videoId"] = id },
			["snippet"] = new JsonObject
			{
				["publishedAt"] = (string)v["publishedAt"],
				["channelId"] = (string)v["channelId"],
				["title"] = (string)v["title"],
				["thumbnails"] = new JsonObject { ["high"] = new JsonObject { ["url"] = $"http://{host}/thumbnails/{id}.png", ["width"] = 480, ["height"] = 360 } },
			},
		};
	}

	static void Send(Stream stream, int status, string type, byte[] body)
	{
		string head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(head));
		stream.Write(body);
	}

	// A one-colour RGB PNG, the colour taken from the video id.
	static byte[] Png(int width, int height, string id)
	{
		uint rgb = 0;
		foreach (char c in id) rgb = rgb * 31 + c;
		var raw = new byte[(width * 3 + 1) * height];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				int i = y * (width * 3 + 1) + 1 + x * 3;
				raw[i] = (byte)(rgb >> 16);
				raw[i + 1] = (byte)(rgb >> 8);
				raw[i + 2] = (byte)rgb;
			}
		var pixels = new MemoryStream();
		using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(raw);
		var header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header, width);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
		header[8] = 8; // bits per channel
		header[9] = 2; // RGB
		var png = new MemoryStream();
		png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
		Chunk(png, "IHDR", header);
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream png, string type, byte[] data)
	{
		var b = new byte[data.Length + 12];
		BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
		data.CopyTo(b, 8);
		uint crc = 0xFFFFFFFF;
		for (int i = 4; i < b.Length - 4; i++)
		{
			crc ^= b[i];
			for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
		}
		BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
		png.Write(b);
	}
}
